using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;

namespace EvroTec.Tests;

public class PlotProfileTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    [Fact]
    public void ProfileAdd_ProfiloMappatoSalvatoNelDwgERiletto()
    {
        Disegno.Nuovo(
            "BIM_PLOT_PROFILE_ADD\nDOCFA\nCatasto\nByBlock\nMapped\n*WALL*\nMURI\n*FLOOR*\nPAVIMENTI\n\n_ALTRO\n" +
            "BIM_PLOT_PROFILE_LIST\n");
        CommandHost.Load(typeof(BimPlotProfileCommands).Assembly);
        CommandHost.RunScript();

        string list = Disegno.Uscita.Substring(Disegno.Uscita.LastIndexOf("Command: BIM_PLOT_PROFILE_LIST", StringComparison.Ordinal));
        Assert.Contains("[DEFAULT]", list);
        Assert.Contains("[DOCFA]", list);
        Assert.Contains("2 mapping, fallback: '_ALTRO'", list);
        Assert.Contains("'*WALL*' → 'MURI'", list);
        Assert.Contains("'*FLOOR*' → 'PAVIMENTI'", list);
        Assert.Contains("ByBlock", list);
        Assert.Contains("Catasto", list);
    }

    [Fact]
    public void ProfileSetEDelete_AttivoNelDwgPoiEliminato()
    {
        Disegno.Nuovo(
            "BIM_PLOT_PROFILE_ADD\nDOCFA\nCatasto\nByBlock\nMapped\n*WALL*\nMURI\n\n_ALTRO\n" +
            "BIM_PLOT_PROFILE_SET\nDOCFA\nBIM_PLOT\n100\n0,0\n2D\nBIM_PLOT_PROFILE_DELETE\nDOCFA\nSi\nBIM_PLOT_PROFILE_LIST\n");
        CommandHost.Load(typeof(BimPlotProfileCommands).Assembly);
        CommandHost.RunScript();

        // The next BIM_PLOT reads the profile made active; once it is deleted DEFAULT is active again.
        Assert.Contains("✓ Profilo attivo: 'DOCFA'", Disegno.Uscita);
        Assert.Contains("Bim Plot Msg Layer Profile: 0 DOCFA ByBlock", Disegno.Uscita);
        Assert.Contains("✓ Profilo 'DOCFA' eliminato.", Disegno.Uscita);
        string list = Disegno.Uscita.Substring(Disegno.Uscita.LastIndexOf("Command: BIM_PLOT_PROFILE_LIST", StringComparison.Ordinal));
        Assert.Contains("[DEFAULT] ◄ ATTIVO", list);
        Assert.DoesNotContain("DOCFA", list);
    }
}
