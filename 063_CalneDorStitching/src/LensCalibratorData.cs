/*
 * Holds the settings for a lens calibration step: nested Canny edge-detector job data, contour and
 * line limits, a lens distortion model and tolerance, a field-of-view estimate, an arc-span range,
 * and two parallel sets of RANSAC parameters suffixed Global and Local. It plugs into PresetData
 * through three overrides. GetCurrentPresetProperties and GetDefaultPresetProperties write each
 * setting as text, a nested preset or XML under a fixed string key. SetPresetProperties reads the
 * same keys back through the public setters, so a loaded preset meets the same checks as a direct
 * assignment. A key and its conversion must match on the write and read sides.
 */
namespace CalneDor.Stitching
{
    using CalneDor.Base;
    using Checks = CalneDor.Core.Checks;
    using CalneDor.Base.Imaging.Jobs;
    using CalneDor.Core;
    using CalneDor.Core.Presets;

    /// <summary>
    /// Sealed settings holder; the range checks live in the property setters, and the preset
    /// overrides convert between these properties and a PresetPropertyCollection.
    /// </summary>
    public sealed class LensCalibratorData : PresetData
    {
        /// <summary>
        /// GetDefaultPresetProperties writes literals equal to these Default constants rather than
        /// the constants themselves, so a changed value here must be changed there too for stored
        /// defaults to follow.
        /// </summary>
        public const bool DefaultEstimateFocalLength = true;
        public const bool DefaultGuidedEstimation = true;
        public const double DefaultLensDistortionTolerance = 0.1;
        public const LensDistortionType DefaultLensDistortionType = LensDistortionType.Radial1;
        public const int DefaultMaximumContourDistance = 5;
        public const int DefaultMaximumLineCount = 100;
        public const int DefaultMinimumContourLength = 10;
        public const double DefaultMinimumRadialDistance = 0.05;
        public const double DefaultRansacInliersGlobal = 0.3;
        public const double DefaultRansacInliersLocal = 0.25;
        public const double DefaultRansacPercentage = 0.75;
        public const double DefaultRansacProbabilityGlobal = 0.99;
        public const double DefaultRansacProbabilityLocal = 0.99;
        public const double DefaultRansacThresholdGlobal = 2.0;
        public const double DefaultRansacThresholdLocal = 4.0;
        public const int DefaultRansacTrialCountGlobal = 150;
        public const int DefaultRansacTrialCountLocal = 500;
        /// <summary>
        /// These two are static readonly rather than const because const only covers built-in
        /// types, enums and strings; both are assigned in the static constructor.
        /// </summary>
        public static readonly FloatingInterval DefaultArcSpanRange;
        public static readonly Fov DefaultFovEstimate;
        public const double MaximumArcSpan = 3.1415926535897931;
        public const double MaximumLensDistortionTolerance = 0.5;
        public const double MaximumMinimumRadialDistance = 0.9;
        public const double MaximumRansacPercentage = 0.99;
        /// <summary>
        /// 0x3e8 is 1000, so the trial-count setters accept 10 through 1000.
        /// </summary>
        public const int MaximumRansacTrialCount = 0x3e8;
        public const double MinimumArcSpan = 0.049087385212340517;
        public const double MinimumLensDistortionTolerance = 0.0;
        public const double MinimumMinimumRadialDistance = 0.001;
        public const double MinimumRansacPercentage = 0.01;
        public const double MinimumRansacThreshold = 0.1;
        public const int MinimumRansacTrialCount = 10;
        /// <summary>
        /// The key strings are the names each setting is stored under; renaming one changes the
        /// name existing stored presets are looked up by in SetPresetProperties.
        /// </summary>
        private const string ArcSpanRangeKey = "ArcSpanRange";
        private const string EdgeDetectorDataKey = "EdgeDetectorData";
        private const string EstimateFocalLengthKey = "EstimateFocalLength";
        private const string FovEstimateKey = "FovEstimate";
        private const string GuidedEstimationKey = "GuidedEstimation";
        private const string LensDistortionToleranceKey = "LensDistortionTolerance";
        private const string LensDistortionTypeKey = "LensDistortionType";
        private const string MaximumContourDistanceKey = "MaximumContourDistance";
        private const string MaximumLineCountKey = "MaximumLineCount";
        private const string MinimumContourLengthKey = "MinimumContourLength";
        private const string MinimumRadialDistanceKey = "MinimumRadialDistance";
        private const string RansacInliersGlobalKey = "RansacInliersGlobal";
        private const string RansacInliersLocalKey = "RansacInliersLocal";
        private const string RansacPercentageKey = "RansacPercentage";
        private const string RansacProbabilityGlobalKey = "RansacProbabilityGlobal";
        private const string RansacProbabilityLocalKey = "RansacProbabilityLocal";
        private const string RansacThresholdGlobalKey = "RansacThresholdGlobal";
        private const string RansacThresholdLocalKey = "RansacThresholdLocal";
        private const string RansacTrialCountGlobalKey = "RansacTrialCountGlobal";
        private const string RansacTrialCountLocalKey = "RansacTrialCountLocal";
        /// <summary>
        /// Only the setters and SetPresetProperties assign these fields, and this class's
        /// constructor leaves them at type defaults (0, false, default struct), which fall outside
        /// some setter ranges, such as the 10..1000 trial counts.
        /// </summary>
        private FloatingInterval arcSpanRange;
        /// <summary>
        /// Readonly, so one edge-detector instance lasts for the object's lifetime and presets are
        /// loaded into it rather than replacing it.
        /// </summary>
        private readonly CannyEdgeDetectorJobData edgeDetectorData;
        private bool estimateFocalLength;
        private Fov fovEstimate;
        private bool guidedEstimation;
        private double lensDistortionTolerance;
        private LensDistortionType lensDistortionType;
        private int maximumContourDistance;
        private int maximumLineCount;
        private int minimumContourLength;
        private double minimumRadialDistance;
        private double ransacInliersGlobal;
        private double ransacInliersLocal;
        private double ransacPercentage;
        private double ransacProbabilityGlobal;
        private double ransacProbabilityLocal;
        private double ransacThresholdGlobal;
        private double ransacThresholdLocal;
        private int ransacTrialCountGlobal;
        private int ransacTrialCountLocal;

