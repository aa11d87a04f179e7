using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;

namespace EvroTec.Tests;

/// <summary>Landings and ramps typed in the host: LANDING_EDIT, LANDING_3D, RAMP_ADD + RAMP_LIST, RAMP_3D, RAMP_EDIT, RAMP_REGEN, RAMP_WALL_ADD.</summary>
public class RampeTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    private static List<Entity> Entita(Database db)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
        return ms.Cast<ObjectId>().Select(id => (Entity)tr.GetObject(id, OpenMode.ForRead)).ToList();
    }

    /// <summary>
    /// A 10 m open axis on LIV1 (current layer, no level) and the answers of RAMP_ADD: start 0, axis side 0.6 + 0.6,
    /// rise 0.5, then <paramref name="solette"/> from the start slab on (by default no slab (0), the end slab, the interval).
    /// </summary>
    private static string Rampa(Database db, string solette = "0\n\n\n")
    {
        SolaiTests.Contorno(db, 1, 1);
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
        var pl = new Polyline { Layer = "LIV1" };
        pl.AddVertexAt(0, new Point2d(0, 5), 0, 0, 0); pl.AddVertexAt(1, new Point2d(10, 5), 0, 0, 0);
        ms.AppendEntity(pl); tr.AddNewlyCreatedDBObject(pl, true);
        tr.Commit();
        return "RAMP_ADD\n" + pl.Handle + "\n0\nR1\n\n\n\n0.5\n" + solette;
    }

    [Fact]
    public void LandingEdit_NomeEQuotaNuoviNelRecordENellEtichetta()
    {
        var doc = Disegno.Nuovo();
        string c = SolaiTests.Contorno(doc.Database, 1.2, 1.2);
        CommandHost.Input = new StringReader("LANDING_ADD\n" + c + "\n1.7\nP1\n0.2\nLANDING_EDIT\n" + c + "\nP2\n2.0\n\nLANDING_LIST\n");
        CommandHost.Load(typeof(StairCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("Landing Edit Msg Z Thickness: 1.8 2 0.2", Disegno.Uscita);
        Assert.Matches(@"\[\s*" + c + @"\] P2\s+LIV1\s+2\.00m\s+1\.80m\s+0\.20m", Disegno.Uscita);
        var testo = Assert.Single(Entita(doc.Database).OfType<DBText>());
        Assert.Equal("P2  Z=2.00m  sp=0.20m", testo.TextString);
    }

    /// <summary>The outline drawn at 0, or raised to 1.00: either way the landing stands at its own heights.</summary>
    [Theory]
    [InlineData(0.0)]
    [InlineData(1.0)]
    public void Landing3D_SolidoDelPianerottoloSulLayerStl(double quotaContorno)
    {
        var doc = Disegno.Nuovo();
        string c = SolaiTests.Contorno(doc.Database, 1.2, 1.2);
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var pl = (Polyline)tr.GetObject(doc.Database.GetObjectId(false, new Handle(Convert.ToInt64(c, 16)), 0), OpenMode.ForWrite);
            pl.Elevation = quotaContorno;
            tr.Commit();
        }
        CommandHost.Input = new StringReader("LANDING_ADD\n" + c + "\n1.7\nP1\n0.2\nLANDING_3D\n");
        CommandHost.Load(typeof(StairCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("LANDING_3D — \"LIV1\" → \"LIV1_STL\"", Disegno.Uscita);
        // The outline extruded from the landing's bottom (1.50) to its top (1.70).
        Assert.Contains("Landing3d Msg Done: 1", Disegno.Uscita);
        var solido = Assert.Single(Entita(doc.Database).OfType<Solid3d>());
        Assert.Equal("LIV1_STL", solido.Layer);
        Assert.Equal(1.2 * 1.2 * 0.2, solido.MassProperties.Volume, 9);
        Assert.Equal(new Point3d(0, 0, 1.5), solido.GeometricExtents.MinPoint);
        Assert.Equal(new Point3d(1.2, 1.2, 1.7), solido.GeometricExtents.MaxPoint);
    }

    [Fact]
    public void RampAdd_PendenzaEPiantaDallAsseEListata()
    {
        var doc = Disegno.Nuovo();
        CommandHost.Input = new StringReader(Rampa(doc.Database) + "RAMP_LIST\n");
        CommandHost.Load(typeof(RampCommands).Assembly);
        CommandHost.RunScript();

        // 0.5 m over 10 m: 5 %; the plan is 1.2 wide around the axis.
        Assert.Contains("Rise          : 0.500 m  (5.0%)", Disegno.Uscita);
        Assert.Contains("\"R1\" | Axis | L=1.200 m | Rise=0.500 m | Z:0.00→0.50", Disegno.Uscita);
        var ents = Entita(doc.Database);
        Assert.Contains(ents.OfType<DBText>(), t => t.TextString == "R1  ↑5.0%  Z:0.00→0.50");
        var bordi = ents.OfType<Polyline>().Where(p => !p.Closed && p.NumberOfVertices > 2).Select(p => p.GetPoint2dAt(0).Y).OrderBy(y => y);
        Assert.Equal(new[] { 4.4, 5.6 }, bordi.Select(y => Math.Round(y, 9)));
    }

    [Fact]
    public void RampAdd_InvioSullaSolettaInizialePrendeIlDefault()
    {
        var doc = Disegno.Nuovo();
        // Enter at the slabs, the transition and the interval: the start slab takes the 0.15 it shows, the end slab follows it.
        CommandHost.Input = new StringReader(Rampa(doc.Database, "\n\n\n\n") + "RAMP_LIST\n");
        CommandHost.Load(typeof(RampCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("\"R1\" | Axis | L=1.200 m | Rise=0.500 m | Z:0.00→0.50 | Slab:0.150/0.150", Disegno.Uscita);
    }

    [Fact]
    public void Ramp3D_RigeneraLaPiantaSenzaDoppioni()
    {
        var doc = Disegno.Nuovo();
        CommandHost.Input = new StringReader(Rampa(doc.Database));
        CommandHost.Load(typeof(RampCommands).Assembly);
        CommandHost.RunScript();
        int prima = Entita(doc.Database).Count;

        CommandHost.Input = new StringReader("RAMP_3D\n");
        CommandHost.RunScript();

        // The plan drawn by RAMP_ADD (9 entities tagged RAMP_SRC) is purged and drawn again, and the slab is lofted
        // along the ramp: 10 long, 1.2 wide, rising to 0.50 (no slab thickness: the 0.1 mm floor of the code).
        Assert.Contains("Purged               : 9", Disegno.Uscita);
        var ents = Entita(doc.Database);
        Assert.Equal(prima + 1, ents.Count);
        var soletta = Assert.Single(ents.OfType<Solid3d>());
        Assert.Equal("LIV1_RMP3D", soletta.Layer);
        Assert.Equal(new Point3d(0, 4.4, -1e-4), soletta.GeometricExtents.MinPoint);
        Assert.Equal(new Point3d(10, 5.6, 0.5), soletta.GeometricExtents.MaxPoint);
    }

    [Fact]
    public void RampEdit_NomeQuotaESolettaNuoviELaPiantaRifatta()
    {
        var doc = Disegno.Nuovo();
        string add = Rampa(doc.Database);
        string asse = add.Split('\n')[1];
        // Name R2, offsets and base kept, top 1.0, slab 0.2 at the start, the rest kept.
        CommandHost.Input = new StringReader(add + "RAMP_EDIT\n" + asse + "\nR2\n\n\n\n1.0\n0.2\n\n\n\nRAMP_LIST\n");
        CommandHost.Load(typeof(RampCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("Rise: 1.000 m  Z:0.00→1.00", Disegno.Uscita);
        Assert.Contains("\"R2\" | Axis | L=1.200 m | Rise=1.000 m | Z:0.00→1.00 | Slab:0.200/0.000", Disegno.Uscita);
        // The 9 plan entities of RAMP_ADD are purged and the plan drawn again for the new rise.
        Assert.Contains("Purged               : 9", Disegno.Uscita);
        var ents = Entita(doc.Database);
        Assert.DoesNotContain(ents.OfType<DBText>(), t => t.TextString.StartsWith("R1"));
        Assert.Contains(ents.OfType<DBText>(), t => t.TextString == "R2  ↑10.0%  Z:0.00→1.00");
    }

    [Fact]
    public void RampRegen_RifaLaRampaDelLayerCorrente()
    {
        var doc = Disegno.Nuovo();
        CommandHost.Input = new StringReader(Rampa(doc.Database) + "RAMP_REGEN\n");
        CommandHost.Load(typeof(RampCommands).Assembly);
        CommandHost.RunScript();

        // The ramp just added is due for regeneration: its plan is purged and drawn once again.
        Assert.Contains("Ramp Regen Msg To Regen: 1 0", Disegno.Uscita);
        Assert.Contains("Purged               : 9", Disegno.Uscita);
        var ents = Entita(doc.Database);
        Assert.Equal(12, ents.Count);
        Assert.Equal("LIV1_RMP3D", Assert.Single(ents.OfType<Solid3d>()).Layer);
    }

    /// <summary>
    /// RAMP_WALL_ADD sweeps the section's region along a spline rail through the ramp's edge: the wall solid
    /// runs the ramp's length on the level's _RMPW3D layer.
    /// </summary>
    [Fact]
    public void RampWallAdd_PivotDellaSezionePoiSweepSulBinario()
    {
        var doc = Disegno.Nuovo();
        string add = Rampa(doc.Database);
        string asse = add.Split('\n')[1];
        string sez;
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var pl = new Polyline();
            pl.AddVertexAt(0, new Point2d(20, 0), 0, 0, 0); pl.AddVertexAt(1, new Point2d(20, 1), 0, 0, 0); pl.AddVertexAt(2, new Point2d(20.2, 1), 0, 0, 0);
            ms.AppendEntity(pl); tr.AddNewlyCreatedDBObject(pl, true);
            sez = pl.Handle.ToString();
            tr.Commit();
        }
        CommandHost.Input = new StringReader(add + "RAMP_WALL_ADD\n" + asse + "\n\n" + sez + "\n20,1.1\n");
        CommandHost.Load(typeof(RampCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("Lato: Sinistra", Disegno.Uscita);
        Assert.Contains("Pivot: vertice [1]  dist:0.100", Disegno.Uscita);
        Assert.DoesNotContain("Region.CreateFromCurves fallita.", Disegno.Uscita);
        Assert.DoesNotContain("CreateSweptSolid fallito", Disegno.Uscita);
        var muro = Assert.Single(Entita(doc.Database).OfType<Solid3d>());
        Assert.Equal("LIV1_RMPW3D", muro.Layer);
        Assert.Equal(0, muro.GeometricExtents.MinPoint.X, 6);
        Assert.Equal(10, muro.GeometricExtents.MaxPoint.X, 6);
    }
}
