namespace CalneDor.Stitching
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CalneDor.Core;

    #endregion

    /// <summary>
    /// Base class for nearest neighbor search algorithms.
    /// </summary>
    public abstract class NearNeighborSearch
    {
        /// <summary>
        /// Runs once per process before any search is created, so a missing stitching license stops
        /// every near neighbor search up front.
        /// </summary>
        static NearNeighborSearch()
        {
            Licensing.Checks.CheckLicense(Licensing.LicenseModuleTypes.Stitching);
        }

        /// <summary>
        /// Creates a new near neighbor search object.
        /// </summary>
        /// <param name="data">The search data.</param>
        /// <returns></returns>
        public static NearNeighborSearch FromType(
            NearNeighborSearchType type, NearNeighborSearchData data)
        {
            // Each search type needs its own data subclass; the subclass constructors cast the
            // data, so the type and the data must match.
            switch (type)
            {
                case NearNeighborSearchType.Linear:
                    return new LinearNearNeighborSearch(data);
                case NearNeighborSearchType.KdTree:
                    return new KdTreeNearNeighborSearch(data);
                default:
                    throw new ApplicationException(String.Format(
                        @"Unknown near neighbor search type '{0}'.", type));
            }
        }

        /// <summary>
        /// Returns the maximum distance that can occur in a one dimensional
        /// descriptor vector if 8 bit grayscale value images are used.
        /// </summary>
        public static double GetMaximumDistance(
            DistanceMetric metric, int descriptorLength)
        {
            // For SSD each element differs by at most 255, so the largest distance is sqrt(n *
            // 255^2); a 64 element descriptor gives 8 * 255 = 2040.
            switch (metric)
            {
                case DistanceMetric.SumSquaredDifferences:
                    return Math.Sqrt(descriptorLength * 255 * 255);
                case DistanceMetric.CrossCorrelation:
                    // Cross correlation distance is bounded by 2 per element, so a 64 element
                    // descriptor gives 128.
                    return descriptorLength * 2.0;
                default:
                    throw new ApplicationException(String.Format(
                        @"Unknown distance metric '{0}'.", metric));
            }
        }

        private const int c_levelDefault = 0;
        
        private NearNeighborSearchData m_data;
        private Dictionary<int, List<Feature>> m_features = 
            new Dictionary<int, List<Feature>>();

        
        /// <summary>
        /// Initializes the base search class.
        /// </summary>
        /// <param name="data">The search data.</param>
        protected NearNeighborSearch(NearNeighborSearchData data)
        {
            // The data is cloned so later changes to the caller's preset cannot change a search
            // already built.
            m_data = (NearNeighborSearchData)data.Clone();
        }

        public abstract NearNeighbor[] Search(
            Feature queryFeature, int queryClass, int neighborCount);

        /// <summary>
        /// Gets the search data.
        /// </summary>
        protected NearNeighborSearchData Data
        {
            get { return m_data; }
        }

        /// <summary>
        /// Gets the features dictionary.
        /// </summary>
        protected Dictionary<int, List<Feature>> Features
        {
            get { return m_features; }
        }

        /// <summary>
        /// Performs initialization operations.
        /// </summary>
        protected virtual void Initialize()
        {
        }

        /// <summary>
        /// Must be called before Search; it replaces any earlier feature set and then lets the
        /// subclass build its own structures.
        /// </summary>
        public void Initialize(IList<Feature> features)
        {
            // prepare according to specified data
            if (m_data.SeparateLevels)
            {
                // separate features according to their levels
                m_features = features
                    .GroupBy(a => a.Level)
                    .ToDictionary(a => a.Key, a => a.ToList());
            }
            else
            {
                // just put all features in a single dictionary entry
                m_features = new Dictionary<int, List<Feature>>
                {
                    { c_levelDefault, new List<Feature>(features) }
                };
            }

            // Runs after the dictionary is filled, because subclasses build their indexes from
            // Features.
            Initialize();
        }

        /// <summary>
        /// Finds the k nearest neigbors of a given feature. Returned
        /// neighbors are sorted by ascending distance order.
        /// </summary>
        /// <param name="queryFeature">The feature to query for near
        /// neighbors.</param>
        /// <param name="neighborCount">The number nearest neighbors
        /// to search for.</param>
        /// <returns>A set of near neigbors in ascending sort order.</returns>
        public NearNeighbor[] Search(
            Feature queryFeature, int neighborCount)
        {
            // With separate levels a query only meets features of its own level; otherwise every
            // feature sits under key 0.
            int key;

            if (m_data.SeparateLevels)
            {
                key = queryFeature.Level;
            }
            else
            {
                key = c_levelDefault;
            }

            // An empty feature list or a level with no features gives an empty result, not an
            // exception.
            if (!Features.ContainsKey(key))
            {   
                // ignore all queries on levels with no features
                return new NearNeighbor[0];
            }

            return Search(queryFeature, key, neighborCount);
        }
    }
}
