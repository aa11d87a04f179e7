// Plain stand-in for the FLIR Atlas thermal image SDK (Flir.Atlas.Image.Measurements): spot, area and line
// measurements on a thermal image, written from 017_ZenriTra's callers. Values are read from the owner image.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Flir.Atlas.Image.Measurements
{
    public class MeasurementEventArgs : EventArgs
    {
        public MeasurementEventArgs(MeasurementShape cShape)
        {
            Measurement = cShape;
        }

        public MeasurementShape Measurement { get; }
    }

    /// <summary>
    /// Base of the measurements: they read temperatures from the image they belong to.
    /// </summary>
    public abstract class MeasurementShape
    {
        internal ThermalImageFile Owner;
    }

    /// <summary>
    /// Temperature at one pixel.
    /// </summary>
    public class MeasurementSpot : MeasurementShape
    {
        public int X { get; set; }
        public int Y { get; set; }
        public ThermalValue Value => Owner.GetValueAt(new Point(X, Y));
    }

    /// <summary>
    /// Minimum, maximum and average temperature in a rectangle of pixels.
    /// </summary>
    public class MeasurementRectangle : MeasurementShape
    {
        public Point Location { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public Rectangle Rectangle => new Rectangle(Location, new Size(Width, Height));

        private IEnumerable<double> Values()
        {
            int x0 = Math.Min(Location.X, Location.X + Width), x1 = Math.Max(Location.X, Location.X + Width);
            int y0 = Math.Min(Location.Y, Location.Y + Height), y1 = Math.Max(Location.Y, Location.Y + Height);
            for (int y = y0; y <= y1; y++)
                for (int x = x0; x <= x1; x++)
                    yield return Owner.GetValueAt(new Point(x, y)).Value;
        }

        public ThermalValue Min { get { double d = double.MaxValue; foreach (double v in Values()) d = Math.Min(d, v); return new ThermalValue(d); } }
        public ThermalValue Max { get { double d = double.MinValue; foreach (double v in Values()) d = Math.Max(d, v); return new ThermalValue(d); } }
        public ThermalValue Average { get { double s = 0; int n = 0; foreach (double v in Values()) { s += v; n++; } return new ThermalValue(n == 0 ? 0 : s / n); } }
    }

    /// <summary>
    /// A line between two pixels.
    /// </summary>
    public class MeasurementLine : MeasurementShape
    {
        public Point Start { get; set; }
        public Point End { get; set; }
    }

    /// <summary>
    /// The measurements of an image; Changed is raised on every add or remove.
    /// </summary>
    public class MeasurementCollection
    {
        private readonly ThermalImageFile m_cOwner;

        internal MeasurementCollection(ThermalImageFile cOwner)
        {
            m_cOwner = cOwner;
        }

        public event EventHandler<MeasurementEventArgs> Changed;

        public List<MeasurementSpot> MeasurementSpots { get; } = new List<MeasurementSpot>();
        public List<MeasurementRectangle> MeasurementRectangles { get; } = new List<MeasurementRectangle>();
        public List<MeasurementLine> MeasurementLines { get; } = new List<MeasurementLine>();

        public int Count => MeasurementSpots.Count + MeasurementRectangles.Count + MeasurementLines.Count;

        public MeasurementSpot Add(Point pt)
        {
            var cSpot = new MeasurementSpot { X = pt.X, Y = pt.Y, Owner = m_cOwner };
            MeasurementSpots.Add(cSpot);
            Changed?.Invoke(this, new MeasurementEventArgs(cSpot));
            return cSpot;
        }

        public MeasurementRectangle Add(Rectangle rect)
        {
            var cRect = new MeasurementRectangle { Location = rect.Location, Width = rect.Width, Height = rect.Height, Owner = m_cOwner };
            MeasurementRectangles.Add(cRect);
            Changed?.Invoke(this, new MeasurementEventArgs(cRect));
            return cRect;
        }

        public MeasurementLine Add(Point ptStart, Point ptEnd)
        {
            var cLine = new MeasurementLine { Start = ptStart, End = ptEnd, Owner = m_cOwner };
            MeasurementLines.Add(cLine);
            Changed?.Invoke(this, new MeasurementEventArgs(cLine));
            return cLine;
        }

        public bool Remove(MeasurementShape cShape)
        {
            bool bRemoved = (cShape is MeasurementSpot s && MeasurementSpots.Remove(s))
                || (cShape is MeasurementRectangle r && MeasurementRectangles.Remove(r))
                || (cShape is MeasurementLine l && MeasurementLines.Remove(l));
            if (bRemoved)
                Changed?.Invoke(this, new MeasurementEventArgs(cShape));
            return bRemoved;
        }
    }
}
