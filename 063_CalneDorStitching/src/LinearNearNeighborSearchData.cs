/*
 * Carries the distance metric that LinearNearNeighborSearch switches on, and adds it to the base
 * class's SeparateLevels setting whenever preset properties are written or read.
 */
namespace CalneDor.Stitching
{
    #region Using Directives

    using CalneDor.Core;
    using CalneDor.Core.Presets;

    #endregion

    /// <summary>
    /// Data for the linear near neighbor search.
    /// </summary>
    public sealed class LinearNearNeighborSearchData : NearNeighborSearchData
    {
        public const DistanceMetric DefaultMetric = DistanceMetric.SumSquaredDifferences;

        private const string c_xmlAttributeMetric = "Metric";

        private DistanceMetric m_metric;

        public DistanceMetric Metric
        {
            get { return m_metric; }
            set { m_metric = value; }
        }

        protected override void GetCurrentPresetProperties(
            ref PresetPropertyCollection properties)
        {
            base.GetCurrentPresetProperties(ref properties);

            // Stored as the enum member name. SetPresetProperties parses it back with ToEnum, so
            // renaming a DistanceMetric member would stop presets already saved with the old name
            // from loading.
            properties.Add(c_xmlAttributeMetric, Metric.ToString());
        }

        protected override void GetDefaultPresetProperties(
            ref PresetPropertyCollection properties)
        {
            base.GetDefaultPresetProperties(ref properties);

            properties.Add(c_xmlAttributeMetric,
                DefaultMetric.ToString());
        }

        protected override void SetPresetProperties(
            PresetPropertyCollection properties)
        {
            base.SetPresetProperties(properties);

            Metric = XmlConversions.ToEnum<DistanceMetric>(
                properties.GetValue(c_xmlAttributeMetric));
        }
    }
}
