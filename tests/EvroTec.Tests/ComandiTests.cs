using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Tests;

public class ComandiTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    private static ObjectId AggiungiTesto(Database db, string testo)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
        var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
        var t = new DBText { Position = new Point3d(1, 2, 0), Height = 0.2, TextString = testo };
        ObjectId id = ms.AppendEntity(t);
        tr.AddNewlyCreatedDBObject(t, true);
        tr.Commit();
        return id;
    }

    private static string Testo(Database db, ObjectId id)
    {
        using var tr = db.TransactionManager.StartTransaction();
        return ((DBText)tr.GetObject(id, OpenMode.ForRead)).TextString;
    }

    [Fact]
    public void TextCounter_ScriveIlProssimoNumeroDopoCurCounter()
    {
        var doc = Disegno.Nuovo("41\nlast\nlast\n");
        CommandHost.Load(typeof(CounterCommand).Assembly);
        ObjectId id = AggiungiTesto(doc.Database, "x");

        Assert.True(CommandHost.Execute("CURCOUNTER"));
        Assert.True(CommandHost.Execute("TEXT_COUNTER"));
        Assert.Equal("42", Testo(doc.Database, id));
        // Each use consumes one number.
        Assert.True(CommandHost.Execute("TEXT_COUNTER"));
        Assert.Equal("43", Testo(doc.Database, id));
    }

    [Fact]
    public void TextCounter_UnaLineaNonConsumaIlContatore()
    {
        var doc = Disegno.Nuovo();
        CounterCommand.CurCounter = 7;
        ObjectId lineId;
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var bt = (BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
            var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
            var l = new Line(Point3d.Origin, new Point3d(1, 0, 0));
            lineId = ms.AppendEntity(l);
            tr.AddNewlyCreatedDBObject(l, true);
            tr.Commit();
        }

        var res = CounterCommand.ExecuteTextCounter(doc, lineId);
        Assert.Equal(CounterStatus.InvalidEntity, res.Status);
        Assert.Equal(7, CounterCommand.CurCounter);
    }

    [Fact]
    public void Livelli_SalvatiNelDisegnoSiRicaricanoSenzaDistinguereMaiuscole()
    {
        var doc = Disegno.Nuovo();
        var db = doc.Database;
        LevelManager.ForceReload(db);
        LevelManager.SetAndPersist(db, "Piano Terra", 0.0, 3.2);
        LevelManager.SetAndPersist(db, "Primo", 3.2, 3.0);

        LevelManager.ForceReload(db);
        Assert.True(LevelManager.HasLevel("piano terra"));
        Assert.Equal(6.2, LevelManager.Get("PRIMO").TopElevation, 9);
        // A layer with no level data gets the defaults, and nothing is stored for it.
        Assert.Equal(LevelManager.DefaultLevelHeight, LevelManager.Get("Nessuno").LevelHeight);
        Assert.False(LevelManager.HasLevel("Nessuno"));
    }
}
