// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Group : Autodesk.AutoCAD.DatabaseServices.DBObject, System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.DatabaseServices.ObjectId>
    {
        public Group() { }
        public Group(string name, bool flag) { }
        public System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.DatabaseServices.ObjectId> GetEnumerator() => ((System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.DatabaseServices.ObjectId>)System.Array.Empty<Autodesk.AutoCAD.DatabaseServices.ObjectId>()).GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public virtual void Append(Autodesk.AutoCAD.DatabaseServices.ObjectId objectId) { }
        public virtual void Append(Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection objectIdCollection) { }
        public virtual void Clear() { }
        public virtual string Description { get; set; }
        public virtual void Explode() { }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId[] GetAllEntityIds() { return default; }
        public virtual bool Has() { return default; }
        public virtual void InsertAt() { }
        public virtual bool IsAnonymous { get; set; }
        public virtual string Name { get; set; }
        public virtual int NumEntities { get; set; }
        public virtual void Remove() { }
        public virtual bool Selectable { get; set; }
        public virtual void SetAnonymous() { }
        public virtual void SetColorIndex() { }
        public virtual void SetLayer() { }
        public virtual void SetVisibility(bool flag) { }
    }
}
