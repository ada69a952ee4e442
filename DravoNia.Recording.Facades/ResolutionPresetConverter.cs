/*
 * Maps resolution presets to pixel sizes for the recorders and reads a preset back from a stored
 * integer, with fixed fallbacks for values outside the enum.
 */
using System;
using DravoNia.Utils.Interop;

namespace DravoNia.Recording.Facades
{
    public static class ResolutionPresetConverter
    {
        public static Int32Size PresetToSize(this ResolutionPreset preset)
        {
            switch (preset)
            {
                // Original and any unknown value both give Int32Size.Empty rather than a size.
                case ResolutionPreset.Original:
                    return Int32Size.Empty;
                case ResolutionPreset._1920x1080:
                    return new Int32Size(1920, 1080);
                case ResolutionPreset._1280x_720:
                    return new Int32Size(1280, 720);
                case ResolutionPreset.__854x_480:
                    return new Int32Size(854, 480);
                case ResolutionPreset.__640x_360:
                    return new Int32Size(640, 360);
                default:
                    return Int32Size.Empty;
            }
        }

        public static ResolutionPreset PresetAt(int presetIndex)
        {
            foreach (ResolutionPreset preset in Enum.GetValues(typeof(ResolutionPreset)))
            {
                if (((int) preset) == presetIndex)
                    return preset;
            }
            // An integer that matches no preset's underlying value falls back to Original.
            return ResolutionPreset.Original;
        }
    }
}
