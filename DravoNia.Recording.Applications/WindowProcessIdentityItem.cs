/*
 * List row model for a recording target: either an explicit item that wraps a window/process
 * identity, or the Auto item, which has no identity. Icons are built on first read and then
 * cached. The shield icon appears only for identities that require superior authority, and only
 * when promotion is allowed.
 */
using System;
using System.Windows.Media.Imaging;
using DravoNia.Recording.Applications.Properties;
using DravoNia.Utils.Desktop;
using DravoNia.Utils.Interop;
using Microsoft.WindowsAPICodePack.Shell;

namespace DravoNia.Recording.Applications
{
	public class WindowProcessIdentityItem
	{
		private readonly bool _canPromoting;
		private BitmapSource _icon;
		private BitmapSource _shieldIcon;

		public WindowProcessIdentityItem(WindowProcessIdentity identity, bool canPromoting)
		{
			_canPromoting = canPromoting;
			Mode = TargetMode.Explicit;
			Text = WindowProcessIdToString(identity);
			Identity = identity;
		}

		/// <summary>
		/// For the Auto item, Identity stays null, so Icon returns the fixed image set here and
		/// ShieldIcon stays null.
		/// </summary>
		private WindowProcessIdentityItem()
		{
			_canPromoting = false;
			Mode = TargetMode.Auto;
			Text = Resources.WindowProcessIdentityItem_WindowProcessIdentityItem_Auto;
			_icon = new BitmapImage(new Uri(@"Images/TargetW.png", UriKind.Relative));
		}

		public TargetMode Mode { get; private set; }
		public bool IsEnabled { get { return true; } }

		public string Text { get; private set; }

		public WindowProcessIdentity Identity { get; private set; }

		public BitmapSource Icon
		{
			get
			{
				if (_icon == null && Identity != null)
				{
					_icon = Identity.GetIconBitmapSource();

					// Falls back to the stock application icon when the identity supplies no icon
					// of its own.
					if (_icon == null)
					{
						using (var icon = new StockIcon(StockIconIdentifier.Application))
						{
							_icon = icon.BitmapSource;
						}
					}
				}
				return _icon;
			}
		}

		public static WindowProcessIdentityItem Auto
		{
			// Returns a new instance on every read.
			get { return new WindowProcessIdentityItem(); }
		}

		public BitmapSource ShieldIcon
		{
			get
			{
                if (_shieldIcon == null && Identity != null && Identity.SuperiorAuthorityRequired && _canPromoting)
				{
			        using (var icon = new StockIcon(StockIconIdentifier.Shield))
					{
						_shieldIcon = icon.BitmapSource;
					}
				}
				return _shieldIcon;
			}
		}

		/// <summary>
		/// Example: window text "Report - Editor" and process "editor" give "Report -
		/// Editor(editor)".
		/// </summary>
		public static string WindowProcessIdToString(IWindowProcessIdentity id)
		{
			return string.Format("{0}({1})", id.WindowText, id.ProcessName);
		}
	}
}
