using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.StandIn;
using ObjImporter;

namespace EvroTec.Tests;

public class ImportObjTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "evrotec_obj_" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        CommandHost.Reset();
        Directory.Delete(dir, true);
    }

    [Fact]
    public void ImportObj_CreaLaMeshSulLayerDelFileEIlMateriale()
    {
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "cubo.mtl"), "newmtl Rosso\nKd 0.8 0.1 0.1\nKa 0.1 0.1 0.1\nKs 0.5 0.5 0.5\nNs 20\n");
        File.WriteAllText(Path.Combine(dir, "cubo.obj"),
            "mtllib cubo.mtl\nv 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 0 0 1\nusemtl Rosso\nf 1 2 3 4\nf 1 2 5\n");
        var doc = Disegno.Nuovo("IMPORTOBJ\n" + Path.Combine(dir, "cubo.obj") + "\n10,0,0\n2\n");
        CommandHost.Load(typeof(ObjImportCommand).Assembly);
        CommandHost.RunScript();

        Assert.Contains("IMPORTAZIONE COMPLETATA", Disegno.Uscita);
        using var tr = doc.Database.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
        var meshes = ms.Cast<ObjectId>().Select(id => (Entity)tr.GetObject(id, OpenMode.ForRead)).Where(e => e.Layer == "OBJ_cubo").ToList();
        Assert.NotEmpty(meshes);
        var materials = (DBDictionary)tr.GetObject(doc.Database.MaterialDictionaryId, OpenMode.ForRead);
        Assert.True(materials.Contains("Rosso"));
    }
}
