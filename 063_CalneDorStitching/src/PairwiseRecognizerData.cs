/*
 * Holds the settings for the pairwise recognizer: an optional list of explicit source/target
 * picture pairs and a search limit for automatic pairing. Both property setters check their values
 * on assignment. The three preset methods write the current or default values as preset properties
 * and read them back, and reading assigns through the setters.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Stitching
{
  /// <summary>
  /// Storage for <see cref="PairwiseRecognizer"/> job data.
  /// </summary>
  public sealed class PairwiseRecognizerData : RecognizerData
  {
    #region Public Constants

    /// <summary>
    /// With the default of 1, automatic pairing links each picture only with the next index, e.g. 3
    /// with 4.
    /// </summary>
    public const int DefaultSearchLimit = 1;
    public const int MinimumSearchLimit = 1;

    #endregion
    #region Private Constants

    private const string CustomPairsPresetName = "CustomPairs";
    private const string PairPresetName = "Pair";

    private const string SearchLimitPresetName = "SearchLimit";

    #endregion
    #region Private Fields

    private ReadOnlyCollection<Pair> _customPairs;
    private int _searchLimit;

    #endregion
    #region Public Non-Static Properties

    public ReadOnlyCollection<Pair> CustomPairs
    {
      get { return _customPairs; }
      set
      {
        Checks.CheckNotNull(value);

        if (value.Any())
        {
          // Each pair's indices, cast to ushort, are combined into one key; a repeated
          // source/target pair fails the check.
          var uniquePairs = new HashSet<uint>();
          foreach (var pair in value)
          {
            Checks.CheckTrue(uniquePairs.Add(Mosaic.CombineIndices((ushort)pair.IndexSource, (ushort)pair.IndexTarget)));
          }
        }

        _customPairs = value;
      }
    }

    /// <summary>
    /// Specifies how much pictures near to base will be used in recognition.
    /// </summary>
    public int SearchLimit
    {
      get { return _searchLimit; }
      set
      {
        // A limit below 1 would leave no following picture to pair with.
        Checks.CheckTrue(value >= MinimumSearchLimit);

        _searchLimit = value;
      }
    }

    #endregion
    #region Protected Non-Static Methods

    protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
    {
      base.GetCurrentPresetProperties(ref properties);

      // Each custom pair is written as one Pair XML element inside the CustomPairs group.
      properties.Add(CustomPairsPresetName, CustomPairs.Select(_ => new XmlPresetProperty(PairPresetName, _.ToXml())));
      properties.Add(SearchLimitPresetName, SearchLimit.ToString(CultureInfo.InvariantCulture));
    }

    protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
    {
      base.GetDefaultPresetProperties(ref properties);

      // An empty group means no custom pairs, so the recognizer falls back to pairing by index
      // order.
      properties.Add(new GroupPresetProperty(CustomPairsPresetName));
      properties.Add(SearchLimitPresetName, DefaultSearchLimit.ToString(CultureInfo.InvariantCulture));
    }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Checked")]
    protected override void SetPresetProperties(PresetPropertyCollection properties)
    {
      base.SetPresetProperties(properties);

      // Assigning through the properties applies the same duplicate and range checks to loaded
      // presets.
      CustomPairs = properties.GetGroup(CustomPairsPresetName).Select(_ => Pair.FromXml(((XmlPresetProperty)_).Element)).ToList().AsReadOnly();
      SearchLimit = properties.GetValue(SearchLimitPresetName).ToInt32();
    }

    #endregion
  }
}
