/*
 * Adds a grid size, AreaCount, to the feature count setting. It is kept between 1 and 100,
 * defaults to 4, and is carried through presets under the key AreaCount alongside the base
 * properties.
 */
namespace CalneDor.Stitching
{
    using CalneDor.Core;
    using CalneDor.Core.Presets;

    public sealed class AreaFeatureFilterData : FeatureFilterData
    {
        private ushort m_AreaCount = 4;
        public const ushort DefaultAreaCount = 4;
        private const string FeatureFilterAreaCountKey = "AreaCount";
        public const byte MaximumAreaCount = 100;
        public const byte MinimumAreaCount = 1;

        public ushort AreaCount
        {
            get
            {
                return this.m_AreaCount;
            }
            set
            {
                // Same range as MinimumAreaCount and MaximumAreaCount. A value read from a preset
                // also passes through here.
                Checks.CheckBounds(value, (ushort) 1, (ushort) 100, false);
                this.m_AreaCount = value;
            }
        }

        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            base.GetCurrentPresetProperties(ref properties);
            properties.Add("AreaCount", XmlConversions.ToXmlString(this.AreaCount));
        }

        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            // The default is added before the base properties, while the current value is added
            // after them.
            properties.Add("AreaCount", XmlConversions.ToXmlString((ushort) 4));
            base.GetDefaultPresetProperties(ref properties);
        }

        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            base.SetPresetProperties(properties);
            this.AreaCount = XmlConversions.ToUInt16(properties.GetValue("AreaCount"));
        }
    }
}
