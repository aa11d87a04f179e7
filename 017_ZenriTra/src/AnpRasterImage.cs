/*
 * Holds placement and identity data for one raster image (insertion point, angle, size, path and
 * name) as public fields, plus an optional AutoCAD RasterImage reference.
 */
using Autodesk.AutoCAD.Geometry;
using System;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;


namespace ZenriTra
{
    public class AnpRasterImage
    {
        private String m_csName = null;
        public Double InsX = 0.0;
        public Double InsY = 0.0;
        public Double Angle = 0.0;
        public String Path = null;
        public Double Width = 0.0;
        public Double Height = 0.0;
        /// <summary>
        /// Stays null until a caller assigns an image.
        /// </summary>
        public RasterImage Image = null;

        public String Name
        {
            get { return m_csName; }

            set { m_csName = value; }
        }

        public AnpRasterImage()
        {
        }

        public AnpRasterImage(String csPath)
        {
            Path = csPath;
        }
    }
}
