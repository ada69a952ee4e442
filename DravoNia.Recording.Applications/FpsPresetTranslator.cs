/*
 * Turns an FPS preset into its display text as an extension method, so preset.PresetToString() on
 * FpsPreset._29_970 gives "29.970".
 */
using DravoNia.Recording.Facades;

namespace DravoNia.Recording.Applications
{
	public static class FpsPresetTranslator
	{
		public static string PresetToString(this FpsPreset preset)
		{
			switch (preset)
			{

				case FpsPreset._60:
					return "60";
				case FpsPreset._59_940:
					return "59.940";
				case FpsPreset._50:
					return "50";

				case FpsPreset._30:
					return "30";
				case FpsPreset._29_970:
					return "29.970";
				case FpsPreset._25:
					return "25";

				case FpsPreset._24:
					return "24";
				case FpsPreset._23_976:
					return "23.976";
				case FpsPreset._15:
					return "15";

				case FpsPreset._12:
					return "12";
				case FpsPreset._10:
					return "10";
				case FpsPreset._5:
					return "5";

				case FpsPreset._1:
					return "1";
				// Any value without its own case, including a cast integer with no matching
				// member, gives "Unknown".
				default:
					return "Unknown";
			}
		}
	}
}
