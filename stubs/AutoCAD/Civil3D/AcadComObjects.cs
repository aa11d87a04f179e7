// Stand-in for the AutoCAD COM objects (Autodesk.AutoCAD.Interop): the application, a drawing's document and
// database, its blocks (model space), groups, layers and entities, over the stand-in's in-memory drawing. The host
// gives every drawing its document and database COM objects (DocumentCollection.Add), and every database object its
// COM object on first use (DBObject.AcadObject). Only what the callers use; written from the callers, not the product.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;

namespace Autodesk.AutoCAD.StandIn
{
    /// <summary>Application.AcadApplication: Civil 3D's COM applications are reached through GetInterfaceObject.</summary>
    public sealed class AcadApplicationCom
    {
        /// <summary>The object registered under the ProgID (any version); an unknown ProgID fails as COM does.</summary>
        public object GetInterfaceObject(string progId)
        {
            string name = progId ?? "";
            // "Vendor.Class.7.0": the version is everything after the second dot.
            string[] parts = name.Split('.');
            string cls = parts.Length >= 2 ? parts[0] + "." + parts[1] : name;
            if (Autodesk.AECC.Interop.StandIn.Civil3D.IsRunning && (cls == "AeccXUiLand.AeccApplication" || cls == "AeccXUiRoadway.AeccRoadwayApplication"))
                return Autodesk.AECC.Interop.StandIn.Civil3D.Application;
            throw new COMException("Problem in loading application (" + progId + ").", unchecked((int)0x800401F3));
        }

        public int HWND => Autodesk.AutoCAD.ApplicationServices.Application.MainWindow.Handle.ToInt32();

        public object ActiveDocument => Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument?.AcadDocument;

        // Zooms set the active drawing's current view (there is no display); ZoomPrevious goes back one view.
        private Autodesk.AutoCAD.DatabaseServices.ViewTableRecord previous;
        private static Autodesk.AutoCAD.EditorInput.Editor Editor => Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
        private void SetView(double x0, double y0, double x1, double y1)
        {
            previous = Editor.GetCurrentView();
            Editor.SetCurrentView(new Autodesk.AutoCAD.DatabaseServices.ViewTableRecord
            {
                CenterPoint = new Autodesk.AutoCAD.Geometry.Point2d((x0 + x1) / 2, (y0 + y1) / 2),
                Width = System.Math.Abs(x1 - x0), Height = System.Math.Abs(y1 - y0),
            });
        }
        public void ZoomWindow(double[] lowerLeft, double[] upperRight) => SetView(lowerLeft[0], lowerLeft[1], upperRight[0], upperRight[1]);
        public void ZoomCenter(double[] center, double magnify) => SetView(center[0] - magnify / 2, center[1] - magnify / 2, center[0] + magnify / 2, center[1] + magnify / 2);
        public void ZoomExtents()
        {
            var db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            db.UpdateExt(true);
            if (db.Extmin.X <= db.Extmax.X) SetView(db.Extmin.X, db.Extmin.Y, db.Extmax.X, db.Extmax.Y);
        }
        public void ZoomPrevious() { if (previous != null) { Editor.SetCurrentView(previous); previous = null; } }
    }

    /// <summary>Document.AcadDocument: the COM face of an open drawing; its undo marks are counted.</summary>
    public sealed class AcadDocumentCom
    {
        private readonly Autodesk.AutoCAD.ApplicationServices.Document doc;
        private readonly AcadDatabaseCom db;
        public AcadDocumentCom(Autodesk.AutoCAD.ApplicationServices.Document doc, AcadDatabaseCom db) { this.doc = doc; this.db = db; }

        /// <summary>Gives the drawing its document and database COM objects.</summary>
        internal static void Attach(Autodesk.AutoCAD.ApplicationServices.Document doc)
        {
            var dbCom = new AcadDatabaseCom(doc.Database);
            doc.Database.AcadDatabase = ComBridge.Wrap(dbCom, typeof(AcadDatabase));
            doc.AcadDocument = ComBridge.Wrap(new AcadDocumentCom(doc, dbCom), typeof(Autodesk.AutoCAD.Interop.AcadDocument), typeof(Autodesk.AutoCAD.Interop.IAcadDocument));
        }

        /// <summary>Undo marks opened and not yet closed.</summary>
        public int OpenUndoMarks { get; private set; }
        /// <summary>Undo groups closed so far.</summary>
        public int UndoGroups { get; private set; }

        public void StartUndoMark() => OpenUndoMarks++;
        public void EndUndoMark()
        {
            if (OpenUndoMarks == 0) return;
            OpenUndoMarks--;
            UndoGroups++;
        }

