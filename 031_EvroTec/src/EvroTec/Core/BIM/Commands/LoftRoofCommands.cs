using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Properties;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Vaulted roofs (V2 roofs). VROOF_TAG tags a closed perimeter with its generator (an open curve, the roof
    /// section; a second generator or, by default, the same one mirrored) and the thickness: record "VROOF_DATA"
    /// (thickness, generator handles). VROOF_3D builds, for every tagged perimeter of the current layer, the solid
    /// of the generator's section closed by its chord and run across the perimeter, on "&lt;layer&gt;_VR3D".
    /// </summary>
    public class LoftRoofCommands
    {
        private const string DataKey = "VROOF_DATA";

        [CommandMethod("VROOF_TAG")]
        public void VRoofTag()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            ObjectId perimeter = Pick(ed, Resource.vroofTagPrmSelectPerimeter);
            if (perimeter.IsNull) return;
            ObjectId gen1 = Pick(ed, Resource.vroofTagPrmSelectGen1);
            if (gen1.IsNull) return;
            var r2 = ed.GetEntity(new PromptEntityOptions($"\n{Resource.vroofTagPrmSelectGen2} <{Resource.vroofTagTxtSymmetric}>: ") { AllowNone = true });
            if (r2.Status != PromptStatus.OK && r2.Status != PromptStatus.None) return;
            ObjectId gen2 = r2.Status == PromptStatus.OK ? r2.ObjectId : ObjectId.Null;
            var th = ed.GetDistance(new PromptDistanceOptions("\n" + Resource.vroofTagPrmThickness)
                { AllowNegative = false, AllowZero = false, AllowNone = true, DefaultValue = 0.25, UseDefaultValue = true });
            if (th.Status != PromptStatus.OK && th.Status != PromptStatus.None) return;
            double thickness = th.Status == PromptStatus.OK ? th.Value : 0.25;

            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                if (tr.GetObject(perimeter, OpenMode.ForWrite) is not Curve per || !per.Closed)
                { ed.WriteMessage("\n" + Resource.vroofTagErrPerimeterNotClosed); tr.Abort(); return; }
                foreach (var g in new[] { gen1, gen2 })
                {
                    if (g.IsNull) continue;
                    if (tr.GetObject(g, OpenMode.ForRead) is not Curve gc) { ed.WriteMessage("\n" + Resource.vroofTagErrNotCurve); tr.Abort(); return; }
                    if (gc.Closed) { ed.WriteMessage("\n" + Resource.vroofTagErrMustBeOpen); tr.Abort(); return; }
                }
                per.SetXRecord(tr, DataKey, new ResultBuffer(
                    new TypedValue((int)DxfCode.Real, thickness),
                    new TypedValue((int)DxfCode.Text, gen1.Handle.ToString()),
                    new TypedValue((int)DxfCode.Text, gen2.IsNull ? "" : gen2.Handle.ToString())));
                tr.Commit();
                ed.WriteMessage($"\n{Resource.vroofTagMsgLayer} {per.Layer}\n{Resource.vroofTagMsgTagged} {per.Handle}");
            }
        }

        [CommandMethod("VROOF_3D")]
        public void VRoof3D()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Database db = doc.Database;
            int n = 0;
            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                string layer = ((LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead)).Name;
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                string target = BimLayerUtils.EnsureTargetLayer(db, tr, layer, BimLayerUtils.SUFFIX_VROOF);
                BimLayerUtils.PurgeSolidsOnLayer(ms, tr, target);
                var perimeters = new List<ObjectId>();
                foreach (ObjectId id in ms)
                    if (tr.GetObject(id, OpenMode.ForRead) is Curve c && c.Closed && c.Layer.Equals(layer, StringComparison.OrdinalIgnoreCase)
                        && c.GetXRecordData(tr, DataKey) != null) perimeters.Add(id);

                foreach (ObjectId id in perimeters)
                {
                    var per = (Curve)tr.GetObject(id, OpenMode.ForRead);
                    var v = per.GetXRecordData(tr, DataKey).AsArray();
                    if (!db.TryGetObjectId(new Handle(Convert.ToInt64((string)v[1].Value, 16)), out ObjectId gid) || gid.IsErased) continue;
                    if (tr.GetObject(gid, OpenMode.ForRead) is not Polyline gen) continue;
                    Extents3d? ext = per.Bounds;
                    if (!ext.HasValue) continue;

                    // The section closed by its chord, run horizontally across the perimeter, perpendicular to the chord.
                    var profile = (Polyline)gen.Clone();
                    profile.Closed = true;
                    Vector3d chord = gen.EndPoint - gen.StartPoint;
                    Vector3d runDir = new Vector3d(-chord.Y, chord.X, 0);
                    if (runDir.Length < 1e-9) { profile.Dispose(); continue; }
                    runDir = runDir.GetNormal();
                    Point3d mn = ext.Value.MinPoint, mx = ext.Value.MaxPoint;
                    double length = Math.Abs((mx - mn).DotProduct(runDir));
                    var solid = new Solid3d();
                    try { solid.CreateExtrudedSolid(profile, runDir * length, new SweepOptions()); }
                    catch { solid.Dispose(); continue; }
                    finally { profile.Dispose(); }
                    solid.Layer = target;
                    ms.AppendEntity(solid);
                    tr.AddNewlyCreatedDBObject(solid, true);
                    SetExtRecord(tr, solid, "ROOF_SRC", new ResultBuffer(new TypedValue((int)DxfCode.Text, per.Handle.ToString())));
                    SetExtRecord(tr, solid, "BIM_TAGGED", new ResultBuffer(
                        new TypedValue((int)DxfCode.Text, "ROOF_AREA"), new TypedValue((int)DxfCode.Real, Math.Abs(per.Area))));
                    n++;
                }
                tr.Commit();
            }
            doc.Editor.WriteMessage($"\n  VROOF_3D: {n}");
        }

        private static ObjectId Pick(Editor ed, string prompt)
        {
            var opt = new PromptEntityOptions("\n" + prompt);
            opt.SetRejectMessage("\n" + Resource.vroofTagErrNotCurve);
            opt.AddAllowedClass(typeof(Curve), false);
            var r = ed.GetEntity(opt);
            return r.Status == PromptStatus.OK ? r.ObjectId : ObjectId.Null;
        }

        /// <summary>An Xrecord straight in the solid's extension dictionary (where WALL_SRC and the quantity tags are read).</summary>
        private static void SetExtRecord(Transaction tr, Entity ent, string key, ResultBuffer data)
        {
            ent.CreateExtensionDictionary();
            var xd = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForWrite);
            if (xd.Contains(key)) { ((Xrecord)tr.GetObject(xd.GetAt(key), OpenMode.ForWrite)).Data = data; return; }
            var xr = new Xrecord { Data = data };
            xd.SetAt(key, xr);
            tr.AddNewlyCreatedDBObject(xr, true);
        }
    }
}
