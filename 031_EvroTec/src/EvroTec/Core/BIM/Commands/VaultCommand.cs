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
    /// Barrel vaults over closed room outlines. VAULT_3D_AUTO tags a picked seed outline with its impost
    /// (springing) height ("VAULT_DATA") and builds its vault; VAULT_3D rebuilds the vaults of every tagged
    /// outline of the current layer. A vault spans the shorter side of the outline's extents with a semicircle
    /// (rise = half the span) starting at the impost height and runs along the longer side; the solid goes on
    /// "&lt;layer&gt;_VLT3D" with VAULT_SRC (seed handle) and its plan area (VAULT_AREA).
    /// </summary>
    public class VaultCommand
    {
        private const string DataKey = "VAULT_DATA";

        [CommandMethod("VAULT_3D_AUTO")]
        public void Vault3DAuto()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            ed.WriteMessage("\n" + Resource.vaultAutoMsgTitle);

            var opt = new PromptEntityOptions("\n" + Resource.vaultAutoPrmSelectSeed);
            opt.SetRejectMessage("\n" + Resource.vaultAutoErrSeedNotClosed);
            opt.AddAllowedClass(typeof(Curve), false);
            var r = ed.GetEntity(opt);
            if (r.Status != PromptStatus.OK) return;
            var h = ed.GetDistance(new PromptDistanceOptions("\n" + Resource.vaultAutoPrmHostHeight)
                { AllowNegative = false, AllowZero = true, AllowNone = true, DefaultValue = 3.0, UseDefaultValue = true });
            if (h.Status != PromptStatus.OK && h.Status != PromptStatus.None) return;
            double impost = h.Status == PromptStatus.OK ? h.Value : 3.0;

            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var seed = (Curve)tr.GetObject(r.ObjectId, OpenMode.ForWrite);
                if (!seed.Closed) { ed.WriteMessage("\n" + Resource.vaultAutoErrSeedNotClosed); tr.Abort(); return; }
                seed.SetXRecord(tr, DataKey, new ResultBuffer(new TypedValue((int)DxfCode.Real, impost)));
                ed.WriteMessage($"\n{Resource.vaultAutoMsgLayer} {seed.Layer}\n{Resource.vaultAutoMsgGenerating}");
                ObjectId solid = BuildVault(db, tr, seed, impost);
                if (solid.IsNull) { ed.WriteMessage("\n" + Resource.vaultAutoErrGenerationFailed); tr.Abort(); return; }
                tr.Commit();
                ed.WriteMessage($"\n{Resource.vaultAutoMsgDone} {solid.Handle}");
            }
        }

        [CommandMethod("VAULT_3D")]
        public void Vault3D()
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
                BimLayerUtils.PurgeSolidsOnLayer(ms, tr, BimLayerUtils.GetTargetLayer(layer, BimLayerUtils.SUFFIX_VAULT));
                var seeds = new List<ObjectId>();
                foreach (ObjectId id in ms)
                    if (tr.GetObject(id, OpenMode.ForRead) is Curve c && c.Closed && c.Layer.Equals(layer, StringComparison.OrdinalIgnoreCase)
                        && c.GetXRecordData(tr, DataKey) != null) seeds.Add(id);
                foreach (ObjectId id in seeds)
                {
                    var seed = (Curve)tr.GetObject(id, OpenMode.ForRead);
                    double impost = (double)seed.GetXRecordData(tr, DataKey).AsArray()[0].Value;
                    if (!BuildVault(db, tr, seed, impost).IsNull) n++;
                }
                tr.Commit();
            }
            doc.Editor.WriteMessage($"\n  VAULT_3D: {n}");
        }

        private static ObjectId BuildVault(Database db, Transaction tr, Curve seed, double impost)
        {
            Extents3d? ext = seed.Bounds;
            if (!ext.HasValue) return ObjectId.Null;
            Point3d mn = ext.Value.MinPoint, mx = ext.Value.MaxPoint;
            double dx = mx.X - mn.X, dy = mx.Y - mn.Y;
            if (dx < 1e-6 || dy < 1e-6) return ObjectId.Null;
            bool alongX = dx >= dy;
            double span = alongX ? dy : dx, length = alongX ? dx : dy;

            // Half-disc profile in its own XY plane (x across the span, y up), then stood up at the start of the run.
            var profile = new Polyline();
            profile.AddVertexAt(0, new Point2d(0, 0), -1.0, 0, 0);
            profile.AddVertexAt(1, new Point2d(span, 0), 0, 0, 0);
            profile.Closed = true;
            Vector3d across = alongX ? Vector3d.YAxis : Vector3d.XAxis;
            Vector3d run = alongX ? Vector3d.XAxis : Vector3d.YAxis;
            var origin = new Point3d(mn.X, mn.Y, impost);
            profile.TransformBy(Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis,
                origin, across, Vector3d.ZAxis, across.CrossProduct(Vector3d.ZAxis)));

            var solid = new Solid3d();
            try { solid.CreateExtrudedSolid(profile, run * length, new SweepOptions()); }
            catch { solid.Dispose(); return ObjectId.Null; }
            finally { profile.Dispose(); }

            string target = BimLayerUtils.EnsureTargetLayer(db, tr, seed.Layer, BimLayerUtils.SUFFIX_VAULT);
            solid.Layer = target;
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
            ObjectId id = ms.AppendEntity(solid);
            tr.AddNewlyCreatedDBObject(solid, true);
            SetExtRecord(tr, solid, "VAULT_SRC", new ResultBuffer(new TypedValue((int)DxfCode.Text, seed.Handle.ToString())));
            SetExtRecord(tr, solid, "BIM_TAGGED", new ResultBuffer(
                new TypedValue((int)DxfCode.Text, "VAULT_AREA"), new TypedValue((int)DxfCode.Real, Math.Abs(seed.Area))));
            return id;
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
