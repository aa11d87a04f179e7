/*
 * Extends the shared recognizer settings with two bounded integer limits and maps them to and from
 * named preset properties. The get-current and get-default methods call the base class first, so
 * the shared entries come before the two limits. SetPresetProperties reads the limits back under
 * the same keys and converts them from XML strings. Values coming from a preset go through the
 * same property setters, and so the same bounds checks, as values set directly.
 */
using System;
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Stitching
{
  #region class GeneralRecognizerData...

  public sealed class GeneralRecognizerData : RecognizerData
  {
    #region Constructor

    public GeneralRecognizerData()
    { }

    #endregion

    #region GetCurrentPresetProperties method

    protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
    {
      base.GetCurrentPresetProperties(ref properties);
      // Saves the live values under the keys SetPresetProperties reads, so saving and then
      // applying a preset restores the same limits.
      properties.Add(DefaultPresetFeaturesMatchingLimit, XmlConversions.ToXmlString(FeatureMatchingLimit));
      properties.Add(DefaultPresetImageMatchingLimit, XmlConversions.ToXmlString(ImageMatchingLimit));
    }

    #endregion

    #region GetDefaultPresetProperties method

    protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
    {
      base.GetDefaultPresetProperties(ref properties);
      // Uses the constants 4 and 6 rather than the instance's current values, so the default
      // preset is the same for every instance.
      properties.Add(DefaultPresetFeaturesMatchingLimit,
        XmlConversions.ToXmlString(DefaultFeatureMatchingLimit));
      properties.Add(DefaultPresetImageMatchingLimit,
        XmlConversions.ToXmlString(DefaultImageMatchingLimit));
    }

    #endregion

    #region SetPresetProperties method

    protected override void SetPresetProperties(PresetPropertyCollection properties)
    {
      // Restores the shared settings first, then the two limits added here.
      base.SetPresetProperties(properties);
      // The string is converted with XmlConversions.ToInt32 and passed through the property
      // setter, so a stored 11 meets the bounds check against 2..10 like a direct assignment
      // would.
      FeatureMatchingLimit = XmlConversions.ToInt32(properties.GetValue(DefaultPresetFeaturesMatchingLimit));
      ImageMatchingLimit = XmlConversions.ToInt32(properties.GetValue(DefaultPresetImageMatchingLimit));
    }

    #endregion
    
    #region Constants

    /// <summary>
    /// Valid ranges and defaults: feature limit 2 to 10 with default 4, image limit 2 to 12 with
    /// default 6.
    /// </summary>
    public const Int32 DefaultFeatureMatchingLimit = 4;
    public const Int32 DefaultImageMatchingLimit = 6;
    public const Int32 MaximumFeatureMatchingLimit = 10;
    public const Int32 MinimumImageMatchingLimit = 2;
    public const Int32 MinimumFeatureMatchingLimit = 2;
    public const Int32 MaximumImageMatchingLimit = 12;

    /// <summary>
    /// Preset keys must stay identical between the get methods and SetPresetProperties, or GetValue
    /// looks up a name that was never written.
    /// </summary>
    private const String DefaultPresetFeaturesMatchingLimit = "FeatureMatchingLimit";
    private const String DefaultPresetImageMatchingLimit = "ImageMatchingLimit";

    #endregion

    #region Fields

    private Int32 featureMatchingLimit,
                  imageMatchingLimit;

    #endregion

    #region Data properties

    public Int32 FeatureMatchingLimit
    {
      get { return featureMatchingLimit; }
      set
      {
        // Checks.CheckBounds runs before the field is assigned, using the minimum and maximum
        // constants above.
        Checks.CheckBounds(value, MinimumFeatureMatchingLimit, MaximumFeatureMatchingLimit, false);
        featureMatchingLimit = value;
      }
    }
    
    public Int32 ImageMatchingLimit
    {
      get { return imageMatchingLimit; }
      set
      {
        Checks.CheckBounds(value, MinimumImageMatchingLimit, MaximumImageMatchingLimit, false);
        imageMatchingLimit = value;
      }
    }
    
    #endregion

  }

  #endregion
}
