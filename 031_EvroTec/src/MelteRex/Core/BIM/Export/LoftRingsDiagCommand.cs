using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using System;

namespace MelteRex.Core.BIM.Export
{
    /// <summary>
    /// Comando diagnostico: esegue BrepMeshExtractor su un solido selezionato
    /// e logga ogni faccia cilindrica trovata, i centri inner e i check di loft.
    /// Uso: seleziona un Solid3d con foro, lancia BIM_LOFT_DIAG.
    /// </summary>
    public class LoftRingsDiagCommand
    {
        [CommandMethod("BIM_LOFT_DIAG")]
        public void Run()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            PromptEntityOptions opt = new PromptEntityOptions("\nSeleziona Solid3d con foro circolare: ");
            opt.SetRejectMessage("\nDeve essere un Solid3d.");
            opt.AddAllowedClass(typeof(Solid3d), true);
            PromptEntityResult sel = ed.GetEntity(opt);
            if (sel.Status != PromptStatus.OK) return;

            ed.WriteMessage("\n\n═══ LOFT DIAG ═══\n");

            // Wire up diagnostic log to command line
            BrepMeshExtractor.DiagLog = msg => ed.WriteMessage("\n" + msg);

            using (Transaction t = db.TransactionManager.StartTransaction())
            {
                try
                {
                    // Only the face count is printed here; the detail comes from DiagLog messages
                    // during the call.
                    var result = BrepMeshExtractor.Extract(t, sel.ObjectId);
                    ed.WriteMessage($"\n\nFacce totali estratte: {result.Count}");
                }
                catch (System.Exception ex)
                {
                    ed.WriteMessage("\nECCEZIONE: " + ex.Message);
                }
                finally
                {
                    // Cleared in finally so a failed extraction never leaves the callback pointing
                    // at this editor.
                    BrepMeshExtractor.DiagLog = null;
                }
                // Commit runs after a caught exception too; the solid is only read.
                t.Commit();
                ed.WriteMessage("\n═══════════════════\n");
            }
        }
    }
}
