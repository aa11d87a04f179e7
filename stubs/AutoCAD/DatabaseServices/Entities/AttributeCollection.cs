// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>The attributes of a block reference: ids of the AttributeReferences it owns, in the order appended.</summary>
    public partial class AttributeCollection : System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.DatabaseServices.ObjectId>
    {
        private readonly List<ObjectId> ids = new List<ObjectId>();
        private readonly BlockReference owner;

        public AttributeCollection() { }
        internal AttributeCollection(BlockReference owner) { this.owner = owner; }

        internal void Remove(ObjectId id) => ids.Remove(id);

        public System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.DatabaseServices.ObjectId> GetEnumerator() => ids.Where(id => !id.IsErased).ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>Adds the attribute to the reference's drawing, owned by the reference; the reference must be in a drawing.</summary>
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId AppendAttribute(Autodesk.AutoCAD.DatabaseServices.AttributeReference attributeReference)
        {
            if (owner?.Database == null) throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectId, "The block reference is not in a drawing.");
            ObjectId id = owner.Database.AddObject(attributeReference, owner.ObjectId);
            ids.Add(id);
            attributeReference.OnAppended();
            return id;
        }

        public virtual int Count { get => ids.Count(id => !id.IsErased); set { } }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId this[int key] { get => ids.Where(id => !id.IsErased).ElementAt(key); set => ids[ids.IndexOf(this[key])] = value; }
    }
}
