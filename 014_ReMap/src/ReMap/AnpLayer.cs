using Autodesk.AutoCAD.DatabaseServices;

namespace ReMap
{
    /// <summary>
    /// Nome e ObjectId di un layer del disegno.
    /// </summary>
    public class AnpLayer
    {
        private string m_csName;
        private ObjectId m_cObjectId;

        public string Name { get { return m_csName; } set { m_csName = value; } }
        public ObjectId ObjectId { get { return m_cObjectId; } set { m_cObjectId = value; } }
        public short ColorIndex { get; set; }
        public bool IsHidden { get; set; }
        public bool IsLocked { get; set; }
        public bool IsFrozen { get; set; }

        public AnpLayer(string csName, ObjectId cObjectId)
        {
            m_csName = csName;
            m_cObjectId = cObjectId;
        }

        public AnpLayer(ObjectId cObjectId)
        {
            m_cObjectId = cObjectId;
        }
    }
}
