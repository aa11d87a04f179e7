/*
 * Holds the rendering settings as a preset: background color, blender, interpolation, mask maker,
 * rendering options and tiled rendering. Each setting starts at its Default constant. Blender and
 * mask maker each pair a type with a data object, and setting the type replaces the data with what
 * FromType returns, so settings made on the earlier data object are not kept. The three preset
 * methods write current values, list defaults and read values back under the same resource-string
 * keys, so a key added to one must be added to the other two. When reading, each type is applied
 * before its data preset.
 */
namespace CalneDor.Stitching
{
    using CalneDor.Base.Pictures;
    using CalneDor.Core;
    using CalneDor.Core.Presets;
    using CalneDor.Base.ColorManagement;
    using CalneDor.Base.Imaging.Interpolation;

    /// <summary>
    /// A class that specifies options for rendering the output.
    /// </summary>
    public sealed class RendererData : PresetData
    {
        #region Constants and Fields

        /// <summary>Background color.</summary>
        public static readonly Color DefaultBackgroundColor = new Color8(0, 0, 0, default(ColorSpace));

        /// <summary>The blender type.</summary>
        public const BlenderType DefaultBlenderType = BlenderType.Multiband;

        /// <summary>The interpolation type.</summary>
        public const InterpolationType DefaultInterpolationType = InterpolationType.Bilinear;

        /// <summary>The mask maker type.</summary>
        public const MaskMakerType DefaultMaskMakerType = MaskMakerType.SegmentCut;

        /// <summary>The rendering options.</summary>
        public const RenderingOptions DefaultRenderingOptions = RenderingOptions.Mosaic;

        // The default value specifiing will be rendering be performed in a tiled manner or not.
        /// <exclude/>
        public const bool DefaultTiledRendering = false;

        /// <summary>
        /// Readonly: its settings change only through SetPreset, never by swapping the object.
        /// </summary>
        private readonly TiledPictureProperties m_tiledPictureProperties = new TiledPictureProperties();

        private Color m_backgroundColor = DefaultBackgroundColor;

        /// <summary>
        /// Kept in step with m_blenderType. The BlenderType setter changes both together, and
        /// nothing else assigns them.
        /// </summary>
        private BlenderData m_blenderData = BlenderData.FromType(DefaultBlenderType);
        private BlenderType m_blenderType = DefaultBlenderType;

        private InterpolationType m_interpolationType = DefaultInterpolationType;

        /// <summary>
        /// Paired with m_maskMakerType in the same way as the blender fields, through the
        /// MaskMakerType setter.
        /// </summary>
        private MaskMakerData m_maskMakerData = MaskMakerData.FromType(DefaultMaskMakerType);
        private MaskMakerType m_maskMakerType = DefaultMaskMakerType;

        private RenderingOptions m_renderingOptions = DefaultRenderingOptions;

        // The value specifiing will be rendering be performed in a tiled manner or not.
        private bool m_tiledRendering = DefaultTiledRendering;

        #endregion

        #region Public Properties

        public Color BackgroundColor
        {
            get { return m_backgroundColor; }
            set { m_backgroundColor = value; }
        }

        /// <exclude />
        public BlenderData BlenderData
        {
            get { return m_blenderData; }
        }

