using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace DorbeVan
{
    /// <summary>Un contorno del disegno: the object, its vertices and colour, for point-in-outline searches.</summary>
    public class SgEntity
    {
        public ObjectId m_cObjectId = ObjectId.Null;
        public List<Point3d> m_cPoints = new List<Point3d>();
        public int m_nColorIndex;

        public SgEntity() { }

        public SgEntity(ObjectId cObjectId, List<Point3d> cPoints, int nColorIndex)
        {
            m_cObjectId = cObjectId;
            m_cPoints = cPoints ?? new List<Point3d>();
            m_nColorIndex = nColorIndex;
        }

        /// <summary>Area of the outline (shoelace formula on the XY plane).</summary>
        public double GetArea()
        {
            double dArea = 0;
            for (int i = 0, j = m_cPoints.Count - 1; i < m_cPoints.Count; j = i++)
                dArea += (m_cPoints[j].X + m_cPoints[i].X) * (m_cPoints[j].Y - m_cPoints[i].Y);
            return System.Math.Abs(dArea / 2.0);
        }
    }
}
