// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// The session identifier of a database object: its database and handle. OldIdPtr/OldId give the
    /// object's unmanaged pointer (see RXObject.UnmanagedObject), from which new ObjectId(IntPtr) finds it again.
    /// </summary>
    public partial struct ObjectId : IComparable<ObjectId>
    {
        private static readonly Dictionary<IntPtr, ObjectId> ByPointer = new Dictionary<IntPtr, ObjectId>();
        private readonly Database db;
        private readonly long handle;

        internal ObjectId(Database db, long handle) : this() { this.db = db; this.handle = handle; }

        /// <summary>The id of an object from its unmanaged pointer (OldIdPtr); Null when unknown.</summary>
        public ObjectId(IntPtr oldIdPtr) : this()
        {
            lock (ByPointer)
                if (ByPointer.TryGetValue(oldIdPtr, out ObjectId id)) this = id;
        }

        internal static void Register(IntPtr pointer, ObjectId id) { lock (ByPointer) ByPointer[pointer] = id; }

        public static ObjectId Null => default;
        public Database Database => db;
        public Handle Handle => new Handle(handle);
        public bool IsNull => db == null;
        internal DBObject Target => db?.Lookup(handle);
        public bool IsValid => Target != null;
        public bool IsErased => Target?.IsErased ?? false;
        public bool IsEffectivelyErased => IsErased;
        public bool IsResident => IsValid;
        public bool IsWellBehaved => IsValid;
        public Runtime.RXClass ObjectClass => Target == null ? null : Runtime.RXClass.GetClass(Target.GetType());
        public IntPtr OldIdPtr => Target?.UnmanagedObject ?? IntPtr.Zero;
        public long OldId => OldIdPtr.ToInt64();

        public bool IsDerivedFrom(Runtime.RXClass rxClass) => ObjectClass?.IsDerivedFrom(rxClass) ?? false;

        /// <summary>Opens the object in the top transaction of its database (or directly when there is none).</summary>
        public DBObject GetObject(OpenMode mode) => GetObject(mode, false, false);
        public DBObject GetObject(OpenMode mode, bool openErased) => GetObject(mode, openErased, false);
        public DBObject GetObject(OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            if (IsNull) throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectId);
            Transaction top = db.TransactionManager.TopTransaction;
            return top != null ? top.GetObject(this, mode, openErased, forceOpenOnLockedLayer) : Open(mode, openErased, forceOpenOnLockedLayer);
        }

        public DBObject Open(OpenMode mode) => Open(mode, false, false);
        public DBObject Open(OpenMode mode, bool openErased) => Open(mode, openErased, false);
        public DBObject Open(OpenMode mode, bool openErased, bool forceOpenOnLockedLayer) =>
            db == null ? throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectId) : db.OpenObject(this, mode, openErased, forceOpenOnLockedLayer);

        public int CompareTo(ObjectId other) => handle.CompareTo(other.handle);
        public override bool Equals(object obj) => obj is ObjectId o && o == this;
        public override int GetHashCode() => handle.GetHashCode();
        public override string ToString() => IsNull ? "(0)" : "(" + Handle + ")";
        public static bool operator ==(ObjectId a, ObjectId b) => a.db == b.db && a.handle == b.handle;
        public static bool operator !=(ObjectId a, ObjectId b) => !(a == b);
        public static bool operator <(ObjectId a, ObjectId b) => a.handle < b.handle;
        public static bool operator >(ObjectId a, ObjectId b) => a.handle > b.handle;
    }
}
