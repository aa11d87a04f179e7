using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using ZenriTra.Dialogs.InfraPro;

namespace ZenriTra.Class.Commands
{
    public class CommandsInfraPRO
    {
        /// <summary>
        /// Modifica di un punto termico classificato: si sceglie la sua etichetta (direttrice o
        /// testo), si correggono testo e classe nel dialogo dell'etichetta e si aggiornano il
        /// testo e i dati estesi INFRAPRO/CLASSIFY.
        /// </summary>
        public static void AnpInfraProEditHotSpot()
        {
            try
            {
                if (AnpPromptMng.SelectEntity(out Entity cEnt, "LEADER,TEXT", "\nSelezionare l'etichetta del punto termico: ", "") != 0 || cEnt == null)
                    return;

                Document cDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                ObjectId cTextId = cEnt is Leader cLeader ? cLeader.Annotation : cEnt.ObjectId;
                string csText;
                using (Transaction cTr = cDoc.Database.TransactionManager.StartTransaction())
                {
                    DBObject cObj = cTr.GetObject(cTextId, OpenMode.ForRead);
                    csText = cObj is MText cM ? cM.Contents : (cObj as DBText)?.TextString ?? string.Empty;
                    cTr.Commit();
                }

                CAnpInfraProAskLeaderDlg cDlg = new CAnpInfraProAskLeaderDlg(csText);
                if (cDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;

                using (cDoc.LockDocument())
                using (Transaction cTr = cDoc.Database.TransactionManager.StartTransaction())
                {
                    DBObject cObj = cTr.GetObject(cTextId, OpenMode.ForWrite);
                    if (cObj is MText cM)
                        cM.Contents = cDlg.LeaderText;
                    else if (cObj is DBText cT)
                        cT.TextString = cDlg.LeaderText;
                    cTr.Commit();
                }
                Program.AnpDocument.Database.SetXData(cEnt.ObjectId, "INFRAPRO", "CLASSIFY", cDlg.LeaderClass);
                AnpPromptMng.Regen();
            }
            catch (Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
            }
        }
    }
}
