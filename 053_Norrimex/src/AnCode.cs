/*
 * Holds a name, a value and a drawing path as three read/write string properties, with the path
 * starting at "Seleziona".
 */
using System.Windows;
using System.Windows.Controls;

namespace Norrimex
{
    // serve per collegare all'itemsource di un datagrid
    public class AnCode
    {
        string m_csName;
        string m_cValue;
        /// <summary>
        /// Only the parameterless constructor keeps this default; the three-argument constructor
        /// overwrites it with whatever is passed, null included.
        /// </summary>
        string m_cDwg = "Seleziona";

        public string Name
        {
            set { m_csName = value;  }
            get { return m_csName; }
        }
        public string Value
        {
            set { m_cValue = value; }
            get { return m_cValue; }
        }
        public string PathDwg
        {
            set { m_cDwg = value; }
            get { return m_cDwg; }
        }

        public AnCode()
        {
        }

        public AnCode(string csName, string cValue, string cDwg) 
        {
            m_csName = csName;
            m_cValue = cValue;
            m_cDwg = cDwg;
        }
    } // end class
} // end namesapce
