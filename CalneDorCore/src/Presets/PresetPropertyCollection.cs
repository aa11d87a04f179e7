using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CalneDor.Core.Presets
{
    /// <summary>
    /// The properties of a preset, in the order they were added. A name may repeat (e.g. the
    /// items of a group); reading by name takes the first property of that name.
    /// </summary>
    public sealed class PresetPropertyCollection : IEnumerable<PresetProperty>
    {
        private readonly List<PresetProperty> properties = new List<PresetProperty>();

        public PresetPropertyCollection()
        {
        }

        public PresetPropertyCollection(IEnumerable<PresetProperty> properties)
        {
            AddRange(properties);
        }

        public PresetPropertyCollection(params PresetProperty[] properties)
        {
            AddRange(properties);
        }

        public int Count
        {
            get { return properties.Count; }
        }

        public void Add(PresetProperty property)
        {
            Checks.CheckNotNull(property);
            properties.Add(property);
        }

        public void AddRange(IEnumerable<PresetProperty> items)
        {
            Checks.CheckNotNull(items);
            foreach (PresetProperty property in items) Add(property);
        }

        /// <summary>Adds a text value.</summary>
        public void Add(string name, string value)
        {
            Add(new SimplePresetProperty(name, value));
        }

        /// <summary>Adds a nested preset.</summary>
        public void Add(string name, Preset preset)
        {
            Add(new ChildPresetProperty(name, preset));
        }

        /// <summary>Adds an XML element.</summary>
        public void Add(string name, XElement element)
        {
            Add(new XmlPresetProperty(name, element));
        }

        /// <summary>Adds a group holding the given properties.</summary>
        public void Add(string name, IEnumerable<PresetProperty> items)
        {
            Add(new GroupPresetProperty(name, new PresetPropertyCollection(items)));
        }

        public bool ContainsKey(string name)
        {
            return properties.Any(_ => _.Key == name);
        }

        /// <summary>The text value of the given name.</summary>
        public string GetValue(string name)
        {
            return Get<SimplePresetProperty>(name).Value;
        }

        /// <summary>The nested preset of the given name.</summary>
        public Preset GetPreset(string name)
        {
            return Get<ChildPresetProperty>(name).Preset;
        }

        /// <summary>The properties of the group of the given name.</summary>
        public PresetPropertyCollection GetGroup(string name)
        {
            return Get<GroupPresetProperty>(name).Properties;
        }

        /// <summary>The XML element of the given name.</summary>
        public XElement GetXmlElement(string name)
        {
            return Get<XmlPresetProperty>(name).Element;
        }

        /// <summary>All properties of the given kind and name, in order.</summary>
        public IEnumerable<PresetProperty> GetProperties(PresetPropertyType type, string name)
        {
            return properties.Where(_ => _.Type == type && _.Key == name).ToList();
        }

        public IEnumerator<PresetProperty> GetEnumerator()
        {
            return properties.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private T Get<T>(string name) where T : PresetProperty
        {
            Checks.CheckString(name);
            PresetProperty property = properties.FirstOrDefault(_ => _.Key == name);
            if (property == null)
                throw new KeyNotFoundException(string.Format("The preset has no property '{0}'.", name));
            var typed = property as T;
            if (typed == null)
                throw new PreconditionFailedException(string.Format("The preset property '{0}' is a {1} property.", name, property.Type));
            return typed;
        }
    }
}
