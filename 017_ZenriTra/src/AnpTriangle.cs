/*
 * Stores three AnpPoint vertices and an integer SterroRiporto tag, and computes the triangle's
 * centroid from the vertex points.
 */
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    class AnpTriangle
    {
        #region private_var
        private AnpPoint m_cVertex1;
        private AnpPoint m_cVertex2;
        private AnpPoint m_cVertex3;
        /// <summary>
        /// Stays 0 when the three-vertex constructor is used; only the four-argument constructor
        /// sets it.
        /// </summary>
        int m_nSterroRiporto = 0;
        #endregion
        #region properties
        public AnpPoint Vertex1
        {
            get
            {
                return m_cVertex1;
            }
            set
            {
                m_cVertex1 = value;
            }
        }

        public AnpPoint Vertex2
        {
            get
            {
                return m_cVertex2;
            }
            set
            {
                m_cVertex2 = value;
            }
        }

        public AnpPoint Vertex3
        {
            get
            {
                return m_cVertex3;
            }
            set
            {
                m_cVertex3 = value;
            }
        }
        public int SterroRiporto
        {
            get
            {
                return m_nSterroRiporto;
            }
            set
            {
                m_nSterroRiporto = value;
            }
        }
        #endregion

        #region constructor
        public AnpTriangle(AnpPoint cVertex1, AnpPoint cVertex2, AnpPoint cVertex3)
        {
            m_cVertex1 = cVertex1;
            m_cVertex2 = cVertex2;
            m_cVertex3 = cVertex3;
        }
        public AnpTriangle(AnpPoint cVertex1, AnpPoint cVertex2, AnpPoint cVertex3, int nSterroRiporto)
        {
            m_cVertex1 = cVertex1;
            m_cVertex2 = cVertex2;
            m_cVertex3 = cVertex3;
            m_nSterroRiporto = nSterroRiporto;
        }
        #endregion
        /// <summary>
        /// Averages the three vertex points coordinate by coordinate, Z included. For (0,0,0),
        /// (3,0,0) and (0,3,6) the sums are 3, 3 and 6, giving (1,1,2). All three vertices must be
        /// set, because each Point is read without a null check.
        /// </summary>
        internal Point3d GetBary()
        {
            double x = 0;
            double y = 0;
            double z = 0;
            x += m_cVertex1.Point.X;
            y += m_cVertex1.Point.Y;
            z += m_cVertex1.Point.Z;
            x += m_cVertex2.Point.X;
            y += m_cVertex2.Point.Y;
            z += m_cVertex2.Point.Z;
            x += m_cVertex3.Point.X;
            y += m_cVertex3.Point.Y;
            z += m_cVertex3.Point.Z;

            return new Point3d(x/3,y/3,z/3);
        }

    }
}
