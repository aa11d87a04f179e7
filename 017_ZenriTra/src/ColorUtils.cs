using System;
using System.Collections.Generic;
using System.Drawing;

namespace ZenriTra
{
    //Utilità sui colori delle bande delle curve di livello
    public static class ColorUtils
    {
        //nCount colori interpolati linearmente in RGB dal colore iniziale al medio (a metà) e poi al finale
        public static List<Color> RgbLinearInterpolate(Color cStart, Color cMid, Color cEnd, int nCount)
        {
            List<Color> cColors = new List<Color>();
            if (nCount <= 0) return cColors;
            if (nCount == 1)
            {
                cColors.Add(cStart);
                return cColors;
            }
            for (int i = 0; i < nCount; i++)
            {
                double t = (double)i / (nCount - 1);
                cColors.Add(t <= 0.5 ? Lerp(cStart, cMid, t * 2) : Lerp(cMid, cEnd, (t - 0.5) * 2));
            }
            return cColors;
        }

        private static Color Lerp(Color a, Color b, double t)
        {
            return Color.FromArgb((int)Math.Round(a.A + (b.A - a.A) * t), (int)Math.Round(a.R + (b.R - a.R) * t),
                (int)Math.Round(a.G + (b.G - a.G) * t), (int)Math.Round(a.B + (b.B - a.B) * t));
        }
    }
}
