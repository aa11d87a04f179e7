namespace CalneDor.Stitching
{
    /// <summary>
    /// Specifies how all nodes of a <see cref="KdTreeNode"/> are organized.
    /// </summary>
    public enum GridOrientation
    {
        /// <summary>
        /// Default shares Horizontal's value, so an undivided node reads as Horizontal; check
        /// IsLeaf instead.
        /// </summary>
        Horizontal,
        Vertical,

        /// <summary>
        /// Node is undivided and therefore has no orientation.
        /// </summary>
        Default = Horizontal
    }
}
