/*
 * Runs the main recorder window, tying a RecordingFacade, a FolderWatcher over the save directory,
 * a global KeyboardHook and a 500 ms DispatcherTimer into one WPF window. Each timer tick hands
 * the foreground window to the facade as the recording target. It skips this while recording,
 * while an owned dialog is active, or when the user has picked an explicit target. The facade's
 * TargetChanged, RecordingStarted and RecordingStopped events drive the buttons and the target
 * display. Recorder notifications arrive as custom window messages through a WndProc hook that
 * Window_Loaded installs before the facade is set up. The modal dialogs stop the timer while open
 * and restart it in a finally block; a target that needs elevation makes the app relaunch itself
 * with "runas" and close.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Authentication;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Xml.Linq;
using log4net;
using DravoNia.Recording.Applications.Properties;
using DravoNia.Recording.Core;
using DravoNia.Recording.Facades;
using DravoNia.Uploading;
using DravoNia.Utils.Desktop;
using DravoNia.Utils.Interop;
using DravoNia.Utils.Web;

namespace DravoNia.Recording.Applications {
  public partial class MainWindow {
    /// <summary>
    /// WM_APP (0x8000) starts the range Windows leaves for application-private messages, so 0x8001
    /// carries recorder events and 0x8002 recorder errors; both ids go to RecordNotifyTarget and
    /// are matched in WndProc.
    /// </summary>
    const int WM_APP = 0x8000;
    const int WM_DRAVONIA_NOTIFY_EVENT = WM_APP + 0x01;
    const int WM_DRAVONIA_NOTIFY_ERROR = WM_APP + 0x02;

    /// <summary>
    /// When IsNothing is false, this instance was started by an elevated relaunch and carries a
    /// target window handle, a window position and a recorder mode.
    /// </summary>
    readonly CommandLineArgs _commandLineArgs;
    FolderWatcher _folderWatcher;
    readonly ILog _log;
    readonly YoutubeCredencialStore _youtubeCredencialStore;
    readonly YoutubeServiceClient _youtubeServiceClient;
    RecordingFacade _recordingFacade;
    /// <summary>
    /// Drag state: PreviewMouseLeftDown sets these three fields and ListViewItem_MouseMove reads
    /// them.
    /// </summary>
    ListViewItem _dragListViewItem;
    Point _dragStart;
    bool _dragging;
    KeyboardHook _keyboardHook;
    HwndSource _source;
    /// <summary>
    /// In Auto mode the timer follows the foreground window; in Explicit mode it only refreshes the
    /// chosen target. UpdateCurrentTargetDisplay falls back to Auto once the target is gone.
    /// </summary>
    TargetMode _targetMode;
    DispatcherTimer _windowWatchTimer;
    /// <summary>
    /// Created on the first mic dialog, reused afterwards, and disposed in Window_Closed.
    /// </summary>
    AudioDeviceEnumerator _audioDeviceEnumerator;

    readonly Version _currentVersion;
    /// <summary>
    /// Set by a preview mouse-down on the kill rectangle, so that only the matching mouse-up is
    /// swallowed.
    /// </summary>
    bool _isMouseDownKilling;

    public MainWindow(CommandLineArgs commandLineArgs) {
      _log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
      _commandLineArgs = commandLineArgs;
      _targetMode = TargetMode.Auto;

      InitializeComponent();

      // The record button shows the shortcut name by casting the stored virtual-key code to
      // User32.VirtualKey.
      ButtonRec.Content = ((User32.VirtualKey)Settings.Default.ShortCutKeyRec).ToString();

      var version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
      Title = string.Format("{0} {1}", Title, version);

      // The product version must be a dotted numeric string, or the Version constructor throws.
      // The parsed value is compared against the update feed in Window_Loaded.
      _currentVersion = new Version(version);

      // The hook is only created here; Hook() is called in Window_Loaded, once the window exists.
      _keyboardHook = new KeyboardHook();
      _keyboardHook.KeyUp += _keyboardHook_KeyUp;

      _recordingFacade = new RecordingFacade(commandLineArgs.RecorderMode);
      _recordingFacade.TargetChanged += RecordingFacadeTargetChanged;
      _recordingFacade.RecordingStarted += RecordingFacadeRecordingStarted;
      _recordingFacade.RecordingStopped += RecordingFacadeRecordingStopped;

      // Background priority lets ticks yield to input and rendering. The timer stays idle until
      // StartActiveWindowWatching.
      _windowWatchTimer = new DispatcherTimer(DispatcherPriority.Background) {
        Interval = TimeSpan.FromMilliseconds(500)
      };
      _windowWatchTimer.Tick += _windowWatchTimer_Tick;

      _folderWatcher = new FolderWatcher(Settings.Default.SaveDirectoryPath, _recordingFacade);
      // The list view binds to the watcher's Files collection, so its contents follow the watched
      // folder.
      ListViewFiles.DataContext = _folderWatcher.Files;

      UpdateButtonMicImage();

      UpdateCurrentTargetDisplay();

      _youtubeCredencialStore = new YoutubeCredencialStore("dravonia.gapis.v2", "YOUR_CREDENTIAL_STORE_KEY");
      _youtubeServiceClient = new YoutubeServiceClient(new YoutubeProduct("DravoNia Game Recorder", "YOUR_YOUTUBE_DEVELOPER_KEY"));

      // A relaunched instance reopens at the previous window's position.
      if (!_commandLineArgs.IsNothing) {
        WindowStartupLocation = WindowStartupLocation.Manual;
        Left = _commandLineArgs.WindowStartupLeft;
        Top = _commandLineArgs.WindowStartupTop;
      }

      // Keeps the shortcut label and the mic icon in step with any settings change; Window_Closed
      // removes this subscription.
      Settings.Default.PropertyChanged += Default_PropertyChanged;
    }

    void Default_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
      ButtonRec.Content = ((User32.VirtualKey)Settings.Default.ShortCutKeyRec).ToString();
      UpdateButtonMicImage();
    }

    /// <summary>
    /// Acts only when this window is its own last active popup, that is, no owned dialog is in
    /// front. Then it toggles recording if the released key matches the stored shortcut code.
    /// </summary>
    void HandleGrobalKeyUp(object sender, KeyboardCaptureEventArgs e) {
      if (_source.Handle != User32.GetLastActivePopup(_source.Handle)) {
        return;
      }
      if (e.KeyData.vkCode == Settings.Default.ShortCutKeyRec) {
        ToggleRec();
      }
    }

    void _keyboardHook_KeyUp(object sender, KeyboardCaptureEventArgs e) {
      // BeginInvoke queues the handling onto the window's dispatcher. HandleGrobalKeyUp can then
      // touch controls whatever thread raised KeyUp, and the hook callback returns without
      // waiting.
      Dispatcher.BeginInvoke(new EventHandler<KeyboardCaptureEventArgs>(HandleGrobalKeyUp), sender, e);
    }

    /// <summary>
    /// Re-enables target, option and mic controls. ButtonRec.DataContext carries the recording flag
    /// as a bool: false here, true in RecordingFacadeRecordingStarted.
    /// </summary>
    void RecordingFacadeRecordingStopped(object sender, EventArgs e) {
      DockPanelTarget.IsEnabled = true;
      ButtonOption.IsEnabled = true;
      ButtonMic.IsEnabled = true;
      ButtonRec.DataContext = false;
    }

    /// <summary>
    /// Locks every control that could change the target, the options or the mic while a recording
    /// runs.
    /// </summary>
    void RecordingFacadeRecordingStarted(object sender, EventArgs e) {
      DockPanelTarget.IsEnabled = false;
      ButtonOption.IsEnabled = false;
      ButtonMic.IsEnabled = false;
      ButtonRec.DataContext = true;
    }

    void RecordingFacadeTargetChanged(object sender, EventArgs e) {
      UpdateCurrentTargetDisplay();

      // A target that needs higher rights stops the timer and relaunches this executable elevated.
      // The arguments carry the target's window handle, the current Left/Top and the recorder
      // mode, and this instance then closes.
      if (_recordingFacade.HasTarget && _recordingFacade.SuperiorAuthorityRequired) {
        StopActiveWindowWatching();

        try {
          var info = new ProcessStartInfo {
            FileName = Assembly.GetExecutingAssembly().Location,
            UseShellExecute = true,
            Verb = "runas",
            Arguments = new CommandLineArgs(_recordingFacade.TargetIdentity.WindowHandle, Left, Top, _recordingFacade.RecorderMode).ToString()
          };

          // The using block only releases the Process object at once; the new instance is not
          // waited on.
          using (Process.Start(info)) {
          }

          Close();
        }
        catch (System.ComponentModel.Win32Exception ex) {
          _log.Error(ex);

          if (_recordingFacade != null) {
            Dispatcher.BeginInvoke(new Action(_recordingFacade.ResetTarget));
            StartActiveWindowWatching();
          }
        }
        catch (InvalidOperationException ex) {
          _log.Error(ex);

          if (_recordingFacade != null) {
            Dispatcher.BeginInvoke(new Action(_recordingFacade.ResetTarget));
            StartActiveWindowWatching();
          }
        }
      }
    }

    /// <summary>
    /// Enables recording per CanRecording and shows either the target's name and icon or the
    /// placeholder text and default icon.
    /// </summary>
    void UpdateCurrentTargetDisplay() {
      ButtonRec.IsEnabled = _recordingFacade.CanRecording;

      if (_recordingFacade.HasTarget) {
        TextBoxTarget.Text = WindowProcessIdentityItem.WindowProcessIdToString(_recordingFacade.TargetIdentity);
        ImageTargetDefaultIcon.Visibility = Visibility.Collapsed;
        ImageTargetIcon.Source = _recordingFacade.TargetIdentity.GetIconBitmapSource();
        ImageTargetIcon.Visibility = Visibility.Visible;
      }
      else {
        TextBoxTarget.Text = Properties.Resources.TextBoxTarget_Text;
        ImageTargetIcon.Visibility = Visibility.Collapsed;
        ImageTargetIcon.Source = null;
        ImageTargetDefaultIcon.Visibility = Visibility.Visible;

        // Once an explicit target has vanished, Auto mode takes over, so the timer follows the
        // foreground window again.
        if (_targetMode == TargetMode.Explicit) {
          _targetMode = TargetMode.Auto;
        }
      }
    }

    void _windowWatchTimer_Tick(object sender, EventArgs e) {
      // The timer is null after Window_Closed, and IsEnabled is false after Stop; both guards drop
      // a tick that was queued before shutdown or stop.
      if (_windowWatchTimer == null) {
        return;
      }

      if (!_windowWatchTimer.IsEnabled) {
        return;
      }

      // 対象プロセスが終了した場合、対象プロセスのリセットする
      if (!_recordingFacade.IsAliveTarget) {
        _recordingFacade.ResetTarget();
      }

      // 録画中は非アクティブになってしまうため、監視を度外視
      if (!_recordingFacade.RecordingStatus.IsStopped) {
        _folderWatcher.TickRecording();
        return;
      }

      // 録画ボタンが非アクティブ状態であれば、ターゲットの検索を中止する
      if (_source.Handle != User32.GetLastActivePopup(_source.Handle)) {
        return;
      }

      // Currentかつ明示的に指定された場合は、カレントの状態を再取得させる
      if (_targetMode == TargetMode.Explicit) {
        _recordingFacade.UpdateTarget();
        return;
      }

      // 自動ターゲティングではターゲット検索、ターゲットは最前面
      var identity = WindowProcessIdentity.ActiveIdentity;
      SetTarget(identity);
    }

    /// <summary>
    /// <see cref="MainWindow"/> オブジェクトの録画ターゲットを設定します。
    /// </summary>
    void SetTarget(WindowProcessIdentity id) {
      // Ignores a null identity, this process itself (so focusing the recorder never targets it)
      // and names in IgnoreTargetList. Names in ForceWindowModeTargetList are forced to
      // RecorderMode.ScreenShot; all others use the facade's own mode.
      if (id == null) {
        return;
      }

      if (id.IsCurrentProcess()) {
        return;
      }

      if (IgnoreTargetList.Contains(id.ProcessName)) {
        return;
      }

      if (ForceWindowModeTargetList.Contains(id.ProcessName)) {
        _recordingFacade.SetTarget(id, RecorderMode.ScreenShot);
      }
      else {
        _recordingFacade.SetTarget(id);
      }
    }

    void Window_Loaded(object sender, RoutedEventArgs e) {
      // The native handle exists only once the window has loaded, so the message hook and notify
      // target are created here rather than in the constructor.
      _source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
      if (_source == null) {
        throw new NullReferenceException();
      }
      _source.AddHook(WndProc);

      // The recorder posts the two custom message ids to this handle, and WndProc routes them back
      // to the facade.
      var notifyTarget = new RecordNotifyTarget(_source.Handle, WM_DRAVONIA_NOTIFY_EVENT, WM_DRAVONIA_NOTIFY_ERROR);
      // Setup receives the frame interval derived from the FPS preset, the mic flag and device id,
      // and the offset table.
      _recordingFacade.Setup(notifyTarget,
        FpsPresetConverter.PresetToAvg100NsPerFrame((FpsPreset)Settings.Default.FpsPreset),
        Settings.Default.IsMicEnabled,
        Settings.Default.MicDeviceId,
        OffsetTableStore.Default);
      _recordingFacade.SetStatusDrawingEnable(!Settings.Default.SkipStatusDrawing);

      _keyboardHook.Hook();

      // A relaunched instance targets the handed-over window directly, and SetTarget drops a null
      // identity. Only a normal start runs the update check.
      if (!_commandLineArgs.IsNothing) {
        var id = WindowProcessIdentity.From(_commandLineArgs.WindowHandle);
        SetTarget(id);
      }
      else // セルフリレーションはアップデータチェックをスキップ
      {
        if (!string.IsNullOrEmpty(Settings.Default.CurrentVersionURL)) {
          // The update feed is fetched on a thread-pool thread so the HTTP call never blocks the
          // UI. Failures are only logged as warnings, and the notice is marshalled back because it
          // opens a window.
          ThreadPool.QueueUserWorkItem(state => {
            try {
              XElement xml = HttpUtils.GetXml(Settings.Default.CurrentVersionURL);

              UpdateNews news;
              if (UpdateNewsPerser.TryPerse(xml, out news)) {
                if (news.IsNewUpdateAvailable(_currentVersion)) {
                  Dispatcher.BeginInvoke(new Action(() => {
                    NotifyNewVersionAvailable(news);
                  }));
                }
              }
            }
            catch (Exception ex) {
              _log.Warn(ex);
            }
          });
        }
      }

      // Watching starts last, after the facade is set up and the keyboard hook is installed.
      StartActiveWindowWatching();
    }

    void NotifyNewVersionAvailable(UpdateNews news) {
      // The timer pauses while the modal notice is open, and finally restarts it even if the
      // dialog throws.
      StopActiveWindowWatching();

      try {
        new UpdateNotificationWindow(news) { Owner = this }.ShowDialog();
      }
      finally {
        StartActiveWindowWatching();
      }
    }

    /// <summary>
    /// Returns zero for every message and never sets handled, so WPF keeps processing all messages.
    /// The error message stops recording, and any failure is shown to the user.
    /// </summary>
    IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) {
      switch (msg) {
        case WM_DRAVONIA_NOTIFY_EVENT:
          _recordingFacade.HandleEvent();
          break;

        case WM_DRAVONIA_NOTIFY_ERROR:
          try {
            _recordingFacade.StopRecording();
          }
          catch (StopRecordingFailedException ex) {
            _log.Error(ex);
            MessageWindow.Show(this, Properties.Resources.MainWindow_WndProc_FailedToStopRecording);
          }
          catch (Exception ex) {
            _log.Error(ex);
            MessageWindow.Show(this, ex.Message);
          }

          break;
      }
      return IntPtr.Zero;
    }

    /// <summary>
    /// Teardown nulls each field so later guards see it gone. The timer is stopped and nulled
    /// first, so late ticks return early. The hook is unhooked so no keys arrive, and the facade's
    /// events are detached before it is disposed.
    /// </summary>
    void Window_Closed(object sender, EventArgs e) {
      Settings.Default.PropertyChanged -= Default_PropertyChanged;

      StopActiveWindowWatching();

      if (_windowWatchTimer != null) {
        _windowWatchTimer.Tick -= _windowWatchTimer_Tick;
        _windowWatchTimer.Stop();
        _windowWatchTimer = null;
      }

      if (_keyboardHook != null) {
        _keyboardHook.KeyUp -= _keyboardHook_KeyUp;
        _keyboardHook.Dispose();
        _keyboardHook = null;
      }

      if (_folderWatcher != null) {
        _folderWatcher.Dispose();
        _folderWatcher = null;
      }

      if (_recordingFacade != null) {
        _recordingFacade.TargetChanged -= RecordingFacadeTargetChanged;
        _recordingFacade.RecordingStarted -= RecordingFacadeRecordingStarted;
        _recordingFacade.RecordingStopped -= RecordingFacadeRecordingStopped;
        _recordingFacade.Dispose();
        _recordingFacade = null;
      }

      if (_source != null) {
        _source.Dispose();
        _source = null;
      }

      if (_audioDeviceEnumerator != null) {
        _audioDeviceEnumerator.Dispose();
        _audioDeviceEnumerator = null;
      }
    }

    void buttonRec_Click(object sender, RoutedEventArgs e) {
      ToggleRec();
    }

    /// <summary>
    /// Does nothing unless CanRecording. Otherwise it either starts a recording built from the
    /// current settings or stops the running one, and reports failures in a message box.
    /// </summary>
    void ToggleRec() {
      if (!_recordingFacade.CanRecording) {
        return;
      }

      try {
        if (_recordingFacade.RecordingStatus.IsStopped) {
          // The file name is the target process name plus the local time. For example, a process
          // named game gives game_yyyyMMdd_HHmmss.avi with the current time filled in.
          var filePath = Path.Combine(Settings.Default.SaveDirectoryPath, string.Format("{0}_{1:yyyyMMdd_HHmmss}.avi", _recordingFacade.TargetIdentity.ProcessName, DateTime.Now));
          var preset = ResolutionPresetConverter.PresetAt(Settings.Default.ResolutionPreset);
          var size = ResolutionPresetConverter.PresetToSize(preset);
          var fpsPreset = FpsPresetConverter.PresetAt(Settings.Default.FpsPreset);
          var avg100NsPerFrame = FpsPresetConverter.PresetToAvg100NsPerFrame(fpsPreset);
          // The stored JPEG quality is clipped into the preset's range before it reaches
          // RecordSettings.
          var jpegQuality = JpegQualityPreset.Clip(Settings.Default.JpegQuality);
          var recordSettings = new RecordSettings(filePath, size, avg100NsPerFrame, jpegQuality, Settings.Default.MaxVideoEncodeAsyncDepth, Settings.Default.VideoDeliverTimeoutMilliseconds, Settings.Default.IsVideoFrameInterpolationEnabled);
          // Audio ducking is requested only when the mic is enabled as well.
          _recordingFacade.StartRecording(recordSettings, Settings.Default.IsMicEnabled && Settings.Default.IsAudioDuckingEnabled);
        }
        else {
          _recordingFacade.StopRecording();
        }
      }
      catch (StartRecordingFailedException ex) {
        _log.Error(ex);
        MessageWindow.Show(this, Properties.Resources.MainWindow_ToggleRec_FailedToStartRecording);
      }
      catch (StopRecordingFailedException ex) {
        _log.Error(ex);
        MessageWindow.Show(this, Properties.Resources.MainWindow_WndProc_FailedToStopRecording);
      }
      catch (Exception ex) {
        _log.Error(ex);
        MessageWindow.Show(this, ex.Message);
      }
    }

    /// <summary>
    /// Stop and Start both refresh the display explicitly, since no tick will do it while the timer
    /// is off.
    /// </summary>
    void StopActiveWindowWatching() {
      if (_windowWatchTimer == null) {
        return;
      }

      _windowWatchTimer.Stop();

      // タイマーが停止されているときは対象状態表示を明示的に更新する
      UpdateCurrentTargetDisplay();
    }

    void StartActiveWindowWatching() {
      if (_windowWatchTimer == null) {
        return;
      }

      _windowWatchTimer.Start();

      UpdateCurrentTargetDisplay();
    }

    void buttonOpen_Click(object sender, RoutedEventArgs e) {
      try {
        // Passing the folder path to Process.Start opens it in the shell; a missing folder or a
        // launch failure is shown to the user.
        using (Process.Start(Settings.Default.SaveDirectoryPath)) {
        }
      }
      catch (System.ComponentModel.Win32Exception ex) {
        _log.Error(ex);
        MessageWindow.Show(this, ex.Message);
      }
      catch (System.InvalidOperationException ex) {
        _log.Error(ex);
        MessageWindow.Show(this, ex.Message);
      }
    }

    /// <summary>
    /// An empty selection shows a message before any dialog opens. Cancelling the settings dialog
    /// also returns early, and finally restarts watching on every exit path.
    /// </summary>
    void Upload() {
      StopActiveWindowWatching();

      try {
        var items = ListViewFiles.SelectedItems.Cast<FileListItem>().ToList();
        if (items.Count <= 0) {
          MessageWindow.Show(this, Properties.Resources.MainWindow_Upload_SelectTargetBeforeUploading);
          return;
        }

        YoutubeMetadata metadata;
        YoutubeAccount account;

        // 設定とアカウント確保
        using (var youtubeSettingsWindow = new YoutubeUploadSettingsWindow(_youtubeCredencialStore, _youtubeServiceClient)) {
          youtubeSettingsWindow.Owner = this;
          if (youtubeSettingsWindow.ShowDialog() != true) {
            return;
          }

          account = youtubeSettingsWindow.Account;
          metadata = youtubeSettingsWindow.YoutubeMetadata;
        }

        var window = new YoutubeUploadWindow(
          account,
          _youtubeServiceClient,
          metadata,
          items.Select(i => i.Path).ToList()) {
            Owner = this
          };
        window.ShowDialog();
      }
      catch (AuthenticationException ex) {
        _log.Error(ex);
        MessageWindow.Show(this, Properties.Resources.MainWindow_Upload_FailedToAuthorize);
      }
      catch (Exception ex) {
        _log.Error(ex);
        MessageWindow.Show(this, ex.Message);
      }
      finally {
        StartActiveWindowWatching();
      }
    }

    void buttonEdit_Click(object sender, RoutedEventArgs e) {
      Edit();
    }

    void Edit() {
      // The selected paths go straight to the launcher; with no selection the array is empty.
      var items = ListViewFiles.SelectedItems.Cast<FileListItem>().ToList();
      DravoNiaScopeLauncher.Launch(items.Select(item => item.Path).ToArray());
    }

    void buttonDelete_Click(object sender, RoutedEventArgs e) {
      DeleteFiles();
    }

    /// <summary>
    /// Asks for confirmation with the file names listed, then tries each delete on its own. One
    /// failure does not stop the rest, and a single message covers all failures.
    /// </summary>
    void DeleteFiles() {
      var items = ListViewFiles.SelectedItems.Cast<FileListItem>().ToList();
      if (items.Count <= 0) {
        MessageWindow.Show(this, Properties.Resources.MainWindow_buttonDelete_Click_SelectTargetBeforeDeleting);
        return;
      }

      if (!MessageWindow.ConfirmAboutItems(this, Properties.Resources.MainWindow_buttonDelete_Click_ConfirmDeletingFiles, null, items.Select(i => i.Name).ToArray())) {
        return;
      }

      var exceptions = new List<Exception>();

      foreach (var item in items) {
        try {
          File.Delete(item.Path);
        }
        catch (Exception ex) {
          _log.Error(ex);
          exceptions.Add(ex);
        }
      }

      if (exceptions.Count > 0) {
        MessageWindow.Show(this, Properties.Resources.MainWindow_buttonDelete_Click_FailedToDeletingFiles);
      }
    }

    /// <summary>
    /// After the options dialog closes, whatever its result, the settings are saved (save errors
    /// are only logged). The save folder, frame rate and status drawing are then reapplied to the
    /// watcher and the facade.
    /// </summary>
    void buttonOption_Click(object sender, RoutedEventArgs e) {
      StopActiveWindowWatching();

      try {
        var window = new OptionWindow(_recordingFacade) { Owner = this };
        window.ShowDialog();

        try {
          Settings.Default.Save();
        }
        catch (Exception ex) {
          _log.Error(ex);
        }

        _folderWatcher.ChangeTargetFolder(Properties.Settings.Default.SaveDirectoryPath);
        _recordingFacade.SetRecordingFramerate(FpsPresetConverter.PresetToAvg100NsPerFrame((FpsPreset)Settings.Default.FpsPreset));
        _recordingFacade.SetStatusDrawingEnable(!Settings.Default.SkipStatusDrawing);
      }
      finally {
        StartActiveWindowWatching();
      }
    }

    /// <summary>
    /// A cancelled dialog leaves the mode unchanged. Auto clears the target so the next tick picks
    /// the foreground window; Explicit passes the chosen identity through SetTarget's filters.
    /// </summary>
    void buttonTargetList_Click(object sender, RoutedEventArgs e) {
      StopActiveWindowWatching();

      try {
        var window = new TargetListWindow(_recordingFacade.CanPromoting);
        window.Owner = this;

        if (window.ShowDialog() != true) {
          return;
        }

        _targetMode = window.SelectedItem.Mode;

        if (_targetMode == TargetMode.Auto) {
          _recordingFacade.ResetTarget();
        }
        else {
          SetTarget(window.SelectedItem.Identity);
        }
      }
      finally {
        StartActiveWindowWatching();
      }
    }

    void Window_KeyUp(object sender, KeyEventArgs e) {
      if (e.Key == Key.F5) {
        e.Handled = true;
        // F5 makes the watcher rescan the folder.
        _folderWatcher.Refresh();
      }
    }

    void ListViewItem_PreviewMouseLeftDown(object sender, MouseButtonEventArgs e) {
      // The start point is taken in window coordinates (GetPosition(null)), matching the MouseMove
      // measurement.
      _dragListViewItem = sender as ListViewItem;
      if (_dragListViewItem != null) {
        _dragStart = e.GetPosition(null);
        _dragging = true;
      }
    }

    void ListViewItem_MouseMove(object sender, MouseEventArgs e) {
      if (_dragListViewItem == null) {
        return;
      }

      // IsSelectedの変化以前にイベントを処理する必要がある
      if (!_dragListViewItem.Equals(sender)) {
        return;
      }

      // A drag starts only once the pointer passes a system threshold. With a 4 px threshold, a 5
      // px move starts it and a 3 px move does not.
      var pos = e.GetPosition(null);
      var diff = _dragStart - pos;

      // ドラッグとドロップの区別はスクリーン上の位置で区別できる
      if (_dragging && e.LeftButton == MouseButtonState.Pressed &&
          (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
           Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)) {
        // Dragging an unselected item without Ctrl clears the other selections, so only that item
        // travels; with Ctrl it joins the existing selection.
        if (!_dragListViewItem.IsSelected && ((Keyboard.Modifiers & ModifierKeys.Control) == 0)) {
          ListViewFiles.SelectedItem = null;
        }

        // 選択を変更してはいけないのでDnD処理に入る前に選択状態にする
        _dragListViewItem.IsSelected = true;

        DataObject dataObject = new DataObject(DataFormats.FileDrop, ListViewFiles.SelectedItems.Cast<FileListItem>().Select(i => i.Path).ToArray());
        // The selected paths are offered as FileDrop with Copy only; DoDragDrop returns when the
        // drop finishes.
        DragDrop.DoDragDrop(ListViewFiles, dataObject, DragDropEffects.Copy);
      }
    }

    void ListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
      // Only a left double-click opens the file, and it opens with the shell's default handler.
      if (e.ChangedButton != MouseButton.Left) {
        return;
      }

      try {
        var lvi = sender as ListViewItem;
        if (lvi == null) {
          return;
        }

        var item = lvi.DataContext as FileListItem;
        if (item == null) {
          return;
        }

        using (Process.Start(item.Path)) {
        }
      }
      catch (System.ComponentModel.Win32Exception ex) {
        _log.Error(ex);
        MessageWindow.Show(this, ex.Message);
      }
      catch (System.InvalidOperationException ex) {
        _log.Error(ex);
        MessageWindow.Show(this, ex.Message);
      }
    }

    void buttonSoundVolume_Click(object sender, RoutedEventArgs e) {
      SoundControlLauncher.LaunchVolumeMixer(this);
    }

    void menuItemEdit_Click(object sender, RoutedEventArgs e) {
      Edit();
    }

    void menuItemUpload_Click(object sender, RoutedEventArgs e) {
      Upload();
    }

    void ListViewFiles_OnKeyUp(object sender, KeyEventArgs e) {
      if (e.Key == Key.Delete) {
        var items = ListViewFiles.SelectedItems.Cast<FileListItem>().ToList();
        // The key is handled only with a non-empty selection, so Delete never triggers
        // DeleteFiles' "select first" message.
        if (items.Count <= 0) {
          return;
        }
        e.Handled = true;
        DeleteFiles();
      }
    }

    void ButtonMic_OnClick(object sender, RoutedEventArgs e) {
      StopActiveWindowWatching();

      try {
        // The device enumerator is created once and reused by later mic dialogs.
        if (_audioDeviceEnumerator == null) {
          _audioDeviceEnumerator = AudioDeviceEnumerator.Create();
        }

        var micSettingDialog = new MicSettingDialog(_audioDeviceEnumerator) {
          Owner = this
        };

        micSettingDialog.ShowDialog();

        try {
          Settings.Default.Save();
        }
        catch (Exception ex) {
          _log.Error(ex);
        }

        // The saved mic flag and device id are pushed to the facade; the button image follows
        // through Default_PropertyChanged when the settings change.
        _recordingFacade.SetMicSettings(Settings.Default.IsMicEnabled, Settings.Default.MicDeviceId);
      }
      catch (Exception ex) {
        _log.Error(ex);
        MessageWindow.Show(this, ex.Message);
      }
      finally {
        StartActiveWindowWatching();
      }
    }

    void UpdateButtonMicImage() {
      // The "on" image needs both the mic enabled and a non-empty device id.
      if (Settings.Default.IsMicEnabled && !String.IsNullOrEmpty(Settings.Default.MicDeviceId)) {
        ButtonMicImageOff.Visibility = Visibility.Hidden;
        ButtonMicImageOn.Visibility = Visibility.Visible;
      }
      else {
        ButtonMicImageOn.Visibility = Visibility.Hidden;
        ButtonMicImageOff.Visibility = Visibility.Visible;
      }
    }

    /// <summary>
    /// Swallows mouse-down on the kill rectangle, so clicks there never reach the elements
    /// underneath.
    /// </summary>
    void rectangleKillEvent_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
      _isMouseDownKilling = true;
      e.Handled = true;
    }

    void rectangleKillEvent_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
      // Only a mouse-up that pairs with a swallowed mouse-down is swallowed too.
      if (!_isMouseDownKilling) {
        return;
      }

      _isMouseDownKilling = false;
      e.Handled = true;
    }

    void checkBoxInListView_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e) {
      // Marks the preview double-click as handled, so its routing stops at the list view's check
      // box.
      e.Handled = true;
    }
  }
}
