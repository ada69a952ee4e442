/*
 * Handle for one run: its running state, cancellation, and progress and completion events.
 */
using System;

namespace DravoNia.Utils.Threading
{
  interface IProgressiveTaskRunContext<TResult> : IDisposable
  {
    bool IsRunning { get; }
    void Cancel();
    event ProgressReportedEventHandler ProgressReported;
    event RunCompletedEventHandler<TResult> RunCompleted;
  }
}
