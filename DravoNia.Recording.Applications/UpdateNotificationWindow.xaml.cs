/*
 * Window that shows an update's download link and opens it in the system's default handler when
 * the link is clicked.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using log4net;

namespace DravoNia.Recording.Applications
{
	/// <summary>
	/// UpdateNotificationWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class UpdateNotificationWindow
	{
		#region Field

		private readonly ILog _log;
		private readonly UpdateNews _news;

		#endregion

		#region Constructor

		public UpdateNotificationWindow(UpdateNews news)
		{
			_log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
			_news = news;
			InitializeComponent();
			// news must not be null, and its link becomes the hyperlink's visible text.
			RunDownload.Text = news.DownloadLink;
		}

		#endregion

        private void ButtonClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

	    private void HyperlinkDownload_OnClick(object sender, System.Windows.RoutedEventArgs e)
	    {
			try
			{
				Uri uri;
				// Only absolute http or https links are opened, and anything else is ignored
				// without a message.
				if (Uri.TryCreate(_news.DownloadLink, UriKind.Absolute, out uri)
					&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
				{
					using (Process.Start(uri.AbsoluteUri)) {}
				}
			}
			catch (Exception exception)
			{
				// A failure to open the link is logged and also shown to the user.
				_log.Error(exception);
				MessageWindow.Show(this, exception.Message);
			}
	    }
	}
}
