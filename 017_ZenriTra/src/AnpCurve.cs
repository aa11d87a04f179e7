/*
 * Holds data about one curved vertex of a polyline: the vertex index and position, the lines
 * before and after it, a radius, and the ObjectId and database object of the arc. One constructor
 * starts from an index and a vertex, the other from an existing arc object, and the remaining
 * values are filled in through the properties.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;

namespace ZenriTra
{
    /// <summary>
    /// Questa classe viene utilizzata per contenere le informazioni sulle curve della polilinea
    /// </summary>
    public class AnpCurve
    {
        private int m_nIndex;
        private Point3d m_cVertex;
        private Line m_cLineStart;
        private Line m_cLineEnd;
        private double m_dRadius;
        private ObjectId m_cCurveId;
        private DBObject m_cEntArc;

        public int Index { get => m_nIndex; set => m_nIndex = value; }
        public Point3d Vertex { get => m_cVertex; set => m_cVertex = value; }
        public Line LineStart { get => m_cLineStart; set => m_cLineStart = value; }
        public Line LineEnd { get => m_cLineEnd; set => m_cLineEnd = value; }
        public double Radius { get => m_dRadius; set => m_dRadius = value; }
        public ObjectId ArcId { get => m_cCurveId; set => m_cCurveId = value; }
        public DBObject EntArc { get => m_cEntArc; set => m_cEntArc = value; }

        public AnpCurve(int nIndex, Point3d cVertex)
        {
            m_nIndex = nIndex;
            m_cVertex = cVertex;
        }

        /// <summary>
        /// Only the arc object is stored, so Index stays 0 and Vertex keeps its default point until
        /// they are set.
        /// </summary>
        public AnpCurve(DBObject cEnt)
        {
            m_cEntArc = cEnt;
        }


    }
}
