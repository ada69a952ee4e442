/*
 * Wraps a native window-recording library that is loaded at run time. The static constructor picks
 * the x86 or x64 copy next to the application, loads it and binds each export to a StdCall
 * delegate once per process. Each instance owns one native recorder handle, created from a
 * notification target. The public methods pass that handle to the matching export and turn failing
 * HRESULTs into exceptions, and Dispose or the finalizer releases the handle through one shared
 * path.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using DravoNia.Utils.Desktop;
using DravoNia.Utils.Interop;

namespace DravoNia.Recording.Core
{
	/// <summary>
	/// loilorec.dllへの委譲を行うためのラッパークラス
	/// </summary>
	public class CoreWindowRecorder : IDisposable
	{
		#region constants and fields
		/// <summary>
		/// Native recorder handle returned by the create export; IntPtr.Zero marks it as released,
		/// which DisposeInternal relies on to release it only once.
		/// </summary>
		private IntPtr _recorder;

		/// <summary>
		/// Handle of the loaded library, shared by all instances and internal so other code in the
		/// assembly can bind more exports through GetFunctionDelegate.
		/// </summary>
		internal static readonly IntPtr ModuleHandle;
		private static readonly DravoNiaRecCreateWindowRecorderDelegate DravoNiaRecCreateWindowRecorder;
		private static readonly DravoNiaRecReleaseWindowRecorderDelegate DravoNiaRecReleaseWindowRecorder;
		private static readonly DravoNiaRecRunWindowRecorderDelegate DravoNiaRecRunWindowRecorder;
		private static readonly DravoNiaRecStopWindowRecorderDelegate DravoNiaRecStopWindowRecorder;
		private static readonly DravoNiaRecSetWindowRecorderTimerDelegate DravoNiaRecSetWindowRecorderTimer;
		private static readonly DravoNiaRecSetWindowRecorderTargetDelegate DravoNiaRecSetWindowRecorderTarget;
		private static readonly DravoNiaRecResetWindowRecorderTargetDelegate DravoNiaRecResetWindowRecorderTarget;
		private static readonly DravoNiaRecStartWindowRecorderRecordingDelegate DravoNiaRecStartWindowRecorderRecording;
		private static readonly DravoNiaRecStopWindowRecorderRecordingDelegate DravoNiaRecStopWindowRecorderRecording;
		private static readonly DravoNiaRecHandleWindowRecorderEventDelegate DravoNiaRecHandleWindowRecorderEvent;
		#endregion

		#region static constructor
		/// <summary>
		/// Any exception thrown here (missing library, missing export or unsupported architecture)
		/// surfaces as a TypeInitializationException on first use of the type, and the type then
		/// stays unusable in this AppDomain.
		/// </summary>
		static CoreWindowRecorder()
		{
			var modulePath = GetModulePath();
			ModuleHandle = Kernel32.LoadLibrary(modulePath);
			// A zero handle means LoadLibrary could not load the file, for example when the
			// architecture subfolder is missing from the deployment.
			if (ModuleHandle == IntPtr.Zero)
				throw new DllNotFoundException();

			DravoNiaRecCreateWindowRecorder = (DravoNiaRecCreateWindowRecorderDelegate)GetFunctionDelegate(
				ModuleHandle,
				"DravoNiaRecCreateWindowRecorder",
				typeof(DravoNiaRecCreateWindowRecorderDelegate)
				);

			DravoNiaRecReleaseWindowRecorder = (DravoNiaRecReleaseWindowRecorderDelegate)GetFunctionDelegate(
				ModuleHandle,
				"DravoNiaRecReleaseWindowRecorder",
				typeof(DravoNiaRecReleaseWindowRecorderDelegate)
				);

			DravoNiaRecSetWindowRecorderTimer = (DravoNiaRecSetWindowRecorderTimerDelegate)GetFunctionDelegate(
				ModuleHandle,
				"DravoNiaRecSetWindowRecorderTimer",
				typeof(DravoNiaRecSetWindowRecorderTimerDelegate)
				);

			DravoNiaRecSetWindowRecorderTarget = (DravoNiaRecSetWindowRecorderTargetDelegate)GetFunctionDelegate(
				ModuleHandle,
				"DravoNiaRecSetWindowRecorderTarget",
				typeof(DravoNiaRecSetWindowRecorderTargetDelegate)
				);

			DravoNiaRecResetWindowRecorderTarget = (DravoNiaRecResetWindowRecorderTargetDelegate)GetFunctionDelegate(
				ModuleHandle,
				"DravoNiaRecResetWindowRecorderTarget",
				typeof(DravoNiaRecResetWindowRecorderTargetDelegate)
				);

			DravoNiaRecRunWindowRecorder = (DravoNiaRecRunWindowRecorderDelegate)GetFunctionDelegate(
				ModuleHandle,
				"DravoNiaRecRunWindowRecorder",
				typeof(DravoNiaRecRunWindowRecorderDelegate)
				);

			DravoNiaRecStopWindowRecorder = (DravoNiaRecStopWindowRecorderDelegate)GetFunctionDelegate(
				ModuleHandle,
				"DravoNiaRecStopWindowRecorder",
				typeof(DravoNiaRecStopWindowRecorderDelegate)
				);

			DravoNiaRecStartWindowRecorderRecording = (DravoNiaRecStartWindowRecorderRecordingDelegate)GetFunctionDelegate(
				ModuleHandle,
				"DravoNiaRecStartWindowRecorderRecording",
				typeof(DravoNiaRecStartWindowRecorderRecordingDelegate)
				);

			DravoNiaRecStopWindowRecorderRecording = (DravoNiaRecStopWindowRecorderRecordingDelegate)GetFunctionDelegate(
				ModuleHandle,
				"DravoNiaRecStopWindowRecorderRecording",
				typeof(DravoNiaRecStopWindowRecorderRecordingDelegate)
				);

			DravoNiaRecHandleWindowRecorderEvent = (DravoNiaRecHandleWindowRecorderEventDelegate)GetFunctionDelegate(
				ModuleHandle,
				"DravoNiaRecHandleWindowRecorderEvent",
				typeof(DravoNiaRecHandleWindowRecorderEventDelegate)
				);
		}
		#endregion

		#region constructors

		/// <summary>
		/// Packs the window handle and the two message values into the native struct, widening the
		/// handle to 64 bits with ToInt64; the returned recorder handle is stored as given.
		/// </summary>
		public CoreWindowRecorder(RecordNotifyTarget target)
		{
			var recNotifyTarget = new REC_NOTIFY_TARGET
			{
				hwnd = target.WindowHandle.ToInt64(),
				event_msg = target.EventMsg,
				error_msg = target.ErrorMsg
			};

			_recorder = DravoNiaRecCreateWindowRecorder(ref recNotifyTarget);
		}
		#endregion

		#region static methods
		private static string GetModulePath()
		{
			// Chooses the library copy by the bitness of the running process; any other
			// architecture gets PlatformNotSupportedException, which the static constructor lets
			// propagate.
			switch (ProcessProcessorArchitecture.Current)
			{
				case ProcessorArchitecture.X86:
					return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"x86\loilorec.dll");
				case ProcessorArchitecture.X64:
					return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"x64\loilorec.dll");
				default:
					throw new PlatformNotSupportedException();
			}
		}

		/// <summary>
		/// Resolves an export by name and wraps it as a delegate of the given type; a missing
		/// export means the loaded file does not match, so it throws BadImageFormatException
		/// instead of returning null.
		/// </summary>
		internal static Delegate GetFunctionDelegate(IntPtr moduleHandle, string procName, Type delegateType)
		{
			var ptr = Kernel32.GetProcAddress(moduleHandle, procName);
			if (ptr == UIntPtr.Zero)
				throw new BadImageFormatException();

			// GetProcAddress returns a UIntPtr here, so its pointer is re-wrapped as an IntPtr
			// through an unsafe cast for GetDelegateForFunctionPointer.
			unsafe
			{
				return Marshal.GetDelegateForFunctionPointer(new IntPtr(ptr.ToPointer()), delegateType);
			}
		}
		#endregion

		#region destructor
		~CoreWindowRecorder()
		{
			DisposeInternal();
		}

		/// <summary>
		/// Dispose and the finalizer both call this; clearing the field after release turns any
		/// later call into a no-op.
		/// </summary>
		private void DisposeInternal()
		{
			if (_recorder != IntPtr.Zero)
			{
				DravoNiaRecReleaseWindowRecorder(_recorder);
				_recorder = IntPtr.Zero;
			}
		}

		/// <summary>
		/// The frame interval is in 100-nanosecond units, so 30 frames per second is 10,000,000 /
		/// 30 = 333,333. ThrowExceptionForHR throws only for a negative HRESULT, so success codes
		/// pass silently.
		/// </summary>
		public void SetRecordingTimer(long avg100NsPerFrame)
		{
			Marshal.ThrowExceptionForHR(DravoNiaRecSetWindowRecorderTimer(_recorder, avg100NsPerFrame));
		}

		public void ResetRecordingTarget()
		{
			Marshal.ThrowExceptionForHR(DravoNiaRecResetWindowRecorderTarget(_recorder));
		}

		public void SetRecordingTarget(WindowRecordTarget target)
		{
			var tgt = new WINDOW_REC_TARGET();
			tgt.hwnd = target.WindowHandle;
			tgt.mode = (uint)target.Mode;
			Marshal.ThrowExceptionForHR(DravoNiaRecSetWindowRecorderTarget(_recorder, ref tgt));
		}

		public void Run(bool micEnabled, string micId)
		{
			Marshal.ThrowExceptionForHR(DravoNiaRecRunWindowRecorder(_recorder, micEnabled, micId));
		}

		public void Stop()
		{
			Marshal.ThrowExceptionForHR(DravoNiaRecStopWindowRecorder(_recorder));
		}

		/// <summary>
		/// A fixed resolution is requested only when both sides are positive: 1920x1080 sets it,
		/// while 1920x0 does not, though the width is still passed. The depth and timeout are cast
		/// to uint, so a negative value wraps, for example -1 becomes 4294967295.
		/// </summary>
		public void StartRecording(RecordSettings settings)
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

			Marshal.ThrowExceptionForHR(DravoNiaRecStartWindowRecorderRecording(_recorder, ref recSettings));
		}

		/// <summary>
		/// Unlike the other commands, the status returned here is not passed to
		/// ThrowExceptionForHR, so this call does not throw on a native failure code.
		/// </summary>
		public void StopRecording()
		{
			DravoNiaRecStopWindowRecorderRecording(_recorder);
		}

		public void HandleEvent()
		{
			DravoNiaRecHandleWindowRecorderEvent(_recorder);
		}

		/// <summary>
		/// Suppressing finalization after the release keeps the finalizer from running
		/// DisposeInternal again later.
		/// </summary>
		public void Dispose()
		{
			DisposeInternal();
			GC.SuppressFinalize(this);
		}
		#endregion

		#region delegates
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		private delegate IntPtr DravoNiaRecCreateWindowRecorderDelegate(ref REC_NOTIFY_TARGET target);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		private delegate void DravoNiaRecHandleWindowRecorderEventDelegate(IntPtr pWindowRecorder);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		private delegate void DravoNiaRecReleaseWindowRecorderDelegate(IntPtr pWindowRecorder);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		private delegate int DravoNiaRecResetWindowRecorderTargetDelegate(IntPtr pWindowRecorder);
		/// <summary>
		/// The bool is marshalled as a 4-byte Win32 BOOL and the microphone id as a pointer to a
		/// null-terminated UTF-16 string.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		private delegate int DravoNiaRecRunWindowRecorderDelegate(
			IntPtr pWindowRecorder,
			[MarshalAs(UnmanagedType.Bool)] bool mic_enabled,
			[MarshalAs(UnmanagedType.LPWStr)] string id
			);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		private delegate int DravoNiaRecSetWindowRecorderTargetDelegate(IntPtr pWindowRecorder, ref WINDOW_REC_TARGET target);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		private delegate int DravoNiaRecSetWindowRecorderTimerDelegate(IntPtr pWindowRecorder, long avg100nsPerFrame);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		private delegate int DravoNiaRecStartWindowRecorderRecordingDelegate(IntPtr pWindowRecorder, ref REC_SETTINGS settings);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		private delegate int DravoNiaRecStopWindowRecorderDelegate(IntPtr pWindowRecorder);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		private delegate int DravoNiaRecStopWindowRecorderRecordingDelegate(IntPtr pWindowRecorder);
		#endregion
	} // class
} // namespace
