namespace CalneDor.Core.Presets
{
    /// <summary>Where a preset comes from.</summary>
    public enum PresetType
    {
        /// <summary>The current settings of a preset data object.</summary>
        Current,

        /// <summary>The default settings of a preset data object.</summary>
        Default,

        /// <summary>Any other preset, e.g. one put together by the user.</summary>
        Other
    }

    /// <summary>
    /// A set of named settings of a <see cref="PresetData"/> object.
    /// </summary>
    public sealed class Preset
    {
        public Preset(PresetType type)
            : this(type, new PresetPropertyCollection())
        {
        }

        internal Preset(PresetType type, PresetPropertyCollection properties)
        {
            Checks.CheckNotNull(properties);
            Type = type;
            Properties = properties;
        }

        public PresetType Type { get; private set; }

        public PresetPropertyCollection Properties { get; private set; }

        /// <summary>
        /// Adds this preset's properties to <paramref name="target"/>, except those whose name the
        /// target already has; so merging the defaults into a partial preset completes it.
        /// </summary>
        public void MergeTo(Preset target)
        {
            Checks.CheckNotNull(target);
            foreach (PresetProperty property in Properties)
            {
                if (!target.Properties.ContainsKey(property.Key))
                    target.Properties.Add(property);
            }
        }
    }

    /// <summary>Names used by preset data.</summary>
    public static class PresetDataConstants
    {
        /// <summary>The property name under which a nested current preset is stored.</summary>
        public const string CurrentPresetNodeName = "CurrentPreset";
    }
}
