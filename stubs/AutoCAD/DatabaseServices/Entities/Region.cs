// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Region : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public Region() { }
        public virtual double Area { get; set; }
        public virtual object AreaProperties { get; set; }
        public virtual void BooleanOperation(Autodesk.AutoCAD.DatabaseServices.BooleanOperationType booleanOperationType, Autodesk.AutoCAD.DatabaseServices.Region region) { }
        public static Autodesk.AutoCAD.DatabaseServices.DBObjectCollection CreateFromCurves(Autodesk.AutoCAD.DatabaseServices.DBObjectCollection dBObjectCollection) { return default; }
        public virtual bool IsNull { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d Normal { get; set; }
        public virtual double Perimeter { get; set; }
    }
}
