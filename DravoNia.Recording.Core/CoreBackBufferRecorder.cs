using System;
using System.Runtime.InteropServices;

namespace DravoNia.Recording.Core
{
	/// <summary>
	/// loilorec.dll のバックバッファ録画機能への委譲を行うラッパークラス。
	/// The module is the one CoreWindowRecorder loads, bound the same way.
	/// </summary>
	public class CoreBackBufferRecorder : IDisposable
	{
		#region constants and fields
		/// <summary>
		/// Zero once released; DisposeInternal relies on this to release only once.
		/// </summary>
		private IntPtr _recorder;

		/// <summary>
		/// Bind reads CoreWindowRecorder.ModuleHandle, so the first use of this type runs
		/// CoreWindowRecorder's static constructor and loads the module first.
		/// </summary>
		private static readonly CreateDelegate Create = Bind<CreateDelegate>("DravoNiaRecCreateBackBufferRecorder");
		private static readonly ReleaseDelegate Release = Bind<ReleaseDelegate>("DravoNiaRecReleaseBackBufferRecorder");
		private static readonly BoolDelegate SetStatusDrawingEnableCore = Bind<BoolDelegate>("DravoNiaRecSetBackBufferRecorderStatusDrawingEnable");
		private static readonly MicSettingsDelegate SetMicSettingsCore = Bind<MicSettingsDelegate>("DravoNiaRecSetBackBufferRecorderMicSettings");
		private static readonly OffsetTablesDelegate ProvideDxOffsetTablesCore = Bind<OffsetTablesDelegate>("DravoNiaRecProvideBackBufferRecorderDxOffsetTables");
		private static readonly NotifyTargetDelegate SetErrorNotifyTargetCore = Bind<NotifyTargetDelegate>("DravoNiaRecSetBackBufferRecorderErrorNotifyTarget");
		private static readonly ActionDelegate EndCaptureCore = Bind<ActionDelegate>("DravoNiaRecEndBackBufferRecorderCapture");
		private static readonly StartCaptureDelegate StartCaptureAsyncCore = Bind<StartCaptureDelegate>("DravoNiaRecStartBackBufferRecorderCaptureAsync");
		private static readonly CheckCaptureDelegate CheckCaptureStartedCore = Bind<CheckCaptureDelegate>("DravoNiaRecCheckBackBufferRecorderCaptureStarted");
		private static readonly StartRecordingDelegate StartRecordingCore = Bind<StartRecordingDelegate>("DravoNiaRecStartBackBufferRecorderRecording");
		private static readonly ActionDelegate StopRecordingCore = Bind<ActionDelegate>("DravoNiaRecStopBackBufferRecorderRecording");
		/// <summary>
		/// QueryState and QueryRefCount share the ActionDelegate shape, but their int results are
		/// returned as values rather than checked as HRESULTs.
		/// </summary>
		private static readonly ActionDelegate QueryStateCore = Bind<ActionDelegate>("DravoNiaRecQueryBackBufferRecorderState");
		private static readonly ActionDelegate QueryRefCountCore = Bind<ActionDelegate>("DravoNiaRecQueryBackBufferRecorderRefCount");
		#endregion

		#region constructors
		public CoreBackBufferRecorder()
		{
			_recorder = Create();
		}
		#endregion

		#region static methods
		/// <summary>
		/// A missing module or export fails in the type initializer, as in CoreWindowRecorder.
		/// </summary>
		private static T Bind<T>(string procName) where T : Delegate
		{
			return (T)CoreWindowRecorder.GetFunctionDelegate(CoreWindowRecorder.ModuleHandle, procName, typeof(T));
		}
		#endregion

		#region destructor
		~CoreBackBufferRecorder()
		{
			// May run on the finalizer thread if Dispose was never called.
			DisposeInternal();
		}

		private void DisposeInternal()
		{
			if (_recorder != IntPtr.Zero)
			{
				// The handle is cleared after release, so Dispose followed by the finalizer never
				// releases twice.
				Release(_recorder);
				_recorder = IntPtr.Zero;
			}
		}

		public void SetStatusDrawingEnable(bool enabled)
		{
			Marshal.ThrowExceptionForHR(SetStatusDrawingEnableCore(_recorder, enabled));
		}

		public void SetMicSettings(bool enabled, string deviceId)
		{
			Marshal.ThrowExceptionForHR(SetMicSettingsCore(_recorder, enabled, deviceId));
		}

