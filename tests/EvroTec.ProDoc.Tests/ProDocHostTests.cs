using Autodesk.AutoCAD.StandIn;
using CloudServices;
using EvroTec.ProDoc.Cloud;

namespace EvroTec.ProDoc.Tests;

/// <summary>ProDoc commands typed in the host as a new user would: PDC_SEND to the address set in the plug-in's
/// settings, PDT_TRANSFER's self-check.</summary>
public sealed class ProDocHostTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    /// <summary>The plug-in's setting ProDocUrlLogin (appSettings of EvroTec.dll.config) points PDC_SEND at the cloud stand-in.</summary>
    [Fact]
    public void PdcSend_GoesToTheAddressOfThePluginSetting()
    {
        using var server = new StandInServer();
        server.AddUser("anna@example.org", "prodoc");
        server.Start();
        string config = typeof(ProDocCloudTestCommands).Assembly.Location + ".config";
        File.WriteAllText(config, "<?xml version=\"1.0\"?><configuration><appSettings><add key=\"ProDocUrlLogin\" value=\"" + server.BaseUrl + "\" /></appSettings></configuration>");
        var store = new LicenseCredentialStore();
        try
        {
            store.Save(new ProDocCredentials("anna@example.org", "prodoc"));
            ProDocTokenCache.Clear();
            Disegno.Nuovo("pianta\n");
            CommandHost.Load(typeof(ProDocCloudTestCommands).Assembly);
            Assert.True(CommandHost.Execute("PDS_ADD"));

            Assert.True(CommandHost.Execute("PDC_SEND"));
            // The send runs on after the command returns; its last line is the final state.
            for (int i = 0; i < 600 && !Disegno.Uscita.Contains("Stato finale"); i++)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(50);
            }

            Assert.Contains("Stato finale Completed", Disegno.Uscita);
            Assert.Matches("progetto [0-9]+ registrato nella sessione", Disegno.Uscita);
        }
        finally
        {
            store.Clear();
            ProDocTokenCache.Clear();
            File.Delete(config);
        }
    }

    [Fact]
    public void PdtTransfer_PassesAllItsChecks()
    {
        Disegno.Nuovo();
        CommandHost.Load(typeof(ProDocCloudTestCommands).Assembly);

        Assert.True(CommandHost.Execute("PDT_TRANSFER"));

        Assert.Contains("OK     cartella asset: ", Disegno.Uscita);
        Assert.Contains("Tutti i controlli superati.", Disegno.Uscita);
    }
}
