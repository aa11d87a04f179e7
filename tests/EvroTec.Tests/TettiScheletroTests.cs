using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;

namespace EvroTec.Tests;

/// <summary>
/// Hip roofs from the straight skeleton typed in the host (SKELETONROOF; ROOF_TAG + ROOF_3D) on a rectangle and an L;
/// WALL_3D on a raised level; RAIL_3D with a profile drawn away from the origin.
/// </summary>
public class TettiScheletroTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    /// <summary>The L outline, counter-clockwise: a 10 x 4 arm and a 6 wide arm up to y 8.</summary>
    private static readonly double[] L = { 0, 0, 10, 0, 10, 4, 6, 4, 6, 8, 0, 8 };

    /// <summary>A closed polyline through the points (x, y pairs) on layer LIV1 (made current); returns its handle.</summary>
    private static string Poligono(Database db, params double[] xy)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
        if (!lt.Has("LIV1")) { var l = new LayerTableRecord { Name = "LIV1" }; lt.Add(l); tr.AddNewlyCreatedDBObject(l, true); }
        db.Clayer = lt["LIV1"];
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
        var pl = new Polyline { Layer = "LIV1" };
        for (int i = 0; i < xy.Length / 2; i++) pl.AddVertexAt(i, new Point2d(xy[2 * i], xy[2 * i + 1]), 0, 0, 0);
        pl.Closed = true;
        ms.AppendEntity(pl); tr.AddNewlyCreatedDBObject(pl, true);
        tr.Commit();
        return pl.Handle.ToString();
    }

    private static List<T> Entita<T>(Database db, string? layer = null) where T : Entity
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
        var list = ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<T>().Where(e => layer == null || e.Layer == layer).ToList();
        tr.Commit();
        return list;
    }

    /// <summary>Distance in plan from the point to the L's outline.</summary>
    private static double DallaGronda(Point3d p)
    {
        double d = double.MaxValue;
        for (int i = 0; i < 6; i++)
        {
            double ax = L[2 * i], ay = L[2 * i + 1], bx = L[(2 * i + 2) % 12], by = L[(2 * i + 3) % 12];
            double t = Math.Max(0, Math.Min(1, ((p.X - ax) * (bx - ax) + (p.Y - ay) * (by - ay)) / ((bx - ax) * (bx - ax) + (by - ay) * (by - ay))));
            d = Math.Min(d, Math.Sqrt(Math.Pow(p.X - ax - t * (bx - ax), 2) + Math.Pow(p.Y - ay - t * (by - ay), 2)));
        }
        return d;
    }

    private static double[] Ordinati(IEnumerable<double> valori) => valori.Select(v => Math.Round(v, 6)).OrderBy(v => v).ToArray();

    [Fact]
    public void SkeletonRoof_UnaFaldaPerLatoSulRettangoloESullaL()
    {
        string Tetto(double[] xy)
        {
            var doc = Disegno.Nuovo();
            string h = Poligono(doc.Database, xy);
            CommandHost.Input = new StringReader("SKELETONROOF\n" + h + "\n30\n0.3\n");
            CommandHost.Load(typeof(RoofSkeleton.RoofCommands).Assembly);
            CommandHost.RunScript();
            // Each face is extruded flat by 0.3: its plan area.
            return Disegno.Uscita + string.Join(" ", Ordinati(Entita<Solid3d>(doc.Database, "ROOF").Select(s => s.MassProperties.Volume / 0.3)));
        }

        // 10 x 6: two trapezoids (10 + 4) x 3 / 2 and two triangles 6 x 3 / 2.
        string rettangolo = Tetto(new double[] { 0, 0, 10, 0, 10, 6, 0, 6 });
        Assert.Contains("Creati 4 solidi 3D per il tetto.", rettangolo);
        Assert.EndsWith("9 9 21 21", rettangolo);

        // The L drawn clockwise: one face per edge, 64 in all.
        string l = Tetto(new double[] { 0, 8, 6, 8, 6, 4, 10, 4, 10, 0, 0, 0 });
        Assert.Contains("Creati 6 solidi 3D per il tetto.", l);
        Assert.EndsWith("4 8 9 11 15 17", l);
    }

    [Fact]
    public void Roof3D_RettangoloDueTrapeziEDueTriangoliColmoLungo4()
    {
        var doc = Disegno.Nuovo();
        string c = SolaiTests.Contorno(doc.Database, 10, 6);
        CommandHost.Input = new StringReader("ROOF_TAG\n0\n2.5\n0.25\n0.5\n" + c + "\nROOF_3D\n");
        CommandHost.Load(typeof(RoofCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("ROOF_3D: 1 tetti, 4 solidi", Disegno.Uscita);
        var falde = Entita<Solid3d>(doc.Database, "LIV1_R3D").Select(s => new Brep(s).Vertices.Select(v => v.Point).ToList()).ToList();
        // Prisms of two triangles (6 corners) and two trapezoids (8).
        Assert.Equal(new[] { 6, 6, 8, 8 }, falde.Select(f => f.Count).OrderBy(n => n));
        // The ridge, the highest corners: (3,3)-(7,3), 4 long, 3 from the eaves times the slope 0.5.
        var punti = falde.SelectMany(f => f).ToList();
        Assert.Equal(1.5, punti.Max(p => p.Z), 9);
        var colmo = punti.Where(p => p.Z > 1.5 - 1e-9).Select(p => (Math.Round(p.X, 6), Math.Round(p.Y, 6))).Distinct().OrderBy(p => p).ToList();
        Assert.Equal(new[] { (3.0, 3.0), (7.0, 3.0) }, colmo);
    }

    [Fact]
    public void Roof3D_LUnaFaldaPianaPerLatoCheCopreIlContorno()
    {
        var doc = Disegno.Nuovo();
        string c = Poligono(doc.Database, L);
        CommandHost.Input = new StringReader("ROOF_TAG\n0\n2.5\n0.25\n0.5\n" + c + "\nROOF_3D\n");
        CommandHost.Load(typeof(RoofCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("ROOF_3D: 1 tetti, 6 solidi", Disegno.Uscita);
        // In plan (ROOF_2D): the eaves (64) and one face per edge, which cover them.
        Assert.Equal(new[] { 4.0, 8, 9, 11, 15, 17, 64 }, Ordinati(Entita<Polyline>(doc.Database, "LIV1_R2D").Select(p => p.Area)));
        // Each solid's face is one plane at the slope 0.5: every corner stands 0.5 x its distance from the eaves
        // (the ridges at 1.0 over the 4 wide arm and 1.5 over the 6 wide one).
        var angoli = Entita<Solid3d>(doc.Database, "LIV1_R3D")
            .SelectMany(s => new Brep(s).Faces.First().Loops.SelectMany(l => l.Edges).Select(e => e.Vertex1.Point)).ToList();
        Assert.All(angoli, p => Assert.Equal(0.5 * DallaGronda(p), p.Z, 9));
        Assert.Equal(1.5, angoli.Max(p => p.Z), 9);
    }

    [Fact]
    public void Wall3D_IlSolidoSullaQuotaDelLivello()
    {
        var doc = Disegno.Nuovo();
        CommandHost.Load(typeof(Wall3DCommand).Assembly);
        ObjectId muro = Wall3DTests.AggiungiMuro(doc.Database, 0.5);
        // Level base 3.2; the wall 0.5 above it, 2.0 high.
        CommandHost.Input = new StringReader("LEVEL_SET\n3.2\n3.0\nWALL_OFFSET\n" + muro.Handle + "\n0.5\n2.0\nWALL_3D\n");
        CommandHost.RunScript();

        var solido = Assert.Single(Entita<Solid3d>(doc.Database, "MURI_W3D"));
        Assert.Equal(3.7, solido.GeometricExtents.MinPoint.Z, 9);
        Assert.Equal(5.7, solido.GeometricExtents.MaxPoint.Z, 9);
    }

    [Fact]
    public void WallExtendFalda_SuUnLivelloRialzatoIlMuroArrivaAllaFalda()
    {
        var doc = Disegno.Nuovo();
        CommandHost.Load(typeof(Wall3DCommand).Assembly);
        ObjectId muro = Wall3DTests.AggiungiMuro(doc.Database, 0.5);
        string per;
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var pl = new Polyline { Layer = "MURI" };
            pl.AddVertexAt(0, new Point2d(-1, -1), 0, 0, 0); pl.AddVertexAt(1, new Point2d(5, -1), 0, 0, 0);
            pl.AddVertexAt(2, new Point2d(5, 1), 0, 0, 0); pl.AddVertexAt(3, new Point2d(-1, 1), 0, 0, 0);
            pl.Closed = true;
            ms.AppendEntity(pl); tr.AddNewlyCreatedDBObject(pl, true);
            per = pl.Handle.ToString();
            tr.Commit();
        }
        // Level base 3.2; a pitch at z 8 along y -1 rising 0.5 per metre in y (8.5 over the wall's midpoint).
        CommandHost.Input = new StringReader("LEVEL_SET\n3.2\n3.0\nFALDA_TAG\n" + per + "\n0.25\n0,-1\n8\n4,-1\n8\n0,1\n9\n");
        CommandHost.RunScript();

        Assert.Equal(1, Wall3DCommand.ExecuteWallExtendFalda(doc, WallExtendFaldaParams.FromCurrentLayer(doc)));
        var solido = Assert.Single(Entita<Solid3d>(doc.Database, "MURI_W3D"));
        Assert.Equal(3.2, solido.GeometricExtents.MinPoint.Z, 9);
        Assert.Equal(8.5, solido.GeometricExtents.MaxPoint.Z, 9);
    }

    [Fact]
    public void Rail3D_ProfiloDisegnatoLontanoDallOrigineCentrato()
    {
        var doc = Disegno.Nuovo();
        CommandHost.Load(typeof(RailStyleCommands).Assembly);
        // The 40 x 8 mm profile (in metres) drawn at (5, 5).
        string profilo = Poligono(doc.Database, 5, 5, 5.04, 5, 5.04, 5.008, 5, 5.008);
        string host;
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var pl = new Polyline();
            pl.AddVertexAt(0, new Point2d(0, 100), 0, 0, 0); pl.AddVertexAt(1, new Point2d(3.6, 100), 0, 0, 0);
            ms.AppendEntity(pl); tr.AddNewlyCreatedDBObject(pl, true);
            host = pl.Handle.ToString();
            tr.Commit();
        }
        CommandHost.Input = new StringReader("RAIL_STYLE_DEFINE\npiatto_40\nPiatto 40x8\n" + profilo +
            "\nRAIL_TAG\n" + host + "\nPIATTO_40\nPIATTO_40\n1\n0.9\n1.2\n0.05\n90\n\n\n\nRAIL_3D\n");
        CommandHost.RunScript();

        Assert.Contains("5 montanti, 6 solidi", Disegno.Uscita);
        var solidi = Entita<Solid3d>(doc.Database);
        // The handrail centred on the line 5 cm off the host at the handrail height 1.
        var corrimano = solidi.Single(s => s.GeometricExtents.MaxPoint.X - s.GeometricExtents.MinPoint.X > 1).GeometricExtents;
        Assert.True(corrimano.MinPoint.IsEqualTo(new Point3d(0, 100.03, 0.996)), corrimano.MinPoint.ToString());
        Assert.True(corrimano.MaxPoint.IsEqualTo(new Point3d(3.6, 100.07, 1.004)), corrimano.MaxPoint.ToString());
        // The first post centred on its base point (0, 100.05).
        var montante = solidi.OrderBy(s => s.GeometricExtents.MinPoint.X).ThenBy(s => s.GeometricExtents.MaxPoint.X).First().GeometricExtents;
        Assert.Equal(0.0, (montante.MinPoint.X + montante.MaxPoint.X) / 2, 9);
        Assert.Equal(100.05, (montante.MinPoint.Y + montante.MaxPoint.Y) / 2, 9);
    }
}
