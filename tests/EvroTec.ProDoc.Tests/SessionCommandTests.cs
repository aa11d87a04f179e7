using Autodesk.AutoCAD.StandIn;
using EvroTec.ProDoc.Cloud;

namespace EvroTec.ProDoc.Tests;

/// <summary>The PDS_* session commands typed in the host, on the draft of a new drawing (kept in the profile).</summary>
public class SessionCommandTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    private static void Run(params string[] commands)
    {
        foreach (string c in commands) Assert.True(CommandHost.Execute(c), c);
    }

    /// <summary>A draft's items: an attachment added beside a capture, its intent extended, its image replaced, then removed; the draft renamed.</summary>
    [Fact]
    public void DraftItems_AttachIntentReplaceRemoveAndRename()
    {
        // PDS_ADD and PDS_ATTACH intents, PDS_INTENT (Enter: the next catalogue label), PDS_RENAME name.
        Disegno.Nuovo("facciata\nprospetto sud\n\nVilla Rossi\n");
        CommandHost.Load(typeof(ProDocCloudTestCommands).Assembly);

        Run("PDS_ADD", "PDS_ATTACH");
        Assert.Contains("\"prospetto sud\", originale presente True", Disegno.Uscita);

        Run("PDS_INTENT");
        Assert.Matches("Intent dell'ultimo elemento: \"prospetto sud.+\\S\"", Disegno.Uscita);

        Run("PDS_REPLACE");
        Assert.Contains("Sostituita: stesso ID True", Disegno.Uscita);
        Assert.Contains("image/jpeg, vecchio file rimosso True", Disegno.Uscita);

        Run("PDS_REMOVE", "PDS_RENAME", "PDS_LIST");
        Assert.Contains("file rimosso True", Disegno.Uscita);
        Assert.Contains("Rinominata ", Disegno.Uscita);
        Assert.Contains("Bozza \"Villa Rossi\"", Disegno.Uscita);
        Assert.Contains(" 1 el. ", Disegno.Uscita);
        Run("PDS_DISCARD");
    }

    /// <summary>A new draft is named after the drawing (whatever its name holds) and the time it was made.</summary>
    [Fact]
    public void NewDraft_NamedAfterTheDrawingAndTheDate()
    {
        var doc = Disegno.Nuovo("facciata\n");
        typeof(Autodesk.AutoCAD.ApplicationServices.Document).GetProperty("Name")!.SetValue(doc, "Pianta {A}.dwg");
        CommandHost.Load(typeof(ProDocCloudTestCommands).Assembly);

        Run("PDS_ADD", "PDS_LIST");
        Assert.Matches("Bozza \"Pianta \\{A} \\d.*\"", Disegno.Uscita);
        Run("PDS_DISCARD");
    }

    /// <summary>A draft sent (simulated) and duplicated, then reopened for editing, an item marked for resend, and a failed edit send.</summary>
    [Fact]
    public void FinalizeEditResendAndDuplicate()
    {
        Disegno.Nuovo("pianta\nSuccesso\nErrore\n");
        CommandHost.Load(typeof(ProDocCloudTestCommands).Assembly);

        Run("PDS_ADD", "PDS_FINALIZE");
        Assert.Contains("Stato: Sending, invio di una modifica False", Disegno.Uscita);
        Assert.Contains("Stato finale: Completed, URL https://example.invalid/doc/1,", Disegno.Uscita);

        // The sent session copied into a new draft.
        Run("PDS_DUP");
        Assert.Contains("Duplicazione: Created, elementi 1, saltati 0", Disegno.Uscita);

        Run("PDS_EDIT");
        Assert.Contains("riapribile True", Disegno.Uscita);
        Assert.Contains("BeginEdit: Started, stato Editing", Disegno.Uscita);

        Run("PDS_RESEND");
        Assert.Contains("segnato True, da inviare 1", Disegno.Uscita);

        // A failed edit send keeps the session in editing, with the error, and the first document.
        Run("PDS_FINALIZE");
        Assert.Contains("invio di una modifica True", Disegno.Uscita);
        Assert.Contains("Stato finale: Editing, URL https://example.invalid/doc/1,", Disegno.Uscita);
        Assert.Contains("errore Errore simulato", Disegno.Uscita);
        Run("PDS_DISCARD");
    }
}
