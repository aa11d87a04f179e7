using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.Graphics;
using EvroTec.Core.Styles;
using EvroTec.Properties;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Core.Commands
{
    /// <summary>
    /// WALL_ENVELOPE: the outer envelope of the selected BIM walls of the current level (the same footprint
    /// pipeline as WALL_ENVELOPE_DIAG, WallEnvelopeEngine), offset outwards, drawn as a closed polyline on
    /// the current layer.
    /// </summary>
    public class WallEnvelopeCommand
    {
        [CommandMethod("WALL_ENVELOPE")]
        public void WallEnvelope()
        {
            var doc = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            var ed = doc.Editor;
            var db = doc.Database;

            var sel = ed.GetSelection(new PromptSelectionOptions { MessageForAdding = "\n" + Resource.wallEnvelopePrmSelectWalls });
            if (sel.Status != PromptStatus.OK) return;
            var off = ed.GetDistance(new PromptDistanceOptions("\n" + Resource.wallEnvelopePrmOffset)
                { AllowNegative = false, AllowZero = true, AllowNone = true, DefaultValue = 0.0, UseDefaultValue = true });
            if (off.Status != PromptStatus.OK && off.Status != PromptStatus.None) return;
            double offset = off.Status == PromptStatus.OK ? off.Value : 0.0;

            var footprints = new List<Polyline>();
            var holes = new List<Polyline>();
            try
            {
                string layer;
                int skipped = 0;
                using (var tr = db.TransactionManager.StartOpenCloseTransaction())
                {
                    layer = ((LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead)).Name;
                    foreach (ObjectId id in sel.Value.GetObjectIds())
                    {
                        if (tr.GetObject(id, OpenMode.ForRead) is not Curve crv || !WallRepository.HasBimData(id, tr)
                            || !crv.Layer.Equals(layer, StringComparison.OrdinalIgnoreCase)) { skipped++; continue; }
                        var model = WallRepository.Load(tr, id);
                        var style = model == null ? null : StyleManager.Get(model.Style.StyleName);
                        if (style == null || style.Layers.Count == 0) { skipped++; continue; }
                        using var fr = WallBorderComputer.ComputeWallFootprints(crv, model, style);
                        footprints.AddRange(fr.Outlines);
                        holes.AddRange(fr.Holes);
                        fr.Outlines.Clear();
                        fr.Holes.Clear();
                    }
                }
                if (skipped > 0) ed.WriteMessage($"\n  {Resource.wallEnvelopeMsgSkipped} {skipped}");
                if (footprints.Count == 0) { ed.WriteMessage("\n" + Resource.wallEnvelopeMsgNoWalls); return; }

                var stats = new EnvelopeStats();
                using var res = WallEnvelopeEngine.Build(footprints, offset, stats, holes);
                Polyline? outline = res.Envelope ?? res.Ring;
                if (outline == null)
                {
                    ed.WriteMessage($"\n{Resource.wallEnvelopeErrFailed} {res.Error}");
                    return;
                }
                if (res.Fallback != EnvelopeFallback.None)
                    ed.WriteMessage($"\n{Resource.wallEnvelopeWarnFallback} {res.Fallback} {res.FallbackDetail}");

                using (doc.LockDocument())
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                    var pl = (Polyline)outline.Clone();
                    pl.Layer = layer;
                    ms.AppendEntity(pl);
                    tr.AddNewlyCreatedDBObject(pl, true);
                    ed.WriteMessage($"\n{Resource.wallEnvelopeMsgCreated} {pl.Handle}  area={pl.Area:F3}");
                    tr.Commit();
                }
            }
            finally
            {
                foreach (var p in footprints) p.Dispose();
                foreach (var h in holes) h?.Dispose();
            }
        }
    }
}
