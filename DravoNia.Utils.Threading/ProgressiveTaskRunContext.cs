/*
 * Runs one task on its own background thread and marshals its progress and outcome back to the
 * synchronization context captured at construction. The task receives this object as its reporter
 * and the token of a private CancellationTokenSource; progress and completion both go through the
 * same AsyncOperation, so handlers run on the creating thread when it has a context. Run may be
 * called only once, because a thread can be started only once.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace DravoNia.Utils.Threading
{
  class ProgressiveTaskRunContext<TResult> : IProgressiveTaskRunContext<TResult>, IProgressReporter
  {
    readonly CancellationTokenSource _cancellationTokenSource;
    readonly AsyncOperation _syncContext;
    readonly IProgressiveTask<TResult> _task;
    readonly Thread _thread;

    volatile bool _isRunning;

    public ProgressiveTaskRunContext(IProgressiveTask<TResult> task)
    {
      // Empty handlers keep the events non-null, so OnProgressReported and OnRunCompleted can
      // invoke them without checks.
      ProgressReported += (e, u) => { };
      RunCompleted += (e, u) => { };
      _task = task;
      _cancellationTokenSource = new CancellationTokenSource();
      _syncContext = AsyncOperationManager.CreateOperation(null);
      _thread = new Thread(DoWork);
      _thread.SetApartmentState(task.ApartmentState);
      _thread.IsBackground = true;
    }

    public event ProgressReportedEventHandler ProgressReported;
    public event RunCompletedEventHandler<TResult> RunCompleted;

    public bool IsRunning
    {
      get { return _isRunning; }
    }

    public void Cancel()
    {
      _cancellationTokenSource.Cancel();
    }

    public void Run()
    {
      _isRunning = true;
      _thread.Start();
    }

    private void DoWork(object args)
    {
      try
      {
        try
        {
          var result = _task.Run(this, _cancellationTokenSource.Token);
          _syncContext.Post(OnRunCompleted, RunCompletedEventArgs<TResult>.Suceeded(result));
        }
        catch (OperationCanceledException)
        {
          // OperationCanceledException from ThrowIfCancellationRequested lands here and is
          // reported as Cancelled, not as a failure.
          _syncContext.Post(OnRunCompleted, RunCompletedEventArgs<TResult>.Cancelled);
        }
        catch (Exception e)
        {
          _syncContext.Post(OnRunCompleted, RunCompletedEventArgs<TResult>.Failed(e));
        }
      }
      finally
      {
        _isRunning = false;
      }
    }

    private void OnProgressReported(object args)
    {
      ProgressReported(this, (ProgressReportedEventArgs)args);
    }

    private void OnRunCompleted(object args)
    {
      RunCompleted(this, (RunCompletedEventArgs<TResult>)args);
    }

    public void Dispose()
    {
      if (_isRunning)
      {
        _cancellationTokenSource.Cancel();
        // Joining ensures the worker has finished before the token and its wait handle are
        // disposed below.
        _thread.Join();
      }
      _cancellationTokenSource.Dispose();
      GC.SuppressFinalize(this);
    }

    void IProgressReporter.Report(IProgress value)
    {
      _syncContext.Post(OnProgressReported, new ProgressReportedEventArgs(value));
    }
  }
}
