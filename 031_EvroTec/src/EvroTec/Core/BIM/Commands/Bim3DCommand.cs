/*
 * Registers AutoCAD commands for two diagnostics and one batch build. The window diagnostic passes
 * the active drawing to WindowRepository. The command diagnostic uses reflection on a fixed list
 * of type names in this assembly, runs each type's static constructor and counts its public static
 * command methods. BIM_3D first saves the current layer, then runs a fixed sequence of
 * element-creation commands one by one. Before each step it restores the saved layer, and any
 * exception is printed before the next step runs. At the end it restores the layer again and
 * regenerates the drawing.
 */
using Exception = System.Exception;
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Properties;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Comando per riconciliare direttamente le Window EvroTec nel DWG corrente.
    /// </summary>
    public class WindowReconcileCommands
    {
        /// <summary>
        /// Runs the window diagnostic for the active drawing and silently does nothing when no
        /// document is open.
        /// </summary>
        [CommandMethod("WINDOW_RECONCILE_DIAG")]
        public void WindowReconcileDiag()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;

            // Only the database and editor are handed over; all reporting happens in
            // WindowRepository.
            WindowRepository.ReconcileDiag(doc.Database, doc.Editor);
        }
    }
    
    /// <summary>
    /// Comandi BIM 3D
    /// </summary>

    public class Bim3DCommand
    {
        /// <summary>
        /// Prefix written on the first and last lines of the diagnostic output so that its block
        /// can be found in the command-line history.
        /// </summary>
        private const string LOG_TAG_DIAG = "[BIM_CMD_DIAG]";

        /// <summary>
        /// Diagnostica: verifica via reflection un elenco fisso di tipi EvroTec
        /// nell'assembly caricato e conta i loro comandi statici registrati.
        /// Uso: aprire DWG, digitare BIM_CMD_DIAG, leggere il riepilogo.
        /// </summary>
        [CommandMethod("BIM_CMD_DIAG")]
        public void DiagCommands()
        {
            // The null-conditional makes ed null when no document is active, and the command then
            // exits without printing anything.
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Editor;
            if (ed is null) return;

            ed.WriteMessage($"\n{LOG_TAG_DIAG} " + Resource.bim3dDiagMsgTestStart);

            // Each entry must be the exact namespace-qualified type name, because GetType matches
            // namespace and name literally; a misspelt entry is reported as missing, not as an
            // error.
            string[] tipi = {
            "EvroTec.Compute.ComputeCommands",
            "EvroTec.Modules.Compute.VanoCommands",
            "EvroTec.Compute.VanoManager",
            "EvroTec.Compute.ComputeOrchestrator",
            "EvroTec.Compute.ComputePaletteSet",
            "EvroTec.Compute.QxmlExporter",
            "EvroTec.Compute.PrezziarioManager",
            "EvroTec.Compute.WbsManager",
            "EvroTec.Compute.ReconciliationEngine",
            "EvroTec.Compute.BimQuantityExtractor",
            "EvroTec.Compute.SecondaryLevelManager",
            "EvroTec.Compute.EvroTecElementReader",
        };

            // Only the assembly that contains this code is searched, so a listed type that lives
            // in another assembly is reported as missing.
            var asm = global::System.Reflection.Assembly.GetExecutingAssembly();
            var cmdAttrT = typeof(CommandMethodAttribute);

            foreach (string name in tipi)
            {
                try
                {
                    // With throwOnError false an unknown name yields null instead of throwing,
                    // which keeps "missing" separate from the "failed" branch in the catch below.
                    Type t = asm.GetType(name, throwOnError: false);
                    if (t is null)
                    {
                        ed.WriteMessage($"\n  {string.Format(Resource.bim3dDiagMsgTypeMissing, name)}");
                        continue;
                    }

                    // Forza l'esecuzione del costruttore statico del tipo prima di leggere gli attributi.
                    global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);

                    int n = 0;
                    // Only public static methods are inspected, so instance command methods such
                    // as those in this class are not counted; for example, a type with two static
                    // and one instance CommandMethod reports 2.
                    foreach (var m in t.GetMethods(
                        global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public))
                    {
                        // inherit false counts only attributes declared directly on the method
                        // itself.
                        if (m.GetCustomAttributes(cmdAttrT, inherit: false).Length > 0)
                            n++;
                    }

                    ed.WriteMessage($"\n  {string.Format(Resource.bim3dDiagMsgTypeOk, name, n)}");
                }
                catch (Exception ex)
                {
                    // A static constructor that throws surfaces as a TypeInitializationException
                    // whose InnerException holds the real cause, so that message is preferred;
                    // other exceptions fall back to their own message.
                    string detail = ex.InnerException?.Message ?? ex.Message;
                    ed.WriteMessage($"\n  {string.Format(Resource.bim3dDiagMsgTypeFail, name, detail)}");
                }
            }

            ed.WriteMessage($"\n{LOG_TAG_DIAG} " + Resource.bim3dDiagMsgEnd + "\n");
        }
        /// <summary>
        /// Entry point for callers that hold a Document; the argument is only checked for null,
        /// because Bim3D reads the active document itself on a fresh instance.
        /// </summary>
        public static void Execute(Document doc)
        {
            if (doc == null) return;
            var cmd = new Bim3DCommand();
            cmd.Bim3D();
        }
        /// <summary>
        /// Comando principale per la creazione di tutti gli elementi 3D BIM
        /// in una singola operazione. Esegue i comandi nativi EvroTec per muri,
        /// pavimenti, soffitti, pilastri, colonne, coperture, coperture voltate,
        /// ringhiere, scale, pianerottoli, rampe e falde.
        /// </summary>

        [CommandMethod("BIM_3D")]
        public void Bim3D()
        {
            // There is no null check here, so the method assumes an active document; the
            // CommandMethod and Execute paths both run with a drawing open.
            Autodesk.AutoCAD.ApplicationServices.Document doc =
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;

            // Salva il layer corrente, così da poterlo ripristinare prima di ogni
            // comando e al termine della sequenza. Vedi RestoreCurrentLayer sotto.
            ObjectId preLayerId;
            // Clayer is only read inside the open-close transaction; the ObjectId saved here is
            // what every later RestoreCurrentLayer call puts back.
            using (Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction octLayer =
                   db.TransactionManager.StartOpenCloseTransaction())
            {
                preLayerId = db.Clayer;
            }
            // The banner lines are written before any step so that the output of each command
            // appears beneath it.
            ed.WriteMessage("\n═══════════════════════════════════════════");
            ed.WriteMessage("\n  " + Resource.bim3dMsgBannerTitle);
            ed.WriteMessage("\n═══════════════════════════════════════════");

            // ═══════════════════════════════════════════════════════════
            // Invoca ogni comando nativo EvroTec in sequenza.
            // Ognuno mostrerà il proprio dialog interattivo;
            // l'utente può confermare o annullare singolarmente.
            // Prima di ogni invocazione ripristina il layer corrente salvato.
            // Ogni eccezione viene segnalata e la sequenza prosegue.
            // ═══════════════════════════════════════════════════════════

            ed.WriteMessage("\n\n── 1/9  " + Resource.bim3dStepWalls + " ─────────────────────────────");
            // Restoring before each step means every command starts on the same current layer,
            // whatever layer the previous command left current.
            RestoreCurrentLayer(db, preLayerId);
            // Each step has its own try/catch, so an exception is printed with the command label
            // and message and does not stop the later steps.
            try { var _c1 = new Wall3DCommand(); _c1.Wall3D(); }
            catch (Exception ex) { ed.WriteMessage("\n  ⚠ " + string.Format(Resource.bim3dWarnStepFailed, "WALL_3D", ex.Message)); }

            ed.WriteMessage("\n\n── 2/9  " + Resource.bim3dStepFloors + " ────────────────────────────");
            RestoreCurrentLayer(db, preLayerId);
            try { var _c2 = new FloorCommands(); _c2.Floor3D(); }
            catch (Exception ex) { ed.WriteMessage("\n  ⚠ " + string.Format(Resource.bim3dWarnStepFailed, "FLOOR_3D", ex.Message)); }

            ed.WriteMessage("\n\n── 3/9  " + Resource.bim3dStepCeilings + " ─────────────────────────");
            RestoreCurrentLayer(db, preLayerId);
            try { var _c3 = new CeilingCommands(); _c3.Ceiling3D(); }
            catch (Exception ex) { ed.WriteMessage("\n  ⚠ " + string.Format(Resource.bim3dWarnStepFailed, "CEILING_3D", ex.Message)); }

            ed.WriteMessage("\n\n── 4/9  " + Resource.bim3dStepPillars + " ─────────────────────────");
            RestoreCurrentLayer(db, preLayerId);
            // Some steps are reached through static entry points that take the document, while
            // others are reached through a new instance and its command method; the same pattern
            // of a restore and then a guarded call applies to both.
            try { PillarCommands.ExecutePillar3D(doc); }
            catch (Exception ex) { ed.WriteMessage("\n  ⚠ " + string.Format(Resource.bim3dWarnStepFailed, "PILLAR_3D", ex.Message)); }

            ed.WriteMessage("\n\n── 5/9  " + Resource.bim3dStepColumns + " ──────────────────────────");
            RestoreCurrentLayer(db, preLayerId);
            try { var _c5 = new ColumnCommands(); _c5.Column3D(); }
            catch (Exception ex) { ed.WriteMessage("\n  ⚠ " + string.Format(Resource.bim3dWarnStepFailed, "COLUMN_3D", ex.Message)); }

            ed.WriteMessage("\n\n── 6/9  " + Resource.bim3dStepRoofs + " ────────────────────────────");
            RestoreCurrentLayer(db, preLayerId);
            try { var _c6 = new RoofCommands(); _c6.Roof3D(); }
            catch (Exception ex) { ed.WriteMessage("\n  ⚠ " + string.Format(Resource.bim3dWarnStepFailed, "ROOF_3D", ex.Message)); }

            ed.WriteMessage("\n\n── 7/9  " + Resource.bim3dStepVaultedRoofs + " ────────────────────");
            RestoreCurrentLayer(db, preLayerId);
            try { var _c7 = new LoftRoofCommands(); _c7.VRoof3D(); }
            catch (Exception ex) { ed.WriteMessage("\n  ⚠ " + string.Format(Resource.bim3dWarnStepFailed, "VROOF_3D", ex.Message)); }

            ed.WriteMessage("\n\n── 8/9  " + Resource.bim3dStepRailings + " ────────────────────────");
            RestoreCurrentLayer(db, preLayerId);
            try { new RailGenerateCommands().Execute_3D(doc); }
            catch (Exception ex) { ed.WriteMessage("\n  ⚠ " + string.Format(Resource.bim3dWarnStepFailed, "RAIL_3D", ex.Message)); }

            ed.WriteMessage("\n\n── 9/9  " + Resource.bim3dStepStairs + " ────────────────────────");
            RestoreCurrentLayer(db, preLayerId);
            try { StairCommands.ExecuteStairL3D(doc); }
            catch (Exception ex) { ed.WriteMessage("\n  ⚠ " + string.Format(Resource.bim3dWarnStepFailed, "RAIL_3D", ex.Message)); }

            ed.WriteMessage("\n\n── 10/10  " + Resource.bim3dStepLanding + " ────────────────────────");
            RestoreCurrentLayer(db, preLayerId);
            try { StairCommands.ExecuteLanding3D(doc); }
            catch (Exception ex) { ed.WriteMessage("\n  ⚠ " + string.Format(Resource.bim3dWarnStepFailed, "RAIL_3D", ex.Message)); }

            ed.WriteMessage("\n\n── 10/11  " + Resource.bim3dStepRamp + " ────────────────────────");
            RestoreCurrentLayer(db, preLayerId);
            try { RampCommands.ExecuteRamp3D(doc); }
            catch (Exception ex) { ed.WriteMessage("\n  ⚠ " + string.Format(Resource.bim3dWarnStepFailed, "RAMP_3D", ex.Message)); }

            ed.WriteMessage("\n\n── 12/12  " + Resource.bim3dStepSlope + " ────────────────────────");
            RestoreCurrentLayer(db, preLayerId);
            // GetCurrentLayer runs after the preceding restore, so it reads the database with the
            // saved layer current again.
            try { SlopeCommands.ExecuteFalda3D(doc, SlopeCommands.GetCurrentLayer(doc.Database)); }
            catch (Exception ex) { ed.WriteMessage("\n  ⚠ " + string.Format(Resource.bim3dWarnStepFailed, "FALDA_3D", ex.Message)); }

            // ═══ Restore + repaint (post-sequenza) ══════════════════════
            // 1) ripristina preLayerId, che i comandi eseguiti possono aver cambiato.
            // 2) rigenera il disegno perché la geometria appena creata sia visibile.
            RestoreCurrentLayer(db, preLayerId);
            // The final restore runs first, so any layer change made by the last command is undone
            // before the regeneration makes the new geometry visible.
            ed.Regen();

            ed.WriteMessage("\n\n═══════════════════════════════════════════");
            ed.WriteMessage("\n  " + string.Format(Resource.bim3dMsgCompleted, 8));
            // A hint about the visual style is printed after the completion line as the last
            // message before the closing banner.
            ed.WriteMessage("\n  " + Resource.bim3dHintVisualStyle);
            ed.WriteMessage("\n═══════════════════════════════════════════\n");
        }

        /// <summary>
        /// Se il layer corrente è cambiato, lo riporta al layer indicato.
        /// </summary>
        private static void RestoreCurrentLayer(Autodesk.AutoCAD.DatabaseServices.Database db, Autodesk.AutoCAD.DatabaseServices.ObjectId layerId)
        {
            // Clayer is assigned only when it differs from the saved id, so an unchanged layer
            // leads to no write to the database.
            if (db.Clayer != layerId)
                db.Clayer = layerId;
        }
    }
}
