using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM;
using EvroTec.Core.BIM.Commands;

namespace EvroTec.Tests;

/// <summary>Other modelling commands typed in the host: BIM_EXPLODE, BIM_SOLID_TAG (+_LIST), EVROTEC_VRT/ORZ, FACEUNWRAP/APPLYDRILLING, CURCOUNTER, TEXT_COUNTER.</summary>
public class ExtraTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    private static List<Entity> Entita(Database db, out Transaction tr)
    {
        tr = db.TransactionManager.StartTransaction();
        var t = tr;
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
        return ms.Cast<ObjectId>().Select(id => (Entity)t.GetObject(id, OpenMode.ForRead)).ToList();
    }

    private static string Scatola(Database db)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
        var pl = new Polyline();
        pl.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0); pl.AddVertexAt(1, new Point2d(2, 0), 0, 0, 0);
        pl.AddVertexAt(2, new Point2d(2, 1), 0, 0, 0); pl.AddVertexAt(3, new Point2d(0, 1), 0, 0, 0);
        pl.Closed = true;
        var s3 = new Solid3d();
        s3.CreateExtrudedSolid(pl, new Vector3d(0, 0, 3), new SweepOptions());
        ms.AppendEntity(s3); tr.AddNewlyCreatedDBObject(s3, true);
        tr.Commit();
        return s3.Handle.ToString();
    }

    [Fact]
    public void BimExplode_IlMuroDiventaIlSuoContornoSulLayerExp()
    {
        var doc = Disegno.Nuovo("BIM_EXPLODE\n\n");
        Wall3DTests.AggiungiMuro(doc.Database, 0.5);
        CommandHost.Load(typeof(BimExplodeCommand).Assembly);
        CommandHost.RunScript();

        Assert.Contains("Bim Explode Msg Created: 4", Disegno.Uscita);
        var ents = Entita(doc.Database, out var tr);
        using (tr)
        {
            var linee = ents.OfType<Line>().Where(l => l.Layer == "MURI_EXP").ToList();
            Assert.Equal(4, linee.Count);
            // The 4 m wall, 0.30 thick, centred on its line.
            Assert.Equal(2 * 4 + 2 * 0.30, linee.Sum(l => l.Length), 9);
            Assert.Contains(linee, l => l.StartPoint.IsEqualTo(new Point3d(0, 0.15, 0)) && l.EndPoint.IsEqualTo(new Point3d(4, 0.15, 0)));
        }
    }

    [Fact]
    public void BimSolidTag_TipoPianoEDescrizioneSulSolidoPoiLista()
    {
        var doc = Disegno.Nuovo();
        string s = Scatola(doc.Database);
        CommandHost.Input = new StringReader("BIM_SOLID_TAG\n" + s + "\nColumn\nPiano1\nPilastro C1\nBIM_SOLID_TAG_LIST\n");
        CommandHost.Load(typeof(BimSolidTagCommand).Assembly);
        CommandHost.RunScript();

        Assert.Contains("Solidi taggati : 1", Disegno.Uscita);
        Assert.Contains("Tipo IFC   : IfcColumn", Disegno.Uscita.Substring(Disegno.Uscita.IndexOf("BIM Solid Tag List")));
        var ents = Entita(doc.Database, out var tr);
        using (tr)
            Assert.Equal(new SolidTagParams("IfcColumn", "Pilastro C1", "Piano1"), SolidTagRepository.Load(tr, Assert.Single(ents.OfType<Solid3d>())));
    }

    [Fact]
    public void EvrotecVrtOrz_UnaSolaLineaPerComando()
    {
        var doc = Disegno.Nuovo();
        string c = SolaiTests.Contorno(doc.Database, 10, 6);
        CommandHost.Input = new StringReader("EVROTEC_PRSP\n" + c + "\nEVROTEC_VRT\n4,2\n\nEVROTEC_ORZ\n3,5\n\n");
        CommandHost.Load(typeof(RoofCommands).Assembly);
        CommandHost.RunScript();

        var ents = Entita(doc.Database, out var tr);
        using (tr)
        {
            var linee = ents.OfType<Polyline>().Where(p => p.Layer == "LIV1_PRSP")
                .Select(p => (p.GetPoint2dAt(0).X, p.GetPoint2dAt(0).Y, p.GetPoint2dAt(1).X, p.GetPoint2dAt(1).Y)).OrderBy(t => t.Item2).ToList();
            // VRT: the vertical through (4,2); ORZ: the horizontal through (3,5); each cut at the boundary.
            Assert.Equal(new[] { (4.0, 0.0, 4.0, 6.0), (0.0, 5.0, 10.0, 5.0) }, linee);
        }
    }

    /// <summary>
    /// FACEUNWRAP finds the solid nearest the picked point, takes its side face nearest the pick (the 2 x 3 face on
    /// y = 0, facing -Y) and lays it flat at the insertion point; APPLYDRILLING then cuts the circle drawn on the
    /// flat copy into the solid.
    /// </summary>
    [Fact]
    public void FaceUnwrapApplyDrilling_FacciaLateraleStesaEForoApplicato()
    {
        var doc = Disegno.Nuovo();
        Scatola(doc.Database);
        CommandHost.Input = new StringReader("FACEUNWRAP\n1,-0.5\n10,0\n");
        CommandHost.Load(typeof(FaceUnwrapCommand).Assembly);
        CommandHost.RunScript();

        Assert.Contains("Solido trovato – dist. XY: 0.500", Disegno.Uscita);
        Assert.Contains("Facce totali: 6", Disegno.Uscita);
        Assert.Contains("Tipo: Planar  Normale: (0,-1,0)", Disegno.Uscita);
        Assert.Contains("Unwrap sessione [1] completato.", Disegno.Uscita);
        string flat, hole;
        var ents = Entita(doc.Database, out var tr);
        using (tr)
        {
            var pl = Assert.Single(ents.OfType<Polyline>());
            Assert.Equal("UNWRAP", pl.Layer);
            Assert.Equal(new[] { new Point2d(10, 0), new Point2d(12, 0), new Point2d(12, 3), new Point2d(10, 3) },
                Enumerable.Range(0, pl.NumberOfVertices).Select(pl.GetPoint2dAt));
            flat = pl.Handle.ToString();
            // The solid keeps the session: its number, the face's origin and normal, the flat copy's handle.
            var xd = ents.OfType<Solid3d>().Single().GetXDataForApplication("UNWRAP_SOLID").AsArray();
            Assert.Equal(new object[] { 1, 1, 0.0, 0.0, 0.0, 0.0, -1.0, 0.0 }, xd.Skip(1).Take(8).Select(v => v.Value));
            Assert.Equal(flat, xd.Last().Value);
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var c = new Circle(new Point3d(11, 1, 0), Vector3d.ZAxis, 0.25) { Layer = "UNWRAP_DRILLING" };
            ms.AppendEntity(c); tr.AddNewlyCreatedDBObject(c, true);
            hole = c.Handle.ToString();
            tr.Commit();
        }

        CommandHost.Input = new StringReader("APPLYDRILLING\n" + flat + "\n" + hole + "\n0.5\n");
        CommandHost.RunScript();
        Assert.Contains("Foratura 1 applicata.", Disegno.Uscita);
        Assert.Contains("1 forature applicate.", Disegno.Uscita);
    }

    [Fact]
    public void CurCounter_ValoreDigitatoPoiInvioLoTiene()
    {
        Disegno.Nuovo("CURCOUNTER\n41\nCURCOUNTER\n\n");
        CommandHost.Load(typeof(CounterCommand).Assembly);
        CommandHost.RunScript();

        Assert.Equal(41, CounterCommand.CurCounter);
        Assert.Contains("CURCOUNTER = 41 (il prossimo testo riceverà 42)", Disegno.Uscita);
    }

    [Fact]
    public void TextCounter_TestoEMTestoRicevonoINumeriSeguenti()
    {
        var doc = Disegno.Nuovo();
        CommandHost.Load(typeof(CounterCommand).Assembly);
        ObjectId t, m;
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var dt = new DBText { TextString = "x", Position = new Point3d(0, 0, 0), Height = 1 };
            t = ms.AppendEntity(dt); tr.AddNewlyCreatedDBObject(dt, true);
            var mt = new MText { Contents = "y", Location = new Point3d(5, 0, 0) };
            m = ms.AppendEntity(mt); tr.AddNewlyCreatedDBObject(mt, true);
            tr.Commit();
        }
        CommandHost.Input = new StringReader("CURCOUNTER\n7\nTEXT_COUNTER\n" + t.Handle + "\nTEXT_COUNTER\n" + m.Handle + "\n");
        CommandHost.RunScript();

        Assert.Equal(9, CounterCommand.CurCounter);
        Assert.Contains("Contenuto = 9  (CURCOUNTER = 9)", Disegno.Uscita);
        using var t2 = doc.Database.TransactionManager.StartTransaction();
        Assert.Equal("8", ((DBText)t2.GetObject(t, OpenMode.ForRead)).TextString);
        Assert.Equal("9", ((MText)t2.GetObject(m, OpenMode.ForRead)).Contents);
    }
}
