/*
 * Toggles the active drawing between the 2D and 3D BIM views, taking the level from the current
 * layer. Going to 3D switches the state, queues the BIM_3D command and subscribes a one-shot Idle
 * handler that then refreshes the 3D layer rule and applies the 3D view. Going to 2D switches at
 * once. ExecuteForceMode reuses the same toggle path, and only when the current mode differs from
 * the target.
 */
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using EvroTec.Core.BIM.View;

namespace EvroTec.Core.Commands.View;

/// <summary>
/// Comando BIM_VIEW_TOGGLE: alterna tra vista 3D e vista 2D.
/// Se il BIM è in modalità 2D, passa a 3D (con pipeline geometrica).
/// Se il BIM è in modalità 3D, torna a 2D.
/// </summary>
public class BimViewToggleCommand
{
    [CommandMethod("BIM_VIEW_TOGGLE", CommandFlags.Modal)]
    public static void BimViewToggle()
    {
        var doc = AcAp.DocumentManager.MdiActiveDocument;
        Execute(doc);
    }

    public static void Execute(Document? doc)
    {
        if (doc is null) return;
        Execute(doc, ResolveLevel(doc.Database));
    }

    public static void Execute(Document? doc, string levelId)
    {
        if (doc is null) return;
        var ed = doc.Editor;

        var mode = BimViewStateManager.GetCurrentMode(doc);

        if (mode == BimViewMode.View2D)
        {
            ed.WriteMessage($"\n[BIM] → 3D (livello: {levelId})...");
            BimViewStateManager.SwitchTo3D(doc, levelId);
            // SendStringToExecute only queues BIM_3D, so the 3D view cannot be applied here. That
            // step is deferred to the Idle handler.
            ScheduleRegenThenView(doc, levelId, ed);
            ed.WriteMessage("\n[BIM] BIM_3D pianificato — vista 3D al completamento.");
        }
        else
        {
            ed.WriteMessage("\n[BIM] → 2D...");
            BimViewStateManager.SwitchTo2D(doc, levelId);
            ed.WriteMessage("\n[BIM] Vista 2D attiva.");
        }
    }

    public static void ExecuteForceMode(Document? doc, BimViewMode target)
    {
        if (doc is null) return;
        // When the document is already in the target mode nothing happens. Otherwise the toggle
        // moves 2D to 3D and every non-2D mode to 2D.
        if (BimViewStateManager.GetCurrentMode(doc) == target) return;
        Execute(doc, ResolveLevel(doc.Database));
    }

    #region ScheduleRegenThenView

    private static void ScheduleRegenThenView(
        Document doc, string levelId, Autodesk.AutoCAD.EditorInput.Editor ed)
    {
        // The native database pointer is captured so the handler can confirm the active document
        // is still this drawing.
        var dbPtr = doc.Database.UnmanagedObject;

        // The trailing space acts as Enter to submit the command, and the last argument echoes it
        // on the command line.
        doc.SendStringToExecute("BIM_3D ", false, false, true);

        // The handler is declared before it is assigned so the lambda can unsubscribe itself and
        // run only once.
        EventHandler handler = null!;
        handler = (_, __) =>
        {
            Autodesk.AutoCAD.ApplicationServices.Application.Idle -= handler;
            try
            {
                var freshDoc = AcAp.DocumentManager.MdiActiveDocument;
                // If another drawing has become active, or none is, the handler skips the 3D
                // refresh.
                if (freshDoc == null
                    || freshDoc.Database.UnmanagedObject != dbPtr) return;

                BimViewStateManager.RefreshLayerRule3D(freshDoc, levelId);
                BimViewStateManager.ApplyView3D(freshDoc, levelId);
            }
            catch (global::System.Exception ex)
            {
                // The nested catch stops a failing message write from escaping the Idle event.
                try { ed.WriteMessage("\n[BIM] WARN post-regen: " + ex.Message); } catch { }
            }
        };
        Autodesk.AutoCAD.ApplicationServices.Application.Idle += handler;
    }

    #endregion

    /// <summary>
    /// The level id is the source layer that GetSourceLayer derives from the current layer name. It
    /// falls back to "DEFAULT" when the name is empty or reading the layer throws.
    /// </summary>
    private static string ResolveLevel(Autodesk.AutoCAD.DatabaseServices.Database db)
    {
        try
        {
            using var tr = db.TransactionManager.StartOpenCloseTransaction();
            var ltr = (Autodesk.AutoCAD.DatabaseServices.LayerTableRecord)
                tr.GetObject(db.Clayer, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
            return string.IsNullOrEmpty(ltr.Name) ? "DEFAULT"
                : BIM.BimLayerUtils.GetSourceLayer(ltr.Name);
        }
        catch { return "DEFAULT"; }
    }
}
