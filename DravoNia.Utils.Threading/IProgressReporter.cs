/*
 * Receives the progress values a running task sends while working.
 */
namespace DravoNia.Utils.Threading
{
  /// <summary>
  /// 進捗状況を報告する
  /// </summary>
  public interface IProgressReporter
  {
    void Report(IProgress value);
  }
}
