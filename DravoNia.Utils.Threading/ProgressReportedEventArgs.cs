/*
 * Event data carrying the IProgress value a task reported, passed unchanged to ProgressReported
 * handlers.
 */
using System;

namespace DravoNia.Utils.Threading
{
  public class ProgressReportedEventArgs : EventArgs
  {
    readonly IProgress _progress;

    public ProgressReportedEventArgs(IProgress progress)
    {
      _progress = progress;
    }

    public IProgress Progress
    {
      get { return _progress; }
    }
  }
}
