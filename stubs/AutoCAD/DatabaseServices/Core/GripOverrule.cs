// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class GripOverrule : Autodesk.AutoCAD.Runtime.Overrule
    {
        public GripOverrule() { }
        public virtual void GetGripPoints(Autodesk.AutoCAD.DatabaseServices.Entity entity, object value, double value2, int index, Autodesk.AutoCAD.Geometry.Vector3d vector3d, object value5) { }
        public virtual void MoveGripPointsAt(Autodesk.AutoCAD.DatabaseServices.Entity entity, object value, Autodesk.AutoCAD.Geometry.Vector3d vector3d, object value3) { }
    }
}
