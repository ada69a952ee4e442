/*
 * Two modes, Auto and Explicit; Auto is the zero value, so it is the default.
 */
namespace DravoNia.Recording.Applications
{
	public enum TargetMode
	{
		Auto,
		Explicit
	}
}
