/*
 * Prompts for the wall colour mode, by layer or by style, offering the current mode as the
 * default. The choice is stored in the static BimOverrule.ColorMode, then the drawing is
 * regenerated so existing walls redraw with it.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.Graphics;

namespace EvroTec.Core.Commands;

public class WallColorCommand
{
    [CommandMethod("WALL_COLOR")]
    public void WallColor()
    {
        var ed = Application.DocumentManager.MdiActiveDocument.Editor;

        var currentMode = BimOverrule.ColorMode;
        ed.WriteMessage($"\nModalità colore corrente: {currentMode}");

        var pko = new PromptKeywordOptions(
            "\nModalità colore muri [Layer/Stile]: ",
            "Layer Stile");
        pko.Keywords.Default = (currentMode == WallColorMode.ByLayer) ? "Layer" : "Stile";
        pko.AllowNone = true;

        var res = ed.GetKeywords(pko);
        // Enter (None) accepts the default. Cancel or any other status leaves the mode unchanged.
        if (res.Status != PromptStatus.OK && res.Status != PromptStatus.None)
            return;

        string chosen = res.Status == PromptStatus.None
            ? pko.Keywords.Default
            : res.StringResult;

        // Any keyword other than "Layer" selects the by-style mode.
        if (chosen == "Layer")
            BimOverrule.ColorMode = WallColorMode.ByLayer;
        else
            BimOverrule.ColorMode = WallColorMode.ByStyle;

        ed.WriteMessage($"\n  ✓ Colore muri: {BimOverrule.ColorMode}");

        // Forza regen per applicare le modifiche alle entità esistenti
        ed.Regen();
    }
}
