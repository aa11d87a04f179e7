// Stand-in for the AutoCAD COM objects (Autodesk.AutoCAD.Interop): the application, a drawing's database, its
// model space and its entities, over the stand-in's in-memory drawing. Only what the Civil 3D callers (part 054)
// use; written from the callers, not the product.
using System;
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
    }

    /// <summary>Database.AcadDatabase: the COM face of one drawing.</summary>
    public sealed class AcadDatabaseCom
    {
        private readonly Database db;
        public AcadDatabaseCom(Database db) { this.db = db; }

        public AcadModelSpace ModelSpace => (AcadModelSpace)ComBridge.Wrap(new AcadBlockCom(db, SymbolUtilityServices.GetBlockModelSpaceId(db)), typeof(AcadModelSpace));

        /// <summary>The COM object of the object whose id (OldId, the unmanaged pointer) is given.</summary>
        public AcadObject ObjectIdToObject(long id)
        {
            ObjectId oid = new ObjectId(new IntPtr(id));
            DBObject obj = oid.Database == db ? oid.Target : null;
            if (obj == null || obj.IsErased) throw new COMException("Object id not valid.", unchecked((int)0x80210003));
            return (AcadObject)ComOf(obj);
        }

        /// <summary>The object's COM object, made on first use.</summary>
        public static object ComOf(DBObject obj)
        {
            if (obj.AcadObject == null)
            {
                Type face = obj is Polyline3d ? typeof(Acad3DPolyline) : obj is Face ? typeof(Acad3DFace) : obj is Line ? typeof(AcadLine)
                          : obj is Entity ? typeof(AcadEntity) : typeof(AcadObject);
                obj.AcadObject = ComBridge.Wrap(new AcadEntityCom(obj), face);
            }
            return obj.AcadObject;
        }
    }

    /// <summary>A block (model space) of the drawing: the Add methods append new entities to it.</summary>
    public sealed class AcadBlockCom
    {
        private readonly Database db;
        private readonly ObjectId blockId;
        public AcadBlockCom(Database db, ObjectId blockId) { this.db = db; this.blockId = blockId; }

        private BlockTableRecord Block => (BlockTableRecord)blockId.Target;
        private static Point3d P(double[] c, int i = 0) => new Point3d(c[i], c[i + 1], c.Length > i + 2 ? c[i + 2] : 0);

        private object Append(Entity e)
        {
            Block.AppendEntity(e);
            return AcadDatabaseCom.ComOf(e);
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

        public string Name => Block.Name;
        public long ObjectID => Block.UnmanagedObject.ToInt64();
        public string Handle => Block.Handle.ToString();
    }

    /// <summary>An object of the drawing as COM sees it.</summary>
    public sealed class AcadEntityCom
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
        public bool Closed { get => ((Curve)obj).Closed; set => ((Polyline3d)obj).Closed = value; }
        public void Erase() => obj.Erase();
        public void Delete() => obj.Erase();

        /// <summary>Vertex index of a 3D face, as x,y,z.</summary>
        public object get_Coordinate(int index)
        {
            Point3d p = ((Face)obj).GetVertexAt(index);
            return new[] { p.X, p.Y, p.Z };
        }
    }
}
