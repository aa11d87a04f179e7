/*
 * Extends AnPoint with a second coordinate triple, GpsX, GpsY and GpsZ, derived from a point's
 * geographic position.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Analist;


namespace Analist
{
    internal class AnPointGps : AnPoint
    {
        private double m_dCartX;
        private double m_dCartY;
        private double m_dCartZ;

        public double GpsX
        {
            get
            {
                return m_dCartX;
            }
            set
            {
                m_dCartX = value;
            }
        }

        public double GpsY
        {
            get
            {
                return m_dCartY;
            }
            set
            {
                m_dCartY = value;
            }
        }

        public double GpsZ
        {
            get
            {
                return m_dCartZ;
            }
            set
            {
                m_dCartZ = value;
            }
        }

        public AnPointGps()
        {
        }

        /// <summary>
        /// Copies the coordinates, Name and Commento from cPoint, then passes its Longitude and
        /// Latitude, each through AnGpsUtil.Deg2Rad, longitude first and with altitude 0, to
        /// AnGpsUtil.ConvertWGS84ToCartesiane, which fills the three Gps fields. The source's
        /// Latitude and Longitude are read only for this conversion, so they stay 0 on the new
        /// point.
        /// </summary>
        public AnPointGps(AnPoint cPoint)
        {
            X       = cPoint.X;
            Y       = cPoint.Y;
            Z       = cPoint.Z;

            Name        = cPoint.Name;
            Commento    = cPoint.Commento;

            AnGpsUtil.ConvertWGS84ToCartesiane(AnGpsUtil.Deg2Rad(cPoint.Longitude), AnGpsUtil.Deg2Rad(cPoint.Latitude), 0, ref m_dCartX, ref m_dCartY, ref m_dCartZ);
        }

    }
}
