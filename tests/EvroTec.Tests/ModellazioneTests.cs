using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;

namespace EvroTec.Tests;

/// <summary>Modelling commands typed in the host: LAYER_EXTRUDE, VAULT_3D_AUTO, FALDA_TAG, BIM_IFC_EXPORT, RECT_*, MIRROR_AXIS.</summary>
public class ModellazioneTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    /// <summary>A closed w x h rectangle at the origin on layer LIV1, made current; returns its handle.</summary>
    private static string Rettangolo(Database db, double w, double h)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
        if (!lt.Has("LIV1")) { var l = new LayerTableRecord { Name = "LIV1" }; lt.Add(l); tr.AddNewlyCreatedDBObject(l, true); }
        db.Clayer = lt["LIV1"];
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
        var pl = new Polyline { Layer = "LIV1" };
        pl.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0);
        pl.AddVertexAt(1, new Point2d(w, 0), 0, 0, 0);
        pl.AddVertexAt(2, new Point2d(w, h), 0, 0, 0);
        pl.AddVertexAt(3, new Point2d(0, h), 0, 0, 0);
        pl.Closed = true;
        ms.AppendEntity(pl);
        tr.AddNewlyCreatedDBObject(pl, true);
        tr.Commit();
        return pl.Handle.ToString();
    }

    private static List<Solid3d> Solidi(Database db, string layer)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
        var list = new List<Solid3d>();
        foreach (ObjectId id in ms)
            if (tr.GetObject(id, OpenMode.ForRead) is Solid3d s && s.Layer == layer) list.Add(s);
        tr.Commit();
        return list;
    }

    private static TypedValue[] Record(Database db, Entity e, string key)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var xd = (DBDictionary)tr.GetObject(e.ExtensionDictionary, OpenMode.ForRead);
        var v = ((Xrecord)tr.GetObject(xd.GetAt(key), OpenMode.ForRead)).Data.AsArray();
        tr.Commit();
        return v;
    }

    [Fact]
    public void LayerExtrude_EstrudeIContorniChiusiDelLayerCorrente()
    {
        var doc = Disegno.Nuovo("LAYER_EXTRUDE\n500\n\n");
        Rettangolo(doc.Database, 4, 2);
        CommandHost.Load(typeof(LayerExtrudeCommand).Assembly);
        CommandHost.RunScript();

        var solid = Assert.Single(Solidi(doc.Database, "LIV1_3D"));
        Assert.Equal(4.0, solid.MassProperties.Volume, 6); // 4 x 2 x 0.5 m
    }

    [Fact]
    public void Vault3DAuto_VoltaABotteSulLatoCortoAllaQuotaDImposta()
    {
        var doc = Disegno.Nuovo();
        string seed = Rettangolo(doc.Database, 6, 4);
        CommandHost.Input = new StringReader("VAULT_3D_AUTO\n" + seed + "\n3\n");
        CommandHost.Load(typeof(VaultCommand).Assembly);
        CommandHost.RunScript();

        var vault = Assert.Single(Solidi(doc.Database, "LIV1_VLT3D"));
        Assert.Equal(seed, Record(doc.Database, vault, "VAULT_SRC")[0].Value);
        // Half disc of radius 2 (span 4) run along the 6 m side.
        Assert.Equal(Math.PI * 2 * 2 / 2 * 6, vault.MassProperties.Volume, 3);
    }

    [Fact]
    public void FaldaTag_RegistraPendenzaEPianoDelContorno()
    {
        var doc = Disegno.Nuovo();
        string per = Rettangolo(doc.Database, 10, 10);
        CommandHost.Input = new StringReader("FALDA_TAG\n" + per + "\n0.3\n0,0\n3\n10,0\n3\n0,10\n8\n");
        CommandHost.Load(typeof(SlopeCommands).Assembly);
        CommandHost.RunScript();

        using var tr = doc.Database.TransactionManager.StartTransaction();
        var ent = (Entity)tr.GetObject(doc.Database.GetObjectId(false, new Handle(Convert.ToInt64(per, 16)), 0), OpenMode.ForRead);
        var ext = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
        var bim = (DBDictionary)tr.GetObject(ext.GetAt("MelteRex_BIM_Data"), OpenMode.ForRead);
        var v = ((Xrecord)tr.GetObject(bim.GetAt("FALDA_DATA"), OpenMode.ForRead)).Data.AsArray();
        Assert.Equal(Math.Atan(0.5) * 180 / Math.PI, (double)v[0].Value, 6); // rise 5 over 10
        Assert.Equal(0.3, (double)v[1].Value, 6);
    }

    [Fact]
    public void IfcExport_ScriveLoStoreyEIlSolidoDelSolaio()
    {
        string file = Path.Combine(Path.GetTempPath(), "evrotec_test_" + Guid.NewGuid().ToString("N") + ".ifc");
        var doc = Disegno.Nuovo("BIM_IFC_EXPORT\n" + file + "\n");
        Rettangolo(doc.Database, 4, 2);
        // A slab solid of level LIV1, as FLOOR_3D leaves it: the outline extruded 0.25 on "LIV1_S3D".
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var lt = (LayerTable)tr.GetObject(doc.Database.LayerTableId, OpenMode.ForWrite);
            var l = new LayerTableRecord { Name = "LIV1_S3D" }; lt.Add(l); tr.AddNewlyCreatedDBObject(l, true);
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var pl = new Polyline();
            pl.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0); pl.AddVertexAt(1, new Point2d(4, 0), 0, 0, 0);
            pl.AddVertexAt(2, new Point2d(4, 2), 0, 0, 0); pl.AddVertexAt(3, new Point2d(0, 2), 0, 0, 0);
            pl.Closed = true;
            var slab = new Solid3d { Layer = "LIV1_S3D" };
            slab.CreateExtrudedSolid(pl, new Vector3d(0, 0, 0.25), new SweepOptions());
            ms.AppendEntity(slab); tr.AddNewlyCreatedDBObject(slab, true);
            tr.Commit();
        }
        CommandHost.Load(typeof(LayerExtrudeCommand).Assembly);
        try
        {
            CommandHost.RunScript();
            string ifc = File.ReadAllText(file);
            Assert.StartsWith("ISO-10303-21;", ifc);
            Assert.Contains("IFCBUILDINGSTOREY(", ifc);
            Assert.Contains("'LIV1'", ifc);
            Assert.Contains("END-ISO-10303-21;", ifc);
        }
        finally { File.Delete(file); }
    }
    [Fact]
    public void RectBlockSpl_RettangoloDiventaBloccoConPolilineeLaterali()
    {
        var doc = Disegno.Nuovo();
        string rect = Rettangolo(doc.Database, 200, 100);
        CommandHost.Input = new StringReader("RECT_BLOCK_SPL\n" + rect + "\n\n\n5\nP\n\n");
        CommandHost.Load(typeof(RectBlockSplCommand).Assembly);
        CommandHost.RunScript();

        Assert.Contains("Blocco 'Px20x10' creato", Disegno.Uscita);
        Assert.Contains("Rettangolo originale cancellato", Disegno.Uscita);
        using var tr = doc.Database.TransactionManager.StartTransaction();
        var bt = (BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
        Assert.True(bt.Has("Px20x10"));
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
        var ents = ms.Cast<ObjectId>().Select(id => (Entity)tr.GetObject(id, OpenMode.ForRead)).ToList();
        Assert.Single(ents.OfType<BlockReference>());
        Assert.DoesNotContain(ents, e => e.Handle.ToString() == rect);
        Assert.Equal(2, ents.OfType<Polyline>().Count(e => e.Layer.EndsWith("_SPL")));
    }
    [Fact]
    public void RectBlockSpl_UnTrapezioVieneRifiutatoENullaCambia()
    {
        var doc = Disegno.Nuovo();
        Rettangolo(doc.Database, 1, 1);
        string trap;
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var pl = new Polyline { Layer = "LIV1" };
            pl.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0); pl.AddVertexAt(1, new Point2d(200, 0), 0, 0, 0);
            pl.AddVertexAt(2, new Point2d(150, 100), 0, 0, 0); pl.AddVertexAt(3, new Point2d(50, 100), 0, 0, 0);
            pl.Closed = true;
            ms.AppendEntity(pl); tr.AddNewlyCreatedDBObject(pl, true);
            trap = pl.Handle.ToString();
            tr.Commit();
        }
        CommandHost.Input = new StringReader("RECT_BLOCK_SPL\n" + trap + "\n");
        CommandHost.Load(typeof(RectBlockSplCommand).Assembly);
        CommandHost.RunScript();

        Assert.Contains("non è un rettangolo", Disegno.Uscita);
        Assert.Contains("Drawing Drawing1.dwg: 2 entities", Disegno.Uscita);
    }

    [Fact]
    public void RectRows_DueFileDiRettangoliL1H1DentroIlRiferimento()
    {
        var doc = Disegno.Nuovo();
        string rect = Rettangolo(doc.Database, 200, 100);
        // L1 and H1 are typed divided by 10: 3 and 2 are 30 and 20 in the drawing.
        CommandHost.Input = new StringReader("RECT_L1H1\n3\n2\nRECT_ROWS\n" + rect + "\n3\n");
        CommandHost.Load(typeof(RectBlockSplCommand).Assembly);
        CommandHost.RunScript();

        Assert.Contains("Create 6 polilinee (3 per lato)", Disegno.Uscita);
        using var tr = doc.Database.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
        var pls = ms.Cast<ObjectId>().Select(id => (Entity)tr.GetObject(id, OpenMode.ForRead)).OfType<Polyline>().ToList();
        Assert.DoesNotContain(pls, p => p.Handle.ToString() == rect);
        Assert.Equal(6, pls.Count);
        Assert.All(pls, p => Assert.Equal(30.0 * 20.0, p.Area, 6));
        // Spread from edge to edge along the bottom (y 0..20) and the top (y 80..100).
        var corners = pls.Select(p => p.GetPoint2dAt(0)).Select(q => (q.X, q.Y)).OrderBy(q => q.Y).ThenBy(q => q.X).ToList();
        Assert.Equal(new[] { (0.0, 0.0), (85.0, 0.0), (170.0, 0.0), (0.0, 80.0), (85.0, 80.0), (170.0, 80.0) }, corners);
    }

    [Fact]
    public void MirrorAxis_CopiaSpeculareDelSolidoRispettoAllAsse()
    {
        var doc = Disegno.Nuovo();
        string solido, asse;
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var pl = new Polyline();
            pl.AddVertexAt(0, new Point2d(1, 0), 0, 0, 0); pl.AddVertexAt(1, new Point2d(3, 0), 0, 0, 0);
            pl.AddVertexAt(2, new Point2d(3, 1), 0, 0, 0); pl.AddVertexAt(3, new Point2d(1, 1), 0, 0, 0);
            pl.Closed = true;
            var s3 = new Solid3d { Layer = "0" };
            s3.CreateExtrudedSolid(pl, new Vector3d(0, 0, 2), new SweepOptions());
            ms.AppendEntity(s3); tr.AddNewlyCreatedDBObject(s3, true);
            var ax = new Polyline();
            ax.AddVertexAt(0, new Point2d(0, -5), 0, 0, 0); ax.AddVertexAt(1, new Point2d(0, 5), 0, 0, 0);
            ms.AppendEntity(ax); tr.AddNewlyCreatedDBObject(ax, true);
            solido = s3.Handle.ToString(); asse = ax.Handle.ToString();
            tr.Commit();
        }
        CommandHost.Input = new StringReader("MIRROR_AXIS\n" + solido + "\n" + asse + "\nCopy\n");
        CommandHost.Load(typeof(LayerExtrudeCommand).Assembly);
        CommandHost.RunScript();

        // The plane through the axis, vertical: normal along X; the copy keeps the 2 x 1 x 2 volume.
        Assert.Contains("Mirror plane normal: (-1.0000, 0.0000, 0.0000)", Disegno.Uscita);
        Assert.Contains("1 solid(s) mirrored. (copies created)", Disegno.Uscita);
        var solidi = Solidi(doc.Database, "0");
        Assert.Equal(2, solidi.Count);
        Assert.All(solidi, x => Assert.Equal(4.0, x.MassProperties.Volume, 9));
    }
}
