// Stand-in for SharpKml.Engine.KmlFile: wraps a KML root element and saves it as a UTF-8 KML document.
using System.IO;
using System.Text;
using System.Xml;
using SharpKml.Dom;

namespace SharpKml.Engine
{
    public class KmlFile
    {
        private readonly Element m_cRoot;

        private KmlFile(Element root)
        {
            m_cRoot = root;
        }

        public Element Root
        {
            get { return m_cRoot; }
        }

        // duplicates: whether elements with the same id may repeat (ids are not used by this model)
        public static KmlFile Create(Element root, bool duplicates)
        {
            return new KmlFile(root);
        }

        public void Save(Stream stream)
        {
            var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true };
            using (XmlWriter w = XmlWriter.Create(stream, settings))
            {
                w.WriteStartDocument();
                m_cRoot.Write(w);
                w.WriteEndDocument();
            }
        }
    }
}
