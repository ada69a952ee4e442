/*
 * A WPF dialog that signs a user in to YouTube, loads the upload categories and collects the
 * metadata for an upload. The constructor shows either the login panel or, when credentials are
 * stored, the waiting panel. Window_Loaded then restores the stored credentials and starts the
 * login task; ButtonLogin_OnClick starts the login task from the typed ones. A successful login
 * stores or clears the credentials and starts the category task. When the categories arrive,
 * defaults are filled in and the input panel is shown. The upload button sets DialogResult, after
 * which a caller can read Account and YoutubeMetadata.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using log4net;
using DravoNia.Recording.Applications.Properties;
using DravoNia.Uploading;
using DravoNia.Utils.Threading;

namespace DravoNia.Recording.Applications
{
	public partial class YoutubeUploadSettingsWindow : IDisposable
	{
		private readonly YoutubeCredencialStore _credencialStore;
		private readonly YoutubeServiceClient _serviceClient;
		private readonly AnimationHelper _animationHelper;
		/// <summary>
		/// One runner per asynchronous step; their RunCompleted handlers drive every switch between
		/// the login, waiting and input panels.
		/// </summary>
		private readonly ProgressiveTaskRunner<YoutubeAccount> _loginTaskRunner;
		private readonly ProgressiveTaskRunner<IList<YoutubeCategory>> _categoryListTaskRunner;
		private readonly ILog _log;

		/// <summary>
		/// Stays null until the category list arrives; the YoutubeMetadata setter reads it, so that
		/// setter must not run earlier.
		/// </summary>
		private IList<YoutubeCategory> _categories;

		public YoutubeUploadSettingsWindow(YoutubeCredencialStore credencialStore, YoutubeServiceClient serviceClient)
		{
			_credencialStore = credencialStore;
			_serviceClient = serviceClient;
			_log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

			InitializeComponent();

			_animationHelper = new AnimationHelper(FindResource("WaitStoryboard") as Storyboard, this);

			_loginTaskRunner = new ProgressiveTaskRunner<YoutubeAccount>();
			_loginTaskRunner.RunCompleted += _loginTaskRunner_RunCompleted;
			_categoryListTaskRunner = new ProgressiveTaskRunner<IList<YoutubeCategory>>();
			_categoryListTaskRunner.RunCompleted += CategoryListTaskRunnerRunCompleted;

			// If IsStored throws, the error is logged and the code falls through to show the login
			// panel.
			try
			{
				if (_credencialStore.IsStored)
				{
					// ログイン情報が保存されていたらペンディング
					StackPanelLogin.Visibility  = Visibility.Hidden;
					StackPanelWaiting.Visibility = Visibility.Visible;
					StackPanelInput.Visibility = Visibility.Hidden;

					return;
				}
			}
			catch (Exception e)
			{
				_log.Error(e);
			}

			StackPanelLogin.Visibility = Visibility.Visible;
			StackPanelWaiting.Visibility = Visibility.Hidden;
			StackPanelInput.Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// Built anew from the input boxes on each read, so it reflects whatever the boxes hold at
		/// that moment.
		/// </summary>
		public YoutubeCredencial Credencial
		{
			get { return new YoutubeCredencial(UserBox.Text, PasswdBox.Password); }
		}

		public YoutubeAccount Account { get; private set; }

		#region Callbacks

		#region loginTask

		/// <summary>
		/// On failure, the stored credentials are cleared so the next opening starts at the login
		/// panel, and the window returns to that panel. On cancellation the window closes, which
		/// completes a close that Window_Closing deferred. On success, the credentials are saved or
		/// cleared and the category request starts.
		/// </summary>
		private void _loginTaskRunner_RunCompleted(object sender, RunCompletedEventArgs<YoutubeAccount> e)
		{
			if (e.Exception != null)
			{
				_log.Error(e.Exception);

				MessageWindow.Show(this, Properties.Resources.YoutubeUploadSettingsWindow__loginTaskRunner_RunCompleted_Failed);

				try
				{
					_credencialStore.Clear();
				}
				catch (Exception ex)
				{
					_log.Error(ex);
				}

				_animationHelper.StopAnimation();

				TransitionHelper.BeginAnyStoryboard(FindResource("OutTransition") as Storyboard, StackPanelWaiting);
				StackPanelWaiting.Visibility = Visibility.Hidden;
				StackPanelLogin.Visibility = Visibility.Visible;
				TransitionHelper.BeginAnyStoryboard(FindResource("InTransition") as Storyboard, StackPanelLogin);

				return;
			}

			if (e.IsCancelled)
			{
				Close();

				return;
			}

			Account = e.Result;

			try
			{
				// IsChecked is a nullable bool; both null and false clear the store, and only an
				// explicit true saves.
				if (SaveAccountCheckBox.IsChecked != null && SaveAccountCheckBox.IsChecked.Value)
				{
					_credencialStore.Store(Credencial);
				}
				else
				{
					_credencialStore.Clear();
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}

			// カテゴリ一覧取得
			IProgressiveTask<IList<YoutubeCategory>> task = _serviceClient.CreateListCategoriesTask(Thread.CurrentThread.CurrentUICulture);
			// Started before the user name is set; its completion handler swaps the waiting panel
			// for the input panel.
			_categoryListTaskRunner.RunAsync(task);

			// The format receives the first name and then the last name; the resource string
			// decides the order they appear in.
			string name = string.Format(Properties.Resources.YoutubeUploadSettingsWindow__UserNameFormat, Account.FirstName, Account.LastName);

			TextBlockUser.Text = name;
		}

		public YoutubeMetadata YoutubeMetadata
		{
			get
			{
				// A title that is empty or only whitespace falls back to the default title, but a
				// non-blank title is returned untrimmed.
				string title = string.IsNullOrEmpty(TextBoxTitle.Text.Trim()) ? Properties.Resources.YoutubeUploadSettingsWindow__categoryListTask_RunCompleted_DefaultYoutubeUploadTitle : TextBoxTitle.Text;
				string description = TextBoxDesctiption.Text;
				// Split on commas without trimming, so "a, b" gives "a" and " b", and an empty box
				// gives one empty tag.
				string[] tags = TextBoxTag.Text.Split(new[] { ',' });
				// Null when no category is selected.
				string categoryId = (string)ComboBoxCategory.SelectedValue;
				// Public only when the public radio button is checked; anything else, including
				// null, means Private.
				YoutubePrivacy privacy = RadioButtonPublic.IsChecked == true ? YoutubePrivacy.Public : YoutubePrivacy.Private;

				return new YoutubeMetadata(title, description, tags, categoryId, privacy);
			}
			private set
			{
				TextBoxTitle.Text = value.Title;
				TextBoxDesctiption.Text = value.Description;
				// Joined with commas so that the getter's split gives the same tags back.
				TextBoxTag.Text = String.Join(",", value.Tags.ToArray());

				if (value.CategoryId != null)
				{
					// The category is applied only if the fetched list contains an entry that
					// compares equal to an id-only category; otherwise the combo box selection is
					// left as it was.
					if (_categories.Contains(YoutubeCategory.OnlyId(value.CategoryId)))
					{
						ComboBoxCategory.SelectedValue = value.CategoryId;
					}
				}

				// For Public or Private, exactly one of the two radio buttons ends up checked.
				RadioButtonPublic.IsChecked = value.Privacy == YoutubePrivacy.Public;
				RadioButtonPrivate.IsChecked = value.Privacy == YoutubePrivacy.Private;
			}
		}

		#endregion loginTask

		#region categoryListTask

		/// <summary>
		/// A failure or a cancellation while fetching categories closes the whole dialog; a failure
		/// is logged but not shown to the user.
		/// </summary>
		private void CategoryListTaskRunnerRunCompleted(object sender, RunCompletedEventArgs<IList<YoutubeCategory>> e)
		{
			if (e.Exception != null)
			{
				_log.Error(e.Exception);

				Close();

				return;
			}

			if (e.IsCancelled)
			{
				Close();

				return;
			}

			_categories = e.Result;
			// The combo box is bound through its DataContext, which must be set before the
			// YoutubeMetadata setter selects a category.
			ComboBoxCategory.DataContext = _categories;

			// The default category "Games" is selected only if that id is in the fetched list.
			YoutubeMetadata = new YoutubeMetadata(
				Properties.Resources.YoutubeUploadSettingsWindow__categoryListTask_RunCompleted_DefaultYoutubeUploadTitle,
				Properties.Resources.YoutubeUploadSettingsWindow__categoryListTask_RunCompleted_DefaultYoutubeUploadDescription,
				new[] { "DravoNia" }, "Games",
				YoutubePrivacy.Private);

			_animationHelper.StopAnimation();

			TransitionHelper.BeginAnyStoryboard(FindResource("OutTransition") as Storyboard, StackPanelWaiting);
			StackPanelWaiting.Visibility = Visibility.Hidden;
			StackPanelInput.Visibility = Visibility.Visible;
			TransitionHelper.BeginAnyStoryboard(FindResource("InTransition") as Storyboard, StackPanelInput);
		}

		#endregion categoryListTask

		#endregion Callbacks

		private void buttonUpload_Click(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult closes a window shown with ShowDialog, which then returns true.
			DialogResult = true;
		}

		#region Initialize
		/// <summary>
		/// Acts only when credentials are stored, matching the waiting panel the constructor
		/// already showed. The boxes are filled so that the Credencial property, which login
		/// completion passes to Store, returns the same values. If restoring or starting the task
		/// throws, the window goes back to the login panel.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				if (_credencialStore.IsStored)
				{
					_animationHelper.StartAnimation();

					YoutubeCredencial credencial = _credencialStore.Restore();
					UserBox.Text = credencial.Username;
					PasswdBox.Password = credencial.Password;

					IProgressiveTask<YoutubeAccount> task = _serviceClient.CreateLoginTask(credencial);
					_loginTaskRunner.RunAsync(task);
				}
			}
			catch (Exception exception)
			{
				_log.Error(exception);

				_animationHelper.StopAnimation();

				TransitionHelper.BeginAnyStoryboard(FindResource("OutTransition") as Storyboard, StackPanelWaiting);
				StackPanelWaiting.Visibility = Visibility.Hidden;
				StackPanelLogin.Visibility = Visibility.Visible;
				TransitionHelper.BeginAnyStoryboard(FindResource("InTransition") as Storyboard, StackPanelLogin);
			}
		}
        
		private void Window_Closed(object sender, EventArgs e)
		{}

        /// <summary>
        /// Each running task is cancelled and this close is vetoed; the cancelled branch of each
        /// completion handler calls Close again.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (_loginTaskRunner.IsRunning)
            {
                _loginTaskRunner.CancelAsync();
                e.Cancel = true;
            }

            if (_categoryListTaskRunner.IsRunning)
            {
                _categoryListTaskRunner.CancelAsync();
                e.Cancel = true;
            }
        }
		#endregion Initialize
        
		/// <summary>
		/// Clears the stored credentials and returns to the login panel; Account keeps its last
		/// value.
		/// </summary>
		private void hyperlinkLogout_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				_credencialStore.Clear();
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}

			TransitionHelper.BeginAnyStoryboard(FindResource("OutTransition") as Storyboard, StackPanelInput);
			StackPanelInput.Visibility = Visibility.Hidden;
			StackPanelLogin.Visibility = Visibility.Visible;
			TransitionHelper.BeginAnyStoryboard(FindResource("InTransition") as Storyboard, StackPanelLogin);
		}

		public void Dispose()
		{
			// The handlers are detached before the runners are disposed.
			_loginTaskRunner.RunCompleted -= _loginTaskRunner_RunCompleted;
			_categoryListTaskRunner.RunCompleted -= CategoryListTaskRunnerRunCompleted;

			_loginTaskRunner.Dispose();
			_categoryListTaskRunner.Dispose();
			GC.SuppressFinalize(this);
		}

		private void HyperlinkNewAccount_OnClick(object sender, RoutedEventArgs e)
		{
            try
			{
			    // Opens the configured sign-up URL through the shell; the returned Process is
			    // released at once, and any failure is only logged.
			    using (Process.Start(Settings.Default.YoutubeSigninURL))
			    {
			    }
			}
			catch (Exception exception)
			{
				_log.Error(exception);
			}
		}

		private void ButtonLogin_OnClick(object sender, RoutedEventArgs e)
		{
			// The task starts before the panels switch, so the waiting panel covers the whole
			// request.
			IProgressiveTask<YoutubeAccount> loginTask = _serviceClient.CreateLoginTask(Credencial);
			_loginTaskRunner.RunAsync(loginTask);

			_animationHelper.StartAnimation();

			TransitionHelper.BeginAnyStoryboard(FindResource("OutTransition") as Storyboard, StackPanelLogin);
			StackPanelLogin.Visibility = Visibility.Hidden;
			StackPanelWaiting.Visibility = Visibility.Visible;
			TransitionHelper.BeginAnyStoryboard(FindResource("InTransition") as Storyboard, StackPanelWaiting);
		}
	}
}
