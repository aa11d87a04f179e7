namespace CalneDor.Stitching
{
    /// <summary>
    /// Tree leaf holding one descriptor and its index in the dataset that was passed to
    /// KdTree.Create.
    /// </summary>
    public sealed class KdTreeLeaf : IKdTreeNode
    {
        private readonly float[] _data;
        private readonly int _index;

        /// <summary>
        /// Gets a value indicating whether this instance is leaf.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is leaf; otherwise, <c>false</c>.
        /// </value>
        public bool IsLeaf { get { return true; } }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public float[] Data { get { return _data; } }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public int Index { get { return _index; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="KdTreeLeaf" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="index">The index.</param>
        public KdTreeLeaf(float[] data, int index)
        {
            // The array is stored by reference, so later changes to it by the caller are seen by
            // the tree.
            this._data = data;
            this._index = index;
        }
    }
}
