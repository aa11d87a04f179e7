// Plain stand-in for the FLIR Atlas thermal image SDK (Flir.Atlas.Image.Palettes): the palettes 017_ZenriTra picks
// by name ("Iron"), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Flir.Atlas.Image.Palettes
{
    /// <summary>
    /// A colour palette: colours from cold (0) to hot (1), interpolated between the stops.
    /// </summary>
    public class Palette
    {
        private readonly Color[] m_aStops;

        public Palette(string csName, params Color[] aStops)
        {
            Name = csName;
            m_aStops = aStops;
        }

        public string Name { get; }

        public Color GetColor(double dRatio)
        {
            if (double.IsNaN(dRatio)) dRatio = 0;
            dRatio = Math.Max(0, Math.Min(1, dRatio));
            double dPos = dRatio * (m_aStops.Length - 1);
            int i = Math.Min((int)dPos, m_aStops.Length - 2);
            double t = dPos - i;
            Color a = m_aStops[i], b = m_aStops[i + 1];
            return Color.FromArgb((int)(a.R + (b.R - a.R) * t), (int)(a.G + (b.G - a.G) * t), (int)(a.B + (b.B - a.B) * t));
        }
    }

    /// <summary>
    /// The palettes available.
    /// </summary>
    public static class PaletteManager
    {
        public static List<Palette> Palettes { get; } = new List<Palette>
        {
            new Palette("Iron", Color.Black, Color.FromArgb(32, 0, 140), Color.FromArgb(204, 0, 119), Color.FromArgb(255, 165, 0), Color.FromArgb(255, 255, 200)),
            new Palette("Rainbow", Color.Blue, Color.Cyan, Color.Lime, Color.Yellow, Color.Red),
            new Palette("Gray", Color.Black, Color.White)
        };
    }
}
