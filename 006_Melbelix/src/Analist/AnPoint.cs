/*
 * Stores a named point with planar X, Y and Z coordinates, a separate latitude/longitude pair and
 * a free-text Commento, all as unchecked get/set properties. In the Google import, X and Y hold
 * scaled local coordinates, Latitude and Longitude hold the parsed geographic reply, and Commento
 * carries the corner tags TL, TR, BL and BR.
 */
using Autodesk.AutoCAD.Geometry;

namespace Analist
{
    /// <summary>
    /// Class that identifies a Point in space
    /// </summary>
    public class AnPoint
    {
        private string m_csName;
        private double m_dX;
        private double m_dY;
        private double m_dZ;
        private string m_csCommento;
        private double m_dLatitude;
        private double m_dLongitude;

        public string Name
        {
            get
            {
                return m_csName;
            }
            set
            {
                m_csName = value;
            }
        }
        public double X
        {
            get
            {
                return m_dX;
            }
            set
            {
                m_dX = value;
            }
        }
        public double Y
        {
            get
            {
                return m_dY;
            }
            set
            {
                m_dY = value;
            }
        }
        public double Z
        {
            get
            {
                return m_dZ;
            }
            set
            {
                m_dZ = value;
            }
        }

        public string Commento
        {
            get
            {
                return m_csCommento;
            }
            set
            {
                m_csCommento = value;
            }
        }

        public double Latitude
        {
            get
            {
                return m_dLatitude;
            }
            set
            {
                m_dLatitude = value;
            }
        }
        public double Longitude
        {
            get
            {
                return m_dLongitude;
            }
            set
            {
                m_dLongitude = value;
            }
        }

        public AnPoint() 
        {
        }
        /// <summary>
        /// Sets only the coordinates; Name, Commento, Latitude and Longitude keep their defaults of
        /// null and 0.
        /// </summary>
        public AnPoint(double dX, double dY, double dZ)
        {
            X   = dX;
            Y   = dY;
            Z   = dZ;
        }

        /// <summary>
        /// Builds a new AnPoint and copies the coordinates, the geographic pair and Commento into
        /// it one property at a time, so later edits to the copy do not change this point.
        /// </summary>
        public AnPoint Clone()
        {
            AnPoint cRet    = new AnPoint();
            cRet.Latitude   = Latitude;
            cRet.Longitude  = Longitude;
            cRet.X          = X;
            cRet.Y          = Y;
            cRet.Z          = Z;
            cRet.Commento   = Commento;

            return cRet;
        }
    }
}
