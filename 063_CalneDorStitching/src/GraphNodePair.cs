using CalneDor.Core;
using System.Collections.Generic;

namespace CalneDor.Stitching
{
    /// <summary>
    /// Links two distinct graph nodes, identified by their indices, and holds the correspondence
    /// matches found between them.
    /// </summary>
    public sealed class GraphNodePair
    {
        private Dictionary<int, NearNeighbor[]> _correspondenceMatches = new Dictionary<int, NearNeighbor[]>();
        private readonly int _indexNodeSource;
        private readonly int _indexNodeTarget;

        #region Properties
        /// <summary>
        /// Gets the correspondence matches.
        /// </summary>
        /// <value>
        /// The correspondence matches.
        /// </value>
        public Dictionary<int, NearNeighbor[]> CorrespondenceMatches
        {
            get { return _correspondenceMatches; }
            // The setter swaps in the given dictionary object itself, so the caller and this pair
            // then share the same instance.
            set { _correspondenceMatches = value; }
        }

        /// <summary>
        /// Gets the index of the node source.
        /// </summary>
        /// <value>
        /// The index of the node source.
        /// </value>
        public int IndexNodeSource
        {
            get { return _indexNodeSource; }
        }

        /// <summary>
        /// Gets the index of the node target.
        /// </summary>
        /// <value>
        /// The index of the node target.
        /// </value>
        public int IndexNodeTarget
        {
            get { return _indexNodeTarget; }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphNodePair"/> class.
        /// </summary>
        /// <param name="indexNodeSource">The index node source.</param>
        /// <param name="indexNodeTarget">The index node target.</param>
        public GraphNodePair(int indexNodeSource, int indexNodeTarget)
        {
            // Both indices must be non-negative, and a node may not pair with itself.
            Checks.CheckTrue(indexNodeSource >= 0);
            Checks.CheckTrue(indexNodeTarget >= 0);
            Checks.CheckNotEqual(indexNodeSource, indexNodeTarget);

            _indexNodeSource = indexNodeSource;
            _indexNodeTarget = indexNodeTarget;
        }
    }
}
