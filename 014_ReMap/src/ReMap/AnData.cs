/*
 * A mutable pair of a name and one or two untyped values. ToString returns only the name, so
 * anything that formats the object as text shows the name while Value and Value2 travel with it.
 * Value2 stays null under the two-argument constructor.
 */
namespace ReMap
{
    public class AnData
    {
        #region Metodi

        public AnData( string csName, object cValue )
        {
            m_csName = csName;
            m_cValue = cValue;
        }

        public AnData( string csName, object cValue, object cValue2 )
        {
            m_csName = csName;
            m_cValue = cValue;
            m_cValue2 = cValue2;
        }

        public override string ToString()
        {
            return m_csName;
        }

        #endregion

        #region Dati

        private string m_csName;

        public string Name
        {
            get { return m_csName; }
            set { m_csName = value; }
        }

        private object m_cValue;

        public object Value
        {
            get { return m_cValue; }
            set { m_cValue = value; }
        }
        private object m_cValue2;

        public object Value2
        {
            get { return m_cValue2; }
            set { m_cValue2 = value; }
        }

        #endregion
    }
}
