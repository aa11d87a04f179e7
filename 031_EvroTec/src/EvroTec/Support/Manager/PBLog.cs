/*
 * Prints a message on a new command-line line of the active document, or does nothing when no
 * document is active.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace EvroTec.Support.Manager;
internal static class PBLog {
	public static void Write(string msg) => Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage($"\n{msg}");
}
