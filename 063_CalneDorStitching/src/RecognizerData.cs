/*
 * Holds the recognizer settings shared by both recognizer kinds: two correspondence flags, a
 * correspondence filter, a local estimator and a near-neighbor search. It maps these to and from a
 * preset property collection. Scalar values and enum types are written as strings, while the three
 * nested data objects contribute their own sub-presets. Estimator and search data objects are
 * replaced whenever their type property changes, which fixes the order of steps in
 * SetPresetProperties. FromType creates the concrete subclass for a recognizer type.
 */
using System;
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Stitching
{
  #region class RecognizerData...

  public abstract class RecognizerData : PresetData
  {
    #region Constructor

    protected RecognizerData()
    { }

    #endregion

    #region GetCurrentPresetProperties method

    /// <summary>
    /// Enum types are stored by name through ToString, which is the form XmlConversions.ToEnum
    /// parses back in SetPresetProperties.
    /// </summary>
    protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
    {
      properties.Add(DefaultPresetCheckCorrespondences,
        XmlConversions.ToXmlString(CheckCorrespondences));
      properties.Add(DefaultPresetCorrespondenceFilterData,
        CorrespondenceFilterData.CurrentPreset);
      properties.Add(DefaultPresetFilterCorrespondences,
        XmlConversions.ToXmlString(FilterCorrespondences));
      properties.Add(DefaultPresetLocalEstimatorData,
        LocalEstimatorData.CurrentPreset);
      properties.Add(DefaultPresetLocalEstimatorType,
        LocalEstimatorType.ToString());
      properties.Add(DefaultPresetNearNeighborSearchData,
        NearNeighborSearchData.CurrentPreset);
      properties.Add(DefaultPresetNearNeighborSearchType,
        NearNeighborSearchType.ToString());
    }

    #endregion

    #region GetDefaultPresetProperties method

    /// <summary>
    /// The nested entries take the DefaultPreset of whatever data objects are current on this
    /// instance, while the two types are written as the literal Ransac and KdTree names.
    /// </summary>
    protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
    {
      properties.Add(DefaultPresetCheckCorrespondences,
        XmlConversions.ToXmlString(DefaultCheckCorrespondences));
      properties.Add(DefaultPresetCorrespondenceFilterData,
        CorrespondenceFilterData.DefaultPreset);
      properties.Add(DefaultPresetFilterCorrespondences,
        XmlConversions.ToXmlString(DefaultFilterCorrespondences));
      properties.Add(DefaultPresetLocalEstimatorData,
        LocalEstimatorData.DefaultPreset);
      properties.Add(DefaultPresetLocalEstimatorType,
        LocalEstimatorType.Ransac.ToString());
      properties.Add(DefaultPresetNearNeighborSearchData,
        NearNeighborSearchData.DefaultPreset);
      properties.Add(DefaultPresetNearNeighborSearchType,
        NearNeighborSearchType.KdTree.ToString());
    }

    #endregion

    #region SetPresetProperties method

    /// <summary>
    /// CheckCorrespondences and FilterCorrespondences are plain assignments, so their order does
    /// not matter. Each type must be applied before its data, as the later lines show.
    /// </summary>
    protected override void SetPresetProperties(PresetPropertyCollection properties)
    {
      CheckCorrespondences =  XmlConversions.ToBoolean(properties.GetValue(DefaultPresetCheckCorrespondences));
      // The filter data object is readonly and never replaced, so its sub-preset can be applied at
      // any point.
      CorrespondenceFilterData.SetPreset(properties.GetPreset(DefaultPresetCorrespondenceFilterData));
      FilterCorrespondences =  XmlConversions.ToBoolean(properties.GetValue(DefaultPresetFilterCorrespondences));
      // Setting the type first matters: the setter replaces localEstimatorData with a fresh
      // object. Applying the sub-preset before it would be lost on that fresh object.
      LocalEstimatorType =  XmlConversions.ToEnum<LocalEstimatorType>(properties.GetValue(DefaultPresetLocalEstimatorType));
      LocalEstimatorData.SetPreset(properties.GetPreset(DefaultPresetLocalEstimatorData));
      // Same ordering as the estimator: the type assignment rebuilds nnSearchData, and only then
      // is its sub-preset applied.
      NearNeighborSearchType =  XmlConversions.ToEnum<NearNeighborSearchType>(properties.GetValue(DefaultPresetNearNeighborSearchType));
      NearNeighborSearchData.SetPreset(properties.GetPreset(DefaultPresetNearNeighborSearchData));
    }

    #endregion

    #region FromType factory method

    /// <summary>
    /// Maps each recognizer type to a new settings object of the matching subclass. Any other value
    /// throws ApplicationException with the formatted UnknownRecognizerType message.
    /// </summary>
    public static RecognizerData FromType(RecognizerType type)
    {
      switch (type)
      {
        case RecognizerType.Pairwise:
          return new PairwiseRecognizerData();
        case RecognizerType.General:
          return new GeneralRecognizerData();
        default:
          throw new ApplicationException(String.Format(ExceptionMessages.UnknownRecognizerType, type));
      }
    }

    #endregion
    
    #region Constants

    public const Boolean DefaultCheckCorrespondences = true;
    public const Boolean DefaultFilterCorrespondences = true;
    public const LocalEstimatorType DefaultLocalEstimatorType = LocalEstimatorType.Ransac;
    public const NearNeighborSearchType DefaultNnSearchType = NearNeighborSearchType.KdTree;

    /// <summary>
    /// Key names shared by the get and set methods; each key has exactly one entry per preset.
    /// </summary>
    private const String DefaultPresetCheckCorrespondences = "CheckCorrespondences";
    private const String DefaultPresetCorrespondenceFilterData = "CorrespondenceFilterData";
    private const String DefaultPresetFilterCorrespondences = "FilterCorrespondences";
    private const String DefaultPresetLocalEstimatorData = "LocalEstimatorData";
    private const String DefaultPresetLocalEstimatorType = "LocalEstimatorType";
    private const String DefaultPresetNearNeighborSearchData = "NearNeighborSearchData";
    private const String DefaultPresetNearNeighborSearchType = "NearNeighborSearchType";

    #endregion

    #region Fields

    private Boolean checkCorrespondences,
                    filterCorrespondences;
    
    /// <summary>
    /// The initial estimator and search data objects are built for the default types, Ransac and
    /// KdTree.
    /// </summary>
    private LocalEstimatorData localEstimatorData =
      LocalEstimatorData.FromType(DefaultLocalEstimatorType);
    
    private LocalEstimatorType localEstimatorType;
    
    private NearNeighborSearchData nnSearchData =
      NearNeighborSearchData.FromType(DefaultNnSearchType);
    
    private NearNeighborSearchType nnSearchType;
    /// <summary>
    /// Readonly, so callers that hold this reference always see later SetPreset changes.
    /// </summary>
    private readonly CorrespondenceFilterData correspondenceFilterData = new CorrespondenceFilterData();

    #endregion

    #region Data properties

    public Boolean CheckCorrespondences
    {
      get { return checkCorrespondences; }
      set { checkCorrespondences = value; }
    }

    public CorrespondenceFilterData CorrespondenceFilterData
    {
      get { return correspondenceFilterData; }
    }
    
    public Boolean FilterCorrespondences
    {
      get { return filterCorrespondences; }
      set { filterCorrespondences = value; }
    }
    
    /// <summary>
    /// No setter; the object changes only when LocalEstimatorType is assigned.
    /// </summary>
    public LocalEstimatorData LocalEstimatorData
    {
      get { return localEstimatorData; }
    }
    
    public LocalEstimatorType LocalEstimatorType
    {
      get { return localEstimatorType; }
      set
      {
        localEstimatorType = value;
        // A new data object is built on every assignment, even for the same type. Earlier settings
        // are dropped, and references fetched before the assignment no longer belong to this
        // instance.
        localEstimatorData = LocalEstimatorData.FromType(value);
      }
    }

    public NearNeighborSearchData NearNeighborSearchData
    {
      get { return nnSearchData; }
    }

    public NearNeighborSearchType NearNeighborSearchType
    {
      get { return nnSearchType; }
      set
      {
        nnSearchType = value;
        // Same replacement rule as LocalEstimatorType: each assignment builds new search data from
        // the type.
        nnSearchData = NearNeighborSearchData.FromType(value);
      }
    }

    #endregion
  }

  #endregion
}
