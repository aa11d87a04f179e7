/*
 * Holds one AutoCAD layer's name, database id, color index and off, locked and frozen flags as
 * plain settable values; nothing here reads from or writes to the drawing.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    public class AnpLayer
    {
        private string m_csName;
        /// <summary>
        /// Neither constructor sets this, so it stays null until a caller assigns it.
        /// </summary>
        public string ColoredName;
        private ObjectId m_cObjectId;
        private short m_nColorIndex; 
        private bool m_bIsHidden;
        private bool m_bIsLocked;
        private bool m_bIsFrozen;

        public string Name { get { return m_csName; } set { m_csName = value; } }
        public ObjectId ObjectId { get { return m_cObjectId; } set { m_cObjectId = value; } }
        public short ColorIndex { get { return m_nColorIndex; } set { m_nColorIndex = value; } }
        /// <summary>
        /// IsOff is backed by m_bIsHidden; there is no separate hidden flag.
        /// </summary>
        public bool IsOff { get { return m_bIsHidden; } set { m_bIsHidden = value; } }
        public bool IsLocked { get { return m_bIsLocked; } set { m_bIsLocked = value; } }
        public bool IsFrozen { get { return m_bIsFrozen; } set { m_bIsFrozen = value; } }


        public AnpLayer(string csName, ObjectId cObjectId)
        {
            m_cObjectId = cObjectId;
            m_csName = csName;
        }
        /// <summary>
        /// Name stays null here; the color index starts at 0 and all flags start false.
        /// </summary>
        public AnpLayer(ObjectId cObjectId)
        {
            m_cObjectId = cObjectId;
        }
    }
}
