/*
 * Removes one wall style from the drawing. The styles are listed with their thickness, the user
 * must type a 1-based number (Enter is not accepted), and a Si/No confirmation defaulting to No
 * follows. All of this runs under a document lock, and the result of the persisting removal is
 * reported.
 */
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.Styles;

namespace EvroTec.Core.Commands;

public class WallStyleRemoveCommand
{
    [CommandMethod("WALL_STYLE_REMOVE")]
    public void WallStyleRemove()
    {
        var doc = AcAp.DocumentManager.MdiActiveDocument;
        if (doc == null) return;
        var db = doc.Database;
        var ed = doc.Editor;

        using (doc.LockDocument())
        {
            StyleManager.EnsureLoadedAndSave(db);

            var names = StyleManager.GetStyleNames();
            if (names.Count == 0)
            {
                ed.WriteMessage("\nNessuno stile definito.\n");
                return;
            }

            var pio = new PromptIntegerOptions(
                $"\nNumero stile da rimuovere [1-{names.Count}]")
            {
                AllowNone = false,
                LowerLimit = 1,
                UpperLimit = names.Count,
            };

            ed.WriteMessage("\n");
            for (int i = 0; i < names.Count; i++)
            {
                var s = StyleManager.Get(names[i]);
                ed.WriteMessage($"  [{i + 1}] {names[i],-22} sp={s.Thickness * 100:F1} cm\n");
            }

            var idxRes = ed.GetInteger(pio);
            // The prompt's lower and upper limits keep the 1-based answer within the list bounds.
            if (idxRes.Status != PromptStatus.OK) return;
            string name = names[idxRes.Value - 1];

            var ps = new PromptKeywordOptions(
                "\nConfermi la rimozione di \"" + name + "\"? [Si/No] <No>: ", "Si No")
            { AllowNone = true };
            ps.Keywords.Default = "No";
            var psRes = ed.GetKeywords(ps);
            // Enter, cancel or any answer other than "Si" (compared ordinally, ignoring case)
            // aborts the removal.
            if (psRes.Status != PromptStatus.OK ||
                !psRes.StringResult.Equals("Si", StringComparison.OrdinalIgnoreCase))
            {
                ed.WriteMessage("\nOperazione annullata.\n");
                return;
            }

            // This returns false when no style with that name is found, which selects the "not
            // found" message.
            bool ok = StyleManager.RemoveStyleAndPersist(db, name);
            ed.WriteMessage(ok
                ? $"\nStile \"{name}\" rimosso dal DWG.\n"
                : $"\nStile \"{name}\" non trovato.\n");
        }
    }
}
