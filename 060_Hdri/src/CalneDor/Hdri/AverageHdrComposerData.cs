/*
 * Settings object that selects the plain average composer; it reports HdrComposerType.Average and
 * keeps no preset properties.
 */
using CalneDor.Core.Presets;

namespace CalneDor.Hdri
{
    public sealed class AverageHdrComposerData : HdrComposerData
    {
        public override HdrComposerType HdrComposerType
        {
            get
            {
                return HdrComposerType.Average;
            }
        }

        /// <summary>
        /// Empty overrides: nothing is written to or read from presets.
        /// </summary>
        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties) { }

        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties) { }

        protected override void SetPresetProperties(PresetPropertyCollection properties) { }
    }
}
