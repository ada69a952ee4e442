/*
 * Window around a WebBrowser control with back and forward buttons. It re-exposes the browser's
 * Navigating, Navigated and LoadCompleted notifications as its own events by keeping subscribers
 * in delegate fields. After each Navigated it refreshes the buttons' enabled state and arrow
 * opacity.
 */
using System;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace DravoNia.Recording.Applications
{
	/// <summary>
	///     WebWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class WebWindow : IDisposable
	{
		/// <summary>
		/// Each field starts with a no-op delegate, so the forwarding handlers can invoke it
		/// without a null check even when nobody has subscribed.
		/// </summary>
		private NavigatingCancelEventHandler _navigatingHandler = (sender, e) => { };
		private NavigatedEventHandler _navigatedHandler = (sender, e) => { };
		private LoadCompletedEventHandler _loadCompletedHandler = (sender, e) => { };

		#region Constructor

		public WebWindow()
		{
			InitializeComponent();
		}

		#endregion

		public event NavigatingCancelEventHandler Navigating
		{
			add { _navigatingHandler += value; }
			remove { _navigatingHandler -= value; }
		}

		public event NavigatedEventHandler Navigated
		{
			add { _navigatedHandler += value; }
			remove { _navigatedHandler -= value; }
		}

		public event LoadCompletedEventHandler LoadCompleted
		{
			add { _loadCompletedHandler += value; }
			remove { _loadCompletedHandler -= value; }
		}

		/// <summary>
		/// The buttons follow CanGoBack and CanGoForward, and an unavailable arrow is dimmed to
		/// opacity 0.1 rather than hidden.
		/// </summary>
		private void UpdateNaviButton()
		{
			Back.IsEnabled = WebBrowser.CanGoBack;
			Forward.IsEnabled = WebBrowser.CanGoForward;

			if (WebBrowser.CanGoBack)
			{
				BackArrow.Opacity = 1;
			}
			else
			{
				BackArrow.Opacity = 0.1;
			}

			if (WebBrowser.CanGoForward)
			{
				ForwardArrow.Opacity = 1;
			}
			else
			{
				ForwardArrow.Opacity = 0.1;
			}
		}

		#region EventHandlers

		private void buttonBack_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// With no history in that direction, the click is left unhandled and nothing happens.
			if (!WebBrowser.CanGoBack)
			{
				return;
			}
			WebBrowser.GoBack();
			e.Handled = true;
		}

		private void buttonForward_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			if (!WebBrowser.CanGoForward)
			{
				return;
			}
			WebBrowser.GoForward();
			e.Handled = true;
		}

		#endregion

		public void NavigateTo(Uri uri)
		{
			WebBrowser.Navigate(uri);
		}

		private void webBrowser_Navigating(object sender, NavigatingCancelEventArgs e)
		{
			_navigatingHandler(sender, e);
		}

		private void webBrowser_Navigated(object sender, NavigationEventArgs e)
		{
			_navigatedHandler(sender, e);
			// The buttons are refreshed on every Navigated, after the subscribers have run.
			UpdateNaviButton();
		}

		private void webBrowser_LoadCompleted(object sender, NavigationEventArgs e)
		{
			_loadCompletedHandler(sender, e);
		}

		public void Dispose()
		{
			WebBrowser.Dispose();
			GC.SuppressFinalize(this);
		}
	}
}
