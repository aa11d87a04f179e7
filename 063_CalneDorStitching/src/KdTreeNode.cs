namespace CalneDor.Stitching
{
    /// <summary>
    /// Inner tree node that splits its cell along one axis at Position. BoundMin and BoundMax are
    /// the cell's extent on that axis only, not the whole box.
    /// </summary>
    public sealed class KdTreeNode : IKdTreeNode
    {
        private readonly int _axis;
        /// <summary>
        /// Split value: the low child holds leaves at or below it, the high child those above,
        /// except that clamping at the data ends can move values equal to it to the high side.
        /// </summary>
        private readonly float _position;
        private readonly float _boundMin;
        /// <summary>
        /// Used by the searches to subtract the query's distance outside the cell before adding the
        /// distance to the split plane. These bounds may be float.MinValue or float.MaxValue at
        /// unbounded cells.
        /// </summary>
        private readonly float _boundMax;
        /// <summary>
        /// Both children are always non-null when built by KdTree.Create. Each is either another
        /// KdTreeNode or a KdTreeLeaf.
        /// </summary>
        private readonly IKdTreeNode _childLow;
        private readonly IKdTreeNode _childHigh;

        /// <summary>
        /// Gets a value indicating whether this instance is leaf.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is leaf; otherwise, <c>false</c>.
        /// </value>
        public bool IsLeaf { get { return false; } }

        /// <summary>
        /// Gets the axis.
        /// </summary>
        /// <value>
        /// The axis.
        /// </value>
        public int Axis { get { return _axis; } }

        /// <summary>
        /// Gets the position.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        public float Position { get { return _position; } }

        /// <summary>
        /// Gets the minimum bound.
        /// </summary>
        /// <value>
        /// The minimum bound.
        /// </value>
        public float BoundMin { get { return _boundMin; } }

        /// <summary>
        /// Gets the maximum bound.
        /// </summary>
        /// <value>
        /// The maximum bound.
        /// </value>
        public float BoundMax { get { return _boundMax; } }

        /// <summary>
        /// Gets the child low.
        /// </summary>
        /// <value>
        /// The child low.
        /// </value>
        public IKdTreeNode ChildLow { get { return _childLow; } }

        /// <summary>
        /// Gets the child high.
        /// </summary>
        /// <value>
        /// The child high.
        /// </value>
        public IKdTreeNode ChildHigh { get { return _childHigh; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="KdTreeNode" /> class.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <param name="position">The position.</param>
        /// <param name="boundMin">The bound minimum.</param>
        /// <param name="boundMax">The bound maximum.</param>
        /// <param name="childLow">The child low.</param>
        /// <param name="childHigh">The child high.</param>
        public KdTreeNode(int axis, float position, float boundMin, float boundMax, IKdTreeNode childLow, IKdTreeNode childHigh)
        {
            this._axis = axis;
            this._position = position;
            this._boundMin = boundMin;
            this._boundMax = boundMax;
            this._childLow = childLow;
            this._childHigh = childHigh;
        }
    }
}
