/*
 * Holds the target width and height for a resize job and writes them to or restores them from
 * preset properties; default presets set both to 100.
 */
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Base.Imaging.Jobs
{
    public abstract class ResizerJobData : PresetData
    {

        private const int DefaultTargetHeight = 100;

        private const int DefaultTargetWidth = 100;

        private const string TargetHeightKey = "TargetHeight";

        private const string TargetWidthKey = "TargetWidth";

        /// <summary>
        /// Both fields are 0 until assigned; only the setters, including through
        /// SetPresetProperties, change them.
        /// </summary>
        private int targetHeight;

        private int targetWidth;

        public int TargetHeight
        {
            get
            {
                return targetHeight;
            }
            set
            {
                // Guards value >= 1 with Checks.CheckTrue before storing.
                Checks.CheckTrue(value >= 1);
                targetHeight = value;
            }
        }

        public int TargetWidth
        {
            get
            {
                return targetWidth;
            }
            set
            {
                Checks.CheckTrue(value >= 1);
                targetWidth = value;
            }
        }

        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            // Key 26487 pairs with height and 26468 with width here and in the two methods below;
            // the pairing must stay the same for presets to round-trip.
            properties.Add(ResourceStrings.a(26487), XmlConversions.ToXmlString(100));
            properties.Add(ResourceStrings.a(26468), XmlConversions.ToXmlString(100));
        }

        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(ResourceStrings.a(26487), XmlConversions.ToXmlString(TargetHeight));
            properties.Add(ResourceStrings.a(26468), XmlConversions.ToXmlString(TargetWidth));
        }

        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            // Assigns through the properties, so loaded values pass the same >= 1 guard as direct
            // assignment.
            TargetHeight = XmlConversions.ToInt32(properties.GetValue(ResourceStrings.a(26487)));
            TargetWidth = XmlConversions.ToInt32(properties.GetValue(ResourceStrings.a(26468)));
        }

        protected ResizerJobData()
        {
        }

    }
}
