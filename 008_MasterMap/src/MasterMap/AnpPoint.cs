using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace MasterMap
{
    /// <summary>
    /// Punto di georeferenziazione: il POINT nel disegno (ObjectId), la sua etichetta (NameId), il cerchio che lo
    /// evidenzia (CircleId) e la posizione originale nell'estratto (PointLocal).
    /// </summary>
    public class AnpPoint
    {
        private string m_csName;
        private Point3d m_cPoint;
        private Point3d m_cPointLocal;
        private AnpPointType m_cPointType;
        private ObjectId m_cObjectId = ObjectId.Null;
        private ObjectId m_cNameId = ObjectId.Null;
        private ObjectId m_cCircleId = ObjectId.Null;

        public string Name { get { return m_csName; } set { m_csName = value; } }
        public Point3d Point { get { return m_cPoint; } set { m_cPoint = value; } }
        public Point3d PointLocal { get { return m_cPointLocal; } set { m_cPointLocal = value; } }
        public AnpPointType PointType { get { return m_cPointType; } set { m_cPointType = value; } }
        public ObjectId ObjectId { get { return m_cObjectId; } set { m_cObjectId = value; } }
        public ObjectId NameId { get { return m_cNameId; } set { m_cNameId = value; } }
        public ObjectId CircleId { get { return m_cCircleId; } set { m_cCircleId = value; } }

        /// <summary>
        /// La posizione locale parte uguale alla posizione nel disegno.
        /// </summary>
        public AnpPoint(string csName, Point3d cPoint, AnpPointType cPointType)
        {
            m_csName = csName;
            m_cPoint = cPoint;
            m_cPointLocal = cPoint;
            m_cPointType = cPointType;
        }

        /// <summary>
        /// Cancella dal disegno il punto, la sua etichetta e il suo cerchio.
        /// </summary>
        public void DeleteAnpPoint()
        {
            if (!m_cNameId.IsNull) AnpPromptMng.DeleteEntity(m_cNameId);
            if (!m_cCircleId.IsNull) AnpPromptMng.DeleteEntity(m_cCircleId);
            if (!m_cObjectId.IsNull) AnpPromptMng.DeleteEntity(m_cObjectId);
            m_cNameId = m_cCircleId = m_cObjectId = ObjectId.Null;
        }
    }
}
