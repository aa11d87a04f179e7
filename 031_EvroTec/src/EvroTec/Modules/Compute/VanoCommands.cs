using System;
using System.Globalization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;
using EvroTec.Properties;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Modules.Compute
{
    /// <summary>
    /// Rooms (vani) of the wall panel. A room is a closed curve on the "&lt;level&gt;_VNO" layer (VanoManager);
    /// its name and height, when set by VANO_EDIT, are kept in the curve's "BIM_VANO" record.
    /// </summary>
    public static class VanoCommandsV2
    {
        /// <summary>VANO_ADD: the boundary around a picked point becomes a room of the current level.</summary>
        public static ObjectId ExecuteVanoAddV2(Document doc)
        {
            if (doc == null) return ObjectId.Null;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            var pr = ed.GetPoint(new PromptPointOptions("\n" + Resource.vanoAddPrmPickPoint));
            if (pr.Status != PromptStatus.OK) return ObjectId.Null;
            ed.WriteMessage("\n" + Resource.vanoAddMsgSearching);

            DBObjectCollection found = ed.TraceBoundary(pr.Value, false);
            Curve boundary = null;
            foreach (DBObject o in found)
            {
                if (boundary == null && o is Curve c && c.Closed) boundary = c; else o.Dispose();
            }
            if (boundary == null)
            {
                ed.WriteMessage("\n" + Resource.vanoAddErrNoBoundary + "\n" + Resource.vanoAddHintNoBoundary);
                return ObjectId.Null;
            }
            ed.WriteMessage("\n" + Resource.vanoAddMsgFound);

            ObjectId id;
            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                string level = ((LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead)).Name;
                string layer = level + VanoCommands.VanoSuffix;
                BimLayerUtils.EnsureLayer(db, tr, layer, Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 3));
                boundary.Layer = layer;
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                id = ms.AppendEntity(boundary);
                tr.AddNewlyCreatedDBObject(boundary, true);
                tr.Commit();
            }
            VanoManager.Invalidate();
            ed.WriteMessage($"\n{Resource.vanoAddMsgRegistered} {id.Handle}");
            return id;
        }
    }

    public static class VanoCommands
    {
        internal const string VanoSuffix = "_VNO";
        internal const string VanoKey = "BIM_VANO";

        /// <summary>VANO_ADD: the room around a picked point (VanoCommandsV2).</summary>
        [CommandMethod("VANO_ADD")]
        public static void CmdVanoAdd() => VanoCommandsV2.ExecuteVanoAddV2(Application.DocumentManager.MdiActiveDocument);

        /// <summary>VANO_EDIT: name and height of a room.</summary>
        [CommandMethod("VANO_EDIT")]
        public static void CmdVanoEdit()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Editor ed = doc.Editor;
            ObjectId id = SelectVano(ed, Resource.vanoEditPrmSelect);
            if (id.IsNull) return;

            try
            {
                VanoManager.EnsureLoaded(doc.Database);
                BimVano current = null;
                foreach (var v in VanoManager.GetAll(doc.Database)) if (v.Handle == id.Handle.ToString()) current = v;
                if (current == null) { ed.WriteMessage("\n" + Resource.vanoErrNotRegistered + " " + Resource.vanoHintUseVanoAdd); return; }

                var rName = ed.GetString(new PromptStringOptions($"\n{Resource.vanoDlgLblName} <{current.Name}>: ") { AllowSpaces = true });
                if (rName.Status != PromptStatus.OK) return;
                string name = string.IsNullOrWhiteSpace(rName.StringResult) ? current.Name : rName.StringResult.Trim();
                var rH = ed.GetDouble(new PromptDoubleOptions($"\n{Resource.vanoDlgLblHeight} <{current.HeightM.ToString("F2", CultureInfo.InvariantCulture)}>: ")
                    { AllowNone = true, AllowNegative = false, AllowZero = false });
                if (rH.Status != PromptStatus.OK && rH.Status != PromptStatus.None) return;
                double height = rH.Status == PromptStatus.OK ? rH.Value : current.HeightM;

                using (doc.LockDocument())
                using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                {
                    var crv = (Entity)tr.GetObject(id, OpenMode.ForWrite);
                    crv.SetXRecord(tr, VanoKey, new ResultBuffer(
                        new TypedValue((int)DxfCode.Text, name),
                        new TypedValue((int)DxfCode.Real, height)));
                    tr.Commit();
                }
                VanoManager.Invalidate();
                ed.WriteMessage($"\n{Resource.vanoEditMsgUpdated} {name}");
            }
            catch (System.Exception ex)
            {
                ed.WriteMessage($"\n{Resource.vanoErrException} {ex.Message}");
            }
        }

        /// <summary>VANO_REMOVE: the room is unregistered; its polyline stays, back on the level layer.</summary>
        [CommandMethod("VANO_REMOVE")]
        public static void CmdVanoRemove()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Editor ed = doc.Editor;
            ObjectId id = SelectVano(ed, Resource.vanoRemovePrmSelect);
            if (id.IsNull) return;

            var confirm = new PromptKeywordOptions("\n" + Resource.vanoRemoveMsgConfirm) { AllowNone = true };
            confirm.Keywords.Add("Si"); confirm.Keywords.Add("No");
            confirm.Keywords.Default = "Si";
            var rk = ed.GetKeywords(confirm);
            if (rk.Status == PromptStatus.Cancel || rk.StringResult == "No") return;

            using (doc.LockDocument())
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                var crv = (Entity)tr.GetObject(id, OpenMode.ForWrite);
                crv.Layer = crv.Layer.Substring(0, crv.Layer.Length - VanoSuffix.Length);
                if (!crv.ExtensionDictionary.IsNull)
                {
                    var xd = (DBDictionary)tr.GetObject(crv.ExtensionDictionary, OpenMode.ForWrite);
                    if (xd.Contains(VanoKey)) { tr.GetObject(xd.GetAt(VanoKey), OpenMode.ForWrite).Erase(); xd.Remove(VanoKey); }
                }
                tr.Commit();
            }
            VanoManager.Invalidate();
            ed.WriteMessage("\n" + Resource.vanoRemoveMsgRemoved + " " + Resource.vanoRemoveMsgPolylineKept);
        }

        private static ObjectId SelectVano(Editor ed, string prompt)
        {
            var opt = new PromptEntityOptions("\n" + prompt);
            opt.SetRejectMessage("\n" + Resource.vanoErrSelectReject);
            opt.AddAllowedClass(typeof(Curve), false);
            var r = ed.GetEntity(opt);
            if (r.Status != PromptStatus.OK) return ObjectId.Null;
            using var tr = r.ObjectId.Database.TransactionManager.StartOpenCloseTransaction();
            var ent = (Entity)tr.GetObject(r.ObjectId, OpenMode.ForRead);
            if (!ent.Layer.EndsWith(VanoSuffix, StringComparison.OrdinalIgnoreCase))
            {
                ed.WriteMessage("\n" + Resource.vanoErrNotAssociated + " " + Resource.vanoHintUseVanoAdd);
                return ObjectId.Null;
            }
            return r.ObjectId;
        }
    }
}
