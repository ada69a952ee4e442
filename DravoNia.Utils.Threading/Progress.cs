/*
 * Immutable progress value holding the percentage given at construction, with no range check.
 */
namespace DravoNia.Utils.Threading
{
  public sealed class Progress : IProgress
  {
    public Progress(double progressPercentage)
    {
      ProgressPercentage = progressPercentage;
    }

    public double ProgressPercentage { get; private set; }
  }
}
