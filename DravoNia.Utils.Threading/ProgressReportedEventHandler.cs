/*
 * Handler signature for ProgressReported events raised by run contexts and runners.
 */
namespace DravoNia.Utils.Threading
{
  public delegate void ProgressReportedEventHandler(object sender, ProgressReportedEventArgs e);
}
