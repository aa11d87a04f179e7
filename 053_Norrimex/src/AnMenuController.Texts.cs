using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Norrimex
{
    public static partial class AnMenuController
    {
        /// <summary>
        /// Gestione testi: altezza e rotazione (gradi) dei testi selezionati.
        /// </summary>
        internal static int ChangeTextsProp(double dHeight, double dAngle)
        {
            Document doc = Program.PromptMng.ActiveDocument;
            Editor ed = doc.Editor;
            TypedValue[] values = new TypedValue[] { new TypedValue((int)DxfCode.Start, "TEXT") };
            PromptSelectionOptions opts = new PromptSelectionOptions();
            opts.MessageForAdding = "\nSelezionare i testi:";
            PromptSelectionResult result = ed.GetSelection(opts, new SelectionFilter(values));
            if (result.Status != PromptStatus.OK)
                return 0;
            int nChanged = 0;
            using (DocumentLock docLock = doc.LockDocument())
            using (Transaction ta = doc.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in result.Value.GetObjectIds())
                {
                    DBText cText = ta.GetObject(id, OpenMode.ForWrite) as DBText;
                    if (cText == null)
                        continue;
                    if (dHeight > 0)
                        cText.Height = dHeight;
                    cText.Rotation = dAngle * System.Math.PI / 180.0;
                    nChanged++;
                }
                ta.Commit();
            }
            Program.PromptMng.Regen();
            return nChanged;
        }

        /// <summary>
        /// Gestione testi: sposta i testi con il comando SPOSTA.
        /// </summary>
        internal static void MoveTexts()
        {
            Program.PromptMng.SetFocusToActiveDocument();
            Program.PromptMng.SendCommand("_MOVE ");
        }
    }
}
