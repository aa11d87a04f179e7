// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Leader : Autodesk.AutoCAD.DatabaseServices.Curve
    {
        public Leader() { }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId Annotation { get; set; }
        public virtual void AppendVertex(Autodesk.AutoCAD.Geometry.Point3d point3d) { }
        public virtual double Dimasz { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId Dimldrblk { get; set; }
        public virtual void EvaluateLeader() { }
        public virtual bool HasArrowHead { get; set; }
    }
}
