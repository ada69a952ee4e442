/*
 * Forwards each recording-service operation to a separate host process. Every call opens a fresh
 * channel through BackBufferRecordingServiceProvider.LaunchService, which starts the host if its
 * named host-token event is not signalled and gives up after ten seconds. The channel is closed as
 * soon as that single call returns, so no connection is kept between calls. The first three
 * operations log and swallow CommunicationException and TimeoutException, while every later
 * operation except Shutdown wraps them in BackBufferRecordingServiceException. Shutdown connects
 * without launching, stops the host and waits for its process to exit.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.ServiceModel;

using log4net;

namespace DravoNia.Recording.Clients {
  /// <summary>
  /// Client proxy facade of BackBufferRecordingService.
  /// <see cref="DravoNia.Recording.BackBufferRecordingService"/>
  /// Each operation launch remote recording-host, if it is not running now.
  /// </summary>
  public class BackBufferRecordingServiceProxy : IBackBufferRecordingService, IDisposable {
    /// <summary>
    /// Logger named after this class, used for the errors that are swallowed rather than rethrown.
    /// </summary>
    private readonly ILog _log;

    public BackBufferRecordingServiceProxy() {
      _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }

    /// <summary>
    /// Failures to reach or talk to the host are only logged, so a caller cannot tell whether the
    /// flag arrived.
    /// </summary>
    public void SetStatusDrawingEnable(bool enabled) {
      try {
        using (var svc = BackBufferRecordingServiceProvider.LaunchService()) {
          svc.Service.SetStatusDrawingEnable(enabled);
        } // using (svc) {...}
      } catch (CommunicationException e) {
        _log.Error(e);
      } catch (TimeoutException e) {
        _log.Error(e);
      }
    }

    /// <summary>
    /// As with SetStatusDrawingEnable, communication failures are logged and not reported; deviceId
    /// is passed through unchanged.
    /// </summary>
    public void SetMicSettings(bool enabled, string deviceId) {
      try {
        using (var svc = BackBufferRecordingServiceProvider.LaunchService()) {
          svc.Service.SetMicSettings(enabled, deviceId);
        } // using (svc) {...}
      } catch (CommunicationException e) {
        _log.Error(e);
      } catch (TimeoutException e) {
        _log.Error(e);
      }
    }

    public void ProvideDxOffsetTables() {
      try {
        using (var svc = BackBufferRecordingServiceProvider.LaunchService()) {
          svc.Service.ProvideDxOffsetTables();
        } // using (svc) {...}
      } catch (CommunicationException e) {
        _log.Error(e);
      } catch (TimeoutException e) {
        _log.Error(e);
      }
    }

    /// <summary>
    /// From here on, communication failures are rethrown as BackBufferRecordingServiceException
    /// with the original exception as inner exception, so callers must handle it.
    /// </summary>
    public void SetErrorNotifyTarget(IntPtr windowHandle, int message) {
      try {
        using (var svc = BackBufferRecordingServiceProvider.LaunchService()) {
          svc.Service.SetErrorNotifyTarget(windowHandle, message);
        } // using (svc) {...}
      } catch (CommunicationException e) {
        throw new BackBufferRecordingServiceException(
          "Failed to SetErrorNotifyTarget.", e);
      } catch (TimeoutException e) {
        throw new BackBufferRecordingServiceException(
          "Failed to SetErrorNotifyTarget.", e);
      }
    }

    public void EndCapture() {
      try {
        using (var svc = BackBufferRecordingServiceProvider.LaunchService()) {
          svc.Service.EndCapture();
        } // using (svc) {...}
      } catch (CommunicationException e) {
        throw new BackBufferRecordingServiceException(
          "Failed to EndCapture.", e);
      } catch (TimeoutException e) {
        throw new BackBufferRecordingServiceException(
          "Failed to EndCapture.", e);
      }
    }

    public bool StartCaptureAsync(int processId, IntPtr windowHandle) {
      try {
        using (var svc = BackBufferRecordingServiceProvider.LaunchService()) {
          // The result is read before the using block disposes the client, so the channel stays
          // open for the whole call.
          return svc.Service.StartCaptureAsync(processId, windowHandle);
        } // using (svc) {...}
      } catch (CommunicationException e) {
        throw new BackBufferRecordingServiceException(
          "Failed to StartCaptureAsync.", e);
      } catch (TimeoutException e) {
        throw new BackBufferRecordingServiceException(
          "Failed to StartCaptureAsync.", e);
      }
    }

    /// <summary>
    /// Returns the host's integer result unchanged; this class does not interpret its values.
    /// </summary>
    public Int32 CheckCaptureStarted(IntPtr windowHandle) {
      try {
        using (var svc = BackBufferRecordingServiceProvider.LaunchService()) {
          return svc.Service.CheckCaptureStarted(windowHandle);
        } // using (svc) {...}
      } catch (CommunicationException e) {
        throw new BackBufferRecordingServiceException(
          "Failed to CheckCaptureStarted.", e);
      } catch (TimeoutException e) {
        throw new BackBufferRecordingServiceException(
          "Failed to CheckCaptureStarted.", e);
      }
    }

    public Boolean StartRecording(RecordSettings recSettings) {
      try {
        using (var svc = BackBufferRecordingServiceProvider.LaunchService()) {
          return svc.Service.StartRecording(recSettings);
        } // using (svc) {...}
      } catch (CommunicationException e) {
        throw new BackBufferRecordingServiceException(
          "Failed to StartRecording.", e);
      } catch (TimeoutException e) {
        throw new BackBufferRecordingServiceException(
          "Failed to StartRecording.", e);
      }
    }

    public void StopRecording() {
      try {
        using (var svc = BackBufferRecordingServiceProvider.LaunchService()) {
          svc.Service.StopRecording();
        } // using (svc) {...}
      } catch (CommunicationException e) {
        throw new BackBufferRecordingServiceException(
          "Failed to StopRecording.", e);
      } catch (TimeoutException e) {
        throw new BackBufferRecordingServiceException(
          "Failed to StopRecording.", e);
      }
    }

    /// <summary>
    /// Like every operation above, this launches the host if it is not running, so a plain state
    /// query can start the host.
    /// </summary>
    public Int32 QueryState() {
      try {
        using (var svc = BackBufferRecordingServiceProvider.LaunchService()) {
          return svc.Service.QueryState();
        } // using (svc) {...}
      } catch (CommunicationException e) {
        throw new BackBufferRecordingServiceException(
          "Failed to QueryState.", e);
      } catch (TimeoutException e) {
        throw new BackBufferRecordingServiceException(
          "Failed to QueryState.", e);
      }
    }

    public Int32 QueryRefCount() {
      try {
        using (var svc = BackBufferRecordingServiceProvider.LaunchService()) {
          return svc.Service.QueryRefCount();
        } // using (svc) {...}
      } catch (CommunicationException e) {
        throw new BackBufferRecordingServiceException(
          "Failed to QueryRefCount.", e);
      } catch (TimeoutException e) {
        throw new BackBufferRecordingServiceException(
          "Failed to QueryRefCount.", e);
      }
    }

    /// <summary>
    /// Stops the host and blocks until its process ends; errors from each step are logged rather
    /// than thrown.
    /// </summary>
    public void Shutdown() {
      Process targetProcess = null;
      try {
        // GetService connects without launching, so a host that is not running is not started just
        // to be stopped; the first service call then throws and the outer catch logs it.
        using (var svc = BackBufferRecordingServiceProvider.GetService()) {
          // The process id is fetched before Shutdown, because a stopped host can no longer
          // answer; it lets this method wait for the actual exit.
          var pid = svc.Service.GetProcessId();
          try {
            targetProcess = Process.GetProcessById(pid);
          } catch (Exception ex) {
            _log.Error(ex);
          }

          // Sent even when the process lookup failed; in that case only the wait below is skipped.
          svc.Service.Shutdown();
        } // using (svc) {...}

        // The wait has no timeout, so a host that never exits blocks the caller indefinitely.
        if (targetProcess != null) {
          try {
            // wait actually
            targetProcess.WaitForExit();
          } catch (Exception ex) {
            _log.Error(ex);
          }
        }
      } catch (Exception ex) {
        _log.Error(ex);
      } finally {
        // Released even when the host drops the channel during the shutdown call or disposal.
        if (targetProcess != null) {
          targetProcess.Dispose();
        }
      }
    }

    /// <summary>
    /// Disposing the proxy stops the recording host itself, not just this object; a later call on
    /// another proxy would launch a new host.
    /// </summary>
    public void Dispose() {
      Shutdown();
      GC.SuppressFinalize(this);
    } // Dispose()
  } // class BackBufferRecordingServiceProxy
} // namespace DravoNia.Recording.Clients
