// Plain stand-in for the FLIR Atlas thermal image SDK (Flir.Atlas.Image): the measurement overlay that
// 017_ZenriTra's classification dialog draws on the rendered image, written from its caller.
using System.Drawing;
using Flir.Atlas.Image.Measurements;

namespace Flir.Atlas.Image
{
    /// <summary>
    /// Draws the measurements of a thermal image (spots as crosses, areas as rectangles, lines),
    /// each with its temperature, in image pixels.
    /// </summary>
    public class Overlay
    {
        private readonly ThermalImageFile m_cImage;

        public Overlay(ThermalImageFile cImage)
        {
            m_cImage = cImage;
        }

        public void Draw(Graphics g)
        {
            using (var cPen = new Pen(Color.White, 1))
            using (var cFont = new Font(FontFamily.GenericSansSerif, 8))
            {
                foreach (MeasurementSpot s in m_cImage.Measurements.MeasurementSpots)
                {
                    g.DrawLine(cPen, s.X - 5, s.Y, s.X + 5, s.Y);
                    g.DrawLine(cPen, s.X, s.Y - 5, s.X, s.Y + 5);
                    g.DrawString(s.Value.ToString(), cFont, Brushes.White, s.X + 6, s.Y + 2);
                }
                foreach (MeasurementRectangle r in m_cImage.Measurements.MeasurementRectangles)
                {
                    Rectangle rc = r.Rectangle;
                    g.DrawRectangle(cPen, rc);
                    g.DrawString(r.Average.ToString(), cFont, Brushes.White, rc.X + 2, rc.Y + 2);
                }
                foreach (MeasurementLine l in m_cImage.Measurements.MeasurementLines)
                    g.DrawLine(cPen, l.Start, l.End);
            }
        }
    }
}
