using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;

namespace EvroTec.Tests;

/// <summary>Plot blocks: BIM_PLOT_UPDATE after the model changes.</summary>
public class TavoleTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    [Fact]
    public void BimPlotUpdate_RigeneraIlBloccoDalMuroAllungato()
    {
        var doc = Disegno.Nuovo("BIM_PLOT\n100\n0,0\n2D\n");
        CommandHost.Load(typeof(Wall3DCommand).Assembly);
        ObjectId muro = Wall3DTests.AggiungiMuro(doc.Database, 0.5);
        CommandHost.RunScript();
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            ((Line)tr.GetObject(muro, OpenMode.ForWrite)).EndPoint = new Point3d(6, 0, 0);
            tr.Commit();
        }
        CommandHost.Input = new StringReader("BIM_PLOT_UPDATE\n2D\n");
        CommandHost.RunScript();

        using var tr2 = doc.Database.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr2.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
        var ents = ms.Cast<ObjectId>().Select(id => (Entity)tr2.GetObject(id, OpenMode.ForRead)).ToList();
        var br = Assert.Single(ents.OfType<BlockReference>());
        var def = (BlockTableRecord)tr2.GetObject(br.BlockTableRecord, OpenMode.ForRead);
        var inBlock = def.Cast<ObjectId>().Select(id => (Entity)tr2.GetObject(id, OpenMode.ForRead)).ToList();
        // 1:100 in millimetres: the wall side, now 6 m, is 60 long in the rebuilt block.
        Assert.Contains(inBlock.OfType<Curve>(), c => Math.Abs(c.GetDistanceAtParameter(c.EndParam) - 60.0) < 1e-6);
        Assert.DoesNotContain(inBlock.OfType<Curve>(), c => Math.Abs(c.GetDistanceAtParameter(c.EndParam) - 40.0) < 1e-6);
        Assert.DoesNotContain(ents, e => e.Layer == "MURI_EXP");
    }
}