        /// <exclude />
        public BlenderType BlenderType
        {
            get { return m_blenderType; }
            set
            {
                m_blenderType = value;
                // The stored data object is replaced by the one FromType returns for the new type.
                // References taken earlier from BlenderData point at the old object.
                m_blenderData = BlenderData.FromType(value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the extended rendering is set, not only the mosaic rendering.
        /// </summary>
        public bool ExtendedRendering
        {
            // True when any flag other than Mosaic is set. For example, Mosaic alone gives false,
            // while Mosaic with any other flag, or any other flag alone, gives true.
            get { return ((RenderingOptions & ~RenderingOptions.Mosaic) != RenderingOptions.None); }
        }

        /// <exclude />
        public InterpolationType InterpolationType
        {
            get { return m_interpolationType; }
            set { m_interpolationType = value; }
        }

        /// <exclude />
        public MaskMakerData MaskMakerData
        {
            get { return m_maskMakerData; }
        }

        /// <exclude />
        public MaskMakerType MaskMakerType
        {
            get { return m_maskMakerType; }
            set
            {
                m_maskMakerType = value;
                m_maskMakerData = MaskMakerData.FromType(value);
            }
        }

        /// <exclude />
        public RenderingOptions RenderingOptions
        {
            get { return m_renderingOptions; }
            set { m_renderingOptions = value; }
        }

        /// <exclude />
        public bool TiledRendering
        {
            get { return m_tiledRendering; }
            set { m_tiledRendering = value; }
        }

        /// <exclude />
        public TiledPictureProperties TiledRenderingPictureProperties
        {
            get { return m_tiledPictureProperties; }
        }

        #endregion

        #region Protected Methods

        /// <exclude />
        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(ResourceStrings.GetString(16945), BackgroundColor.ToXmlString());

            // A null data object leaves its preset entry out, while the type entry below is always
            // written.
            if (BlenderData != null)
                properties.Add(ResourceStrings.GetString(16897), BlenderData.CurrentPreset);

            properties.Add(ResourceStrings.GetString(16917), BlenderType.ToString());
            properties.Add(ResourceStrings.GetString(21049), InterpolationType.ToString());

            if (MaskMakerData != null)
                properties.Add(ResourceStrings.GetString(16921), MaskMakerData.CurrentPreset);

            properties.Add(ResourceStrings.GetString(32235), MaskMakerType.ToString());
            properties.Add(ResourceStrings.GetString(32253), RenderingOptions.ToString());

            // The flag is stored through the XML conversion helper so that SetPresetProperties can
            // parse it back with XmlConversions.ToBoolean.
            properties.Add(ResourceStrings.GetString(32202), XmlConversions.ToXmlString(TiledRendering));
            properties.Add(ResourceStrings.GetString(32221), TiledRenderingPictureProperties.CurrentPreset);
        }

        /// <exclude />
        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            // The default data presets come from the current blender and mask-maker objects, while
            // the type entries come from the Default constants.
            properties.Add(ResourceStrings.GetString(16945), DefaultBackgroundColor.ToXmlString());

            if (BlenderData != null)
                properties.Add(ResourceStrings.GetString(16897), BlenderData.DefaultPreset);

            properties.Add(ResourceStrings.GetString(16917), DefaultBlenderType.ToString());
            properties.Add(ResourceStrings.GetString(21049), DefaultInterpolationType.ToString());

            if (MaskMakerData != null)
                properties.Add(ResourceStrings.GetString(16921), MaskMakerData.DefaultPreset);

            properties.Add(ResourceStrings.GetString(32235), DefaultMaskMakerType.ToString());
            properties.Add(ResourceStrings.GetString(32253), DefaultRenderingOptions.ToString());

            properties.Add(ResourceStrings.GetString(32202), XmlConversions.ToXmlString(DefaultTiledRendering));
            properties.Add(ResourceStrings.GetString(32221), TiledRenderingPictureProperties.DefaultPreset);
        }

        /// <exclude />
        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            BackgroundColor = Color.FromXmlString(properties.GetValue(ResourceStrings.GetString(16945)));

            // The type is set before its data preset is loaded, because the setter replaces
            // BlenderData; loading the preset first would discard it.
            BlenderType = XmlConversions.ToEnum<BlenderType>(properties.GetValue(ResourceStrings.GetString(16917)));

            if (BlenderData != null)
                BlenderData.SetPreset(properties.GetPreset(ResourceStrings.GetString(16897)));

            InterpolationType = XmlConversions.ToEnum<InterpolationType>(properties.GetValue(ResourceStrings.GetString(21049)));

            // Same order as the blender: the type first, then the preset applied to the data
            // object the type setter just created.
            MaskMakerType = XmlConversions.ToEnum<MaskMakerType>(properties.GetValue(ResourceStrings.GetString(32235)));

            if (MaskMakerData != null)
                MaskMakerData.SetPreset(properties.GetPreset(ResourceStrings.GetString(16921)));

            RenderingOptions = XmlConversions.ToEnum<RenderingOptions>(properties.GetValue(ResourceStrings.GetString(32253)));

            // The flag and the tiled picture settings are read back together; the picture
            // properties object keeps its identity and only takes the loaded preset.
            TiledRendering = XmlConversions.ToBoolean(properties.GetValue(ResourceStrings.GetString(32202)));
            TiledRenderingPictureProperties.SetPreset(properties.GetPreset(ResourceStrings.GetString(32221)));
        }

        #endregion
    }
}
