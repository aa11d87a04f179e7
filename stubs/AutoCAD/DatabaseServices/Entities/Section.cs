// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Section : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public Section() { }
        public Section(Autodesk.AutoCAD.Geometry.Point3dCollection point3dCollection, Autodesk.AutoCAD.Geometry.Vector3d vector3d) { }
        public virtual void GenerateSectionGeometry(Autodesk.AutoCAD.DatabaseServices.Entity entity, out System.Array value, out System.Array value2, out System.Array value3, out System.Array value4, out System.Array value5) { value = default; value2 = default; value3 = default; value4 = default; value5 = default; }
        public virtual string Name { get; set; }
        public virtual void SetHeight(object value, double value1) { }
        /// <summary>The section's SectionSettings object, made in the drawing on first use.</summary>
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId Settings
        {
            get
            {
                if (settings.IsNull && Database != null) settings = Database.AddObject(new Autodesk.AutoCAD.DatabaseServices.SectionSettings(), ObjectId);
                return settings;
            }
        }
        private Autodesk.AutoCAD.DatabaseServices.ObjectId settings;
        public virtual object State { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d VerticalDirection { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d ViewingDirection { get; set; }
    }
}
