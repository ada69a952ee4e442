/*
 * Lets a caller start tasks repeatedly: each RunAsync replaces the current run context with a new
 * one, and the runner re-raises that context's events as its own, with itself as sender.
 */
using System;

namespace DravoNia.Utils.Threading
{
  public class ProgressiveTaskRunner<TResult> : IProgressiveTaskRunner<TResult>
  {
    IProgressiveTaskRunContext<TResult> _context;

    public ProgressiveTaskRunner()
    {
      ProgressReported += (e, u) => { };
      RunCompleted += (e, u) => { };
      _context = new NotProgressiveTaskRunContext<TResult>();
    }

    public bool IsRunning
    {
      get { return _context.IsRunning; }
    }

    public void RunAsync(IProgressiveTask<TResult> task)
    {
      // Unhooking first keeps a completion the old run has already posted from reaching this
      // runner's handlers; Dispose then cancels and waits for that run if it is still going.
      _context.ProgressReported -= context_ProgressReported;
      _context.RunCompleted -= context_RunCompleted;
      _context.Dispose();

      try
      {
        var context = new ProgressiveTaskRunContext<TResult>(task);
        context.ProgressReported += context_ProgressReported;
        context.RunCompleted += context_RunCompleted;
        _context = context;
        context.Run();
      }
      catch
      {
        // If building or starting the context throws, fall back to an idle context so IsRunning
        // and CancelAsync keep working.
        _context = new NotProgressiveTaskRunContext<TResult>();
        throw;
      }
    }

    public void CancelAsync()
    {
      _context.Cancel();
    }

    public event ProgressReportedEventHandler ProgressReported;
    public event RunCompletedEventHandler<TResult> RunCompleted;

    void context_RunCompleted(object sender, RunCompletedEventArgs<TResult> e)
    {
      RunCompleted(this, e);
    }

    void context_ProgressReported(object sender, ProgressReportedEventArgs e)
    {
      ProgressReported(this, e);
    }

    public void Dispose()
    {
      _context.ProgressReported -= context_ProgressReported;
      _context.RunCompleted -= context_RunCompleted;
      _context.Dispose();
      GC.SuppressFinalize(this);
    }
  }
}
