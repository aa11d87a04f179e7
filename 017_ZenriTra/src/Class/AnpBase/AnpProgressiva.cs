/*
 * Mutable record of a name and two numbers, Progressiva and Quota; the name starts as an empty
 * string rather than null, and both numbers start at 0.
 */
using Autodesk.AutoCAD.Colors;

namespace ZenriTra.Class.AnpBase
{
    public class AnpProgressiva
    {
        private string m_csName = string.Empty;
        private double m_dProgressiva = 0;
        private double m_dQuota = 0;

        public string Name
        {
            get { return m_csName; }
            set { m_csName = value; }
        }
        public double Progressiva
        {
            get { return m_dProgressiva; }
            set { m_dProgressiva = value; }
        }
        public double Quota
        {
            get { return m_dQuota; }
            set { m_dQuota = value; }
        }
    }
}
