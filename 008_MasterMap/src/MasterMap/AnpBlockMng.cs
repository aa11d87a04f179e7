using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace MasterMap
{
    /// <summary>
    /// Definizioni di blocco del disegno.
    /// </summary>
    public class AnpBlockMng
    {
        /// <summary>
        /// Ritorna la definizione di blocco col nome dato, creandola vuota se non esiste.
        /// </summary>
        public static bool CreateBlock(string csBlockName, out ObjectId cBlockId)
        {
            cBlockId = ObjectId.Null;
            if (Program.AnpDocument.DocumentDestroyed) return false;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Database db = Program.AnpDocument.ActiveDatabase;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                    if (bt.Has(csBlockName))
                    {
                        cBlockId = bt[csBlockName];
                    }
                    else
                    {
                        bt.UpgradeOpen();
                        BlockTableRecord btr = new BlockTableRecord();
                        btr.Name = csBlockName;
                        cBlockId = bt.Add(btr);
                        tr.AddNewlyCreatedDBObject(btr, true);
                    }
                    tr.Commit();
                }
            }
            return true;
        }
    }
}
