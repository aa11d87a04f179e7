/*
 * Holds the one setting all filters share, FeatureCount, bounded 10 to 50000 with a default of
 * 500, and saves and restores it through preset properties under the key FeatureCount. FromType
 * maps a filter type to its settings class: Adaptive and Maximum use this class, while Area and
 * Mask use their own subclasses.
 */
namespace CalneDor.Stitching
{
    using CalneDor.Core;
    using CalneDor.Core.Presets;
    using System;

    public class FeatureFilterData : PresetData
    {
        /// <summary>
        /// Starts at 0. Only the setter applies the 10 to 50000 range.
        /// </summary>
        private ushort m_FeatureCount;
        public const ushort DefaultFeatureCount = 500;
        private const string FeatureFilterFeatureCountKey = "FeatureCount";
        public const ushort MaximumFeatureCount = 50000;
        public const ushort MinimumFeatureCount = 10;

        public ushort FeatureCount
        {
            get
            {
                return this.m_FeatureCount;
            }
            set
            {
                Checks.CheckBounds(value, (ushort) 10, (ushort) 50000, false);
                this.m_FeatureCount = value;
            }
        }

        /// <summary>
        /// Mirrors FeatureFilter.FromType, so a filter and settings made from the same type fit
        /// together, such as AreaFeatureFilter with the AreaFeatureFilterData it casts Data to.
        /// </summary>
        public static FeatureFilterData FromType(FeatureFilterType type)
        {
            switch (type)
            {
                case FeatureFilterType.Adaptive:
                    return new FeatureFilterData();

                case FeatureFilterType.Area:
                    return new AreaFeatureFilterData();

                case FeatureFilterType.Mask:
                    return new MaskFeatureFilterData();

                case FeatureFilterType.Maximum:
                    return new FeatureFilterData();
            }
            throw new ApplicationException(string.Format("Cannot create feature filter '{0}'.", type));
        }

        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add("FeatureCount", XmlConversions.ToXmlString((ushort) 500));
        }

        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add("FeatureCount", XmlConversions.ToXmlString(this.FeatureCount));
        }

        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            // The value read back goes through the setter's bounds check.
            this.FeatureCount = XmlConversions.ToUInt16(properties.GetValue("FeatureCount"));
        }
    }
}
