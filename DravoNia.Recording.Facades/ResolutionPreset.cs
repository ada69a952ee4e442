/*
 * Output resolution choices: Original plus four fixed sizes, each given display text by EnumTitle.
 */
using DravoNia.WpfUtils;

namespace DravoNia.Recording.Facades {
	public enum ResolutionPreset {
		[EnumTitle("Original")]
		Original,

		[EnumTitle("1920x1080")]
		_1920x1080,

		[EnumTitle("1280x720")]
		_1280x_720,

		[EnumTitle(" 854x480")]
		__854x_480,

		[EnumTitle(" 640x360")]
		__640x_360
	}
}
