using Autodesk.AutoCAD.StandIn;
using EvroTec.Commands.Diagnostics;

namespace EvroTec.Tests;

public class PluginTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    [Fact]
    public void Caricamento_RegistraIComandiEAuditLiConta()
    {
        Disegno.Nuovo();
        CommandHost.Load(typeof(CommandAuditCommand).Assembly);
        Assert.Contains("EVROTEC_CMD_AUDIT", CommandHost.CommandNames);

        Assert.True(CommandHost.Execute("EVROTEC_CMD_AUDIT"));
        string output = Disegno.Uscita;
        Assert.Contains("Audit completato", output);
        // The audit finds at least the commands the host registered from the plug-in.
        var found = System.Text.RegularExpressions.Regex.Match(output, @"Comandi trovati\s*:\s*(\d+)");
        Assert.True(found.Success, output);
        Assert.True(int.Parse(found.Groups[1].Value) >= CommandHost.CommandNames.Count(n => !n.Contains("SETVAR") && !n.Contains("POINTCLOUDATTACH")));
    }
}
