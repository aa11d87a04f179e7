using System;
using Checks = CalneDor.Core.Checks;

using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Core;
using CalneDor.Core.Jobs;
using CalneDor.Core.Presets;

namespace CalneDor.Stitching
{
    /// <summary>
    /// Stores information about a <see cref="Feature"/> filtering process.
    /// </summary>
    public sealed class FeatureFilterInfo : PresetData
    {
        /// <summary>
        /// Not referenced in the shown code; the default preset hard-codes Adaptive separately, so
        /// changing this alone does not change what presets default to.
        /// </summary>
        private const FeatureFilterType DefaultType = FeatureFilterType.Adaptive;

        private const string TypeKey = "type";
        private const string CustomTypeKey = "customType";
        private const string DataKey = "FeatureFilterData";

        private FeatureFilterType type;
        private Type customType = null;
        private FeatureFilterData data = null;

        /// <summary>
        /// Specifies or returns <see cref="Feature"/> filter type.
        /// </summary>
        public FeatureFilterType Type
        {
            get { return type; }
            // Assigning a type discards any existing data: Default and Custom carry none, every
            // other type gets a fresh data object built for that type.
            set
            {
                type = value;
                data = (
                    (value == FeatureFilterType.Default) ||
                    (value == FeatureFilterType.Custom)) ? null : FeatureFilterData.FromType(type);
            }
        }

        /// <summary>
        /// Specifies or returns custom type for <see cref="Feature"/> filter.
        /// </summary>
        public Type CustomType
        {
            get { return customType; }
            set
            {
                Checks.CheckType(value, typeof(FeatureFilter), true);
                customType = value;
            }
        }

        /// <summary>
        /// Specifies or returns <see cref="FeatureFilterData"/> object.
        /// </summary>
        public FeatureFilterData Data
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureFilterInfo"/> class.
        /// </summary>
        public FeatureFilterInfo()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureFilterInfo"/> class.
        /// </summary>
        /// <param name="type"><see cref="FeatureFilterType"/> value.</param>
        public FeatureFilterInfo(FeatureFilterType type)
        {
            Type = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureFilterInfo"/> class.
        /// </summary>
        /// <param name="customType">Type which is derived from the abstract <see cref="FeatureFilter"/> class.</param>
        public FeatureFilterInfo(Type customType)
        {
            Type = FeatureFilterType.Custom;
            CustomType = customType;
        }

        /// <summary>
        /// Creates a <see cref="FeatureFilter"/> object.
        /// </summary>
        /// <param name="pictureProvider"><see cref="PictureProvider"/> object to use for loading required pictures.</param>
        /// <returns>Created <see cref="FeatureFilter"/> object.</returns>
        public FeatureFilter CreateFeatureFilter(PictureProvider pictureProvider)
        {
            Checks.CheckNotNull(pictureProvider);

            // Default yields no filter at all, so callers must handle a null result.
            switch (Type)
            {
                case FeatureFilterType.Default:
                    return null;
                case FeatureFilterType.Custom:
                    // A Custom type with no CustomType also yields null; the type must have a
                    // public parameterless constructor, since no picture provider is passed to it.
                    return (CustomType == null) ? null : (FeatureFilter)Activator.CreateInstance(CustomType);
                default:
                    return FeatureFilter.FromType(Type, pictureProvider);
            }
        }

        /// <summary>
        /// The data entry is always written here, whereas the current preset omits it for Default
        /// and Custom.
        /// </summary>
        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(TypeKey, FeatureFilterType.Adaptive.ToString());
            properties.Add(CustomTypeKey, string.Empty);
            properties.Add(DataKey, FeatureFilterData.FromType(FeatureFilterType.Adaptive).DefaultPreset);
        }

        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(TypeKey, Type.ToString());
            // Stored as an assembly-qualified name so it can be resolved again by Type.GetType
            // when the preset is loaded.
            properties.Add(CustomTypeKey, (CustomType == null) ? string.Empty : CustomType.AssemblyQualifiedName);

            // No data entry is written when there is no data to save, so a loader must tolerate
            // its absence.
            if ((Type == FeatureFilterType.Default) || (Type == FeatureFilterType.Custom) || (data == null))
            {
                return;
            }

            properties.Add(DataKey, Data.CurrentPreset);
        }

        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            // Setting Type first rebuilds data for that type, so the data preset below is applied
            // to a fresh object of the matching kind.
            Type = (FeatureFilterType)Enum.Parse(typeof(FeatureFilterType), properties.GetValue(TypeKey));

            string tn = properties.GetValue(CustomTypeKey);

            // Type.GetType returns null for a name it cannot resolve, which leaves CustomType null
            // and makes CreateFeatureFilter return null for Custom.
            CustomType = (string.IsNullOrEmpty(tn)) ? null : System.Type.GetType(tn);

            // Mirrors the save side: data is only restored for types that carry it.
            if ((Type == FeatureFilterType.Default) || (Type == FeatureFilterType.Custom) || (data == null))
            {
                return;
            }

            Data.SetPreset(properties.GetPreset(DataKey));
        }
    }
}
