using System.Text;
using System.Text.Json;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using MelteRex.Core.BIM.Export;

namespace EvroTec.Tests;

/// <summary>Export jobs typed in the host: BIM_GLB_EXPORT.</summary>
public class EsportazioneTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "evrotec_exp_" + Guid.NewGuid().ToString("N"));

    public EsportazioneTests() => Directory.CreateDirectory(dir);

    public void Dispose()
    {
        CommandHost.Reset();
        Directory.Delete(dir, true);
    }

    [Fact]
    public void GlbExport_ScriveUnGlbValidoAccantoAlDisegno()
    {
        var doc = Disegno.Nuovo("BIM_GLB_EXPORT\n");
        doc.Database.Filename = Path.Combine(dir, "casa.dwg");
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var face = new Face(new Point3d(0, 0, 0), new Point3d(2, 0, 0), new Point3d(2, 3, 1), true, true, true, true);
            ms.AppendEntity(face); tr.AddNewlyCreatedDBObject(face, true);
            var line = new Line(new Point3d(0, 0, 0), new Point3d(5, 0, 0));
            ms.AppendEntity(line); tr.AddNewlyCreatedDBObject(line, true);
            tr.Commit();
        }
        CommandHost.Load(typeof(GlbExportCommand).Assembly);
        CommandHost.RunScript();

        byte[] glb = File.ReadAllBytes(Path.Combine(dir, "casa.glb"));
        Assert.Equal("glTF", Encoding.ASCII.GetString(glb, 0, 4));
        Assert.Equal(2u, BitConverter.ToUInt32(glb, 4));
        Assert.Equal((uint)glb.Length, BitConverter.ToUInt32(glb, 8));
        int jsonLen = (int)BitConverter.ToUInt32(glb, 12);
        Assert.Equal("JSON", Encoding.ASCII.GetString(glb, 16, 4));
        Assert.Equal(0, jsonLen % 4);
        using var json = JsonDocument.Parse(Encoding.UTF8.GetString(glb, 20, jsonLen).TrimEnd(' ', '\0'));
        var root = json.RootElement;
        Assert.Equal("2.0", root.GetProperty("asset").GetProperty("version").GetString());
        // A root node with one child per entity: the face as triangles, the line as a LINE_STRIP.
        Assert.Equal(3, root.GetProperty("nodes").GetArrayLength());
        Assert.Equal(4, root.GetProperty("meshes")[0].GetProperty("primitives")[0].GetProperty("mode").GetInt32());
        Assert.Equal(3, root.GetProperty("meshes")[1].GetProperty("primitives")[0].GetProperty("mode").GetInt32());
        // The scene is centred on its bounding box: the 5 m line runs from x -2.5 to 2.5.
        var lineAcc = root.GetProperty("accessors")[3];
        Assert.Equal(-2.5, lineAcc.GetProperty("min")[0].GetDouble(), 6);
        Assert.Equal(2.5, lineAcc.GetProperty("max")[0].GetDouble(), 6);
        // The BIN chunk follows and holds every buffer byte the JSON declares.
        int binAt = 20 + jsonLen;
        Assert.Equal("BIN\0", Encoding.ASCII.GetString(glb, binAt + 4, 4));
        long declared = root.GetProperty("buffers")[0].GetProperty("byteLength").GetInt64();
        Assert.True(BitConverter.ToUInt32(glb, binAt) >= declared);
        Assert.Equal(glb.Length, binAt + 8 + (int)BitConverter.ToUInt32(glb, binAt));
    }
}
