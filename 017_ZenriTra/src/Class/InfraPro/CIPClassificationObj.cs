/*
 * Pairs a name with a temperature through plain backing fields. The constructor sets 0 and an
 * empty string, so Name is not null unless a caller assigns null.
 */
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace ZenriTra.Class.InfraPro
{
    public class CIPClassificationObj
    {
        private double m_dTemperature;
        private string m_csName;

        public CIPClassificationObj()
        {
            Temperature = 0;
            Name = string.Empty;
        }
        public double Temperature
        {
            get { return m_dTemperature; }
            set { m_dTemperature = value; }
        }
        public string Name
        {
            get { return m_csName; }
            set { m_csName = value; }
        }
    }
}
