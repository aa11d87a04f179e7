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

        // ── Read by COLUMN_EXTEND_ROOF (ColumnCommands) ──
        // Its callers expect a V2 record with a lower offset, a slope type and an eave overhang ("edgeOut"); the
        // record VROOF_TAG writes holds none of them (thickness, generator handles only). Assumed here: no lower
        // offset (0: the generator stands where it is drawn, as VROOF_3D builds it), plain slope ("") and no eave
        // overhang (""): the vault is the generator's section run across the whole perimeter, as VROOF_3D makes it.

        /// <summary>What the columns are cut with: the underside strips of the vault (one a generator segment,
        /// lowered by the thickness, run across the perimeter), the thickness and the underside's highest Z.</summary>
        public class VRoofCutterData
        {
            public List<List<Point3d>> CutterFaces { get; } = new List<List<Point3d>>();
            public double Thickness { get; set; }
            public double PeakIntradosZ { get; set; }
            // The underside's section (generator lowered by the thickness) and its run: for the continuous cutter.
            internal List<Point3d> Section { get; } = new List<Point3d>();
            internal Vector3d RunDir;
            internal double RunFrom, RunTo;
        }

        /// <summary>The perimeters of the layer tagged by VROOF_TAG: (id, curve, lower offset, slope type, edge out).</summary>
        public static List<(ObjectId, Curve, double, string, string)> FindTaggedVRoofsOnLayer(Database db, Transaction tr, string layer)
        {
            var list = new List<(ObjectId, Curve, double, string, string)>();
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
            foreach (ObjectId id in ms)
            {
                if (tr.GetObject(id, OpenMode.ForRead) is not Curve c || !c.Closed || !c.Layer.Equals(layer, StringComparison.OrdinalIgnoreCase)) continue;
                var rec = LoadVRoofXRecord(tr, id);
                if (rec != null) list.Add((id, c, rec.Value.Item1, rec.Value.Item2, rec.Value.Item3));
            }
            return list;
        }

        /// <summary>The VROOF_TAG record of a perimeter as (lower offset, slope type, edge out), null when untagged.</summary>
        public static (double, string, string)? LoadVRoofXRecord(Transaction tr, ObjectId id)
        {
            if (tr.GetObject(id, OpenMode.ForRead) is not DBObject o || o.GetXRecordData(tr, DataKey) == null) return null;
            return (0.0, "", "");
        }

        /// <summary>The underside strips of the vault tagged on <paramref name="perimeter"/>; null when its record
        /// or generator is missing. The generator's points are world points (VROOF_3D builds the solid from them).</summary>
        public static VRoofCutterData? ComputeVRoofCutters(Database db, Transaction tr, Curve perimeter, double lowerOff,
            string slopeType, string edgeOut, double baseElevation)
        {
            // The caller passes a clone (out of the database): the record is read from the tagged perimeter of its
            // layer with the same extents.
            Extents3d? ext = perimeter.Bounds;
            if (!ext.HasValue) return null;
            DBObject? po = null;
            foreach (var vr in FindTaggedVRoofsOnLayer(db, tr, perimeter.Layer))
                if (vr.Item2.Bounds is { } b && b.MinPoint.IsEqualTo(ext.Value.MinPoint) && b.MaxPoint.IsEqualTo(ext.Value.MaxPoint)) { po = vr.Item2; break; }
            if (po == null) return null;
            var rb = po.GetXRecordData(tr, DataKey);
            if (rb == null) return null;
            var v = rb.AsArray();
            double thickness = Convert.ToDouble(v[0].Value);
            if (!db.TryGetObjectId(new Handle(Convert.ToInt64((string)v[1].Value, 16)), out ObjectId gid) || gid.IsErased) return null;
            if (tr.GetObject(gid, OpenMode.ForRead) is not Polyline gen || gen.NumberOfVertices < 2) return null;

            Vector3d chord = gen.EndPoint - gen.StartPoint;
            Vector3d runDir = new Vector3d(-chord.Y, chord.X, 0);
            if (runDir.Length < 1e-9) return null;
            runDir = runDir.GetNormal();
            // The run covers the perimeter's extents, measured along the run from the generator.
            Point3d mn = ext.Value.MinPoint, mx = ext.Value.MaxPoint;
            double t0 = double.MaxValue, t1 = double.MinValue;
            foreach (var c in new[] { mn, new Point3d(mx.X, mn.Y, 0), mx, new Point3d(mn.X, mx.Y, 0) })
            {
                double t = (new Point3d(c.X, c.Y, gen.StartPoint.Z) - gen.StartPoint).DotProduct(runDir);
                t0 = Math.Min(t0, t); t1 = Math.Max(t1, t);
            }

            var data = new VRoofCutterData { Thickness = thickness, PeakIntradosZ = double.MinValue, RunDir = runDir, RunFrom = t0, RunTo = t1 };
            for (int i = 0; i < gen.NumberOfVertices; i++)
            {
                Point3d p = gen.GetPoint3dAt(i);
                var q = new Point3d(p.X, p.Y, p.Z + lowerOff - thickness);
                data.Section.Add(q);
                data.PeakIntradosZ = Math.Max(data.PeakIntradosZ, q.Z);
            }
            for (int i = 0; i + 1 < data.Section.Count; i++)
            {
                Point3d a = data.Section[i], b = data.Section[i + 1];
                data.CutterFaces.Add(new List<Point3d> { a + runDir * t0, b + runDir * t0, b + runDir * t1, a + runDir * t1 });
            }
            return data.CutterFaces.Count == 0 ? null : data;
        }

        /// <summary>One solid above the whole underside: its section closed <paramref name="height"/> above, run
        /// across the perimeter; added to <paramref name="btr"/> (the caller erases it). Null when it can't be made.</summary>
        public static Solid3d? CreateContinuousCutter(VRoofCutterData data, double height, BlockTableRecord btr, Transaction tr)
        {
            if (data.Section.Count < 2) return null;
            var pts = new Point3dCollection();
            foreach (var p in data.Section) pts.Add(p + data.RunDir * data.RunFrom);
            Point3d last = data.Section[data.Section.Count - 1], first = data.Section[0];
            pts.Add(new Point3d(last.X, last.Y, data.PeakIntradosZ + height) + data.RunDir * data.RunFrom);
            pts.Add(new Point3d(first.X, first.Y, data.PeakIntradosZ + height) + data.RunDir * data.RunFrom);
            var solid = new Solid3d();
            using (var profile = new Polyline3d(Poly3dType.SimplePoly, pts, true))
            {
                try { solid.CreateExtrudedSolid(profile, data.RunDir * (data.RunTo - data.RunFrom), new SweepOptions()); }
                catch { solid.Dispose(); return null; }
            }
            btr.AppendEntity(solid);
            tr.AddNewlyCreatedDBObject(solid, true);
            return solid;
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