        public AcadDatabase Database => (AcadDatabase)doc.Database.AcadDatabase;
        public AcadModelSpace ModelSpace => db.ModelSpace;
        public AcadBlocks Blocks => db.Blocks;
        public AcadGroups Groups => db.Groups;
        public AcadLayers Layers => db.Layers;
        public AcadObject ObjectIdToObject(long id) => db.ObjectIdToObject(id);
        public string Name => doc.Name;
        public void Activate() => Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument = doc;
        /// <summary>The command and its answers are typed after the running command, as SendStringToExecute does.</summary>
        public void SendCommand(string command) => doc.SendStringToExecute(command, true, false, true);
        public void PostCommand(string command) => doc.SendStringToExecute(command, true, false, true);
    }

    /// <summary>Database.AcadDatabase: the COM face of one drawing.</summary>
    public sealed class AcadDatabaseCom
    {
        private readonly Database db;
        public AcadDatabaseCom(Database db) { this.db = db; }

        public AcadModelSpace ModelSpace => (AcadModelSpace)ComOf(SymbolUtilityServices.GetBlockModelSpaceId(db).Target);
        public AcadBlocks Blocks => (AcadBlocks)ComBridge.Wrap(new AcadBlocksCom(db), typeof(AcadBlocks));
        public AcadGroups Groups => (AcadGroups)ComBridge.Wrap(new AcadGroupsCom(db), typeof(AcadGroups));
        public AcadLayers Layers => (AcadLayers)ComBridge.Wrap(new AcadLayersCom(db), typeof(AcadLayers));

        /// <summary>The COM object of the object whose id (OldId, the unmanaged pointer) is given.</summary>
        public AcadObject ObjectIdToObject(long id)
        {
            ObjectId oid = new ObjectId(new IntPtr(id));
            DBObject obj = oid.Database == db ? oid.Target : null;
            if (obj == null || obj.IsErased) throw new COMException("Object id not valid.", unchecked((int)0x80210003));
            return (AcadObject)ComOf(obj);
        }

        /// <summary>The COM interfaces of each kind of object (the first type that matches).</summary>
        private static readonly (Type type, Type[] faces)[] Faces =
        {
            (typeof(Polyline3d), new[] { typeof(Acad3DPolyline), typeof(IAcad3DPolyline) }),
            (typeof(Face), new[] { typeof(Acad3DFace) }),
            (typeof(Line), new[] { typeof(AcadLine), typeof(IAcadLine) }),
            (typeof(Polyline), new[] { typeof(AcadLWPolyline), typeof(AcadPolyline), typeof(IAcadPolyline) }),
            (typeof(Polyline2d), new[] { typeof(AcadPolyline), typeof(IAcadPolyline) }),
            (typeof(Circle), new[] { typeof(AcadCircle), typeof(IAcadCircle) }),
            (typeof(Arc), new[] { typeof(AcadArc) }),
            (typeof(DBText), new[] { typeof(AcadText), typeof(IAcadText) }),
            (typeof(MText), new[] { typeof(AcadMText) }),
            (typeof(DBPoint), new[] { typeof(AcadPoint) }),
            (typeof(Hatch), new[] { typeof(AcadHatch) }),
            (typeof(PolyFaceMesh), new[] { typeof(AcadPolyfaceMesh) }),
            (typeof(RasterImage), new[] { typeof(AcadRasterImage), typeof(IAcadRasterImage) }),
            (typeof(BlockReference), new[] { typeof(AcadBlockReference) }),
            (typeof(Solid3d), new[] { typeof(Acad3DSolid) }),
            (typeof(Region), new[] { typeof(AcadRegion) }),
            (typeof(Spline), new[] { typeof(AcadSpline) }),
        };

        /// <summary>The object's COM object, made on first use (DBObject.AcadObject).</summary>
        public static object ComOf(DBObject obj) => obj?.AcadObject;

        /// <summary>A new COM object for the object, answering the interfaces of its kind.</summary>
        internal static object MakeCom(DBObject obj)
        {
            switch (obj)
            {
                case BlockTableRecord r:
                    return ComBridge.Wrap(new AcadBlockCom(r), r.Name == BlockTableRecord.ModelSpace
                        ? new[] { typeof(AcadModelSpace), typeof(IAcadModelSpace) } : r.Name.StartsWith("*Paper", StringComparison.OrdinalIgnoreCase) ? new[] { typeof(AcadPaperSpace) } : new[] { typeof(AcadBlock) });
                case Group g: return ComBridge.Wrap(new AcadGroupCom(g), typeof(AcadGroup), typeof(IAcadGroup));
                case LayerTableRecord l: return ComBridge.Wrap(new AcadLayerCom(l), typeof(AcadLayer));
            }
            Type[] faces = Faces.FirstOrDefault(f => f.type.IsInstanceOfType(obj)).faces ?? Type.EmptyTypes;
            return ComBridge.Wrap(new AcadEntityCom(obj), faces.Concat(new[] { obj is Entity ? typeof(AcadEntity) : typeof(AcadObject) }).ToArray());
        }

