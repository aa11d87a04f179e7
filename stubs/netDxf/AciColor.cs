// Stand-in for netDxf.AciColor: an AutoCAD Color Index, nearest to a given RGB colour.
using System;
using System.Drawing;

namespace netDxf
{
    public class AciColor
    {
        // The seven standard colours of the index (1..7) and their RGB values.
        private static readonly Color[] s_cStandard =
        {
            Color.FromArgb(255, 0, 0), Color.FromArgb(255, 255, 0), Color.FromArgb(0, 255, 0),
            Color.FromArgb(0, 255, 255), Color.FromArgb(0, 0, 255), Color.FromArgb(255, 0, 255),
            Color.FromArgb(255, 255, 255)
        };

        public short Index { get; private set; }

        public AciColor(short index)
        {
            Index = index;
        }

        public AciColor(Color cColor)
        {
            int nBest = int.MaxValue;
            for (int i = 0; i < s_cStandard.Length; i++)
            {
                Color c = s_cStandard[i];
                int d = (c.R - cColor.R) * (c.R - cColor.R) + (c.G - cColor.G) * (c.G - cColor.G) + (c.B - cColor.B) * (c.B - cColor.B);
                if (d < nBest)
                {
                    nBest = d;
                    Index = (short)(i + 1);
                }
            }
        }

        public static AciColor ByLayer
        {
            get { return new AciColor(256); }
        }
    }
}
