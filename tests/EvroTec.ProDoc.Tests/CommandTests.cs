using Autodesk.AutoCAD.StandIn;
using EvroTec.ProDoc.Cloud;

namespace EvroTec.ProDoc.Tests;

/// <summary>The ProDoc commands as a user types them, with the EvroTec plug-in loaded in the host stand-in.</summary>
public class CommandTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    [Fact]
    public void PdcSend_WithNothingToSend_SaysSoAndSendsNothing()
    {
        Disegno.Nuovo();
        CommandHost.Load(typeof(ProDocCloudTestCommands).Assembly);
        Assert.Contains("PDC_SEND", CommandHost.CommandNames);

        Assert.True(CommandHost.Execute("PDC_SEND"));
        Assert.Contains("Nessuna bozza, sessione fallita o in modifica", Disegno.Uscita);

        Assert.True(CommandHost.Execute("PDC_CANCEL"));
        Assert.Contains("Nessun invio in corso.", Disegno.Uscita);
    }

    /// <summary>A capture added to the drawing's draft (a never-saved drawing keeps it in the profile), listed, then discarded.</summary>
    [Fact]
    public void PdsAdd_PutsTheCaptureInTheDraftThatPdsListShows()
    {
        Disegno.Nuovo("vista dal giardino\n");
        CommandHost.Load(typeof(ProDocCloudTestCommands).Assembly);

        Assert.True(CommandHost.Execute("PDS_ADD"));
        Assert.Contains("\"vista dal giardino\", temporaneo rimosso True", Disegno.Uscita);

        Assert.True(CommandHost.Execute("PDS_LIST"));
        Assert.Contains("[Draft]", Disegno.Uscita);
        Assert.Contains(" 1 el. ", Disegno.Uscita);

        Assert.True(CommandHost.Execute("PDS_DISCARD"));
        Assert.Contains("Bozza eliminata, cartella presente False", Disegno.Uscita);
    }
}
