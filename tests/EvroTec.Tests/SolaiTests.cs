using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;

namespace EvroTec.Tests;

/// <summary>Slabs typed in the host: FLOOR_ADD, FLOOR_LIST, CEILING_ADD, CEILING_LIST.</summary>
public class SolaiTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    /// <summary>A closed w x h rectangle on layer LIV1 (made current); returns its handle.</summary>
    internal static string Contorno(Database db, double w, double h)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
        if (!lt.Has("LIV1")) { var l = new LayerTableRecord { Name = "LIV1" }; lt.Add(l); tr.AddNewlyCreatedDBObject(l, true); }
        db.Clayer = lt["LIV1"];
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
        var pl = new Polyline { Layer = "LIV1" };
        pl.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0); pl.AddVertexAt(1, new Point2d(w, 0), 0, 0, 0);
        pl.AddVertexAt(2, new Point2d(w, h), 0, 0, 0); pl.AddVertexAt(3, new Point2d(0, h), 0, 0, 0);
        pl.Closed = true;
        ms.AppendEntity(pl); tr.AddNewlyCreatedDBObject(pl, true);
        tr.Commit();
        return pl.Handle.ToString();
    }

    [Fact]
    public void FloorAdd_FamigliaNuovaSulContornoPoiLista()
    {
        var doc = Disegno.Nuovo();
        string c = Contorno(doc.Database, 5, 4);
        CommandHost.Input = new StringReader("FLOOR_ADD\nSOLAIO_25\nLaterocemento\n0.25\n0\n\n" + c + "\n");
        CommandHost.Load(typeof(FloorCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("Famiglia \"SOLAIO_25\" creata (sp=25.0cm).", Disegno.Uscita);
        Assert.Contains("✓ 1 solai taggati", Disegno.Uscita);
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var solaio = EvroTec.Core.BIM.Data.FloorRepository.Load(tr, doc.Database.GetObjectId(false, new Handle(Convert.ToInt64(c, 16)), 0));
            Assert.Equal(0.0, solaio.UpperOffset, 9);
            Assert.Equal(-0.25, solaio.LowerOffset, 9);
            Assert.False(solaio.BimType.TypeId.IsNull);
        }

        CommandHost.Input = new StringReader("FLOOR_LIST\n");
        CommandHost.RunScript();
        Assert.Contains($"[{c}] LIV1                   0.00m  -0.25m  0.25m   0.00m  -0.25m  SOLAIO_25", Disegno.Uscita);
        Assert.Contains("Totale: 1 solai", Disegno.Uscita);
    }

    [Fact]
    public void CeilingAdd_ControsoffittoSulContornoPoiLista()
    {
        var doc = Disegno.Nuovo();
        string c = Contorno(doc.Database, 4, 3);
        CommandHost.Input = new StringReader("CEILING_ADD\n0\n-0.1\n" + c + "\nCEILING_LIST\n");
        CommandHost.Load(typeof(CeilingCommands).Assembly);
        CommandHost.RunScript();

        // Offsets from the level's top (3.00 by default): a 10 cm ceiling hung from it.
        Assert.Contains("✓ 1 soffitti taggati", Disegno.Uscita);
        Assert.Contains($"[{c}] LIV1                   0.00m  -0.10m  0.10m   3.00m   2.90m", Disegno.Uscita);
        Assert.Contains("Totale: 1 soffitti", Disegno.Uscita);
    }
}
