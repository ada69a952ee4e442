/*
 * Dialog that lists recording targets: a fixed Auto entry first, then one item per enumerated
 * window/process identity. Choosing a row stores that row's item in SelectedItem and ends the
 * dialog with a true result, and refresh rebuilds the list.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DravoNia.Recording.Applications.Properties;
using DravoNia.Uploading;
using DravoNia.Utils.Desktop;
using DravoNia.Utils.SmartScopes;
using Microsoft.Win32;

namespace DravoNia.Recording.Applications
{
	/// <summary>
	/// TargetListWindow の相互作用ロジック
	/// </summary>
	public partial class TargetListWindow
	{
		private readonly bool _canPromoting;

		public TargetListWindow(bool canPromoting)
		{
			_canPromoting = canPromoting;
			InitializeComponent();
			UpdateList();
		}

		/// <summary>
		/// 選択されたIDのアイテムを返す
		/// </summary>
		public WindowProcessIdentityItem SelectedItem { get; private set; }

		private void UpdateList()
		{
			var items = new[] {WindowProcessIdentityItem.Auto}.AsEnumerable();
			var idItems = WindowProcessIdentity.EnumerateIdentities(true, IgnoreTargetList.Enumerate())
					.Select(id => new WindowProcessIdentityItem(id, _canPromoting));
			DataContext = items.Concat(idItems);
		}

		private void buttonSelect_Click(object sender, RoutedEventArgs e)
		{
			var button = sender as Button;
			if (button != null)
			{
				// Each row's item is the button's DataContext. If the sender is not a Button,
				// SelectedItem keeps its previous value, but the dialog still returns true.
				var item = button.DataContext as WindowProcessIdentityItem;
				SelectedItem = item;
			}
			DialogResult = true;
		}

		private void buttonRefresh_Click(object sender, RoutedEventArgs e)
		{
			UpdateList();
		}
	}
}
