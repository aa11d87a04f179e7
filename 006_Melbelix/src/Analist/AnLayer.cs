/*
 * Holds a name, an AutoCAD database ObjectId, a short color index and hidden, locked and frozen
 * flags as plain values, each exposed through a get/set property with no checks.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;

namespace Analist
{
    public class AnLayer
    {
        private string m_csName;
        private ObjectId m_cObjectId;
        private short m_nColorIndex;
        private bool m_bIsHidden;
        private bool m_bIsLocked;
        private bool m_bIsFrozen;

        public string Name
        {
            get
            {
                return m_csName;
            }
            set
            {
                m_csName = value;
            }
        }
        public ObjectId ObjectId
        {
            get
            {
                return m_cObjectId;
            }
            set
            {
                m_cObjectId = value;
            }
        }
        /// <summary>
        /// ColorIndex is a short with no range check, so any value a caller stores is kept as it
        /// is.
        /// </summary>
        public short ColorIndex
        {
            get
            {
                return m_nColorIndex;
            }
            set
            {
                m_nColorIndex = value;
            }
        }
        public bool IsHidden
        {
            get
            {
                return m_bIsHidden;
            }
            set
            {
                m_bIsHidden = value;
            }
        }
        public bool IsLocked
        {
            get
            {
                return m_bIsLocked;
            }
            set
            {
                m_bIsLocked = value;
            }
        }
        public bool IsFrozen
        {
            get
            {
                return m_bIsFrozen;
            }
            set
            {
                m_bIsFrozen = value;
            }
        }

        /// <summary>
        /// Sets only the name and ObjectId; the color index stays 0 and all three flags stay false
        /// until assigned.
        /// </summary>
        public AnLayer(string csName, ObjectId cObjectId)
        {
            m_cObjectId = cObjectId;
            m_csName = csName;
        }
        /// <summary>
        /// Leaves Name null as well, for callers that have only the ObjectId.
        /// </summary>
        public AnLayer(ObjectId cObjectId)
        {
            m_cObjectId = cObjectId;
        }
    }
}
