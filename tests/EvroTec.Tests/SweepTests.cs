using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;

namespace EvroTec.Tests;

/// <summary>Sweeps typed in the host: SWEEP_ADD, SWEEP_LIST.</summary>
public class SweepTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    [Fact]
    public void SweepAdd_PercorsoESezioneRegistratiComeWorkItem()
    {
        var doc = Disegno.Nuovo();
        string percorso, sezione;
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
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
        CommandHost.Input = new StringReader("SWEEP_ADD\n" + percorso + "\n" + sezione + "\nCordolo\nC1\n\n\nSWEEP_LIST\n");
        CommandHost.Load(typeof(EvroTec.Core.BIM.Commands.LevelCommands).Assembly);
        CommandHost.RunScript();

        // The work item keeps the path, the section, the name and the IFC class. (Its swept solid needs
        // regions from curves, which the AutoCAD stand-in does not make.)
        Assert.Contains("Path is open.", Disegno.Uscita);
        Assert.Contains($"║ C1       ║ Cordolo              ║   0.000 ║ IfcBuildingElementProxy ║ {percorso}", Disegno.Uscita);
        Assert.Contains("Section: " + sezione, Disegno.Uscita);
        Assert.Contains("Total: 1 work item(s).", Disegno.Uscita);
    }
}
