/*
 * Records a target through the back-buffer recorder and, when that recorder refuses to start,
 * falls back to a screen-mode WindowRecorder built for that one recording. The back-buffer
 * recorder lives as long as this object and gets every target, frame-rate and microphone change.
 * The same values are cached here so that a fallback can be built with them later. While the
 * fallback records, status drawing on the back buffer is off, and _statusDrawingEnabled keeps the
 * wanted value to restore.
 */
using System;
using DravoNia.Recording.Core;
using DravoNia.Utils.Desktop;
using DravoNia.Utils.SmartScopes;
using log4net;

namespace DravoNia.Recording.Facades
{
    public class HybridRecorder : IRecorder, IDisposable
    {
        #region Fields

        private readonly BackBufferRecorder _backBufferRecorder;

        private readonly RecordNotifyTarget _target;

        private long _avg100NsPerFrame;

        /// <summary>
        /// Identity from the last SetTarget; a fallback recorder is aimed at it.
        /// </summary>
        private IWindowProcessIdentity _identity;

        private bool _isMicEnabled;

        private string _micDeviceId;

        private bool _statusDrawingEnabled;

        /// <summary>
        /// Non-null only while a fallback recording exists; it decides which recorder reports
        /// status and whether status drawing is forwarded.
        /// </summary>
        private WindowRecorder _windowRecorder;

        #endregion

        #region Constructors

        public HybridRecorder(RecordNotifyTarget target, bool canPromoting,
            long avg100NsPerFrame,
            bool isMicEnabled, string micDeviceId, IOffsetTableStore offsetTableStore)
        {
            _target = target;
            _avg100NsPerFrame = avg100NsPerFrame;
            _isMicEnabled = isMicEnabled;
            _micDeviceId = micDeviceId;
            _statusDrawingEnabled = true;
            _backBufferRecorder = new BackBufferRecorder(target,
                canPromoting, isMicEnabled, micDeviceId,
                offsetTableStore);
            _backBufferRecorder.SetStatusDrawingEnable(_statusDrawingEnabled);
        }


        public void Dispose()
        {
            ResetTarget();
            _backBufferRecorder.Dispose();
        }

        #endregion

        #region IRecorder Members

        public void SetFramerate(long avg100NsPerFrame)
        {
            _avg100NsPerFrame = avg100NsPerFrame;
            _backBufferRecorder.SetFramerate(avg100NsPerFrame);
        }


        public bool HasTarget
        {
            get { return _backBufferRecorder.HasTarget; }
        }

        public bool IsAliveTarget
        {
            get { return _backBufferRecorder.IsAliveTarget; }
        }

        public bool CanRecording
        {
            get { return _backBufferRecorder.CanRecording; }
        }

        public bool ResetTarget()
        {
            // Stopping first ends and disposes any fallback before the identity is dropped.
            StopRecording();
            _identity = null;
            return _backBufferRecorder.ResetTarget();
        }

        public bool SetTarget(IWindowProcessIdentity identity)
        {
            _identity = identity;
            return _backBufferRecorder.SetTarget(identity);
        }

        public bool UpdateState(IWindowProcessIdentity identity)
        {
            return _backBufferRecorder.UpdateState(identity);
        }

        public RecordingStatus RecordingStatus
        {
            get
            {
                // While a fallback exists its status is the real one, because the back-buffer
                // recorder did not start.
                if (_windowRecorder != null)
                    return _windowRecorder.RecordingStatus;
                return _backBufferRecorder.RecordingStatus;
            }
        }

        public void StartRecording(RecordSettings settings)
        {
            // Starting while any recorder is not stopped throws rather than doing nothing.
            if (!RecordingStatus.IsStopped)
                throw new StartRecordingFailedException("Failed to start recording.");
            try
            {
                // Only a StartRecordingFailedException leads to the fallback; any other exception
                // from the back-buffer recorder propagates.
                _backBufferRecorder.StartRecording(settings);
                return;
            }
            catch (StartRecordingFailedException)
            {
                // Ignored, try to WindowRecorder.
            }

            // The new recorder moves out of the scope into _windowRecorder only after SetTarget
            // succeeds. If SetTarget returns false or throws, the recorder stays in the scope that
            // the using block ends.
            using (var windowRecorder = Detachable.Attach(
                new WindowRecorder(_target, WindowRecMode.Screen, _avg100NsPerFrame, _isMicEnabled, _micDeviceId)))
            {
                if (!windowRecorder.Ref.SetTarget(_identity))
                    throw new StartRecordingFailedException("Failed to start recording.");
                _windowRecorder = windowRecorder.Detach();
            }

            // Status drawing on the back buffer goes off before the fallback starts, and the catch
            // below restores it from the cached value.
            _backBufferRecorder.SetStatusDrawingEnable(false);
            try
            {
                _windowRecorder.StartRecording(settings);
            }
            catch (Exception)
            {
                // A failed fallback start leaves no fallback behind, so RecordingStatus again
                // comes from the back-buffer recorder.
                _windowRecorder.Dispose();
                _windowRecorder = null;
                _backBufferRecorder.SetStatusDrawingEnable(_statusDrawingEnabled);
                throw;
            }
        }

        public void StopRecording()
        {
            if (_windowRecorder != null)
            {
                _windowRecorder.Dispose();
                _windowRecorder = null;
                _backBufferRecorder.SetStatusDrawingEnable(_statusDrawingEnabled);
            }
            _backBufferRecorder.StopRecording();
        }

        public void HandleEvent()
        {
            if (_windowRecorder != null)
                _windowRecorder.HandleEvent();
            _backBufferRecorder.HandleEvent();
        }

        public void SetMicSettings(bool enabled, string deviceId)
        {
            _micDeviceId = deviceId;
            _isMicEnabled = enabled;
            if (_windowRecorder != null)
                _windowRecorder.SetMicSettings(enabled, deviceId);
            _backBufferRecorder.SetMicSettings(enabled, deviceId);
        }

        public void SetStatusDrawingEnable(bool enabled)
        {
            _statusDrawingEnabled = enabled;
            // During a fallback recording the new value is only stored; StopRecording applies it.
            if (_windowRecorder == null)
                _backBufferRecorder.SetStatusDrawingEnable(_statusDrawingEnabled);
        }

        #endregion
    }
}
