using System.Net.Http;
using System.Reflection;
using Autodesk.AutoCAD.StandIn;
using CloudServices;
using EvroTec.ProDoc.Cloud;
using EvroTec.ProDoc.Storage;
using Newtonsoft.Json.Linq;

namespace EvroTec.ProDoc.Tests;

/// <summary>The saved credentials (PDC_CRED) and the intent catalogue updated from the cloud stand-in on 127.0.0.1.</summary>
public sealed class CloudCommandTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    /// <summary>PDC_CRED spoils the saved password (so the next send is refused and asks again) or forgets it.</summary>
    [Fact]
    public void PdcCred_SpoilsOrForgetsTheSavedCredentials()
    {
        var store = new LicenseCredentialStore();
        store.Save(new ProDocCredentials("anna@example.org", "prodoc"));
        Disegno.Nuovo("Errata\nDimentica\nErrata\n");
        CommandHost.Load(typeof(ProDocCloudTestCommands).Assembly);

        Assert.True(CommandHost.Execute("PDC_CRED"));
        Assert.Equal(new ProDocCredentials("anna@example.org", "prodoc-errata"), store.Load());
        Assert.Contains("Password di anna@example.org resa errata", Disegno.Uscita);

        Assert.True(CommandHost.Execute("PDC_CRED"));
        Assert.Null(store.Load());
        Assert.True(CommandHost.Execute("PDC_CRED"));
        Assert.Contains("Nessuna credenziale salvata", Disegno.Uscita);
    }

    /// <summary>
    /// The intents of product "melbelix-intent-prodoc" are downloaded once (then up to date by their hash) and
    /// listed by TEST_INTENT_STATE; a wrong password is a failed login. (UPDATE_INTENT itself first probes an
    /// outside web site for a connection, so it is not typed here.)
    /// </summary>
    [Fact]
    public async Task IntentCatalogue_IsUpdatedFromTheCloudByItsHash()
    {
        using var server = new StandInServer();
        server.AddUser("anna@example.org", "prodoc");
        server.Start();
        string link = server.BaseUrl + "files/intent-en_US.json";
        using (var http = new HttpClient())
        {
            var put = await http.PutAsync(link, new StringContent("{\"Version\":\"1\",\"Intent\":[{\"id\":\"rendering\",\"title\":\"Rendering\"},{\"id\":\"plan\",\"description\":\"Pianta quotata\"}]}"));
            put.EnsureSuccessStatusCode();
        }
        server.Store.Save("Product", new JObject
        {
            ["Code"] = "melbelix-intent-prodoc",
            ["Attachments"] = new JArray(new JObject { ["FileName"] = "intent-en_US.json", ["HashCode"] = Guid.NewGuid().ToString("N"), ["HyperLink"] = link })
        });

        var update = typeof(IntentManager).GetMethod("UpdateFromCloudAsync", BindingFlags.Instance | BindingFlags.NonPublic)!;
        async Task<string> Update(string password)
        {
            object task = update.Invoke(IntentManager.Instance, new object[] { server.BaseUrl, "anna@example.org", password, CancellationToken.None })!;
            await (Task)task;
            return task.GetType().GetProperty("Result")!.GetValue(task)!.ToString()!;
        }

        Assert.StartsWith("(LoginFailed,", await Update("sbagliata"));
        Assert.Equal("(Updated, intent-en_US.json scaricato: 2 intent.)", await Update("prodoc"));
        Assert.Equal("(UpToDate, intent-en_US.json già aggiornato.)", await Update("prodoc"));
        Assert.Equal("Pianta quotata", IntentManager.Instance.GetDisplayLabel("plan"));

        Disegno.Nuovo();
        CommandHost.Load(typeof(ProDocCloudTestCommands).Assembly);
        Assert.True(CommandHost.Execute("TEST_INTENT_STATE"));
        Assert.Contains("Intent in memoria: 2", Disegno.Uscita);
    }
}
