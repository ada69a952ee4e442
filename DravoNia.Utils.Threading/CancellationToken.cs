/*
 * Holds a cancellation flag that a task can poll or throw on, plus a ManualResetEvent that becomes
 * signalled on Cancel, so other threads can block on WaitHandle instead of polling.
 */
using System;
using System.Threading;

namespace DravoNia.Utils.Threading
{
  public class CancellationToken : ICancellationToken, IDisposable
  {
    static readonly ICancellationToken CanNotCancelToken = new CancellationToken();

    readonly ManualResetEvent _event;

    volatile bool _isCancellationRequested;

    internal CancellationToken()
    {
      _event = new ManualResetEvent(false);
    }

    public static ICancellationToken None
    {
      get { return CanNotCancelToken; }
    }

    public void ThrowIfCancellationRequested()
    {
      if (_isCancellationRequested)
      {
        throw new OperationCanceledException();
      }
    }

    public void Dispose()
    {
      using (_event)
      {
      }
      GC.SuppressFinalize(this);
    }

    public bool IsCancellationRequested
    {
      get { return _isCancellationRequested; }
    }

    public WaitHandle WaitHandle
    {
      get { return _event; }
    }

    internal void Cancel()
    {
      // The flag is set before the event, so any thread woken by the handle already sees
      // IsCancellationRequested as true.
      _isCancellationRequested = true;
      _event.Set();
    }
  }
}
