/*
 * Points every direct child timeline of a storyboard at one element, then starts the storyboard
 * there, replacing animations already running on the same properties.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace DravoNia.Recording.Applications
{
	public static class TransitionHelper
	{
		public static void BeginAnyStoryboard(Storyboard story, FrameworkElement elem)
		{
			foreach (Timeline timeline in story.Children)
			{
				Storyboard.SetTarget(timeline, elem);
			}

			elem.BeginStoryboard(story, HandoffBehavior.SnapshotAndReplace, false);
		}
	}
}
