// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class AttributeDefinition : Autodesk.AutoCAD.DatabaseServices.DBText
    {
        public AttributeDefinition() { }
        public virtual bool Constant { get; set; }
        public virtual bool Invisible { get; set; }
        public virtual bool LockPositionInBlock() { return default; }
        public virtual bool Preset { get; set; }
        public virtual string Prompt { get; set; }
        public virtual string Tag { get; set; }
        public virtual bool Verifiable { get; set; }
    }
}
