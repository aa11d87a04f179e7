/*
 * Stores stair and landing parameters as named XRecords on AutoCAD model-space entities, and tags
 * generated solids and 2D entities with the handle of the source they were built from so they can
 * be found and erased later. Each Save/Load pair writes and reads a fixed-position ResultBuffer,
 * so the order of values is the format. The Get/Find methods walk model space through
 * ModelSpaceBtr and load each matching record, while the Mark methods write a single text value
 * under a source key that the Purge methods later compare against. Every method works inside a
 * transaction the caller supplies and commits.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Model;
using System;
using System.Collections.Generic;

namespace EvroTec.Core.BIM.Data
{
    /// <summary>
    /// Repository for Stair and Landing models integrated with BimLayerUtils
    /// </summary>
    public static class StairRepository
    {
        /// <summary>
        /// XRecord keys passed to BimLayerUtils. STAIR_L and LANDING hold full models, and the five
        /// source keys each hold one handle string written by MarkText.
        /// </summary>
        public const string KEY_STAIR_L = "STAIR_L";
        public const string KEY_LANDING = "LANDING";
        public const string KEY_STEP_SRC = "STAIR_STEP_SRC";
        public const string KEY_LANDING_SRC = "LANDING_SLAB_SRC";
        public const string KEY_SLAB_SRC = "STAIR_SLAB_SRC";
        public const string KEY_2D_SRC = "STAIR_2D_SRC";
        public const string KEY_LANDING_2D = "LANDING_2D_SRC";

        #region Stair Data Persistence

        public static bool HasStairData(ObjectId id, Transaction tr) => BimLayerUtils.HasXRecord(tr, id, KEY_STAIR_L);

        public static void SaveStair(Transaction tr, ObjectId id, StairLModel m)
        {
            // Value order is the contract LoadStair reads by index. Type codes are 70 for a short,
            // 40 for a double, 90 for an int and 1 for a string. Side is stored as 0 for Left and
            // 1 for any other side, and null strings become empty, except the name, which falls
            // back to "S1".
            var rb = new ResultBuffer(
                new TypedValue(70, (short)(m.Side == StairSide.Left ? 0 : 1)),
                new TypedValue(40, m.Width),
                new TypedValue(40, m.BaseZAbsolute),
                new TypedValue(40, m.TopZAbsolute),
                new TypedValue(90, m.StepsCount),
                new TypedValue(40, m.TreadDepth),
                new TypedValue(40, m.Overhang),
                new TypedValue(1, m.SourceLayer ?? ""),
                new TypedValue(1, m.ConnectedLandingHandle ?? ""),
                new TypedValue(1, m.StairName ?? "S1"), // Stair name
                new TypedValue(40, m.TreadThickness), // Tread thickness
                new TypedValue(40, m.SlabThicknessStart), // Slab thickness at start
                new TypedValue(40, m.SlabThicknessEnd)   // Slab thickness at end
            );
            BimLayerUtils.WriteXRecord(tr, id, KEY_STAIR_L, rb);
        }

        public static StairLModel LoadStair(Transaction tr, ObjectId id)
        {
            var rb = BimLayerUtils.ReadXRecord(tr, id, KEY_STAIR_L);
            if (rb == null) return null;

            var vals = rb.AsArray();
            // Only the first nine values are mandatory. Indexes 9 to 12 are read only when
            // present, so shorter records written with fewer fields still load.
            if (vals.Length < 9) return null; // At least 9 items required

            // Any conversion failure, such as a value of an unexpected type, returns null instead
            // of throwing, so callers treat a malformed record the same as a missing one.
            try
            {
                var model = new StairLModel
                {
                    Side = Convert.ToInt16(vals[0].Value) == 0 ? StairSide.Left : StairSide.Right,
                    Width = Convert.ToDouble(vals[1].Value),
                    BaseZAbsolute = Convert.ToDouble(vals[2].Value),
                    TopZAbsolute = Convert.ToDouble(vals[3].Value),
                    StepsCount = Convert.ToInt32(vals[4].Value),
                    TreadDepth = Convert.ToDouble(vals[5].Value),
                    Overhang = Convert.ToDouble(vals[6].Value),
                    SourceLayer = vals[7].Value?.ToString() ?? "",
                    ConnectedLandingHandle = vals[8].Value?.ToString() ?? ""
                };

                // Read new fields (with default values for backward compatibility)
                if (vals.Length > 9)
                    model.StairName = vals[9].Value?.ToString() ?? "S1";

                if (vals.Length > 10)
                    model.TreadThickness = Convert.ToDouble(vals[10].Value);

                if (vals.Length > 11)
                    model.SlabThicknessStart = Convert.ToDouble(vals[11].Value);

                // A missing end thickness copies the start thickness, which keeps the slab
                // uniform. For example, a 12-value record with start 0.2 gets end 0.2; with 11 or
                // fewer values, the start value is whatever StairLModel holds by default.
                if (vals.Length > 12)
                    model.SlabThicknessEnd = Convert.ToDouble(vals[12].Value);
                else
                    model.SlabThicknessEnd = model.SlabThicknessStart; // Default to same thickness

                return model;
            }
            catch { return null; }
        }

        /// <summary>
        /// Tüm stair model-space entity'lerini dondurur: (ObjectId, StairLModel, Layer)
        /// </summary>
        public static List<(ObjectId id, StairLModel model, string layer)> GetAllStairs(
            Database db, Transaction tr)
        {
            var list = new List<(ObjectId, StairLModel, string)>();
            // Enumerating the model-space record yields the ObjectId of each entity in it.
            foreach (var entId in ModelSpaceBtr(db, tr))
            {
                if (!HasStairData(entId, tr)) continue;
                // Objects that are not entities are skipped, and their Layer would not be
                // available anyway.
                var ent = tr.GetObject(entId, OpenMode.ForRead) as Entity;
                if (ent == null) continue;
                var model = LoadStair(tr, entId);
                // Entities whose record fails to load are dropped silently, so the list can be
                // shorter than the number of tagged entities.
                if (model != null)
                    list.Add((entId, model, ent.Layer));
            }
            return list;
        }

        /// <summary>
        /// Belirli katmandaki acik stair polyline/spline'larini dondurur.
        /// </summary>
        public static List<(ObjectId id, StairLModel model, Curve curve)> FindStairsOnLayer(
            Database db, Transaction tr, string layerName)
        {
            var results = new List<(ObjectId, StairLModel, Curve)>();

            foreach (var entId in ModelSpaceBtr(db, tr))
            {
                var dbObj = tr.GetObject(entId, OpenMode.ForRead);
                Curve curve = null;

                // Only open polylines and open splines qualify. A closed outline or any other
                // curve type is skipped even if it carries stair data.
                if (dbObj is Polyline pl && !pl.Closed)
                    curve = pl;
                else if (dbObj is Spline sp && !sp.Closed)
                    curve = sp;

                if (curve == null) continue;
                // Layer names are compared case-insensitively, so "STAIRS" matches "stairs".
                if (!curve.Layer.Equals(layerName, StringComparison.OrdinalIgnoreCase)) continue;
                if (!HasStairData(entId, tr)) continue;

                var model = LoadStair(tr, entId);
                if (model != null)
                    results.Add((entId, model, curve));
            }
            return results;
        }

        #endregion

        #region Landing Data Persistence

        public static bool HasLandingData(ObjectId id, Transaction tr) => BimLayerUtils.HasXRecord(tr, id, KEY_LANDING);

        public static void SaveLanding(Transaction tr, ObjectId id, LandingModel m)
        {
            // Value order is read back by LoadLanding by index. TopZInherited is stored as a
            // short, 1 or 0, and null strings become empty, except the name, which defaults to
            // "P1".
            var rb = new ResultBuffer(
                new TypedValue(40, m.Thickness),
                new TypedValue(40, m.TopZ),
                new TypedValue(70, (short)(m.TopZInherited ? 1 : 0)),
                new TypedValue(1, m.SourceLayer ?? ""),
                new TypedValue(1, m.ConnectedStairHandle ?? ""),
                new TypedValue(1, m.LandingName ?? "P1") // Landing name
            );
            BimLayerUtils.WriteXRecord(tr, id, KEY_LANDING, rb);
        }

        public static LandingModel LoadLanding(Transaction tr, ObjectId id)
        {
            var rb = BimLayerUtils.ReadXRecord(tr, id, KEY_LANDING);
            if (rb == null) return null;

            var vals = rb.AsArray();
            // Five values are required. The name at index 5 is optional, and without it
            // LandingName keeps the model's default.
            if (vals.Length < 5) return null; // At least 5 items required

            try
            {
                var model = new LandingModel
                {
                    Thickness = Convert.ToDouble(vals[0].Value),
                    TopZ = Convert.ToDouble(vals[1].Value),
                    TopZInherited = Convert.ToInt16(vals[2].Value) == 1,
                    SourceLayer = vals[3].Value?.ToString() ?? "",
                    ConnectedStairHandle = vals[4].Value?.ToString() ?? ""
                };

                // Read new field (with default value for backward compatibility)
                if (vals.Length > 5)
                    model.LandingName = vals[5].Value?.ToString() ?? "P1";

                return model;
            }
            catch { return null; }
        }

        public static List<(ObjectId id, LandingModel model, string layer)> GetAllLandings(
            Database db, Transaction tr)
        {
            var list = new List<(ObjectId, LandingModel, string)>();
            foreach (var entId in ModelSpaceBtr(db, tr))
            {
                if (!HasLandingData(entId, tr)) continue;
                var ent = tr.GetObject(entId, OpenMode.ForRead) as Entity;
                if (ent == null) continue;
                var model = LoadLanding(tr, entId);
                if (model != null)
                    list.Add((entId, model, ent.Layer));
            }
            return list;
        }

        public static List<(ObjectId id, LandingModel model, Curve curve)> FindLandingsOnLayer(
            Database db, Transaction tr, string layerName)
        {
            var results = new List<(ObjectId, LandingModel, Curve)>();

            foreach (var entId in ModelSpaceBtr(db, tr))
            {
                var dbObj = tr.GetObject(entId, OpenMode.ForRead);
                // Unlike FindStairsOnLayer, any Curve qualifies here, whether open or closed,
                // because a landing outline may be a closed shape.
                if (dbObj is Curve curve && curve.Layer.Equals(layerName, StringComparison.OrdinalIgnoreCase))
                {
                    if (HasLandingData(entId, tr))
                    {
                        var model = LoadLanding(tr, entId);
                        if (model != null)
                            results.Add((entId, model, curve));
                    }
                }
            }
            return results;
        }

        #endregion

        #region Solid / 2D Source Tagging

        /// <summary>
        /// Each Mark method stores the source handle under its own key, so the matching Purge
        /// method can find only what that kind of generation produced.
        /// </summary>
        public static void MarkStepSolid(Transaction tr, ObjectId id, string srcHandle)
            => MarkText(tr, id, KEY_STEP_SRC, srcHandle);

        public static void MarkLandingSolid(Transaction tr, ObjectId id, string srcHandle)
            => MarkText(tr, id, KEY_LANDING_SRC, srcHandle);

        public static void MarkSlabSolid(Transaction tr, ObjectId id, string srcHandle)
            => MarkText(tr, id, KEY_SLAB_SRC, srcHandle);

        public static void Mark2DEntity(Transaction tr, ObjectId id, string srcHandle)
            => MarkText(tr, id, KEY_2D_SRC, srcHandle);

        public static void MarkLanding2D(Transaction tr, ObjectId id, string srcHandle)
            => MarkText(tr, id, KEY_LANDING_2D, srcHandle);

        #endregion

        #region Purge

        /// <summary>
        /// Purges erase entities on the given layer whose tag under the matching key equals
        /// sourceHandle, and return the number erased. The step, landing and slab variants consider
        /// only Solid3d objects, while the 2D variants pass null and accept any entity type.
        /// </summary>
        public static int PurgeStairSolids(Database db, Transaction tr, string targetLayer, string sourceHandle)
            => PurgeByXRecord(db, tr, targetLayer, KEY_STEP_SRC, sourceHandle, typeof(Solid3d));

        public static int PurgeLandingSolids(Database db, Transaction tr, string targetLayer, string sourceHandle)
            => PurgeByXRecord(db, tr, targetLayer, KEY_LANDING_SRC, sourceHandle, typeof(Solid3d));

        public static int PurgeSlabSolids(Database db, Transaction tr, string targetLayer, string sourceHandle)
            => PurgeByXRecord(db, tr, targetLayer, KEY_SLAB_SRC, sourceHandle, typeof(Solid3d));

        public static int Purge2DEntities(Database db, Transaction tr, string sourceLayer, string sourceHandle)
            => PurgeByXRecord(db, tr, sourceLayer, KEY_2D_SRC, sourceHandle, null);

        public static int PurgeLanding2D(Database db, Transaction tr, string sourceLayer, string sourceHandle)
            => PurgeByXRecord(db, tr, sourceLayer, KEY_LANDING_2D, sourceHandle, null);

        #endregion

        #region Private Helpers

        private static void MarkText(Transaction tr, ObjectId id, string key, string value)
        {
            // The handle is stored as the first and only value, which is the index PurgeByXRecord
            // compares. Null is written as an empty string.
            var rb = new ResultBuffer(new TypedValue(1, value ?? ""));
            BimLayerUtils.WriteXRecord(tr, id, key, rb);
        }

        private static int PurgeByXRecord(Database db, Transaction tr,
            string layer, string xKey, string matchValue, Type entityType)
        {
            var toDel = new List<ObjectId>();
            // A null entityType leaves cls null, which turns off the class filter below.
            var cls = entityType != null ? RXObject.GetClass(entityType) : null;

            foreach (var entId in ModelSpaceBtr(db, tr))
            {
                // The class test uses ObjectId.ObjectClass, so entities of other types are
                // rejected without being opened.
                if (cls != null && !entId.ObjectClass.IsDerivedFrom(cls)) continue;
                var ent = tr.GetObject(entId, OpenMode.ForRead) as Entity;
                if (ent == null) continue;
                if (!ent.Layer.Equals(layer, StringComparison.OrdinalIgnoreCase)) continue;
                // Entities that carry a stair or landing model are never erased, even when tagged,
                // so a purge cannot delete the source geometry the generated objects came from.
                if (BimLayerUtils.HasXRecord(tr, entId, KEY_STAIR_L)) continue;
                if (BimLayerUtils.HasXRecord(tr, entId, KEY_LANDING)) continue;

                var rb = BimLayerUtils.ReadXRecord(tr, entId, xKey);
                if (rb == null) continue;
                var vals = rb.AsArray();
                if (vals.Length == 0) continue;
                // Only the first value is compared, case-insensitively, so handle "2A3F" matches
                // "2a3f".
                if (string.Equals(vals[0].Value?.ToString(), matchValue, StringComparison.OrdinalIgnoreCase))
                    toDel.Add(entId);
            }

            // Ids are collected first and erased after the loop finishes, so model space is not
            // changed while it is being enumerated.
            foreach (var id in toDel)
                ((Entity)tr.GetObject(id, OpenMode.ForWrite)).Erase();

            // The count covers only erased entities. It is 0 when nothing on the layer carries a
            // matching tag.
            return toDel.Count;
        }

        /// <summary>
        /// Resolves the model-space record through the block table. Both objects are opened for
        /// read in the caller's transaction and stay valid only while it is open.
        /// </summary>
        private static BlockTableRecord ModelSpaceBtr(Database db, Transaction tr)
        {
            var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
            return (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
        }

        #endregion
    }
}
