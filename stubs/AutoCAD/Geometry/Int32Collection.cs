// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A collection of int (face lists of a SubDMesh: count, then the vertex indices).</summary>
    public partial class Int32Collection : Runtime.StandInCollection<int>
    {
        public Int32Collection() { }
        public Int32Collection(int[] values) : base(values) { }
    }
}
