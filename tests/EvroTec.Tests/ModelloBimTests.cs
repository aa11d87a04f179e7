using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;

namespace EvroTec.Tests;

/// <summary>BIM model commands typed in the host: WALL_FROM_CURVE on a line, EVROTEC_CAMVIEW in a user coordinate system, RAIL_3D on a closed polyline.</summary>
public class ModelloBimTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    private static List<Entity> Entita(Database db)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
        return ms.Cast<ObjectId>().Select(id => (Entity)tr.GetObject(id, OpenMode.ForRead)).ToList();
    }

    private static ObjectId Aggiungi(Database db, Entity e)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
        ObjectId id = ms.AppendEntity(e);
        tr.AddNewlyCreatedDBObject(e, true);
        tr.Commit();
        return id;
    }

    [Fact]
    public void WallFromCurve_UnaSolaLineaDiventaMuro()
    {
        var doc = Disegno.Nuovo();
        ObjectId linea = Aggiungi(doc.Database, new Line(Point3d.Origin, new Point3d(6, 0, 0)));
        CommandHost.Input = new StringReader("WALL_FROM_CURVE\n" + linea.Handle + "\n\n");
        CommandHost.Load(typeof(LevelCommands).Assembly);
        CommandHost.RunScript();

        // A line can't be exploded: its clone becomes the one wall, 6 m long.
        var muro = Assert.Single(Entita(doc.Database).OfType<Line>(), l => l.ObjectId != linea);
        Assert.Equal(6.0, muro.Length, 9);
        using var tr = doc.Database.TransactionManager.StartTransaction();
        Assert.True(EvroTec.Core.BIM.Data.WallRepository.HasBimData(muro.ObjectId, tr));
    }

    [Fact]
    public void CamView_PuntiNellUcs_CameraSulBersaglioInCoordinateMondo()
    {
        var doc = Disegno.Nuovo("EVROTEC_CAMVIEW\n0,0\n5,0\n\n\n\n");
        // A user coordinate system moved 10 m along X, and a plan view panned away from the origin.
        doc.Editor.CurrentUserCoordinateSystem = Matrix3d.Displacement(new Vector3d(10, 0, 0));
        var vista = doc.Editor.GetCurrentView();
        vista.CenterPoint = new Point2d(7, 3);
        doc.Editor.SetCurrentView(vista);
        CommandHost.Load(typeof(LevelCommands).Assembly);
        CommandHost.RunScript();

        // Camera at (10,0) at 1.70, target at (15,0) at 1.50, in world coordinates, centred on the target.
        var v = doc.Editor.GetCurrentView();
        Assert.Equal(new Point3d(15, 0, 1.5), v.Target);
        Assert.Equal(Point2d.Origin, v.CenterPoint);
    }

    [Fact]
    public void Rail3D_PoliliniaChiusa_MontantiAncheSulLatoDiChiusura()
    {
        var doc = Disegno.Nuovo();
        CommandHost.Load(typeof(RailStyleCommands).Assembly);
        Aggiungi(doc.Database, Rettangolo(0, 0, 0.04, 0.008));
        CommandHost.Input = new StringReader("RAIL_STYLE_DEFINE\npiatto_40\nPiatto 40x8\nlast\n");
        CommandHost.RunScript();
        ObjectId recinto = Aggiungi(doc.Database, Rettangolo(0, 100, 2, 2));
        CommandHost.Input = new StringReader("RAIL_TAG\n" + recinto.Handle + "\nPIATTO_40\nPIATTO_40\n1\n0.9\n1.2\n0.05\n90\n\n\n\nRAIL_3D\n");
        CommandHost.RunScript();

        // Four 2 m sides, spacing 1.2: a post at each corner and one halfway along each side, the
        // closing side (0,102)→(0,100) too; the last post closes the ring back on the first corner.
        Assert.Contains("9 montanti,", Disegno.Uscita);
        Assert.Contains("RAIL_3D completato: 1 OK.", Disegno.Uscita);
    }

    private static Polyline Rettangolo(double x, double y, double b, double h)
    {
        var pl = new Polyline();
        pl.AddVertexAt(0, new Point2d(x, y), 0, 0, 0);
        pl.AddVertexAt(1, new Point2d(x + b, y), 0, 0, 0);
        pl.AddVertexAt(2, new Point2d(x + b, y + h), 0, 0, 0);
        pl.AddVertexAt(3, new Point2d(x, y + h), 0, 0, 0);
        pl.Closed = true;
        return pl;
    }
}
