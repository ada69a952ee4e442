/*
 * Frame-rate choices, each given display text by EnumTitle; member names encode the rate with
 * underscores in place of the decimal point.
 */
using DravoNia.WpfUtils;

namespace DravoNia.Recording.Facades {
	public enum FpsPreset {
		[EnumTitle("60 Fps")]
		_60,

		[EnumTitle("59.94 Fps")]
		_59_940,

		[EnumTitle("50 Fps")]
		_50,

		[EnumTitle("30 Fps")]
		_30,

		[EnumTitle("29.97 Fps")]
		_29_970,

		[EnumTitle("25 Fps")]
		_25,

		[EnumTitle("24 Fps")]
		_24,

		[EnumTitle("23.976 Fps")]
		_23_976,

		[EnumTitle("15 Fps")]
		_15,

		[EnumTitle("12 Fps")]
		_12,

		[EnumTitle("10 Fps")]
		_10,

		[EnumTitle("5 Fps")]
		_5,

		[EnumTitle("1 Fps")]
		_1
	}
}
