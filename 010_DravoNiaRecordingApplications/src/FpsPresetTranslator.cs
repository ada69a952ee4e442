using DravoNia.Recording.Facades;

namespace DravoNia.Recording.Applications
{
	public static class FpsPresetTranslator
	{
		/// <summary>
		/// Returns the frame rate as display text. Fractional rates keep three decimals, e.g.
		/// 59.940. Any preset not listed gives "Unknown".
		/// </summary>
		public static string PresetToString(this FpsPreset preset)
		{
			switch (preset)
			{

				case FpsPreset.SixtyFps:
					return "60";
				case FpsPreset.FiftyNineDotNineFourZeroFps:
					return "59.940";
				case FpsPreset.FiftyFps:
					return "50";

				case FpsPreset.ThirtyFps:
					return "30";
				case FpsPreset.TwentyNineDotNineSevenZeroFps:
					return "29.970";
				case FpsPreset.TwentyFiveFps:
					return "25";

				case FpsPreset.TwentyFourFps:
					return "24";
				case FpsPreset.TwentyThreeDotNineSevenSixFps:
					return "23.976";
				case FpsPreset.FifteenFps:
					return "15";

				case FpsPreset.TwelveFps:
					return "12";
				case FpsPreset.TenFps:
					return "10";
				case FpsPreset.FiveFps:
					return "5";

				case FpsPreset.OneFps:
					return "1";
				default:
					return "Unknown";
			}
		}
	}
}
