using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ReMap
{
    /// <summary>
    /// Contorno chiuso del disegno: l'ObjectId della polilinea, i suoi vertici e il suo colore.
    /// </summary>
    public class SgEntity
    {
        public ObjectId m_cObjectId = ObjectId.Null;
        public List<Point3d> m_cPoints = new List<Point3d>();
        public int m_nColorIndex;

        public SgEntity()
        {
        }

        public SgEntity(ObjectId cObjectId, List<Point3d> cPoints, int nColorIndex)
        {
            m_cObjectId = cObjectId;
            m_cPoints = cPoints;
            m_nColorIndex = nColorIndex;
        }

        /// <summary>
        /// Area del contorno (formula di Gauss sui vertici in XY).
        /// </summary>
        public double GetArea()
        {
            double dArea = 0;
            int n = m_cPoints.Count;
            for (int i = 0; i < n; i++)
            {
                Point3d p1 = m_cPoints[i];
                Point3d p2 = m_cPoints[(i + 1) % n];
                dArea += p1.X * p2.Y - p2.X * p1.Y;
            }
            return System.Math.Abs(dArea) / 2.0;
        }
    }
}
