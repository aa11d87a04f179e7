using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace Virtual.Tests
{
    /// <summary>Small drawings made in the AutoCAD stand-in for the export tests.</summary>
    internal static class Drawing
    {
        /// <summary>Where the plug-in writes the scene: its own folder joined with a backslash, as it does.</summary>
        public static string SceneXmlPath =>
            Path.GetDirectoryName(typeof(Program).Assembly.Location) + "\\RensavikWorld.xml";

        /// <summary>A fresh session with an empty drawing, the plug-in's document bound to it.</summary>
        public static Database New()
        {
            CommandHost.Reset();
            CommandHost.Output = new StringWriter();
            if (File.Exists(SceneXmlPath)) File.Delete(SceneXmlPath);
            // The host's title tells plain AutoCAD from Civil 3D; here it is plain AutoCAD.
            Autodesk.AECC.Interop.StandIn.Civil3D.Stop();
            Autodesk.AutoCAD.ApplicationServices.Application.MainWindow.Text = "AutoCAD";
            Program.LandDocument = new RensavikLandDocument();
            return CommandHost.ActiveDocument.Database;
        }

        public static ObjectId Add(Entity cEntity, string csLayer = "0")
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                if (csLayer != "0") EnsureLayer(tr, db, csLayer);
                cEntity.Layer = csLayer;
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                ObjectId id = ms.AppendEntity(cEntity);
                tr.AddNewlyCreatedDBObject(cEntity, true);
                tr.Commit();
                return id;
            }
        }

        private static void EnsureLayer(Transaction tr, Database db, string csLayer)
        {
            var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            if (lt.Has(csLayer)) return;
            lt.UpgradeOpen();
            var ltr = new LayerTableRecord { Name = csLayer };
            lt.Add(ltr);
            tr.AddNewlyCreatedDBObject(ltr, true);
        }

        /// <summary>A 3D polyline through the points.</summary>
        public static ObjectId Polyline3d(string csLayer, params Point3d[] aPoints)
        {
            Database db = CommandHost.ActiveDocument.Database;
            var cPoly = new Polyline3d();
            ObjectId id = Add(cPoly, csLayer);
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var p = (Polyline3d)tr.GetObject(id, OpenMode.ForWrite);
                foreach (Point3d pt in aPoints)
                {
                    var v = new PolylineVertex3d(pt);
                    p.AppendVertex(v);
                    tr.AddNewlyCreatedDBObject(v, true);
                }
                tr.Commit();
            }
            return id;
        }

        /// <summary>A 3DFACE on the layer (the plain AutoCAD ground surface is a layer of faces).</summary>
        public static ObjectId Face(string csLayer, Point3d a, Point3d b, Point3d c) =>
            Add(new Autodesk.AutoCAD.DatabaseServices.Face(a, b, c, true, true, true, true), csLayer);

        /// <summary>A block definition holding one line.</summary>
        public static ObjectId Block(string csName)
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                var btr = new BlockTableRecord { Name = csName };
                ObjectId id = bt.Add(btr);
                tr.AddNewlyCreatedDBObject(btr, true);
                var cLine = new Line(Point3d.Origin, new Point3d(1, 0, 0));
                btr.AppendEntity(cLine);
                tr.AddNewlyCreatedDBObject(cLine, true);
                tr.Commit();
                return id;
            }
        }

        public static ObjectId LayerId(string csLayer)
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
                return ((LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead))[csLayer];
        }

        /// <summary>The ground: two faces on layer TERRENO, chosen as the scene's target surface
        /// with the keys the surfaces dialog stores.</summary>
        public static void Ground()
        {
            Face("TERRENO", new Point3d(0, 0, 1), new Point3d(10, 0, 2), new Point3d(0, 10, 3));
            Face("TERRENO", new Point3d(10, 0, 2), new Point3d(10, 10, 4), new Point3d(0, 10, 3));
            ObjectId id = LayerId("TERRENO");
            Program.LandDocument.Database.SetXData(id, "VIRTUAL", "SURFACETARGET", "TERRENO");
            Program.LandDocument.Database.SetXData(id, "VIRTUAL", "SURFACETARGETTYPE", "ACAD_SURFACE");
        }

        /// <summary>A camera path as the camera dialog stores it.</summary>
        public static ObjectId Camera(string csName, params Point3d[] aPoints)
        {
            ObjectId cPath = Polyline3d("CAMERE", aPoints);
            Program.LandDocument.Database.SetXData(cPath, "VIRTUAL", "CAMERA", csName);
            Program.LandDocument.Database.SetXData(cPath, "VIRTUAL", "CAMERAE", "1.8");
            Program.LandDocument.Database.SetXData(cPath, "VIRTUAL", "CAMERAS", "12");
            return cPath;
        }

        /// <summary>What r3dNavigate does before starting the viewer: reload the surfaces and write
        /// the scene for plain AutoCAD. The scene read back, or null when none was written.</summary>
        public static XDocument ExportScene(out bool bResult)
        {
            bool bRes = false;
            // No dialog asks anything; the export's progress bar may be caught on screen or not.
            Assert.Empty(Modal.Run(() =>
            {
                Program.LandDocument.Database.LoadSurfacesFromDb();
                Program.LandDocument.Database.LoadSelectedSurfacesFromDb();
                bRes = Program.LandDocument.CreateXMLFileForAcad();
            }).Where(f => !(f is RensavikProgressBar)));
            bResult = bRes;
            if (!File.Exists(SceneXmlPath)) return null;
            using (FileStream cStream = File.OpenRead(SceneXmlPath)) return XDocument.Load(cStream);
        }
    }
}
