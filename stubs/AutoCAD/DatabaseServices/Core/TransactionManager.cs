// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>The stack of open transactions of one drawing.</summary>
    public partial class TransactionManager : Runtime.RXObject
    {
        private readonly List<Transaction> stack = new List<Transaction>();

        public TransactionManager() { }
        internal TransactionManager(Database db) { Database = db; }

        internal Database Database { get; }
        public int NumberOfActiveTransactions => stack.Count;
        public Transaction TopTransaction => stack.Count == 0 ? null : stack[stack.Count - 1];

        public Transaction StartTransaction()
        {
            var t = new Transaction(this);
            stack.Add(t);
            return t;
        }

        public OpenCloseTransaction StartOpenCloseTransaction()
        {
            var t = new OpenCloseTransaction(this);
            stack.Add(t);
            return t;
        }

        internal void End(Transaction t) => stack.Remove(t);

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (TopTransaction == null) throw new Runtime.Exception(Runtime.ErrorStatus.NotApplicable, "No transaction is active.");
            TopTransaction.AddNewlyCreatedDBObject(obj, add);
        }

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => GetObject(id, mode, openErased, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer) =>
            TopTransaction != null ? TopTransaction.GetObject(id, mode, openErased, forceOpenOnLockedLayer) : id.Open(mode, openErased, forceOpenOnLockedLayer);

        // The stand-in draws nothing: graphics requests have no effect.
        public void QueueForGraphicsFlush() { }
        public void FlushGraphics() { }
        public void EnableGraphicsFlush(bool doIt) { }
    }
}
