// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;

namespace Autodesk.AutoCAD.Colors
{
    /// <summary>The 256 colours of the AutoCAD colour index (ACI) as RGB.</summary>
    internal static class AciTable
    {
        private static readonly int[] Rgb = Build();

        private static int[] Build()
        {
            var t = new int[256];
            int[] basic = { 0x000000, 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0xFFFFFF, 0x808080, 0xC0C0C0 };
            Array.Copy(basic, t, 10);
            double[] levels = { 255, 165, 127, 76, 38 };
            for (int i = 10; i < 250; i++)
            {
                int hue = (i - 10) / 10, k = (i - 10) % 10;
                double v = levels[k / 2];
                double h = hue * 15.0 / 60.0;
                int sector = (int)Math.Floor(h) % 6;
                double f = h - Math.Floor(h);
                double r, g, b;
                switch (sector)
                {
                    case 0: r = 1; g = f; b = 0; break;
                    case 1: r = 1 - f; g = 1; b = 0; break;
                    case 2: r = 0; g = 1; b = f; break;
                    case 3: r = 0; g = 1 - f; b = 1; break;
                    case 4: r = f; g = 0; b = 1; break;
                    default: r = 1; g = 0; b = 1 - f; break;
                }
                if (k % 2 == 1) { r = (1 + r) / 2; g = (1 + g) / 2; b = (1 + b) / 2; }
                t[i] = ((int)Math.Round(r * v) << 16) | ((int)Math.Round(g * v) << 8) | (int)Math.Round(b * v);
            }
            int[] greys = { 51, 80, 105, 130, 190, 255 };
            for (int i = 0; i < 6; i++) t[250 + i] = greys[i] * 0x010101;
            return t;
        }

        public static int ToRgb(int index) => Rgb[Math.Max(0, Math.Min(255, index))];

        /// <summary>The index 1..255 nearest to the colour.</summary>
        public static short Nearest(int r, int g, int b)
        {
            int best = 7; long bestD = long.MaxValue;
            for (int i = 1; i < 256; i++)
            {
                int c = Rgb[i];
                long dr = ((c >> 16) & 255) - r, dg = ((c >> 8) & 255) - g, db = (c & 255) - b;
                long d = dr * dr + dg * dg + db * db;
                if (d < bestD) { bestD = d; best = i; }
            }
            return (short)best;
        }
    }
}
