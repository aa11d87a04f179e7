/*
 * Holds a named pair of AnpPoint references, a from point and a to point, together with a checked
 * flag that starts true. The constructor stores the references as passed, so changes made later
 * through either point are also seen through the pair.
 */
namespace ZenriTra
{
    public class AnpPairPoints
    {
        bool m_bChecked = true;
        string m_csName;
        AnpPoint m_cPointFrom;
        AnpPoint m_cPointTo;

        public string Name
        {
            get { return m_csName; }
            set { m_csName = value; }
        }
        public AnpPoint PointFrom
        {
            get { return m_cPointFrom; }
            set { m_cPointFrom = value; }
        }
        public AnpPoint PointTo
        {
            get { return m_cPointTo; }
            set { m_cPointTo = value; }
        }
        public bool Checked
        {
            get { return m_bChecked; }
            set { m_bChecked = value; }
        }

        public AnpPairPoints(string csName, AnpPoint cPointFrom, AnpPoint cPointTo)
        {
            m_csName = csName;
            m_cPointFrom = cPointFrom;
            m_cPointTo = cPointTo;
        }
    }
}
