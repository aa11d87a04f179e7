using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;
using EvroTec.Core.BIM.Factory;
using EvroTec.Core.Styles;

namespace EvroTec.Tests;

public class Wall3DTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    /// <summary>A BIM wall: a Line on layer MURI (made current) with the wall data of style CLS_30 (0.30).</summary>
    internal static ObjectId AggiungiMuro(Database db, double giustificazione)
    {
        StyleManager.ForceReload(db);
        StyleManager.EnsureLoadedAndSave(db);
        using var tr = db.TransactionManager.StartTransaction();
        var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
        var layer = new LayerTableRecord { Name = "MURI" };
        db.Clayer = lt.Add(layer);
        tr.AddNewlyCreatedDBObject(layer, true);

        var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
        var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
        var line = new Line(Point3d.Origin, new Point3d(4, 0, 0)) { Layer = "MURI" };
        ObjectId id = ms.AppendEntity(line);
        tr.AddNewlyCreatedDBObject(line, true);
        // The part's own way to make a BIM wall: the styles as BIM types, then the factory.
        new WallFactory(db).WithStyle("CLS_30").WithHeight(3.0).WithJustification(giustificazione).Register(id, tr);
        ComeNelDwg(tr, id);
        tr.Commit();
        return id;
    }

    /// <summary>
    /// A drawing hands Int16 group codes back as short; the stand-in keeps the int that was
    /// written, so the wall records are given the values a saved drawing holds.
    /// </summary>
    internal static void ComeNelDwg(Transaction tr, ObjectId id)
    {
        var ent = (Entity)tr.GetObject(id, OpenMode.ForRead);
        var ext = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
        var bim = (DBDictionary)tr.GetObject(ext.GetAt("MelteRex_BIM_Data"), OpenMode.ForRead);
        foreach (DBDictionaryEntry e in bim)
        {
            if (tr.GetObject(e.Value, OpenMode.ForWrite) is not Xrecord xr || xr.Data == null) continue;
            var tvs = xr.Data.AsArray()
                .Select(tv => tv.TypeCode == (short)DxfCode.Int16 && tv.Value is int i ? new TypedValue(tv.TypeCode, (short)i) : tv)
                .ToArray();
            xr.Data = new ResultBuffer(tvs);
        }
    }

    private static List<Solid3d> Solidi(Database db, string layer)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
        var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
        var list = new List<Solid3d>();
        foreach (ObjectId id in ms)
            if (tr.GetObject(id, OpenMode.ForRead) is Solid3d s && s.Layer == layer) list.Add(s);
        tr.Commit();
        return list;
    }

    [Fact]
    public void Wall3D_GeneraIlSolidoDelMuroERisaleAllaLinea()
    {
        var doc = Disegno.Nuovo();
        CommandHost.Load(typeof(Wall3DCommand).Assembly);
        ObjectId lineId = AggiungiMuro(doc.Database, 0.5);

        Assert.True(CommandHost.Execute("WALL_3D"));
        Assert.Contains("WALL_3D: 1 solidi", Disegno.Uscita);

        var solid = Assert.Single(Solidi(doc.Database, "MURI_W3D"));
        // 4 m long, 0.30 thick (style CLS_30), 3 m high.
        Assert.Equal(4 * 0.30 * 3.0, solid.MassProperties.Volume, 6);
        using var tr = doc.Database.TransactionManager.StartTransaction();
        Assert.Equal(lineId, Wall3DCommand.ResolveWallSourceFromSolid(tr, doc.Database, solid));
    }

    [Fact]
    public void Wall3D_RieseguitoSostituisceIlSolido()
    {
        var doc = Disegno.Nuovo();
        CommandHost.Load(typeof(Wall3DCommand).Assembly);
        AggiungiMuro(doc.Database, 0.0);

        Assert.True(CommandHost.Execute("WALL_3D"));
        Assert.True(CommandHost.Execute("WALL_3D"));
        Assert.Single(Solidi(doc.Database, "MURI_W3D"));
    }
    [Fact]
    public void WallExtendFalda_AlzaIlMuroFinoAllaFaldaSopraDiLui()
    {
        var doc = Disegno.Nuovo();
        CommandHost.Load(typeof(Wall3DCommand).Assembly);
        ObjectId muro = AggiungiMuro(doc.Database, 0.5);
        // A pitch over the wall on the same layer: perimeter (-1,-1)-(5,1), plane rising 0.5 per metre in Y from z 5 at y -1.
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
        CommandHost.Input = new StringReader(per + "\n0.25\n0,-1\n5\n4,-1\n5\n0,1\n6\n");
        Assert.True(CommandHost.Execute("FALDA_TAG"));

        Assert.Equal(1, Wall3DCommand.ExecuteWallExtendFalda(doc, WallExtendFaldaParams.FromCurrentLayer(doc)));
        using (var tr = doc.Database.TransactionManager.StartTransaction()) { ComeNelDwg(tr, muro); tr.Commit(); }
        Assert.True(CommandHost.Execute("WALL_3D"));

        // At the wall's midpoint (2,0) the pitch is at z 5.5: the 4 m wall, 0.30 thick, now rises 5.5 m.
        var solid = Assert.Single(Solidi(doc.Database, "MURI_W3D"));
        Assert.Equal(4 * 0.30 * 5.5, solid.MassProperties.Volume, 6);
    }
    [Fact]
    public void WallEnvelope_DisegnaIlContornoDelMuroSulLayerCorrente()
    {
        var doc = Disegno.Nuovo();
        CommandHost.Load(typeof(Wall3DCommand).Assembly);
        ObjectId muro = AggiungiMuro(doc.Database, 0.5);
        CommandHost.Input = new StringReader(muro.Handle + "\n\n");
        Assert.True(CommandHost.Execute("WALL_ENVELOPE"));

        using var tr = doc.Database.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
        var envelope = Assert.Single(ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Polyline>());
        Assert.True(envelope.Closed);
        Assert.Equal("MURI", envelope.Layer);
        Assert.Equal(4 * 0.30, envelope.Area, 6);
    }

    [Fact]
    public void BimPlot_BloccoInScalaDalleLineeEsplose()
    {
        var doc = Disegno.Nuovo();
        CommandHost.Load(typeof(Wall3DCommand).Assembly);
        AggiungiMuro(doc.Database, 0.5);
        CommandHost.Input = new StringReader("100\n0,0\n2D\n");
        Assert.True(CommandHost.Execute("BIM_PLOT"));

        using var tr = doc.Database.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
        var ents = ms.Cast<ObjectId>().Select(id => (Entity)tr.GetObject(id, OpenMode.ForRead)).ToList();
        var br = Assert.Single(ents.OfType<BlockReference>());
        Assert.Equal("MURI_PLT", br.Layer);
        Assert.DoesNotContain(ents, e => e.Layer == "MURI_EXP");
        var def = (BlockTableRecord)tr.GetObject(br.BlockTableRecord, OpenMode.ForRead);
        Assert.Equal("BIM_PLOT_MURI_1_100", def.Name);
        var inBlock = def.Cast<ObjectId>().Select(id => (Entity)tr.GetObject(id, OpenMode.ForRead)).ToList();
        Assert.Equal(4, inBlock.Count);
        // 1:100 in millimetres: the 4 m wall side is 40 long in the block.
        Assert.Contains(inBlock.OfType<Curve>(), c => Math.Abs(c.GetDistanceAtParameter(c.EndParam) - 40.0) < 1e-6);
    }
}
