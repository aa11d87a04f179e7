namespace IxriVo.Core
{
    /// <summary>
    /// A single node in the bounding volume hierarchy (BVH).
    /// Interior nodes have child pointers; leaf nodes store triangle indices.
    /// </summary>
    public sealed class BvhNode
    {
        /// <summary>
        /// The box enclosing every triangle below this node.
        /// </summary>
        public AABB Bounds;
        public BvhNode? Left;
        public BvhNode? Right;

        // Leaf-only data
        public int[]? TriangleIndices;
        /// <summary>
        /// The leaf's range of triangles, used together with or instead of TriangleIndices.
        /// </summary>
        public int TriangleStart;
        public int TriangleCount;

        /// <summary>
        /// A node with just one child is still treated as interior.
        /// </summary>
        public bool IsLeaf => Left == null && Right == null;
    }
}
