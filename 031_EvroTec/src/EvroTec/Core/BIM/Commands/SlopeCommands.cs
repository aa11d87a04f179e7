using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Properties;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Roof pitches (falde). FALDA_TAG tags closed perimeters with the plane of the pitch, given by three control
    /// points with their heights, and the slab thickness: the record "FALDA_DATA" in the entity's
    /// "MelteRex_BIM_Data" dictionary holds slope in degrees (the first real, as the safety extractor reads it),
    /// thickness, a point of the plane and its normal.
    /// </summary>
    public class SlopeCommands
    {
        internal const string BimDataKey = "MelteRex_BIM_Data";
        internal const string FaldaDataKey = "FALDA_DATA";

        [CommandMethod("FALDA_TAG")]
        public void FaldaTag()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            var sel = ed.GetSelection(new PromptSelectionOptions { MessageForAdding = "\n" + Resource.faldaTagPrmSelectPerimeters });
            if (sel.Status != PromptStatus.OK) return;
            var th = ed.GetDistance(new PromptDistanceOptions("\n" + Resource.faldaTagPrmThickness)
                { AllowNegative = false, AllowZero = false, AllowNone = true, DefaultValue = 0.25, UseDefaultValue = true });
            if (th.Status != PromptStatus.OK && th.Status != PromptStatus.None) return;
            double thickness = th.Status == PromptStatus.OK ? th.Value : 0.25;

            ed.WriteMessage("\n" + Resource.faldaTagMsgPickPoints + "\n" + Resource.faldaTagHintPickPoints);
            var pts = new Point3d[3];
            for (int i = 0; i < 3; i++)
            {
                var pr = ed.GetPoint(new PromptPointOptions($"\n{Resource.faldaPrmControlPoint} {i + 1}: "));
                if (pr.Status != PromptStatus.OK) return;
                var zr = ed.GetDouble(new PromptDoubleOptions($"\n{Resource.faldaPrmControlPointZ} {i + 1}: ") { AllowNone = false });
                if (zr.Status != PromptStatus.OK) return;
                pts[i] = new Point3d(pr.Value.X, pr.Value.Y, zr.Value);
            }

            Vector3d normal = (pts[1] - pts[0]).CrossProduct(pts[2] - pts[0]);
            if (normal.Length < 1e-9) { ed.WriteMessage("\n" + Resource.faldaTagErrCollinear); return; }
            normal = normal.GetNormal();
            if (normal.Z < 0) normal = normal.Negate();
            double slopeDeg = Math.Acos(Math.Min(1.0, Math.Abs(normal.Z))) * 180.0 / Math.PI;
            ed.WriteMessage($"\n{Resource.faldaTagMsgPlane} {slopeDeg:F1}°");

            int tagged = 0, skipped = 0;
            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in sel.Value.GetObjectIds())
                {
                    if (tr.GetObject(id, OpenMode.ForWrite) is not Curve crv || !crv.Closed) { skipped++; continue; }
                    WriteFaldaData(tr, crv, slopeDeg, thickness, pts[0], normal);
                    tagged++;
                }
                tr.Commit();
            }
            if (skipped > 0) ed.WriteMessage($"\n{Resource.faldaTagMsgSkipped} {skipped}");
            ed.WriteMessage($"\n{Resource.faldaTagMsgTagged} {tagged}");
        }

        /// <summary>The falda solids' layer suffix ("&lt;layer&gt;_F3D"; BimLayerUtils names none for pitches).</summary>
        internal const string SuffixFalda3D = "_F3D";

        /// <summary>FALDA_3D step of BIM_3D: every FALDA_TAG perimeter of <paramref name="layer"/>, projected
        /// vertically onto its pitch plane and extruded its thickness down the plane's normal, on "&lt;layer&gt;_F3D"
        /// (the layer's earlier falda solids are replaced).</summary>
        public static void ExecuteFalda3D(Document doc, string layer)
        {
            Database db = doc.Database;
            int n = 0;
            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                string target = BimLayerUtils.EnsureTargetLayer(db, tr, layer, SuffixFalda3D);
                BimLayerUtils.PurgeSolidsOnLayer(ms, tr, target);
                var tagged = new List<(Curve, (double SlopeDeg, double Thickness, Plane Plane))>();
                foreach (ObjectId id in ms)
                    if (tr.GetObject(id, OpenMode.ForRead) is Curve c && c.Closed && c.Layer.Equals(layer, StringComparison.OrdinalIgnoreCase)
                        && ReadFaldaData(tr, c) is { } fd) tagged.Add((c, fd));
                foreach (var (crv, fd) in tagged)
                {
                    var solid = new Solid3d();
                    using (Curve onPlane = crv.GetProjectedCurve(fd.Plane, Vector3d.ZAxis))
                    {
                        try { solid.CreateExtrudedSolid(onPlane, fd.Plane.Normal.GetNormal() * -fd.Thickness, new SweepOptions()); }
                        catch { solid.Dispose(); continue; }
                    }
                    solid.Layer = target;
                    ms.AppendEntity(solid);
                    tr.AddNewlyCreatedDBObject(solid, true);
                    n++;
                }
                tr.Commit();
            }
            doc.Editor.WriteMessage($"\n  FALDA_3D: {n}");
        }

        /// <summary>The name of the current layer.</summary>
        public static string GetCurrentLayer(Database db)
        {
            using var tr = db.TransactionManager.StartTransaction();
            string layer = ((LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead)).Name;
            tr.Commit();
            return layer;
        }

        internal static void WriteFaldaData(Transaction tr, Entity ent, double slopeDeg, double thickness, Point3d planePoint, Vector3d normal)
        {
            ent.CreateExtensionDictionary();
            var ext = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForWrite);
            DBDictionary bim;
            if (ext.Contains(BimDataKey)) bim = (DBDictionary)tr.GetObject(ext.GetAt(BimDataKey), OpenMode.ForWrite);
            else { bim = new DBDictionary(); ext.SetAt(BimDataKey, bim); tr.AddNewlyCreatedDBObject(bim, true); }
            var data = new ResultBuffer(
                new TypedValue((int)DxfCode.Real, slopeDeg),
                new TypedValue((int)DxfCode.Real, thickness),
                new TypedValue((int)DxfCode.XCoordinate, planePoint),
                new TypedValue((int)DxfCode.XCoordinate + 1, new Point3d(normal.X, normal.Y, normal.Z)));
            if (bim.Contains(FaldaDataKey)) ((Xrecord)tr.GetObject(bim.GetAt(FaldaDataKey), OpenMode.ForWrite)).Data = data;
            else { var xr = new Xrecord { Data = data }; bim.SetAt(FaldaDataKey, xr); tr.AddNewlyCreatedDBObject(xr, true); }
        }

        /// <summary>The falda record of an entity: slope, thickness and plane; null when untagged.</summary>
        internal static (double SlopeDeg, double Thickness, Plane Plane)? ReadFaldaData(Transaction tr, Entity ent)
        {
            if (ent.ExtensionDictionary.IsNull) return null;
            var ext = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
            if (!ext.Contains(BimDataKey)) return null;
            var bim = (DBDictionary)tr.GetObject(ext.GetAt(BimDataKey), OpenMode.ForRead);
            if (!bim.Contains(FaldaDataKey)) return null;
            var v = ((Xrecord)tr.GetObject(bim.GetAt(FaldaDataKey), OpenMode.ForRead)).Data?.AsArray();
            if (v == null || v.Length < 4) return null;
            var n = (Point3d)v[3].Value;
            return ((double)v[0].Value, (double)v[1].Value, new Plane((Point3d)v[2].Value, new Vector3d(n.X, n.Y, n.Z)));
        }
    }
}
