// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// A drawing held in memory: an object table by handle, the symbol tables, the named objects
    /// dictionary and the header variables. No DWG reading or writing.
    /// </summary>
    public partial class Database : Runtime.RXObject
    {
        private readonly Dictionary<long, DBObject> objects = new Dictionary<long, DBObject>();
        private long nextHandle = 1;
        private readonly TransactionManager transactionManager;

        /// <summary>A new drawing with the default tables, layer "0" and the model and paper spaces.</summary>
        public Database() : this(true, false) { }

        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            transactionManager = new TransactionManager(this);
            if (!buildDefaultDrawing) return;
            BlockTableId = AddRoot(new BlockTable());
            LayerTableId = AddRoot(new LayerTable());
            LinetypeTableId = AddRoot(new LinetypeTable());
            TextStyleTableId = AddRoot(new TextStyleTable());
            RegAppTableId = AddRoot(new RegAppTable());
            DimStyleTableId = AddRoot(new DimStyleTable());
            UcsTableId = AddRoot(new UcsTable());
            ViewTableId = AddRoot(new ViewTable());
            ViewportTableId = AddRoot(new ViewportTable());
            NamedObjectsDictionaryId = AddRoot(new DBDictionary());
            var nod = (DBDictionary)Lookup(NamedObjectsDictionaryId);
            GroupDictionaryId = nod.SetAt("ACAD_GROUP", new DBDictionary());
            LayoutDictionaryId = nod.SetAt("ACAD_LAYOUT", new DBDictionary());
            MLeaderStyleDictionaryId = nod.SetAt("ACAD_MLEADERSTYLE", new DBDictionary());
            MaterialDictionaryId = nod.SetAt("ACAD_MATERIAL", new DBDictionary());
            VisualStyleDictionaryId = nod.SetAt("ACAD_VISUALSTYLE", new DBDictionary());
            TableStyleDictionaryId = nod.SetAt("ACAD_TABLESTYLE", new DBDictionary());
            var blocks = (SymbolTable)Lookup(BlockTableId);
            CurrentSpaceId = blocks.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            blocks.Add(new BlockTableRecord { Name = BlockTableRecord.PaperSpace });
            Clayer = ((SymbolTable)Lookup(LayerTableId)).Add(new LayerTableRecord { Name = "0" });
            var linetypes = (SymbolTable)Lookup(LinetypeTableId);
            ByLayerLinetype = linetypes.Add(new LinetypeTableRecord { Name = "ByLayer" });
            ByBlockLinetype = linetypes.Add(new LinetypeTableRecord { Name = "ByBlock" });
            ContinuousLinetype = linetypes.Add(new LinetypeTableRecord { Name = "Continuous" });
            Celtype = ByLayerLinetype;
            Textstyle = ((SymbolTable)Lookup(TextStyleTableId)).Add(new TextStyleTableRecord { Name = "Standard" });
            ((SymbolTable)Lookup(RegAppTableId)).Add(new RegAppTableRecord { Name = "ACAD" });
            ((SymbolTable)Lookup(DimStyleTableId)).Add(new DimStyleTableRecord { Name = "Standard" });
            // The objects a user creates start at handle 100 (hex), so their handles are easy to type.
            nextHandle = Math.Max(nextHandle, 0x100);
        }

        private ObjectId AddRoot(DBObject obj) => AddObject(obj, ObjectId.Null);

        /// <summary>
        /// Gives the object a handle in this drawing (once) and records its owner; the owner that keeps a list of its
        /// members (a block) adds it first (join), so that ObjectAppended finds it there.
        /// </summary>
        internal ObjectId AddObject(DBObject obj, ObjectId owner, Action<ObjectId> join = null)
        {
            if (obj.ObjectId.IsNull)
            {
                if (obj.PresetHandle != 0 && !objects.ContainsKey(obj.PresetHandle)) obj.SetId(new ObjectId(this, obj.PresetHandle));
                else obj.SetId(new ObjectId(this, nextHandle++));
                objects[obj.ObjectId.Handle.Value] = obj;
                obj.OwnerId = owner;
                obj.OnAddedToDatabase();
                transactionManager.TopTransaction?.RecordNew(obj);
                join?.Invoke(obj.ObjectId);
                ObjectAppended?.Invoke(this, new ObjectEventArgs(obj));
            }
            else if (obj.Database != this) throw new Runtime.Exception(Runtime.ErrorStatus.WrongObjectType, "The object belongs to another drawing.");
            return obj.ObjectId;
        }

        /// <summary>Takes a new object out of the drawing again (a transaction that is aborted).</summary>
        internal void RemoveObject(DBObject obj)
        {
            if (obj.Database != this) return;
            objects.Remove(obj.ObjectId.Handle.Value);
            if (Lookup(obj.OwnerId) is IObjectContainer owner) owner.RemoveMember(obj.ObjectId);
        }

        internal DBObject Lookup(long handle) => objects.TryGetValue(handle, out DBObject o) ? o : null;
        internal DBObject Lookup(ObjectId id) => id.Database == this ? Lookup(id.Handle.Value) : null;
        internal IEnumerable<DBObject> AllObjects => objects.Values;

        /// <summary>All entities of model space, in creation order (used by selection and by the host's listing).</summary>
        internal IEnumerable<Entity> ModelSpaceEntities =>
            ((BlockTableRecord)Lookup(SymbolUtilityServices.GetBlockModelSpaceId(this))).EntityIds.Select(Lookup).OfType<Entity>().Where(e => !e.IsErased);

        internal void RaiseModified(DBObject obj) => ObjectModified?.Invoke(this, new ObjectEventArgs(obj));
        internal void RaiseErased(DBObject obj, bool erased) => ObjectErased?.Invoke(this, new ObjectErasedEventArgs(obj, erased));

        internal DBObject OpenObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            DBObject obj = Lookup(id);
            if (obj == null) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Unknown object " + id + ".");
            if (obj.IsErased && !openErased) throw new Runtime.Exception(Runtime.ErrorStatus.WasErased);
            if (mode == OpenMode.ForWrite && !forceOpenOnLockedLayer && obj is Entity e && e.IsOnLockedLayer())
                throw new Runtime.Exception(Runtime.ErrorStatus.OnLockedLayer);
            obj.SetOpenMode(mode);
            return obj;
        }

        public TransactionManager TransactionManager => transactionManager;

        public ObjectId GetObjectId(bool createIfNotFound, Handle handle, int reserved) =>
            objects.ContainsKey(handle.Value) ? new ObjectId(this, handle.Value) : throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound, "Unknown handle " + handle + ".");

        public bool TryGetObjectId(Handle handle, out ObjectId id)
        {
            id = objects.ContainsKey(handle.Value) ? new ObjectId(this, handle.Value) : ObjectId.Null;
            return !id.IsNull;
        }

        public ObjectId BlockTableId { get; private set; }
        public ObjectId LayerTableId { get; private set; }
        public ObjectId LinetypeTableId { get; private set; }
        public ObjectId TextStyleTableId { get; private set; }
        public ObjectId RegAppTableId { get; private set; }
        public ObjectId DimStyleTableId { get; private set; }
        public ObjectId UcsTableId { get; private set; }
        public ObjectId ViewTableId { get; private set; }
        public ObjectId ViewportTableId { get; private set; }
        public ObjectId NamedObjectsDictionaryId { get; private set; }
        public ObjectId GroupDictionaryId { get; private set; }
        public ObjectId LayoutDictionaryId { get; private set; }
        public ObjectId MLeaderStyleDictionaryId { get; private set; }
        public ObjectId MaterialDictionaryId { get; private set; }
        public ObjectId VisualStyleDictionaryId { get; private set; }
        public ObjectId TableStyleDictionaryId { get; private set; }
        public ObjectId ByLayerLinetype { get; private set; }
        public ObjectId ByBlockLinetype { get; private set; }
        public ObjectId ContinuousLinetype { get; private set; }
        public ObjectId CurrentSpaceId { get; private set; }

        /// <summary>The current layer; a new entity takes it in SetDatabaseDefaults.</summary>
        public ObjectId Clayer { get; set; }

        /// <summary>Extents of the model space entities (recomputed by UpdateExt).</summary>
        public Point3d Extmin { get; set; } = new Point3d(1e20, 1e20, 1e20);
        public Point3d Extmax { get; set; } = new Point3d(-1e20, -1e20, -1e20);

        public void UpdateExt(bool bestFit)
        {
            var ext = new Extents3d();
            bool any = false;
            foreach (Entity e in ModelSpaceEntities)
            {
                try { Extents3d x = e.GeometricExtents; if (!any) ext = x; else ext.AddExtents(x); any = true; }
                catch (Runtime.Exception) { }
            }
            if (any) { Extmin = ext.MinPoint; Extmax = ext.MaxPoint; }
        }

        /// <summary>Drawing units (INSUNITS); the stand-in's new drawings are in metres.</summary>
        public UnitsValue Insunits { get; set; } = UnitsValue.Meters;
        public MeasurementValue Measurement { get; set; } = MeasurementValue.Metric;
        public string Filename { get; set; } = "";
        public string OriginalFileName { get; set; } = "";

        /// <summary>DWG files cannot be read by the stand-in.</summary>
        public void ReadDwgFile(string fileName, System.IO.FileShare share, bool allowCPConversion, string password) =>
            throw new Runtime.Exception(Runtime.ErrorStatus.NotImplementedYet, "The AutoCAD stand-in cannot read DWG files (" + fileName + ").");
        public void ReadDwgFile(string fileName, FileOpenMode mode, bool allowCPConversion, string password) =>
            ReadDwgFile(fileName, System.IO.FileShare.Read, allowCPConversion, password);

        /// <summary>DWG files cannot be written by the stand-in.</summary>
        public void SaveAs(string fileName, bool bakAndRename, DwgVersion version, object security) =>
            throw new Runtime.Exception(Runtime.ErrorStatus.NotImplementedYet, "The AutoCAD stand-in cannot write DWG files (" + fileName + ").");
        public void DxfOut(string fileName, int precision, DwgVersion version) =>
            throw new Runtime.Exception(Runtime.ErrorStatus.NotImplementedYet, "The AutoCAD stand-in cannot write DXF files (" + fileName + ").");
        public Database Wblock() => throw new Runtime.Exception(Runtime.ErrorStatus.NotImplementedYet, "Wblock is not available in the AutoCAD stand-in.");
        public ObjectId Insert(string blockName, Database source, bool preserveSourceDatabase) =>
            throw new Runtime.Exception(Runtime.ErrorStatus.NotImplementedYet, "Insert is not available in the AutoCAD stand-in.");
        public void WblockCloneObjects(ObjectIdCollection ids, ObjectId owner, IdMapping mapping, DuplicateRecordCloning cloning, bool deferTranslation) =>
            throw new Runtime.Exception(Runtime.ErrorStatus.NotImplementedYet, "WblockCloneObjects is not available in the AutoCAD stand-in.");

        /// <summary>Copies the objects into the owner (a block table record), recording old and new ids.</summary>
        public void DeepCloneObjects(ObjectIdCollection ids, ObjectId owner, IdMapping mapping, bool deferTranslation)
        {
            var target = (BlockTableRecord)Lookup(owner);
            foreach (ObjectId id in ids)
            {
                var copy = (Entity)((DBObject)Lookup(id)).Clone();
                ObjectId newId = target.AppendEntity(copy);
                mapping?.Add(new IdPair(id, newId, true));
            }
        }

        /// <summary>Leaves in the collection only the objects that nothing refers to (here: every object except those in use as a layer or block).</summary>
        public void Purge(ObjectIdCollection ids)
        {
            var used = new HashSet<ObjectId>();
            foreach (Entity e in AllObjects.OfType<Entity>().Where(e => !e.IsErased))
            {
                used.Add(e.LayerId);
                if (e is BlockReference br) used.Add(br.BlockTableRecord);
            }
            used.Add(Clayer);
            for (int i = ids.Count - 1; i >= 0; i--) if (used.Contains(ids[i])) ids.RemoveAt(i);
        }

        public void LoadLineTypeFile(string linetypeName, string fileName)
        {
            var table = (SymbolTable)Lookup(LinetypeTableId);
            if (!table.Has(linetypeName)) table.Add(new LinetypeTableRecord { Name = linetypeName });
        }

        public void DetachXref(ObjectId xrefId) => ((DBObject)Lookup(xrefId))?.Erase();
        public void DisableUndoRecording(bool disable) => UndoRecording = !disable;
        public bool UndoRecording { get; set; } = true;
        public void CloseInput(bool closeFile) { }

        public event DatabaseIOEventHandler BeginSave;
        public event DatabaseIOEventHandler SaveComplete;
        public event ObjectEventHandler ObjectAppended;
        public event ObjectErasedEventHandler ObjectErased;
        public event ObjectEventHandler ObjectModified;

        // Header variables and services kept as plain values.
        public object AcadDatabase { get; set; }
        public double Angbase { get; set; }
        public bool Angdir { get; set; }
        public int Aunits { get; set; }
        public int Auprec { get; set; }
        public AnnotationScale Cannoscale { get; set; }
        public Colors.Color Cecolor { get; set; } = Colors.Color.FromColorIndex(Colors.ColorMethod.ByLayer, 256);
        public ObjectId Celtype { get; set; }
        public ObjectId CurrentViewportTableRecordId { get; set; }
        public ObjectId Dimblk { get; set; }
        public ObjectId Dimblk1 { get; set; }
        public ObjectId Dimblk2 { get; set; }
        public ObjectId Dimldrblk { get; set; }
        public double Dimscale { get; set; } = 1;
        public double Filletrad { get; set; }
        public LayerManager.LayerFilterTree LayerFilters { get; set; }
        public LayerStateManager LayerStateManager { get; } = new LayerStateManager();
        public Point2d Limmax { get; set; } = new Point2d(420, 297);
        public Point2d Limmin { get; set; }
        public double Ltscale { get; set; } = 1;
        public int Lunits { get; set; } = 2;
        public int Luprec { get; set; } = 4;
        public ObjectContextManager ObjectContextManager { get; } = new ObjectContextManager();
        public bool Orthomode { get; set; }
        public int Pdmode { get; set; }
        public double Pdsize { get; set; }
        public object SecurityParameters { get; set; }
        public double Textsize { get; set; } = 2.5;
        public ObjectId Textstyle { get; set; }
        public bool TileMode { get; set; } = true;
        public Point3d Ucsorg { get; set; }
        public Vector3d Ucsxdir { get; set; } = Vector3d.XAxis;
        public Vector3d Ucsydir { get; set; } = Vector3d.YAxis;
    }
}
