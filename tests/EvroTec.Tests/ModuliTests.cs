using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Modules.Compute;
using EvroTec.Modules.Sweep;

namespace EvroTec.Tests;

/// <summary>Take-off and sweep modules.</summary>
public class ModuliTests : IDisposable
{
    public void Dispose()
    {
        CommandHost.Reset();
        PrezziarioManager.Reset();
        LayerMepMapper.Invalidate();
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
    public void SweepRegistry_WorkItemConIdSenzaPrefissoRitrovatoPerId()
    {
        var db = Disegno.Nuovo().Database;
        using var tr = db.TransactionManager.StartTransaction();

        SweepRegistry.Save(tr, db, new SweepWorkItem("C1", "Cordolo", 0, "100", "101", "IfcBeam"));

        Assert.Equal("Cordolo", SweepRegistry.LoadById(tr, db, "C1")?.Name);
    }
}
