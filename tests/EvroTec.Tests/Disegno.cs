using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.StandIn;

// The host stand-in keeps one session (documents, typed input) for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvroTec.Tests;

/// <summary>A fresh drawing in the host stand-in, with the typed answers for its prompts.</summary>
internal static class Disegno
{
    public static Document Nuovo(string input = "")
    {
        CommandHost.Reset();
        CommandHost.Input = new StringReader(input);
        CommandHost.Output = new StringWriter();
        return Application.DocumentManager.MdiActiveDocument;
    }

    public static string Uscita => CommandHost.Output.ToString() ?? string.Empty;
}
