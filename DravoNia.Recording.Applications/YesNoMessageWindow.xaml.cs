/*
 * Yes/No dialog that shows a message and a list of strings. Yes ends it with a true DialogResult,
 * and No closes it without setting one.
 */
namespace DravoNia.Recording.Applications
{
	/// <summary>
	/// YesNoMessageWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class YesNoMessageWindow
	{
		public YesNoMessageWindow()
		{
			InitializeComponent();
		}

		public string Message
		{
			get { return TextBlockMessage.Text; }
			set { TextBlockMessage.Text = value; }
		}

		public string[] Items
		{
			get { return (string[]) ItemListView.DataContext; }
			set { ItemListView.DataContext = value; }
		}

		private void buttonYes_Click(object sender, System.Windows.RoutedEventArgs e)
		{
            DialogResult = true;
			Close();
		}

        private void buttonNo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false.
            Close();
        }
	}
}
