/*
 * Holds the settings for the kd-tree neighbour search and moves them to and from preset property
 * collections. Approximate chooses between the kd-tree's approximate and exact query in
 * KdTreeNearNeighborSearch.Search, and SearchLimit is passed only to the approximate query. Each
 * preset method calls the base first, so SeparateLevels is carried alongside these two values.
 */
namespace CalneDor.Stitching
{
    #region Using Directives

    using CalneDor.Core;
    using CalneDor.Core.Presets;

    #endregion

    /// <summary>
    /// Data for the kd-tree near neighbor search.
    /// </summary>
    public sealed class KdTreeNearNeighborSearchData : NearNeighborSearchData
    {
        public const bool DefaultApproximate = true;

        /// <summary>
        /// Written into the default preset properties; the SearchLimit setter refuses anything
        /// below MinimumSearchLimit.
        /// </summary>
        public const int DefaultSearchLimit = 200;
        public const int MinimumSearchLimit = 1;

        private const string c_xmlAttributeApproximate = @"Approximate";
        private const string c_xmlAttributeSearchLImit = @"SearchLimit";

        private bool m_approximate;
        private int m_searchLimit;

        public bool Approximate
        {
            get { return m_approximate; }
            set { m_approximate = value; }
        }

        /// <summary>
        /// Gets or sets the search limit (in number of leaves).
        /// </summary>
        public int SearchLimit
        {
            get { return m_searchLimit; }
            set
            {
                // Values below 1 are refused here. SetPresetProperties assigns through this
                // setter, so a loaded preset carrying 0 or a negative limit is refused as well.
                Checks.CheckBounds(value, MinimumSearchLimit, int.MaxValue, false);
                m_searchLimit = value;
            }
        }

        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            base.GetCurrentPresetProperties(ref properties);
            properties.Add(c_xmlAttributeApproximate, XmlConversions.ToXmlString(Approximate));
            properties.Add(c_xmlAttributeSearchLImit, XmlConversions.ToXmlString(SearchLimit));
        }

        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            base.GetDefaultPresetProperties(ref properties);
            properties.Add(c_xmlAttributeApproximate, XmlConversions.ToXmlString(DefaultApproximate));
            properties.Add(c_xmlAttributeSearchLImit, XmlConversions.ToXmlString(DefaultSearchLimit));
        }

        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            base.SetPresetProperties(properties);
            // Reads back the strings that GetCurrentPresetProperties wrote. Both methods use the
            // same attribute-name constants, so a stored value is found under the name it was
            // saved with.
            Approximate = XmlConversions.ToBoolean(properties.GetValue(c_xmlAttributeApproximate));
            SearchLimit = XmlConversions.ToInt32(properties.GetValue(c_xmlAttributeSearchLImit));
        }
    }
}
