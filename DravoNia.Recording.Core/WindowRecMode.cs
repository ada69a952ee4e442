namespace DravoNia.Recording.Core
{
	/// <summary>
	/// How the native window recorder grabs a window: Normal takes the window's own client image,
	/// Screen takes the screen area the window covers. Passed to the native side as uint.
	/// </summary>
	public enum WindowRecMode : uint
	{
		Normal,
		Screen
	}
}
