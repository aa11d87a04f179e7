using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// LAYER_EXTRUDE: extrudes every closed outline of the current layer by a height given in millimetres
    /// (LayerExtrudeParams: model units per mm, downwards with FlipDown) into solids on "&lt;layer&gt;_3D".
    /// </summary>
    public class LayerExtrudeCommand
    {
        [CommandMethod("LAYER_EXTRUDE")]
        public void LayerExtrude()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Editor ed = doc.Editor;
            var p = LayerExtrudeParams.FromCurrentLayer(doc);

            var hr = ed.GetDouble(new PromptDoubleOptions("\nAltezza di estrusione [mm] <1000>: ")
                { AllowNone = true, AllowNegative = false, AllowZero = false, DefaultValue = 1000, UseDefaultValue = true });
            if (hr.Status != PromptStatus.OK && hr.Status != PromptStatus.None) return;
            double heightMm = hr.Status == PromptStatus.OK ? hr.Value : 1000;
            var kr = new PromptKeywordOptions("\nDirezione [Su/Giu] <Su>: ") { AllowNone = true };
            kr.Keywords.Add("Su"); kr.Keywords.Add("Giu");
            var dir = ed.GetKeywords(kr);
            if (dir.Status == PromptStatus.Cancel) return;
            if (dir.Status == PromptStatus.OK && dir.StringResult == "Giu") p = p with { FlipDown = true };

            int n = Execute(doc, p, heightMm);
            ed.WriteMessage($"\n  LAYER_EXTRUDE: {n} solidi su \"{p.SourceLayer}\"");
        }

        /// <summary>Extrudes the closed outlines of p.SourceLayer; returns the number of solids made.</summary>
        public static int Execute(Document doc, LayerExtrudeParams p, double heightMm)
        {
            Database db = doc.Database;
            double h = heightMm * p.UnitsPerMm * (p.FlipDown ? -1 : 1);
            int n = 0;
            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                string target = BimLayerUtils.EnsureTargetLayer(db, tr, p.SourceLayer, BimLayerUtils.SUFFIX_3D);
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                BimLayerUtils.PurgeSolidsOnLayer(ms, tr, target);
                var outlines = new List<Curve>();
                foreach (ObjectId id in ms)
                    if (tr.GetObject(id, OpenMode.ForRead) is Curve c && c.Closed && c.Layer.Equals(p.SourceLayer, StringComparison.OrdinalIgnoreCase))
                        outlines.Add(c);
                foreach (Curve c in outlines)
                {
                    var solid = new Solid3d();
                    try { solid.CreateExtrudedSolid(c, new Vector3d(0, 0, h), new SweepOptions()); }
                    catch { solid.Dispose(); continue; }
                    solid.Layer = target;
                    ms.AppendEntity(solid);
                    tr.AddNewlyCreatedDBObject(solid, true);
                    n++;
                }
                tr.Commit();
            }
            return n;
        }

        /// <summary>Name of the drawing's current layer.</summary>
        public static string ReadCurrentLayerName(Database db)
        {
            using var tr = db.TransactionManager.StartOpenCloseTransaction();
            return ((LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead)).Name;
        }
    }
}
