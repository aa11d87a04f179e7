namespace CalneDor.Stitching
{
    using CalneDor.Core;
    using CalneDor.Core.Presets;

    /// <summary>
    /// A stitching data class that is used when the stitching method is <c>Feature</c>. 
    /// </summary>
    public sealed class FeatureStitchingJobData : StitchingJobData
    {
        #region Constants and Fields

        /// <summary>The default way of evaluating the spatial relationship of overlapping images.</summary>
        public const RecognizerType DefaultRecognizerType = RecognizerType.General;

        private readonly ImageCalibratorData m_imageCalibratorData = new ImageCalibratorData();

        /// <summary>
        /// Kept in step with m_recognizerType; both start from DefaultRecognizerType.
        /// </summary>
        private RecognizerData m_recognizerData = RecognizerData.FromType(DefaultRecognizerType);
        private RecognizerType m_recognizerType = DefaultRecognizerType;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the <see cref="ImageCalibratorData"/> object that determines the the image processing performed
        /// on single source images.
        /// </summary>
        public ImageCalibratorData ImageCalibratorData
        {
            get { return m_imageCalibratorData; }
        }

        /// <summary>
        /// Gets the <see cref="RecognizerData"/> object that determines how will the spatial 
        /// relations between overlapping images be evaluated.
        /// </summary>
        /// 
        /// <seealso cref="RecognizerType"/>
        public RecognizerData RecognizerData
        {
            get { return m_recognizerData; }
        }

        /// <summary>
        /// Gets or sets a value indicating how to evaluate the spatial relationship of every two overlapping 
        /// images. 
        /// </summary>
        /// 
        /// <seealso cref="RecognizerData"/>
        public RecognizerType RecognizerType
        {
            get { return m_recognizerType; }
            set
            {
                // Setting the type always replaces the recognizer data with a fresh object for
                // that type.
                m_recognizerType = value;
                m_recognizerData = RecognizerData.FromType(value);
            }
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// Feature stitching links images through a spanning tree by default, whereas direct
        /// stitching uses a linear path.
        /// </summary>
        protected override PathFinderType DefaultPathFinderType
        {
            get { return PathFinderType.SpanningTree; }
        }

        /// <exclude />
        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            base.GetCurrentPresetProperties(ref properties);

            // These keys must match those read in SetPresetProperties for a saved preset to
            // restore.
            properties.Add(StringTable.GetString(17090), ImageCalibratorData.CurrentPreset);
            properties.Add(StringTable.GetString(16991), RecognizerData.CurrentPreset);
            properties.Add(StringTable.GetString(16942), RecognizerType.ToString());
        }

        /// <exclude />
        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            base.GetDefaultPresetProperties(ref properties);

            properties.Add(StringTable.GetString(17090), ImageCalibratorData.DefaultPreset);
            properties.Add(StringTable.GetString(16991), RecognizerData.DefaultPreset);
            properties.Add(StringTable.GetString(16942), DefaultRecognizerType.ToString());
        }

        /// <exclude />
        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            base.SetPresetProperties(properties);

            ImageCalibratorData.SetPreset(properties.GetPreset(StringTable.GetString(17090)));
            // The type is restored before its data preset, because setting the type replaces the
            // data object and would otherwise drop the restored settings.
            RecognizerType = XmlConversions.ToEnum<RecognizerType>(properties.GetValue(StringTable.GetString(16942)));
            RecognizerData.SetPreset(properties.GetPreset(StringTable.GetString(16991)));
        }

        #endregion
    }
}
