using System.Diagnostics;
using System.Numerics;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using IxriVo.Tools;
using Xunit;

namespace IxriVo.Tests;

/// <summary>
/// 009 loaded by the host stand-in and its commands typed as a user would, one session each. Under Mono (no WPF)
/// each command runs until it first needs the palette, its viewport or WPF imaging, and stops there.
/// </summary>
[Collection("AcadHost")]
public class CommandTests : IDisposable
{
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "ixrivo-cmd-" + Guid.NewGuid().ToString("N"));
    private readonly StringWriter _log = new();
    private readonly TextWriter _output;

    public CommandTests()
    {
        Directory.CreateDirectory(_dir);
        _output = TextWriter.Synchronized(_log);
    }

    public void Dispose() => Directory.Delete(_dir, true);

    private string Run(string script)
    {
        CommandHost.Input = new StringReader("");
        CommandHost.Output = _output;
        CommandHost.Reset();
        CommandHost.Load(typeof(Plugin).Assembly);
        // A first command, so that the plug-in's first-Idle set-up has run, as it has in AutoCAD once NETLOAD is done.
        CommandHost.Input = new StringReader("SETVAR\nINSUNITS\n6\n" + script);
        CommandHost.RunScript();
        return Log;
    }

    private string Log { get { lock (_output) return _log.ToString(); } }

    /// <summary>A unit cube's bottom and top faces (8 vertices, 4 triangles).</summary>
    private string WriteCube()
    {
        string path = Path.Combine(_dir, "cube.obj");
        File.WriteAllText(path, "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 0 0 2\nv 1 0 2\nv 1 1 2\nv 0 1 2\n" +
                                "f 1 2 3\nf 1 3 4\nf 5 6 7\nf 5 7 8\n");
        return path;
    }

    private static readonly string Wpf = "PresentationFramework";

    [Fact]
    public void Load_RegistersTheSevenCommands()
    {
        Run("");
        foreach (string name in new[] { "ATSECTMGR", "ATSECTLOADOBJ", "ATSECTTIFF", "ATSECTINSERT", "ATSECTCALIBRATE2", "ATSECTSCALETEST", "ATSECTDIAG" })
            Assert.Contains(name, CommandHost.CommandNames);
    }

    [Fact]
    public void LoadObj_KeepsTheMeshForTheDrawingThenStopsAtTheViewport()
    {
        string log = Run($"ATSECTLOADOBJ\n\"{WriteCube()}\"\n");
        // The command awaits the loader; without AutoCAD's UI thread the rest runs on the thread pool.
        var sw = Stopwatch.StartNew();
        while (!Log.Contains("[IxriVo] Errore") && sw.Elapsed < TimeSpan.FromSeconds(20)) Thread.Sleep(50);
        log = Log;
        Assert.Contains("[IxriVo] Caricata: 8 vert, 4 tri", log);
        var mesh = Plugin.Instance.SectionManager.GetMesh(CommandHost.ActiveDocument)!;
        Assert.Equal(2.0, mesh.Bounds.Size.Z, 4);
        // Handing the mesh to the WPF viewport is where it stops here.
        Assert.Contains("[IxriVo] Errore: Could not load file or assembly '" + Wpf, log);
    }

    [Fact]
    public async Task Diag_ReportsTheLoadedMeshThenStopsAtTheViewport()
    {
        Run("");
        await Plugin.Instance.SectionManager.LoadMeshAsync(CommandHost.ActiveDocument, WriteCube());
        CommandHost.Input = new StringReader("ATSECTDIAG\n");
        CommandHost.RunScript();
        string log = Log;
        Assert.Contains("Vertici:     8", log);
        Assert.Contains("Triangoli:   4", log);
        Assert.Contains("BBox Size:   1.0000 x 1.0000 x 2.0000", log);
        Assert.Contains("Error in ATSECTDIAG: TypeLoadException", log);
    }

    [Fact]
    public void Sections_KeepANameWithABarThroughTheDrawing()
    {
        Run("");
        var doc = CommandHost.ActiveDocument;
        var mgr = Plugin.Instance.SectionManager;
        var sec = mgr.CreatePlaneSection(doc, "Section_01", new Vector3(0, 0, 1), Vector3.UnitZ);
        // Renamed in the palette, saved with the drawing, read back when the drawing is activated again.
        sec.Name = "Pianta|Nord";
        mgr.SaveToDocument(doc);
        mgr.LoadFromDocument(doc);
        var back = Assert.Single(mgr.GetSections(doc));
        Assert.Equal("Pianta|Nord", back.Name);
        Assert.Equal(new Vector3(0, 0, 1), back.Origin);
    }

    [Fact]
    public async Task RebuildSection_EndsItsUndoGroupWhenGenerationFails()
    {
        Run("");
        var doc = CommandHost.ActiveDocument;
        var mgr = Plugin.Instance.SectionManager;
        // A closed unit box, 2 high: the cut at z = 1 is one square loop.
        string box = Path.Combine(_dir, "box.obj");
        File.WriteAllText(box, "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 0 0 2\nv 1 0 2\nv 1 1 2\nv 0 1 2\n" +
                               "f 1 3 2\nf 1 4 3\nf 5 6 7\nf 5 7 8\nf 1 2 6\nf 1 6 5\nf 2 3 7\nf 2 7 6\n" +
                               "f 3 4 8\nf 3 8 7\nf 4 1 5\nf 4 5 8\n");
        await mgr.LoadMeshAsync(doc, box);
        // ':' is refused in the block name made from the section's name, so generation throws.
        var sec = mgr.CreatePlaneSection(doc, "Pianta 1:50", new Vector3(0, 0, 1), Vector3.UnitZ);
        await Assert.ThrowsAsync<Autodesk.AutoCAD.Runtime.Exception>(() => mgr.RebuildSectionAsync(doc, sec.Id));
        // The UNDO options the rebuild sent run as the next input.
        CommandHost.Input = new StringReader("");
        CommandHost.RunScript();
        string log = Log;
        Assert.Contains("Command: _BE", log);
        Assert.Contains("Command: _E", log);
    }

    [Fact]
    public void Calibrate2_GivesRealOverMeshDistanceAndRefusesABadDistance()
    {
        string log = Run("ATSECTCALIBRATE2\n0\nATSECTCALIBRATE2\n2.5\n10\n");
        Assert.Contains("[IxriVo] Distanza non valida.", log);
        Assert.Contains("[IxriVo] Scala: 4.000000", log);
        Assert.Contains("Error in ATSECTCALIBRATE2: TypeLoadException", log);
    }

    [Fact]
    public void PaletteTiffAndRasterCommands_StopWhereTheyNeedWpf()
    {
        // ATSECTMGR builds the palette (WPF in an ElementHost); ATSECTTIFF and ATSECTINSERT start from its viewport;
        // ATSECTSCALETEST writes its test TIFF with WPF imaging.
        string log = Run("ATSECTMGR\nATSECTTIFF\nATSECTINSERT\nATSECTSCALETEST\n");
        Assert.Contains("Error in ATSECTMGR: FileNotFoundException: Could not load file or assembly 'WindowsFormsIntegration", log);
        Assert.Contains("Error in ATSECTTIFF: TypeLoadException", log);
        Assert.Contains("Error in ATSECTINSERT: TypeLoadException", log);
        Assert.Contains("Error in ATSECTSCALETEST: FileNotFoundException: Could not load file or assembly 'PresentationCore", log);
        Assert.Contains("Drawing Drawing1.dwg: 0 entities", log);
    }

    [Fact]
    public void InsertRasterImageDirect_PutsTheTiffAtItsWorldSizeOnLayerAtImages()
    {
        // What ATSECTINSERT and ATSECTSCALETEST do once the TIFF is written.
        Run("");
        string tiff = Path.Combine(_dir, "sect.tiff");
        using (var bmp = new System.Drawing.Bitmap(200, 100))
            bmp.Save(tiff, System.Drawing.Imaging.ImageFormat.Tiff);
        var db = CommandHost.ActiveDocument.Database;
        CadImageInserter.InsertRasterImageDirect(db, tiff, new Point3d(5, 5, 0), 0.1, 20, 10, "ATSect");
        CadImageInserter.InsertRasterImageDirect(db, tiff, new Point3d(30, 5, 0), 0.1, 20, 10, "ATSect");

        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
        var images = ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<RasterImage>().ToList();
        Assert.Equal(2, images.Count);
        Assert.All(images, i => Assert.Equal("AT_IMAGES", i.Layer));
        Assert.Equal(new Vector3d(20, 0, 0), images[0].Orientation.Xaxis);
        Assert.Equal(new Vector3d(0, 10, 0), images[0].Orientation.Yaxis);
        // The second one gets a name of its own in the image dictionary.
        var dict = (DBDictionary)tr.GetObject(RasterImageDef.GetImageDictionary(db), OpenMode.ForRead);
        Assert.True(dict.Contains("ATSect") && dict.Contains("ATSect_1"));
        var def = (RasterImageDef)tr.GetObject(images[1].ImageDefId, OpenMode.ForRead);
        Assert.Equal(new Vector2d(200, 100), def.Size);
    }
}
