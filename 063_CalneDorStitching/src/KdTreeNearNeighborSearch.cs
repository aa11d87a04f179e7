namespace CalneDor.Stitching
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Linq;

    #endregion

    /// <summary>
    /// A nearest neighbor search implemented using a kdtree.
    /// </summary>
    public sealed class KdTreeNearNeighborSearch : NearNeighborSearch
    {
        /// <summary>
        /// One tree per feature class, keyed the same way as Features.
        /// </summary>
        private Dictionary<int, KdTree> m_trees;


        public KdTreeNearNeighborSearch(NearNeighborSearchData data) : base(data)
        {
        }

        public override NearNeighbor[] Search(
            Feature queryFeature, int queryClass, int neighborCount)
        {
            // check how to search the kd-tree
            var kdTreeData = (KdTreeNearNeighborSearchData)Data;

            // Throws if Initialize has not been called, since m_trees is only set there.
            var tree = m_trees[queryClass];

            // query the kd-tree either in exact or approximate fashion
            KeyValuePair<double, KdTreeLeaf>[] nn;
            
            // Approximate search stops after SearchLimit leaves, trading exactness for speed.
            if (kdTreeData.Approximate)
            {
                nn = tree.NearestNeigborApproximate(
                    queryFeature.Descriptor, neighborCount, 
                    kdTreeData.SearchLimit);
            }
            else
            {
                nn = tree.NearestNeigborExact(
                    queryFeature.Descriptor, neighborCount);
            }

            // extract the query nearest neighbors into objects according to class
            var features = Features[queryClass];

            // Leaf indices follow the order of the descriptor list built in Initialize, so they
            // index the same class list.
            return nn.Select(a => new NearNeighbor(
                a.Key, features[a.Value.Index])).ToArray();
        }

        /// <summary>
        /// Creates the kd-tree structures for the feature sets.
        /// </summary>
        protected override void Initialize()
        {
            // Descriptors keep the order of each feature list so leaf indices map back to
            // features.
            m_trees = Features.ToDictionary(
                a => a.Key,
                a => KdTree.Create(
                    a.Value.Select(b => b.Descriptor).ToList()
                )
            );
        }
    }
}
