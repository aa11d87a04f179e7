/*
 * Holds a name paired with up to two untyped values, with ToString returning only the name.
 */
namespace Norrimex
{
    //Oggetto dati generico
    public class AnData
    {
        string m_csName;
        object m_cValue;
        object m_cValue2;

        public string Name
        {
            get { return m_csName; }
            set { m_csName = value; }
        }
        public object Value
        {
            get { return m_cValue; }
            set { m_cValue = value; }
        }
        public object Value2
        {
            get { return m_cValue2; }
            set { m_cValue2 = value; }
        }

        public AnData()
        {
        }

        public AnData(string csName, object cValue)
        {
            m_csName = csName;
            m_cValue = cValue;
        }

        public AnData(string csName, object cValue, object cValue2)
        {
            m_csName = csName;
            m_cValue = cValue;
            m_cValue2 = cValue2;
        }

        /// <summary>
        /// Returns the name alone, so text conversions show neither value; an instance built with
        /// the empty constructor gives null.
        /// </summary>
        public override string ToString()
        {
            return m_csName;
        }
    }
}