        /// <summary>The database object behind a COM object (or an ObjectId) as the callers pass them to AppendItems and the like.</summary>
        internal static DBObject ObjectOf(object item)
        {
            switch (ComBridge.Unwrap(item))
            {
                case AcadEntityCom e: return e.Object;
                case ObjectId id: return id.Target;
                case DBObject o: return o;
                default: throw new ArgumentException("Not an object of the drawing.");
            }
        }
    }

    /// <summary>The block table as COM sees it: listed by name and ObjectID, added by name at a base point.</summary>
    public sealed class AcadBlocksCom : IEnumerable<AcadBlock>
    {
        private readonly Database db;
        public AcadBlocksCom(Database db) { this.db = db; }

        private BlockTable Table => (BlockTable)db.BlockTableId.Target;

        /// <summary>The block of that name (the existing one when the name is taken), based at the point.</summary>
        public AcadBlock Add(double[] origin, string name)
        {
            BlockTable cTable = Table;
            if (cTable.Has(name)) return (AcadBlock)AcadDatabaseCom.ComOf(cTable[name].Target);
            var r = new BlockTableRecord { Name = name, Origin = new Point3d(origin[0], origin[1], origin.Length > 2 ? origin[2] : 0) };
            cTable.Add(r);
            return (AcadBlock)AcadDatabaseCom.ComOf(r);
        }

        /// <summary>The block by name or by index.</summary>
        public AcadBlock Item(object index) => index is string name
            ? (Table.Has(name) ? (AcadBlock)AcadDatabaseCom.ComOf(Table[name].Target) : throw new COMException("Key not found.", unchecked((int)0x8002000B)))
            : Enumerable.ElementAt(this, Convert.ToInt32(index));
        public int Count => Enumerable.Count(this);

        public IEnumerator<AcadBlock> GetEnumerator() =>
            Table.Cast<ObjectId>().Select(id => id.Target).OfType<BlockTableRecord>().Where(r => !r.IsErased)
                 .Select(r => (AcadBlock)AcadDatabaseCom.ComOf(r)).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The drawing's groups (the ACAD_GROUP dictionary) as COM sees them.</summary>
    public sealed class AcadGroupsCom : IEnumerable<AcadGroup>
    {
        private readonly Database db;
        public AcadGroupsCom(Database db) { this.db = db; }

        private DBDictionary Dictionary => (DBDictionary)db.GroupDictionaryId.Target;

        /// <summary>A new empty, selectable group of that name.</summary>
        public AcadGroup Add(string name)
        {
            if (Dictionary.Contains(name)) throw new COMException("Duplicate key.", unchecked((int)0x800A0457));
            var g = new Group(name, true) { Name = name };
            Dictionary.SetAt(name, g);
            return (AcadGroup)AcadDatabaseCom.ComOf(g);
        }

        /// <summary>The group by name or by index.</summary>
        public AcadGroup Item(object index) => index is string name
            ? (Dictionary.Contains(name) ? (AcadGroup)AcadDatabaseCom.ComOf(Dictionary.GetAt(name).Target) : throw new COMException("Key not found.", unchecked((int)0x8002000B)))
            : Enumerable.ElementAt(this, Convert.ToInt32(index));
        public int Count => Enumerable.Count(this);

        public IEnumerator<AcadGroup> GetEnumerator() =>
            Dictionary.Select(e => e.Value.Target).OfType<Group>().Select(g => (AcadGroup)AcadDatabaseCom.ComOf(g)).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A group: its name, its entities appended and removed as COM objects.</summary>
    public sealed class AcadGroupCom : IEnumerable<AcadEntity>
    {
        private readonly Group group;
        public AcadGroupCom(Group group) { this.group = group; }

        public string Name { get => group.Name; set => group.Name = value; }
        public long ObjectID => group.UnmanagedObject.ToInt64();
        public string Handle => group.Handle.ToString();
        public int Count => group.NumEntities;

