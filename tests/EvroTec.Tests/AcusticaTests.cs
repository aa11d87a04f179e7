using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.AcustiQ.Commands;
using EvroTec.Modules.Compute;

namespace EvroTec.Tests;

/// <summary>Acoustics through the 030 kernel and the 050 SQLite catalogue: ACUSTIQ_ASSIGN, ACUSTIQ_RUN.</summary>
public class AcusticaTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "evrotec_acu_" + Guid.NewGuid().ToString("N"));

    public AcusticaTests() => Directory.CreateDirectory(dir);

    public void Dispose()
    {
        CommandHost.Reset();
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        Directory.Delete(dir, true);
    }

    [Fact]
    public void AcustiqAssign_ElencaIlCatalogoLocaleEAssegnaLAssemblyAlMuro()
    {
        var doc = Disegno.Nuovo();
        doc.Database.Filename = Path.Combine(dir, "casa.dwg");
        ObjectId muro = Wall3DTests.AggiungiMuro(doc.Database, 0);
        CommandHost.Input = new StringReader("ACUSTIQ_ASSIGN\nWall\n" + muro.Handle + "\nlocal:DEFAULT_WALL_HEAVY\n\n");
        CommandHost.Load(typeof(AcustiQCommands).Assembly);
        CommandHost.RunScript();

        // The local catalogue is made beside the drawing and seeded with the default assemblies.
        Assert.True(File.Exists(Path.Combine(dir, "acustiq_catalog.db")));
        Assert.Contains("4 assembly disponibili", Disegno.Uscita);
        Assert.Contains("local:DEFAULT_WALL_HEAVY — DEFAULT — Parete in laterizio pieno (segnaposto)  Rw=52.0dB", Disegno.Uscita);
        Assert.Contains($"Handle {muro.Handle}: assegnato a 'local:DEFAULT_WALL_HEAVY'", Disegno.Uscita);
        Assert.Contains("Completato — 1 elementi assegnati", Disegno.Uscita);
    }

    [Fact]
    public void AcustiqRun_DueVaniSeparatiDalMuroDiCatalogo_RwDelKernelNelReport()
    {
        var doc = Disegno.Nuovo();
        doc.Database.Filename = Path.Combine(dir, "casa.dwg");
        // A centred 0.30 wall on y = 0 and two rooms bounded by its faces, as VANO_ADD registers them.
        ObjectId muro = Wall3DTests.AggiungiMuro(doc.Database, 0.5);
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            foreach (double y in new[] { -3.0, 3.0 })
            {
                double f = Math.Sign(y) * 0.15;
                var pl = new Polyline { Layer = "MURI" };
                pl.AddVertexAt(0, new Point2d(0, f), 0, 0, 0); pl.AddVertexAt(1, new Point2d(4, f), 0, 0, 0);
                pl.AddVertexAt(2, new Point2d(4, y), 0, 0, 0); pl.AddVertexAt(3, new Point2d(0, y), 0, 0, 0);
                pl.Closed = true;
                ms.AppendEntity(pl); tr.AddNewlyCreatedDBObject(pl, true);
            }
            tr.Commit();
        }
        var vani = new List<ObjectId>();
        foreach (string p in new[] { "2,-1.5", "2,1.5" })
        {
            CommandHost.Input = new StringReader(p + "\n");
            vani.Add(VanoCommandsV2.ExecuteVanoAddV2(doc));
        }
        CommandHost.Input = new StringReader("ACUSTIQ_ASSIGN\nWall\n" + muro.Handle + "\nlocal:DEFAULT_WALL_HEAVY\n\n");
        CommandHost.Load(typeof(AcustiQCommands).Assembly);
        CommandHost.RunScript();
        using (var tr = doc.Database.TransactionManager.StartTransaction()) { Wall3DTests.ComeNelDwg(tr, muro); tr.Commit(); }

        CommandHost.Input = new StringReader("ACUSTIQ_RUN\nACUSTIQ_WALL_DIAG\n");
        CommandHost.RunScript();

        Assert.Contains("1 adiacenze vano-vano", Disegno.Uscita);
        Assert.Contains("Report completo: 1 verifiche (1 risolte, 0 solo screening)", Disegno.Uscita);
        string report = File.ReadAllText(Assert.Single(Directory.GetFiles(dir, "ACUSTIQ_RUN_*.txt")));
        Assert.Contains($"— {vani[1].Handle} ↔ {vani[0].Handle} (diretto: {muro.Handle})", report);
        // No junctions, so no flanking: R'w is the catalogue's laboratory Rw of the heavy wall.
        Assert.Contains("RDd = 52.0 dB   R'w = 52.0 dB   [risolto]", report);
        Assert.Contains("Fonti Rw utilizzate: Catalog=1", report);
        // ACUSTIQ_WALL_DIAG prints the wall with the two rooms it bounds.
        Assert.Contains($"— {muro.Handle}: Start=(0.000, 0.000)  End=(4.000, 0.000)  →  vani: {vani[0].Handle}, {vani[1].Handle}", Disegno.Uscita);
    }
}
