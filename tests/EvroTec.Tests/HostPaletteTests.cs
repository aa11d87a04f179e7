using System.Reflection;
using System.Text;
using System.Text.Json;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.System;
using EvroTec.Modules.PointCloud;
using MelteRex.Core.BIM.Section;
using WinForms = System.Windows.Forms;

namespace EvroTec.Tests;

/// <summary>Jobs a new user meets in the host: the palette's command combo, GLB of solids, the cloud crop, the
/// messages with their numbers, two sections in one drawing, SWEEP_EDIT by id, RAIL_STYLE_LOAD's file dialog.</summary>
public class HostPaletteTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "evrotec_host_" + Guid.NewGuid().ToString("N"));

    public HostPaletteTests() => Directory.CreateDirectory(dir);

    public void Dispose()
    {
        CommandHost.Reset();
        Directory.Delete(dir, true);
    }

    private static T Campo<T>(object o, string nome) =>
        (T)o.GetType().GetField(nome, BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(o)!;

    [Fact]
    public void ComboComandiDellaPalette_VocePlotAvviaBimPlot()
    {
        Disegno.Nuovo();
        CommandHost.Load(typeof(BimBootstrapper).Assembly);
        // The host goes idle after a command: the palette set is made then, with the wall panel and its combo.
        Assert.True(CommandHost.Execute("PROBIMWALL"));
        var pannelli = Campo<System.Collections.IDictionary>(BimBootstrapper.PaletteManager!, "_typeToPanel");
        object muri = pannelli.Values.Cast<object>().Single(p => p.GetType().Name == "PBWallPanel");
        var combo = Campo<WinForms.ComboBox>(Campo<object>(muri, "pbUserControlActions1"), "PBCmbCommands");

        combo.SelectedItem = combo.Items.Cast<EvroTec.UI.UserControlsUI.EvroTecCommands>().Single(c => (int)c.Tag == 107);

        // No command runs while the palette is used: the plot starts and asks its scale (the input ends there).
        Assert.Contains("[BIM_PLOT] ", Disegno.Uscita);
    }

    /// <summary>A 4 x 4 slab with a 1 x 1 hole, 0.2 thick: its GLB mesh covers its whole surface, 2 x 15 + 20 x 0.2.</summary>
    [Fact]
    public void GlbExport_SolidoForatoInTriangoli()
    {
        var doc = Disegno.Nuovo("BIM_GLB_EXPORT\n");
        doc.Database.Filename = Path.Combine(dir, "soletta.dwg");
        string h;
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            Region Quadrato(double x, double y, double l)
            {
                var pl = new Polyline();
                pl.AddVertexAt(0, new Point2d(x, y), 0, 0, 0); pl.AddVertexAt(1, new Point2d(x + l, y), 0, 0, 0);
                pl.AddVertexAt(2, new Point2d(x + l, y + l), 0, 0, 0); pl.AddVertexAt(3, new Point2d(x, y + l), 0, 0, 0);
                pl.Closed = true;
                return (Region)Region.CreateFromCurves(new DBObjectCollection { pl })[0];
            }
            Region soletta = Quadrato(0, 0, 4);
            soletta.BooleanOperation(BooleanOperationType.BoolSubtract, Quadrato(1, 1, 1));
            var s3 = new Solid3d();
            s3.Extrude(soletta, 0.2, 0);
            ms.AppendEntity(s3); tr.AddNewlyCreatedDBObject(s3, true);
            h = s3.Handle.ToString();
            tr.Commit();
        }
        CommandHost.Load(typeof(MelteRex.Core.BIM.Export.GlbExportCommand).Assembly);
        CommandHost.RunScript();

        Assert.DoesNotContain("[WARN]", Disegno.Uscita);
        Assert.Contains("Solid3d standalone: 1", Disegno.Uscita);
        byte[] glb = File.ReadAllBytes(Path.Combine(dir, "soletta.glb"));
        int jsonLen = (int)BitConverter.ToUInt32(glb, 12);
        using var json = JsonDocument.Parse(Encoding.UTF8.GetString(glb, 20, jsonLen).TrimEnd(' ', '\0'));
        var root = json.RootElement;
        var mesh = root.GetProperty("meshes").EnumerateArray().Single(m => m.GetProperty("name").GetString() == "Solid_" + h);
        var prim = mesh.GetProperty("primitives")[0];
        int bin = 20 + jsonLen + 8;
        byte[] Dati(int accessor, out JsonElement acc)
        {
            acc = root.GetProperty("accessors")[accessor];
            var view = root.GetProperty("bufferViews")[acc.GetProperty("bufferView").GetInt32()];
            int at = bin + (view.TryGetProperty("byteOffset", out var o) ? o.GetInt32() : 0) + (acc.TryGetProperty("byteOffset", out var a) ? a.GetInt32() : 0);
            return glb.Skip(at).Take(view.GetProperty("byteLength").GetInt32()).ToArray();
        }
        byte[] pos = Dati(prim.GetProperty("attributes").GetProperty("POSITION").GetInt32(), out _);
        byte[] idx = Dati(prim.GetProperty("indices").GetInt32(), out var ia);
        bool corti = ia.GetProperty("componentType").GetInt32() == 5123;
        Vector3d V(int i) => new(BitConverter.ToSingle(pos, i * 12), BitConverter.ToSingle(pos, i * 12 + 4), BitConverter.ToSingle(pos, i * 12 + 8));
        int I(int k) => corti ? BitConverter.ToUInt16(idx, k * 2) : (int)BitConverter.ToUInt32(idx, k * 4);
        double area = 0;
        for (int t = 0; t < ia.GetProperty("count").GetInt32() / 3; t++)
            area += (V(I(3 * t + 1)) - V(I(3 * t))).CrossProduct(V(I(3 * t + 2)) - V(I(3 * t))).Length / 2;
        Assert.Equal(2 * 15 + 20 * 0.2, area, 4);
    }

    [Fact]
    public void PcloudCrop_IlRiquadroRestaSullaNuvola()
    {
        string file = Path.Combine(dir, "nuvola.xyz");
        File.WriteAllText(file, "0 0 0\n10 0 0\n10 8 0\n0 8 3\n5 4 1.2\n");
        var doc = Disegno.Nuovo();
        string rett;
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var pl = new Polyline();
            pl.AddVertexAt(0, new Point2d(2, 1), 0, 0, 0); pl.AddVertexAt(1, new Point2d(6, 1), 0, 0, 0);
            pl.AddVertexAt(2, new Point2d(6, 5), 0, 0, 0); pl.AddVertexAt(3, new Point2d(2, 5), 0, 0, 0);
            pl.Closed = true;
            ms.AppendEntity(pl); tr.AddNewlyCreatedDBObject(pl, true);
            rett = pl.Handle.ToString();
            tr.Commit();
        }
        CommandHost.Input = new StringReader("POINTCLOUDATTACH\n" + file + "\n\n\n\nPCLOUDCROP\n" + rett + "\n\n");
        CommandHost.Load(typeof(PointCloudPlanCropCommands).Assembly);
        CommandHost.RunScript();

        // Without PointCloudNative the crop goes through AutoCAD's POINTCLOUDCROP: the rectangle stays on the cloud.
        using var tr2 = doc.Database.TransactionManager.StartTransaction();
        var ms2 = (BlockTableRecord)tr2.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
        var pc = ms2.Cast<ObjectId>().Select(id => tr2.GetObject(id, OpenMode.ForRead)).OfType<PointCloudEx>().Single();
        Assert.Equal(1, pc.getCroppingCount());
        Assert.DoesNotContain("Unknown command", Disegno.Uscita);
    }

    [Fact]
    public void Messaggi_DimBimClearDiceQuanteQuoteTogliESec3dSenzaSezioni()
    {
        var doc = Disegno.Nuovo("DIM_BIM_STYLE\nDIM_BIM_WALL\n-1,-1\n5,1\nDIM_BIM_CLEAR\nSEC_3D\n");
        Wall3DTests.AggiungiMuro(doc.Database, 0);
        CommandHost.Load(typeof(SectionCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("EvroTec DIM: 3 BIM dimensions removed.", Disegno.Uscita);
        Assert.Contains("No section in the drawing: add one with SEC_ADD.", Disegno.Uscita);
    }

    [Fact]
    public void SecAdd_DueSezioniNelloStessoDisegno()
    {
        var doc = Disegno.Nuovo("WALL_3D\nSEC_ADD\n\n2,-2\n2,2\n10,0\n\nSEC_ADD\n\n3,-2\n3,2\n10,6\n\n");
        Wall3DTests.AggiungiMuro(doc.Database, 0);
        CommandHost.Load(typeof(SectionCommands).Assembly);
        CommandHost.RunScript();

        Assert.DoesNotContain("Error in SEC_ADD", Disegno.Uscita);
        Assert.Contains("Section name <S-02>: ", Disegno.Uscita);
        var sezioni = SectionRepository.LoadAll(doc.Database).OrderBy(s => s.Name).ToList();
        Assert.Equal(new[] { "S-01", "S-02" }, sezioni.Select(s => s.Name));
        // Each section has its own anonymous block.
        using var tr = doc.Database.TransactionManager.StartTransaction();
        var blocchi = sezioni.Select(s => ((BlockReference)tr.GetObject(doc.Database.GetObjectId(false, new Handle(Convert.ToInt64(s.BlockRefHandle, 16)), 0), OpenMode.ForRead)).BlockTableRecord).ToList();
        Assert.NotEqual(blocchi[0], blocchi[1]);
    }

    [Fact]
    public void SweepEdit_OpzioneIdChiedeIlWorkItem()
    {
        var doc = Disegno.Nuovo();
        string percorso, sezione;
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var p = new Polyline();
            p.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0); p.AddVertexAt(1, new Point2d(6, 0), 0, 0, 0);
            ms.AppendEntity(p); tr.AddNewlyCreatedDBObject(p, true);
            var s = new Polyline();
            s.AddVertexAt(0, new Point2d(20, 0), 0, 0, 0); s.AddVertexAt(1, new Point2d(20.3, 0), 0, 0, 0);
            s.AddVertexAt(2, new Point2d(20.3, 0.5), 0, 0, 0); s.AddVertexAt(3, new Point2d(20, 0.5), 0, 0, 0);
            s.Closed = true;
            ms.AppendEntity(s); tr.AddNewlyCreatedDBObject(s, true);
            percorso = p.Handle.ToString(); sezione = s.Handle.ToString();
            tr.Commit();
        }
        CommandHost.Input = new StringReader("SWEEP_ADD\n" + percorso + "\n" + sezione + "\nCordolo\nC1\n\n\nSWEEP_EDIT\nId\nC1\nTrave\n\n\nSWEEP_LIST\n");
        CommandHost.Load(typeof(EvroTec.Modules.Sweep.SweepCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("── Editing WorkItem C1: 'Cordolo' ──", Disegno.Uscita);
        Assert.Contains("║ C1       ║ Trave ", Disegno.Uscita.Substring(Disegno.Uscita.LastIndexOf("Command: SWEEP_LIST", StringComparison.Ordinal)));
    }

    [Fact]
    public void RailStyleLoad_IlFileSceltoNelDialogo()
    {
        string file = Path.Combine(dir, "stili.evrotec");
        File.WriteAllText(file, "*TONDO_40,Tondo 40\nC,20\n");
        Disegno.Nuovo("RAIL_STYLE_LOAD\nRAIL_STYLE_LIST\n");
        CommandHost.Load(typeof(EvroTec.Core.BIM.Commands.RailStyleCommands).Assembly);

        // The dialog (Mono's own window) is answered with the file, as a user picks it.
        string? titolo = null;
        Scientific.Tests.MonoFileDialog.StartInEmptyFolder();
        var timer = new WinForms.Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            var f = WinForms.Application.OpenForms.Cast<WinForms.Form>().FirstOrDefault(x => x.Modal);
            if (f == null) return;
            timer.Stop();
            titolo = f.Text;
            Scientific.Tests.MonoFileDialog.Answer(f, file);
        };
        timer.Start();
        try { CommandHost.RunScript(); }
        finally { timer.Stop(); timer.Dispose(); }

        Assert.Equal("Carica stili sezione EvroTec", titolo);
        Assert.Contains("Caricamento stili da: " + file, Disegno.Uscita);
        Assert.Contains("Completato: 1 stili caricati.", Disegno.Uscita);
        Assert.Contains("TONDO_40", Disegno.Uscita.Substring(Disegno.Uscita.IndexOf("Command: RAIL_STYLE_LIST", StringComparison.Ordinal)));
    }
}
