// Stand-in for the AutoCAD API: members that part 014 calls, written from its callers.
namespace Autodesk.AutoCAD.BoundaryRepresentation
{
    /// <summary>A node of a face mesh (Mesh2d element): its position. The element enumerator yields Node2d.</summary>
    public partial class Node : System.IDisposable
    {
        public Node() { }
        public virtual Autodesk.AutoCAD.Geometry.Point3d Point { get; set; }
        public void Dispose() { }
        public static implicit operator Node(Node2d node) => node == null ? null : new Node { Point = node.Point };
    }
}
