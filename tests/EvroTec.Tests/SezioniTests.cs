using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Factory;
using MelteRex.Core.BIM.Section;

namespace EvroTec.Tests;

/// <summary>Sections, elevations and BIM dimensions (MelteRex): SEC_*, ELV_*, DIM_BIM*.</summary>
public class SezioniTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    [Fact]
    public void SecAdd_SezioneSulMuroRegistrataConIMarcatori()
    {
        var doc = Disegno.Nuovo("WALL_3D\nSEC_ADD\n\n2,-2\n2,2\n10,0\n\nSEC_LIST\n");
        Wall3DTests.AggiungiMuro(doc.Database, 0);
        CommandHost.Load(typeof(SectionCommands).Assembly);
        CommandHost.RunScript();

        // The cut line finds the wall's solid; its markers (circle, arrow, name) stand at both ends.
        Assert.Contains("EvroTec Sezione: 1 solido/i trovati.", Disegno.Uscita);
        List<string> segni;
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
            var util = ms.Cast<ObjectId>().Select(id => (Entity)tr.GetObject(id, OpenMode.ForRead)).Where(e => e.Layer == "_SEC_UTIL").ToList();
            Assert.Equal(2, util.OfType<MText>().Count(t => t.Contents == "S-01"));
            Assert.Equal(new[] { -2.0, 2.0 }, util.OfType<Circle>().Select(c => c.Center.Y).OrderBy(y => y));
            segni = util.Select(e => e.Handle.ToString()).ToList();
        }
        // The plane x = 2 cuts the wall's solid (4 x 0.30 x 3): its outline and fill, laid flat and centred, make the block.
        Assert.Contains("Entità generate: 2", Disegno.Uscita);
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
            var bref = ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>().Single(b => b.Layer == "S-01_SEC");
            Assert.Equal(new Autodesk.AutoCAD.Geometry.Point3d(10, 0, 0), bref.Position);
            var blk = ((BlockTableRecord)tr.GetObject(bref.BlockTableRecord, OpenMode.ForRead)).Cast<ObjectId>().Select(id => (Entity)tr.GetObject(id, OpenMode.ForRead)).ToList();
            var contorno = Assert.Single(blk.OfType<Polyline>());
            Assert.True(contorno.Closed);
            Assert.Equal(2 * (0.30 + 3), contorno.Length, 9);
            Assert.True(contorno.GeometricExtents.MinPoint.IsEqualTo(new Autodesk.AutoCAD.Geometry.Point3d(-0.15, -1.5, 0)));
            Assert.Equal(0.30 * 3, Assert.Single(blk.OfType<Region>()).Area, 9);
        }
        // The record is kept in the drawing and listed with its block.
        var sezione = Assert.Single(SectionRepository.LoadAll(doc.Database));
        Assert.Equal("S-01", sezione.Name);
        Assert.True(sezione.GenerateHatch);
        Assert.NotEmpty(sezione.GetMarkerHandles());
        Assert.All(sezione.GetMarkerHandles(), h => Assert.Contains(h, segni));
        Assert.Contains("│ S-01         │", Disegno.Uscita);
        Assert.Contains("Block: " + sezione.BlockRefHandle, Disegno.Uscita);
    }

    [Fact]
    public void ElvAdd_ProspettoSudSullaLineaDiTaglioCardinale()
    {
        var doc = Disegno.Nuovo("ELV_ADD\n\n0,0\n1,0\nSouth\n\nELV_3D\nE-01\n\n");
        Wall3DTests.AggiungiMuro(doc.Database, 0);
        CommandHost.Load(typeof(SectionCommands).Assembly);
        CommandHost.RunScript();

        // "South" replaces the picked line with one 500 units below the drawing's extents (the 4 m wall on y = 0).
        var prospetto = Assert.Single(SectionRepository.LoadAll(doc.Database));
        Assert.Equal("E-01", prospetto.Name);
        Assert.Equal(SectionViewType.Elevation, prospetto.ViewType);
        Assert.Equal(new Autodesk.AutoCAD.Geometry.Point3d(-500, -500, 0), prospetto.CutStart);
        Assert.Equal(new Autodesk.AutoCAD.Geometry.Point3d(504, -500, 0), prospetto.CutEnd);
        // Looking north, at the wall.
        Assert.Equal(new Autodesk.AutoCAD.Geometry.Vector3d(0, 1, 0), prospetto.ViewingDirection);
        Assert.False(prospetto.GenerateHatch);
        // ELV_3D picks it by name and cuts again: a bare line has no solid to cut, in ELV_ADD as in ELV_3D.
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(Disegno.Uscita, "nessun Solid3d/Body trovato").Count);
    }

    [Fact]
    public void DimBimWall_QuotaIlMuroNelRiquadroEClearLeCancella()
    {
        var doc = Disegno.Nuovo("DIM_BIM_STYLE\nDIM_BIM_WALL\n-1,-1\n5,1\n");
        Wall3DTests.AggiungiMuro(doc.Database, 0);
        CommandHost.Load(typeof(SectionCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("Generate 3 quote su 3 entità (0 aperture)", Disegno.Uscita);
        Assert.Equal(3, Quote(doc.Database).Count(d => d is RotatedDimension && d.Layer == "WALLS_DIM_H"));
        using (var tr = doc.Database.TransactionManager.StartTransaction())
            Assert.True(((DimStyleTable)tr.GetObject(doc.Database.DimStyleTableId, OpenMode.ForRead)).Has("EVROTEC_DIM"));

        CommandHost.Input = new StringReader("DIM_BIM_CLEAR\n");
        CommandHost.RunScript();
        Assert.Empty(Quote(doc.Database));
    }

    [Fact]
    public void DimBimExportImport_LoStileVaNelFileEToRnaInUnAltroDisegno()
    {
        string dir = Path.Combine(Path.GetTempPath(), "evrotec_dim_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            string dwg = Path.Combine(dir, "pianta.dwg");
            File.WriteAllText(dwg, "");
            var doc = Disegno.Nuovo("DIM_BIM_STYLE\nDIM_BIM_EXPORT\n");
            doc.Database.Filename = dwg;
            CommandHost.Load(typeof(SectionCommands).Assembly);
            CommandHost.RunScript();
            string file = Path.Combine(dir, "pianta.evrotec-dim");
            using (var json = System.Text.Json.JsonDocument.Parse(File.ReadAllText(file)))
            {
                Assert.Equal("EVROTEC_DIM", json.RootElement.GetProperty("styleName").GetString());
                Assert.Equal(2.5, json.RootElement.GetProperty("dimtxt_mm").GetDouble(), 6);
            }

            doc = Disegno.Nuovo("DIM_BIM_IMPORT\n" + file + "\n");
            CommandHost.Load(typeof(SectionCommands).Assembly);
            CommandHost.RunScript();
            using var tr = doc.Database.TransactionManager.StartTransaction();
            var table = (DimStyleTable)tr.GetObject(doc.Database.DimStyleTableId, OpenMode.ForRead);
            var rec = (DimStyleTableRecord)tr.GetObject(table["EVROTEC_DIM"], OpenMode.ForRead);
            // A drawing in metres: the 2.5 mm text and 2 mm arrows of the file become 0.0025 and 0.002.
            Assert.Equal(0.0025, rec.Dimtxt, 9);
            Assert.Equal(0.002, rec.Dimasz, 9);
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact]
    public void DimBimSetCenter_CentroManualePoiQuoteEPoiAutomatico()
    {
        var doc = Disegno.Nuovo("DIM_BIM_SETCENTER\n2,5\nDIM_BIM\n-1,-1\n5,1\nDIM_BIM_SETCENTER\n\n");
        Wall3DTests.AggiungiMuro(doc.Database, 0.5);
        CommandHost.Load(typeof(SectionCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("Dim Bim Msg Center Manual: 2 5", Disegno.Uscita);
        Assert.Contains("Generate 3 quote su 3 entità (0 aperture)", Disegno.Uscita);
        Assert.Equal(3, Quote(doc.Database).Count(d => d.Layer == "WALLS_DIM_H"));
        // Enter at DIM_BIM_SETCENTER goes back to the automatic centre.
        Assert.EndsWith("Dim Bim Msg Center Auto", Disegno.Uscita.Substring(0, Disegno.Uscita.IndexOf("\nDrawing", StringComparison.Ordinal)).TrimEnd());
    }

    [Fact]
    public void DimBim_QuadrantiIlMuroInAltoQuotatoSopraQuelloInBassoSotto()
    {
        var doc = Disegno.Nuovo("DIM_BIM\n-1,-1\n5,9\n");
        Wall3DTests.AggiungiMuro(doc.Database, 0);
        // A second, shorter wall 8 above the first one (x 0..4 on y 0): x 1..3 on y 8.
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var line = new Line(new Point3d(1, 8, 0), new Point3d(3, 8, 0)) { Layer = "MURI" };
            ObjectId id = ms.AppendEntity(line);
            tr.AddNewlyCreatedDBObject(line, true);
            new WallFactory(doc.Database).WithStyle("CLS_30").WithHeight(3.0).WithJustification(0).Register(id, tr);
            Wall3DTests.ComeNelDwg(tr, id);
            tr.Commit();
        }
        CommandHost.Load(typeof(SectionCommands).Assembly);
        CommandHost.RunScript();

        // Quadrants split on y 4, the middle of the walls: the lower wall's ends are dimensioned below it,
        // the upper wall's ends above it.
        var orizzontali = Quote(doc.Database).OfType<RotatedDimension>().Where(d => d.Layer == "WALLS_DIM_H").ToList();
        Assert.Contains(orizzontali, d => d.XLine1Point.IsEqualTo(new Point3d(1, 8, 0)) && d.XLine2Point.IsEqualTo(new Point3d(3, 8, 0)) && d.DimLinePoint.Y > 8);
        Assert.All(orizzontali.Where(d => d.DimLinePoint.Y < 0), d => Assert.Equal((0.0, 4.0), (d.XLine1Point.X, d.XLine2Point.X)));
    }

    private static List<Dimension> Quote(Database db)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
        return ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Dimension>().ToList();
    }
}
