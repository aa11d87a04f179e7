/*
 * Edits one wall style stored in the drawing. The styles are listed with their thickness in
 * centimetres and their priority, and the user picks one by number, with the current style as the
 * default. Thickness, priority, ACI colour and DXF colour are then prompted in turn, each offering
 * its present value as the default. A new WallStyle with the same name is built and persisted. Any
 * cancelled prompt returns without saving, and the whole sequence runs under a document lock.
 */
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.Styles;

namespace EvroTec.Core.Commands;

public class WallStyleEditCommand
{
    [CommandMethod("WALL_STYLE_EDIT")]
    public void WallStyleEdit()
    {
        var doc = AcAp.DocumentManager.MdiActiveDocument;
        if (doc == null) return;
        var db = doc.Database;
        var ed = doc.Editor;

        // The lock covers the load, every prompt and the final persist, because StyleManager
        // writes to the drawing database.
        using (doc.LockDocument())
        {
            StyleManager.EnsureLoadedAndSave(db);

            var names = StyleManager.GetStyleNames();
            if (names.Count == 0)
            {
                ed.WriteMessage("\nNessuno stile definito. Usare WALL_STYLE_ADD.\n");
                return;
            }

            // If the current style is not in the list, the first style becomes the default.
            int activeIdx = names.IndexOf(WallCurrentStyle.StyleName);
            if (activeIdx < 0) activeIdx = 0;

            // Numbers are 1-based. For example, with four styles and the third one active, the
            // prompt reads [1-4] <3>.
            var pio = new PromptIntegerOptions(
                $"\nNumero stile da modificare [1-{names.Count}] <{activeIdx + 1}>")
            {
                AllowNone = true,
                DefaultValue = activeIdx + 1,
                LowerLimit = 1,
                UpperLimit = names.Count,
            };

            ed.WriteMessage("\n");
            for (int i = 0; i < names.Count; i++)
            {
                var s = StyleManager.Get(names[i]);
                ed.WriteMessage($"  [{i + 1}] {names[i],-22} " +
                    $"sp={s.Thickness * 100:F1} cm  prio={s.Priority}\n");
            }

            var idxRes = ed.GetInteger(pio);
            if (idxRes.Status != PromptStatus.OK && idxRes.Status != PromptStatus.None)
                return;

            // Enter keeps the active index. Otherwise the 1-based answer, which the prompt limits
            // already keep in range, is converted to a 0-based index.
            int idx = (idxRes.Status == PromptStatus.None) ? activeIdx : idxRes.Value - 1;
            string name = names[idx];
            var current = StyleManager.Get(name);
            // If the style cannot be retrieved, the command stops without changes.
            if (current == null) return;

            // ─── Spessore in cm ──────────────────────────────────────────
            var pdo = new PromptDoubleOptions(
                $"\nSpessore in cm [{current.Thickness * 100:F1}]")
            {
                AllowNegative = false,
                AllowZero = false,
                DefaultValue = current.Thickness * 100,
                UseDefaultValue = true,
            };
            // The stored thickness equals the centimetre value divided by 100. For example, a
            // stored 0.3 is offered as 30.0, and entering 25 stores 0.25.
            var pdRes = ed.GetDouble(pdo);
            if (pdRes.Status != PromptStatus.OK && pdRes.Status != PromptStatus.None)
                return;
            double newThickCm = (pdRes.Status == PromptStatus.None)
                ? current.Thickness * 100
                : pdRes.Value;

            // ─── Priorità ────────────────────────────────────────────────
            var pio2 = new PromptIntegerOptions(
                $"\nPriorità [{current.Priority}]")
            {
                AllowNegative = false,
                DefaultValue = current.Priority,
                UseDefaultValue = true,
            };
            var piRes = ed.GetInteger(pio2);
            if (piRes.Status != PromptStatus.OK && piRes.Status != PromptStatus.None)
                return;
            int newPriority = (piRes.Status == PromptStatus.None)
                ? current.Priority
                : piRes.Value;

            // ─── Colori ──────────────────────────────────────────────────
            var pioAci = new PromptIntegerOptions(
                $"\nIndice colore ACI [{current.ColorIndex}]")
            {
                AllowNegative = false,
                DefaultValue = current.ColorIndex,
                UseDefaultValue = true,
            };
            var aciRes = ed.GetInteger(pioAci);
            if (aciRes.Status != PromptStatus.OK && aciRes.Status != PromptStatus.None)
                return;
            // Entered values are clamped to 0–256, so typing 300 stores 256.
            int newAci = (aciRes.Status == PromptStatus.None)
                ? current.ColorIndex
                : Math.Max(0, Math.Min(256, aciRes.Value));

            var pioDxf = new PromptIntegerOptions(
                $"\nColore DXF [{current.DxfColor}]")
            {
                AllowNegative = false,
                DefaultValue = current.DxfColor,
                UseDefaultValue = true,
            };
            var dxfRes = ed.GetInteger(pioDxf);
            if (dxfRes.Status != PromptStatus.OK && dxfRes.Status != PromptStatus.None)
                return;
            // The same 0–256 clamp applies before the value is narrowed to short.
            short newDxf = (dxfRes.Status == PromptStatus.None)
                ? current.DxfColor
                : (short)Math.Max(0, Math.Min(256, dxfRes.Value));

            // The name is kept, so persisting replaces the style that was selected.
            var updated = new WallStyle(
                name,
                newThickCm / 100.0,
                newPriority,
                newAci,
                newDxf);

            StyleManager.UpdateStyleAndPersist(db, updated);

            ed.WriteMessage(
                $"\nStile \"{name}\" aggiornato nel DWG " +
                $"(sp={newThickCm:F1} cm, prio={newPriority}, " +
                $"color={newAci}).\n");
        }
    }
}
