/*
 * Progress reporter whose Report ignores every value passed to it.
 */
namespace DravoNia.Utils.Threading
{
  public class NoProgressRepoter : IProgressReporter
  {
    public void Report(IProgress value)
    {
    }
  }
}