        /// <summary>
        /// Runs at most once, before the first instance is made or a static field is read; reading
        /// a const such as DefaultRansacTrialCountLocal does not trigger it, because consts are
        /// inlined at compile time.
        /// </summary>
        static LensCalibratorData()
        {
            // The lower end equals MinimumArcSpan and the upper end lies below MaximumArcSpan, so
            // this default passes the ArcSpanRange setter's checks.
            DefaultArcSpanRange = new FloatingInterval(0.049087385212340517, 2.3561944901923448);
            DefaultFovEstimate = new Fov(FovType.Vertical, 1.5707963267948966);
            // Written in full because the file's using alias makes a bare Checks mean
            // CalneDor.Core.Checks, the class the setters use.
            CalneDor.Licensing.Checks.CheckLicense(60);
        }

        public LensCalibratorData()
        {
            // Only the nested edge-detector data is created here; every other setting depends on a
            // setter or a loaded preset.
            this.edgeDetectorData = new CannyEdgeDetectorJobData();
        }

        /// <summary>
        /// Each value is read through its public getter and turned into text with XmlConversions,
        /// while the three composite settings use their own forms: ArcSpanRange's ToXmlString,
        /// FovEstimate's ToXml, and the edge detector's whole CurrentPreset as a nested entry.
        /// </summary>
        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(ArcSpanRangeKey, this.ArcSpanRange.ToXmlString());
            properties.Add(EdgeDetectorDataKey, this.EdgeDetectorData.CurrentPreset);
            properties.Add(EstimateFocalLengthKey, XmlConversions.ToXmlString(this.EstimateFocalLength));
            properties.Add(FovEstimateKey, this.FovEstimate.ToXml());
            properties.Add(GuidedEstimationKey, XmlConversions.ToXmlString(this.GuidedEstimation));
            properties.Add(LensDistortionToleranceKey, XmlConversions.ToXmlString(this.LensDistortionTolerance));
            // The enum is stored by member name, so renaming a member changes the text that later
            // has to be parsed back in SetPresetProperties.
            properties.Add(LensDistortionTypeKey, this.LensDistortionType.ToString());
            properties.Add(MaximumContourDistanceKey, XmlConversions.ToXmlString(this.MaximumContourDistance));
            properties.Add(MaximumLineCountKey, XmlConversions.ToXmlString(this.MaximumLineCount));
            properties.Add(MinimumContourLengthKey, XmlConversions.ToXmlString(this.MinimumContourLength));
            properties.Add(MinimumRadialDistanceKey, XmlConversions.ToXmlString(this.MinimumRadialDistance));
            properties.Add(RansacInliersGlobalKey, XmlConversions.ToXmlString(this.RansacInliersGlobal));
            properties.Add(RansacInliersLocalKey, XmlConversions.ToXmlString(this.RansacInliersLocal));
            properties.Add(RansacPercentageKey, XmlConversions.ToXmlString(this.RansacPercentage));
            properties.Add(RansacProbabilityGlobalKey, XmlConversions.ToXmlString(this.RansacProbabilityGlobal));
            properties.Add(RansacProbabilityLocalKey, XmlConversions.ToXmlString(this.RansacProbabilityLocal));
            properties.Add(RansacThresholdGlobalKey, XmlConversions.ToXmlString(this.RansacThresholdGlobal));
            properties.Add(RansacThresholdLocalKey, XmlConversions.ToXmlString(this.RansacThresholdLocal));
            properties.Add(RansacTrialCountGlobalKey, XmlConversions.ToXmlString(this.RansacTrialCountGlobal));
            properties.Add(RansacTrialCountLocalKey, XmlConversions.ToXmlString(this.RansacTrialCountLocal));
        }

