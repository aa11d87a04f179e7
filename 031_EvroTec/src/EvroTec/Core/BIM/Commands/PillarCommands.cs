using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;
using EvroTec.Properties;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Pillars from closed sections: PILLAR_ADD tags the selected closed curves of the current level layer
    /// with the pillar data (PillarRepository); PILLAR_3D extrudes every tagged section and pillar block of the
    /// layer from the level's base (plus base offset) to its top (plus top offset) onto the "_P3D" layer.
    /// </summary>
    public static class PillarCommands
    {
        public static int ExecutePillarAdd(Document doc, PillarAddParams p)
        {
            Database db = doc.Database;
            Editor ed = doc.Editor;
            string layer = CurrentLayer(db);
            LevelData level = LevelManager.Get(layer);

            var baseOpt = new PromptDoubleOptions("\n" + Resource.pillarPrmBaseOffset) { AllowNone = true, DefaultValue = p.BaseOffset, UseDefaultValue = true };
            var rBase = ed.GetDouble(baseOpt);
            if (rBase.Status != PromptStatus.OK && rBase.Status != PromptStatus.None) return 0;
            var topOpt = new PromptDoubleOptions("\n" + Resource.pillarPrmTopOffset) { AllowNone = true, DefaultValue = p.TopOffset, UseDefaultValue = true };
            var rTop = ed.GetDouble(topOpt);
            if (rTop.Status != PromptStatus.OK && rTop.Status != PromptStatus.None) return 0;
            double baseOff = rBase.Status == PromptStatus.OK ? rBase.Value : p.BaseOffset;
            double topOff = rTop.Status == PromptStatus.OK ? rTop.Value : p.TopOffset;
            var model = new PillarModel { BaseOffset = baseOff, TopOffset = topOff, MaterialName = p.MaterialName, Source = PillarSource.Section };
            if (model.GetHeight(level) <= 0)
            {
                ed.WriteMessage("\n" + Resource.pillarAddErrInvalidHeight);
                return 0;
            }

            var sel = ed.GetSelection(new PromptSelectionOptions { MessageForAdding = "\n" + Resource.pillarAddPrmSelectSections });
            if (sel.Status != PromptStatus.OK) return 0;

            int tagged = 0;
            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in sel.Value.GetObjectIds())
                {
                    if (tr.GetObject(id, OpenMode.ForRead) is not Curve crv) continue;
                    if (!crv.Closed)
                    {
                        ed.WriteMessage($"\n  {Resource.pillarAddWarnNotClosed} [{id.Handle}]");
                        continue;
                    }
                    if (!crv.Layer.Equals(layer, StringComparison.OrdinalIgnoreCase))
                    {
                        crv.UpgradeOpen();
                        crv.Layer = layer;
                    }
                    PillarRepository.Save(tr, id, model);
                    tagged++;
                }
                tr.Commit();
            }
            ed.WriteMessage($"\n  {Resource.pillarAddMsgTagged} {tagged}" +
                $"\n  {Resource.pillarAddMsgZRange} {model.GetBaseZ(level):F2}→{model.GetTopZ(level):F2}m");
            return tagged;
        }

        public static int ExecutePillar3D(Document doc)
        {
            Database db = doc.Database;
            string layer = CurrentLayer(db);
            LevelData level = LevelManager.Get(layer);
            int created = 0;

            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                string target = BimLayerUtils.EnsureTargetLayer(db, tr, layer, BimLayerUtils.SUFFIX_PILLAR);
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                BimLayerUtils.PurgeSolidsOnLayer(ms, tr, target);

                var sources = new List<ObjectId>();
                foreach (ObjectId id in ms)
                {
                    if (tr.GetObject(id, OpenMode.ForRead) is not Entity e || e.IsErased) continue;
                    if (!e.Layer.Equals(layer, StringComparison.OrdinalIgnoreCase)) continue;
                    if (PillarRepository.HasPillarData(id, tr)) sources.Add(id);
                }

                foreach (ObjectId id in sources)
                {
                    PillarModel model = PillarRepository.Load(tr, id);
                    if (model == null) continue;
                    double baseZ = model.GetBaseZ(level), height = model.GetHeight(level);
                    if (height <= 0) continue;

                    // The footprint: the section itself, or the closed curves of the pillar block placed as referenced.
                    var footprints = new List<Curve>();
                    var ent = (Entity)tr.GetObject(id, OpenMode.ForRead);
                    if (ent is Curve c && c.Closed) footprints.Add((Curve)c.Clone());
                    else if (ent is BlockReference br)
                    {
                        var def = (BlockTableRecord)tr.GetObject(br.BlockTableRecord, OpenMode.ForRead);
                        foreach (ObjectId bid in def)
                            if (tr.GetObject(bid, OpenMode.ForRead) is Curve bc && bc.Closed)
                            {
                                var copy = (Curve)bc.Clone();
                                copy.TransformBy(br.BlockTransform);
                                footprints.Add(copy);
                            }
                    }

                    foreach (Curve fp in footprints)
                    {
                        using (fp)
                        {
                            // Flattened to the pillar's base elevation, then extruded upwards.
                            fp.TransformBy(Matrix3d.Displacement(new Vector3d(0, 0, baseZ - fp.StartPoint.Z)));
                            var solid = new Solid3d();
                            try { solid.CreateExtrudedSolid(fp, new Vector3d(0, 0, height), new SweepOptions()); }
                            catch { solid.Dispose(); continue; }
                            solid.Layer = target;
                            ms.AppendEntity(solid);
                            tr.AddNewlyCreatedDBObject(solid, true);
                            created++;
                        }
                    }
                }
                tr.Commit();
            }
            doc.Editor.WriteMessage($"\n  {Resource.pillar3dMsgResult} {created}");
            if (created > 0)
                TimelineManager.RecordStep(db, layer, new TimelineStep { Command = "PILLAR_3D" });
            return created;
        }

        private static string CurrentLayer(Database db)
        {
            using var tr = db.TransactionManager.StartOpenCloseTransaction();
            return ((LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead)).Name;
        }
    }
}
