using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Blocks;
using EvroTec.Core.BIM.Commands;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Tests;

/// <summary>
/// Windows and openings typed in the host: WINDOW_STYLE + WINDOW_ADD, OPENING_STYLE + OPENING_ADD, WINDOW_EDIT, WINDOW_FLIP, WINDOW_BLOCK_LIST, BLOCK_SYNC.
/// The placement jig (a DrawJig) takes the typed point; Enter leaves the jig and then the wall prompt.
/// </summary>
public class ApertureTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    private static int Entita(Database db)
    {
        using var tr = db.TransactionManager.StartTransaction();
        return ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead)).Cast<ObjectId>().Count();
    }

    private static ObjectId Linea(Database db)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
        var l = new Line(new Point3d(0, 5, 0), new Point3d(4, 5, 0)) { Layer = "MURI" };
        ObjectId id = ms.AppendEntity(l); tr.AddNewlyCreatedDBObject(l, true);
        tr.Commit();
        return id;
    }

    [Fact]
    public void WindowAdd_RifiutaUnaLineaSenzaDatiPoiPosaSulMuro()
    {
        var doc = Disegno.Nuovo();
        CommandHost.Load(typeof(WindowCommands).Assembly);
        ObjectId muro = Wall3DTests.AggiungiMuro(doc.Database, 0.5);
        ObjectId linea = Linea(doc.Database);
        WindowStyleManager.RegisterAndPersist(new WindowStyle("F120", 1.2), doc.Database);
        CommandHost.Input = new StringReader("WINDOW_STYLE\nF120\nWINDOW_ADD\n" + linea.Handle + "\n" + muro.Handle + "\n1,0.5\n\n\n");
        CommandHost.RunScript();

        string o = Disegno.Uscita;
        Assert.Contains("Win Msg Current Style: F120", o);
        Assert.Contains("Win Err Not Bim Wall", o);
        // The 1.20 window starts centred on the 4 m wall: 1.40 from the nearer end.
        Assert.Contains("Win Jig Prm Position: 1.40", o);
        Assert.Contains("Win Msg Windows Inserted: 1", o);
        Assert.Equal(3, Entita(doc.Database));
        // Typed at (1,0.5): the window centres on the projection 1.0, its rectangle 0.4..1.6 across the 0.30 wall.
        var (win, rett) = Registrato(doc.Database);
        Assert.Equal(("F120", muro.Handle.ToString()), (win.StyleName, win.HostWallHandle));
        Assert.Equal(1.0, win.CenterParam, 6);
        Assert.Equal(0.4, rett.MinPoint.X, 6); Assert.Equal(1.6, rett.MaxPoint.X, 6);
    }

    [Fact]
    public void OpeningAdd_StileOpMaiuscoloPoiPosaSulMuro()
    {
        var doc = Disegno.Nuovo();
        CommandHost.Load(typeof(WindowCommands).Assembly);
        ObjectId muro = Wall3DTests.AggiungiMuro(doc.Database, 0.5);
        WindowStyleManager.RegisterAndPersist(new WindowStyle("OP_90", 0.9, 2.1, 0.0), doc.Database);
        CommandHost.Input = new StringReader("OPENING_STYLE\nop_90\nOPENING_ADD\n" + muro.Handle + "\n3,0\n\n\n");
        CommandHost.RunScript();

        string o = Disegno.Uscita;
        Assert.Contains("Win Msg Opening Style Set: OP_90 0.9 2.1 0", o);
        Assert.Contains("Win Msg Opening Style Summary: OP_90 0.9 2.1 0", o);
        Assert.Contains("Win Jig Prm Position: 1.55", o);
        Assert.Contains("Win Msg Openings Inserted: 1", o);
        var (op, rett) = Registrato(doc.Database);
        Assert.Equal("OP_90", op.StyleName);
        Assert.Equal(3.0, op.CenterParam, 6);
        Assert.Equal(2.55, rett.MinPoint.X, 6); Assert.Equal(3.45, rett.MaxPoint.X, 6);
    }

    /// <summary>The last polyline in model space with the window data stored on it, and its extents.</summary>
    private static (WindowModel, Extents3d) Registrato(Database db)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
        ObjectId id = ms.Cast<ObjectId>().Last(i => tr.GetObject(i, OpenMode.ForRead) is Polyline);
        return (WindowRepository.Load(tr, id), ((Polyline)tr.GetObject(id, OpenMode.ForRead)).GeometricExtents);
    }

    [Fact]
    public void WindowMove_NuovoPuntoSpostaIlVanoEAggiornaIDati()
    {
        var doc = Disegno.Nuovo();
        CommandHost.Load(typeof(WindowCommands).Assembly);
        ObjectId muro = Wall3DTests.AggiungiMuro(doc.Database, 0.5);
        WindowStyleManager.RegisterAndPersist(new WindowStyle("F120", 1.2), doc.Database);
        ObjectId vano = Vano(doc.Database, muro, null);
        CommandHost.Input = new StringReader("WINDOW_MOVE\n" + vano.Handle + "\n3,0\n");
        CommandHost.RunScript();

        using var tr = doc.Database.TransactionManager.StartTransaction();
        Assert.Equal(3.0, WindowRepository.Load(tr, vano).CenterParam, 6);
        var rett = ((Polyline)tr.GetObject(vano, OpenMode.ForRead)).GeometricExtents;
        Assert.Equal(2.4, rett.MinPoint.X, 6); Assert.Equal(3.6, rett.MaxPoint.X, 6);
    }

    /// <summary>Block "Finestra 1200" in the drawing with one reference at (2,0).</summary>
    private static ObjectId BloccoFinestra(Database db)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
        var btr = new BlockTableRecord { Name = "Finestra 1200" };
        bt.Add(btr); tr.AddNewlyCreatedDBObject(btr, true);
        var l = new Line(new Point3d(-0.6, 0, 0), new Point3d(0.6, 0, 0));
        btr.AppendEntity(l); tr.AddNewlyCreatedDBObject(l, true);
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
        var br = new BlockReference(new Point3d(2, 0, 0), btr.ObjectId);
        ObjectId id = ms.AppendEntity(br); tr.AddNewlyCreatedDBObject(br, true);
        tr.Commit();
        return id;
    }

    [Fact]
    public void WindowBlockList_StiliConBloccoEBlocchiDelDisegno()
    {
        var doc = Disegno.Nuovo("WINDOW_BLOCK_LIST\n");
        BloccoFinestra(doc.Database);
        WindowStyleManager.RegisterAndPersist(new WindowStyle("F120B", 1.2, blockName: "Finestra 1200"), doc.Database);
        WindowStyleManager.RegisterAndPersist(new WindowStyle("F80", 0.8), doc.Database);
        CommandHost.Load(typeof(WindowCommands).Assembly);
        CommandHost.RunScript();

        string o = Disegno.Uscita;
        Assert.Contains("F120B → Block='Finestra 1200'", o);
        Assert.DoesNotContain("F80 →", o);
        Assert.Contains("Blocchi nel disegno:\n    Finestra 1200", o.Replace("\r", ""));
    }

    /// <summary>
    /// BLOCK_SYNC compares the dynamic parameters of linked blocks with their style; a linked window block
    /// without parameters is not dynamic, so it is passed over and the count says so.
    /// </summary>
    [Fact]
    public void BlockSync_BloccoCollegatoNonDinamicoNonVieneEsaminato()
    {
        var doc = Disegno.Nuovo("BLOCK_SYNC\n");
        ObjectId br = BloccoFinestra(doc.Database);
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            BlockChangeMonitor.SaveBlockLink(tr, (BlockReference)tr.GetObject(br, OpenMode.ForWrite),
                new BlockChangeMonitor.BlockLink { HostWallHandle = "116", CenterParam = 2.0, StyleName = "F120B" });
            tr.Commit();
        }
        CommandHost.Load(typeof(WindowCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("BLOCK_SYNC: 0 blocchi esaminati, 0 discrepanze.", Disegno.Uscita);
    }

    [Fact]
    public void WindowEdit_LarghezzaNuovaRifaIlVanoNelMuro()
    {
        var doc = Disegno.Nuovo();
        CommandHost.Load(typeof(WindowCommands).Assembly);
        ObjectId muro = Wall3DTests.AggiungiMuro(doc.Database, 0.5);
        WindowStyleManager.RegisterAndPersist(new WindowStyle("F120", 1.2), doc.Database);
        ObjectId vano = Vano(doc.Database, muro, null);
        CommandHost.Input = new StringReader("WINDOW_EDIT\n" + vano.Handle + "\n0.9\n\n\n");
        CommandHost.RunScript();

        using var t2 = doc.Database.TransactionManager.StartTransaction();
        var win = WindowRepository.Load(t2, vano);
        Assert.Equal(0.9, win.OverrideWidth!.Value, 9);
        Assert.Null(win.OverrideHeight);
        var rett = (Polyline)t2.GetObject(vano, OpenMode.ForRead);
        Assert.Equal(0.9 * 0.30, rett.Area, 6);
        Assert.Equal(1.55, rett.GeometricExtents.MinPoint.X, 6);
    }

    /// <summary>The opening as WINDOW_ADD leaves it: the 1.20 x 0.30 rectangle centred at 2 on the wall, with its window data.</summary>
    private static ObjectId Vano(Database db, ObjectId muro, string? blocco)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
        var pl = new Polyline { Layer = "MURI" };
        pl.AddVertexAt(0, new Point2d(1.4, -0.15), 0, 0, 0); pl.AddVertexAt(1, new Point2d(2.6, -0.15), 0, 0, 0);
        pl.AddVertexAt(2, new Point2d(2.6, 0.15), 0, 0, 0); pl.AddVertexAt(3, new Point2d(1.4, 0.15), 0, 0, 0);
        pl.Closed = true;
        ObjectId vano = ms.AppendEntity(pl); tr.AddNewlyCreatedDBObject(pl, true);
        WindowRepository.Save(tr, vano, new WindowModel { HostWallHandle = muro.Handle.ToString(), StyleName = "F120", CenterParam = 2.0, BlockRefHandle = blocco });
        tr.Commit();
        return vano;
    }

    /// <summary>
    /// WINDOW_FLIP flips the dynamic block of the opening; without a block it says so, and a block without
    /// parameters is not dynamic: the two refusals.
    /// </summary>
    [Fact]
    public void WindowFlip_SenzaBloccoPoiBloccoNonDinamico()
    {
        var doc = Disegno.Nuovo();
        CommandHost.Load(typeof(WindowCommands).Assembly);
        ObjectId muro = Wall3DTests.AggiungiMuro(doc.Database, 0.5);
        WindowStyleManager.RegisterAndPersist(new WindowStyle("F120", 1.2), doc.Database);
        ObjectId senza = Vano(doc.Database, muro, null);
        ObjectId br = BloccoFinestra(doc.Database);
        ObjectId con = Vano(doc.Database, muro, br.Handle.ToString());
        CommandHost.Input = new StringReader("WINDOW_FLIP\n" + senza.Handle + "\nWINDOW_FLIP\n" + con.Handle + "\n");
        CommandHost.RunScript();

        string o = Disegno.Uscita;
        int secondo = o.LastIndexOf("Command: WINDOW_FLIP", StringComparison.Ordinal);
        Assert.Contains("No Family Associated", o.Substring(0, secondo));
        Assert.Contains("Block No Dynamic", o.Substring(secondo));
        using var tr = doc.Database.TransactionManager.StartTransaction();
        Assert.False(WindowRepository.Load(tr, con).UserFlip);
    }
}
