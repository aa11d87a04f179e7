using Autodesk.AutoCAD.ApplicationServices.Core;

namespace EvroTec.UI;

/// <summary>
/// Append in command line AutoCAD ("\n"). Niente console traffic.
/// </summary>
internal static class PBLog
{
    public static void Write(string msg)
    {
        // Logging must never throw to its caller; when no document is active the message is
        // dropped.
        try
        {
            Application.DocumentManager.MdiActiveDocument?
                .Editor.WriteMessage("\n" + msg);
        }
        catch
        {
        }
    }
}
