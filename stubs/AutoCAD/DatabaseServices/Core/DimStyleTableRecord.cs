// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class DimStyleTableRecord : Autodesk.AutoCAD.DatabaseServices.SymbolTableRecord
    {
        public DimStyleTableRecord() { }
        public virtual double Dimasz { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId Dimblk { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId Dimblk1 { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId Dimblk2 { get; set; }
        public virtual int Dimdec { get; set; }
        public virtual double Dimexe { get; set; }
        public virtual double Dimexo { get; set; }
        public virtual double Dimgap { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId Dimldrblk { get; set; }
        public virtual int Dimlunit { get; set; }
        public virtual int Dimtad { get; set; }
        public virtual double Dimtxt { get; set; }
    }
}
