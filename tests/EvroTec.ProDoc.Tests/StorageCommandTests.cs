using Autodesk.AutoCAD.StandIn;
using EvroTec.ProDoc.Cloud;

namespace EvroTec.ProDoc.Tests;

/// <summary>Sessions beside the saved drawing and the PDT_* storage commands typed in the host.</summary>
public class StorageCommandTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    private static void Run(params string[] commands)
    {
        foreach (string c in commands) Assert.True(CommandHost.Execute(c), c);
    }

    /// <summary>The draft of a never-saved drawing follows it into "&lt;name&gt; - asset" on its first save (PDT_ASSET, PDT_LINK show it).</summary>
    [Fact]
    public void FirstSave_MovesTheDraftBesideTheDrawing()
    {
        var doc = Disegno.Nuovo("sezione A-A\n");
        CommandHost.Load(typeof(ProDocCloudTestCommands).Assembly);
        Run("PDS_ADD");

        string dir = Disegno.NewFolder(), asset = Path.Combine(dir, "Villa - asset");
        Disegno.Salva(doc, Path.Combine(dir, "Villa.dwg"));

        Assert.Single(Directory.GetDirectories(asset));
        Run("PDT_ASSET", "PDT_LINK", "PDS_LIST");
        Assert.Contains("(salvato)", Disegno.Uscita);
        Assert.Contains("Cartella: " + asset + "\n  esiste, scrivibile True", Disegno.Uscita);
        Assert.Contains("Draft, 1 elementi", Disegno.Uscita);
        Assert.Contains("Bozze per questo disegno: 1 nella cartella, 0 nell'area di appoggio", Disegno.Uscita);
        Assert.Contains("[Draft]", Disegno.Uscita);
    }

    /// <summary>
    /// On a saved drawing: a test session stored and linked, two sessions left sending recovered (edit back to
    /// editing, first send failed), a corrupted one reported by the scan, and the linked ones cleaned away.
    /// </summary>
    [Fact]
    public void StoreRecoverScanAndClean_OnTheDrawingsFolder()
    {
        var doc = Disegno.Nuovo();
        string dir = Disegno.NewFolder(), asset = Path.Combine(dir, "Rilievo - asset");
        Disegno.Salva(doc, Path.Combine(dir, "Rilievo.dwg"));
        CommandHost.Load(typeof(ProDocCloudTestCommands).Assembly);

        Run("PDT_STORE");
        Assert.Contains("image/png 1600x900, miniatura True, temporaneo rimosso True", Disegno.Uscita);
        Assert.Contains("image/jpeg 900x1600", Disegno.Uscita);
        Assert.Contains("originale intatto True, non bloccato True", Disegno.Uscita);
        Assert.Contains("rilettura Ok, JSON identico True, finalizzabile True", Disegno.Uscita);

        Run("PDT_SENDING", "PDT_RECOVER", "PDT_CORRUPT", "PDT_SCAN");
        Assert.Contains("Sessioni marcate come interrotte: 2", Disegno.Uscita);
        Assert.Contains("4 cartelle in " + asset, Disegno.Uscita);
        Assert.Contains("Editing, disegno ", Disegno.Uscita);
        Assert.Matches("Failed, disegno [-0-9a-f]+, esito ", Disegno.Uscita);
        Assert.Contains(": Unreadable – ", Disegno.Uscita);

        // PDT_CLEAN removes the three linked sessions; the corrupted one was never linked.
        Run("PDT_CLEAN");
        Assert.Equal(3, Disegno.Uscita.Split(new[] { ": cartella rimossa True" }, StringSplitOptions.None).Length - 1);
        Assert.Single(Directory.GetDirectories(asset));
    }

    /// <summary>The two self-checking commands: the edit rules of sessions, and copy/move between folders.</summary>
    [Fact]
    public void EditCheckAndTransfer_PassTheirChecks()
    {
        Disegno.Nuovo();
        CommandHost.Load(typeof(ProDocCloudTestCommands).Assembly);

        Run("PDT_EDITCHECK");
        Assert.DoesNotContain("ERRORE", Disegno.Uscita);
        Assert.Contains("Tutti i controlli superati.", Disegno.Uscita);

        Disegno.Nuovo();
        CommandHost.Load(typeof(ProDocCloudTestCommands).Assembly);
        Run("PDT_TRANSFER");
        Assert.Contains("OK     esito: Transferred", Disegno.Uscita);
        Assert.Contains("OK     copia ripetuta: AlreadyExists", Disegno.Uscita);
        Assert.Contains("OK     origine mancante: NotFound", Disegno.Uscita);
    }
}
