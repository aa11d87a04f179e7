using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Modules.Compute;

namespace EvroTec.Tests;

/// <summary>The rooms of the wall panel (add, edit, remove), through the calls the panel makes.</summary>
public class VaniTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    [Fact]
    public void Vano_AggiuntoDalContornoRinominatoERimosso()
    {
        var doc = Disegno.Nuovo();
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var lt = (LayerTable)tr.GetObject(doc.Database.LayerTableId, OpenMode.ForWrite);
            var l = new LayerTableRecord { Name = "LIV1" }; doc.Database.Clayer = lt.Add(l); tr.AddNewlyCreatedDBObject(l, true);
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var pl = new Polyline { Layer = "LIV1" };
            pl.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0); pl.AddVertexAt(1, new Point2d(5, 0), 0, 0, 0);
            pl.AddVertexAt(2, new Point2d(5, 4), 0, 0, 0); pl.AddVertexAt(3, new Point2d(0, 4), 0, 0, 0);
            pl.Closed = true;
            ms.AppendEntity(pl); tr.AddNewlyCreatedDBObject(pl, true);
            tr.Commit();
        }

        CommandHost.Input = new StringReader("2,2\n");
        ObjectId id = VanoCommandsV2.ExecuteVanoAddV2(doc);
        var vano = Assert.Single(VanoManager.GetAll(doc.Database));
        Assert.Equal("LIV1_VNO", vano.LayerName);
        Assert.Equal(20.0, vano.AreaNettaM2, 6);

        CommandHost.Input = new StringReader(id.Handle + "\nCucina\n2.7\n");
        VanoCommands.CmdVanoEdit();
        vano = Assert.Single(VanoManager.GetAll(doc.Database));
        Assert.Equal("Cucina", vano.Name);
        Assert.Equal(2.7, vano.HeightM, 6);

        CommandHost.Input = new StringReader(id.Handle + "\n\n");
        VanoCommands.CmdVanoRemove();
        Assert.Empty(VanoManager.GetAll(doc.Database));
        using var tr2 = doc.Database.TransactionManager.StartTransaction();
        Assert.Equal("LIV1", ((Entity)tr2.GetObject(id, OpenMode.ForRead)).Layer);
    }
}
