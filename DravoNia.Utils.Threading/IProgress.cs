/*
 * Reports how far a task has advanced, as a percentage value.
 */
namespace DravoNia.Utils.Threading
{
  public interface IProgress
  {
    double ProgressPercentage { get; }
  }
}
