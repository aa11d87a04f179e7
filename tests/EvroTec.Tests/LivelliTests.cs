using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Tests;

/// <summary>Levels typed in the host: LEVEL_SET, LEVEL_LIST, WALL_SET_HEIGHT, WALL_OFFSET, LEVEL_ISOLATE, LEVEL_SHOW_ALL; LEVEL_SET_SECONDARY, LEVEL_LIST_SECONDARY, LEVEL_RESTORE_ACTIVE.</summary>
public class LivelliTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    [Fact]
    public void LevelSet_QuotaEAltezzaDelLayerCorrenteEIMuriLaSeguono()
    {
        var doc = Disegno.Nuovo();
        ObjectId muro = Wall3DTests.AggiungiMuro(doc.Database, 0.5);
        CommandHost.Input = new StringReader("LEVEL_SET\n3.2\n3.0\nLEVEL_LIST\nWALL_SET_HEIGHT\n2.5\n");
        CommandHost.Load(typeof(LevelCommands).Assembly);
        CommandHost.RunScript();

        LevelManager.ForceReload(doc.Database);
        Assert.Equal(3.2, LevelManager.Get("MURI").BaseElevation, 9);
        Assert.Equal(6.2, LevelManager.Get("MURI").TopElevation, 9);
        Assert.Contains("  MURI                        3.20m    3.00m    6.20m", Disegno.Uscita);
        Assert.Equal(2.5, Muro(doc.Database, muro).Params.WallHeight, 9);

        // WALL_OFFSET lifts this one wall within its level.
        CommandHost.Input = new StringReader("WALL_OFFSET\n" + muro.Handle + "\n0.4\n2.0\nLEVEL_ISOLATE\nLEVEL_SHOW_ALL\n");
        CommandHost.RunScript();
        var m = Muro(doc.Database, muro);
        Assert.Equal(0.4, m.Params.BaseHeight, 9);
        Assert.Equal(2.0, m.Params.WallHeight, 9);
        Assert.Contains("Z effettiva: 3.60m → 5.60m", Disegno.Uscita);
        Assert.Contains("LEVEL_ISOLATE attivo — layer corrente: \"MURI\"", Disegno.Uscita);
        Assert.Contains("modalità isolation disattivata", Disegno.Uscita);
    }

    /// <summary>The wall's record, as a saved drawing hands it back.</summary>
    private static EvroTec.Core.BIM.Model.WallModel Muro(Database db, ObjectId id)
    {
        using var tr = db.TransactionManager.StartTransaction();
        Wall3DTests.ComeNelDwg(tr, id);
        var model = EvroTec.Core.BIM.Data.WallRepository.Load(tr, id);
        tr.Commit();
        return model;
    }

    [Fact]
    public void LevelSetSecondary_LayerDiSfondoAssociatoEPoiRipristinato()
    {
        var doc = Disegno.Nuovo();
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var lt = (LayerTable)tr.GetObject(doc.Database.LayerTableId, OpenMode.ForWrite);
            var l = new LayerTableRecord { Name = "PIANO_TERRA" }; lt.Add(l); tr.AddNewlyCreatedDBObject(l, true);
            tr.Commit();
        }
        SolaiTests.Contorno(doc.Database, 5, 4);
        CommandHost.Input = new StringReader("LEVEL_SET_SECONDARY\nPIANO_TERRA\nLEVEL_LIST_SECONDARY\n");
        CommandHost.Load(typeof(LevelCommands).Assembly);
        CommandHost.RunScript();

        // The mapping is kept and the underlay goes on at once: the secondary layer is locked.
        Assert.Matches(@"LIV1\s+PIANO_TERRA\s+\[corrente\]\[attivo\]", Disegno.Uscita);
        Assert.True(Strato(doc.Database, "PIANO_TERRA").IsLocked);

        CommandHost.Input = new StringReader("LEVEL_RESTORE_ACTIVE\n");
        CommandHost.RunScript();
        Assert.Contains("LEVEL_RESTORE_ACTIVE: 'PIANO_TERRA' → colori ripristinati, layer sbloccato.", Disegno.Uscita);
        Assert.False(Strato(doc.Database, "PIANO_TERRA").IsLocked);
    }

    private static LayerTableRecord Strato(Database db, string nome)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
        return (LayerTableRecord)tr.GetObject(lt[nome], OpenMode.ForRead);
    }
}