        public void AppendItems(object objects) { foreach (object o in (IEnumerable)objects) group.Append(AcadDatabaseCom.ObjectOf(o).ObjectId); }
        public void RemoveItems(object objects) { foreach (object o in (IEnumerable)objects) group.Remove(AcadDatabaseCom.ObjectOf(o).ObjectId); }
        public AcadEntity Item(object index) => (AcadEntity)AcadDatabaseCom.ComOf(group.GetAllEntityIds()[Convert.ToInt32(index)].Target);
        public void Delete() => group.Erase();
        public IEnumerator<AcadEntity> GetEnumerator() => group.GetAllEntityIds().Select(id => (AcadEntity)AcadDatabaseCom.ComOf(id.Target)).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The layer table as COM sees it.</summary>
    public sealed class AcadLayersCom : IEnumerable<AcadLayer>
    {
        private readonly Database db;
        public AcadLayersCom(Database db) { this.db = db; }

        private LayerTable Table => (LayerTable)db.LayerTableId.Target;

        /// <summary>The layer of that name (the existing one when the name is taken).</summary>
        public AcadLayer Add(string name)
        {
            if (Table.Has(name)) return (AcadLayer)AcadDatabaseCom.ComOf(Table[name].Target);
            var l = new LayerTableRecord { Name = name };
            Table.Add(l);
            return (AcadLayer)AcadDatabaseCom.ComOf(l);
        }

        public AcadLayer Item(object index) => index is string name
            ? (Table.Has(name) ? (AcadLayer)AcadDatabaseCom.ComOf(Table[name].Target) : throw new COMException("Key not found.", unchecked((int)0x8002000B)))
            : Enumerable.ElementAt(this, Convert.ToInt32(index));
        public int Count => Enumerable.Count(this);

        public IEnumerator<AcadLayer> GetEnumerator() =>
            Table.Cast<ObjectId>().Select(id => id.Target).OfType<LayerTableRecord>().Where(l => !l.IsErased)
                 .Select(l => (AcadLayer)AcadDatabaseCom.ComOf(l)).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A layer as COM sees it.</summary>
    public sealed class AcadLayerCom
    {
        private readonly LayerTableRecord layer;
        public AcadLayerCom(LayerTableRecord layer) { this.layer = layer; }

        public string Name { get => layer.Name; set => layer.Name = value; }
        public long ObjectID => layer.UnmanagedObject.ToInt64();
        public string Handle => layer.Handle.ToString();
        public bool LayerOn { get => !layer.IsOff; set => layer.IsOff = !value; }
        public bool Freeze { get => layer.IsFrozen; set => layer.IsFrozen = value; }
        public bool Lock { get => layer.IsLocked; set => layer.IsLocked = value; }
    }

    /// <summary>A block (model space) of the drawing: the Add methods append new entities to it.</summary>
    public sealed partial class AcadBlockCom : IEnumerable<AcadEntity>
    {
        private readonly BlockTableRecord block;
        public AcadBlockCom(BlockTableRecord block) { this.block = block; }

        private BlockTableRecord Block => block;
        private static Point3d P(double[] c, int i = 0) => new Point3d(c[i], c[i + 1], c.Length > i + 2 ? c[i + 2] : 0);

        private object Append(Entity e)
        {
            Block.AppendEntity(e);
            return e.AcadObject;
        }

        /// <summary>A 3D polyline through the points given as x,y,z triples.</summary>
        public Acad3DPolyline Add3DPoly(double[] points)
        {
            if (points == null || points.Length % 3 != 0 || points.Length < 6) throw new ArgumentException("Add3DPoly needs at least two x,y,z points.");
            var pts = new Point3dCollection();
            for (int i = 0; i < points.Length; i += 3) pts.Add(P(points, i));
            return (Acad3DPolyline)Append(new Polyline3d(Poly3dType.SimplePoly, pts, false));
        }

        /// <summary>A 3D face; the fourth point equal to the third makes it a triangle.</summary>
        public Acad3DFace Add3DFace(double[] p1, double[] p2, double[] p3, double[] p4)
        {
            var f = new Face(P(p1), P(p2), P(p3), true, true, true, true);
            f.SetVertexAt(3, P(p4));
            return (Acad3DFace)Append(f);
        }

        public AcadLine AddLine(double[] p1, double[] p2) => (AcadLine)Append(new Line(P(p1), P(p2)));

