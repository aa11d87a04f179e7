using System.Drawing;

namespace DalvoVel.WinForms
{
    /// <summary>
    /// One colour of an NDVI scheme: the colour given to index values from IndexFrom to IndexTo.
    /// </summary>
    public class NDVIIndexColor
    {
        public Color ItemColor { get; set; }
        public double IndexFrom { get; set; }
        public double IndexTo { get; set; }

        public NDVIIndexColor(Color color, double from, double to)
        {
            ItemColor = color;
            IndexFrom = from;
            IndexTo = to;
        }

        /// <summary>
        /// Always the ARGB form, e.g. "Color [A=255, R=10, G=20, B=30]", also for named colours, so
        /// that LoadXmlSettings finds red, green and blue at positions 4, 6 and 8.
        /// </summary>
        public string ItemColorString
        {
            get { return "Color [A=" + ItemColor.A + ", R=" + ItemColor.R + ", G=" + ItemColor.G + ", B=" + ItemColor.B + "]"; }
        }
    }
}
