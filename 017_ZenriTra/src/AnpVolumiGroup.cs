/*
 * Pairs two AnpSection objects with a list of AnpVolume items that grows through AddVolume.
 */
using System.Collections.Generic;

namespace ZenriTra
{
    public class AnpVolumiGroup
    {
        #region private_var
        private AnpSection m_cSection1;
        private AnpSection m_cSection2;
        private List<AnpVolume> m_cVolumi = new List<AnpVolume>();
        #endregion
        #region properties
        public AnpSection Section1
        {
            get
            {
                return m_cSection1;
            }
            set
            {
                m_cSection1 = value;
            }
        }
        public AnpSection Section2
        {
            get
            {
                return m_cSection2;
            }
            set
            {
                m_cSection2 = value;
            }
        }

        public List<AnpVolume> Volumi
        {
            get
            {
                return m_cVolumi;
            }
            set
            {
                m_cVolumi = value;
            }
        }
        #endregion

        #region constructor
        /// <summary>
        /// Stores both sections as given, without null checks, and starts with an empty volume
        /// list.
        /// </summary>
        public AnpVolumiGroup(AnpSection cSection1, AnpSection cSection2)
        {
            m_cSection1 = cSection1;
            m_cSection2 = cSection2;
        }
        #endregion

        /// <summary>
        /// Recreates the list if the Volumi setter left it null, then appends. Duplicates are kept,
        /// because no check is made.
        /// </summary>
        public void AddVolume(AnpVolume cVolume)
        {
            if (m_cVolumi == null)
                m_cVolumi = new List<AnpVolume>();
            m_cVolumi.Add(cVolume);
        }
    }
}
