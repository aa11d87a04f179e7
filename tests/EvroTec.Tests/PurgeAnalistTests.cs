using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;

namespace EvroTec.Tests;

public class PurgeAnalistTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    private static void InserisciBlocco(Database db, string nome)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
        var def = new BlockTableRecord { Name = nome };
        ObjectId defId = bt.Add(def);
        tr.AddNewlyCreatedDBObject(def, true);
        var l = new Line(Point3d.Origin, new Point3d(1, 1, 0));
        def.AppendEntity(l);
        tr.AddNewlyCreatedDBObject(l, true);
        var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
        var br = new BlockReference(new Point3d(5, 5, 0), defId);
        ms.AppendEntity(br);
        tr.AddNewlyCreatedDBObject(br, true);
        tr.Commit();
    }

    private static (bool haBlocco, int inserimenti) Stato(Database db, string nome)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
        var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
        int n = 0;
        foreach (ObjectId id in ms)
            if (tr.GetObject(id, OpenMode.ForRead) is BlockReference) n++;
        return (bt.Has(nome), n);
    }

    [Fact]
    public void PurgeAnalist_EliminaInserimentiEDefinizione()
    {
        var doc = Disegno.Nuovo("ANALIST\nNo\n");
        CommandHost.Load(typeof(PurgeAnalistCommand).Assembly);
        InserisciBlocco(doc.Database, "ANALIST");

        Assert.True(CommandHost.Execute("PURGE_ANALIST"));
        Assert.Contains("Blocco \"ANALIST\" eliminato", Disegno.Uscita);
        Assert.Equal((false, 0), Stato(doc.Database, "ANALIST"));
    }

    [Fact]
    public void PurgeAnalist_BloccoAssenteNonToccaIlDisegno()
    {
        var doc = Disegno.Nuovo("ALTRO\n\n");
        CommandHost.Load(typeof(PurgeAnalistCommand).Assembly);
        InserisciBlocco(doc.Database, "ANALIST");

        Assert.True(CommandHost.Execute("PURGE_ANALIST"));
        Assert.Contains("non esiste nel disegno", Disegno.Uscita);
        Assert.Equal((true, 1), Stato(doc.Database, "ANALIST"));
    }
}
