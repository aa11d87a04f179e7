// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class LoftProfile
    {
        public LoftProfile() { }
        public LoftProfile(Autodesk.AutoCAD.DatabaseServices.Entity entity) { Entity = entity; }
        /// <summary>The cross section the profile was made from.</summary>
        public virtual Autodesk.AutoCAD.DatabaseServices.Entity Entity { get; }
    }
}
