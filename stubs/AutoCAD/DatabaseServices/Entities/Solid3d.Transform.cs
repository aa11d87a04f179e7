// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Solid3d
    {
        /// <summary>
        /// Moves, rotates, mirrors or scales the solid (MIRROR_AXIS, the GLB export's centring): the points of its
        /// extents and its extrusion are moved, the volume is multiplied by the absolute determinant (1 for a move, a rotation or a mirror).
        /// </summary>
        internal override void ApplyTransform(Autodesk.AutoCAD.Geometry.Matrix3d transform)
        {
            if (volume.HasValue) volume = volume.Value * System.Math.Abs(transform.Determinant());
            if (hull != null) for (int i = 0; i < hull.Count; i++) hull[i] = hull[i].TransformBy(transform);
            prism?.Transform(transform);
            NotifyModified();
        }
    }
}
