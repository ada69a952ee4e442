/*
 * Handler signature for RunCompleted events that deliver a run's outcome.
 */
namespace DravoNia.Utils.Threading
{
  public delegate void RunCompletedEventHandler<TResult>(object sender, RunCompletedEventArgs<TResult> e);
}