		/// <summary>
		/// Hands the cached present-function addresses over; an empty cache makes the native side
		/// search for them.
		/// </summary>
		public void ProvideDxOffsetTables(IOffsetTableStore store)
		{
			Marshal.ThrowExceptionForHR(ProvideDxOffsetTablesCore(_recorder,
				store.Dx9FilePath, store.DxgiFilePath,
				store.Dx9DevicePresentAddressCache, store.Dx9DeviceExPresentExAddressCache,
				store.Dx9SwapChainPresentAddressCache, store.DxgiSwapChainPresentAddressCache));
		}

		public void SetErrorNotifyTarget(IntPtr windowHandle, int message)
		{
			// The handle is widened to 64 bits, so the native parameter has the same size in 32-
			// and 64-bit processes.
			Marshal.ThrowExceptionForHR(SetErrorNotifyTargetCore(_recorder, windowHandle.ToInt64(), message));
		}

		public void EndCapture()
		{
			Marshal.ThrowExceptionForHR(EndCaptureCore(_recorder));
		}

		/// <summary>
		/// notifyWindow is told when the capture for the target is ready.
		/// </summary>
		public bool StartCaptureAsync(int processId, IntPtr windowHandle, IntPtr notifyWindow)
		{
			// A failed start comes back as false and is not thrown.
			return StartCaptureAsyncCore(_recorder, processId, windowHandle.ToInt64(), notifyWindow.ToInt64());
		}

		/// <summary>
		/// The id of the process the capture was prepared in, or 0 while it is not ready.
		/// </summary>
		public int CheckCaptureStarted(IntPtr windowHandle)
		{
			return CheckCaptureStartedCore(_recorder, windowHandle.ToInt64());
		}

		public bool StartRecording(RecordSettings settings)
		{
			var recSettings = new REC_SETTINGS
			{
				avg_100ns_per_frame = settings.Avg100NsPerFrame,
				fixed_resolution = (settings.Size.Width > 0 && settings.Size.Height > 0),
				fixed_width = settings.Size.Width,
				fixed_height = settings.Size.Height,
				jpeg_quality = settings.JpegQuality,
				file_path = settings.FilePath,
				max_video_encode_async_depth = (uint)settings.MaxVideoEncodeAsyncDepth,
				video_deliver_timeout_ms = (uint)settings.VideoDeliverTimeoutMilliseconds,
				video_frame_interpolation_enabled = settings.VideoFrameInterpolationEnabled
			};
			// Any non-negative HRESULT, S_FALSE (1) included, counts as success. Unlike
			// CoreWindowRecorder.StartRecording, nothing is thrown here.
			return StartRecordingCore(_recorder, ref recSettings) >= 0;
		}

		/// <summary>
		/// The native result is ignored, as in CoreWindowRecorder.StopRecording.
		/// </summary>
		public void StopRecording()
		{
			StopRecordingCore(_recorder);
		}

		public int QueryState()
		{
			return QueryStateCore(_recorder);
		}

		public int QueryRefCount()
		{
			return QueryRefCountCore(_recorder);
		}

		public void Dispose()
		{
			DisposeInternal();
			GC.SuppressFinalize(this);
		}
		#endregion

		#region delegates
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		private delegate IntPtr CreateDelegate();
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		private delegate void ReleaseDelegate(IntPtr pRecorder);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		private delegate int ActionDelegate(IntPtr pRecorder);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		private delegate int BoolDelegate(IntPtr pRecorder, [MarshalAs(UnmanagedType.Bool)] bool value);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		private delegate int MicSettingsDelegate(
			IntPtr pRecorder,
			[MarshalAs(UnmanagedType.Bool)] bool mic_enabled,
			[MarshalAs(UnmanagedType.LPWStr)] string id);
		/// <summary>
		/// CharSet.Unicode marshals all six strings as UTF-16.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		private delegate int OffsetTablesDelegate(IntPtr pRecorder,
			string dx9_file_path, string dxgi_file_path,
			string dx9_device_present, string dx9_device_ex_present_ex,
			string dx9_swap_chain_present, string dxgi_swap_chain_present);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		private delegate int NotifyTargetDelegate(IntPtr pRecorder, long hwnd, int error_msg);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private delegate bool StartCaptureDelegate(IntPtr pRecorder, int process_id, long hwnd, long notify_hwnd);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		private delegate int CheckCaptureDelegate(IntPtr pRecorder, long hwnd);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		private delegate int StartRecordingDelegate(IntPtr pRecorder, ref REC_SETTINGS settings);
		#endregion
	} // class
} // namespace
