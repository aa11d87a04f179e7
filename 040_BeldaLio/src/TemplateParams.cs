using System.Collections;
using System.Data;

namespace BeldaLio
{
    /// <summary>
    /// One DOC entry of values.xml: the document (FilePath) that replaces every occurrence of the
    /// marker Value, with the fields, images and tables applied after it is inserted. Index "-1"
    /// removes the @NewTemplate$ placeholder.
    /// </summary>
    public class TemplateParams
    {
        private string m_csIndex;
        private string m_csValue;
        private string m_csFilePath;
        private Hashtable m_cParams;
        private Hashtable m_cImages;
        private DataSet m_cTables;

        public string Index { get { return m_csIndex; } }
        public string Value { get { return m_csValue; } }
        public string FilePath { get { return m_csFilePath; } }
        public Hashtable Params { get { return m_cParams; } }
        public Hashtable Images { get { return m_cImages; } }
        public DataSet Tables { get { return m_cTables; } }

        public TemplateParams(string csIndex, string csValue, string csFilePath, Hashtable cParams, Hashtable cImages, DataSet cTables)
        {
            m_csIndex = csIndex;
            m_csValue = csValue;
            m_csFilePath = csFilePath;
            m_cParams = cParams;
            m_cImages = cImages;
            m_cTables = cTables;
        }
    }
}
