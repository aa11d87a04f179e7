/*
 * Adds a third untyped value to AnData. The two-argument constructor fills only the inherited Name
 * and Value, and leaves Value3 null.
 */
namespace Norrimex
{
    public class AnData2 : AnData
    {
        private object m_cValue3;

        public object Value3
        {
            get {return m_cValue3 ;}
            set {m_cValue3 = value;}
        }

        public AnData2()
		{
		
		}
		public AnData2(string csName, object cValue)
        {
            Name  = csName;
            Value = cValue;
        }
	}
}
