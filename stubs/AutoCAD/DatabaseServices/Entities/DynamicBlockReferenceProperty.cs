// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class DynamicBlockReferenceProperty
    {
        public DynamicBlockReferenceProperty() { }
        public virtual string Description { get; set; }
        /// <summary>The values the property may take; the stand-in's properties have no value set, so none.</summary>
        public virtual object[] GetAllowedValues() { return new object[0]; }
        public virtual string PropertyName { get; set; }
        public virtual short PropertyTypeCode { get; set; }
        public virtual bool ReadOnly { get; set; }
        public virtual int UnitsType { get; set; }
        public virtual object Value { get; set; }
    }
}
