/*
 * Starts a task in the background, cancels it, and raises its progress and completion events.
 */
using System;

namespace DravoNia.Utils.Threading
{
  public interface IProgressiveTaskRunner<TResult> : IDisposable
  {
    bool IsRunning { get; }
    void RunAsync(IProgressiveTask<TResult> task);
    void CancelAsync();
    event ProgressReportedEventHandler ProgressReported;
    event RunCompletedEventHandler<TResult> RunCompleted;
  }
}
