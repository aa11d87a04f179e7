// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>Base of the host's runtime-typed objects.</summary>
    public partial class RXObject : DisposableWrapper
    {
        public RXObject() { }

        /// <summary>A member-wise copy of the object.</summary>
        public virtual object Clone() => MemberwiseClone();
        public static RXClass GetClass(System.Type type) => RXClass.GetClass(type);
        public virtual RXClass GetRXClass() => RXClass.GetClass(GetType());
    }
}
