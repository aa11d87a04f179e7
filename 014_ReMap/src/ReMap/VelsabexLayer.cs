/*
 * Holds a layer's name, ObjectId, color index and hidden, locked and frozen flags as plain
 * in-memory values; nothing here reads from or writes to the drawing.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace ReMap
{
    public class VelsabexLayer
    {
        string m_csName;
        ObjectId m_cObjectId;
        short m_nColorIndex;
        public string Name
        {
            get { return m_csName; }
            set { m_csName = value; }
        }
        public ObjectId ObjectId
        {
            get { return m_cObjectId; }
            set { m_cObjectId = value; }
        }
        public short ColorIndex
        {
            get { return m_nColorIndex; }
            set { m_nColorIndex = value; }
        }
        /// <summary>
        /// The three flags start as false, and neither constructor sets them.
        /// </summary>
        bool m_bIsHidden = false;
        bool m_bIsLocked = false;
        bool m_bIsFrozen = false;
        public bool IsHidden
        {
            get { return m_bIsHidden; }
            set { m_bIsHidden = value; }
        }
        public bool IsLocked
        {
            get { return m_bIsLocked; }
            set { m_bIsLocked = value; }
        }
        public bool IsFrozen
        {
            get { return m_bIsFrozen; }
            set { m_bIsFrozen = value; }
        }
        public VelsabexLayer(string csName, ObjectId cObjectId)
        {
            m_cObjectId = cObjectId;
            m_csName = csName;
        }
        /// <summary>
        /// Leaves Name null and ColorIndex 0 until the setters assign them.
        /// </summary>
        public VelsabexLayer(ObjectId cObjectId)
        {
            m_cObjectId = cObjectId;
        }
    }
}
