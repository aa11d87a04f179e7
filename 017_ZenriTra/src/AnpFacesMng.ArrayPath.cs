using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    public partial class AnpFacesMng
    {
        /// <summary>
        /// Serie del blocco lungo il percorso scelto: un riferimento ogni distanza chiesta, dall'inizio del
        /// percorso, ruotato secondo la sua direzione in pianta, sul layer del percorso.
        /// </summary>
        public static bool ArrayPathBlock(ObjectId cBlockDefId)
        {
            if (!cBlockDefId.IsValid || Program.AnpDocument.DocumentDestroyed) return false;
            Editor ed = Program.AnpDocument.ActiveEditor;
            PromptEntityOptions peo = new PromptEntityOptions("\n" + Properties.AnpCustomResource.msgSelPolyline);
            peo.SetRejectMessage("\n" + Properties.AnpCustomResource.msgErrObjectSel);
            peo.AddAllowedClass(typeof(Curve), false);
            PromptEntityResult per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return false;
            PromptDistanceOptions pdo = new PromptDistanceOptions("\nDistance:");
            pdo.AllowNegative = false;
            pdo.AllowZero = false;
            PromptDoubleResult pdr = ed.GetDistance(pdo);
            if (pdr.Status != PromptStatus.OK) return false;

            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                Curve cPath = (Curve)ta.GetObject(per.ObjectId, OpenMode.ForRead);
                BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                double dLength = cPath.GetDistanceAtParameter(cPath.EndParam);
                for (double d = 0; d <= dLength + 1e-9; d += pdr.Value)
                {
                    double dParam = cPath.GetParameterAtDistance(System.Math.Min(d, dLength));
                    Vector3d vTan = cPath.GetFirstDerivative(dParam);
                    BlockReference cRef = new BlockReference(cPath.GetPointAtParameter(dParam), cBlockDefId);
                    cRef.Rotation = System.Math.Atan2(vTan.Y, vTan.X);
                    cRef.Layer = cPath.Layer;
                    ms.AppendEntity(cRef);
                    ta.AddNewlyCreatedDBObject(cRef, true);
                }
                ta.Commit();
            }
            return true;
        }
    }
}
