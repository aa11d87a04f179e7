// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>Base of the geometric (non-database) 3D entities.</summary>
    public partial class Entity3d : Autodesk.AutoCAD.Runtime.RXObject
    {
        public Entity3d() { }
        public virtual Entity3d Copy() => (Entity3d)MemberwiseClone();
        public virtual Entity3d GetTransformedCopy(Matrix3d m) => Copy().TransformBy(m);
        public virtual bool IsEqualTo(Entity3d other) => ReferenceEquals(this, other);
        public virtual bool IsOn(Point3d point) => IsOn(point, Tolerance.Global);
        public virtual bool IsOn(Point3d point, Tolerance tolerance) => false;
        /// <summary>Transforms this entity in place and returns it.</summary>
        public virtual Entity3d TransformBy(Matrix3d m) => this;
    }
}
