using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Threading;
using DravoNia.Utils.SmartScopes;

namespace DravoNia.Recording.Clients {
  /// <summary>
  /// Client-side helper class to launch a back-buffer recording service.
  /// </summary>
  public static class BackBufferRecordingServiceProvider {
    /// <summary>
    /// Exceptions from a missing executable or a started process are swallowed here, so the caller
    /// sees failure only when the host token event is not set within its wait.
    /// </summary>
    private static void LaunchProcess() {
      try {
        var exePath =
          Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DravoNiaRecordingService.exe");

        // Process.Start can return null when no new process is started, hence the null check
        // before waiting. The handle is disposed on leaving the block, and the helper keeps
        // running.
        using (var processResource = Detachable.Attach(Process.Start(exePath))) {
          if (processResource.Ref != null) {
            // wait for proxy host to be launched
            processResource.Ref.WaitForInputIdle();
          }
        }
      } catch (Win32Exception) {
        // Requested process/(or its dependency) could not be found.
      } catch (InvalidOperationException) {
      }
    }

    /// <summary>
    /// The named event is manual-reset, so once the host signals it, every later WaitOne(0)
    /// succeeds without a launch. When it is not yet set, the host gets 10000 ms (10 s) to set it
    /// after launch.
    /// </summary>
    public static ClientOf<IBackBufferRecordingServiceProxy> LaunchService() {
      using (
        var hostTokenEvent = new EventWaitHandle(false,
                                                 EventResetMode.ManualReset,
                                                 BackBufferRecordingServiceHostIdentity.
                                                   HostTokenEventName)) {
        if (!hostTokenEvent.WaitOne(0)) {
          // RecordingServiceProxyHost is not active, so launch it now.
          LaunchProcess();

          // wait until host will be launched
          if (!hostTokenEvent.WaitOne(10000)) {
            // Thrown, not logged, so callers that only catch CommunicationException or
            // TimeoutException will not catch a failed launch.
            throw new BackBufferRecordingServiceException("Failed to launch proxy host.");
          }
        }

        return new ClientOf<IBackBufferRecordingServiceProxy>(
          BackBufferRecordingServiceHostIdentity.Protocol,
          BackBufferRecordingServiceHostIdentity.BaseAddress);
      }
    }

    /// <summary>
    /// Unlike LaunchService, this never starts the host, so calls on the returned client fail if
    /// the host is not running.
    /// </summary>
    public static ClientOf<IBackBufferRecordingServiceProxy> GetService() {
      return new ClientOf<IBackBufferRecordingServiceProxy>(
        BackBufferRecordingServiceHostIdentity.Protocol,
        BackBufferRecordingServiceHostIdentity.BaseAddress);
    }
  }
}
