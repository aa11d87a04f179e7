using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace TalroVio.Class.AcadUtility
{
    /// <summary>Vincoli dimensionali del disegno: lists the variables of the drawing's associative network.</summary>
    public class Constraint
    {
        /// <summary>Writes each dimensional constraint variable as "name = expression"; returns how many.</summary>
        public int DumpDimConstraints()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            int n = 0;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                ObjectId idNet = AssocNetwork.GetInstanceFromDatabase(db, false, "");
                if (!idNet.IsNull)
                {
                    var net = (AssocNetwork)tr.GetObject(idNet, OpenMode.ForRead);
                    foreach (ObjectId id in net.GetActions)
                    {
                        var var = tr.GetObject(id, OpenMode.ForRead) as AssocVariable;
                        if (var == null) continue;
                        ed.WriteMessage("\n" + var.Name + " = " + var.Expression);
                        n++;
                    }
                }
                tr.Commit();
            }
            ed.WriteMessage("\nDimensional constraints: " + n + "\n");
            return n;
        }
    }
}