        public AcadPoint AddPoint(double[] p) => (AcadPoint)Append(new DBPoint(P(p)));
        public AcadCircle AddCircle(double[] center, double radius) => (AcadCircle)Append(new Circle(P(center), Vector3d.ZAxis, radius));
        public AcadArc AddArc(double[] center, double radius, double startAngle, double endAngle) => (AcadArc)Append(new Arc(P(center), radius, startAngle, endAngle));
        public AcadText AddText(string text, double[] at, double height) => (AcadText)Append(new DBText { TextString = text, Position = P(at), Height = height });
        /// <summary>A heavy 2D polyline through the points given as x,y,z triples (at the first point's elevation).</summary>
        public AcadPolyline AddPolyline(double[] points)
        {
            var pts = new Point3dCollection();
            for (int i = 0; i + 2 < points.Length; i += 3) pts.Add(new Point3d(points[i], points[i + 1], 0));
            return (AcadPolyline)Append(new Polyline2d(Poly2dType.SimplePoly, pts, points.Length > 2 ? points[2] : 0, false, 0, 0, null));
        }

        public string Name { get => Block.Name; set => Block.Name = value; }
        public bool Explodable { get => Block.Explodable; set => Block.Explodable = value; }
        public long ObjectID => Block.UnmanagedObject.ToInt64();
        public string Handle => Block.Handle.ToString();
        public int Count => Block.Cast<ObjectId>().Count(id => !id.IsErased);
        public AcadEntity Item(object index) => Enumerable.ElementAt(this, Convert.ToInt32(index));
        public IEnumerator<AcadEntity> GetEnumerator() =>
            Block.Cast<ObjectId>().Where(id => !id.IsErased).Select(id => (AcadEntity)AcadDatabaseCom.ComOf(id.Target)).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>An object of the drawing as COM sees it.</summary>
    public sealed partial class AcadEntityCom
    {
        private readonly DBObject obj;
        public AcadEntityCom(DBObject obj) { this.obj = obj; }

        internal DBObject Object => obj;
        private Entity Entity => (Entity)obj;
        public long ObjectID => obj.UnmanagedObject.ToInt64();
        public string Handle => obj.Handle.ToString();
        public string ObjectName => obj.GetRXClass().Name;
        public string Layer { get => Entity.Layer; set => Entity.Layer = value; }
        public double Length => ((Curve)obj).Length;
        public bool Closed { get => ((Curve)obj).Closed; set => ((Curve)obj).Closed = value; }
        /// <summary>The plane's height of a 2D polyline (lightweight or heavy).</summary>
        public double Elevation
        {
            get => obj is Polyline2d h ? h.Elevation : ((Polyline)obj).Elevation;
            set { if (obj is Polyline2d h) h.Elevation = value; else ((Polyline)obj).Elevation = value; }
        }
        public string Linetype { get => Entity.Linetype; set => Entity.Linetype = value; }
        public double Area => ((Curve)obj).Area;
        public object StartPoint { get => Xyz(((Curve)obj).StartPoint); set => ((Line)obj).StartPoint = P(value); }
        public object EndPoint { get => Xyz(((Curve)obj).EndPoint); set => ((Line)obj).EndPoint = P(value); }
        public object Coordinates { get => Xyz(((DBPoint)obj).Position); set => ((DBPoint)obj).Position = P(value); }
        public string TextString
        {
            get => obj is MText m ? m.Contents : ((DBText)obj).TextString;
            set { if (obj is MText m) m.Contents = value; else ((DBText)obj).TextString = value; }
        }
        public double Height { get => ((DBText)obj).Height; set => ((DBText)obj).Height = value; }
        public object InsertionPoint { get => Xyz(((DBText)obj).Position); set => ((DBText)obj).Position = P(value); }
        public void Move(double[] from, double[] to) => Entity.TransformBy(Matrix3d.Displacement(P(to) - P(from)));
        public void Erase() => obj.Erase();
        public void Delete() => obj.Erase();
        /// <summary>The offset curves, added to the block that holds this one (as COM Offset does).</summary>
        public object Offset(double distance)
        {
            var block = (BlockTableRecord)obj.OwnerId.Target;
            var result = new List<object>();
            foreach (Entity e in ((Curve)obj).GetOffsetCurves(distance))
            {
                e.Layer = Entity.Layer;
                block.AppendEntity(e);
                result.Add(e.AcadObject);
            }
            if (result.Count == 0) throw new COMException("The offset of this curve gives nothing.", unchecked((int)0x80004005));
            return result.ToArray();
        }
        public int color { get => Entity.ColorIndex; set => Entity.ColorIndex = value; }

        private static double[] Xyz(Point3d p) => new[] { p.X, p.Y, p.Z };
        private static Point3d P(object xyz) { var c = (double[])xyz; return new Point3d(c[0], c[1], c.Length > 2 ? c[2] : 0); }

        /// <summary>Vertex index of a 3D face, as x,y,z.</summary>
        public object get_Coordinate(int index)
        {
            Point3d p = ((Face)obj).GetVertexAt(index);
            return new[] { p.X, p.Y, p.Z };
        }
    }
}
