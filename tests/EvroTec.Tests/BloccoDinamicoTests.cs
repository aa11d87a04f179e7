using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Tests;

/// <summary>
/// Dynamic window blocks typed in the host: WINDOW_ADD places the style's dynamic block and sets its parameters,
/// BLOCK_SYNC compares them with the style, WINDOW_FLIP toggles the block's flip parameter.
/// </summary>
public class BloccoDinamicoTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    /// <summary>
    /// The dynamic block "Finestra Dinamica" as a drawing holds it: a sash line and its parameters (width, height,
    /// sill, a depth that takes only 0.25 or 0.50, a flip state 0/1).
    /// </summary>
    private static void BloccoDinamico(Database db)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
        var btr = new BlockTableRecord { Name = "Finestra Dinamica" };
        btr.DynamicParameters.Add(new DynamicBlockReferenceProperty("Larghezza", 1.0));
        btr.DynamicParameters.Add(new DynamicBlockReferenceProperty("Altezza", 1.0));
        btr.DynamicParameters.Add(new DynamicBlockReferenceProperty("Davanzale", 0.0));
        btr.DynamicParameters.Add(new DynamicBlockReferenceProperty("Profondita", 0.25, 0.25, 0.50));
        btr.DynamicParameters.Add(new DynamicBlockReferenceProperty("Flip", (short)0, (short)0, (short)1));
        bt.Add(btr); tr.AddNewlyCreatedDBObject(btr, true);
        var l = new Line(new Point3d(-0.5, 0, 0), new Point3d(0.5, 0, 0));
        btr.AppendEntity(l); tr.AddNewlyCreatedDBObject(l, true);
        tr.Commit();
    }

    /// <summary>A 4 m wall with the F120D style (1.20 x 1.40, sill 0.90, dynamic block) placed at 2 by WINDOW_ADD; then the commands typed after it.</summary>
    private static Autodesk.AutoCAD.ApplicationServices.Document FinestraPosata(string poi)
    {
        var doc = Disegno.Nuovo();
        CommandHost.Load(typeof(WindowCommands).Assembly);
        ObjectId muro = Wall3DTests.AggiungiMuro(doc.Database, 0.5);
        BloccoDinamico(doc.Database);
        WindowStyleManager.RegisterAndPersist(new WindowStyle("F120D", 1.2, 1.4, 0.9, "Finestra Dinamica"), doc.Database);
        CommandHost.Input = new StringReader("WINDOW_STYLE\nF120D\nWINDOW_ADD\n" + muro.Handle + "\n2,0\n\n\n*Cancel*\n" + poi);
        CommandHost.RunScript();
        return doc;
    }

    private static BlockReference Blocco(Transaction tr, Database db) =>
        ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead)).Cast<ObjectId>()
            .Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>().Single();

    private static Dictionary<string, object> Parametri(BlockReference br) =>
        br.DynamicBlockReferencePropertyCollection.Cast<DynamicBlockReferenceProperty>().ToDictionary(p => p.PropertyName, p => p.Value);

    [Fact]
    public void BlockSync_BloccoComeLoStileNessunaDiscrepanzaPoiLarghezzaCambiata()
    {
        var doc = FinestraPosata("BLOCK_SYNC\n");
        Assert.Contains("BLOCK_SYNC: 1 blocchi esaminati, 0 discrepanze.", Disegno.Uscita);
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var br = Blocco(tr, doc.Database);
            // The style's sizes went into the parameters; the 0.30 wall is not an allowed depth, so the block keeps 0.25.
            var par = Parametri(br);
            Assert.Equal((1.2, 1.4, 0.9, 0.25), ((double)par["Larghezza"], (double)par["Altezza"], (double)par["Davanzale"], (double)par["Profondita"]));
            // The user stretches the window to 1.50 in the drawing.
            br.UpgradeOpen();
            br.DynamicBlockReferencePropertyCollection.Cast<DynamicBlockReferenceProperty>().Single(p => p.PropertyName == "Larghezza").Value = 1.5;
            tr.Commit();
        }
        CommandHost.Output = new StringWriter();
        CommandHost.Input = new StringReader("BLOCK_SYNC\n");
        CommandHost.RunScript();

        string o = Disegno.Uscita;
        Assert.Contains("Discrepanza rilevata: W=1.500 (stile: 1.200) H=1.400 (stile: 1.400)", o);
        Assert.Contains("BLOCK_SYNC: 1 blocchi esaminati, 1 discrepanze.", o);
    }

    [Fact]
    public void WindowFlip_BloccoScelto_RibaltaIlParametroESegnaLaFinestra()
    {
        var doc = FinestraPosata("");
        string blocco;
        using (var tr = doc.Database.TransactionManager.StartTransaction())
            blocco = Blocco(tr, doc.Database).Handle.ToString();
        CommandHost.Input = new StringReader("WINDOW_FLIP\n" + blocco + "\n");
        CommandHost.RunScript();

        Assert.Contains("Flip 'Flip' → 1", Disegno.Uscita);
        using var t2 = doc.Database.TransactionManager.StartTransaction();
        Assert.Equal((short)1, Parametri(Blocco(t2, doc.Database))["Flip"]);
        var ms = (BlockTableRecord)t2.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
        ObjectId vano = ms.Cast<ObjectId>().Last(i => t2.GetObject(i, OpenMode.ForRead) is Polyline);
        Assert.True(WindowRepository.Load(t2, vano).UserFlip);
    }
}
