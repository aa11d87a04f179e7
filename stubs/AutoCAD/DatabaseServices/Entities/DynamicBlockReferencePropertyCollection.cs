// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>The dynamic properties of a block reference: its copies of the definition's parameters.</summary>
    public partial class DynamicBlockReferencePropertyCollection : System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.DatabaseServices.DynamicBlockReferenceProperty>
    {
        private readonly List<DynamicBlockReferenceProperty> properties = new List<DynamicBlockReferenceProperty>();

        public DynamicBlockReferencePropertyCollection() { }
        internal DynamicBlockReferencePropertyCollection(BlockReference owner, IEnumerable<DynamicBlockReferenceProperty> parameters) { properties.AddRange(parameters.Select(p => p.CopyFor(owner))); }

        public System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.DatabaseServices.DynamicBlockReferenceProperty> GetEnumerator() => properties.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public virtual int Count { get => properties.Count; set { } }
        public virtual Autodesk.AutoCAD.DatabaseServices.DynamicBlockReferenceProperty this[int key] { get => properties[key]; set => properties[key] = value; }
    }
}
