using Exception = System.Exception;
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Logic;

namespace EvroTec.Core.Commands
{
    public class FloorStyleCommands
    {
        [CommandMethod("FLOORSTYLE_DIAG")]
        public void FloorStyleDiag()
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // With no active drawing the command ends silently.
            if (doc == null) return;
            Database     db = doc.Database;
            Editor       ed = doc.Editor;

            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                try
                {
                    var families = FloorStylePropertyBridge.ListFamilies(tr, db);
                    if (families.Count == 0)
                    {
                        ed.WriteMessage("\n  Nessuna Famiglia Solaio nel registro.");
                    }
                    else
                    {
                        ed.WriteMessage("\n  Famiglie Solaio registrate:");
                        // Item2 is left-aligned in 22 characters and Item4 is multiplied by 100
                        // with one decimal, so a value of 0.3 prints as sp=30.0cm.
                        foreach (var f in families)
                            ed.WriteMessage(
                                $"\n  {f.Item2,-22} sp={f.Item4 * 100:F1}cm" +
                                $"  \"{f.Item3}\"");
                    }
                }
                catch (Exception ex)
                {
                    ed.WriteMessage("\n  FLOORSTYLE_DIAG errore: " + ex.Message);
                }
                // The commit follows the try/catch, so the transaction is committed whether or not
                // the listing threw.
                tr.Commit();
            }
        }

        [CommandMethod("FLOORSTYLE_TEST_CREATE")]
        public void FloorStyleTestCreate()
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Database     db = doc.Database;
            Editor       ed = doc.Editor;

            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                try
                {
                    const string testName = "SOLAIO_CLS_30";
                    // The lookup runs before GetOrCreateFamily so the message can tell a new
                    // family from a reused one.
                    bool alreadyExists = FloorStylePropertyBridge.FindFamily(tr, db, testName).IsNull == false;

                    // The returned object's Handle is reported in both branches.
                    var fam = FloorStylePropertyBridge.GetOrCreateFamily(
                        tr, db, testName, "Solaio in calcestruzzo", 0.300);

                    if (!alreadyExists)
                        ed.WriteMessage(
                            $"\n  Famiglia \"{testName}\" creata — Handle {fam.Handle}.");
                    else
                        ed.WriteMessage(
                            $"\n  Famiglia \"{testName}\" già esistente — " +
                            $"Handle {fam.Handle}, nessuna duplicazione.");

                    // The commit happens only when every step succeeded.
                    tr.Commit();
                }
                catch (Exception ex)
                {
                    ed.WriteMessage("\n  FLOORSTYLE_TEST_CREATE errore: " + ex.Message);
                    // Aborting discards whatever the transaction had changed before the error.
                    tr.Abort();
                }
            }
        }
    }
}
