/*
 * Outcome of a run, built only through the three static factories because the constructor is
 * private.
 */
using System;

namespace DravoNia.Utils.Threading
{
  public class RunCompletedEventArgs<TResult> : EventArgs
  {
    readonly Exception _exception;
    readonly bool _isCancelled;
    readonly TResult _result;

    RunCompletedEventArgs(TResult result, bool isCancelled, Exception exception)
    {
      _result = result;
      _isCancelled = isCancelled;
      _exception = exception;
    }

    public TResult Result
    {
      get { return _result; }
    }

    public bool IsCancelled
    {
      get { return _isCancelled; }
    }

    public Exception Exception
    {
      get { return _exception; }
    }

    public static RunCompletedEventArgs<TResult> Cancelled
    {
      // Each get returns a new instance with Result set to default(TResult) and no exception.
      get { return new RunCompletedEventArgs<TResult>(default(TResult), true, null); }
    }

    public static RunCompletedEventArgs<TResult> Suceeded(TResult result)
    {
      return new RunCompletedEventArgs<TResult>(result, false, null);
    }

    /// <summary>
    /// Failed leaves IsCancelled false, so handlers tell failure from success by a non-null
    /// Exception.
    /// </summary>
    public static RunCompletedEventArgs<TResult> Failed(Exception exception)
    {
      return new RunCompletedEventArgs<TResult>(default(TResult), false, exception);
    }
  }
}
