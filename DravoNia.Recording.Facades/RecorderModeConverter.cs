/*
 * Maps a stored integer to a RecorderMode by comparing it with each enum value's underlying
 * number, falling back to GrabBackBuffer when none matches.
 */
using System;

namespace DravoNia.Recording.Facades
{
    public static class RecorderModeConverter
    {
        public static RecorderMode PresetAt(int presetIndex)
        {
            foreach (RecorderMode mode in Enum.GetValues(typeof(RecorderMode)))
            {
                if (((int) mode) == presetIndex)
                    return mode;
            }
            return RecorderMode.GrabBackBuffer;
        }
    }
}
