/*
 * Defines the JPEG quality range 5 to 99 in steps of 5, enumerated from highest to lowest as 99,
 * 95, 90, …, 10, 5.
 */
using System;
using System.Collections.Generic;

namespace DravoNia.Recording.Facades
{
    public static class JpegQualityPreset
    {
        public const int Step = 5;
        public const int MaxQuality = 99;
        public const int MinQuality = 5;

        public static IEnumerable<int> Enumerate()
        {
            var value = MaxQuality;
            yield return value;

            while (value > MinQuality)
            {
                // Rounds to the nearest multiple of 5, then steps one lower: 99 rounds to 100 and
                // gives 95, and 10 gives 5, which ends the loop.
                value = Math.Max(MinQuality, (((int) ((value/(double) Step) + 0.5))
                                              - 1)*Step);
                yield return value;
            }
        }

        public static int Clip(int value)
        {
            // Rounds to the nearest multiple of 5, then clamps: 97 gives 95, 98 rounds to 100 and
            // is clipped to 99, and 2 gives 5.
            return Math.Min(MaxQuality, Math.Max(MinQuality,
                (int) ((value/(double) Step) + 0.5)*Step));
        }
    }
}
