using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;
using EvroTec.Core.BIM.Data;

namespace EvroTec.Tests;

/// <summary>Pillars typed in the host: PIL_BLOCK_LIST, PIL_BLOCK_INSERT, PIL_BLOCK_IMPORT; PILLAR_LOFT (+_LIST, _REGEN, _REMOVE, _SHELL_EDIT).</summary>
public class PilastriTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    /// <summary>Block PIL_30x40 holding a closed 0.30 x 0.40 outline on layer _VOID.</summary>
    internal static void BloccoPilastro(Database db)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
        var l = new LayerTableRecord { Name = "_VOID" }; lt.Add(l); tr.AddNewlyCreatedDBObject(l, true);
        var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
        var btr = new BlockTableRecord { Name = "PIL_30x40" };
        bt.Add(btr); tr.AddNewlyCreatedDBObject(btr, true);
        var pl = new Polyline { Layer = "_VOID" };
        pl.AddVertexAt(0, new Point2d(-0.15, -0.2), 0, 0, 0); pl.AddVertexAt(1, new Point2d(0.15, -0.2), 0, 0, 0);
        pl.AddVertexAt(2, new Point2d(0.15, 0.2), 0, 0, 0); pl.AddVertexAt(3, new Point2d(-0.15, 0.2), 0, 0, 0);
        pl.Closed = true;
        btr.AppendEntity(pl); tr.AddNewlyCreatedDBObject(pl, true);
        tr.Commit();
    }

    [Fact]
    public void PilBlockInsert_PilastroNelPuntoRuotatoETaggatoPoiListato()
    {
        var doc = Disegno.Nuovo();
        BloccoPilastro(doc.Database);
        Wall3DTests.AggiungiMuro(doc.Database, 0.5);
        // Level MURI at 0..3; the pillar at (3,2), turned towards (4,3): 45°.
        CommandHost.Input = new StringReader("LEVEL_SET\n0\n3\nPIL_BLOCK_INSERT\n3,2\n4,3\nPIL_BLOCK_LIST\n");
        CommandHost.Load(typeof(PillarBlockCommands).Assembly);
        CommandHost.RunScript();

        string o = Disegno.Uscita;
        Assert.Contains("Unico blocco disponibile: \"PIL_30x40\"", o);
        Assert.Contains("Rot=45.0°", o);
        Assert.Contains("PIL_30x40 ✓_VOID [0.30×0.40m] | 1 ins.", o);
        using var tr = doc.Database.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
        var br = Assert.Single(ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>());
        Assert.Equal(new Point3d(3, 2, 0), br.Position);
        Assert.Equal(Math.PI / 4, br.Rotation, 9);
        Assert.Equal("MURI", br.Layer);
        Assert.Equal("PIL_30x40", PillarRepository.Load(tr, br.ObjectId).BlockName);
    }

    [Fact]
    public void PilBlockImport_FileAssenteNonImportaNulla()
    {
        string file = Path.Combine(Path.GetTempPath(), "evrotec_nessuno_" + Guid.NewGuid().ToString("N") + ".dwg");
        Disegno.Nuovo("PIL_BLOCK_IMPORT\n" + file + "\n");
        CommandHost.Load(typeof(PillarBlockCommands).Assembly);
        CommandHost.RunScript();
        Assert.Contains("Errore: file non trovato", Disegno.Uscita);
    }

    private static List<Solid3d> Solidi(Database db, string layer)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
        return ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Solid3d>().Where(x => x.Layer == layer).ToList();
    }

    /// <summary>Two sections on LIV1 (1 x 1 at the base, 0.5 x 0.5 at +3), lofted smooth and solid; returns the first handle.</summary>
    private static string Loft(Database db, string poi)
    {
        string a = SolaiTests.Contorno(db, 1, 1);
        string b = SolaiTests.Contorno(db, 0.5, 0.5);
        CommandHost.Input = new StringReader("PILLAR_LOFT\n" + a + "\n0\n" + b + "\n3\n\n\n\n" + poi);
        CommandHost.Load(typeof(PillarLoftCommand).Assembly);
        CommandHost.RunScript();
        return a;
    }

    [Fact]
    public void PillarLoft_GruppoDiDueSezioniSulLayerPi3dEListato()
    {
        var doc = Disegno.Nuovo();
        Loft(doc.Database, "PILLAR_LOFT_LIST\n");

        Assert.Contains("Pilastro loftato PL_LIV1_1 generato", Disegno.Uscita);
        Assert.Contains("Gruppo: PL_LIV1_1  Tipo: Smooth  Sezioni: 2  Forma: Pieno", Disegno.Uscita);
        Assert.Contains("[1] Handle 0x102  OffsetZ=3.00m  (Z=3.00m)", Disegno.Uscita);
        // Lofted from the 1 x 1 base to the 0.5 x 0.5 section 3 m up: a frustum of 3/3 (1 + 0.25 + 0.5).
        var pilastro = Assert.Single(Solidi(doc.Database, "LIV1_PI3D"));
        Assert.Equal(1.75, pilastro.MassProperties.Volume, 9);
        Assert.Equal(new Point3d(0, 0, 0), pilastro.GeometricExtents.MinPoint);
        Assert.Equal(new Point3d(1, 1, 3), pilastro.GeometricExtents.MaxPoint);
    }

    [Fact]
    public void PillarLoftRegen_SostituisceIlSolidoDelGruppo()
    {
        var doc = Disegno.Nuovo();
        Loft(doc.Database, "PILLAR_LOFT_REGEN\n");

        Assert.Contains("PILLAR_LOFT_REGEN: 1 pilastri loftati rigenerati su LIV1_PI3D", Disegno.Uscita);
        Assert.Single(Solidi(doc.Database, "LIV1_PI3D"));
    }

    [Fact]
    public void PillarLoftRemove_TogliGruppoESolidoLasciaLeSezioni()
    {
        var doc = Disegno.Nuovo();
        string a = Loft(doc.Database, "");
        CommandHost.Input = new StringReader("PILLAR_LOFT_REMOVE\n" + a + "\nPILLAR_LOFT_LIST\n");
        CommandHost.RunScript();

        Assert.Contains("Gruppo PL_LIV1_1 rimosso", Disegno.Uscita);
        Assert.Contains("Nessun gruppo loft su \"LIV1\".", Disegno.Uscita);
        Assert.Empty(Solidi(doc.Database, "LIV1_PI3D"));
    }

    [Fact]
    public void PillarLoftShellEdit_GuscioNelNodPoiRigenerato()
    {
        var doc = Disegno.Nuovo();
        string a = Loft(doc.Database, "");
        CommandHost.Input = new StringReader("PILLAR_LOFT_SHELL_EDIT\n" + a + "\nShell\n0.15\nPILLAR_LOFT_LIST\n");
        CommandHost.RunScript();

        Assert.Contains("Shell aggiornato: attivo — 0.150m", Disegno.Uscita);
        // The edit queues PILLAR_LOFT_REGEN; the list reads the shell back from the NOD.
        Assert.Contains("PILLAR_LOFT_REGEN: 1 pilastri loftati rigenerati", Disegno.Uscita);
        Assert.Contains("Gruppo: PL_LIV1_1  Tipo: Smooth  Sezioni: 2  Forma: Shell 0.150m", Disegno.Uscita);
        Assert.Single(Solidi(doc.Database, "LIV1_PI3D"));
    }
}
