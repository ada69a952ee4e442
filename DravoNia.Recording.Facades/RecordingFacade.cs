/*
 * Front end for recording one target window with one of three recorders, chosen by RecorderMode: a
 * HybridRecorder that grabs back buffers, and two WindowRecorders for window and screen capture.
 * Setup must run first, because it creates all three. _recorder points at the recorder for the
 * current mode, or at an override while a target chosen with one is set, and RollbackeRecorderMode
 * restores the mode recorder when that target goes. A selected target is wrapped in a
 * WindowProcess and, unless it needs higher rights, has its process exit watched through the
 * dispatcher captured at construction. Start and stop also manage an optional audio ducking pump
 * and raise the matching events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Threading;
using DravoNia.Recording.Core;
using DravoNia.Utils.Desktop;
using log4net;
using System.Runtime.CompilerServices;
using DravoNia.Utils.Interop;

namespace DravoNia.Recording.Facades
{
    public class RecordingFacade : IDisposable, IRecordingStatusNotification
    {
        #region Fields

        private readonly bool _canPromoting;

        /// <summary>
        /// Dispatcher of the constructing thread; process exit notifications are moved onto it
        /// before the target is reset.
        /// </summary>
        private readonly Dispatcher _dispacher;

        private readonly ILog _log;

        /// <summary>
        /// The three recorders are created together in Setup and kept for the object's lifetime;
        /// only _recorder switches between them.
        /// </summary>
        private HybridRecorder _hybridRecorder;

        private RecorderMode _mode;

        /// <summary>
        /// Set while a target chosen with an override mode is active; _mode keeps the mode to
        /// return to.
        /// </summary>
        private RecorderMode? _overrideMode;

        private IRecorder _recorder;

        private WindowRecorder _screenAtWindowRecorder;

        private WindowProcess _target;

        private WindowRecorder _windowClientRecorder;

        /// <summary>
        /// Audio ducking pump, held from a successful start until StopRecording and released at
        /// once when the start fails.
        /// </summary>
        private AudioPump _duckingPump;

        #endregion

        #region Constructors

        public RecordingFacade(RecorderMode mode)
        {
            _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            _mode = mode;
            // Promotion is possible only when the token is limited: an elevated relaunch can raise it.
            _canPromoting = Advapi32.GetTokenElevationType() ==
                            Advapi32.TOKEN_ELEVATION_TYPE.TokenElevationTypeLimited;
            // Exit handling is queued on this dispatcher with BeginInvoke, so the constructing
            // thread must keep its dispatcher running for exits to reset the target.
            _dispacher = Dispatcher.CurrentDispatcher;
        }


        public void SetStatusDrawingEnable(bool enabled)
        {
            // Goes only to the hybrid recorder, whatever mode is active; Setup must have run.
            _hybridRecorder.SetStatusDrawingEnable(enabled);
        }

        /// <summary>
        /// Yields all three recorders, active or not, so settings changes reach each of them and
        /// survive a mode switch.
        /// </summary>
        private IEnumerable<IRecorder> Recorders
        {
            get
            {
                yield return _hybridRecorder;
                yield return _windowClientRecorder;
                yield return _screenAtWindowRecorder;
            }
        }

        #endregion

        #region IRecordingStatusNotification Members

        public IWindowProcessIdentity TargetIdentity
        {
            get
            {
                if (_target == null)
                    return null;
                return _target;
            }
        }

        public bool HasTarget
        {
            get
            {
                // Needs both a WindowProcess and a recorder that still holds the target.
                if (_target == null || _recorder == null)
                    return false;
                return _recorder.HasTarget;
            }
        }

        public bool SuperiorAuthorityRequired
        {
            get
            {
                if (_target == null)
                    return false;
                // Reported true only when the target needs higher rights and this process can get
                // them by an elevated relaunch.
                return _target.SuperiorAuthorityRequired && _canPromoting;
            }
        }

        public bool CanRecording
        {
            get
            {
                if (!HasTarget)
                    return false;
                // A target that first needs an elevated relaunch cannot be recorded.
                if (SuperiorAuthorityRequired)
                    return false;
                return _recorder.CanRecording;
            }
        }

        public RecordingStatus RecordingStatus
        {
            get
            {
                if (_recorder == null)
                    return RecordingStatus.Stopped;
                return _recorder.RecordingStatus;
            }
        }

        public bool CanPromoting
        {
            get { return _canPromoting; }
        }

        public RecorderMode RecorderMode
        {
            get { return _mode; }
        }

        public bool IsAliveTarget
        {
            get
            {
                if ((_target == null) || (_recorder == null))
                    return false;
                // The exit check is skipped for targets that need higher rights, the same targets
                // for which no exit handler is attached; the recorder's own check decides for
                // them.
                if (!_target.SuperiorAuthorityRequired)
                {
                    if (_target.ProcessHasExited)
                        return false;
                }
                return _recorder.IsAliveTarget;
            }
        }

        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event EventHandler TargetChanged = (e, u) => { };
        public event EventHandler RecordingStarted = (e, u) => { };
        public event EventHandler RecordingStopped = (e, u) => { };

        #endregion

        #region Methods

        public void Setup(RecordNotifyTarget target, long avg100NsPerFrame,
            bool isMicEnabled, string micDeviceId, IOffsetTableStore offsetTableStore)
        {
            _hybridRecorder = new HybridRecorder(target, _canPromoting,
                avg100NsPerFrame, isMicEnabled,
                micDeviceId, offsetTableStore);
            _windowClientRecorder = new WindowRecorder(target,
                WindowRecMode.Normal, avg100NsPerFrame, isMicEnabled,
                micDeviceId);
            _screenAtWindowRecorder = new WindowRecorder(target,
                WindowRecMode.Screen, avg100NsPerFrame,
                isMicEnabled, micDeviceId);
            // The recorder picked here follows _mode; SetRecorderMode and override targets change
            // it later.
            switch (_mode)
            {
                case RecorderMode.GrabBackBuffer:
                    _recorder = _hybridRecorder;
                    break;
                case RecorderMode.WindowShot:
                    _recorder = _windowClientRecorder;
                    break;
                case RecorderMode.ScreenShot:
                    _recorder = _screenAtWindowRecorder;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void SetRecordingFramerate(long avg100NsPerFrame)
        {
            // Every recorder gets the rate, so a recorder selected later by a mode or override
            // switch already uses it.
            foreach (var recorder in Recorders)
                recorder.SetFramerate(avg100NsPerFrame);
        }

        public void SetMicSettings(bool enabled, string deviceId)
        {
            try
            {
                // Recording stops before the change; a failed stop is logged and the settings are
                // applied anyway.
                StopRecording();
            }
            catch (StopRecordingFailedException ex)
            {
                _log.Error(ex);
            }
            foreach (var recorder in Recorders)
                recorder.SetMicSettings(enabled, deviceId);
        }

        public void SetRecorderMode(RecorderMode mode)
        {
            // Switching modes drops the current target and raises TargetChanged if there was one.
            // An out-of-range mode throws after that reset and leaves _mode unchanged.
            if (_mode == mode)
                return;
            ResetTarget();
            switch (mode)
            {
                case RecorderMode.GrabBackBuffer:
                    _recorder = _hybridRecorder;
                    break;
                case RecorderMode.WindowShot:
                    _recorder = _windowClientRecorder;
                    break;
                case RecorderMode.ScreenShot:
                    _recorder = _screenAtWindowRecorder;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            _mode = mode;
        }

        private void ResetTargetInternal()
        {
            // Cleanup runs in this order: stop recording with failures logged, release the target
            // in the recorder, unhook the exit handler, dispose the WindowProcess, then restore
            // the mode recorder. No TargetChanged is raised here; each caller decides.
            try
            {
                StopRecording();
            }
            catch (StopRecordingFailedException ex)
            {
                _log.Error(ex);
            }
            if (_recorder != null)
                _recorder.ResetTarget();
            // The handler was attached only when higher rights were not required, so it is
            // detached under the same condition.
            if (_target != null && !_target.SuperiorAuthorityRequired)
            {
                _target.ProcessEnableRaisingEvents = false;
                _target.ProcessExited -= _target_ProcessExited;
            }
            if (_target != null)
            {
                _target.Dispose();
                _target = null;
            }
            // The rollback comes after the recorder released the target, so the override recorder
            // is the one that gets reset.
            RollbackeRecorderMode();
        }

        public void ResetTarget()
        {
            // Without a target nothing is reset and no event is raised.
            if (!HasTarget)
                return;
            ResetTargetInternal();
            TargetChanged(this, EventArgs.Empty);
        }

        private void RollbackeRecorderMode()
        {
            // Only an active override is undone: the recorder is reselected from _mode and the
            // override cleared. Without an override, _recorder stays as it is.
            if (_overrideMode.HasValue)
            {
                switch (_mode)
                {
                    case RecorderMode.GrabBackBuffer:
                        _recorder = _hybridRecorder;
                        break;
                    case RecorderMode.WindowShot:
                        _recorder = _windowClientRecorder;
                        break;
                    case RecorderMode.ScreenShot:
                        _recorder = _screenAtWindowRecorder;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                _overrideMode = null;
            }
        }

        private void _target_ProcessExited(object sender, EventArgs e)
        {
            // The exit notification can arrive on a thread other than the dispatcher's. The
            // handler then re-queues itself with the same arguments and returns, so ResetTarget
            // always runs on the dispatcher thread.
            if (!_dispacher.CheckAccess())
            {
                _dispacher.BeginInvoke(new EventHandler(_target_ProcessExited),
                    sender, e);
                return;
            }
            ResetTarget();
        }

        private bool SetTargetInternal(WindowProcessIdentity targetIdentity)
        {
            try
            {
                // The recorder is asked first; a WindowProcess is created and watched only after
                // the recorder accepted the target.
                if (_recorder.SetTarget(targetIdentity))
                {
                    _target = new WindowProcess(targetIdentity);
                    if (!_target.SuperiorAuthorityRequired)
                    {
                        _target.ProcessExited += _target_ProcessExited;
                        _target.ProcessEnableRaisingEvents = true;
                    }
                    _log.InfoFormat(
                        "Target selected. {0}({1}) - " +
                        "ProcessorArchitecture={2}, PreparedProcessorArchitecture={3} " +
                        "ProcessId={4}(0x{4:X8}), PreparedProcessId={5}(0x{5:X8}), " +
                        "WindowHandle={6}(0x{6:X8}), WindowThreadId={7}(0x{7:X8})",
                        _target.WindowText, _target.ProcessName, _target.ProcessorArchitecture,
                        _target.PreparedProcessorArchitecture, _target.ProcessId, _target.PreparedProcessId,
                        _target.WindowHandle.ToInt64(), _target.WindowThreadId);
                    return true;
                }
                _log.Info("Failed to select target.");
                // A refusal or any exception becomes false after a full reset, which also undoes
                // an override mode.
                ResetTargetInternal();
                return false;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                ResetTargetInternal();
                return false;
            }
        }

        public void UpdateTarget()
        {
            if (HasTarget)
            {
                // The identity is read again from the current window handle; when that gives null,
                // nothing is updated or raised.
                var identity = WindowProcessIdentity.From(_target.WindowHandle);
                if (identity == null)
                    return;
                var changed = _recorder.UpdateState(identity);
                // The title is compared separately because the recorder may report no change for a
                // new title, and a WindowRecorder never reports one.
                if (identity.WindowText != _target.WindowText)
                {
                    _target.WindowText = identity.WindowText;
                    changed = true;
                }
                if (changed)
                    TargetChanged(this, EventArgs.Empty);
            }
        }

        public void SetTarget(WindowProcessIdentity targetIdentity, RecorderMode overrideMode)
        {
            if (HasTarget)
            {
                // A matching process id (ignoring 0) or the same window handle counts as the same
                // target. That target is updated in place and the override mode is not applied.
                // For example, id 0 with a different handle counts as a new target.
                if (((targetIdentity.ProcessId != 0) && (targetIdentity.ProcessId == _target.ProcessId)) ||
                    (targetIdentity.WindowHandle == _target.WindowHandle))
                {
                    var changed = _recorder.UpdateState(targetIdentity);
                    if (targetIdentity.WindowText != _target.WindowText)
                    {
                        _target.WindowText = targetIdentity.WindowText;
                        changed = true;
                    }
                    if (changed)
                        TargetChanged(this, EventArgs.Empty);
                    return;
                }
            }
            // The old target is reset without an event; the single TargetChanged below covers both
            // the reset and the new selection.
            var resetTargetChanged = false;
            if (HasTarget)
            {
                ResetTargetInternal();
                resetTargetChanged = true;
            }
            // The override recorder is chosen only after the old target was reset, so the reset
            // acts on the previous recorder and mode. An out-of-range mode throws here, with the
            // old target already gone and no event raised.
            switch (overrideMode)
            {
                case RecorderMode.GrabBackBuffer:
                    _recorder = _hybridRecorder;
                    break;
                case RecorderMode.WindowShot:
                    _recorder = _windowClientRecorder;
                    break;
                case RecorderMode.ScreenShot:
                    _recorder = _screenAtWindowRecorder;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            _overrideMode = overrideMode;
            _log.InfoFormat(
                "Target selecting. {0}({1}) - " +
                "ProcessorArchitecture={2}, PreparedProcessorArchitecture={3} " +
                "ProcessId={4}(0x{4:X8}), PreparedProcessId={5}(0x{5:X8}), " +
                "WindowHandle={6}(0x{6:X8}), WindowThreadId={7}(0x{7:X8})",
                targetIdentity.WindowText, targetIdentity.ProcessName, targetIdentity.ProcessorArchitecture,
                targetIdentity.PreparedProcessorArchitecture, targetIdentity.ProcessId,
                targetIdentity.PreparedProcessId,
                targetIdentity.WindowHandle.ToInt64(), targetIdentity.WindowThreadId);
            var setTargetChanged = SetTargetInternal(targetIdentity);
            // On failure the recorder for _mode is selected again, so an override lasts only as
            // long as a target chosen with it.
            if (!setTargetChanged)
                RollbackeRecorderMode();
            // One event is raised whether the old target was dropped, a new one set, or both.
            if (resetTargetChanged || setTargetChanged)
                TargetChanged(this, EventArgs.Empty);
        }

        public void SetTarget(WindowProcessIdentity targetIdentity)
        {
            // Same flow as the overload above, except that no recorder is chosen. A different
            // target is set with whichever recorder is selected after the reset, and that reset
            // undoes any override.
            if (HasTarget)
            {
                if (((targetIdentity.ProcessId != 0) && (targetIdentity.ProcessId == _target.ProcessId)) ||
                    (targetIdentity.WindowHandle == _target.WindowHandle))
                {
                    var changed = _recorder.UpdateState(targetIdentity);
                    if (targetIdentity.WindowText != _target.WindowText)
                    {
                        _target.WindowText = targetIdentity.WindowText;
                        changed = true;
                    }
                    if (changed)
                        TargetChanged(this, EventArgs.Empty);
                    return;
                }
            }
            var resetTargetChanged = false;
            if (HasTarget)
            {
                ResetTargetInternal();
                resetTargetChanged = true;
            }
            _log.InfoFormat(
                "Target selecting. {0}({1}) - " +
                "ProcessorArchitecture={2}, PreparedProcessorArchitecture={3} " +
                "ProcessId={4}(0x{4:X8}), PreparedProcessId={5}(0x{5:X8}), " +
                "WindowHandle={6}(0x{6:X8}), WindowThreadId={7}(0x{7:X8})",
                targetIdentity.WindowText, targetIdentity.ProcessName, targetIdentity.ProcessorArchitecture,
                targetIdentity.PreparedProcessorArchitecture, targetIdentity.ProcessId,
                targetIdentity.PreparedProcessId,
                targetIdentity.WindowHandle.ToInt64(), targetIdentity.WindowThreadId);
            var setTargetChanged = SetTargetInternal(targetIdentity);
            if (resetTargetChanged || setTargetChanged)
                TargetChanged(this, EventArgs.Empty);
        }

        public void StartRecording(RecordSettings settings, bool isAudioDucking)
        {
            // Returns without error when recording is impossible or already running.
            if (!CanRecording)
                return;
            if (!RecordingStatus.IsStopped)
                return;
            var dir = Path.GetDirectoryName(settings.FilePath);
            // A path without a directory part, such as a bare file name, is rejected; a missing
            // directory is created.
            if (string.IsNullOrEmpty(dir))
                throw new ArgumentException();
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            if (isAudioDucking)
            {
                // The enumerator and device are released at once; only the pump they produced is
                // kept for the recording.
                using (var enumerator = AudioDeviceEnumerator.Create())
                using (var commCaptureDevice = enumerator.GetDefaultCommCaptureDevice())
                {
                    _duckingPump = commCaptureDevice.RunOnetimePump();
                }
            }

            try
            {
                // RecordingStarted is raised only after the recorder started; on any failure the
                // ducking pump is disposed and the exception rethrown.
                _recorder.StartRecording(settings);
                RecordingStarted(this, EventArgs.Empty);
            }
            catch
            {
                // A using block on a null pump does nothing, so this also holds when ducking was
                // not requested.
                using (_duckingPump)
                {
                }
                throw;
            }
        }

        public void StopRecording()
        {
            if (RecordingStatus.IsStopped)
                return;
            try
            {
                // The finally releases the ducking pump and raises RecordingStopped even when the
                // recorder's stop throws; the exception still propagates.
                _recorder.StopRecording();
            }
            finally
            {
                using (_duckingPump)
                {
                }
                RecordingStopped(this, EventArgs.Empty);
            }
        }

        public void HandleEvent()
        {
            // Events are forwarded only during a recording, and only to the active recorder.
            if (RecordingStatus.IsStopped)
                return;
            _recorder.HandleEvent();
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // The target is reset first so that recording stops before the recorders are disposed;
            // Setup must have run.
            ResetTarget();
            _hybridRecorder.Dispose();
            _windowClientRecorder.Dispose();
            _screenAtWindowRecorder.Dispose();
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
