/*
 * Work that reports progress, honours cancellation and returns a result on a given apartment.
 */
using System.Threading;

namespace DravoNia.Utils.Threading
{
  public interface IProgressiveTask<TResult>
  {
    ApartmentState ApartmentState { get; }
    TResult Run(IProgressReporter reporter, ICancellationToken cancelToken);
  }
}
