// Stand-in for the GeoTileTransform library: the tile view form 017_ZenriTra opens on a raster image, written
// from its caller (AnpPaletteMainUc raster menu).
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace GeoTileTransform
{
    /// <summary>
    /// Shows a raster image and the geographic tile frame read from its world file. IsValid is
    /// false when the image or its world file can't be read.
    /// </summary>
    public class GeoTileTransView : Form
    {
        private readonly PictureBox m_cPicture = new PictureBox();
        private readonly Label m_cInfo = new Label();

        public bool IsValid { get; private set; }

        /// <summary>Upper-left corner and pixel size read from the world file.</summary>
        public double OriginX { get; private set; }
        public double OriginY { get; private set; }
        public double PixelSizeX { get; private set; }
        public double PixelSizeY { get; private set; }

        public GeoTileTransView(string csImagePath)
        {
            Text = Path.GetFileName(csImagePath ?? string.Empty);
            ClientSize = new Size(640, 480);
            m_cInfo.Dock = DockStyle.Bottom;
            m_cPicture.Dock = DockStyle.Fill;
            m_cPicture.SizeMode = PictureBoxSizeMode.Zoom;
            Controls.Add(m_cPicture);
            Controls.Add(m_cInfo);

            IsValid = ReadWorldFile(csImagePath);
            if (!IsValid)
                return;
            try
            {
                m_cPicture.Image = Image.FromFile(csImagePath);
            }
            catch (Exception)
            {
                IsValid = false;
                return;
            }
            m_cInfo.Text = string.Format("X {0} Y {1}  pixel {2} x {3}", OriginX, OriginY, PixelSizeX, PixelSizeY);
        }

        private bool ReadWorldFile(string csImagePath)
        {
            if (string.IsNullOrEmpty(csImagePath) || !File.Exists(csImagePath))
                return false;
            string csExt = Path.GetExtension(csImagePath);
            string[] aCandidates =
            {
                Path.ChangeExtension(csImagePath, csExt.Length > 2 ? "." + csExt[1] + csExt[csExt.Length - 1] + "w" : ".wld"),
                csImagePath + "w",
                Path.ChangeExtension(csImagePath, ".wld")
            };
            foreach (string csWorld in aCandidates)
            {
                if (!File.Exists(csWorld))
                    continue;
                string[] aLines = File.ReadAllLines(csWorld);
                if (aLines.Length < 6)
                    return false;
                var ic = System.Globalization.CultureInfo.InvariantCulture;
                PixelSizeX = double.Parse(aLines[0].Trim(), ic);
                PixelSizeY = double.Parse(aLines[3].Trim(), ic);
                OriginX = double.Parse(aLines[4].Trim(), ic);
                OriginY = double.Parse(aLines[5].Trim(), ic);
                return true;
            }
            return false;
        }
    }
}
