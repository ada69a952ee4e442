/*
 * Names three recording stages: stopped, starting and started.
 */
namespace DravoNia.Recording.Facades
{
	public enum RecordingStep {
		Stopped,
		Starting,
		Started,
	}
}
