using System;
using DravoNia.Recording.Core;

namespace DravoNia.Recording
{
	/// <summary>
	/// In-process back-buffer recording service: every operation goes to the native recorder.
	/// The service host serves the same class over the pipe.
	/// </summary>
	public class BackBufferRecordingService : IBackBufferRecordingService
	{
		private readonly IntPtr _notifyWindow;
		private readonly CoreBackBufferRecorder _recorder;
		private readonly IOffsetTableStore _offsetTableStore;

		/// <param name="notifyWindow">Window told when a capture is ready.</param>
		public BackBufferRecordingService(IntPtr notifyWindow, CoreBackBufferRecorder recorder, IOffsetTableStore offsetTableStore)
		{
			// Native failures raised as exceptions pass through unchanged; this class catches
			// nothing.
			_notifyWindow = notifyWindow;
			_recorder = recorder;
			_offsetTableStore = offsetTableStore;
		}

		public void SetStatusDrawingEnable(bool enabled)
		{
			_recorder.SetStatusDrawingEnable(enabled);
		}

		public void SetMicSettings(bool enabled, string deviceId)
		{
			_recorder.SetMicSettings(enabled, deviceId);
		}

		public void ProvideDxOffsetTables()
		{
			// The tables always come from the store given at construction.
			_recorder.ProvideDxOffsetTables(_offsetTableStore);
		}

		public void SetErrorNotifyTarget(IntPtr windowHandle, int message)
		{
			_recorder.SetErrorNotifyTarget(windowHandle, message);
		}

		public void EndCapture()
		{
			_recorder.EndCapture();
		}

		public bool StartCaptureAsync(int processId, IntPtr windowHandle)
		{
			// The notify window fixed at construction is passed on every start, so callers cannot
			// choose where readiness is reported.
			return _recorder.StartCaptureAsync(processId, windowHandle, _notifyWindow);
		}

		public int CheckCaptureStarted(IntPtr windowHandle)
		{
			return _recorder.CheckCaptureStarted(windowHandle);
		}

		public bool StartRecording(RecordSettings recSettings)
		{
			return _recorder.StartRecording(recSettings);
		}

		public void StopRecording()
		{
			_recorder.StopRecording();
		}

		public int QueryState()
		{
			return _recorder.QueryState();
		}

		public int QueryRefCount()
		{
			return _recorder.QueryRefCount();
		}
	}
}
