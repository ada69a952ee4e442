/*
 * Converts frame-rate presets into numbers the recorders use: the rate in frames per second, the
 * frame duration in 100-nanosecond units, and a preset looked up from a stored integer.
 */
using System;

namespace DravoNia.Recording.Facades
{
    public static class FpsPresetConverter
    {
        public static double PresetToValue(this FpsPreset preset)
        {
            switch (preset)
            {
                case FpsPreset._60:
                    return 60.0;
                case FpsPreset._59_940:
                    return 59.940;
                case FpsPreset._50:
                    return 50.0;
                case FpsPreset._30:
                    return 30.0;
                case FpsPreset._29_970:
                    return 29.970;
                case FpsPreset._25:
                    return 25.0;
                case FpsPreset._24:
                    return 24.0;
                case FpsPreset._23_976:
                    return 23.976;
                case FpsPreset._15:
                    return 15.0;
                case FpsPreset._12:
                    return 12.0;
                case FpsPreset._10:
                    return 10.0;
                case FpsPreset._5:
                    return 5.0;
                case FpsPreset._1:
                    return 1.0;
                // Unknown values read as 1 fps, so the derived frame duration becomes one second.
                default:
                    return 1.0;
            }
        }

        public static long PresetToAvg100NsPerFrame(this FpsPreset preset)
        {
            var fps = preset.PresetToValue();
            // One second is 10,000,000 units of 100 ns, and the cast truncates, so 30 fps gives
            // 333333 and 59.940 fps gives 166833.
            return (long) (10000000.0/fps);
        }

        public static FpsPreset PresetAt(int presetIndex)
        {
            foreach (FpsPreset presetFps in Enum.GetValues(typeof(FpsPreset)))
            {
                if (((int) presetFps) == presetIndex)
                    return presetFps;
            }
            // An integer that matches no preset's underlying value falls back to 30 fps.
            return FpsPreset._30;
        }
    }
}
