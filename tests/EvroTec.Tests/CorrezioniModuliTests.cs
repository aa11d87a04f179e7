using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Modules.Compute;
using EvroTec.Modules.PointCloud;
using EvroTec.Modules.Sweep;

namespace EvroTec.Tests;

/// <summary>Take-off, point-cloud and sweep modules: faults mended in issue 44.</summary>
public class CorrezioniModuliTests : IDisposable
{
    private readonly string file = Path.Combine(Path.GetTempPath(), "evrotec_i44c_" + Guid.NewGuid().ToString("N") + ".xyz");

    public void Dispose()
    {
        CommandHost.Reset();
        File.Delete(file);
        PrezziarioManager.Reset();
        LayerMepMapper.Invalidate();
    }

    /// <summary>A closed polyline through the points, on layer 0.</summary>
    private static string Poligono(Database db, params Point2d[] pts)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
        var pl = new Polyline();
        for (int i = 0; i < pts.Length; i++) pl.AddVertexAt(i, pts[i], 0, 0, 0);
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
    public void FaceTracer_LatoCortoAccantoAUnAngoloObliquoNonDeformaIlContorno()
    {
        // A room with a 5 mm jog in its right wall, where the wall turns outwards.
        var p = new[] { new Point2d(10, 6), new Point2d(10.004, 6.003), new Point2d(12, 10), new Point2d(0, 10), new Point2d(0, 0), new Point2d(10, 0) };
        var edges = p.Select((a, i) => new FaceEdge(a, p[(i + 1) % p.Length])).ToList();

        var face = PlanarFaceTracer.FindSmallestFaceContaining(new Point2d(5, 5), edges, 0.01, out var diag);

        Assert.NotNull(face);
        // The outline keeps the room's area (104 m²) and corners near the drawn ones.
        Assert.Equal(104.0, diag.FaceAreaSqUnits, 1);
        Assert.All(face!, v => Assert.Contains(p, q => q.GetDistanceTo(v.Pt) < 0.05));
    }

    [Fact]
    public void LayerMep_RegistrareUnLayerInUnAltroDisegnoNonPortaConSeIMepDelPrimo()
    {
        var primo = Disegno.Nuovo().Database;
        LayerMepMapper.Register(primo, new LayerMepMapping("IDR_ACS", BimSystem.HydraulicHotWater, MepElementType.Pipe, 20, null, null));
        var secondo = Disegno.Nuovo().Database;

        LayerMepMapper.Register(secondo, new LayerMepMapping("ELE_FM", BimSystem.ElectricalPower, MepElementType.CableTray, null, null, null));

        // The second drawing holds only its own mapping.
        Assert.Equal(new[] { "ELE_FM" }, LayerMepMapper.GetAll(secondo).Select(m => m.LayerName));
        Assert.False(LayerMepMapper.IsMepLayer(secondo, "IDR_ACS"));
    }

    [Fact]
    public void LayerMep_RipresaEMandataDellAriaRiconosciuteComeCanali()
    {
        Assert.Equal(BimSystem.HvacReturn, LayerMepMapper.TryAutoDetect("HVAC_RIPRESA")!.System);
        Assert.Equal(BimSystem.HvacSupply, LayerMepMapper.TryAutoDetect("HVAC_MANDATA")!.System);
    }

    private sealed class Listino : IPrezziarioProvider
    {
        public decimal Prezzo = 10m;
        public Task<IReadOnlyList<PrezziarioItem>> GetItemsAsync(CancellationToken ct = default) =>
            Task.FromResult<IReadOnlyList<PrezziarioItem>>(new[] { new PrezziarioItem("A.01", "Muratura", "m²", Prezzo) });
        public Task<PrezziarioItem?> FindByCodeAsync(string code, CancellationToken ct = default) =>
            Task.FromResult<PrezziarioItem?>(null);
    }

    [Fact]
    public void Prezziario_RefreshRileggeIPrezziCambiati()
    {
        var listino = new Listino();
        PrezziarioManager.RegisterProvider(listino);
        PrezziarioManager.EnsureLoadedAsync().GetAwaiter().GetResult();
        listino.Prezzo = 12.5m;

        PrezziarioManager.RefreshAsync().GetAwaiter().GetResult();

        Assert.Equal(12.5m, PrezziarioManager.FindByCode("A.01")!.UnitPrice);
    }

    [Fact]
    public void Wbs_UnNodoNonPuoDiventarePadreDiSeStesso()
    {
        var db = Disegno.Nuovo().Database;
        string id = WbsManager.GetRoots(db).First().Id;

        Assert.Throws<InvalidOperationException>(() => WbsManager.MoveNode(db, id, id));
        Assert.Contains(WbsManager.GetRoots(db), n => n.Id == id);
    }

    [Fact]
    public void AssegnaDalTool_CodiceEHandleLettiDalComandoNonEseguitiComeComandi()
    {
        Disegno.Nuovo("COMPUTO_ASSIGN_FROM_TOOL\nA.01\nPICK\n");
        CommandHost.Load(typeof(EvroTec.Modules.Compute.Integration.PrezziarioIntegration).Assembly);
        CommandHost.RunScript();

        Assert.Contains("[COMPUTO_ASSIGN_FROM_TOOL] Nessuna assegnazione in coda.", Disegno.Uscita);
        Assert.DoesNotContain("Unknown command", Disegno.Uscita);
    }

    [Fact]
    public void PcloudCrop_RipetutoSulLayerLasciaUnSoloRiquadro()
    {
        File.WriteAllText(file, "0 0 0\n10 0 0\n10 8 0\n0 8 3\n");
        var doc = Disegno.Nuovo();
        string primo = Poligono(doc.Database, new Point2d(2, 1), new Point2d(6, 1), new Point2d(6, 5), new Point2d(2, 5));
        string secondo = Poligono(doc.Database, new Point2d(3, 2), new Point2d(8, 2), new Point2d(8, 6), new Point2d(3, 6));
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
        // A survey cloud 20 km from the origin.
        File.WriteAllText(file, "20000 5000 0\n20010 5000 0\n20010 5008 0\n20000 5008 3\n");
        var doc = Disegno.Nuovo("POINTCLOUDATTACH\n" + file + "\n\n\n\nPCLOUDSEC_SET\n1\n0.5\n");
        CommandHost.Load(typeof(PointCloudSectionCommands).Assembly);
        CommandHost.RunScript();

        var pc = Entita(doc.Database).OfType<PointCloudEx>().Single();
        var crops = (List<PointCloudCrop>)typeof(PointCloudEx)
            .GetField("crops", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!.GetValue(pc)!;
        // Both vertical crops span the cloud, centred on it.
        Assert.Equal(2, crops.Count);
        foreach (var crop in crops)
        {
            var v = crop.Vertices.Cast<Point3d>().ToList();
            Assert.InRange(20005.0, v.Min(q => q.X), v.Max(q => q.X));
            Assert.InRange(5004.0, v.Min(q => q.Y), v.Max(q => q.Y));
        }
    }

    [Fact]
    public void SweepRegistry_WorkItemConIdSenzaPrefissoRitrovatoPerId()
    {
        var db = Disegno.Nuovo().Database;
        using var tr = db.TransactionManager.StartTransaction();

        SweepRegistry.Save(tr, db, new SweepWorkItem("C1", "Cordolo", 0, "100", "101", "IfcBeam"));

        Assert.Equal("Cordolo", SweepRegistry.LoadById(tr, db, "C1")?.Name);
    }
}
