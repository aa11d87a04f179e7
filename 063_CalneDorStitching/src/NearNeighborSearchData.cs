/*
 * Base class for the settings of each near neighbour search. FromType returns the data subclass
 * for a given search type. SeparateLevels decides whether NearNeighborSearch.Initialize groups
 * features by their Level or keeps them all under a single key. Subclasses call these base preset
 * methods before they add their own properties.
 */
namespace CalneDor.Stitching
{
    #region Using Directives

    using System;
    using CalneDor.Core;
    using CalneDor.Core.Presets;

    #endregion

    /// <summary>
    /// Base class for near neighbor search algorithm data.
    /// </summary>
    public abstract class NearNeighborSearchData : PresetData
    {
        /// <summary>
        /// Pairs with NearNeighborSearch.FromType. Each concrete search casts Data to its own data
        /// type, so a search built with the other type's data fails at that cast.
        /// </summary>
        public static NearNeighborSearchData FromType(
            NearNeighborSearchType type)
        {
            switch (type)
            {
                case NearNeighborSearchType.Linear:
                    return new LinearNearNeighborSearchData();
                case NearNeighborSearchType.KdTree:
                    return new KdTreeNearNeighborSearchData();
                default:
                    throw new ApplicationException(String.Format(
                        @"Unknown near neighbor search type '{0}'.", type));
            }
        }

        private const bool c_defaultSeparateLevels = false;

        private const string c_xmlAttributeSeparateLevels = @"SeparateLevels";

        private bool m_separateLevels;

        protected NearNeighborSearchData()
        {
        }

        /// <summary>
        /// Determines whether to separate the query into distinct near neigbor
        /// search operations across images levels.
        /// </summary>
        public bool SeparateLevels
        {
            get { return m_separateLevels; }
            // The search stores the object returned by Clone() in its constructor, not this
            // instance. With true, features on levels 0 and 2 are placed in two lists, and a query
            // on level 1 returns an empty array.
            set { m_separateLevels = value; }
        }

        protected override void GetCurrentPresetProperties(
            ref PresetPropertyCollection properties)
        {
            properties.Add(c_xmlAttributeSeparateLevels,
                XmlConversions.ToXmlString(SeparateLevels));
        }

        protected override void GetDefaultPresetProperties(
            ref PresetPropertyCollection properties)
        {
            properties.Add(
                c_xmlAttributeSeparateLevels,
                XmlConversions.ToXmlString(c_defaultSeparateLevels));
        }

        protected override void SetPresetProperties(
            PresetPropertyCollection properties)
        {
            SeparateLevels = XmlConversions.ToBoolean(
                properties.GetValue(c_xmlAttributeSeparateLevels));
        }
    }
}
