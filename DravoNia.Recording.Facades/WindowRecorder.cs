/*
 * Records through a CoreWindowRecorder aimed at a window handle, in the WindowRecMode given at
 * construction. Setting a target aims the core recorder at the handle and runs it with the current
 * microphone settings. StartRecording then writes a file and tracks its progress in
 * RecordingStatus. Resetting the target or changing microphone settings stops the core recorder
 * again.
 */
using System;
using System.Reflection;
using DravoNia.Recording.Core;
using DravoNia.Utils.Desktop;
using DravoNia.Utils.Interop;
using log4net;

namespace DravoNia.Recording.Facades
{
    public class WindowRecorder : IRecorder, IDisposable
    {
        #region Fields

        private readonly ILog _log;
        private readonly WindowRecMode _recMode;
        private bool _isMicEnabled;
        private string _micDeviceId;

        private readonly CoreWindowRecorder _recorder;

        /// <summary>
        /// Null when no target is set; HasTarget, CanRecording and IsAliveTarget all derive from
        /// it.
        /// </summary>
        private WindowRecordTarget _target;

        #endregion

        #region Constructors

        public WindowRecorder(RecordNotifyTarget target, WindowRecMode recMode,
            long avg100NsPerFrame, bool isMicEnabled, string micDeviceId)
        {
            _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            RecordingStatus = RecordingStatus.Stopped;
            _recorder = new CoreWindowRecorder(target);
            _recMode = recMode;
            _isMicEnabled = isMicEnabled;
            _micDeviceId = micDeviceId;
            _recorder.SetRecordingTimer(avg100NsPerFrame);

        }

        #endregion

        #region IRecorder Members

        public bool IsAliveTarget
        {
            get
            {
                if (!HasTarget)
                    return false;
                // Alive means the handle still names a window; the owning process is not checked
                // here.
                return User32.IsWindow(_target.WindowHandle);
            }
        }

        public bool CanRecording
        {
            get { return HasTarget; }
        }

        public bool HasTarget
        {
            get { return _target != null; }
        }

        #endregion

        #region IRecorder Members

        public RecordingStatus RecordingStatus { get; private set; }

        public bool ResetTarget()
        {
            if (!HasTarget)
                return false;
            StopRecording();
            _recorder.Stop();
            _target = null;
            return true;
        }

        public bool SetTarget(IWindowProcessIdentity targetIdentity)
        {
            // Any previous target and recording are cleared first, so repeated calls are fine; the
            // result is always true.
            ResetTarget();

            _target = new WindowRecordTarget(targetIdentity.WindowHandle, _recMode);
            _recorder.SetRecordingTarget(_target);
            _recorder.Run(_isMicEnabled, _micDeviceId);
            return true;
        }

        public bool UpdateState(IWindowProcessIdentity identity)
        {
            // This recorder never reports state changes; the facade detects title changes itself.
            return false;
        }

        public void SetFramerate(long avg100NsPerFrame)
        {
            _recorder.SetRecordingTimer(avg100NsPerFrame);
        }

        public void StartRecording(RecordSettings settings)
        {
            if (!HasTarget)
                throw new StartRecordingFailedException("Failed to start recording.");

            if (!RecordingStatus.IsStopped)
                throw new StartRecordingFailedException("Failed to start recording.");
            try
            {
                // The file name gets a "W" postfix, and the status carries that changed path.
                var recSettings = settings.AppendFileNamePostfix("W");
                RecordingStatus = RecordingStatus.StartingWith(recSettings.FilePath);
                _recorder.StartRecording(recSettings);
                // The status moves from Starting to Started only after the core recorder returned.
                // Any exception sets it back to Stopped and is rethrown wrapped in
                // StartRecordingFailedException.
                RecordingStatus = RecordingStatus.StartedAt(DateTime.Now);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                RecordingStatus = RecordingStatus.Stopped;
                throw new StartRecordingFailedException("Failed to start recording.", ex);
            }
        }

        public void StopRecording()
        {
            if (RecordingStatus.IsStopped)
                return;
            // The status is marked stopped before the core recorder stops, so it reads stopped
            // even if that call throws.
            RecordingStatus = RecordingStatus.Stopped;
            _recorder.StopRecording();
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            try
            {
                // Errors while resetting are logged so that the core recorder is still disposed.
                ResetTarget();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            _recorder.Dispose();
            GC.SuppressFinalize(this);
        }

        #endregion

        #region IRecorder Members

        public void HandleEvent()
        {
            _recorder.HandleEvent();
        }

        public void SetMicSettings(bool enabled, string deviceId)
        {
            _isMicEnabled = enabled;
            _micDeviceId = deviceId;
            // Microphone settings reach the core recorder through Run, so any recording is ended
            // and the core recorder is stopped and run again with the new values.
            StopRecording();
            _recorder.Stop();
            _recorder.Run(_isMicEnabled,_micDeviceId);
        }

        #endregion
    }
}
