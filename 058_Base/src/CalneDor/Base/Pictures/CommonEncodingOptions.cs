/*
 * Extends the encoder options with a JPEG quality setting that is saved and loaded with the same
 * presets as the base settings. Each preset method calls the base first, so the inherited
 * properties are written or read before the jpegQuality entry. Reading a preset assigns through
 * the JpegQuality setter, so a stored value outside 1 to 100 meets the same bounds check as a
 * direct assignment.
 */
using CalneDor.Core;

namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Base encoder options.
    /// </summary>
    public class CommonEncodingOptions : EncodingOptions
    {
        public const int DefaultJpegQuality = 95;

        public const int MaximumJpegQuality = 100;

        public const int MinimumJpegQuality = 1;

        private const string PresetPropertyJpegQuality = "jpegQuality";

        private int mJpegQuality;

        /// <summary>
        /// Gets or sets compression quality for use with JPEG encoding.
        /// </summary>
        public int JpegQuality
        {
            get { return mJpegQuality; }
            set
            {
                // The value is checked against MinimumJpegQuality and MaximumJpegQuality before
                // the field is written.
                Checks.CheckBounds(value, MinimumJpegQuality, MaximumJpegQuality);
                mJpegQuality = value;
            }
        }

        public CommonEncodingOptions(EncodingOptions options = null) : base(options) {}


        protected override void GetCurrentPresetProperties(ref Core.Presets.PresetPropertyCollection properties)
        {
            base.GetCurrentPresetProperties(ref properties);

            properties.Add(PresetPropertyJpegQuality, XmlConversions.ToXmlString(JpegQuality));
        }

        protected override void GetDefaultPresetProperties(ref Core.Presets.PresetPropertyCollection properties)
        {
            base.GetDefaultPresetProperties(ref properties);

            // The default quality of 95 is written with the same XML conversion as the current
            // value, so both can be read back the same way.
            properties.Add(PresetPropertyJpegQuality, XmlConversions.ToXmlString(DefaultJpegQuality));
        }

        protected override void SetPresetProperties(Core.Presets.PresetPropertyCollection properties)
        {
            base.SetPresetProperties(properties);

            JpegQuality = XmlConversions.ToInt32(properties.GetValue(PresetPropertyJpegQuality));
        }
    }
}
