/*
 * Stores an axis-aligned rectangle as its minimum and maximum X and Y, with no derived values.
 */
using Autodesk.AutoCAD.Geometry;


namespace ZenriTra
{
    class AnpRectangle
    {
        private double m_dMaxX;
        private double m_dMinX;
        private double m_dMaxY;
        private double m_dMinY;

        public double MaxX
        {
            get { return m_dMaxX; }
            set { m_dMaxX = value; }
        }
        public double MinX
        {
            get { return m_dMinX; }
            set { m_dMinX = value; }
        }
        public double MaxY
        {
            get { return m_dMaxY; }
            set { m_dMaxY = value; }
        }
        public double MinY
        {
            get { return m_dMinY; }
            set { m_dMinY = value; }
        }

        /// <summary>
        /// Arguments go max before min for each axis, so (10, 0, 5, 0) gives a 10 by 5 box with its
        /// corner at the origin. Min is not checked against max.
        /// </summary>
        public AnpRectangle(double dMaxX, double dMinX, double dMaxY, double dMinY)
        {
            m_dMaxX = dMaxX;
            m_dMinX = dMinX;
            m_dMaxY = dMaxY;
            m_dMinY = dMinY;
        }
    }
}
