/*
 * Holds the stitching settings used by stitching job types and maps them to and from preset
 * property collections. Each algorithm choice (feature detector, global estimator, path finder) is
 * kept as a type plus a settings object, and setting the type replaces the settings with fresh
 * ones for that type. The current and default property methods write the same string-table keys.
 * SetPresetProperties assigns each type before it applies the matching data preset, so the preset
 * lands on the newly created settings object. Derived classes supply the default path finder.
 */
using System;
using Checks = CalneDor.Core.Checks;
using CalneDor.Base;
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Stitching
{
  public abstract class StitchingJobData : PresetData
  {
    private const SizeRoundingMode DefaultCanvasSizeRoundingMode = SizeRoundingMode.Round;
    private const FeatureDetectorType DefaultFeatureDetectorType = FeatureDetectorType.Harris;
    private const GlobalEstimatorType DefaultGlobalEstimatorType = GlobalEstimatorType.Bundle;

    private const string CanvasSizeRoundingModeKey = "CanvasSizeRoundingMode";
    private const string FeatureDetectorDataKey = "FeatureDetectorData";
    private const string FeatureDetectorTypeKey = "FeatureDetectorType";
    private const string GlobalEstimatorDataKey = "GlobalEstimatorData";
    private const string GlobalEstimatorTypeKey = "GlobalEstimatorType";
    private const string ImageCalibratorDataKey = "ImageCalibratorData";
    private const string PathFinderDataKey = "PathFinderData";
    private const string PathFinderTypeKey = "PathFinderType";
    private const string RendererDataKey = "RendererData";

    /// <summary>
    /// These objects are created once and never replaced, so their settings change only through
    /// SetPreset.
    /// </summary>
    private readonly ImageCalibratorData imageCalibratorData = new ImageCalibratorData();
    private readonly RendererData rendererData = new RendererData();

    private SizeRoundingMode canvasSizeRoundingMode;
    private Type customFeatureDetectorType;
    /// <summary>
    /// Starts as the settings for the default detector and is replaced whenever FeatureDetectorType
    /// is set.
    /// </summary>
    private FeatureDetectorData featureDetectorData = FeatureDetectorData.FromType(DefaultFeatureDetectorType);
    private FeatureDetectorType featureDetectorType;
    private GlobalEstimatorData globalEstimatorData = GlobalEstimatorData.FromType(DefaultGlobalEstimatorType);
    private GlobalEstimatorType globalEstimatorType = DefaultGlobalEstimatorType;
    private PathFinderData pathFinderData;
    private PathFinderType pathFinderType;

    #region Public interface

    public SizeRoundingMode CanvasSizeRoundingMode
    {
      get
      {
        return this.canvasSizeRoundingMode;
      }

      set
      {
        this.canvasSizeRoundingMode = value;
      }
    }

    public Type CustomFeatureDetectorType
    {
      get
      {
        return this.customFeatureDetectorType;
      }

      set
      {
        // The value is checked against FeatureDetector. CreateFeatureDetector later builds it
        // through a constructor taking (PictureProvider, MosaicGraphNode).
        Checks.CheckType(value, typeof(FeatureDetector), true);
        this.customFeatureDetectorType = value;
      }
    }

    public FeatureDetectorData FeatureDetectorData
    {
      get
      {
        return this.featureDetectorData;
      }

      set
      {
        // Null is rejected. Unlike the estimator and path finder settings, this object can also be
        // replaced directly, and CopyTo does so for custom detectors.
        Checks.CheckNotNull(value);
        this.featureDetectorData = value;
      }
    }

    public FeatureDetectorType FeatureDetectorType
    {
      get
      {
        return this.featureDetectorType;
      }

      set
      {
        // The FeatureDetectorType to be overwritten.
        this.featureDetectorType = value;

        // Custom gets a plain FeatureDetectorData, and any other value gets the factory settings
        // for that type, so earlier settings are discarded either way.
        this.featureDetectorData = value == FeatureDetectorType.Custom ? new FeatureDetectorData() : FeatureDetectorData.FromType(value);
      }
    }

    /// <summary>
    /// Has no setter, so the object is replaced only by setting GlobalEstimatorType.
    /// </summary>
    public GlobalEstimatorData GlobalEstimatorData
    {
      get
      {
        return this.globalEstimatorData;
      }
    }

    public GlobalEstimatorType GlobalEstimatorType
    {
      get
      {
        return this.globalEstimatorType;
      }

      set
      {
        this.globalEstimatorType = value;
        this.globalEstimatorData = GlobalEstimatorData.FromType(value);
      }
    }

    public ImageCalibratorData ImageCalibratorData
    {
      get
      {
        return this.imageCalibratorData;
      }
    }

    /// <summary>
    /// Has no setter, so the object is replaced only by setting PathFinderType.
    /// </summary>
    public PathFinderData PathFinderData
    {
      get
      {
        return this.pathFinderData;
      }
    }

    public PathFinderType PathFinderType
    {
      get { return this.pathFinderType; }

      set
      {
        this.pathFinderType = value;
        this.pathFinderData = PathFinderData.FromType(value);
      }
    }

    public RendererData RendererData
    {
      get
      {
        return this.rendererData;
      }
    }

    #endregion

    #region Protected interface

    /// <summary>
    /// DefaultPathFinderType is read from this base constructor, so a derived override runs before
    /// the derived constructor body and must not depend on fields that body sets.
    /// </summary>
    protected StitchingJobData()
    {
      this.pathFinderType = this.DefaultPathFinderType;
      this.pathFinderData = PathFinderData.FromType(this.DefaultPathFinderType);
    }

    /// <summary>
    /// Specifies the derived class's definition of the DefaultPathFinderType property.
    /// </summary>
    protected abstract PathFinderType DefaultPathFinderType { get; }

    #endregion

    public override void CopyTo(PresetData presetData)
    {
      Checks.CheckNotNull(presetData);

      // The cast requires presetData to be a StitchingJobData and throws InvalidCastException
      // otherwise.
      var copy = (StitchingJobData)presetData;
      copy.CustomFeatureDetectorType = this.CustomFeatureDetectorType;

      // Detector settings are cloned here only for custom detectors. The remaining values are left
      // to base.CopyTo.
      if (this.FeatureDetectorType == FeatureDetectorType.Custom && this.FeatureDetectorData != null)
      {
        copy.FeatureDetectorData = (FeatureDetectorData)this.FeatureDetectorData.Clone();
      }

      base.CopyTo(presetData);
    }

    public FeatureDetector CreateFeatureDetector(PictureProvider pictureProvider, MosaicGraphNode graphNode)
    {
      Checks.CheckNotNull(pictureProvider);
      Checks.CheckNotNull(graphNode);

      // For Custom, creates CustomFeatureDetectorType with (pictureProvider, graphNode), or
      // returns null when no custom type is set. Any other type goes through the factory for that
      // built-in detector.
      return this.FeatureDetectorType == FeatureDetectorType.Custom ?
        (this.CustomFeatureDetectorType != null ?
            (FeatureDetector)Activator.CreateInstance(this.CustomFeatureDetectorType, new object[] { pictureProvider, graphNode }) : null) :
        FeatureDetector.FromType(this.FeatureDetectorType, pictureProvider, graphNode);
    }

    protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
    {
      // Data entries store the settings object's CurrentPreset, and type entries store the enum
      // name.
      properties.Add(StringTable.GetString(17243), this.CanvasSizeRoundingMode.ToString());
      properties.Add(StringTable.GetString(17202), this.FeatureDetectorData.CurrentPreset);
      properties.Add(StringTable.GetString(17166), this.FeatureDetectorType.ToString());
      properties.Add(StringTable.GetString(17178), this.GlobalEstimatorData.CurrentPreset);
      properties.Add(StringTable.GetString(17142), this.GlobalEstimatorType.ToString());
      properties.Add(StringTable.GetString(17090), this.ImageCalibratorData.CurrentPreset);
      properties.Add(StringTable.GetString(17118), this.PathFinderData.CurrentPreset);
      properties.Add(StringTable.GetString(17057), this.PathFinderType.ToString());
      properties.Add(StringTable.GetString(17072), this.RendererData.CurrentPreset);
    }

    protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
    {
      // Defaults for the detector, estimator and path finder come from fresh factory instances,
      // independent of the current settings. The calibrator and renderer defaults come from their
      // own objects.
      properties.Add(StringTable.GetString(17243), DefaultCanvasSizeRoundingMode.ToString());
      properties.Add(StringTable.GetString(17202), FeatureDetectorData.FromType(DefaultFeatureDetectorType).DefaultPreset);
      properties.Add(StringTable.GetString(17166), DefaultFeatureDetectorType.ToString());
      properties.Add(StringTable.GetString(17178), GlobalEstimatorData.FromType(DefaultGlobalEstimatorType).DefaultPreset);
      properties.Add(StringTable.GetString(17142), DefaultGlobalEstimatorType.ToString());
      properties.Add(StringTable.GetString(17090), this.ImageCalibratorData.DefaultPreset);
      properties.Add(StringTable.GetString(17118), PathFinderData.FromType(this.DefaultPathFinderType).DefaultPreset);
      properties.Add(StringTable.GetString(17057), DefaultPathFinderType.ToString());
      properties.Add(StringTable.GetString(17072), this.RendererData.DefaultPreset);
    }

    protected override void SetPresetProperties(PresetPropertyCollection properties)
    {
      // Each type is set before its data preset is applied, because the type setter replaces the
      // data object. Reversing the order would discard the loaded preset.
      this.CanvasSizeRoundingMode = XmlConversions.ToEnum<SizeRoundingMode>(properties.GetValue(StringTable.GetString(17243)));
      this.FeatureDetectorType = XmlConversions.ToEnum<FeatureDetectorType>(properties.GetValue(StringTable.GetString(17166)));
      this.FeatureDetectorData.SetPreset(properties.GetPreset(StringTable.GetString(17202)));
      this.GlobalEstimatorType = XmlConversions.ToEnum<GlobalEstimatorType>(properties.GetValue(StringTable.GetString(17142)));
      this.GlobalEstimatorData.SetPreset(properties.GetPreset(StringTable.GetString(17178)));
      this.ImageCalibratorData.SetPreset(properties.GetPreset(StringTable.GetString(17090)));
      this.PathFinderType = XmlConversions.ToEnum<PathFinderType>(properties.GetValue(StringTable.GetString(17057)));
      this.PathFinderData.SetPreset(properties.GetPreset(StringTable.GetString(17118)));
      this.RendererData.SetPreset(properties.GetPreset(StringTable.GetString(17072)));
    }
  }
}
