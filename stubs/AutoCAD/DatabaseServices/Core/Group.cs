// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Group : Autodesk.AutoCAD.DatabaseServices.DBObject, System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.DatabaseServices.ObjectId>
    {
        /// <summary>The member entities, in the order appended (a member appears once).</summary>
        private readonly System.Collections.Generic.List<Autodesk.AutoCAD.DatabaseServices.ObjectId> entities = new System.Collections.Generic.List<Autodesk.AutoCAD.DatabaseServices.ObjectId>();

        public Group() { Selectable = true; }
        public Group(string name, bool flag) { Description = name; Selectable = flag; }
        public System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.DatabaseServices.ObjectId> GetEnumerator() => entities.ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public virtual void Append(Autodesk.AutoCAD.DatabaseServices.ObjectId objectId) { if (!entities.Contains(objectId)) { entities.Add(objectId); NotifyModified(); } }
        public virtual void Append(Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection objectIdCollection) { foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in objectIdCollection) Append(id); }
        /// <summary>Takes the entity out of the group (the entity stays in the drawing).</summary>
        public virtual void Remove(Autodesk.AutoCAD.DatabaseServices.ObjectId objectId) { if (entities.Remove(objectId)) NotifyModified(); }
        public virtual void Clear() { entities.Clear(); NotifyModified(); }
        public virtual string Description { get; set; }
        public virtual void Explode() { }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId[] GetAllEntityIds() => entities.Where(id => !id.IsErased).ToArray();
        public virtual bool Has() { return default; }
        public virtual bool Has(Autodesk.AutoCAD.DatabaseServices.Entity entity) => entities.Contains(entity.ObjectId);
        public virtual void InsertAt() { }
        public virtual bool IsAnonymous { get; set; }
        public virtual string Name { get; set; }
        public virtual int NumEntities { get => GetAllEntityIds().Length; set { } }
        public virtual void Remove() { }
        public virtual bool Selectable { get; set; }
        public virtual void SetAnonymous() { }
        public virtual void SetColorIndex() { }
        public virtual void SetLayer() { }
        public virtual void SetVisibility(bool flag) { }
    }
}
