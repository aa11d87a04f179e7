using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.Commands;
using EvroTec.Core.Graphics;

namespace EvroTec.Tests;

public class WallColorTests : IDisposable
{
    public void Dispose()
    {
        BimOverrule.ColorMode = WallColorMode.ByLayer;
        CommandHost.Reset();
    }

    [Fact]
    public void WallColor_CambiaModalitaEInvioLaMantiene()
    {
        // "Stile", then Enter (keeps the current mode), then "Layer".
        Disegno.Nuovo("Stile\n\nLayer\n");
        CommandHost.Load(typeof(WallColorCommand).Assembly);

        Assert.True(CommandHost.Execute("WALL_COLOR"));
        Assert.Equal(WallColorMode.ByStyle, BimOverrule.ColorMode);
        Assert.True(CommandHost.Execute("WALL_COLOR"));
        Assert.Equal(WallColorMode.ByStyle, BimOverrule.ColorMode);
        Assert.True(CommandHost.Execute("WALL_COLOR"));
        Assert.Equal(WallColorMode.ByLayer, BimOverrule.ColorMode);
        Assert.Contains("Colore muri: ByLayer", Disegno.Uscita);
    }
}
