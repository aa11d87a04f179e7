using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Autodesk.AECC.Interop.StandIn;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace Virtual.Tests
{
    /// <summary>The scene's objects as r3dSurface and r3dNavigate read them from the drawing.</summary>
    public class SceneObjectsTests : IDisposable
    {
        public void Dispose() { Civil3D.Stop(); CommandHost.Reset(); }

        // r3dNavigate: a library block on a locked layer is only read, so it still goes into the scene.
        [Fact]
        public void Navigate_WritesABlockOnALockedLayer()
        {
            Database db = Drawing.New();
            Drawing.Ground();
            ObjectId cBlock = Drawing.Add(new BlockReference(new Point3d(5, 4, 50), Definition(db, "Panchina")), "ARREDO");
            Program.LandDocument.Database.SetXData(cBlock, "VIRTUAL", "BLOCKGENERAL", "Panchina");
            Program.LandDocument.Database.SetXData(cBlock, "VIRTUAL", "BLOCKGENERALF", "Arredo");
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                ((LayerTableRecord)tr.GetObject(Drawing.LayerId("ARREDO"), OpenMode.ForWrite)).IsLocked = true;
                tr.Commit();
            }

            XDocument cXml = Drawing.ExportScene(out bool bResult);

            Assert.True(bResult);
            XElement cInstance = cXml.Root.Element("Blocks").Elements("Block").Single().Elements("BlockInstance").Single();
            Assert.Equal("50", (string)cInstance.Attribute("Z"));
        }

        // r3dSurface (OK) under Civil 3D with a one-sided assembly (a lane right of the baseline only): the
        // corridor outline pasted into the target copy runs along the baseline on the other side.
        [Fact]
        public void CorridorExtraction_OneSidedAssembly_KeepsTheOutlineOnTheBaseline()
        {
            CivilTinSurface cGround = CivilDrawing(out CivilCorridor cCorridor, new LinkPoint("Crown", 0, 0), new LinkPoint("ETW", 3.5, -0.07));

            Assert.Empty(Modal.Run(() => Program.LandDocument.EstractSurfacesFromCivil(true, true, false, cGround.ObjectId,
                new List<Autodesk.AECC.Interop.Roadway.AeccCorridor> { cCorridor }, new List<RensavikSurface>())));

            Database db = CommandHost.ActiveDocument.Database;
            double[] aPoints;
            using (Transaction tr = db.TransactionManager.StartTransaction())
                aPoints = (double[])((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead))
                    .Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<CivilTinSurface>()
                    .Single(s => s.Layer == "RENSAVIK-SURF-TARGET").Points;
            // No point falls to the drawing's origin: the ground and the road are 10 m to 11 m high.
            Assert.All(Enumerable.Range(0, aPoints.Length / 3), i => Assert.InRange(aPoints[3 * i + 2], 10, 11));
        }

        // r3dNavigate under Civil 3D with the plug-in in Italian: the corridor strips' points keep the dot.
        [Fact]
        public void Navigate_UnderCivil3D_InItalian_WritesCorridorPointsWithADot()
        {
            CivilTinSurface cGround = CivilDrawing(out CivilCorridor cCorridor, new LinkPoint("Crown", 0, 0), new LinkPoint("ETW", 3.5, -0.07));
            RensavikLandDocument cLand = Program.LandDocument;
            CultureInfo cCulture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Modal.Run(() =>
                {
                    cLand.EstractSurfacesFromCivil(true, true, false, cGround.ObjectId,
                        new List<Autodesk.AECC.Interop.Roadway.AeccCorridor> { cCorridor }, new List<RensavikSurface>());
                    cLand.Database.LoadSurfacesFromDb();
                    cLand.Database.LoadSelectedSurfacesFromDb();
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
                    cLand.CreateXMLFile();
                });
            }
            finally { Thread.CurrentThread.CurrentCulture = cCulture; }
            XDocument cXml;
            using (var cStream = System.IO.File.OpenRead(Drawing.SceneXmlPath)) cXml = XDocument.Load(cStream);

            XElement cStrip = cXml.Root.Element("Surfaces").Elements("Surface").Single(e => (string)e.Attribute("Type") == "CorridorSurface");
            Assert.NotEmpty(cStrip.Descendants("P"));
            Assert.All(cStrip.Descendants("P"), p => Assert.DoesNotContain(",", p.Value));
        }

        /// <summary>The ground "EG" (z = 10 + x/100 over a 10 m grid) and a corridor along a straight alignment
        /// from (0,0) to (100,0), profile 10 m to 11 m, of one subassembly with the given links, every 20 m.</summary>
        private static CivilTinSurface CivilDrawing(out CivilCorridor cCorridor, params LinkPoint[] aLinks)
        {
            Database db = Drawing.New();
            Civil3D.Start();
            var aGrid = new List<Point3d>();
            for (int x = 0; x <= 100; x += 10)
                for (int y = -30; y <= 30; y += 10)
                    aGrid.Add(new Point3d(x, y, 10 + x / 100.0));
            CivilTinSurface cGround = Civil3D.AddTinSurface(db, "EG", "0", aGrid);
            CivilAlignment cAlign = Civil3D.AddAlignment(db, "Asse", 0, new[] { new Point2d(0, 0), new Point2d(100, 0) },
                new Point2d(0, 10), new Point2d(100, 11));
            CivilAssembly cAssembly = Civil3D.AddAssembly(db, "Sezione tipo");
            Civil3D.AddSubassembly(cAssembly, "CorsiaDx", "Subassembly.LaneSuperelevationAOR", aLinks);
            cCorridor = Civil3D.AddCorridor(db, "Strada", cAlign, cAssembly, 10, 90, 20);
            return cGround;
        }

        /// <summary>A block definition holding one line.</summary>
        private static ObjectId Definition(Database db, string csName)
        {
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
    }
}
