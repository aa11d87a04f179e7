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
}
