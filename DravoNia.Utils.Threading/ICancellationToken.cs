using System.Threading;

namespace DravoNia.Utils.Threading
{
  /// <summary>
  /// A token that can be checked for cancellation.
  /// </summary>
  public interface ICancellationToken
  {
    /// <summary>
    /// Polled by tasks; WaitHandle becomes signalled when cancellation is requested.
    /// </summary>
    bool IsCancellationRequested { get; }
    WaitHandle WaitHandle { get; }
    void ThrowIfCancellationRequested();
  }
}
