/*
 * Idle placeholder run context: never running, Cancel does nothing, and it raises no events.
 */
using System;

namespace DravoNia.Utils.Threading
{
  class NotProgressiveTaskRunContext<TResult> : IProgressiveTaskRunContext<TResult>
  {
    public NotProgressiveTaskRunContext()
    {
      // ProgressiveTaskRunner holds this before its first run and after a failed start, so its
      // calls on the context need no null checks.
      ProgressReported += (e, u) => { };
      RunCompleted += (e, u) => { };
    }

    public bool IsRunning
    {
      get { return false; }
    }

    public void Cancel()
    {
    }

    public event ProgressReportedEventHandler ProgressReported;
    public event RunCompletedEventHandler<TResult> RunCompleted;

    public void Dispose()
    {
      GC.SuppressFinalize(this);
    }
  }
}
