// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// A unit of work on a drawing. Objects opened through it are the live objects of the drawing;
    /// objects added while it runs stay on Commit and are taken out again on Abort (or Dispose without Commit).
    /// Changes to existing objects are not rolled back.
    /// </summary>
    public partial class Transaction : Runtime.RXObject
    {
        private readonly List<DBObject> created = new List<DBObject>();
        private bool ended;

        public Transaction() { }
        internal Transaction(TransactionManager manager) { TransactionManager = manager; }

        public TransactionManager TransactionManager { get; }
        internal void RecordNew(DBObject obj) => created.Add(obj);

        public virtual DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false, false);
        public virtual DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => GetObject(id, mode, openErased, false);

        public virtual DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            if (ended) throw new Runtime.Exception(Runtime.ErrorStatus.NotApplicable, "The transaction has ended.");
            if (id.IsNull) throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectId);
            return id.Database.OpenObject(id, mode, openErased, forceOpenOnLockedLayer);
        }

        /// <summary>Accepts an ObjectId given as object (e.g. from a list of untyped values).</summary>
        public virtual DBObject GetObject(object id, OpenMode mode) => GetObject((ObjectId)id, mode);

        /// <summary>Ties a new object to this transaction: add = false takes it out of the drawing again.</summary>
        public virtual void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (!add && obj.Database != null) obj.Database.RemoveObject(obj);
            else if (add && !created.Contains(obj)) created.Add(obj);
        }

        public virtual void Commit()
        {
            if (ended) return;
            ended = true;
            created.Clear();
            TransactionManager?.End(this);
        }

        public virtual void Abort()
        {
            if (ended) return;
            ended = true;
            for (int i = created.Count - 1; i >= 0; i--) created[i].Database?.RemoveObject(created[i]);
            created.Clear();
            TransactionManager?.End(this);
        }

        public override void Dispose()
        {
            if (!ended) Abort();
            base.Dispose();
        }
    }

    /// <summary>A transaction that opens and closes objects directly; here it behaves like Transaction.</summary>
    public partial class OpenCloseTransaction : Transaction
    {
        public OpenCloseTransaction() { }
        internal OpenCloseTransaction(TransactionManager manager) : base(manager) { }
    }
}
