using System.Xml.Linq;

namespace CalneDor.Core.Presets
{
    /// <summary>Kinds of preset property.</summary>
    public enum PresetPropertyType
    {
        /// <summary>A text value.</summary>
        Simple,

        /// <summary>A named list of properties.</summary>
        Group,

        /// <summary>A nested preset.</summary>
        Child,

        /// <summary>An XML element.</summary>
        Xml
    }

    /// <summary>A named entry of a preset.</summary>
    public abstract class PresetProperty
    {
        protected PresetProperty(string name)
        {
            Checks.CheckString(name);
            Key = name;
        }

        public string Key { get; private set; }

        public abstract PresetPropertyType Type { get; }
    }

    /// <summary>A text value.</summary>
    public sealed class SimplePresetProperty : PresetProperty
    {
        public SimplePresetProperty(string name, string value)
            : base(name)
        {
            Checks.CheckNotNull(value);
            Value = value;
        }

        public string Value { get; private set; }

        public override PresetPropertyType Type
        {
            get { return PresetPropertyType.Simple; }
        }
    }

    /// <summary>A named list of properties, e.g. the items of a list setting.</summary>
    public sealed class GroupPresetProperty : PresetProperty
    {
        public GroupPresetProperty(string name, PresetPropertyCollection properties = null)
            : base(name)
        {
            Properties = properties ?? new PresetPropertyCollection();
        }

        public PresetPropertyCollection Properties { get; private set; }

        public override PresetPropertyType Type
        {
            get { return PresetPropertyType.Group; }
        }
    }

    /// <summary>A nested preset, e.g. the settings of a part object.</summary>
    public sealed class ChildPresetProperty : PresetProperty
    {
        public ChildPresetProperty(string name, Preset preset)
            : base(name)
        {
            Checks.CheckNotNull(preset);
            Preset = preset;
        }

        public Preset Preset { get; private set; }

        public override PresetPropertyType Type
        {
            get { return PresetPropertyType.Child; }
        }
    }

    /// <summary>An XML element, for settings that write their own XML.</summary>
    public sealed class XmlPresetProperty : PresetProperty
    {
        public XmlPresetProperty(string name, XElement element)
            : base(name)
        {
            Checks.CheckNotNull(element);
            Element = element;
        }

        public XElement Element { get; private set; }

        public override PresetPropertyType Type
        {
            get { return PresetPropertyType.Xml; }
        }
    }
}
