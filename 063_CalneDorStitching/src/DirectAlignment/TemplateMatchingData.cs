/*
 * Holds the settings for one template matching step (crop bounds, downsampling factor, image
 * format and a list of TemplateMatchingBounds) and moves them to and from preset properties
 * through the three PresetData overrides. The default properties give zero crop bounds, 1×1
 * downsampling, the gradient magnitude format and an empty matching bounds group.
 * SetPresetProperties reads every value back through the property setters, so their checks apply
 * to stored presets too. It rebuilds each stored bounds entry with
 * TemplateMatchingBounds.FromGroupProperty.
 */
using System;
using Checks = CalneDor.Core.Checks;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Base;
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Stitching.DirectAlignment
{
    public class TemplateMatchingData : PresetData
    {
        private readonly static IntegerSize DefaultDownsampling = new IntegerSize(1, 1);

        private const TemplateMatchingFormat DefaultFormat = TemplateMatchingFormat.GradientMagnitude;

        private const string XmlElementCropBounds = "CropBounds";

        private const string XmlElementDownsampling = "Downsampling";

        private const string XmlElementFormat = "Format";

        private const string XmlElementMatchingBounds = "MatchingBounds";

        private IntegerBounds _cropBounds;

        private IntegerSize _downsampling;

        private TemplateMatchingFormat _format;

        private List<TemplateMatchingBounds> _matchingBounds;

        public IntegerBounds CropBounds
        {
            get
            {
                return _cropBounds;
            }
            set
            {
                // Zero components are accepted, so the default IntegerBounds.Zero passes; only a
                // negative component throws.
                Checks.CheckTrue(value.IsNonNegative);

                _cropBounds = value;
            }
        }

        public IntegerSize Downsampling
        {
            get
            {
                return _downsampling;
            }
            set
            {
                // Each downsampling factor must be positive, so a zero factor in either direction
                // is rejected here.
                Checks.CheckTrue(value.IsPositive);

                _downsampling = value;
            }
        }

        public TemplateMatchingFormat Format
        {
            get
            {
                return _format;
            }
            set
            {
                _format = value;
            }
        }

        public List<TemplateMatchingBounds> MatchingBounds
        {
            get
            {
                return _matchingBounds;
            }
            set
            {
                // Null is rejected, but an empty list is allowed, and an empty list is what the
                // default preset produces.
                Checks.CheckNotNull(value);

                _matchingBounds = value;
            }
        }

        public static TemplateMatchingData FromType(TemplateMatchingType type)
        {
            TemplateMatchingData pData;

            // Both supported types get the same plain data instance, so the type only decides
            // whether a request is accepted; any other enum value throws.
            switch (type)
            {
                case TemplateMatchingType.NormalizedCrossCorrelation:
                case TemplateMatchingType.SumSquaredDifferences:
                    pData = new TemplateMatchingData();
                    break;

                default:
                    throw new ApplicationException(string.Format("Template matching type '{0}' is not supported. ", type));
            }

            return pData;
        }

        /// <inheritdoc />
        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(XmlElementCropBounds, CropBounds.ToXmlString());
            properties.Add(XmlElementDownsampling, Downsampling.ToXmlString());
            properties.Add(XmlElementFormat, Format.ToString());
            // Each entry becomes a group keyed by TemplateMatchingBounds.TypeKey inside the
            // MatchingBounds group, which is the layout SetPresetProperties filters on when it
            // reads the preset back.
            properties.Add(new GroupPresetProperty(XmlElementMatchingBounds, new PresetPropertyCollection(MatchingBounds.Select(delegate(TemplateMatchingBounds eMatchingBounds) { return eMatchingBounds.ToPresetProperty(); }))));
        }

        /// <inheritdoc />
        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(XmlElementCropBounds, IntegerBounds.Zero.ToXmlString());

            properties.Add(XmlElementDownsampling, DefaultDownsampling.ToXmlString());
            properties.Add(XmlElementFormat, DefaultFormat.ToString());
            // An empty group is written rather than none, so reading a default preset still finds
            // the group and yields an empty list.
            properties.Add(new GroupPresetProperty(XmlElementMatchingBounds));
        }

        /// <inheritdoc />
        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            // Values pass through the setters, so an invalid stored value throws, and properties
            // assigned before it keep their new values.
            CropBounds = IntegerBounds.FromXmlString(properties.GetValue(XmlElementCropBounds));

            Downsampling = IntegerSize.FromXmlString(properties.GetValue(XmlElementDownsampling));
            Format = XmlConversions.ToEnum<TemplateMatchingFormat>(properties.GetValue(XmlElementFormat));
            // Only group children keyed by TemplateMatchingBounds.TypeKey are read, and the
            // constructor checks inside FromGroupProperty can also throw.
            MatchingBounds = properties.GetGroup(TemplateMatchingData.XmlElementMatchingBounds).GetProperties(PresetPropertyType.Group, TemplateMatchingBounds.TypeKey).Cast<GroupPresetProperty>().Select(TemplateMatchingBounds.FromGroupProperty).ToList();
        }
    }
}
