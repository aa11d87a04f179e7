using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Modules.PointCloud;

namespace EvroTec.Tests;

/// <summary>Point-cloud tools on a cloud attached in the host stand-in: PCLOUDSEC_*, PCLOUDCROP*, TranciaNuvolaZ.</summary>
public class NuvolaTests : IDisposable
{
    private readonly string file = Path.Combine(Path.GetTempPath(), "evrotec_pc_" + Guid.NewGuid().ToString("N") + ".xyz");

    public NuvolaTests() =>
        File.WriteAllText(file, "0 0 0\n10 0 0\n10 8 0\n0 8 3\n5 4 1.2\n5 4 2.7\n");

    public void Dispose()
    {
        CommandHost.Reset();
        File.Delete(file);
        // The road maker palette makes its road element the session's wall family: back to the plug-in's start value.
        EvroTec.Core.Commands.WallCurrentStyle.StyleName = "CLS_30";
    }

    /// <summary>The handle of the drawing's i-th point cloud.</summary>
    private static string Nuvola(Database db, int i)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
        return ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<PointCloudEx>().ElementAt(i).Handle.ToString();
    }

    private static PointCloudEx Nuvola(Database db)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
        return ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<PointCloudEx>().Single();
    }

    /// <summary>A closed rectangle on layer 0 from (x0, y0) to (x1, y1), by default 2..6 x 1..5; returns its handle.</summary>
    private static string Rettangolo(Database db, double x0 = 2, double y0 = 1, double x1 = 6, double y1 = 5)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
        var pl = new Polyline();
        pl.AddVertexAt(0, new Point2d(x0, y0), 0, 0, 0); pl.AddVertexAt(1, new Point2d(x1, y0), 0, 0, 0);
        pl.AddVertexAt(2, new Point2d(x1, y1), 0, 0, 0); pl.AddVertexAt(3, new Point2d(x0, y1), 0, 0, 0);
        pl.Closed = true;
        ms.AppendEntity(pl); tr.AddNewlyCreatedDBObject(pl, true);
        tr.Commit();
        return pl.Handle.ToString();
    }

    private static List<Entity> Entita(Database db)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
        return ms.Cast<ObjectId>().Select(id => (Entity)tr.GetObject(id, OpenMode.ForRead)).ToList();
    }

    [Fact]
    public void PcloudSec_SezioneDelLivelloTagliaLaNuvolaEToggleLaSpegne()
    {
        var doc = Disegno.Nuovo("POINTCLOUDATTACH\n" + file + "\n\n\n\nPCLOUDSEC_SET\n1\n0.5\n");
        CommandHost.Load(typeof(PointCloudSectionCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("Sezione impostata su [0] — Z [1.000 ÷ 1.500] — ATTIVA", Disegno.Uscita);
        var pc = Nuvola(doc.Database);
        // Two rectangular crops (one per vertical plane) hold the slab Z 1.0..1.5; the marker lies at its bottom.
        Assert.Equal(2, pc.getCroppingCount());
        Assert.True(pc.ShowCropped);
        var marker = Assert.Single(Entita(doc.Database).OfType<Polyline3d>());
        Assert.True(marker.Visible);
        Assert.Equal(1.0, marker.StartPoint.Z, 9);

        CommandHost.Input = new StringReader("PCLOUDSEC_TOGGLE\n");
        CommandHost.RunScript();
        Assert.Contains("Sezione [0] DISATTIVATA", Disegno.Uscita);
        Assert.Equal(0, Nuvola(doc.Database).getCroppingCount());
        Assert.False(Nuvola(doc.Database).ShowCropped);
        Assert.False(Entita(doc.Database).OfType<Polyline3d>().Single().Visible);
    }

    [Fact]
    public void PcloudCrop_RiquadroInPiantaConMarcatore_ToggleLoSpegneClearLoToglie()
    {
        var doc = Disegno.Nuovo();
        string rett = Rettangolo(doc.Database);
        CommandHost.Input = new StringReader("POINTCLOUDATTACH\n" + file + "\n\n\n\nPCLOUDCROP\n" + rett + "\nCancella\n");
        CommandHost.Load(typeof(PointCloudSectionCommands).Assembly);
        CommandHost.RunScript();

        // The rectangle's extents become the layer's plan crop, kept with a marker in its place; the
        // rectangle is erased. (Without PointCloudNative the crop itself goes to AutoCAD's POINTCLOUDCROP.)
        Assert.Contains("Crop piano [0] X[2.00,6.00] Y[1.00,5.00]", Disegno.Uscita);
        Assert.DoesNotContain(Entita(doc.Database), e => e.Handle.ToString() == rett);
        var marker = Assert.Single(Entita(doc.Database).OfType<Polyline3d>());
        Assert.Equal(new Point3d(2, 1, 0), marker.StartPoint);

        CommandHost.Input = new StringReader("PCLOUDCROP_TOGGLE\n");
        CommandHost.RunScript();
        Assert.Contains("Crop piano [0] DISATTIVATO", Disegno.Uscita);
        Assert.False(Assert.Single(Entita(doc.Database).OfType<Polyline3d>()).Visible);

        CommandHost.Input = new StringReader("PCLOUDCROP_CLEAR\n");
        CommandHost.RunScript();
        Assert.Contains("Crop piano [0] rimosso.", Disegno.Uscita);
        Assert.Empty(Entita(doc.Database).OfType<Polyline3d>());
    }

    [Fact]
    public void PcloudCrop_RipetutoSulLayerLasciaUnSoloRiquadro()
    {
        var doc = Disegno.Nuovo();
        string primo = Rettangolo(doc.Database);
        string secondo = Rettangolo(doc.Database, 3, 2, 8, 6);
        CommandHost.Input = new StringReader("POINTCLOUDATTACH\n" + file + "\n\n\n\nPCLOUDCROP\n" + primo + "\n\nPCLOUDCROP\n" + secondo + "\n\n");
        CommandHost.Load(typeof(PointCloudSectionCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("Crop piano [0] X[3.00,8.00] Y[2.00,6.00]", Disegno.Uscita);
        // The second crop replaces the first one's frame.
        var marker = Assert.Single(Entita(doc.Database).OfType<Polyline3d>());
        Assert.Equal(new Point3d(3, 2, 0), marker.StartPoint);
    }

    [Fact]
    public void PcloudSec_NuvolaLontanaDallOrigineTagliataAttornoAlSuoCentro()
    {
        // A survey cloud 20 km from the origin, in place of the fixture's.
        File.WriteAllText(file, "20000 5000 0\n20010 5000 0\n20010 5008 0\n20000 5008 3\n");
        var doc = Disegno.Nuovo("POINTCLOUDATTACH\n" + file + "\n\n\n\nPCLOUDSEC_SET\n1\n0.5\n");
        CommandHost.Load(typeof(PointCloudSectionCommands).Assembly);
        CommandHost.RunScript();

        var pc = Nuvola(doc.Database);
        var crops = Campo<List<PointCloudCrop>>(pc, "crops");
        // Both vertical crops span the cloud, centred on it.
        Assert.Equal(2, crops.Count);
        foreach (var crop in crops)
        {
            var v = crop.Vertices.Cast<Point3d>().ToList();
            Assert.InRange(20005.0, v.Min(q => q.X), v.Max(q => q.X));
            Assert.InRange(5004.0, v.Min(q => q.Y), v.Max(q => q.Y));
        }
    }

    private static T Campo<T>(object o, string nome) =>
        (T)o.GetType().GetField(nome, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!.GetValue(o)!;

    private static void Scegli(System.Windows.Forms.ComboBox combo, int tag) =>
        combo.SelectedItem = combo.Items.Cast<EvroTec.UI.UserControlsUI.EvroTecCommands>().Single(c => (int)c.Tag == tag);

    [Fact]
    public void AllineaNuvoleDallaPalette_LaNuvolaRitagliataConPcloudCropEsportaSoloIlRiquadro()
    {
        var doc = Disegno.Nuovo();
        string rett = Rettangolo(doc.Database);
        CommandHost.Input = new StringReader("POINTCLOUDATTACH\n" + file + "\n\n\n\nPCLOUDCROP\n" + rett + "\n\nPOINTCLOUDATTACH\n" + file + "\n\n\n\nPROBIMWALL\n");
        CommandHost.Load(typeof(EvroTec.Core.System.BimBootstrapper).Assembly);
        CommandHost.RunScript();
        string prima = Nuvola(doc.Database, 0), seconda = Nuvola(doc.Database, 1);

        // The wall panel's actions open the road maker; its "align clouds" starts ANALIGNCLOUDS on the two clouds.
        Melbelix.PointCloudAlign.AlignmentReport.AutoOpen = false;
        var pannelli = Campo<System.Collections.IDictionary>(EvroTec.Core.System.BimBootstrapper.PaletteManager!, "_typeToPanel");
        object muri = pannelli.Values.Cast<object>().Single(p => p.GetType().Name == "PBWallPanel");
        Scegli(Campo<System.Windows.Forms.ComboBox>(Campo<object>(muri, "pbUserControlActions1"), "PBCmbCommands"), 111);
        object strade = pannelli.Values.Cast<object>().Single(p => p.GetType().Name == "PBRoadMaker");
        CommandHost.Input = new StringReader(prima + "\n" + seconda + "\n\nNo\n");
        Scegli(Campo<System.Windows.Forms.ComboBox>(strade, "PBCmbCommands"), 102);

        // Of the first cloud's 6 points only the 2 inside the crop (2..6, 1..5) are exported; the second is whole.
        Assert.Contains("[first] read 2 points", Disegno.Uscita);
        Assert.Contains("[second] read 6 points", Disegno.Uscita);
    }

    [Fact]
    public void TranciaNuvolaZ_PianoDiSezioneAVolumeSulPerimetro()
    {
        var doc = Disegno.Nuovo();
        string rett = Rettangolo(doc.Database);
        CommandHost.Input = new StringReader("TranciaNuvolaZ\n" + rett + "\n1.2\n0.4\n");
        CommandHost.Load(typeof(PointCloudSectionCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("creato con successo alla quota Z = 1.2 con spessore 0.4", Disegno.Uscita);
        var sez = Assert.Single(Entita(doc.Database).OfType<Section>());
        Assert.StartsWith("TranciaNuvola_", sez.Name);
        Assert.Equal(SectionState.Volume, sez.State);
    }

    [Fact]
    public void PcloudDiag_CropTestSulleEstensioniEReflectDelleApi()
    {
        var doc = Disegno.Nuovo("POINTCLOUDATTACH\n" + file + "\n\n\n\nPCLOUD_CROPTEST\nPCLOUD_REFLECT\n");
        CommandHost.Load(typeof(PointCloudSectionCommands).Assembly);
        CommandHost.RunScript();

        // A test crop on the middle half of the cloud's extents, then the transaction is dropped.
        Assert.Contains("[DIAG] Cloud extents: X[0.00,10.00] Y[0.00,8.00] Z[0.00,3.00]", Disegno.Uscita);
        Assert.Contains("[DIAG] Test crop corners: (2.5,2,0) → (7.5,6,0)", Disegno.Uscita);
        Assert.Contains("[DIAG] Crop added successfully.", Disegno.Uscita);
        Assert.Contains("=== PointCloudCropType enum values ===", Disegno.Uscita);
    }
}
