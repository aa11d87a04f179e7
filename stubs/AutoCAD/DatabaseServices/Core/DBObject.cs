// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>Implemented by the objects that own other objects (tables, dictionaries, blocks).</summary>
    internal interface IObjectContainer
    {
        void RemoveMember(ObjectId id);
    }

    /// <summary>Base of every object kept in a drawing: id, owner, erase state, XData and extension dictionary.</summary>
    public partial class DBObject : GraphicsInterface.Drawable
    {
        private static long nextPointer = 0x10000;
        private ObjectId id;
        private IntPtr pointer;
        private OpenMode openMode = OpenMode.ForRead;
        private ResultBuffer xdata;

        public DBObject() { }

        internal long PresetHandle { get; set; }
        internal void SetId(ObjectId newId) { id = newId; }
        internal virtual void OnAddedToDatabase() { }
        internal void SetOpenMode(OpenMode mode) { if (mode == OpenMode.ForWrite || openMode != OpenMode.ForWrite) openMode = mode; }

        public ObjectId ObjectId => id;
        public ObjectId Id => id;
        public Handle Handle => id.Handle;
        public Database Database => id.Database;
        public ObjectId OwnerId { get; set; }
        public bool IsErased { get; private set; }
        public bool IsNewObject => id.IsNull;
        public bool IsReadEnabled => true;
        public bool IsWriteEnabled => openMode == OpenMode.ForWrite || id.IsNull;
        public bool IsModified { get; private set; }
        public bool IsUndoing => false;
        public bool IsAProxy => false;
        public bool HasFields => false;
        public AnnotativeStates Annotative { get; set; }

        /// <summary>A pointer unique to the object, standing for its native object (see ObjectId.OldIdPtr).</summary>
        public override IntPtr UnmanagedObject
        {
            get
            {
                if (pointer == IntPtr.Zero) pointer = new IntPtr(System.Threading.Interlocked.Increment(ref nextPointer) * 16);
                ObjectId.Register(pointer, id);
                return pointer;
            }
            set { pointer = value; }
        }

        /// <summary>The COM object of this database object, made on first use.</summary>
        public virtual object AcadObject { get => acadObject ?? (acadObject = Autodesk.AutoCAD.StandIn.AcadDatabaseCom.MakeCom(this)); set => acadObject = value; }
        private object acadObject;

        public event EventHandler Modified;
        public event ObjectErasedEventHandler Erased;

        /// <summary>Marks the object as changed (raises Modified on the object and ObjectModified on its drawing).</summary>
        protected internal void NotifyModified()
        {
            IsModified = true;
            Modified?.Invoke(this, EventArgs.Empty);
            Database?.RaiseModified(this);
        }

        public void UpgradeOpen() => openMode = OpenMode.ForWrite;
        public void DowngradeOpen() => openMode = OpenMode.ForRead;
        public void Close() => openMode = OpenMode.ForRead;
        public void Cancel() => openMode = OpenMode.ForRead;

        public void Erase() => Erase(true);

        public virtual void Erase(bool erasing)
        {
            if (IsErased == erasing) return;
            IsErased = erasing;
            Erased?.Invoke(this, new ObjectErasedEventArgs(this, erasing));
            Database?.RaiseErased(this, erasing);
        }

        /// <summary>The extended data of all applications.</summary>
        public ResultBuffer XData
        {
            get => xdata == null ? null : new ResultBuffer(xdata.AsArray());
            set => SetXData(value);
        }

        /// <summary>Replaces the data of each application named in the buffer (1001 groups); an application with no further values is removed.</summary>
        private void SetXData(ResultBuffer value)
        {
            if (value == null) return;
            var groups = SplitByApp(xdata);
            foreach (var g in SplitByApp(value))
            {
                if (Database != null && !((SymbolTable)Database.Lookup(Database.RegAppTableId)).Has(g.Key))
                    throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Application " + g.Key + " is not registered.");
                groups[g.Key] = g.Value;
            }
            var all = new List<TypedValue>();
            foreach (var g in groups) if (g.Value.Count > 1) all.AddRange(g.Value);
            xdata = all.Count == 0 ? null : new ResultBuffer(all.ToArray());
            NotifyModified();
        }

        private static Dictionary<string, List<TypedValue>> SplitByApp(ResultBuffer rb)
        {
            var res = new Dictionary<string, List<TypedValue>>(StringComparer.OrdinalIgnoreCase);
            if (rb == null) return res;
            List<TypedValue> cur = null;
            foreach (TypedValue tv in rb)
            {
                if (tv.TypeCode == (short)DxfCode.ExtendedDataRegAppName) res[tv.Value.ToString()] = cur = new List<TypedValue> { tv };
                else cur?.Add(tv);
            }
            return res;
        }

        public ResultBuffer GetXDataForApplication(string application) =>
            SplitByApp(xdata).TryGetValue(application, out var g) && g.Count > 0 ? new ResultBuffer(g.ToArray()) : null;

        public ObjectId ExtensionDictionary { get; private set; }

        public void CreateExtensionDictionary()
        {
            if (!ExtensionDictionary.IsNull) return;
            if (Database == null) throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectId, "The object is not in a drawing.");
            ExtensionDictionary = Database.AddObject(new DBDictionary(), id);
        }

        /// <summary>A copy that is not in any drawing.</summary>
        public override object Clone()
        {
            var copy = (DBObject)base.Clone();
            copy.id = ObjectId.Null;
            copy.pointer = IntPtr.Zero;
            copy.IsErased = false;
            copy.ExtensionDictionary = ObjectId.Null;
            copy.OwnerId = ObjectId.Null;
            copy.Modified = null;
            copy.Erased = null;
            copy.CloneMembers(this);
            return copy;
        }

        /// <summary>Copies lists and other reference members after a member-wise clone.</summary>
        protected virtual void CloneMembers(DBObject source) { }

        public DBObject DeepClone(DBObject owner, IdMapping mapping, bool isPrimary) => (DBObject)Clone();
        public Runtime.RXClass GetRXClass() => Runtime.RXClass.GetClass(GetType());
        public void SwapIdWith(ObjectId otherId, bool swapXdata, bool swapExtDict) => throw new Runtime.Exception(Runtime.ErrorStatus.NotImplementedYet, "SwapIdWith is not available in the AutoCAD stand-in.");
        public ObjectId GetField(string propertyName) => ObjectId.Null;
        public ObjectId SetField(string propertyName, DBObject field) => ObjectId.Null;
    }
}
