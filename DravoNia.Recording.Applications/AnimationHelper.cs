/*
 * Starts and stops one storyboard on one element, with a flag so repeated start or stop calls do
 * nothing; a null storyboard makes both calls no-ops.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace DravoNia.Recording.Applications
{
	public class AnimationHelper
	{
		private readonly Storyboard _animation;
		private readonly FrameworkElement _element;
		private bool _isActive;

		public AnimationHelper(Storyboard animation, FrameworkElement elem)
		{
			_animation = animation;
			_element = elem;
		}

		public void StartAnimation()
		{
			if (_animation != null && !_isActive)
			{
				// Begun as controllable so that the later Remove on the same element can stop it
				// and clear its animated values.
				_animation.Begin(_element, isControllable: true);
				_isActive = true;
			}
		}

		public void StopAnimation()
		{
			if (_animation != null && _isActive)
			{
				_animation.Remove(_element);
				_isActive = false;
			}
		}
	}
}
