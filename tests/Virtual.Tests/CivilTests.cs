using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Autodesk.AECC.Interop.StandIn;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace Virtual.Tests
{
    /// <summary>
    /// The Civil 3D jobs behind the r3d commands' licence check, on a drawing made in the Civil 3D stand-in:
    /// a ground TIN surface "EG" (the plane z = 10 + x/100 over a 10 m grid) and a corridor "Strada" along a
    /// straight alignment from (0,0) to (100,0), profile 10 m to 11 m, with two 3.5 m lanes from station 10 to
    /// 90 every 20 m.
    /// </summary>
    public class CivilTests : IDisposable
    {
        /// <summary>The subassembly table (name prefix, colour, target) beside the plug-in, as it reads it.</summary>
        private static string SubAssembliesXmlPath =>
            System.IO.Path.GetDirectoryName(typeof(Program).Assembly.Location) + "\\RensavikSubAssemblies.xml";

        public void Dispose() { Civil3D.Stop(); CommandHost.Reset(); System.IO.File.Delete(SubAssembliesXmlPath); }

        /// <summary>The drawing above; with bLeftLane false the assembly has only the right lane.</summary>
        private static Database NewCivilDrawing(out CivilTinSurface cGround, out CivilCorridor cCorridor, bool bLeftLane = true)
        {
            Database db = Drawing.New();
            Civil3D.Start();
            Drawing.Face("TERRENO", new Point3d(200, 0, 1), new Point3d(210, 0, 2), new Point3d(200, 10, 3));
            var aGrid = new List<Point3d>();
            for (int x = 0; x <= 100; x += 10)
                for (int y = -30; y <= 30; y += 10)
                    aGrid.Add(new Point3d(x, y, 10 + x / 100.0));
            cGround = Civil3D.AddTinSurface(db, "EG", "0", aGrid);
            CivilAlignment cAlign = Civil3D.AddAlignment(db, "Asse", 0, new[] { new Point2d(0, 0), new Point2d(100, 0) },
                new Point2d(0, 10), new Point2d(100, 11));
            CivilAssembly cAssembly = Civil3D.AddAssembly(db, "Sezione tipo");
            Civil3D.AddSubassembly(cAssembly, "CorsiaDx", "Subassembly.LaneSuperelevationAOR",
                new[] { new LinkPoint("Crown", 0, 0), new LinkPoint("ETW", 3.5, -0.07) });
            if (bLeftLane)
                Civil3D.AddSubassembly(cAssembly, "CorsiaSx", "Subassembly.LaneSuperelevationAOR",
                    new[] { new LinkPoint("Crown", 0, 0), new LinkPoint("ETW", -3.5, -0.07) });
            cCorridor = Civil3D.AddCorridor(db, "Strada", cAlign, cAssembly, 10, 90, 20);
            return db;
        }

        private static List<Entity> Entities(Database db)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                return ms.Cast<ObjectId>().Where(id => !id.IsErased).Select(id => (Entity)tr.GetObject(id, OpenMode.ForRead)).ToList();
            }
        }

        private static List<Entity> OnLayer(Database db, string csLayer) => Entities(db).Where(e => e.Layer == csLayer).ToList();

        // r3dSurface under Civil 3D: the surfaces dialog lists the Civil TIN surfaces first (then the layers of
        // faces) and every corridor of the drawing, checked.
        [Fact]
        public void Surfaces_UnderCivil3D_ListTheTinSurfacesAndTheCorridors()
        {
            NewCivilDrawing(out CivilTinSurface cGround, out _);
            RensavikDatabase cDb = Program.LandDocument.Database;

            cDb.LoadSurfacesFromDb();
            Assert.Equal(new[] { "EG", "TERRENO" }, cDb.Surfaces.Select(s => s.Name).ToArray());
            Assert.Equal(RensavikSurfaceType.CVL3D_SURFACE, cDb.Surfaces[0].SurfaceType);
            Assert.Equal(cGround.ObjectId, cDb.Surfaces[0].GetObjectId());

            List<Form> cShown = Modal.Run(() => Program.ManageSurfaces(false));

            var cDlg = Assert.IsType<RensavikSurfacesCreateDlg>(Assert.Single(cShown));
            ListView cSurfaces = Modal.Field<ListView>(cDlg, "m_cLVSurfaces"), cCorridors = Modal.Field<ListView>(cDlg, "m_cLVModellatori");
            Assert.Equal(new[] { "EG", "TERRENO" }, cSurfaces.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
            ListViewItem cCorridor = Assert.Single(cCorridors.Items.Cast<ListViewItem>());
            Assert.Equal("Strada", cCorridor.Text);
            Assert.True(cCorridor.Checked);
        }

        // r3dSurface (OK) under Civil 3D: the target surface is copied, each corridor region becomes a layer of
        // faces per subassembly, its outline is pasted into and hidden on the copy, and its feature lines are
        // drawn as polylines named after the corridor; the temporary surfaces and outlines are deleted.
        [Fact]
        public void CorridorExtraction_WritesTheCorridorStripsAndMasksTheTargetCopy()
        {
            Database db = NewCivilDrawing(out CivilTinSurface cGround, out CivilCorridor cCorridor);
            RensavikLandDocument cLand = Program.LandDocument;

            bool bRes = false;
            Assert.Empty(Modal.Run(() => bRes = cLand.EstractSurfacesFromCivil(true, true, false, cGround.ObjectId,
                new List<Autodesk.AECC.Interop.Roadway.AeccCorridor> { cCorridor }, new List<RensavikSurface>())));
            Assert.True(bRes);

            // The copy of the target, tagged with its source; the source itself is unchanged.
            CivilTinSurface cCopy = Assert.IsType<CivilTinSurface>(Assert.Single(OnLayer(db, "RENSAVIK-SURF-TARGET")));
            Assert.Equal("EG (1)", cCopy.Name);
            Assert.True(cLand.Database.GetXData(cCopy.ObjectId, "VIRTUAL", "SURFACETARGETREF", out string csRef));
            Assert.Equal("EG", csRef);
            Assert.Equal(10.5, cGround.FindElevationAtXY(50, 0), 6);
            // The copy is hidden inside the corridor and keeps the ground outside it.
            Assert.Throws<System.Runtime.InteropServices.COMException>(() => cCopy.FindElevationAtXY(50, 0));
            Assert.Equal(10.55, cCopy.FindElevationAtXY(55, 25), 6);
            // The corridor's edge points were pasted into the copy.
            double[] aPoints = (double[])cCopy.Points;
            Assert.Contains(Enumerable.Range(0, aPoints.Length / 3), i => aPoints[3 * i] == 50 && aPoints[3 * i + 1] == -3.5 && Math.Abs(aPoints[3 * i + 2] - 10.43) < 1e-9);
            // The temporary corridor surface is gone, and so are the outline polylines.
            Assert.DoesNotContain(Entities(db).OfType<CivilTinSurface>(), s => s.Name == "Strada_1_1");
            Assert.Empty(OnLayer(db, "0").OfType<Polyline3d>());

            // One layer of faces per subassembly: 4 bands between 5 stations, two triangles each.
            List<Face> cRight = OnLayer(db, "RENSAVIK-SURF-CORR-Strada1.1_CorsiaDx").Cast<Face>().ToList();
            Assert.Equal(8, cRight.Count);
            Assert.Equal(8, OnLayer(db, "RENSAVIK-SURF-CORR-Strada1.1_CorsiaSx").Count);
            Assert.Contains(cRight, f => f.GetVertexAt(0).IsEqualTo(new Point3d(10, 0, 10.1)) && f.GetVertexAt(1).IsEqualTo(new Point3d(30, 0, 10.3)));
            Assert.Contains(cRight, f => Enumerable.Range(0, 3).Any(i => f.GetVertexAt(i).IsEqualTo(new Point3d(90, -3.5, 10.83))));
            Assert.True(cLand.Database.GetXData(Drawing.LayerId("RENSAVIK-SURF-CORR-Strada1.1_CorsiaDx"), "VIRTUAL", "CORRIDORSURFACE", out string csCorr));
            Assert.Equal("RENSAVIK-SURF-CORR-Strada1.1_CorsiaDx", csCorr);

            // The feature lines (crown and both edges) as 3D polylines tagged with the corridor's name.
            List<Polyline3d> cLines = OnLayer(db, "RENSAVIK-PLC-POLYCORR").Cast<Polyline3d>().ToList();
            var cNames = cLines.Select(p => { cLand.Database.GetXData(p.ObjectId, "VIRTUAL", "POLYCORR", out string n); return n; }).OrderBy(n => n).ToArray();
            Assert.Equal(new[] { "Strada Crown_0", "Strada ETW_0", "Strada ETW_1" }, cNames);
            // 80 m along the alignment, rising 0.8 m with the profile.
            Assert.All(cLines, p => Assert.Equal(Math.Sqrt(80 * 80 + 0.8 * 0.8), p.Length, 6));
        }

        // Without pasting, a region masks the target copy only when its assembly holds a subassembly that the
        // subassembly table marks TARGET; the strip layers take the table's colour. Nothing is pasted.
        [Fact]
        public void CorridorExtraction_WithoutPasting_MasksOnlyForTargetSubassemblies()
        {
            Database db = NewCivilDrawing(out CivilTinSurface cGround, out CivilCorridor cCorridor);
            System.IO.File.WriteAllText(SubAssembliesXmlPath,
                "<SubAssemblies><SubAssembly><NAME>Lane</NAME><COLOR>200 30 30</COLOR><TARGET>1</TARGET></SubAssembly></SubAssemblies>");

            bool bRes = false;
            Assert.Empty(Modal.Run(() => bRes = Program.LandDocument.EstractSurfacesFromCivil(false, false, false, cGround.ObjectId,
                new List<Autodesk.AECC.Interop.Roadway.AeccCorridor> { cCorridor }, new List<RensavikSurface>())));
            Assert.True(bRes);

            CivilTinSurface cCopy = Assert.IsType<CivilTinSurface>(Assert.Single(OnLayer(db, "RENSAVIK-SURF-TARGET")));
            Assert.Throws<System.Runtime.InteropServices.COMException>(() => cCopy.FindElevationAtXY(50, 0));
            Assert.Equal(((double[])cGround.Points).Length, ((double[])cCopy.Points).Length);
            Assert.Empty(OnLayer(db, "RENSAVIK-PLC-POLYCORR"));
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var cLayer = (LayerTableRecord)tr.GetObject(Drawing.LayerId("RENSAVIK-SURF-CORR-Strada1.1_CorsiaSx"), OpenMode.ForRead);
                Assert.Equal(new[] { 200, 30, 30 }, new int[] { cLayer.Color.Red, cLayer.Color.Green, cLayer.Color.Blue });
            }
        }

        // r3dNavigate under Civil 3D, after the extraction: the scene holds the target copy as a TIN (its
        // points and triangles, each face naming its neighbours) and the corridor strips.
        [Fact]
        public void Navigate_UnderCivil3D_WritesTheTargetTinAndTheCorridorStrips()
        {
            Database db = NewCivilDrawing(out CivilTinSurface cGround, out CivilCorridor cCorridor);
            XDocument cXml = ExtractAndNavigate(cGround, cCorridor, CultureInfo.CurrentCulture);

            List<XElement> cSurfaces = cXml.Root.Element("Surfaces").Elements("Surface").ToList();
            XElement cTarget = cSurfaces[0];
            Assert.Equal("EG (1)", (string)cTarget.Attribute("name"));
            Assert.Equal("TargetSurface", (string)cTarget.Attribute("Type"));
            XElement cTin = cTarget.Element("Definition");
            Assert.Equal("TIN", (string)cTin.Attribute("surfType"));
            CivilTinSurface cCopy = Assert.IsType<CivilTinSurface>(Assert.Single(OnLayer(db, "RENSAVIK-SURF-TARGET")));
            int nPoints = ((double[])cCopy.Points).Length / 3;
            Assert.Equal(nPoints, cTin.Element("Pnts").Elements("P").Count());
            List<XElement> cFaces = cTin.Element("Faces").Elements("F").ToList();
            Assert.Equal(((double[])cCopy.OutputTriangles).Length / 9, cFaces.Count);
            // Every face names three of the points, and its neighbours are faces (0: none, at the border).
            Assert.All(cFaces, f => Assert.All(f.Value.Split(' ').Select(int.Parse), k => Assert.InRange(k, 1, nPoints)));
            Assert.All(cFaces, f => Assert.All(((string)f.Attribute("n")).Split(' ').Select(int.Parse), k => Assert.InRange(k, 0, cFaces.Count)));
            Assert.Contains(cFaces, f => ((string)f.Attribute("n")).Split(' ').All(k => k != "0"));

            var cCorridors = cSurfaces.Where(e => (string)e.Attribute("Type") == "CorridorSurface").Select(e => (string)e.Attribute("name")).OrderBy(n => n);
            Assert.Equal(new[] { "RENSAVIK-SURF-CORR-Strada1.1_CorsiaDx", "RENSAVIK-SURF-CORR-Strada1.1_CorsiaSx" }, cCorridors.ToArray());
        }


        // r3dSurface (OK) under Civil 3D with a one-sided assembly (a lane right of the baseline only): the
        // corridor outline pasted into the target copy runs along the baseline on the other side.
        [Fact]
        public void CorridorExtraction_OneSidedAssembly_KeepsTheOutlineOnTheBaseline()
        {
            Database db = NewCivilDrawing(out CivilTinSurface cGround, out CivilCorridor cCorridor, false);

            Assert.Empty(Modal.Run(() => Program.LandDocument.EstractSurfacesFromCivil(true, true, false, cGround.ObjectId,
                new List<Autodesk.AECC.Interop.Roadway.AeccCorridor> { cCorridor }, new List<RensavikSurface>())));

            double[] aPoints = (double[])Assert.IsType<CivilTinSurface>(Assert.Single(OnLayer(db, "RENSAVIK-SURF-TARGET"))).Points;
            // No point falls to the drawing's origin: the ground and the road are 10 m to 11 m high.
            Assert.All(Enumerable.Range(0, aPoints.Length / 3), i => Assert.InRange(aPoints[3 * i + 2], 10, 11));
        }

        // r3dNavigate under Civil 3D with the plug-in in Italian: the corridor strips' points keep the dot.
        [Fact]
        public void Navigate_UnderCivil3D_InItalian_WritesCorridorPointsWithADot()
        {
            NewCivilDrawing(out CivilTinSurface cGround, out CivilCorridor cCorridor);

            XDocument cXml = ExtractAndNavigate(cGround, cCorridor, new CultureInfo("it-IT"));

            XElement cStrip = cXml.Root.Element("Surfaces").Elements("Surface").First(e => (string)e.Attribute("Type") == "CorridorSurface");
            Assert.NotEmpty(cStrip.Descendants("P"));
            Assert.All(cStrip.Descendants("P"), p => Assert.DoesNotContain(",", p.Value));
        }

        /// <summary>r3dSurface (OK) on the ground and the corridor, then r3dNavigate with the given culture: the
        /// scene read back.</summary>
        private static XDocument ExtractAndNavigate(CivilTinSurface cGround, CivilCorridor cCorridor, CultureInfo cCulture)
        {
            RensavikLandDocument cLand = Program.LandDocument;
            CultureInfo cBefore = Thread.CurrentThread.CurrentCulture;
            bool bRes = false;
            try
            {
                Modal.Run(() =>
                {
                    cLand.EstractSurfacesFromCivil(true, true, false, cGround.ObjectId,
                        new List<Autodesk.AECC.Interop.Roadway.AeccCorridor> { cCorridor }, new List<RensavikSurface>());
                    cLand.Database.LoadSurfacesFromDb();
                    cLand.Database.LoadSelectedSurfacesFromDb();
                    Thread.CurrentThread.CurrentCulture = cCulture;
                    bRes = cLand.CreateXMLFile();
                });
            }
            finally { Thread.CurrentThread.CurrentCulture = cBefore; }
            Assert.True(bRes);
            using (var cStream = System.IO.File.OpenRead(Drawing.SceneXmlPath)) return XDocument.Load(cStream);
        }
    }
}
