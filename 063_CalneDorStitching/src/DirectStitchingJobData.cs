namespace CalneDor.Stitching
{
    using CalneDor.Core;
    using CalneDor.Core.Presets;
    using DirectAlignment;

    /// <summary>
    /// A stitching data class that is used when the stitching method is <c>Direct</c>. 
    /// </summary>
    public sealed class DirectStitchingJobData : StitchingJobData
    {
        #region Constants and Fields

        /// <summary>The default way of matching the overlapping regions of two images.</summary>
        public const TemplateMatchingType DefaultDirectMatchingType = TemplateMatchingType.NormalizedCrossCorrelation;

        /// <summary>The default global estimator applied to the results of pairwise matching.</summary>
        public const GlobalEstimatorType DefaultPostGlobalEstimatorType = GlobalEstimatorType.Sequential;

        /// <summary>
        /// The recognizer data object is created once and never replaced, so presets only update
        /// its contents; unlike the matching and estimator data it has no type that selects it.
        /// </summary>
        private readonly PairwiseRecognizerData m_recognizerData = new PairwiseRecognizerData();

        /// <summary>
        /// This must stay paired with m_directMatchingType; both start from the same default so the
        /// data object always matches the selected type.
        /// </summary>
        private TemplateMatchingData m_directMatchingData = TemplateMatchingData.FromType(DefaultDirectMatchingType);
        private TemplateMatchingType m_directMatchingType = DefaultDirectMatchingType;

        private GlobalEstimatorData m_postGlobalEstimatorData = GlobalEstimatorData.FromType(DefaultPostGlobalEstimatorType);
        private GlobalEstimatorType m_postGlobalEstimatorType = DefaultPostGlobalEstimatorType;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the <see cref="TemplateMatchingData"/> object that determines how will the matching be
        /// performed if <see cref="DirectMatchingType"/> equals to <c>NormalizedCrossCorrelation</c>.
        /// </summary>
        /// 
        /// <seealso cref="DirectMatchingType"/>
        public TemplateMatchingData DirectMatchingData
        {
            get { return m_directMatchingData; }
        }

        /// <summary>
        /// Gets or sets a value indicating how to match the overlapping regions of two two images.
        /// </summary>
        /// 
        /// <seealso cref="DirectMatchingData"/>
        public TemplateMatchingType DirectMatchingType
        {
            get { return m_directMatchingType; }
            set
            {
                // Setting the type always replaces the data object with a fresh one for that type,
                // discarding any preset or tuning applied to the previous data object.
                m_directMatchingType = value;
                m_directMatchingData = TemplateMatchingData.FromType(value);
            }
        }

        /// <summary>
        /// Gets the <see cref="GlobalEstimatorData"/> object that determines the global estimator that will
        /// be applied to improve results of pairwise matching in case that 
        /// <see cref="DirectStitchingJobData.DirectMatchingType"/> is not set to <c>GlobalNormalizedCrossCorrelation</c>.
        /// </summary>
        /// 
        /// <seealso cref="PostGlobalEstimatorType"/>
        public GlobalEstimatorData PostGlobalEstimatorData
        {
            get { return m_postGlobalEstimatorData; }
        }

        /// <summary>
        /// Gets or sets a value indicating the global estimator applied to the results of pairwise matching
        /// in case that <see cref="DirectMatchingType"/> is set value other than
        /// <c>GlobalNormalizedCrossCorrelation</c>.
        /// </summary>
        /// 
        /// <seealso cref="PostGlobalEstimatorData"/>
        public GlobalEstimatorType PostGlobalEstimatorType
        {
            get { return m_postGlobalEstimatorType; }
            set
            {
                // Assigning the type rebuilds the estimator data object from scratch, even when
                // the value is unchanged, so earlier settings on the data object are lost.
                m_postGlobalEstimatorType = value;
                m_postGlobalEstimatorData = GlobalEstimatorData.FromType(value);
            }
        }

        /// <summary>
        /// Gets the <see cref="PairwiseRecognizerData"/> object that determines how will the spatial 
        /// relations between overlapping images be evaluated.
        /// </summary>
        public PairwiseRecognizerData RecognizerData
        {
            get { return m_recognizerData; }
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// Direct stitching uses a linear path through the images by default, whereas feature
        /// stitching uses a spanning tree.
        /// </summary>
        protected override PathFinderType DefaultPathFinderType
        {
            get { return PathFinderType.Linear; }
        }

        /// <exclude />
        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            base.GetCurrentPresetProperties(ref properties);

            // The data keys and type keys here must be the same ones SetPresetProperties reads, or
            // a saved preset will not restore.
            properties.Add(StringTable.GetString(17029), DirectMatchingData.CurrentPreset);
            properties.Add(StringTable.GetString(17040), DirectMatchingType.ToString());

            properties.Add(StringTable.GetString(17007), PostGlobalEstimatorData.CurrentPreset);
            properties.Add(StringTable.GetString(16967), PostGlobalEstimatorType.ToString());

            properties.Add(StringTable.GetString(16991), RecognizerData.CurrentPreset);
        }

        /// <exclude />
        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            base.GetDefaultPresetProperties(ref properties);

            properties.Add(StringTable.GetString(17029), TemplateMatchingData.FromType(DefaultDirectMatchingType).DefaultPreset);
            // Defaults are written from the constants, not from the current type, so the default
            // preset is fixed even after the type has changed.
            properties.Add(StringTable.GetString(17040), DefaultDirectMatchingType.ToString());

            properties.Add(StringTable.GetString(17007), GlobalEstimatorData.FromType(DefaultPostGlobalEstimatorType).DefaultPreset);
            properties.Add(StringTable.GetString(16967), DefaultPostGlobalEstimatorType.ToString());

            properties.Add(StringTable.GetString(16991), RecognizerData.DefaultPreset);
        }

        /// <exclude />
        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            base.SetPresetProperties(properties);

            // The type must be set before its data preset is applied, because setting the type
            // creates a new data object and would discard the restored settings.
            DirectMatchingType = XmlConversions.ToEnum<TemplateMatchingType>(properties.GetValue(StringTable.GetString(17040)));
            DirectMatchingData.SetPreset(properties.GetPreset(StringTable.GetString(17029)));

            PostGlobalEstimatorType = XmlConversions.ToEnum<GlobalEstimatorType>(properties.GetValue(StringTable.GetString(16967)));
            PostGlobalEstimatorData.SetPreset(properties.GetPreset(StringTable.GetString(17007)));

            RecognizerData.SetPreset(properties.GetPreset(StringTable.GetString(16991)));
        }

        #endregion
    }
}
