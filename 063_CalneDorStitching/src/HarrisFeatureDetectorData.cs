/*
 * Settings for the Harris detector: whether to assign orientation and interpolate extrema, which
 * pyramid levels to process, how many levels there may be and how small the pyramid may get, the
 * patch radius and the threshold. Each setter checks its own range. The three preset methods write
 * and read every value under a fixed key, with the levels stored as a group of child entries. The
 * key for MinimumPyramidSize is spelled MiniumPyramidSize in all three methods, so any change to
 * it has to be made in all of them.
 */
namespace CalneDor.Stitching
{
    using CalneDor.Core;
    using CalneDor.Core.Collections;
    using CalneDor.Core.Presets;
    using System.Linq;

    public sealed class HarrisFeatureDetectorData : FeatureDetectorData
    {
        private bool m_AssignOrientation;
        private bool m_InterpolateExtrema;
        private ReadOnlySet<int> m_LevelsToProcess;
        private int m_MaximumPyramidLevels;
        private int m_MinimumPyramidSize;
        private int m_PatchRadius;
        private float m_Threshold;
        public const bool DefaultAssignOrientation = true;
        public const bool DefaultInterpolateExtrema = true;
        /// <summary>
        /// Declared as double, while PatchRadius is an int. The default preset writes it as 4d, and
        /// SetPresetProperties reads it back with ToInt32.
        /// </summary>
        public const double DefaultPatchRadius = 4;
        public const int DefaultMaximumPyramidLevels = 4;
        public const int DefaultMinimumPyramidSize = 128;
        public const float DefaultThreshold = 10;
        private const string HarrisAssignOrientationKey = "AssignOrientation";
        private const string HarrisInterpolateExtremaKey = "InterpolateExtrema";
        private const string HarrisLevelKey = "Level";
        private const string HarrisLevelsToProcessKey = "LevelsToProcess";
        private const string HarrisMaximumPyramidLevelsKey = "MaximumPyramidLevels";
        private const string HarrisMinimumPyramidSizeKey = "MiniumPyramidSize";
        private const string HarrisPatchRadiusKey = "PatchRadius";
        private const string HarrisThresholdKey = "Threshold";
        public const int MaximumPatchRadius = 31;
        public const float MaximumThreshold = 1000000;
        public const int MinimumPatchRadius = 1;
        public const int MinimumMaximumPyramidLevels = 1;
        public const int MinimumMinimumPyramidSize = 32;
        public const float MinimumThreshold = 0.1f;

        public bool AssignOrientation
        {
            get
            {
                return this.m_AssignOrientation;
            }
            set
            {
                this.m_AssignOrientation = value;
            }
        }

        public bool InterpolateExtrema
        {
            get
            {
                return this.m_InterpolateExtrema;
            }
            set
            {
                this.m_InterpolateExtrema = value;
            }
        }

        public ReadOnlySet<int> LevelsToProcess
        {
            get
            {
                return this.m_LevelsToProcess;
            }
            set
            {
                // Every level must be 0 or above. An empty set passes, with no level listed.
                Checks.CheckTrue(value.All((int a) => a >= 0));
                this.m_LevelsToProcess = value;
            }
        }

        public int MaximumPyramidLevels
        {
            get
            {
                return this.m_MaximumPyramidLevels;
            }
            set
            {
                // Only a lower limit of 1, matching MinimumMaximumPyramidLevels. There is no upper
                // limit.
                Checks.CheckTrue(value >= 1);
                this.m_MaximumPyramidLevels = value;
            }
        }

        public int MinimumPyramidSize
        {
            get
            {
                return this.m_MinimumPyramidSize;
            }
            set
            {
                // Lower limit only, 32, matching MinimumMinimumPyramidSize.
                Checks.CheckTrue(value >= 32);
                this.m_MinimumPyramidSize = value;
            }
        }

        public int PatchRadius
        {
            get
            {
                return this.m_PatchRadius;
            }
            set
            {
                // 1 to 31, as in MinimumPatchRadius and MaximumPatchRadius.
                Checks.CheckBounds(value, 1, 31, false);
                this.m_PatchRadius = value;
            }
        }

        public float Threshold
        {
            get
            {
                return this.m_Threshold;
            }
            set
            {
                // 0.1 to 1000000, as in MinimumThreshold and MaximumThreshold.
                Checks.CheckSingle(value, 0.1f, 1000000, false);
                this.m_Threshold = value;
            }
        }

        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            base.GetDefaultPresetProperties(ref properties);
            properties.Add("AssignOrientation", XmlConversions.ToXmlString(true));
            properties.Add("InterpolateExtrema", XmlConversions.ToXmlString(true));
            // The default level list is an empty group.
            properties.Add(new GroupPresetProperty("LevelsToProcess"));
            properties.Add("PatchRadius", XmlConversions.ToXmlString(4d));
            properties.Add("MaximumPyramidLevels", XmlConversions.ToXmlString(4));
            // 0x80 is 128, the same as DefaultMinimumPyramidSize.
            properties.Add("MiniumPyramidSize", XmlConversions.ToXmlString(0x80));
            properties.Add("Threshold", XmlConversions.ToXmlString(10f));
        }

        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            base.GetCurrentPresetProperties(ref properties);
            properties.Add("AssignOrientation", XmlConversions.ToXmlString(this.AssignOrientation));
            properties.Add("InterpolateExtrema", XmlConversions.ToXmlString(this.InterpolateExtrema));
            // Each level becomes a child entry keyed Level inside the LevelsToProcess group.
            // SetPresetProperties reads the group back the same way.
            properties.Add("LevelsToProcess", new PresetPropertyCollection(from a in this.LevelsToProcess select new SimplePresetProperty("Level", XmlConversions.ToXmlString(a))));
            properties.Add("MaximumPyramidLevels", XmlConversions.ToXmlString(this.MaximumPyramidLevels));
            properties.Add("MiniumPyramidSize", XmlConversions.ToXmlString(this.MinimumPyramidSize));
            properties.Add("PatchRadius", XmlConversions.ToXmlString(this.PatchRadius));
            properties.Add("Threshold", XmlConversions.ToXmlString(this.Threshold));
        }

        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            // Checked before the base class reads from it.
            Checks.CheckNotNull(properties);
            base.SetPresetProperties(properties);
            // Each value goes through its property setter, so an out-of-range preset value meets
            // the same checks as direct assignment.
            this.AssignOrientation = XmlConversions.ToBoolean(properties.GetValue("AssignOrientation"));
            this.InterpolateExtrema = XmlConversions.ToBoolean(properties.GetValue("InterpolateExtrema"));
            // Every child of the group is cast to SimplePresetProperty, parsed as an int, and then
            // checked by the LevelsToProcess setter. A child of another kind throws
            // InvalidCastException.
            this.LevelsToProcess = new ReadOnlySet<int>(from PresetProperty a in properties.GetGroup("LevelsToProcess") select XmlConversions.ToInt32(((SimplePresetProperty)a).Value));
            this.MaximumPyramidLevels = XmlConversions.ToInt32(properties.GetValue("MaximumPyramidLevels"));
            this.MinimumPyramidSize = XmlConversions.ToInt32(properties.GetValue("MiniumPyramidSize"));
            this.PatchRadius = XmlConversions.ToInt32(properties.GetValue("PatchRadius"));
            this.Threshold = XmlConversions.ToSingle(properties.GetValue("Threshold"));
        }
    }
}
