using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace EvroTec.Core.BIM
{
    /// <summary>
    /// Naming convention and layer-management utilities for updateBIM.
    ///
    /// A generated layer is named after its source layer plus a suffix:
    ///   Wall_1          → Wall_1_W3D     (wall mass)
    ///   Pillar_2        → Pillar_2_P3D   (pillar / column)
    ///   StairA          → StairA_STL     (stair 3D)
    ///   RampA           → RampA_RMP3D    (ramp volume) + RampA_RMPW3D (ramp wall)
    ///
    /// Traceability data is stored in XRecords for sync-status detection.
    /// </summary>
    public static class BimLayerUtils
    {
        // ------------------------------------------------------------------ //
        // Named layer suffixes
        // ------------------------------------------------------------------ //
        public const string SUFFIX_3D          = "_3D";
        public const string SUFFIX_WALL        = "_W3D";
        public const string SUFFIX_PILLAR      = "_P3D";
        public const string SUFFIX_PILLAR_LOFT  = "_PI3D";  // Pillar extruded on polyline auto-layer
        public const string SUFFIX_FLOOR       = "_S3D";
        public const string SUFFIX_CEILING     = "_C3D";  // Ceiling volume extruded from void polylines
        public const string SUFFIX_COLUMN      = "_COL3D";
        public const string SUFFIX_ROOF        = "_R3D";
        public const string SUFFIX_ROOF_2D     = "_R2D";
        public const string SUFFIX_VROOF       = "_VR3D";   // Vaulted roof from arc polyline
        public const string SUFFIX_VAULT       = "_VLT3D";  // Vault solid from slope arc
        public const string SUFFIX_SLAB        = "_SL3D";
        public const string SUFFIX_STAIR       = "_STL";
        public const string SUFFIX_RAIL_2D     = "_RNG2D";
        public const string SUFFIX_RAIL_3D     = "_RNG3D";
        public const string SUFFIX_RAMP_2D     = "_RMP";
        public const string SUFFIX_RAMP_3D     = "_RMP3D";
        public const string SUFFIX_RAMP_WALL_3D = "_RMPW3D";
        public const string SUFFIX_BLK          = "_BLK";
        public const string SUFFIX_EXPLODED     = "_EXPLODED";

        // ------------------------------------------------------------------ //
        // Block tag
        // ------------------------------------------------------------------ //
        public const string TAG_RINGHIERA         = "BIM_RINGHIERA";

        // Shared void-profile layer and generated 3D solid layer used by
        // BIM block conversions. EnsureBlockLayersHidden hides both together.
        public const string VOID_PROFILE_LAYER = "_VOID";
        /// <summary>
        /// This holds the same text as SUFFIX_3D. It is not in AllSuffixes, so a layer named with
        /// it is not reported by IsGeneratedLayer.
        /// </summary>
        public const string OPENING_3D_LAYER   = "_3D";

        /// <summary>Derives the sibling layers of a base layer by appending the
        /// matching suffix.</summary>
        public static string GetRoof2DLayer(string baseLayer)   => GetTargetLayer(baseLayer, SUFFIX_ROOF_2D);
        public static string GetBlkLayer(string baseLayer)      => GetTargetLayer(baseLayer, SUFFIX_BLK);     // promoted block page layer
        public static string GetExplodedLayer(string baseLayer) => GetTargetLayer(baseLayer, SUFFIX_EXPLODED); // original conversion layer

        // ---- Rail and ramp layers
        public static string GetRail2DLayer(string baseLayer)   => GetTargetLayer(baseLayer, SUFFIX_RAIL_2D);
        public static string GetRail3DLayer(string baseLayer)   => GetTargetLayer(baseLayer, SUFFIX_RAIL_3D);
        public static string GetRamp2DLayer(string baseLayer)   => GetTargetLayer(baseLayer, SUFFIX_RAMP_2D);
        public static string GetRamp3DLayer(string baseLayer)   => GetTargetLayer(baseLayer, SUFFIX_RAMP_3D);
        public static string GetRampWallLayer(string baseLayer) => GetTargetLayer(baseLayer, SUFFIX_RAMP_WALL_3D);

        /// <summary>Suffixes used by generated layers, used to recognize a
        /// generated BIM layer as one that must not be converted again.</summary>
        private static readonly string[] AllSuffixes = new[]
        {
            SUFFIX_EXPLODED, // longest first so GetSourceLayer strips the most specific one
            SUFFIX_RAMP_WALL_3D,
            SUFFIX_RAIL_2D,
            SUFFIX_RAIL_3D,
            SUFFIX_RAMP_3D,
            SUFFIX_COLUMN,
            SUFFIX_VAULT,
            SUFFIX_PILLAR_LOFT,
            SUFFIX_VROOF,
            SUFFIX_WALL,
            SUFFIX_PILLAR,
            SUFFIX_FLOOR,
            SUFFIX_CEILING,
            SUFFIX_ROOF,
            SUFFIX_ROOF_2D,
            SUFFIX_SLAB,
            SUFFIX_STAIR,
            SUFFIX_RAMP_2D,
            SUFFIX_BLK
        }.OrderByDescending(s => s.Length).ToArray();

        /// <summary>Exposes generated-layer suffixes for preflight scans.</summary>
        public static IReadOnlyList<string> AllSuffixList => AllSuffixes;

        // ------------------------------------------------------------------ //
        // Naming helpers
        // ------------------------------------------------------------------ //

        /// <summary>
        /// Derives the target 3D layer name from the source 2D layer name and a suffix.
        /// Examples: ("Wall_1", SUFFIX_WALL) → "Wall_1_W3D"
        ///           ("Pillar_2", SUFFIX_PILLAR) → "Pillar_2_P3D"
        ///           ("StairA", SUFFIX_STAIR) → "StairA_STL"
        /// </summary>
        public static string GetTargetLayer(string sourceLayer, string suffix)
        {
            // An empty name throws ArgumentNullException just as null does, so "" never produces a
            // bare-suffix layer.
            if (string.IsNullOrEmpty(sourceLayer))
                throw new ArgumentNullException(nameof(sourceLayer));
            if (string.IsNullOrEmpty(suffix))
                throw new ArgumentNullException(nameof(suffix));

            // The suffix is appended as given, with no separator. The underscore is part of each
            // suffix constant.
            return sourceLayer + suffix;
        }

        /// <summary>
        /// Recovers the original source layer from a generated layer name by
        /// stripping any known suffix. Returns the original if no suffix found.
        /// </summary>
        public static string GetSourceLayer(string layer3d)
        {
            // Null or empty input is returned as is, not converted to an empty string.
            if (string.IsNullOrEmpty(layer3d))
                return layer3d;
            foreach (var sfx in AllSuffixes)
            {
                // The first matching suffix wins, so AllSuffixes is kept longest first. Only one
                // suffix is stripped: "Wall_1_W3D_BLK" gives "Wall_1_W3D", not "Wall_1". The match
                // ignores case, so "wall_1_w3d" gives "wall_1".
                if (layer3d.EndsWith(sfx, StringComparison.OrdinalIgnoreCase))
                    return layer3d.Substring(0, layer3d.Length - sfx.Length);
            }
            return layer3d;
        }

        /// <summary>
        /// True if layerName already ends with a known generated suffix.
        /// </summary>
        public static bool IsGeneratedLayer(string layerName)
        {
            // Null or empty names are never treated as generated.
            if (string.IsNullOrEmpty(layerName))
                return false;
            foreach (var sfx in AllSuffixes)
            {
                if (layerName.EndsWith(sfx, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>Returns the suffix found at end of layerName, or null.</summary>
        public static string GetSuffix(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return null;
            foreach (var sfx in AllSuffixes)
            {
                // This returns the constant's own casing, not the casing found in layerName.
                if (layerName.EndsWith(sfx, StringComparison.OrdinalIgnoreCase))
                    return sfx;
            }
            return null;
        }

        // ------------------------------------------------------------------ //
        // Hidden helper-layer management
        // ------------------------------------------------------------------ //

        /// <summary>
        /// Ensures the void-profile layer exists and is OFF + non-plottable.
        /// Call this at the start of any command that generates BIM solids so the
        /// void 2D profiles never show in model space.
        /// </summary>
        public static void EnsureVoidLayerHidden(Database db, Transaction tr)
        {
            LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            LayerTableRecord ltr;
            if (lt.Has(VOID_PROFILE_LAYER))
            {
                ltr = (LayerTableRecord)tr.GetObject(lt[VOID_PROFILE_LAYER], OpenMode.ForRead);
                // The layer is only opened for write when a flag differs. Repeated calls on a
                // correct layer change nothing.
                if (ltr.IsOff && !ltr.IsPlottable) return; // already correct
                ltr.UpgradeOpen();
                ltr.IsOff = true;
                ltr.IsPlottable = false;
                return;
            }
            // The layer table is upgraded only on the path that adds a record, so calls that find
            // the layer leave it read-only.
            lt.UpgradeOpen();
            var newLayer = new LayerTableRecord
            {
                Name        = VOID_PROFILE_LAYER,
                Color       = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 8),
                IsOff       = true,
                IsPlottable = false
            };
            lt.Add(newLayer);
            // The new record must be registered with the transaction after Add, or it is not
            // committed with it.
            tr.AddNewlyCreatedDBObject(newLayer, true);
        }

        /// <summary>
        /// Ensures both the void-profile and opening helper layers are hidden
        /// and set non-plottable, then hides any instances within blockName's
        /// BTR that still reside on those layers. Safe to call from multiple
        /// block commands; a no-op if blockName is null/empty.
        /// </summary>
        public static void EnsureBlockLayersHidden(Database db, Transaction tr, string blockName)
        {
            if (string.IsNullOrEmpty(blockName)) return;

            // Both helper layers are fixed before the block lookup, so they are hidden even when
            // blockName is not in the block table.
            EnsureVoidLayerHidden(db, tr);
            EnsureOpening3DLayerHidden(db, tr);

            BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
            // A missing block is not an error. The layer work above still stands.
            if (!bt.Has(blockName)) return;
            BlockTableRecord btr = (BlockTableRecord)tr.GetObject(bt[blockName], OpenMode.ForRead);
            bool btrUpgraded = false;
            foreach (ObjectId id in btr)
            {
                Entity ent;
                try { ent = tr.GetObject(id, OpenMode.ForRead) as Entity; }
                catch { continue; }
                if (ent == null) continue;
                // The layer names are compared ignoring case, the same way the layer table matches
                // names.
                if (!ent.Layer.Equals(VOID_PROFILE_LAYER, StringComparison.OrdinalIgnoreCase) &&
                    !ent.Layer.Equals(OPENING_3D_LAYER, StringComparison.OrdinalIgnoreCase)) continue;
                // Entities that are already invisible are skipped, so they are never opened for
                // write.
                if (!ent.Visible) continue;
                // The block record is upgraded to write once, on the first entity that actually
                // needs hiding. A block with nothing to change is only ever read.
                if (!btrUpgraded) { btr.UpgradeOpen(); btrUpgraded = true; }
                ent.UpgradeOpen();
                ent.Visible = false;
            }
        }

        /// <summary>
        /// Ensures the opening helper layer exists and is OFF +
        /// non-plottable. Call alongside EnsureVoidLayerHidden at the start of
        /// any command that generates 3D openings.
        /// </summary>
        public static void EnsureOpening3DLayerHidden(Database db, Transaction tr)
        {
            LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            LayerTableRecord ltr;
            if (lt.Has(OPENING_3D_LAYER))
            {
                ltr = (LayerTableRecord)tr.GetObject(lt[OPENING_3D_LAYER], OpenMode.ForRead);
                // This has the same early return as the void layer: a layer that is already off
                // and non-plottable is never opened for write.
                if (ltr.IsOff && !ltr.IsPlottable) return; // already correct
                ltr.UpgradeOpen();
                ltr.IsOff = true;
                ltr.IsPlottable = false;
                return;
            }
            lt.UpgradeOpen();
            var newLayer = new LayerTableRecord
            {
                Name        = OPENING_3D_LAYER,
                Color       = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 8),
                IsOff       = true,
                IsPlottable = false
            };
            lt.Add(newLayer);
            tr.AddNewlyCreatedDBObject(newLayer, true);
        }

        // ------------------------------------------------------------------ //
        // Layer utilities
        // ------------------------------------------------------------------ //

        /// <summary>
        /// Ensures a layer exists, creating it if necessary with the given color.
        /// </summary>
        public static void EnsureLayer(Database db, Transaction tr,
                                       string targetLayerName,
                                       Autodesk.AutoCAD.Colors.Color sourceColor)
        {
            LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            // An existing layer is left as is. Its color is not changed to sourceColor.
            if (lt.Has(targetLayerName))
                return;

            lt.UpgradeOpen();
            var newLayer = new LayerTableRecord
            {
                Name  = targetLayerName,
                Color = sourceColor ?? Autodesk.AutoCAD.Colors.Color.FromColorIndex(
                            Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 7)
            };
            lt.Add(newLayer);
            tr.AddNewlyCreatedDBObject(newLayer, true);
        }

        /// <summary>
        /// Ensures a generated layer exists using the source 2D layer's color.
        /// Returns the final target layer name.
        /// </summary>
        public static string EnsureTargetLayer(Database db, Transaction tr,
                                               string sourceLayer, string suffix)
        {
            string targetLayer = GetTargetLayer(sourceLayer, suffix);

            LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            Autodesk.AutoCAD.Colors.Color sourceColor = null;
            // A source layer that is not in the table leaves sourceColor null, so EnsureLayer
            // falls back to its default color.
            if (lt.Has(sourceLayer))
            {
                var ltr = (LayerTableRecord)tr.GetObject(lt[sourceLayer], OpenMode.ForRead);
                sourceColor = ltr.Color;
            }

            // The returned name is the one the layer was ensured under, so callers can put
            // entities on it directly.
            EnsureLayer(db, tr, targetLayer, sourceColor);
            return targetLayer;
        }

        // ------------------------------------------------------------------ //
        // AN05 rebuild helpers — purge previously generated solids
        // ------------------------------------------------------------------ //

        /// <summary>Erases all Solid3d entities on the given layer. Returns count erased.</summary>
        public static int PurgeSolidsOnLayer(BlockTableRecord btr, Transaction tr, string layerName)
        {
            var toErase = new List<ObjectId>();
            foreach (ObjectId entId in btr)
            {
                // The class is tested on the ObjectId before opening, so entities that are not
                // solids are never opened.
                if (!entId.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(Solid3d)))) continue;
                var ent = (Entity)tr.GetObject(entId, OpenMode.ForRead);
                if (ent.Layer.Equals(layerName, StringComparison.OrdinalIgnoreCase))
                    toErase.Add(entId);
            }
            // Ids are collected first and erased in a second pass, so the block record is not
            // changed while it is being enumerated.
            foreach (var id in toErase)
            {
                var ent = (Entity)tr.GetObject(id, OpenMode.ForWrite);
                ent.Erase();
            }
            return toErase.Count;
        }

        /// <summary>
        /// Erases Solid3d entities on the given layer whose IFC‑group XRecord (xrecordKey
        /// value) equals groupId. Used for deep wall rebuild so roofs/openings/other groups survive.
        /// </summary>
        public static int PurgeSolidsByGroup(BlockTableRecord btr, Transaction tr,
                                             string layerName, string xrecordKey, string groupId)
        {
            // An empty groupId returns early. Without it, a null groupId would equal the null that
            // ReadXRecordString returns for untagged solids, and every untagged solid on the layer
            // would be erased.
            if (string.IsNullOrEmpty(groupId)) return 0;
            var toErase = new List<ObjectId>();
            foreach (ObjectId entId in btr)
            {
                if (!entId.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(Solid3d)))) continue;
                var ent = (Entity)tr.GetObject(entId, OpenMode.ForRead);
                // The layer test runs before the xrecord read, so solids on other layers never
                // have their dictionaries opened.
                if (!ent.Layer.Equals(layerName, StringComparison.OrdinalIgnoreCase)) continue;
                // The tag is read from the top level of the extension dictionary, not from the
                // nested dictionary WriteXRecord uses.
                string gid = ReadXRecordString(tr, entId, xrecordKey);
                if (string.Equals(gid, groupId, StringComparison.OrdinalIgnoreCase))
                    toErase.Add(entId);
            }
            foreach (var id in toErase)
            {
                var ent = (Entity)tr.GetObject(id, OpenMode.ForWrite);
                ent.Erase();
            }
            return toErase.Count;
        }

        /// <summary>
        /// Erases all entities on the given layer whose root xrecord srcXrecKey == srcHandle.
        /// Unlike <see cref="PurgeSolidsOnLayer"/>, the entities need not be Solid3d.
        /// </summary>
        public static int PurgeEntitiesBySrc(BlockTableRecord btr, Transaction tr,
                                              string layerName, string srcXrecKey, string srcHandle)
        {
            if (string.IsNullOrEmpty(srcHandle)) return 0;
            var toErase = new List<ObjectId>();
            foreach (ObjectId entId in btr)
            {
                // Erased ids are skipped before opening. Entities that fail to open, or are not
                // Entity, are skipped instead of aborting the purge.
                if (entId.IsErased) continue;
                Entity ent;
                try { ent = tr.GetObject(entId, OpenMode.ForRead) as Entity; }
                catch { continue; }
                if (ent == null || !ent.Layer.Equals(layerName, StringComparison.OrdinalIgnoreCase))
                    continue;
                var src = ReadRootXRecordString(tr, entId, srcXrecKey);
                // The null check keeps entities with no tag from being matched. srcHandle has
                // already been checked as non-empty, so only a stored value equal to it (ignoring
                // case) counts.
                if (src != null && string.Equals(src, srcHandle, StringComparison.OrdinalIgnoreCase))
                    toErase.Add(entId);
            }
            foreach (var id in toErase)
            {
                // IsErased is tested again because the object may have been erased after it was
                // collected. Any failure to erase one entity is swallowed so the others are still
                // erased, and the returned count still includes it.
                try { if (!id.IsErased) ((Entity)tr.GetObject(id, OpenMode.ForWrite)).Erase(); }
                catch { }
            }
            return toErase.Count;
        }

        /// <summary>
        /// Erases Solid3d entities on the given layer whose srcXrecKey == srcHandle.
        /// Unlike PurgeSolidsOnLayer (which kills ALL solids on the layer), this targets
        /// only the entity's own previously generated output — used for idempotent
        /// regeneration so re-running a command on one source doesn't destroy every
        /// other source's generated solids on the same layer.
        /// </summary>
        public static int PurgeSolidsWithSrc(BlockTableRecord btr, Transaction tr,
                                              string layerName, string srcXrecKey, string srcHandle)
        {
            if (string.IsNullOrEmpty(srcHandle)) return 0;
            var cls = RXObject.GetClass(typeof(Solid3d));
            var toErase = new List<ObjectId>();
            foreach (ObjectId entId in btr)
            {
                // Erased ids and ids that are not solids are skipped before GetObject, which keeps
                // the opens to the candidates only.
                if (entId.IsErased || !entId.ObjectClass.IsDerivedFrom(cls)) continue;
                Entity ent;
                try { ent = tr.GetObject(entId, OpenMode.ForRead) as Entity; }
                catch { continue; }
                if (ent == null || !ent.Layer.Equals(layerName, StringComparison.OrdinalIgnoreCase))
                    continue;
                var src = ReadRootXRecordString(tr, entId, srcXrecKey);
                if (src != null && string.Equals(src, srcHandle, StringComparison.OrdinalIgnoreCase))
                    toErase.Add(entId);
            }
            foreach (var id in toErase)
            {
                try { if (!id.IsErased) ((Entity)tr.GetObject(id, OpenMode.ForWrite)).Erase(); }
                catch { }
            }
            return toErase.Count;
        }

        /// <summary>
        /// Reads a string value from the root xrecord of an entity by key name.
        /// </summary>
        private static string ReadRootXRecordString(Transaction tr, ObjectId entId,
                                                     string xrecKey)
        {
            try
            {
                var ent = tr.GetObject(entId, OpenMode.ForRead);
                // An entity with no extension dictionary has no tag. It yields null rather than
                // throwing.
                if (ent.ExtensionDictionary.IsNull) return null;
                var dict = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
                if (!dict.Contains(xrecKey)) return null;
                var xr = (Xrecord)tr.GetObject(dict.GetAt(xrecKey), OpenMode.ForRead);
                if (xr?.Data == null) return null;
                var vals = xr.Data.AsArray();
                // Only the first typed value is used, and only when it is a string. A numeric or
                // empty buffer yields null.
                if (vals.Length > 0 && vals[0].Value is string s) return s;
            }
            catch { }
            return null;
        }

        // ------------------------------------------------------------------ //
        // XRecord helpers for AN05 sync
        // ------------------------------------------------------------------ //

        /// <summary>Reads a string value from the root xrecord of an entity by key name.</summary>
        public static string ReadXRecordString(Transaction tr, ObjectId entId, string xrecordKey)
        {
            try
            {
                var ent = tr.GetObject(entId, OpenMode.ForRead);
                if (ent.ExtensionDictionary.IsNull) return null;
                var dict = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
                if (!dict.Contains(xrecordKey)) return null;
                var xr = (Xrecord)tr.GetObject(dict.GetAt(xrecordKey), OpenMode.ForRead);
                if (xr.Data == null) return null;
                var vals = xr.Data.AsArray();
                // The same rule applies here: first value only, string only. Everything else
                // returns null.
                if (vals.Length > 0 && vals[0].Value is string s) return s;
            }
            catch { }
            return null;
        }

        /// <summary>Writes a ResultBuffer to the MelteRex_BIM_Data xrecord with the given key.</summary>
        public static void WriteXRecord(Transaction tr, ObjectId entId, string key,
                                         ResultBuffer data)
        {
            var ent = (Entity)tr.GetObject(entId, OpenMode.ForWrite);
            // The extension dictionary is created on demand. The entity is already open for write,
            // which this requires.
            if (ent.ExtensionDictionary.IsNull)
                ent.CreateExtensionDictionary();
            var root = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForWrite);
            // Tracking data lives in a sub-dictionary under the entity's extension dictionary.
            // This keeps it apart from other entries in that dictionary.
            const string bimDictKey = "MelteRex_BIM_Data";
            DBDictionary bimDict;
            if (root.Contains(bimDictKey))
            {
                bimDict = (DBDictionary)tr.GetObject(root.GetAt(bimDictKey), OpenMode.ForWrite);
            }
            else
            {
                bimDict = new DBDictionary();
                // A new sub-dictionary is added to its owner before being registered with the
                // transaction.
                root.SetAt(bimDictKey, bimDict);
                tr.AddNewlyCreatedDBObject(bimDict, true);
            }
            // An existing key is overwritten in place, so writing the same key twice keeps a
            // single xrecord.
            if (bimDict.Contains(key))
            {
                var xr = (Xrecord)tr.GetObject(bimDict.GetAt(key), OpenMode.ForWrite);
                xr.Data = data;
            }
            else
            {
                // The xrecord is added to the dictionary and then registered with the transaction,
                // the same order used for the sub-dictionary.
                var xr = new Xrecord { Data = data };
                bimDict.SetAt(key, xr);
                tr.AddNewlyCreatedDBObject(xr, true);
            }
        }

        /// <summary>Reads a ResultBuffer from the MelteRex_BIM_Data xrecord. Returns null if not found.</summary>
        public static ResultBuffer ReadXRecord(Transaction tr, ObjectId entId, string key)
        {
            try
            {
                var ent = (Entity)tr.GetObject(entId, OpenMode.ForRead);
                if (ent.ExtensionDictionary.IsNull) return null;
                var root = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
                const string bimDictKey = "MelteRex_BIM_Data";
                if (!root.Contains(bimDictKey)) return null;
                var bimDict = (DBDictionary)tr.GetObject(root.GetAt(bimDictKey), OpenMode.ForRead);
                if (!bimDict.Contains(key)) return null;
                // The buffer is returned as stored. A key with no data yields null, the same as a
                // missing key.
                return ((Xrecord)tr.GetObject(bimDict.GetAt(key), OpenMode.ForRead)).Data;
            }
            catch { return null; }
        }

        /// <summary>Removes an MelteRex_BIM_Data xrecord key, if present.</summary>
        public static bool RemoveXRecord(Transaction tr, ObjectId entId, string key)
        {
            try
            {
                var ent = (Entity)tr.GetObject(entId, OpenMode.ForRead);
                if (ent.ExtensionDictionary.IsNull) return false;
                var root = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
                const string bimDictKey = "MelteRex_BIM_Data";
                if (!root.Contains(bimDictKey)) return false;
                // The sub-dictionary is opened for write because erasing the xrecord removes its
                // entry from the dictionary.
                var bimDict = (DBDictionary)tr.GetObject(root.GetAt(bimDictKey), OpenMode.ForWrite);
                if (!bimDict.Contains(key)) return false;
                var xId = bimDict.GetAt(key);
                // This returns true only when the key existed and the erase did not throw. Any
                // exception yields false.
                tr.GetObject(xId, OpenMode.ForWrite).Erase();
                return true;
            }
            catch { return false; }
        }

        /// <summary>True if the xrecord key exists in MelteRex_BIM_Data.</summary>
        public static bool HasXRecord(Transaction tr, ObjectId entId, string key)
        {
            try
            {
                var ent = (Entity)tr.GetObject(entId, OpenMode.ForRead);
                if (ent.ExtensionDictionary.IsNull) return false;
                var root = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
                const string bimDictKey = "MelteRex_BIM_Data";
                if (!root.Contains(bimDictKey)) return false;
                var bimDict = (DBDictionary)tr.GetObject(root.GetAt(bimDictKey), OpenMode.ForRead);
                // Missing dictionaries, or any failure while reading, count as "not present".
                return bimDict.Contains(key);
            }
            catch { return false; }
        }

        // ------------------------------------------------------------------ //
        // Entity layer placement — delegates to EntityLayerNormalizer
        // ------------------------------------------------------------------ //

        /// <summary>
        /// Ensures entityId is on currentLayer by delegating to EntityLayerNormalizer.
        /// </summary>
        public static LayerMoveOutcome EnsureEntityOnLayer(Transaction tr,
                                                            ObjectId entityId,
                                                            string currentLayer,
                                                            out string message)
        {
            // The outcome and message come straight from EntityLayerNormalizer. Nothing is checked
            // or changed here.
            return EntityLayerNormalizer.Instance.EnsureOnLayer(tr, entityId, currentLayer, out message);
        }

        // ------------------------------------------------------------------ //
        // Polyline + arc curve support
        // ------------------------------------------------------------------ //

        /// <summary>
        /// True for closed Polylines, Circles, full Ellipses and closed Splines.
        /// </summary>
        public static bool IsClosedCurve(Entity ent)
        {
            // An open polyline is rejected even when its first and last points coincide. Only the
            // Closed flag counts.
            if (ent is Polyline pl)    return pl.Closed;
            if (ent is Circle)         return true;                                 // always closed
            if (ent is Ellipse el)     return ((Curve)el).Closed;                   // an elliptical arc is open
            // Closed is read through Curve, so the test follows the flag the curve reports.
            if (ent is Spline sp)      return ((Curve)sp).Closed;                   // respects Closed flag
            return false;
        }

        /// <summary>
        /// Casts ent to Curve ONLY if it is a closed boundary as defined by
        /// <see cref="IsClosedCurve"/>: closed Polyline, Circle, full Ellipse or closed Spline.
        /// Returns null otherwise.
        /// </summary>
        public static Curve AsClosedCurve(Entity ent)
        {
            if (!IsClosedCurve(ent)) return null;
            // Every type accepted by IsClosedCurve derives from Curve, so this cast does not
            // return null for an accepted entity.
            return ent as Curve;
        }
    }
}
