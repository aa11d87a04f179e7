namespace CalneDor.Stitching
{
    /// <summary>
    /// Interface describing a k-d node.
    /// </summary>
    public interface IKdTreeNode
    {
        /// <summary>Gets whether a node has not been divided.</summary>
        bool IsLeaf
        {
            // Read-only, so this interface cannot change a node's leaf state.
            get;
        }
    }
}
