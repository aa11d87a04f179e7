using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ReMap
{
    /// <summary>
    /// Punto con nome e tipo: posizione nel disegno (Point), posizione locale di partenza (PointLocal) e l'entità
    /// che lo rappresenta (ObjectId).
    /// </summary>
    public class AnpPoint
    {
        private string m_csName;
        private Point3d m_cPoint;
        private Point3d m_cPointLocal;
        private AnpPointType m_cPointType;
        private ObjectId m_cObjectId = ObjectId.Null;

        public string Name { get { return m_csName; } set { m_csName = value; } }
        public Point3d Point { get { return m_cPoint; } set { m_cPoint = value; } }
        public Point3d PointLocal { get { return m_cPointLocal; } set { m_cPointLocal = value; } }
        public AnpPointType PointType { get { return m_cPointType; } set { m_cPointType = value; } }
        public ObjectId ObjectId { get { return m_cObjectId; } set { m_cObjectId = value; } }

        /// <summary>
        /// La posizione locale parte uguale alla posizione data.
        /// </summary>
        public AnpPoint(string csName, Point3d cPoint, AnpPointType cPointType)
        {
            m_csName = csName;
            m_cPoint = cPoint;
            m_cPointLocal = cPoint;
            m_cPointType = cPointType;
        }
    }
}
