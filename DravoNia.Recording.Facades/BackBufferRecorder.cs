/*
 * Drives back-buffer recording of another window's process through per-architecture services from
 * one factory, exposed as an IRecorder. SetTarget asks each architecture the target may use to
 * start capture. UpdateState or a repeated SetTarget then polls until one service reports a
 * prepared process, and only then are CanRecording and StartRecording allowed. The architecture
 * that reported is stored on the shared target identity and reused by StartRecording,
 * StopRecording and IsAliveTarget. EndCapture, reached from ResetTarget, a target change and
 * Dispose, stops recording and clears all target state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using DravoNia.Recording.Core;
using DravoNia.Utils.Desktop;
using DravoNia.Utils.Interop;
using log4net;
using DravoNia.Recording.Clients;
using ProcessorArchitecture = DravoNia.Utils.Desktop.ProcessorArchitecture;

namespace DravoNia.Recording.Facades
{
	public class BackBufferRecorder : IRecorder
	{
		/// <summary>
		/// QueryState must return this value for a target that needs superior authority while
		/// promotion is off to count as alive in IsAliveTarget.
		/// </summary>
		private const int FrameHookingState = 3;

		private readonly log4net.ILog _log;

		/// <summary>
		/// When true, a target requiring superior authority is accepted by SetTarget but never
		/// attached to a capture service, so it never reaches CanRecording.
		/// </summary>
		private readonly bool _canPromoting;

		private readonly BackBufferRecordingServiceFactory _captureServiceFactory;
		private readonly RecordNotifyTarget _notifyTarget;
		/// <summary>
		/// Null whenever HasTarget is false; CheckCaptureStarted writes the prepared process id and
		/// architecture back into this object.
		/// </summary>
		private IWindowProcessIdentity _targetIdentity;

		public BackBufferRecorder(RecordNotifyTarget target, bool canPromoting, bool isMicEnabled, string micDeviceId, IOffsetTableStore	offsetTableStore)
		{
			RecordingStatus = RecordingStatus.Stopped;

			_notifyTarget = target;

			_canPromoting = canPromoting;

			_log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

			_captureServiceFactory = new BackBufferRecordingServiceFactory(_notifyTarget.WindowHandle, offsetTableStore);

			// Offset tables go to the x86 service always and to the x64 service only in a 64-bit
			// process, matching what EnumerateEvalArchitectures yields for Any.
			var service = _captureServiceFactory.GetService(ProcessorArchitecture.X86);
			service.ProvideDxOffsetTables();

			if (ProcessProcessorArchitecture.Current == ProcessorArchitecture.X64)
			{
				var service64 = _captureServiceFactory.GetService(ProcessorArchitecture.X64);
				service64.ProvideDxOffsetTables();
			}

			// Both settings go to every service this process can host, so they apply before any
			// target is set.
			SetStatusDrawingEnable(true);

			SetMicSettings(isMicEnabled, micDeviceId);

		}

		public bool IsAliveTarget
		{
			get
			{
				if (!HasTarget)
					return false;

				if (!User32.IsWindow(_targetIdentity.WindowHandle))
					return false;

				// Only a target needing superior authority while promotion is off reaches the
				// service query below; any other target counts as alive while its window exists.
				if (_targetIdentity.SuperiorAuthorityRequired && _canPromoting)
					return true;

				if (!_targetIdentity.SuperiorAuthorityRequired)
					return true;

				// Any exception from the service query is logged and reported as not alive instead
				// of propagating.
				try
				{
					var service = _captureServiceFactory.GetService(_targetIdentity.PreparedProcessorArchitecture);

					if (service.QueryRefCount() <= 0)
						return false;

					if (service.QueryState() != FrameHookingState)
						return false;

					return true;
				}
				catch (Exception ex)
				{
					_log.Error(ex);

					return false;
				}
			}
		}

		public bool HasTarget
		{
			get;
			private set;
		}

		public bool CanRecording
		{
			get;
			private set;
		}

		public RecordingStatus RecordingStatus
		{
			get;
			private set;
		}

		/// <summary>
		/// Returns false only when there is nothing to reset; otherwise capture is ended and target
		/// state cleared.
		/// </summary>
		public bool ResetTarget()
		{
			if (!HasTarget)
				return false;

			EndCapture();

			return true;
		}

		public bool SetTarget(IWindowProcessIdentity identity)
		{
			if (HasTarget)
			{
				// Process ids are compared only when the new one is non-zero; otherwise, or when
				// they differ, window handles decide, so an identity with ProcessId 0 is matched
				// by handle alone.
				if (identity.ProcessId != 0 && (identity.ProcessId == _targetIdentity.ProcessId))
				{
					// For the same target not yet recordable, it only re-polls and returns true
					// whatever the poll finds.
					if (!CanRecording)
					{
						CheckCaptureStarted();

						return true;
					}
				}
				else if (identity.WindowHandle == _targetIdentity.WindowHandle)
				{
					if (!CanRecording)
					{
						CheckCaptureStarted();

						return true;
					}
				}

				// A different target, or the same one already recordable, falls through here:
				// capture is ended and started afresh.
				EndCapture();
			}

			return StartCaptureAsync(identity);
		}

		/// <summary>
		/// Uses the same target match as SetTarget but never restarts capture; true only when this
		/// call's poll finds the capture prepared, false for another target or one already
		/// recordable.
		/// </summary>
		public bool UpdateState(IWindowProcessIdentity identity)
		{
			if (HasTarget)
			{
				if (identity.ProcessId != 0 && (identity.ProcessId == _targetIdentity.ProcessId))
				{
					if (!CanRecording)
						return CheckCaptureStarted();
				}
				else if (identity.WindowHandle == _targetIdentity.WindowHandle)
				{
					if (!CanRecording)
						return CheckCaptureStarted();
				}
			}

			return false;
		}

		public void SetFramerate(long avg100NsPerFrame)
		{
		}

		public void StartRecording(RecordSettings settings)
		{
			// Throws StartRecordingFailedException when no prepared target exists, a recording is
			// not stopped, or the service refuses; on refusal the status returns to Stopped.
			if (!HasTarget || !CanRecording)
				throw new StartRecordingFailedException("Failed to start recording.");

			if (!RecordingStatus.IsStopped)
				throw new StartRecordingFailedException("Failed to start recording.");

			if (_targetIdentity.SuperiorAuthorityRequired && _canPromoting)
				throw new StartRecordingFailedException("Failed to start recording.");

			// Uses the architecture CheckCaptureStarted recorded, not the target's declared one.
			var service = _captureServiceFactory.GetService(_targetIdentity.PreparedProcessorArchitecture);

			var newSetting = settings.AppendFileNamePostfix("F");

			// Status moves from Stopped to Starting with the output path, then to Started with the
			// local start time.
			RecordingStatus = RecordingStatus.StartingWith(newSetting.FilePath);

			if (!service.StartRecording(newSetting))
			{
				RecordingStatus = RecordingStatus.Stopped;

				throw new StartRecordingFailedException("Failed to start recording.");
			}

			RecordingStatus = RecordingStatus.StartedAt(DateTime.Now);
		}

		public void StopRecording()
		{
			if (RecordingStatus.IsStopped)
				return;

			// Status is set before the service call, so a throwing service still leaves the
			// recorder stopped and a second call returns early.
			RecordingStatus = RecordingStatus.Stopped;

			if (HasTarget)
			{
				var service = _captureServiceFactory.GetService(_targetIdentity.PreparedProcessorArchitecture);

				service.StopRecording();
			}
		}

		public void HandleEvent()
		{
		}

		/// <summary>
		/// Maps an architecture to the services to try, in order: Any gives X86 then X64 in a
		/// 64-bit process and X86 alone otherwise; Unknown or any other value throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private IEnumerable<ProcessorArchitecture> EnumerateEvalArchitectures(ProcessorArchitecture processorArchitecture)
		{
			switch (processorArchitecture)
			{
				case ProcessorArchitecture.Unknown:
					throw new ArgumentOutOfRangeException();
				case ProcessorArchitecture.Any:
					if (ProcessProcessorArchitecture.Current == ProcessorArchitecture.X64)
						return new[] { ProcessorArchitecture.X86, ProcessorArchitecture.X64 };
					else
						return new[] { ProcessorArchitecture.X86 };
				case ProcessorArchitecture.X86:
					return new[] { ProcessorArchitecture.X86 };
				case ProcessorArchitecture.X64:
					return new[] { ProcessorArchitecture.X64 };
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Returns once every candidate service has been asked to start capture, true if at least
		/// one accepted; the identity is stored first so the promotion path keeps it.
		/// </summary>
		private bool StartCaptureAsync(IWindowProcessIdentity identity)
		{
			try
			{
				_targetIdentity = identity;

				if (_targetIdentity.SuperiorAuthorityRequired && _canPromoting)
				{
					HasTarget = true;

					CanRecording = false;

					return true;
				}

				var evalArchitectures = EnumerateEvalArchitectures(_targetIdentity.ProcessorArchitecture);

				var anySuccess = false;

				foreach (var architecture in evalArchitectures)
				{
					var service = _captureServiceFactory.GetService(architecture);
					// Offset tables and the error notify target are set on each service before its
					// capture start.
					service.ProvideDxOffsetTables();

					service.SetErrorNotifyTarget(_notifyTarget.WindowHandle, _notifyTarget.ErrorMsg);

					if (service.StartCaptureAsync(_targetIdentity.ProcessId, _targetIdentity.WindowHandle))
					{
						anySuccess = true;
					}
				}

				// One accepting architecture is enough; CanRecording stays false until
				// CheckCaptureStarted sees a prepared process.
				if (anySuccess)
				{
					HasTarget = true;

					CanRecording = false;

					return true;
				}
				else
				{
					// With no service accepting, or on any exception, all target state is cleared
					// so HasTarget and _targetIdentity stay consistent.
					_targetIdentity = null;

					HasTarget = false;

					CanRecording = false;

					return false;
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);

				_targetIdentity = null;

				HasTarget = false;

				CanRecording = false;

				return false;
			}

		}

		/// <summary>
		/// Polls candidate services in EnumerateEvalArchitectures order and stops at the first
		/// non-zero prepared process id for the target window; for Any in a 64-bit process x86 is
		/// asked before x64. Returns false with no target, a target held for promotion, one already
		/// recordable, nothing prepared, or a throwing call.
		/// </summary>
		private bool CheckCaptureStarted()
		{
			try
			{
				if (!HasTarget)
					return false;

				if (_targetIdentity.SuperiorAuthorityRequired && _canPromoting)
					return false;

				if (CanRecording)
					return false;

				var evalArchitectures = EnumerateEvalArchitectures(_targetIdentity.ProcessorArchitecture);

				foreach (var architecture in evalArchitectures)
				{
					var service = _captureServiceFactory.GetService(architecture);

					var preparedProcessId = service.CheckCaptureStarted(_targetIdentity.WindowHandle);

					if (preparedProcessId != 0)
					{
						// The winning architecture becomes the one StartRecording, StopRecording
						// and IsAliveTarget use.
						_targetIdentity.PreparedProcessId = preparedProcessId;

						_targetIdentity.PreparedProcessorArchitecture = architecture;

						CanRecording = true;

						return true;
					}
				}

				return false;
			}
			catch (Exception ex)
			{
				_log.Error(ex);

				return false;
			}
		}

		/// <summary>
		/// Each step is guarded separately so target state is always cleared even if stopping or
		/// ending capture throws. Capture is ended on every architecture StartCaptureAsync started
		/// it on, prepared or not; a target left to elevation was never attached.
		/// </summary>
		private void EndCapture()
		{
			try
			{
				StopRecording();
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}

			try
			{
				if (HasTarget && !(_targetIdentity.SuperiorAuthorityRequired && _canPromoting))
				{
					foreach (var architecture in EnumerateEvalArchitectures(_targetIdentity.ProcessorArchitecture))
					{
						var service = _captureServiceFactory.GetService(architecture);

						service.EndCapture();
					}
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}


			_targetIdentity = null;

			CanRecording = false;

			HasTarget = false;

		}

		/// <summary>
		/// Failures are logged per service, so one architecture failing does not keep the setting
		/// from the other.
		/// </summary>
		public void SetStatusDrawingEnable(bool enabled)
		{
			var evalArchitectures = EnumerateEvalArchitectures(ProcessorArchitecture.Any);

			foreach (var architecture in evalArchitectures)
			{
				var service = _captureServiceFactory.GetService(architecture);

				try
				{
					service.SetStatusDrawingEnable(enabled);
				}
				catch (Exception ex)
				{
					_log.Error(ex);
				}
			}
		}

		/// <summary>
		/// Same per-service pattern as SetStatusDrawingEnable, applied to microphone settings.
		/// </summary>
		public void SetMicSettings(bool enabled, string deviceId)
		{
			var evalArchitectures = EnumerateEvalArchitectures(ProcessorArchitecture.Any);

			foreach (var architecture in evalArchitectures)
			{
				var service = _captureServiceFactory.GetService(architecture);

				try
				{
					service.SetMicSettings(enabled, deviceId);
				}
				catch (Exception ex)
				{
					_log.Error(ex);
				}
			}
		}

		/// <summary>
		/// EndCapture runs before the factory is disposed because it still gets services from the
		/// factory.
		/// </summary>
		public void Dispose()
		{
			EndCapture();

			_captureServiceFactory.Dispose();

			GC.SuppressFinalize(this);
		}

	}
}
