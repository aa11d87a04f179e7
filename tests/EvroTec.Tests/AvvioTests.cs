using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.System;

namespace EvroTec.Tests;

public class AvvioTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    [Fact]
    public void Caricamento_InizializzaRegistraComandiECreaLaPalette_LaLicenzaRifiutaPROBIMPALETTE()
    {
        Disegno.Nuovo();
        CommandHost.Load(typeof(BimBootstrapper).Assembly);

        // Initialize ran (once per process: a later load of the same plug-in only warns).
        Assert.Contains(CommandHost.ExtensionApplications, a => a is BimBootstrapper);
        Assert.True(Disegno.Uscita.Contains("Completata con successo") || Disegno.Uscita.Contains("già inizializzato"), Disegno.Uscita);
        foreach (string cmd in new[] { "PROBIMPALETTE", "PROBIMWALL", "PROBIMTYPES", "WALL_3D", "VAULT_3D", "FALDA_TAG", "BIM_PLOT", "BIM_IFC_EXPORT" })
            Assert.Contains(cmd, CommandHost.CommandNames);

        // The host goes idle after a command: the palette set is made then, with its panels.
        Assert.True(CommandHost.Execute("PROBIMWALL"));
        Assert.True(BimBootstrapper.DiagIdleCompleted, BimBootstrapper.DiagIdleError);
        Assert.True(BimBootstrapper.PaletteManager != null, BimBootstrapper.DiagIdleError);
        Assert.Contains("wall", BimBootstrapper.PaletteManager!.ActivePanelKeys);

        // PROBIMPALETTE runs the licence check before toggling a hidden palette; with no licence it stays hidden.
        BimBootstrapper.PaletteManager.Hide();
        Assert.True(CommandHost.Execute("PROBIMPALETTE"));
        Assert.False(BimBootstrapper.PaletteManager.IsVisible);
    }
}
