using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Logic
{
    /// <summary>
    /// Decisione pre-build: classifica i muri in quattro categorie operative
    /// (FullRegen, ParamOnly, OpeningsOnly, Orphan). Calcolo puro — niente DB writes,
    /// niente build di solidi.
    ///
    /// <para>Algoritmo:
    /// 1. Scan dirty handles del sourceLayer con flag non vuoti.
    /// 2. Primitive non trovata tra quelle con dati BIM → Orphan.
    /// 3. Se manca Curve o WallModel → FullRegen.
    /// 4. Se ForceRegen, oppure Missing3D senza Solid3d → FullRegen.
    /// 5. Compute geoHash corrente + read savedHash sul Solid3d.
    /// 6. Branch alberi decisionali (priorità Geometry, poi Params, poi Openings):
    ///      Geometry  → geo changed? FullRegen : clean
    ///      Params    → geo changed o solid mancante? FullRegen : ParamsOnly
    ///      Openings  → geo changed o solid mancante? FullRegen : OpeningsOnly
    ///      altro     → FullRegen
    /// 7. Primitive BIM non classificate: solid mancante o geoHash cambiato → FullRegen.
    /// 8. Orphan scan: Solid3d con XRecord sorgente che punta a una primitive cancellata.</para>
    /// </summary>
    public sealed class BimRegenPlan
    {
        public const string WALL_SRC_KEY = "WALL_SRC";

        /// <summary>Muri da rigenerare completamente.</summary>
        public IReadOnlyList<string> FullRegenHandles { get; }

        /// <summary>Muri con solo dirty Params (geoHash invariato).</summary>
        public IReadOnlyList<string> ParamOnlyHandles { get; }

        /// <summary>Muri con solo dirty Openings (geoHash invariato).</summary>
        public IReadOnlyList<string> OpeningsOnlyHandles { get; }

        /// <summary>Muri orfani (primitive cancellata o senza dati BIM).</summary>
        public IReadOnlyList<string> OrphanHandles { get; }

        /// <summary>True se tutti e quattro i set sono vuoti — plan no-op, niente da fare.</summary>
        public bool IsClean => FullRegenHandles.Count == 0
                            && ParamOnlyHandles.Count == 0
                            && OpeningsOnlyHandles.Count == 0
                            && OrphanHandles.Count == 0;

        private BimRegenPlan(
            IReadOnlyList<string> fullRegen,
            IReadOnlyList<string> paramOnly,
            IReadOnlyList<string> openingsOnly,
            IReadOnlyList<string> orphans)
        {
            // Null inputs become empty arrays, so the count properties never see null.
            FullRegenHandles    = fullRegen    ?? Array.Empty<string>();
            ParamOnlyHandles    = paramOnly    ?? Array.Empty<string>();
            OpeningsOnlyHandles = openingsOnly ?? Array.Empty<string>();
            OrphanHandles       = orphans      ?? Array.Empty<string>();
        }

        /// <summary>
        /// Overload con default di hasBimData = <see cref="WallRepository.HasBimData"/>.
        /// </summary>
        public static BimRegenPlan Build(Database db, BlockTableRecord btr, Transaction tr,
                                          string sourceLayer, string layer3d)
        {
            // The default predicate is WallRepository.HasBimData.
            return Build(db, btr, tr, sourceLayer, layer3d, WallRepository.HasBimData);
        }

        /// <summary>
        /// Esegue il plan computation con predicate hasBimData iniettato.
        /// Apre solo entità in modalità read — nessuna scrittura sul DB.
        /// </summary>
        public static BimRegenPlan Build(Database db, BlockTableRecord btr, Transaction tr,
                                          string sourceLayer, string layer3d,
                                          Func<ObjectId, Transaction, bool> hasBimData)
        {
            if (db == null)  throw new ArgumentNullException(nameof(db));
            if (btr == null) throw new ArgumentNullException(nameof(btr));
            if (tr == null)  throw new ArgumentNullException(nameof(tr));
            if (hasBimData == null) throw new ArgumentNullException(nameof(hasBimData));
            // An empty layer name is rejected just like null, because no entity could match it.
            if (string.IsNullOrEmpty(sourceLayer)) throw new ArgumentNullException(nameof(sourceLayer));
            if (string.IsNullOrEmpty(layer3d)) throw new ArgumentNullException(nameof(layer3d));

            var fullRegen    = new List<string>();
            var paramOnly    = new List<string>();
            var openingsOnly = new List<string>();
            var orphans      = new List<string>();

            // Holds Geometry-flagged walls whose geoHash is unchanged. Putting them in the
            // assigned set keeps the second pass from re-examining them, so they end up clean.
            var geoChangedSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // Pre-scan btr: costruisce handleStr → ObjectId ricerca O(1) primitive vs solid.
            var primitiveIdMap = BuildPrimitiveHandleMap(btr, tr, sourceLayer, hasBimData);
            // Keys are primitive handle strings read from the WALL_SRC Xrecord on each solid, not
            // the solids' own handles.
            var solidMap       = BuildSolidHandleMap(btr, tr, layer3d, WALL_SRC_KEY);

            // Step 1+: scan dirty handles.
            foreach (string handleStr in BimDirtyTracker.GetDirtyHandles(sourceLayer))
            {
                var flags = BimDirtyTracker.GetFlags(sourceLayer, handleStr);
                // A handle with no flags is skipped here but stays unassigned. The second pass may
                // still rebuild it if its solid is missing or its hash differs.
                if (flags == BimDirtyTracker.DirtyFlags.None)
                    continue;

                // Primitive non trovabile (cancellata/replaced): heal path.
                if (!primitiveIdMap.TryGetValue(handleStr, out ObjectId primId)
                    || primId.IsNull || primId.IsErased)
                {
                    // A handle is missing from primitiveIdMap also when the entity still exists
                    // but fails hasBimData or sits on another layer. Such walls are classed as
                    // orphans too.
                    orphans.Add(handleStr);
                    continue;
                }

                Curve curve = null;
                WallModel wall = null;
                try
                {
                    // Any failure while opening or loading leaves curve or wall null. That falls
                    // through to a full rebuild instead of aborting the plan.
                    curve = tr.GetObject(primId, OpenMode.ForRead) as Curve;
                    wall = WallRepository.Load(tr, primId);
                }
                catch { /* degrade gracefully */ }

                if (curve == null || wall == null)
                {
                    fullRegen.Add(handleStr);
                    continue;
                }

                // ForceRegen invalida tutto — anche senza Solid3d esistente.
                if ((flags & BimDirtyTracker.DirtyFlags.ForceRegen) != 0)
                {
                    fullRegen.Add(handleStr);
                    continue;
                }

                // Missing3D + niente Solid3d → FullRegen (path di create).
                if ((flags & BimDirtyTracker.DirtyFlags.Missing3D) != 0
                    && !solidMap.ContainsKey(handleStr))
                {
                    fullRegen.Add(handleStr);
                    continue;
                }

                // geoHash check su primitive corrente.
                string currentGeo;
                // If the current hash cannot be computed, the state cannot be compared, so this
                // dirty wall is rebuilt.
                try { currentGeo = BimGeoHash.Compute(curve, wall); }
                catch { fullRegen.Add(handleStr); continue; }

                string savedGeo = null;
                if (solidMap.TryGetValue(handleStr, out ObjectId solId)
                    && !solId.IsNull && !solId.IsErased)
                {
                    // An unreadable stored hash is treated the same as having no stored hash.
                    try { savedGeo = BimGeoHash.ReadSavedHash(tr, solId); }
                    catch { savedGeo = null; }
                }
                bool geoChanged = BimGeoHash.IsGeometryChanged(currentGeo, savedGeo);

                // Branch alberi.
                bool hasGeom    = (flags & BimDirtyTracker.DirtyFlags.Geometry) != 0;
                bool hasParams  = (flags & BimDirtyTracker.DirtyFlags.Params)   != 0;
                bool hasOpening = (flags & BimDirtyTracker.DirtyFlags.Openings) != 0;

                if (hasGeom && (geoChanged || (!hasParams && !hasOpening)))
                {
                    // Geometry was flagged but the hash matches, so only metadata changed. The
                    // wall goes to geoChangedSet, not to any action list.
                    if (geoChanged)   fullRegen.Add(handleStr);
                    else              geoChangedSet.Add(handleStr); // dirty meta-only → clean
                }
                else if (hasParams)
                {
                    // An explicit solidMap check is used here rather than relying on geoChanged
                    // when the solid is missing, because savedGeo is null in that case. Without a
                    // solid there is nothing to patch, so it must be a full rebuild.
                    if (geoChanged)       fullRegen.Add(handleStr);
                    else if (!solidMap.ContainsKey(handleStr))  fullRegen.Add(handleStr);       // Missing3D scenario
                    else                  paramOnly.Add(handleStr);
                }
                else if (hasOpening)
                {
                    // Same rule as Params: an openings-only update needs an existing solid to
                    // modify.
                    if (geoChanged)       fullRegen.Add(handleStr);
                    else if (!solidMap.ContainsKey(handleStr))  fullRegen.Add(handleStr);
                    else                  openingsOnly.Add(handleStr);
                }
                else
                {
                    // Reached when none of Geometry, Params or Openings is set. For example,
                    // Missing3D alone with a solid already present lands here and gets a full
                    // rebuild.
                    fullRegen.Add(handleStr); // flag non riconosciuti → safety fallback
                }
            }

            // Handle già classificati dallo scan dirty (inclusi orfani e geometry-only invariati).
            var assigned = new HashSet<string>(
                fullRegen.Concat(paramOnly).Concat(openingsOnly).Concat(orphans).Concat(geoChangedSet),
                StringComparer.OrdinalIgnoreCase);

            // Primitive BIM non ancora classificate: solid mancante o geoHash diverso → fullRegen,
            // altrimenti clean no-op.
            foreach (var kvp in primitiveIdMap)
            {
                // This second pass covers BIM primitives that were not dirty or were skipped
                // above, catching solids that drifted out of sync without a dirty flag.
                var handleStr = kvp.Key;
                if (assigned.Contains(handleStr)) continue;

                ObjectId solId;
                if (!solidMap.TryGetValue(handleStr, out solId)
                    || solId.IsNull || solId.IsErased)
                {
                    // A BIM primitive with no live solid always needs creating.
                    fullRegen.Add(handleStr);
                    assigned.Add(handleStr);
                    continue;
                }

                string currentGeoHash = null;
                try
                {
                    var curve = tr.GetObject(kvp.Value, OpenMode.ForRead) as Curve;
                    var w = WallRepository.Load(tr, kvp.Value);
                    if (curve != null && w != null)
                        currentGeoHash = BimGeoHash.Compute(curve, w);
                }
                catch { }

                // Unlike the dirty loop, a hash that cannot be computed here leaves the wall
                // untouched rather than forcing a rebuild.
                if (string.IsNullOrEmpty(currentGeoHash)) continue;

                string savedHash;
                try { savedHash = BimGeoHash.ReadSavedHash(tr, solId); }
                catch { savedHash = null; }

                if (BimGeoHash.IsGeometryChanged(currentGeoHash, savedHash))
                {
                    fullRegen.Add(handleStr);
                    assigned.Add(handleStr);
                }
                // else clean no-op.
            }

            // Orphan scan: solid con XRecord sorgente che non hanno primitive corrispondente
            // (cancellata/replaced).
            CollectOrphansFromSolidMap(solidMap, primitiveIdMap, orphans, db);

            // Priorità globale: fullRegen > paramOnly > openingsOnly > orphans.
            var allAssigned = new HashSet<string>(fullRegen, StringComparer.OrdinalIgnoreCase);
            // Handles are deduplicated across buckets in priority order FullRegen > ParamOnly >
            // OpeningsOnly > Orphan. Each list is filtered against everything above it before it
            // is added to the set, so a handle ends up in exactly one bucket.
            paramOnly.RemoveAll(h => allAssigned.Contains(h));
            allAssigned.UnionWith(paramOnly);
            openingsOnly.RemoveAll(h => allAssigned.Contains(h));
            allAssigned.UnionWith(openingsOnly);
            orphans.RemoveAll(h => allAssigned.Contains(h));

            return new BimRegenPlan(fullRegen, paramOnly, openingsOnly, orphans);
        }

        /// <summary>
        /// Pre-scan btr per primitive in layerSorgente che hanno hasBimData=true.
        /// Mappa handleStr → ObjectId: ricerca O(1) invece di O(n) per muro.
        /// Primitive senza BIM data sono ignorate.
        /// </summary>
        private static Dictionary<string, ObjectId> BuildPrimitiveHandleMap(
            BlockTableRecord btr, Transaction tr, string sourceLayer,
            Func<ObjectId, Transaction, bool> hasBimData)
        {
            // Handles from the dirty tracker, Xrecords and Handle.ToString are matched
            // case-insensitively, so hex strings differing only in letter case refer to the same
            // wall.
            var primitiveMap = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);
            foreach (ObjectId id in btr)
            {
                if (id.IsErased) continue;
                Entity ent;
                try { ent = tr.GetObject(id, OpenMode.ForRead) as Entity; }
                catch { continue; }
                if (ent == null) continue;
                if (!ent.Layer.Equals(sourceLayer, StringComparison.OrdinalIgnoreCase)) continue;
                bool hasBim;
                try { hasBim = hasBimData(id, tr); }
                catch { continue; }
                if (!hasBim) continue;
                // The key is the hex form of the handle, the same form TryResolveHandle parses
                // back.
                primitiveMap[id.Handle.ToString()] = id;
            }
            return primitiveMap;
        }

        /// <summary>
        /// Pre-scan btr per Solid3d su layer3d con XRecord sorgente: mappa handle della
        /// primitive → ObjectId del primo solid trovato.
        /// </summary>
        private static Dictionary<string, ObjectId> BuildSolidHandleMap(
            BlockTableRecord btr, Transaction tr, string layer3d, string srcXrecKey)
        {
            var solidMap = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);
            // Checking ObjectClass before GetObject avoids opening entities that are not solids.
            var solidType = RXObject.GetClass(typeof(Solid3d));
            foreach (ObjectId id in btr)
            {
                if (id.IsErased) continue;
                if (!id.ObjectClass.IsDerivedFrom(solidType)) continue;
                Entity ent;
                try { ent = tr.GetObject(id, OpenMode.ForRead) as Entity; }
                catch { continue; }
                if (ent == null) continue;
                if (!ent.Layer.Equals(layer3d, StringComparison.OrdinalIgnoreCase)) continue;
                string mater = ReadRootXRecordString(tr, id, srcXrecKey);
                if (string.IsNullOrEmpty(mater)) continue;
                // The first solid found wins. Later solids pointing to the same primitive are not
                // tracked in the map.
                if (!solidMap.ContainsKey(mater))
                {
                    solidMap[mater] = id;
                }
            }
            return solidMap;
        }

        /// <summary>
        /// Aggiunge agli orfani gli handle di solidMap senza primitive corrispondente
        /// che non risolvono a un oggetto valido nel DB. Riusa primitiveIdMap per
        /// evitare re-scan e gli orfani già raccolti per dedup.
        /// </summary>
        private static void CollectOrphansFromSolidMap(
            Dictionary<string, ObjectId> solidMap,
            Dictionary<string, ObjectId> primitiveIdMap,
            List<string> orphans,
            Database db)
        {
            // Seeded with orphans from the dirty loop so that the same handle is not added twice.
            var knownOrphans = new HashSet<string>(orphans, StringComparer.OrdinalIgnoreCase);
            foreach (var mapped in solidMap.Keys)
            {
                if (knownOrphans.Contains(mapped)) continue;
                // A primitive that is present with BIM data is not an orphan, even if no dirty
                // flag mentions it.
                if (primitiveIdMap.ContainsKey(mapped)) continue;

                // A source handle that still resolves to a live object is not purged, even if that
                // object lacks BIM data or is on another layer. Only deleted or unresolvable
                // sources count as orphans.
                if (!TryResolveHandle(db, mapped, out ObjectId objId)
                    || objId.IsNull || objId.IsErased)
                {
                    orphans.Add(mapped);
                    knownOrphans.Add(mapped);
                }
            }
        }

        /// <summary>
        /// Legge la prima stringa dell'Xrecord alla chiave indicata
        /// nell'ExtensionDictionary dell'entity.
        /// </summary>
        private static string ReadRootXRecordString(Transaction tr, ObjectId entId, string xrecKey)
        {
            try
            {
                DBObject obj = tr.GetObject(entId, OpenMode.ForRead);
                if (obj.ExtensionDictionary.IsNull) return null;

                var dict = (DBDictionary)tr.GetObject(obj.ExtensionDictionary, OpenMode.ForRead);
                if (!dict.Contains(xrecKey)) return null;

                var xrec = (Xrecord)tr.GetObject(dict.GetAt(xrecKey), OpenMode.ForRead);
                if (xrec?.Data == null) return null;

                var arr = xrec.Data.AsArray();
                // Only the first TypedValue is read. If it is not a string, the result is null and
                // the solid is ignored.
                return arr.Length > 0 ? arr[0].Value as string : null;
            }
            catch { return null; }
        }

        /// <summary>
        /// Helper: lookup primitive per handle hex via Database.TryGetObjectId.
        /// </summary>
        private static bool TryResolveHandle(Database db, string handleStr, out ObjectId result)
        {
            result = ObjectId.Null;
            if (string.IsNullOrEmpty(handleStr)) return false;
            try
            {
                // The handle is parsed as hex, for example "1A3" gives 419. Invalid text or
                // overflow throws and is reported as not found.
                long handleValue = Convert.ToInt64(handleStr, 16);
                var h = new Handle(handleValue);
                return db.TryGetObjectId(h, out result);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Aggrega orphan masters che non hanno primitive corrispondente nel btr
        /// (cancellati dal disegno utente).
        /// </summary>
        private static void ScanOrphanSolids(
            BlockTableRecord btr, Transaction tr, string layer3d, string srcXrecKey,
            Dictionary<string, ObjectId> primitiveIdMap, List<string> orphans, Database db)
        {
            var solidType = RXObject.GetClass(typeof(Solid3d));
            var knownOrphans = new HashSet<string>(orphans, StringComparer.OrdinalIgnoreCase);
            foreach (ObjectId id in btr)
            {
                if (id.IsErased) continue;
                if (!id.ObjectClass.IsDerivedFrom(solidType)) continue;
                Entity ent;
                try { ent = tr.GetObject(id, OpenMode.ForRead) as Entity; }
                catch { continue; }
                if (ent == null) continue;
                if (!ent.Layer.Equals(layer3d, StringComparison.OrdinalIgnoreCase)) continue;
                string mater = ReadRootXRecordString(tr, id, srcXrecKey);
                if (string.IsNullOrEmpty(mater)) continue;
                if (knownOrphans.Contains(mater)) continue; // già accodato da altri branch

                if (!primitiveIdMap.ContainsKey(mater))
                {
                    if (!TryResolveHandle(db, mater, out ObjectId objId) ||
                        objId.IsNull || objId.IsErased)
                    {
                        orphans.Add(mater);
                        knownOrphans.Add(mater);
                    }
                }
            }
        }

        public override string ToString()
        {
            if (IsClean) return "Piano CLEAN — nessuna rigenerazione necessaria.";
            var sb = new global::System.Text.StringBuilder(256);
            // TotalCount includes orphans, so a plan with only purges still reports a non-zero
            // total.
            sb.AppendLine($"Piano regen — {TotalCount} azioni totali:");
            sb.AppendLine($"  FullRegen    ({FullRegenHandles.Count}): {FormatHandles(FullRegenHandles)}");
            sb.AppendLine($"  ParamOnly    ({ParamOnlyHandles.Count}): {FormatHandles(ParamOnlyHandles)}");
            sb.AppendLine($"  OpeningsOnly ({OpeningsOnlyHandles.Count}): {FormatHandles(OpeningsOnlyHandles)}");
            sb.AppendLine($"  Orphan/Purge ({OrphanHandles.Count}): {FormatHandles(OrphanHandles)}");
            return sb.ToString();
        }

        /// <summary>TotalCount = ActionCount + orphans.</summary>
        public int TotalCount => ActionCount + OrphanHandles.Count;

        /// <summary>
        /// ActionCount = numero di muri da rigenerare o aggiornare
        /// (FullRegen + ParamOnly + OpeningsOnly). Gli orfani NON contano.
        /// </summary>
        public int ActionCount => FullRegenHandles.Count + ParamOnlyHandles.Count + OpeningsOnlyHandles.Count;

        private static string FormatHandles(IReadOnlyList<string> handles)
        {
            if (handles.Count == 0) return "(nessuno)";
            // At most 8 handles are listed. For example, 11 handles print 8 entries followed by "
            // ... +3 altri".
            const int cap = 8;
            var slice = handles.Take(cap).Select(h => $"[{h}]");
            string more = handles.Count > cap ? $" ... +{handles.Count - cap} altri" : string.Empty;
            return string.Join(", ", slice) + more;
        }
    }
}
