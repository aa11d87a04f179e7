using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;

namespace EvroTec.Tests;

/// <summary>Walls and wall styles typed in the host: WALL_STYLE_ADD, WALL_STYLE_LIST, WALL_SET_STYLE, WALL_DRAW, WALL_STYLE_REMOVE, WALL_POLY_ADD.</summary>
public class MuriTests : IDisposable
{
    public void Dispose()
    {
        CommandHost.Reset();
        // WALL_SET_STYLE sets the family for the whole session: back to the plug-in's start values.
        EvroTec.Core.Commands.WallCurrentStyle.StyleName = "CLS_30";
        EvroTec.Core.Commands.WallCurrentStyle.WallHeight = 2.70;
        EvroTec.Core.Commands.WallCurrentStyle.JustificationOffset = 0.0;
    }

    [Fact]
    public void WallStyleAdd_NuovoStilePoiMuroDisegnatoConQuelloStile()
    {
        var doc = Disegno.Nuovo("WALL_STYLE_ADD\nCLS_45\n45\n200\n3\n3\nWALL_STYLE_LIST\nWALL_SET_STYLE\n3\n3.2\nWALL_DRAW\n0,0\n5,0\n\n");
        CommandHost.Load(typeof(LevelCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("Stile \"CLS_45\" aggiunto e salvato nel DWG (sp=45.0 cm, prio=200, color=3)", Disegno.Uscita);
        Assert.Contains("  CLS_45                     45.0 cm       200       3      3", Disegno.Uscita);
        Assert.Contains("Famiglia muro impostata: CLS_45 (sp=0.45m, H=3.20m", Disegno.Uscita);
        // WALL_DRAW draws the axis and registers it as a wall of the current family.
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
            var linea = Assert.Single(ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Line>());
            Assert.Equal(5.0, linea.Length, 9);
            Wall3DTests.ComeNelDwg(tr, linea.ObjectId);
            var muro = EvroTec.Core.BIM.Data.WallRepository.Load(tr, linea.ObjectId);
            Assert.Equal("CLS_45", muro.Style.StyleName);
            Assert.Equal(3.2, muro.Params.WallHeight, 9);
            tr.Commit();
        }

        // WALL_STYLE_REMOVE takes the family out of the drawing again (listed third, by name).
        CommandHost.Input = new StringReader("WALL_STYLE_REMOVE\n3\nSi\n");
        CommandHost.RunScript();
        Assert.Contains("Stile \"CLS_45\" rimosso dal DWG.", Disegno.Uscita);
        EvroTec.Core.Styles.StyleManager.ForceReload(doc.Database);
        Assert.DoesNotContain("CLS_45", EvroTec.Core.Styles.StyleManager.GetStyleNames());
    }

    [Fact]
    public void WallPolyAdd_PoliliniaChiusaRegistrataComeMuro()
    {
        var doc = Disegno.Nuovo();
        string c = SolaiTests.Contorno(doc.Database, 5, 4);
        CommandHost.Input = new StringReader("WALL_POLY_ADD\n" + c + "\n*Cancel*\n");
        CommandHost.Load(typeof(LevelCommands).Assembly);
        CommandHost.RunScript();

        // The closed outline itself becomes a wall of the current family.
        Assert.Contains("Wall Poly Msg Registered: 1", Disegno.Uscita);
        using var tr = doc.Database.TransactionManager.StartTransaction();
        ObjectId id = doc.Database.GetObjectId(false, new Handle(Convert.ToInt64(c, 16)), 0);
        Wall3DTests.ComeNelDwg(tr, id);
        var muro = EvroTec.Core.BIM.Data.WallRepository.Load(tr, id);
        Assert.Equal("CLS_30", muro.Style.StyleName);
        // At the height the command announced for the current layer.
        Assert.Contains("Style Summary: CLS_30 " + muro.Params.WallHeight + " LIV1]", Disegno.Uscita);
    }

    [Fact]
    public void WallExplode_IlContornoDelMuroSulLayerExploded()
    {
        var doc = Disegno.Nuovo();
        var muro = Wall3DTests.AggiungiMuro(doc.Database, 0);
        // A drawing without windows or openings: the caches hold none for this wall.
        EvroTec.Core.BIM.Data.WindowRepository.ClearCache();
        EvroTec.Core.BIM.Data.OpeningBlockRepository.ClearCache();
        CommandHost.Input = new StringReader("WALL_EXPLODE\n" + muro.Handle + "\n\n");
        CommandHost.Load(typeof(EvroTec.Core.Commands.WallExplodeCommands).Assembly);
        CommandHost.RunScript();

        // The footprint becomes a region, exploded into its 4 sides and chained back into one closed outline.
        Assert.Contains("Wall Explode Msg Leaf Segments: 4", Disegno.Uscita);
        using var tr = doc.Database.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
        var contorno = Assert.Single(ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Polyline>());
        Assert.Equal("MURI_EXPLODED", contorno.Layer);
        Assert.True(contorno.Closed);
        Assert.Equal(4 * 0.30, contorno.Area, 9);
    }
}

