using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;

namespace EvroTec.Tests;

public class RailStyleTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    private static void AggiungiRettangolo(Database db, double b, double h)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
        var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
        var pl = new Polyline();
        pl.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0);
        pl.AddVertexAt(1, new Point2d(b, 0), 0, 0, 0);
        pl.AddVertexAt(2, new Point2d(b, h), 0, 0, 0);
        pl.AddVertexAt(3, new Point2d(0, h), 0, 0, 0);
        pl.Closed = true;
        ms.AppendEntity(pl);
        tr.AddNewlyCreatedDBObject(pl, true);
        tr.Commit();
    }

    // The 40 x 8 profile (b x h) defined as style PIATTO_40.
    private static Document ConStile(double b, double h)
    {
        var doc = Disegno.Nuovo();
        CommandHost.Load(typeof(RailStyleCommands).Assembly);
        AggiungiRettangolo(doc.Database, b, h);
        CommandHost.Input = new StringReader("RAIL_STYLE_DEFINE\npiatto_40\nPiatto 40x8\nlast\n");
        CommandHost.RunScript();
        return doc;
    }

    // A railing in PIATTO_40 (in metres) tagged on a 3.6 host on y 100, then RAIL_3D.
    private static Document RinghieraGenerata()
    {
        var doc = ConStile(0.04, 0.008);
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var pl = new Polyline();
            pl.AddVertexAt(0, new Point2d(0, 100), 0, 0, 0); pl.AddVertexAt(1, new Point2d(3.6, 100), 0, 0, 0);
            ms.AppendEntity(pl); tr.AddNewlyCreatedDBObject(pl, true);
            tr.Commit();
            CommandHost.Input = new StringReader("RAIL_TAG\n" + pl.Handle + "\nPIATTO_40\nPIATTO_40\n1\n0.9\n1.2\n0.05\n90\n\n\n\nRAIL_3D\n");
        }
        CommandHost.RunScript();
        return doc;
    }

    [Fact]
    public void RailStyleDefine_SalvaIlProfiloNelDisegnoEListLoMostra()
    {
        // Name in lower case (stored upper case), description, profile polyline; then a second
        // definition of the same name answered "No" leaves the first one.
        var doc = Disegno.Nuovo("piatto_40\nPiatto 40x8\nlast\npiatto_40\n\nlast\nNo\n");
        CommandHost.Load(typeof(RailStyleCommands).Assembly);
        AggiungiRettangolo(doc.Database, 40, 8);

        Assert.True(CommandHost.Execute("RAIL_STYLE_DEFINE"));
        Assert.Contains("Stile 'PIATTO_40' definito", Disegno.Uscita);
        Assert.True(CommandHost.Execute("RAIL_STYLE_DEFINE"));
        Assert.Contains("Operazione annullata", Disegno.Uscita);

        Assert.True(CommandHost.Execute("RAIL_STYLE_LIST"));
        string uscita = Disegno.Uscita;
        Assert.Contains("Section Style DB (1 stili)", uscita);
        Assert.Contains("PIATTO_40", uscita);
        Assert.Contains("Polyline v=4", uscita);
        Assert.Contains("Piatto 40x8", uscita);
    }

    [Fact]
    public void RailTag_CorrimanoSullaCurvaHostConLoStileDefinito()
    {
        var doc = ConStile(40, 8);
        string host;
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var pl = new Polyline();
            pl.AddVertexAt(0, new Point2d(0, 100), 0, 0, 0); pl.AddVertexAt(1, new Point2d(4000, 100), 0, 0, 0);
            ms.AppendEntity(pl); tr.AddNewlyCreatedDBObject(pl, true);
            host = pl.Handle.ToString();
            tr.Commit();
        }
        CommandHost.Input = new StringReader("RAIL_TAG\n" + host + "\nPIATTO_40\nPIATTO_40\n1\n0.9\n1.2\n0.05\n90\n\n\n\nRAIL_LIST\n");
        CommandHost.RunScript();

        // The railing record on the host (listed by RAIL_LIST, waiting for RAIL_3D) and its 2D label at mid-length.
        Assert.Contains("RAIL_TAG completato su layer '0'.", Disegno.Uscita);
        string lista = Disegno.Uscita.Substring(Disegno.Uscita.IndexOf("Command: RAIL_LIST", StringComparison.Ordinal));
        Assert.Contains("[BIM_RINGHIERA_" + host + "]", lista);
        Assert.Contains("Stato    : NEEDS_REGEN", lista);
        Assert.Contains("Corrimano: PIATTO_40  H=1", lista);
        Assert.Contains("Passo    : 1.2  Offset=0.05", lista);
        // The record keeps the railing's 2D layer, the level's _RNG2D, as the label's.
        Assert.Contains("Layer2D  : 0_RNG2D", lista);
        using var tr2 = doc.Database.TransactionManager.StartTransaction();
        var ms2 = (BlockTableRecord)tr2.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
        var etichetta = Assert.Single(ms2.Cast<ObjectId>().Select(id => tr2.GetObject(id, OpenMode.ForRead)).OfType<DBText>());
        Assert.Equal("0_RNG2D", etichetta.Layer);
        Assert.Equal(new Point3d(2000, 100, 0), etichetta.Position);
    }

    [Fact]
    public void RailTag_SecondaCurvaSulloStessoLayer_LasciaIl2dDellAltraRinghiera()
    {
        var doc = ConStile(40, 8);
        string a, b;
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var pa = new Line(new Point3d(0, 100, 0), new Point3d(4000, 100, 0));
            ms.AppendEntity(pa); tr.AddNewlyCreatedDBObject(pa, true);
            var pb = new Line(new Point3d(0, 3000, 0), new Point3d(2000, 3000, 0));
            ms.AppendEntity(pb); tr.AddNewlyCreatedDBObject(pb, true);
            a = pa.Handle.ToString(); b = pb.Handle.ToString();
            tr.Commit();
        }
        const string parametri = "\nPIATTO_40\nPIATTO_40\n1\n0.9\n1.2\n0.05\n90\n";
        // The second host, then the first one tagged again: each railing keeps (or renews) only its own outline and label.
        CommandHost.Input = new StringReader("RAIL_TAG\n" + a + parametri + "RAIL_TAG\n" + b + parametri + "RAIL_TAG\n" + a + parametri);
        CommandHost.RunScript();

        using var tr2 = doc.Database.TransactionManager.StartTransaction();
        var ms2 = (BlockTableRecord)tr2.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
        var su2d = ms2.Cast<ObjectId>().Select(id => (Entity)tr2.GetObject(id, OpenMode.ForRead)).Where(e => e.Layer == "0_RNG2D").ToList();
        Assert.Equal(2, su2d.OfType<Line>().Count());
        Assert.Equal(new[] { new Point3d(1000, 3000, 0), new Point3d(2000, 100, 0) },
            su2d.OfType<DBText>().Select(t => t.Position).OrderBy(p => p.X));
    }

    [Fact]
    public void Rail3D_MontantiECorrimanoSulLayerRng3d()
    {
        var doc = RinghieraGenerata();

        Assert.Contains("5 montanti, 6 solidi → '0_RNG3D'.", Disegno.Uscita);
        Assert.Contains("RAIL_3D completato: 1 OK.", Disegno.Uscita);
        using var tr2 = doc.Database.TransactionManager.StartTransaction();
        var ms2 = (BlockTableRecord)tr2.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
        var solidi = ms2.Cast<ObjectId>().Select(id => tr2.GetObject(id, OpenMode.ForRead)).OfType<Solid3d>().ToList();
        Assert.Equal(6, solidi.Count);
        Assert.All(solidi, s => Assert.Equal("0_RNG3D", s.Layer));
        // The handrail: the 40 x 8 profile carried 3.6 along the host, centred 5 cm off it at the handrail's height.
        var corrimano = solidi.Single(s => s.GeometricExtents.MaxPoint.X - s.GeometricExtents.MinPoint.X > 1);
        Assert.Equal(0.04 * 0.008 * 3.6, corrimano.MassProperties.Volume, 12);
        Assert.True(corrimano.GeometricExtents.MinPoint.IsEqualTo(new Point3d(0, 100.03, 0.996)));
        Assert.True(corrimano.GeometricExtents.MaxPoint.IsEqualTo(new Point3d(3.6, 100.07, 1.004)));
    }

    [Fact]
    public void RailRegen_StileMancante_LasciaISolidiGiaGenerati()
    {
        var doc = RinghieraGenerata();
        Assert.Contains("RAIL_3D completato: 1 OK.", Disegno.Uscita);

        // The drawing loses its section styles; regenerating the railing then fails and keeps its solids.
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            EvroTec.Core.BIM.SectionStyleRepository.Purge(doc.Database, tr, new HashSet<string>());
            tr.Commit();
        }
        CommandHost.Input = new StringReader("RAIL_REGEN\n");
        CommandHost.RunScript();

        Assert.Contains("stile montante 'PIATTO_40' non trovato.", Disegno.Uscita);
        Assert.Contains("RAIL_REGEN completato: 0 OK, 1 errori.", Disegno.Uscita);
        using var tr2 = doc.Database.TransactionManager.StartTransaction();
        var ms2 = (BlockTableRecord)tr2.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
        Assert.Equal(6, ms2.Cast<ObjectId>().Select(id => tr2.GetObject(id, OpenMode.ForRead)).OfType<Solid3d>().Count(s => s.Layer == "0_RNG3D"));
    }
}

