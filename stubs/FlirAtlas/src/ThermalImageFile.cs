// Plain stand-in for the FLIR Atlas thermal image SDK (Flir.Atlas.Image): the members 017_ZenriTra's infrared
// dialogs call, written from their callers. The radiometric data of a camera file can't be decoded without the
// SDK; here the temperature of a pixel is read from its brightness over the fixed range of Scale.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Flir.Atlas.Image.Measurements;
using Flir.Atlas.Image.Palettes;

namespace Flir.Atlas.Image
{
    /// <summary>
    /// A temperature in degrees Celsius.
    /// </summary>
    public class ThermalValue
    {
        public ThermalValue(double dValue)
        {
            Value = dValue;
        }

        public double Value { get; }

        public override string ToString()
        {
            return Value.ToString("F02");
        }
    }

    /// <summary>
    /// Temperature range of the colour scale.
    /// </summary>
    public class ThermalRange
    {
        public ThermalRange(double dMin, double dMax)
        {
            Minimum = dMin;
            Maximum = dMax;
        }

        public double Minimum { get; }
        public double Maximum { get; }
    }

    /// <summary>
    /// The colour scale: the range and the palette drawn as a vertical bar (hot on top).
    /// </summary>
    public class Scale
    {
        private readonly ThermalImageFile m_cOwner;

        internal Scale(ThermalImageFile cOwner)
        {
            m_cOwner = cOwner;
        }

        public ThermalRange Range { get; internal set; } = new ThermalRange(0, 100);

        public Bitmap Image
        {
            get
            {
                Palette cPalette = m_cOwner.Palette ?? PaletteManager.Palettes[0];
                var cBmp = new Bitmap(16, 256);
                for (int y = 0; y < 256; y++)
                {
                    Color c = cPalette.GetColor((255 - y) / 255.0);
                    for (int x = 0; x < 16; x++)
                        cBmp.SetPixel(x, y, c);
                }
                return cBmp;
            }
        }
    }

    /// <summary>
    /// A thermal image opened from file, with its palette, scale and measurements.
    /// </summary>
    public class ThermalImageFile : IDisposable
    {
        private double[,] m_aTemps;

        public ThermalImageFile()
        {
            Scale = new Scale(this);
            Measurements = new MeasurementCollection(this);
        }

        public ThermalImageFile(string csFileName) : this()
        {
            Open(csFileName);
        }

        public string FileName { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public Palette Palette { get; set; }
        public Scale Scale { get; }
        public MeasurementCollection Measurements { get; }

        /// <summary>
        /// Reads the image and the temperature of every pixel.
        /// </summary>
        public void Open(string csFileName)
        {
            using (var cSrc = new Bitmap(csFileName))
            {
                Width = cSrc.Width;
                Height = cSrc.Height;
                m_aTemps = new double[Width, Height];
                double dMin = Scale.Range.Minimum, dSpan = Scale.Range.Maximum - Scale.Range.Minimum;
                for (int y = 0; y < Height; y++)
                {
                    for (int x = 0; x < Width; x++)
                        m_aTemps[x, y] = dMin + cSrc.GetPixel(x, y).GetBrightness() * dSpan;
                }
            }
            FileName = csFileName;
        }

        /// <summary>
        /// Temperature of the pixel at pt (clamped to the image).
        /// </summary>
        public ThermalValue GetValueAt(Point pt)
        {
            if (m_aTemps == null)
                throw new InvalidOperationException("No image is open.");
            int x = Math.Max(0, Math.Min(Width - 1, pt.X));
            int y = Math.Max(0, Math.Min(Height - 1, pt.Y));
            return new ThermalValue(m_aTemps[x, y]);
        }

        /// <summary>
        /// The image coloured with the palette over the scale range.
        /// </summary>
        public Bitmap Image
        {
            get
            {
                if (m_aTemps == null)
                    throw new InvalidOperationException("No image is open.");
                Palette cPalette = Palette ?? PaletteManager.Palettes[0];
                double dMin = Scale.Range.Minimum, dSpan = Scale.Range.Maximum - Scale.Range.Minimum;
                var cBmp = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
                for (int y = 0; y < Height; y++)
                {
                    for (int x = 0; x < Width; x++)
                        cBmp.SetPixel(x, y, cPalette.GetColor((m_aTemps[x, y] - dMin) / dSpan));
                }
                return cBmp;
            }
        }

        public void Close()
        {
            m_aTemps = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
