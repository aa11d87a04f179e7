using System.Xml.Linq;

namespace CalneDor.Core.Workflows
{
    /// <summary>
    /// A piece of data that workflow tasks exchange through a <see cref="Repository"/>, identified
    /// by its id and written to and read from XML.
    /// </summary>
    public abstract class DataObject
    {
        /// <summary>The XML namespace of data objects.</summary>
        public static readonly XNamespace XmlNamespace = "http://calnedor.net/v3.4";

        private static readonly XName ElementName = XmlNamespace + "DataObject";
        private static readonly XName AttributeId = XmlNamespace + "id";

        protected DataObject(string id)
        {
            Checks.CheckString(id);
            Id = id;
        }

        public string Id { get; private set; }

        /// <summary>Writes the object as a DataObject element carrying its id.</summary>
        public XElement ToXml()
        {
            var element = new XElement(ElementName, new XAttribute(AttributeId, Id));
            ToXmlInternal(element);
            return element;
        }

        /// <summary>Reads the object's content from an element written by <see cref="ToXml"/> for the same id.</summary>
        public void FromXml(XElement element)
        {
            Checks.CheckNotNull(element);
            Checks.CheckEqual(element.Name, ElementName);
            XAttribute id = element.Attribute(AttributeId);
            Checks.CheckNotNull(id);
            Checks.CheckEqual(id.Value, Id);
            FromXmlInternal(element);
        }

        protected abstract void ToXmlInternal(XElement element);

        protected abstract void FromXmlInternal(XElement element);
    }
}
