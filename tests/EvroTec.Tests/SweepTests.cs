using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Modules.Sweep;

namespace EvroTec.Tests;

/// <summary>Sweeps typed in the host: SWEEP_ADD, SWEEP_LIST, SWEEP_3D.</summary>
public class SweepTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    /// <summary>An open path (6 along X, then 4 along Y) and a closed 0.30 x 0.50 section beside it.</summary>
    private static void PercorsoESezione(Database db, out string percorso, out string sezione)
    {
        using (var tr = db.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
            var p = new Polyline();
            p.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0); p.AddVertexAt(1, new Point2d(6, 0), 0, 0, 0); p.AddVertexAt(2, new Point2d(6, 4), 0, 0, 0);
            ms.AppendEntity(p); tr.AddNewlyCreatedDBObject(p, true);
            var s = new Polyline();
            s.AddVertexAt(0, new Point2d(20, 0), 0, 0, 0); s.AddVertexAt(1, new Point2d(20.3, 0), 0, 0, 0);
            s.AddVertexAt(2, new Point2d(20.3, 0.5), 0, 0, 0); s.AddVertexAt(3, new Point2d(20, 0.5), 0, 0, 0);
            s.Closed = true;
            ms.AppendEntity(s); tr.AddNewlyCreatedDBObject(s, true);
            percorso = p.Handle.ToString(); sezione = s.Handle.ToString();
            tr.Commit();
        }
    }

    [Fact]
    public void SweepAdd_PercorsoESezioneRegistratiComeWorkItem()
    {
        var doc = Disegno.Nuovo();
        PercorsoESezione(doc.Database, out string percorso, out string sezione);
        CommandHost.Input = new StringReader("SWEEP_ADD\n" + percorso + "\n" + sezione + "\nCordolo\nC1\n\n\nSWEEP_LIST\n");
        CommandHost.Load(typeof(EvroTec.Core.BIM.Commands.LevelCommands).Assembly);
        CommandHost.RunScript();

        // The work item keeps the path, the section, the name and the IFC class.
        Assert.Contains("Path is open.", Disegno.Uscita);
        Assert.Contains($"║ C1       ║ Cordolo              ║   0.000 ║ IfcBuildingElementProxy ║ {percorso}", Disegno.Uscita);
        Assert.Contains("Section: " + sezione, Disegno.Uscita);
        Assert.Contains("Total: 1 work item(s).", Disegno.Uscita);
    }

    [Fact]
    public void Sweep3D_SezioneLungoIlPercorsoSulLayerSwp3d()
    {
        var doc = Disegno.Nuovo();
        PercorsoESezione(doc.Database, out string percorso, out string sezione);
        CommandHost.Input = new StringReader("SWEEP_ADD\n" + percorso + "\n" + sezione + "\nCordolo\nC1\n\n\nSWEEP_3D\n\n");
        CommandHost.Load(typeof(EvroTec.Core.BIM.Commands.LevelCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("[SWEEP_3D] Done. 1 solid(s) generated.", Disegno.Uscita);
        using var tr = doc.Database.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
        var cordolo = Assert.Single(ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Solid3d>());
        Assert.Equal("0_SWP3D", cordolo.Layer);
        // The 0.30 x 0.50 section carried along the 10 m path, standing on Z 0.
        Assert.Equal(0.30 * 0.50 * 10, cordolo.MassProperties.Volume, 9);
        Assert.Equal(0.0, cordolo.GeometricExtents.MinPoint.Z, 9);
        Assert.Equal(0.5, cordolo.GeometricExtents.MaxPoint.Z, 9);
        // The solid is tagged with its work item.
        Assert.Equal("SWP_WI_C1", SweepSolidTag.ReadWorkItemId(tr, cordolo.ObjectId));
    }

    [Fact]
    public void Sweep3D_SezioneCancellata_ElementoSaltatoEIlSolidoResta()
    {
        var doc = Disegno.Nuovo();
        PercorsoESezione(doc.Database, out string percorso, out string sezione);
        CommandHost.Input = new StringReader("SWEEP_ADD\n" + percorso + "\n" + sezione + "\nCordolo\nC1\n\n\n");
        CommandHost.Load(typeof(EvroTec.Core.BIM.Commands.LevelCommands).Assembly);
        CommandHost.RunScript();
        Assert.Contains("[SWEEP_ADD] 'SWP_WI_C1' (Cordolo) created on layer '0_SWP3D'.", Disegno.Uscita);
        // The user erases the section; SWEEP_3D can't rebuild the work item and leaves its solid as it is.
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            tr.GetObject(doc.Database.GetObjectId(false, new Handle(Convert.ToInt64(sezione, 16)), 0), OpenMode.ForWrite).Erase();
            tr.Commit();
        }
        CommandHost.Input = new StringReader("SWEEP_3D\n\n");
        CommandHost.RunScript();

        Assert.Contains("[SWP_WI_C1] Warning: path or section handle not found — skipped.", Disegno.Uscita);
        Assert.Contains("[SWEEP_3D] Done. 0 solid(s) generated.", Disegno.Uscita);
        using var tr2 = doc.Database.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr2.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
        var cordolo = Assert.Single(ms.Cast<ObjectId>().Select(id => tr2.GetObject(id, OpenMode.ForRead)).OfType<Solid3d>());
        Assert.Equal(0.30 * 0.50 * 10, cordolo.MassProperties.Volume, 9);
        Assert.Equal("SWP_WI_C1", SweepSolidTag.ReadWorkItemId(tr2, cordolo.ObjectId));
    }
}
