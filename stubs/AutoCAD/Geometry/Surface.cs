// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>Base of the geometric surfaces.</summary>
    public partial class Surface : Entity3d
    {
        public Surface() { }
        public virtual bool IsNormalReversed { get; set; }
        public virtual PointOnSurface GetClosestPointTo(Point3d point) =>
            throw new System.NotSupportedException("Closest point is implemented for planes only in this stand-in.");
    }
}
