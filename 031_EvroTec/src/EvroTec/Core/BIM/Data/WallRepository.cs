/*
 * Persists a WallModel as Xrecords in a named sub-dictionary of a wall entity's extension
 * dictionary, and rebuilds the model from them. Save opens the entity for write in the caller's
 * transaction, creates the extension dictionary and sub-dictionary when they are missing, writes
 * one Xrecord per part of the model and removes records whose part is empty. Peek reads the same
 * records by key without a transaction. Load is Peek on an entity fetched through a transaction,
 * with error logging on. Optional values are stored as a sentinel real, and point lists and
 * per-layer data are packed as flat runs of typed values.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroTec.Core.BIM.Data
{
    /// <summary>
    /// Keeps a wall's data in the entity's extension dictionary under the "MelteRex_BIM_Data"
    /// sub-dictionary, with one Xrecord per key below. Peek and Save must agree on each record's
    /// value order and count.
    /// </summary>
    public static class WallRepository
    {
        /// <summary>
        /// Record keys that Save writes and Peek reads today. Peek looks each one up by name, so
        /// the order of records inside the sub-dictionary does not matter.
        /// </summary>
        private const string KEY_PARAMS = "Parameters";
        private const string KEY_STATE = "State";
        private const string KEY_ARBITRARY = "ArbitraryGeo";
        private const string KEY_BIMTYPE = "BimType";
        private const string KEY_STYLE = "Style";

        /// <summary>
        /// Save only ever deletes these two keys (and Style and Topology_Layers). Peek never reads
        /// them, so any data stored under them is dropped the next time the wall is saved.
        /// </summary>
        private const string KEY_TOPO_LEGACY = "Topology";
        private const string KEY_GAPS_LEGACY = "Gaps";

        private const string KEY_TOPO_BASE = "Topology_Base";
        private const string KEY_TOPO_LAYERS = "Topology_Layers";
        private const string KEY_TOPO_SLICE = "Topology_Slice";
        private const string KEY_TOPO_GAPS = "Topology_Gaps";
        private const string KEY_TOPO_FILL = "Topology_FillPoly";
        /// <summary>
        /// Sentinel for "no value" in real-typed slots. Readers treat anything within 1.0 of it as
        /// null. For example, -999998.5 reads as null, while -999997.0 comes back as a real number.
        /// </summary>
        private const double NULL_DOUBLE = -999999.0;

        public static Action<string> DebugLog;

        /// <summary>
        /// Writes to the active document's command line only when a document exists. Any exception
        /// is swallowed, so logging can never abort a load.
        /// </summary>
        private static void PrintState(string msg)
        {
            try
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                if (doc != null) doc.Editor.WriteMessage("\n[WallRepository] " + msg);
            }
            catch { }
        }

        /// <summary>
        /// Only checks that the BIM sub-dictionary exists. It can return true for a wall whose
        /// sub-dictionary lacks the Parameters record, which Peek would then reject with null.
        /// </summary>
        public static bool HasBimData(ObjectId id, Transaction tr)
        {
            if (id.IsNull) return false;
            var ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
            if (ent == null || ent.ExtensionDictionary == ObjectId.Null) return false;

            DBDictionary extDict = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
            return extDict.Contains("MelteRex_BIM_Data");
        }

        private static double WriteNullable(double? val) => val ?? NULL_DOUBLE;
        /// <summary>
        /// Returns null for any non-real type code, for NaN, and for values near the sentinel.
        /// </summary>
        private static double? ReadNullableFromTv(TypedValue tv)
        {
            if (tv.TypeCode != (int)DxfCode.Real) return null;
            double val = (double)tv.Value;
            if (Math.Abs(val - NULL_DOUBLE) < 1.0 || double.IsNaN(val)) return null;
            return val;
        }

        /// <summary>
        /// Always writes exactly three reals, so a null point still takes three slots and the fixed
        /// stride of the slice record is kept.
        /// </summary>
        private static void WriteNullablePoint(ResultBuffer rb, Point3d? pt)
        {
            rb.Add(new TypedValue((int)DxfCode.Real, pt.HasValue ? pt.Value.X : NULL_DOUBLE));
            rb.Add(new TypedValue((int)DxfCode.Real, pt.HasValue ? pt.Value.Y : NULL_DOUBLE));
            rb.Add(new TypedValue((int)DxfCode.Real, pt.HasValue ? pt.Value.Z : NULL_DOUBLE));
        }

        /// <summary>
        /// Only X is tested against the sentinel. A point whose X is a real coordinate is returned
        /// even if Y or Z hold the sentinel.
        /// </summary>
        private static Point3d? ReadNullablePoint(TypedValue[] tvs, int startIndex)
        {
            double x = (double)tvs[startIndex].Value;
            double y = (double)tvs[startIndex + 1].Value;
            double z = (double)tvs[startIndex + 2].Value;
            if (Math.Abs(x - NULL_DOUBLE) < 1.0) return null;
            return new Point3d(x, y, z);
        }

        /// <summary>
        /// Layout is an Int16 count followed by count triples of X, Y, Z reals. A null list writes
        /// a count of 0.
        /// </summary>
        private static void WriteFillPoly(ResultBuffer rb, List<Point3d> poly)
        {
            int count = poly != null ? poly.Count : 0;
            rb.Add(new TypedValue((int)DxfCode.Int16, (short)count));
            for (int i = 0; i < count; i++)
            {
                rb.Add(new TypedValue((int)DxfCode.Real, poly[i].X));
                rb.Add(new TypedValue((int)DxfCode.Real, poly[i].Y));
                rb.Add(new TypedValue((int)DxfCode.Real, poly[i].Z));
            }
        }

        /// <summary>
        /// Advances pos past what it consumes so two polygons can be read back to back from one
        /// buffer. Example: [0, 2, x,y,z, x,y,z] gives null for the first call (pos 0 to 1) and
        /// then a two-point list (pos 1 to 8).
        /// </summary>
        private static List<Point3d> ReadFillPoly(TypedValue[] tvs, ref int pos)
        {
            if (pos >= tvs.Length) return null;
            int count = (short)tvs[pos++].Value;
            // A count of zero or less returns null, so an empty list saved by WriteFillPoly comes
            // back as null, not as an empty list. A count larger than the remaining values also
            // returns null, without reading any points.
            if (count <= 0 || pos + (count * 3) > tvs.Length) return null;

            var poly = new List<Point3d>(count);
            for (int i = 0; i < count; i++)
            {
                double x = (double)tvs[pos].Value;
                double y = (double)tvs[pos + 1].Value;
                double z = (double)tvs[pos + 2].Value;
                poly.Add(new Point3d(x, y, z));
                pos += 3;
            }
            return poly;
        }

        private static void WriteNullableVector(ResultBuffer rb, Vector3d? vec)
        {
            rb.Add(new TypedValue((int)DxfCode.Real, vec.HasValue ? vec.Value.X : NULL_DOUBLE));
            rb.Add(new TypedValue((int)DxfCode.Real, vec.HasValue ? vec.Value.Y : NULL_DOUBLE));
            rb.Add(new TypedValue((int)DxfCode.Real, vec.HasValue ? vec.Value.Z : NULL_DOUBLE));
        }

        /// <summary>
        /// Same layout and null rule as ReadNullablePoint: only X decides whether the vector is
        /// null.
        /// </summary>
        private static Vector3d? ReadNullableVector(TypedValue[] tvs, int startIndex)
        {
            double x = (double)tvs[startIndex].Value;
            double y = (double)tvs[startIndex + 1].Value;
            double z = (double)tvs[startIndex + 2].Value;
            if (Math.Abs(x - NULL_DOUBLE) < 1.0) return null;
            return new Vector3d(x, y, z);
        }

        /// <summary>
        /// Reads through ObjectId.Open with using-disposal, so it needs no transaction. Any
        /// exception, such as a bad cast from an unexpected type code, makes the whole load return
        /// null.
        /// </summary>
        public static WallModel Peek(Entity ent, bool isVerbose = false)
        {
            if (ent.ExtensionDictionary == ObjectId.Null) return null;

            try
            {
                ObjectId extDictId = ent.ExtensionDictionary;
                using DBDictionary extDict = (DBDictionary)extDictId.Open(OpenMode.ForRead);

                if (!extDict.Contains("MelteRex_BIM_Data")) return null;

                ObjectId mainDictId = extDict.GetAt("MelteRex_BIM_Data");
                using DBDictionary mainDict = (DBDictionary)mainDictId.Open(OpenMode.ForRead);
                // Parts whose records are absent keep the defaults that WallModel gives them.
                var model = new WallModel();

                // The Parameters record is the only required one. Without it Peek returns null
                // even if other records exist.
                if (mainDict.Contains(KEY_PARAMS))
                {
                    ObjectId pId = mainDict.GetAt(KEY_PARAMS);
                    using Xrecord xr = (Xrecord)pId.Open(OpenMode.ForRead);
                    using ResultBuffer rb = xr.Data;
                    if (rb != null)
                    {
                        TypedValue[] tvs = rb.AsArray();
                        if (tvs.Length >= 4)
                        {
                            model.Params.BaseHeight = (double)tvs[0].Value;
                            model.Params.WallHeight = (double)tvs[1].Value;
                            model.Params.JustificationOffset = (double)tvs[2].Value;
                            model.Params.LevelName = (string)tvs[3].Value;
                            // The fifth value is optional, so a four-value record still loads,
                            // leaving FlipNormal at its default.
                            if (tvs.Length >= 5) model.Params.FlipNormal = (short)tvs[4].Value == 1;
                        }
                    }
                }
                else return null;

                // Slice, fill and gap records are read only when the base topology record is
                // present, even if they exist on their own.
                if (mainDict.Contains(KEY_TOPO_BASE))
                {
                    ObjectId bId = mainDict.GetAt(KEY_TOPO_BASE);
                    using (Xrecord xr = (Xrecord)bId.Open(OpenMode.ForRead))
                    {
                        using ResultBuffer rb = xr.Data;
                        if (rb != null)
                        {
                            TypedValue[] tvs = rb.AsArray();
                            if (tvs.Length >= 4)
                            {
                                model.Topology.AllowJoinStart = (short)tvs[0].Value == 1;
                                model.Topology.AllowJoinEnd = (short)tvs[1].Value == 1;
                                model.Topology.VisualStartParam = ReadNullableFromTv(tvs[2]);
                                model.Topology.VisualEndParam = ReadNullableFromTv(tvs[3]);
                            }
                        }
                    }

                    if (mainDict.Contains(KEY_TOPO_SLICE))
                    {
                        ObjectId sid = mainDict.GetAt(KEY_TOPO_SLICE);
                        using (Xrecord xr = (Xrecord)sid.Open(OpenMode.ForRead))
                        {
                            using ResultBuffer rb = xr.Data;
                            if (rb != null)
                            {
                                TypedValue[] tvs = rb.AsArray();
                                // Each layer takes 15 values: Int16 layer index, pivot (3 reals),
                                // direction (3 reals), join-state text, then the same for the end.
                                // The loop bound drops a trailing incomplete group. With 31 values
                                // it reads groups at 0 and 15 and stops at 30.
                                for (int i = 0; i <= tvs.Length - 15; i += 15)
                                {
                                    int layerIdx = (short)tvs[i].Value;
                                    var topo = new WallLayerTopology
                                    {
                                        StartSlicePivot = ReadNullablePoint(tvs, i + 1),
                                        StartSliceDir = ReadNullableVector(tvs, i + 4),
                                        StartJoinState = (string)tvs[i + 7].Value,
                                        EndSlicePivot = ReadNullablePoint(tvs, i + 8),
                                        EndSliceDir = ReadNullableVector(tvs, i + 11),
                                        EndJoinState = (string)tvs[i + 14].Value
                                    };
                                    // A repeated layer index overwrites the earlier entry.
                                    model.Topology.Layers[layerIdx] = topo;
                                }
                            }
                        }
                    }

                    if (mainDict.Contains(KEY_TOPO_FILL))
                    {
                        ObjectId fid = mainDict.GetAt(KEY_TOPO_FILL);
                        using (Xrecord xr = (Xrecord)fid.Open(OpenMode.ForRead))
                        {
                            using ResultBuffer rb = xr.Data;
                            if (rb != null)
                            {
                                TypedValue[] tvs = rb.AsArray();
                                // Both polygons share this cursor. The end polygon is read from
                                // wherever the start polygon left off.
                                int pos = 0;
                                model.Topology.StartFillPoly = ReadFillPoly(tvs, ref pos);
                                model.Topology.EndFillPoly = ReadFillPoly(tvs, ref pos);
                            }
                        }
                    }

                    // Must run after the slice record: gaps are attached to layer entries that
                    // slice reading may already have created.
                    if (mainDict.Contains(KEY_TOPO_GAPS))
                    {
                        ObjectId gid = mainDict.GetAt(KEY_TOPO_GAPS);
                        using (Xrecord xr = (Xrecord)gid.Open(OpenMode.ForRead))
                        {
                            using ResultBuffer rb = xr.Data;
                            if (rb != null)
                            {
                                TypedValue[] tvs = rb.AsArray();
                                // Each gap takes 4 values: Int16 layer index, side text, start
                                // param, end param.
                                for (int i = 0; i <= tvs.Length - 4; i += 4)
                                {
                                    int layerIdx = (short)tvs[i].Value;
                                    string type = (string)tvs[i + 1].Value;
                                    var gap = new WallGap { StartParam = (double)tvs[i + 2].Value, EndParam = (double)tvs[i + 3].Value };
                                    // A gap for a layer with no slice data creates an empty layer
                                    // entry, so the gap is not lost.
                                    if (!model.Topology.Layers.ContainsKey(layerIdx)) model.Topology.Layers[layerIdx] = new WallLayerTopology();
                                    // Side codes other than "L" or "R" are skipped silently.
                                    if (type == "L") model.Topology.Layers[layerIdx].LeftGaps.Add(gap);
                                    else if (type == "R") model.Topology.Layers[layerIdx].RightGaps.Add(gap);
                                }
                            }
                        }
                    }
                }

                if (mainDict.Contains(KEY_STATE))
                {
                    ObjectId sId = mainDict.GetAt(KEY_STATE);
                    using Xrecord xr = (Xrecord)sId.Open(OpenMode.ForRead);
                    using ResultBuffer rb = xr.Data;
                    if (rb != null)
                    {
                        TypedValue[] tvs = rb.AsArray();
                        // The first value is read without a length check. An empty State record
                        // throws, and Peek returns null.
                        model.State.IsDirty = ((short)tvs[0].Value) == 1;
                        if (tvs.Length > 1) model.State.IsArbitrary = ((short)tvs[1].Value) == 1;
                    }
                }

                // The type reference is taken only when stored as a soft pointer. Any other type
                // code leaves TypeId null.
                if (mainDict.Contains(KEY_BIMTYPE))
                {
                    ObjectId btId = mainDict.GetAt(KEY_BIMTYPE);
                    using Xrecord xr = (Xrecord)btId.Open(OpenMode.ForRead);
                    using ResultBuffer rb = xr.Data;
                    if (rb != null)
                    {
                        TypedValue[] tvs = rb.AsArray();
                        if (tvs.Length >= 1 && tvs[0].TypeCode == (int)DxfCode.SoftPointerId)
                        {
                            model.BimType.TypeId = (ObjectId)tvs[0].Value;
                        }
                    }
                }

                // The style name is not read from a record here. It comes from the style manager's
                // lookup for the type id, and is set only when that lookup returns a name.
                if (!model.BimType.TypeId.IsNull)
                {
                    string actualStyleName = Styles.StyleManager.GetStyleNameForType(model.BimType.TypeId);
                    if (actualStyleName != null) model.Style.StyleName = actualStyleName;
                }

                return model;
            }
            catch (global::System.Exception ex)
            {
                if (isVerbose) PrintState($"[Load ERR] Fallito caricamento Muro {ent.Handle}. Errore: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Verbose is on, so failures are written to the command line with the entity handle.
        /// </summary>
        public static WallModel Load(Transaction tr, ObjectId id) => Peek((Entity)tr.GetObject(id, OpenMode.ForRead), true);

        /// <summary>
        /// Must run inside a transaction that the caller commits. The entity is opened for write
        /// because creating its extension dictionary needs write access.
        /// </summary>
        public static void Save(Transaction tr, ObjectId id, WallModel model)
        {
            // Replaces the data of an existing record in place. Otherwise it creates a new record,
            // adds it to the dictionary and registers it with the transaction so it is committed
            // with it.
            void SetSafeXRecord(DBDictionary dict, string key, ResultBuffer rb)
            {
                if (dict.Contains(key))
                {
                    Xrecord existing = (Xrecord)tr.GetObject(dict.GetAt(key), OpenMode.ForWrite);
                    existing.Data = rb;
                }
                else
                {
                    Xrecord newRec = new Xrecord { Data = rb };
                    dict.SetAt(key, newRec);
                    tr.AddNewlyCreatedDBObject(newRec, true);
                }
            }

            Entity ent = (Entity)tr.GetObject(id, OpenMode.ForWrite);
            if (ent.ExtensionDictionary == ObjectId.Null)
                ent.CreateExtensionDictionary();

            DBDictionary extDict = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForWrite);

            // Reuses the BIM sub-dictionary when present. Otherwise it is created, attached and
            // registered with the transaction before any record is written into it.
            DBDictionary mainDict;
            if (extDict.Contains("MelteRex_BIM_Data"))
            {
                mainDict = (DBDictionary)tr.GetObject(extDict.GetAt("MelteRex_BIM_Data"), OpenMode.ForWrite);
            }
            else
            {
                mainDict = new DBDictionary();
                extDict.SetAt("MelteRex_BIM_Data", mainDict);
                tr.AddNewlyCreatedDBObject(mainDict, true);
            }

            // Five values in the order Peek expects: base height, wall height, justification
            // offset, level name (null becomes empty text), and FlipNormal as Int16 1 or 0.
            using (var paramsRb = new ResultBuffer(
                new TypedValue((int)DxfCode.Real, model.Params.BaseHeight),
                new TypedValue((int)DxfCode.Real, model.Params.WallHeight),
                new TypedValue((int)DxfCode.Real, model.Params.JustificationOffset),
                new TypedValue((int)DxfCode.Text, model.Params.LevelName ?? ""),
                new TypedValue((int)DxfCode.Int16, model.Params.FlipNormal ? 1 : 0)))
            {
                SetSafeXRecord(mainDict, KEY_PARAMS, paramsRb);
            }

            // 1. Salvataggio Topologia (Slice e Gaps vengono salvati per Layer)
            RemoveSafeXRecord(KEY_STYLE);
            // Together with the Style record above, these keys are deleted on every save. The
            // style is then rebuilt only from the BimType reference on load.
            RemoveSafeXRecord(KEY_TOPO_LEGACY);
            RemoveSafeXRecord(KEY_GAPS_LEGACY);
            RemoveSafeXRecord(KEY_TOPO_LAYERS);

            // Four values: two Int16 join flags, then the two visual params with null written as
            // the sentinel.
            using (var rbBase = new ResultBuffer(
                new TypedValue((int)DxfCode.Int16, model.Topology.AllowJoinStart ? 1 : 0),
                new TypedValue((int)DxfCode.Int16, model.Topology.AllowJoinEnd ? 1 : 0),
                new TypedValue((int)DxfCode.Real, WriteNullable(model.Topology.VisualStartParam)),
                new TypedValue((int)DxfCode.Real, WriteNullable(model.Topology.VisualEndParam))))
            {
                SetSafeXRecord(mainDict, KEY_TOPO_BASE, rbBase);
            }

            // With no layers the slice record is removed, so stale layer data from an earlier save
            // cannot survive.
            if (model.Topology.Layers != null && model.Topology.Layers.Count > 0)
            {
                using (var rbSlice = new ResultBuffer())
                {
                    foreach (var kvp in model.Topology.Layers)
                    {
                        // Layer keys are narrowed to Int16. This is the first of the 15 values per
                        // layer that Peek's stride of 15 relies on.
                        rbSlice.Add(new TypedValue((int)DxfCode.Int16, (short)kvp.Key));
                        WriteNullablePoint(rbSlice, kvp.Value.StartSlicePivot);
                        WriteNullableVector(rbSlice, kvp.Value.StartSliceDir);
                        // A null join state is stored as the text "None". It is read back as
                        // "None", not as null.
                        rbSlice.Add(new TypedValue((int)DxfCode.Text, kvp.Value.StartJoinState ?? "None"));
                        WriteNullablePoint(rbSlice, kvp.Value.EndSlicePivot);
                        WriteNullableVector(rbSlice, kvp.Value.EndSliceDir);
                        rbSlice.Add(new TypedValue((int)DxfCode.Text, kvp.Value.EndJoinState ?? "None"));
                    }
                    SetSafeXRecord(mainDict, KEY_TOPO_SLICE, rbSlice);
                }
            }
            else RemoveSafeXRecord(KEY_TOPO_SLICE);

            // The record is kept if either polygon exists. The missing one is written as a zero
            // count so both slots stay in order.
            if (model.Topology.StartFillPoly != null || model.Topology.EndFillPoly != null)
            {
                using (var rbFill = new ResultBuffer())
                {
                    WriteFillPoly(rbFill, model.Topology.StartFillPoly);
                    WriteFillPoly(rbFill, model.Topology.EndFillPoly);
                    SetSafeXRecord(mainDict, KEY_TOPO_FILL, rbFill);
                }
            }
            else RemoveSafeXRecord(KEY_TOPO_FILL);

            // Tracks whether any gap was written, because the buffer is built even when every gap
            // list is empty.
            bool hasAnyGap = false;
            using (var rbGaps = new ResultBuffer())
            {
                if (model.Topology.Layers != null)
                {
                    foreach (var kvp in model.Topology.Layers)
                    {
                        // Each gap writes 4 values: layer index, side code, start, end. Left gaps
                        // are written before right gaps for each layer.
                        if (kvp.Value.LeftGaps != null) foreach (var g in kvp.Value.LeftGaps) { rbGaps.Add(new TypedValue((int)DxfCode.Int16, (short)kvp.Key)); rbGaps.Add(new TypedValue((int)DxfCode.Text, "L")); rbGaps.Add(new TypedValue((int)DxfCode.Real, g.StartParam)); rbGaps.Add(new TypedValue((int)DxfCode.Real, g.EndParam)); hasAnyGap = true; }
                        if (kvp.Value.RightGaps != null) foreach (var g in kvp.Value.RightGaps) { rbGaps.Add(new TypedValue((int)DxfCode.Int16, (short)kvp.Key)); rbGaps.Add(new TypedValue((int)DxfCode.Text, "R")); rbGaps.Add(new TypedValue((int)DxfCode.Real, g.StartParam)); rbGaps.Add(new TypedValue((int)DxfCode.Real, g.EndParam)); hasAnyGap = true; }
                    }
                }
                // With no gaps at all the record is removed rather than saved empty.
                if (hasAnyGap) SetSafeXRecord(mainDict, KEY_TOPO_GAPS, rbGaps);
                else RemoveSafeXRecord(KEY_TOPO_GAPS);
            }

            // 3. Salvataggio Stato (Dirty e Arbitrary)
            using (var stateRb = new ResultBuffer(
                new TypedValue((int)DxfCode.Int16, model.State.IsDirty ? 1 : 0),
                new TypedValue((int)DxfCode.Int16, model.State.IsArbitrary ? 1 : 0)))
            {
                SetSafeXRecord(mainDict, KEY_STATE, stateRb);
            }

            // 4. Salvataggio BimType
            if (model.BimType != null && !model.BimType.TypeId.IsNull && !model.BimType.TypeId.IsErased)
            {
                // Stored as a soft pointer, matching the type code Peek requires. A null, erased
                // or missing type removes the record instead.
                using (var btRb = new ResultBuffer(new TypedValue((int)DxfCode.SoftPointerId, model.BimType.TypeId)))
                {
                    SetSafeXRecord(mainDict, KEY_BIMTYPE, btRb);
                }
            }
            else RemoveSafeXRecord(KEY_BIMTYPE);

            // A local function declared last but callable anywhere in Save. It reads mainDict,
            // which is assigned before the first call.
            void RemoveSafeXRecord(string key)
            {
                if (mainDict.Contains(key))
                {
                    mainDict.Remove(key);
                }
            }
        }
    }
}
