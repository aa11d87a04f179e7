using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Exception = System.Exception;

namespace ZenriTra.Class.Commands
{
    /// <summary>
    /// Stato condiviso dei comandi strutturali (_ag_pil, _ag_filofisso, _ag_qf ...) avviati dalla dialog
    /// AnpStrutturaleToolsDlg: i flag dicono quale blocco il comando in coda sta inserendo.
    /// </summary>
    public static class CommandsLisp
    {
        // comando pilastro in corso
        public static bool DoCommandPillar = false;

        // comando filo fisso in corso
        public static bool DoCommandFiloFisso = false;

        // orientamento del filo fisso (SO, NO, NE, SE)
        public static string Orientation = string.Empty;

        /// <summary>
        /// Cancella le quote dei fili fissi: l'utente seleziona gli elementi e vengono eliminate le quote
        /// (Dimension) comprese nella selezione.
        /// </summary>
        public static void DeleteQf()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;

            PromptSelectionOptions opts = new PromptSelectionOptions();
            opts.MessageForAdding = "\n" + Properties.AnpCustomResource.msg_selct_filofisso_blocks;
            PromptSelectionResult selRes = doc.Editor.GetSelection(opts);
            if (selRes.Status != PromptStatus.OK)
                return;

            int nDeleted = 0;
            using (DocumentLock docLock = doc.LockDocument())
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in selRes.Value.GetObjectIds())
                {
                    Dimension dim = tr.GetObject(id, OpenMode.ForWrite) as Dimension;
                    if (dim == null)
                        continue;

                    dim.Erase();
                    nDeleted++;
                }
                tr.Commit();
            }

            AnpPromptMng.WriteMessage("\n" + nDeleted.ToString());
        }
    }
}
