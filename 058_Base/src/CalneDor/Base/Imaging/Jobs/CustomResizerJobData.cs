/*
 * Adds a resizing filter choice to the target-size settings of ResizerJobData and carries it
 * through presets. Each preset method calls the base first for the dimensions, then stores or
 * reads the filter as its enum name under one resource-string key.
 */
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Base.Imaging.Jobs
{
    public sealed class CustomResizerJobData : ResizerJobData
    {

        internal const ResizingFilterType DefaultResizingFilter = ResizingFilterType.Linear;

        private const string ResizingFilterTypeKey = "ResizingFilterType";

        /// <summary>
        /// No initializer, so until set or loaded this holds the enum's zero value; only the
        /// default preset writes Linear.
        /// </summary>
        private ResizingFilterType resizingFilterType;

        public ResizingFilterType ResizingFilterType
        {
            get
            {
                return resizingFilterType;
            }
            set
            {
                resizingFilterType = value;
            }
        }

        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            base.GetDefaultPresetProperties(ref properties);
            properties.Add(ResourceStrings.a(26472), ResizingFilterType.Linear.ToString());
        }

        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            base.GetCurrentPresetProperties(ref properties);
            properties.Add(ResourceStrings.a(26472), ResizingFilterType.ToString());
        }

        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            base.SetPresetProperties(properties);
            // Parses the stored enum name back; the key must match the one the two Get methods
            // write.
            ResizingFilterType = XmlConversions.ToEnum<ResizingFilterType>(properties.GetValue(ResourceStrings.a(26472)));
        }

        public CustomResizerJobData()
        {
        }

    }
}
