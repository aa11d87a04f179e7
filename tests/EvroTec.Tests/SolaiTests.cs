using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;

namespace EvroTec.Tests;

/// <summary>Slabs typed in the host: FLOOR_ADD, FLOOR_LIST, FLOOR_3D, CEILING_ADD, CEILING_LIST, CEILING_3D.</summary>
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

    private static Solid3d Solido(Database db)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
        return Assert.Single(ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Solid3d>());
    }

    [Fact]
    public void Floor3D_SolidoDelSolaioMenoIlForoSulLayerS3d()
    {
        var doc = Disegno.Nuovo();
        string c = Contorno(doc.Database, 5, 4);
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            // A 1 x 1 opening inside the outline, on the same layer and not tagged as a slab.
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var foro = new Polyline { Layer = "LIV1" };
            foro.AddVertexAt(0, new Point2d(2, 1), 0, 0, 0); foro.AddVertexAt(1, new Point2d(3, 1), 0, 0, 0);
            foro.AddVertexAt(2, new Point2d(3, 2), 0, 0, 0); foro.AddVertexAt(3, new Point2d(2, 2), 0, 0, 0);
            foro.Closed = true;
            ms.AppendEntity(foro); tr.AddNewlyCreatedDBObject(foro, true);
            tr.Commit();
        }
        CommandHost.Input = new StringReader("FLOOR_ADD\nSOLAIO_25\nLaterocemento\n0.25\n0\n\n" + c + "\nFLOOR_3D\n");
        CommandHost.Load(typeof(FloorCommands).Assembly);
        CommandHost.RunScript();

        // The outline extruded from the underside (-0.25) to the top (0.00), the opening taken out.
        Assert.Contains("FLOOR_3D: 1 solidi, 1 fori su layer LIV1_S3D", Disegno.Uscita);
        var solaio = Solido(doc.Database);
        Assert.Equal("LIV1_S3D", solaio.Layer);
        Assert.Equal((5 * 4 - 1) * 0.25, solaio.MassProperties.Volume, 9);
        Assert.Equal(new Point3d(0, 0, -0.25), solaio.GeometricExtents.MinPoint);
        Assert.Equal(new Point3d(5, 4, 0), solaio.GeometricExtents.MaxPoint);
    }

    [Fact]
    public void Ceiling3D_SolidoDelControsoffittoSottoIlTop()
    {
        var doc = Disegno.Nuovo();
        string c = Contorno(doc.Database, 4, 3);
        CommandHost.Input = new StringReader("CEILING_ADD\n0\n-0.1\n" + c + "\nCEILING_3D\n");
        CommandHost.Load(typeof(CeilingCommands).Assembly);
        CommandHost.RunScript();

        // 10 cm hung from the level's top (3.00 by default).
        Assert.Contains("CEILING_3D: 1 solidi, 0 fori su layer LIV1_C3D", Disegno.Uscita);
        var soffitto = Solido(doc.Database);
        Assert.Equal("LIV1_C3D", soffitto.Layer);
        Assert.Equal(4 * 3 * 0.1, soffitto.MassProperties.Volume, 9);
        Assert.Equal(new Point3d(0, 0, 2.9), soffitto.GeometricExtents.MinPoint);
        Assert.Equal(new Point3d(4, 3, 3), soffitto.GeometricExtents.MaxPoint);
    }
}
