/*
 * AnAllineamento is an AnPoint that also holds an ordered list of AnPoint items, created empty and
 * replaceable through Points.
 */
using System.Collections.Generic;

namespace Melbelix
{
    class AnAllineamento : AnPoint 
    {
        private List<AnPoint> m_cListPoint;
        public List<AnPoint> Points
        {
            get { return m_cListPoint; }
            set { m_cListPoint = value; }
        }

        public AnAllineamento()
        {
            m_cListPoint = new List<AnPoint>();
        }
    }
}
