/*
 * Owns one CancellationToken, hands it out only through the read-only ICancellationToken view, and
 * is the public way to cancel or dispose it.
 */
using System;

namespace DravoNia.Utils.Threading
{
  public class CancellationTokenSource : IDisposable
  {
    readonly CancellationToken _token;

    public CancellationTokenSource()
    {
      _token = new CancellationToken();
    }

    public ICancellationToken Token
    {
      get { return _token; }
    }

    public void Dispose()
    {
      _token.Dispose();
      GC.SuppressFinalize(this);
    }

    public void Cancel()
    {
      _token.Cancel();
    }
  }
}
