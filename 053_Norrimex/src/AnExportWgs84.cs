/*
 * Carries the export options chosen in the export dialog: separator, degree substitution text, GB
 * zone, UTM zone and the ordered column keys. The constructor stores each argument as given, with
 * no checks. Every property can still be read and written afterwards.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;

namespace Norrimex
{
    class AnExportWgs84
    {
        string m_csSeparator;
        string m_csSostGradi;
        int m_nFusoGB;
        int m_nFusoUTM;
        /// <summary>
        /// This is the list instance passed to the constructor, so later changes to that list show
        /// here too.
        /// </summary>
        List<string> m_cColumns;

        public string Separator { get { return m_csSeparator; } set { m_csSeparator = value; } }
        public string SostGradi { get { return m_csSostGradi; } set { m_csSostGradi = value; } }
        public int FusoGB { get { return m_nFusoGB; } set { m_nFusoGB = value; } }
        public int FusoUTM { get { return m_nFusoUTM; } set { m_nFusoUTM = value; } }
        public List<string> Columns { get { return m_cColumns; } set { m_cColumns = value; } }

        public AnExportWgs84(string csSeparator, string csSostGradi, int nFusoGB, int nFusoUTM, List<string> cColumns)
        {
            m_csSeparator = csSeparator;
            m_csSostGradi = csSostGradi;
            m_nFusoGB = nFusoGB;
            m_nFusoUTM = nFusoUTM;
            m_cColumns = cColumns;
        }
    }
}
