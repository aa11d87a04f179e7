using System;

namespace ZenriTra
{
    /// <summary>
    /// Combines two colour channel values (0-255) by the arithmetic blend modes, as used to
    /// merge an image with its hillshade.
    /// </summary>
    public static class AnColorCalculator
    {
        public enum ColorCalculationType
        {
            Average,
            Add,
            SubtractLeft,
            SubtractRight,
            Difference,
            Multiply,
            Min,
            Max,
            Amplitude
        }

        /// <summary>
        /// Result of combining the channel values of the two images, clamped to 0-255.
        /// </summary>
        public static byte Calculate(byte color1, byte color2, ColorCalculationType calculationType)
        {
            int nResult;
            switch (calculationType)
            {
                case ColorCalculationType.Average: nResult = (color1 + color2) / 2; break;
                case ColorCalculationType.Add: nResult = color1 + color2; break;
                case ColorCalculationType.SubtractLeft: nResult = color1 - color2; break;
                case ColorCalculationType.SubtractRight: nResult = color2 - color1; break;
                case ColorCalculationType.Difference: nResult = Math.Abs(color1 - color2); break;
                // Moltiplicazione normalizzata: 255 * 255 resta 255
                case ColorCalculationType.Multiply: nResult = color1 * color2 / 255; break;
                case ColorCalculationType.Min: nResult = Math.Min(color1, color2); break;
                case ColorCalculationType.Max: nResult = Math.Max(color1, color2); break;
                case ColorCalculationType.Amplitude: nResult = (int)(Math.Sqrt(color1 * color1 + color2 * color2) / Math.Sqrt(2)); break;
                default: nResult = color1; break;
            }
            return (byte)Math.Max(0, Math.Min(255, nResult));
        }
    }
}