        /// <summary>
        /// Writes the same keys as GetCurrentPresetProperties but from fixed values, so a reset
        /// produces a full set that SetPresetProperties can read back. The edge detector
        /// contributes its own DefaultPreset instead of a value held here.
        /// </summary>
        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(ArcSpanRangeKey, DefaultArcSpanRange.ToXmlString());
            properties.Add(EdgeDetectorDataKey, this.EdgeDetectorData.DefaultPreset);
            properties.Add(EstimateFocalLengthKey, XmlConversions.ToXmlString(true));
            properties.Add(FovEstimateKey, DefaultFovEstimate.ToXml());
            properties.Add(GuidedEstimationKey, XmlConversions.ToXmlString(true));
            properties.Add(LensDistortionToleranceKey, XmlConversions.ToXmlString(0.1));
            properties.Add(LensDistortionTypeKey, LensDistortionType.Radial1.ToString());
            properties.Add(MaximumContourDistanceKey, XmlConversions.ToXmlString(5));
            properties.Add(MaximumLineCountKey, XmlConversions.ToXmlString(100));
            properties.Add(MinimumContourLengthKey, XmlConversions.ToXmlString(10));
            properties.Add(MinimumRadialDistanceKey, XmlConversions.ToXmlString(0.05));
            properties.Add(RansacInliersGlobalKey, XmlConversions.ToXmlString(0.3));
            properties.Add(RansacInliersLocalKey, XmlConversions.ToXmlString(0.25));
            properties.Add(RansacPercentageKey, XmlConversions.ToXmlString(0.75));
            properties.Add(RansacProbabilityGlobalKey, XmlConversions.ToXmlString(0.99));
            properties.Add(RansacProbabilityLocalKey, XmlConversions.ToXmlString(0.99));
            properties.Add(RansacThresholdGlobalKey, XmlConversions.ToXmlString(2.0));
            properties.Add(RansacThresholdLocalKey, XmlConversions.ToXmlString(4.0));
            properties.Add(RansacTrialCountGlobalKey, XmlConversions.ToXmlString(150));
            properties.Add(RansacTrialCountLocalKey, XmlConversions.ToXmlString(500));
        }

        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            // Values go through the property setters, not the fields, so each stored value is
            // checked as on direct assignment. For example, a stored RansacTrialCountGlobal of 5
            // reaches CheckBounds with limits 10 and 1000.
            FloatingInterval interval = FloatingInterval.FromXmlString(properties.GetValue(ArcSpanRangeKey));
            this.ArcSpanRange = interval;
            // The edge detector is loaded in place from its nested preset, matching the
            // CurrentPreset entry written on save.
            this.EdgeDetectorData.SetPreset(properties.GetPreset(EdgeDetectorDataKey));
            this.EstimateFocalLength = XmlConversions.ToBoolean(properties.GetValue(EstimateFocalLengthKey));
            // FovEstimate is read as an XML element, not a string, mirroring the ToXml call that
            // wrote it.
            this.FovEstimate = Fov.FromXml(properties.GetXmlElement(FovEstimateKey));
            this.GuidedEstimation = XmlConversions.ToBoolean(properties.GetValue(GuidedEstimationKey));
            this.LensDistortionTolerance = XmlConversions.ToDouble(properties.GetValue(LensDistortionToleranceKey));
            // Parses the member-name text that ToString wrote back into LensDistortionType.
            this.LensDistortionType = XmlConversions.ToEnum<LensDistortionType>(properties.GetValue(LensDistortionTypeKey));
            this.MaximumContourDistance = XmlConversions.ToInt32(properties.GetValue(MaximumContourDistanceKey));
            this.MaximumLineCount = XmlConversions.ToInt32(properties.GetValue(MaximumLineCountKey));
            this.MinimumContourLength = XmlConversions.ToInt32(properties.GetValue(MinimumContourLengthKey));
            this.MinimumRadialDistance = XmlConversions.ToDouble(properties.GetValue(MinimumRadialDistanceKey));
            this.RansacInliersGlobal = XmlConversions.ToDouble(properties.GetValue(RansacInliersGlobalKey));
            this.RansacInliersLocal = XmlConversions.ToDouble(properties.GetValue(RansacInliersLocalKey));
            this.RansacPercentage = XmlConversions.ToDouble(properties.GetValue(RansacPercentageKey));
            this.RansacProbabilityGlobal = XmlConversions.ToDouble(properties.GetValue(RansacProbabilityGlobalKey));
            this.RansacProbabilityLocal = XmlConversions.ToDouble(properties.GetValue(RansacProbabilityLocalKey));
            this.RansacThresholdGlobal = XmlConversions.ToDouble(properties.GetValue(RansacThresholdGlobalKey));
            this.RansacThresholdLocal = XmlConversions.ToDouble(properties.GetValue(RansacThresholdLocalKey));
            this.RansacTrialCountGlobal = XmlConversions.ToInt32(properties.GetValue(RansacTrialCountGlobalKey));
            this.RansacTrialCountLocal = XmlConversions.ToInt32(properties.GetValue(RansacTrialCountLocalKey));
        }

        public FloatingInterval ArcSpanRange
        {
            get
            {
                return this.arcSpanRange;
            }
            set
            {
                // The range must be non-empty and both ends must lie between the literal (equal to
                // MinimumArcSpan) and MaximumArcSpan; each end is checked on its own against those
                // limits.
                Checks.CheckFalse(value.IsEmpty);
                Checks.CheckDouble(value.Minimum, 0.049087385212340517, MaximumArcSpan);
                Checks.CheckDouble(value.Maximum, 0.049087385212340517, MaximumArcSpan);
                this.arcSpanRange = value;
            }
        }

        public CannyEdgeDetectorJobData EdgeDetectorData
        {
            get
            {
                // Read-only property returning the shared instance, so callers change
                // edge-detection settings by mutating it, and those changes appear in the next
                // CurrentPreset.
                return this.edgeDetectorData;
            }
        }

        public bool EstimateFocalLength
        {
            get
            {
                return this.estimateFocalLength;
            }
            set
            {
                this.estimateFocalLength = value;
            }
        }

        public Fov FovEstimate
        {
            get
            {
                return this.fovEstimate;
            }
            set
            {
                // An empty Fov goes to CheckFalse; apart from that there is no range check, so any
                // non-empty Fov is stored.
                Checks.CheckFalse(value.IsEmpty);
                this.fovEstimate = value;
            }
        }

        public bool GuidedEstimation
        {
            get
            {
                return this.guidedEstimation;
            }
            set
            {
                this.guidedEstimation = value;
            }
        }

        public double LensDistortionTolerance
        {
            get
            {
                return this.lensDistortionTolerance;
            }
            set
            {
                // Range 0.0 to 0.5, the same as MinimumLensDistortionTolerance and
                // MaximumLensDistortionTolerance; the default 0.1 lies inside.
                Checks.CheckDouble(value, 0.0, 0.5);
                this.lensDistortionTolerance = value;
            }
        }

        public LensDistortionType LensDistortionType
        {
            get
            {
                return this.lensDistortionType;
            }
            set
            {
                // No check here, so any LensDistortionType value is stored, including a cast
                // number that names no member.
                this.lensDistortionType = value;
            }
        }

        public int MaximumContourDistance
        {
            get
            {
                return this.maximumContourDistance;
            }
            set
            {
                // Needs a strictly positive value, so zero and negatives go to CheckTrue as false;
                // the default is 5.
                Checks.CheckTrue(value > 0);
                this.maximumContourDistance = value;
            }
        }

        public int MaximumLineCount
        {
            get
            {
                return this.maximumLineCount;
            }
            set
            {
                // Same positive-only rule as MaximumContourDistance; the default of 100 passes.
                Checks.CheckTrue(value > 0);
                this.maximumLineCount = value;
            }
        }

        public int MinimumContourLength
        {
            get
            {
                return this.minimumContourLength;
            }
            set
            {
                // Positive-only, like the other integer limits. No check relates it to
                // MaximumContourDistance, so each is validated alone.
                Checks.CheckTrue(value > 0);
                this.minimumContourLength = value;
            }
        }

        public double MinimumRadialDistance
        {
            get
            {
                return this.minimumRadialDistance;
            }
            set
            {
                // Range 0.001 to 0.9, matching MinimumMinimumRadialDistance and
                // MaximumMinimumRadialDistance; the default 0.05 is inside.
                Checks.CheckDouble(value, 0.001, 0.9);
                this.minimumRadialDistance = value;
            }
        }

        public double RansacInliersGlobal
        {
            get
            {
                return this.ransacInliersGlobal;
            }
            set
            {
                // Limited to 0.0 through 1.0 by literals with no named constant; the global
                // default is 0.3.
                Checks.CheckDouble(value, 0.0, 1.0);
                this.ransacInliersGlobal = value;
            }
        }

        public double RansacInliersLocal
        {
            get
            {
                return this.ransacInliersLocal;
            }
            set
            {
                // Same 0.0 to 1.0 limit as the global value; the default 0.25 is inside.
                Checks.CheckDouble(value, 0.0, 1.0);
                this.ransacInliersLocal = value;
            }
        }

        public double RansacPercentage
        {
            get
            {
                return this.ransacPercentage;
            }
            set
            {
                // Range 0.01 to 0.99 from MinimumRansacPercentage and MaximumRansacPercentage,
                // narrower than the 0.0 to 1.0 used for the inlier and probability settings.
                Checks.CheckDouble(value, 0.01, 0.99);
                this.ransacPercentage = value;
            }
        }

        public double RansacProbabilityGlobal
        {
            get
            {
                return this.ransacProbabilityGlobal;
            }
            set
            {
                // Checked against 0.0 to 1.0; the default 0.99 sits just below the top.
                Checks.CheckDouble(value, 0.0, 1.0);
                this.ransacProbabilityGlobal = value;
            }
        }

        public double RansacProbabilityLocal
        {
            get
            {
                return this.ransacProbabilityLocal;
            }
            set
            {
                // Same 0.0 to 1.0 check and 0.99 default as the global probability.
                Checks.CheckDouble(value, 0.0, 1.0);
                this.ransacProbabilityLocal = value;
            }
        }

        public double RansacThresholdGlobal
        {
            get
            {
                return this.ransacThresholdGlobal;
            }
            set
            {
                // Calls the single-argument CheckDouble first and then needs at least 0.1, the
                // value of MinimumRansacThreshold. There is no upper bound, so the default 2.0 and
                // any larger value pass.
                Checks.CheckDouble(value);
                Checks.CheckTrue(value >= 0.1);
                this.ransacThresholdGlobal = value;
            }
        }

        public double RansacThresholdLocal
        {
            get
            {
                return this.ransacThresholdLocal;
            }
            set
            {
                // Same rules as the global threshold; its default of 4.0 is twice the global one.
                Checks.CheckDouble(value);
                Checks.CheckTrue(value >= 0.1);
                this.ransacThresholdLocal = value;
            }
        }

        public int RansacTrialCountGlobal
        {
            get
            {
                return this.ransacTrialCountGlobal;
            }
            set
            {
                // The limits 10 and 1000 equal MinimumRansacTrialCount and
                // MaximumRansacTrialCount; the global default is 150.
                Checks.CheckBounds<int>(value, 10, 0x3e8);
                this.ransacTrialCountGlobal = value;
            }
        }

        public int RansacTrialCountLocal
        {
            get
            {
                return this.ransacTrialCountLocal;
            }
            set
            {
                // Same 10 to 1000 bounds as the global count; the local default is 500.
                Checks.CheckBounds<int>(value, 10, 0x3e8);
                this.ransacTrialCountLocal = value;
            }
        }
    }
}
