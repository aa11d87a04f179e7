using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Tests;

/// <summary>
/// BIM commands typed in the host: FLOOR_3D on a reopened drawing, CEILING_EDIT of an
/// island, PILLAR_LOFT_REMOVE beside another group.
/// </summary>
public class ComandiBimTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    private static List<Solid3d> Solidi(Database db, string layer)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
        var list = ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Solid3d>().Where(s => s.Layer == layer).ToList();
        tr.Commit();
        return list;
    }

    /// <summary>A closed w x h rectangle on LIV1 with its lower left corner at (x, y); returns its handle.</summary>
    private static string Rettangolo(Database db, double x, double y, double w, double h)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
        var pl = new Polyline { Layer = "LIV1" };
        pl.AddVertexAt(0, new Point2d(x, y), 0, 0, 0); pl.AddVertexAt(1, new Point2d(x + w, y), 0, 0, 0);
        pl.AddVertexAt(2, new Point2d(x + w, y + h), 0, 0, 0); pl.AddVertexAt(3, new Point2d(x, y + h), 0, 0, 0);
        pl.Closed = true;
        ms.AppendEntity(pl); tr.AddNewlyCreatedDBObject(pl, true);
        tr.Commit();
        return pl.Handle.ToString();
    }

    /// <summary>FLOOR_3D as the first command on a drawing whose levels are stored in it: the slab sits on its level.</summary>
    [Fact]
    public void Floor3D_PrimoComandoUsaLaQuotaDelLivelloSalvata()
    {
        var doc = Disegno.Nuovo();
        string c = SolaiTests.Contorno(doc.Database, 5, 4);
        CommandHost.Input = new StringReader("LEVEL_SET\n3.2\n3.0\nFLOOR_ADD\nSOLAIO_25\nLaterocemento\n0.25\n0\n\n" + c + "\n");
        CommandHost.Load(typeof(FloorCommands).Assembly);
        CommandHost.RunScript();
        // As in a new session on the saved drawing: nothing has loaded its levels yet.
        LevelManager.Clear();

        CommandHost.Input = new StringReader("FLOOR_3D\n");
        CommandHost.RunScript();

        var solaio = Assert.Single(Solidi(doc.Database, "LIV1_S3D"));
        Assert.Equal(new Point3d(0, 0, 2.95), solaio.GeometricExtents.MinPoint);
        Assert.Equal(new Point3d(5, 4, 3.2), solaio.GeometricExtents.MaxPoint);
    }

    /// <summary>
    /// CEILING_EDIT of an island ceiling standing in the hole of a larger ceiling, all three centred on (5, 5):
    /// neither the larger ceiling nor its hole is cut out of the island.
    /// </summary>
    [Fact]
    public void CeilingEdit_IsolaNelForoDiUnSoffittoPiuGrandeResta()
    {
        var doc = Disegno.Nuovo();
        string grande = SolaiTests.Contorno(doc.Database, 10, 10);
        Rettangolo(doc.Database, 2, 2, 6, 6);
        string isola = Rettangolo(doc.Database, 4, 4, 2, 2);
        CommandHost.Input = new StringReader("CEILING_ADD\n0\n-0.1\n" + grande + "\nCEILING_ADD\n0\n-0.1\n" + isola +
            "\nCEILING_EDIT\n" + isola + "\n\n\n\n");
        CommandHost.Load(typeof(CeilingCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("CEILING_EDIT completato", Disegno.Uscita);
        var soffitto = Assert.Single(Solidi(doc.Database, "LIV1_C3D"));
        Assert.Equal(2 * 2 * 0.1, soffitto.MassProperties.Volume, 9);
    }

    /// <summary>Two loft groups on LIV1: PILLAR_LOFT_REMOVE of the first leaves the second group's pillar.</summary>
    [Fact]
    public void PillarLoftRemove_IlPilastroDellAltroGruppoResta()
    {
        var doc = Disegno.Nuovo();
        string a = SolaiTests.Contorno(doc.Database, 1, 1);
        string b = SolaiTests.Contorno(doc.Database, 0.5, 0.5);
        string c = Rettangolo(doc.Database, 5, 0, 1, 1);
        string d = Rettangolo(doc.Database, 5, 0, 0.5, 0.5);
        CommandHost.Input = new StringReader("PILLAR_LOFT\n" + a + "\n0\n" + b + "\n3\n\n\n\n" +
            "PILLAR_LOFT\n" + c + "\n0\n" + d + "\n3\n\n\n\nPILLAR_LOFT_REMOVE\n" + a + "\n");
        CommandHost.Load(typeof(PillarLoftCommand).Assembly);
        CommandHost.RunScript();

        Assert.Contains("Gruppo PL_LIV1_1 rimosso", Disegno.Uscita);
        var pilastro = Assert.Single(Solidi(doc.Database, "LIV1_PI3D"));
        Assert.Equal(new Point3d(5, 0, 0), pilastro.GeometricExtents.MinPoint);
        Assert.Equal(new Point3d(6, 1, 3), pilastro.GeometricExtents.MaxPoint);
    }
}
