using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroTec.Core.BIM.Model
{
    /// <summary>
    /// Singola istruzione BIM: comando + lista di parametri key=value.
    /// Serialized as string: "CMD|key1=val1;key2=val2;..."
    /// </summary>
    public class TimelineStep
    {
        public string Command { get; set; }
        public Dictionary<string, string> Params { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // Serialization to DWG Xrecord: one string per step
        public string Serialize()
        {
            // Neither keys nor values are escaped, so a '|' in the command, or a ';' or '=' in a
            // key or value, will not read back the same through Deserialize.
            var sb = new global::System.Text.StringBuilder();
            sb.Append(Command ?? "");
            sb.Append('|');
            bool first = true;
            foreach (var kv in Params)
            {
                if (!first) sb.Append(';');
                sb.Append(kv.Key).Append('=').Append(kv.Value ?? "");
                first = false;
            }
            return sb.ToString();
        }

        public static TimelineStep Deserialize(string s)
        {
            // Null or empty input yields null, and callers must skip it; LoadFromDwg drops such
            // entries.
            if (string.IsNullOrEmpty(s)) return null;
            var pipeIndex = s.IndexOf('|');
            var step = new TimelineStep();
            // A string without '|' is a bare command with no parameters.
            if (pipeIndex < 0)
            {
                step.Command = s;
                return step;
            }
            // Only the first '|' splits command from parameters, so any later '|' stays inside the
            // parameter text.
            step.Command = s.Substring(0, pipeIndex);
            var rest = s.Substring(pipeIndex + 1);
            if (!string.IsNullOrEmpty(rest))
            {
                foreach (var kv in rest.Split(';'))
                {
                    var eq = kv.IndexOf('=');
                    // Pairs without '=' or with an empty key are dropped; a repeated key keeps its
                    // last value.
                    if (eq > 0)
                        step.Params[kv.Substring(0, eq)] = kv.Substring(eq + 1);
                }
            }
            return step;
        }

        public bool IsEquivalent(TimelineStep other)
        {
            if (other == null) return false;
            // Command, keys and values are all compared case-insensitively, so "1.0M" and "1.0m"
            // count as the same value.
            if (!string.Equals(Command, other.Command, StringComparison.OrdinalIgnoreCase)) return false;
            if (Params.Count != other.Params.Count) return false;
            foreach (var kv in Params)
            {
                if (!other.Params.TryGetValue(kv.Key, out var val)) return false;
                if (!string.Equals(kv.Value, val, StringComparison.OrdinalIgnoreCase)) return false;
            }
            return true;
        }

        public override string ToString()
        {
            // Display text only; it is not the persisted format, which is Serialize.
            if (Params.Count == 0) return Command;
            return $"{Command}  {string.Join(", ", Params.Select(kv => kv.Key + "=" + kv.Value))}";
        }
    }

    /// <summary>
    /// Static store for the BIM timeline of all EvroTec layers.
    /// Timeline = ordered list of TimelineStep per AutoCAD layer name.
    /// Persisted in DWG NOD (Xrecord). Restored on drawing open.
    /// </summary>
    public static class TimelineManager
    {
        /// <summary>
        /// Name of the entry in the drawing's named objects dictionary; changing it leaves
        /// timelines saved under the old name unread.
        /// </summary>
        private const string NOD_KEY = "MELTEREX_BIM_TIMELINE";

        // layerName → ordered steps
        private static readonly Dictionary<string, List<TimelineStep>> _timelines
            = new Dictionary<string, List<TimelineStep>>(StringComparer.OrdinalIgnoreCase);

        // Pointer of the loaded database — detect document swap
        private static IntPtr _loadedDbPtr = IntPtr.Zero;

        // ============================================================
        // PUBLIC API
        // ============================================================

        /// <summary>
        /// Carica da DWG se il database è cambiato rispetto all'ultimo caricamento.
        /// </summary>
        public static void EnsureLoaded(Database db)
        {
            if (db == null) return;
            // The unmanaged pointer identifies the current drawing; a new pointer means another
            // drawing became current and the in-memory store must be rebuilt.
            var ptr = db.UnmanagedObject;
            if (ptr == _loadedDbPtr) return;
            // Loading replaces every layer's timeline and the ramp tracking, so unsaved in-memory
            // state for the previous drawing is discarded.
            LoadFromDwg(db);
            _loadedDbPtr = ptr;
        }

        /// <summary>Returns the ordered list of steps for a layer.</summary>
        public static List<TimelineStep> GetTimeline(string layerName)
        {
            // The returned list is the live stored list when present; changes to it alter the
            // timeline without being persisted.
            if (layerName != null && _timelines.TryGetValue(layerName, out var list))
                return list;
            // An unknown or null layer gets a fresh empty list that is not stored.
            return new List<TimelineStep>();
        }

        /// <summary>True if a layer has any timeline steps.</summary>
        public static bool HasTimeline(string layerName)
        {
            return layerName != null
                && _timelines.TryGetValue(layerName, out var list)
                && list.Count > 0;
        }

        /// <summary>All tracked layer names and their steps.</summary>
        public static IReadOnlyDictionary<string, List<TimelineStep>> All => _timelines;

        /// <summary>
        /// A step with the same command as an existing one REPLACES it instead of duplicating.
        /// Otherwise base commands are inserted after the leading base steps and
        /// operators are appended. Then persists to DWG.
        /// </summary>
        public static void RecordStep(Database db, string layerName, TimelineStep step)
        {
            if (string.IsNullOrEmpty(layerName) || step == null) return;
            // Loading first keeps a step recorded on a newly current drawing from mixing with the
            // previous drawing's timelines.
            EnsureLoaded(db);

            if (!_timelines.TryGetValue(layerName, out var steps))
            {
                steps = new List<TimelineStep>();
                _timelines[layerName] = steps;
            }

            bool isBase = _baseCommands.Contains(step.Command);

            // Replace existing step with the same command on this layer (keep one per layer per command)
            int replaceIdx = -1;
            for (int i = 0; i < steps.Count; i++)
            {
                if (string.Equals(steps[i].Command, step.Command, StringComparison.OrdinalIgnoreCase))
                {
                    replaceIdx = i;
                    break;
                }
            }
            if (replaceIdx >= 0)
            {
                // An equivalent step is left in place, keeping its object; a different one takes
                // the same slot, so its position never changes.
                if (!steps[replaceIdx].IsEquivalent(step))
                    steps[replaceIdx] = step;
            }
            else if (isBase)
            {
                // Insert after the leading base commands (before operators like HOLE_FILL)
                int insertAt = 0;
                // Example: with [WALL_3D, FLOOR_3D, HOLE_FILL], a new CEILING_3D goes at index 2,
                // before HOLE_FILL. Base steps after the first operator do not move the insertion
                // point.
                for (int i = 0; i < steps.Count; i++)
                {
                    if (!_baseCommands.Contains(steps[i].Command)) break;
                    insertAt = i + 1;
                }
                steps.Insert(insertAt, step);
            }
            else
            {
                steps.Add(step);
            }

            // The whole store for every layer is rewritten on each change, not just this layer.
            SaveToDwg(db);
        }

        /// <summary>
        /// Rimuove lo step corrispondente a un comando. Restituisce true se rimosso.
        /// </summary>
        public static bool RemoveStep(Database db, string layerName, string command)
        {
            EnsureLoaded(db);
            // A null layer name makes TryGetValue throw here, unlike RecordStep which returns
            // early.
            if (!_timelines.TryGetValue(layerName, out var steps)) return false;
            var idx = steps.FindIndex(s => string.Equals(s.Command, command, StringComparison.OrdinalIgnoreCase));
            if (idx < 0) return false;
            steps.RemoveAt(idx);
            // An emptied layer is removed so HasTimeline and the saved data no longer list it.
            if (steps.Count == 0) _timelines.Remove(layerName);
            SaveToDwg(db);
            return true;
        }

        /// <summary>Clears the timeline for one layer and persists.</summary>
        public static void ClearTimeline(Database db, string layerName)
        {
            EnsureLoaded(db);
            if (_timelines.Remove(layerName))
                SaveToDwg(db);
        }

        /// <summary>Clears ALL timelines and persists.</summary>
        public static void ClearAll(Database db)
        {
            // Unlike the other mutators this does not load first; the cleared state is written to
            // db and marks it as loaded.
            _timelines.Clear();
            SaveToDwg(db);
        }

        // ── Classificazione comandi: base vs operatore ──
        // Base commands produce geometria nuova; Operator modifica geometria esistente
        private static readonly HashSet<string> _baseCommands = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "WALL_3D", "FLOOR_3D", "CEILING_3D", "PILLAR_3D", "COLUMN_3D", "ROOF_3D", "VROOF_3D", "RAMP_3D"
        };

        /// <summary>True se il comando è un base command (produce geometria).</summary>
        public static bool IsBaseCommand(string command)
            => _baseCommands.Contains(command);

        /// <summary>
        /// Restituisce comandi raggruppati per tipo (base prima, operatori dopo) per ogni layer.
        /// Ordine base: FLOOR_3D, WALL_3D, CEILING_3D, PILLAR_3D, COLUMN_3D, ROOF_3D, VROOF_3D, RAMP_3D
        /// </summary>
        public static (List<(string layer, TimelineStep step)> Base, List<(string layer, TimelineStep step)> Operators) GetExecutionPlan()
        {
            var baseCmds = new List<(string, TimelineStep)>();
            var opCmds = new List<(string, TimelineStep)>();
            // Steps are sorted by this order, not by their position in each layer; a base command
            // missing from the array sorts last.
            var baseOrder = new[] { "FLOOR_3D", "WALL_3D", "CEILING_3D", "PILLAR_3D", "COLUMN_3D", "ROOF_3D", "VROOF_3D", "RAMP_3D" };
            foreach (var kvp in _timelines)
            {
                foreach (var step in kvp.Value)
                {
                    if (_baseCommands.Contains(step.Command))
                        baseCmds.Add((kvp.Key, step));
                    else
                        opCmds.Add((kvp.Key, step));
                }
            }
            // Ordina base per priorità comando
            baseCmds.Sort((a, b) =>
            {
                int ia = Array.IndexOf(baseOrder, a.Item2.Command.ToUpperInvariant());
                int ib = Array.IndexOf(baseOrder, b.Item2.Command.ToUpperInvariant());
                if (ia < 0) ia = 999;
                if (ib < 0) ib = 999;
                return ia.CompareTo(ib);
            });
            return (baseCmds, opCmds);
        }

        // ── Ramp regen logic ──
        // Track last source hash per ramp to detect actual modifications before regenerating
        private static readonly Dictionary<string, string> _rampLastHashes
            = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static readonly HashSet<string> _regenSet
            = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Registra una rampa come candidata per il regen.</summary>
        public static void RegisterRamp(string layerName, string srcHandle)
        {
            // The key joins layer and handle with '|'; a layer name holding '|' could clash with
            // another pair.
            string key = MakeRampKey(layerName, srcHandle);
            // Registering again keeps an already stored hash; a new ramp starts with a null hash,
            // which no real hash matches.
            if (!_rampLastHashes.ContainsKey(key))
                _rampLastHashes[key] = null; // nessun hash noto
        }

        /// <summary>Ottiene l'ultimo hash memorizzato per la rampa.</summary>
        public static string GetLastHash(string layerName, string srcHandle)
        {
            _rampLastHashes.TryGetValue(MakeRampKey(layerName, srcHandle), out var h);
            return h;
        }

        /// <summary>Memorizza un nuovo hash per la rampa.</summary>
        public static void StoreHash(string layerName, string srcHandle, string hash)
        {
            _rampLastHashes[MakeRampKey(layerName, srcHandle)] = hash;
        }

        /// <summary>Marca una rampa come rigenerata in questo giro.</summary>
        public static void MarkRegenerated(string layerName, string srcHandle)
        {
            _regenSet.Add(MakeRampKey(layerName, srcHandle));
        }

        /// <summary>Verifica se una rampa è stata rigenerata in questo giro.</summary>
        public static bool IsRegenerated(string layerName, string srcHandle)
        {
            return _regenSet.Contains(MakeRampKey(layerName, srcHandle));
        }

        /// <summary>Rimuove la tracciatura di una rampa.</summary>
        public static void UnregisterRamp(string layerName, string srcHandle)
        {
            var key = MakeRampKey(layerName, srcHandle);
            _rampLastHashes.Remove(key);
            _regenSet.Remove(key);
        }

        /// <summary>Resetta il set di rigenerazione.</summary>
        public static void ClearRegenSet()
        {
            _regenSet.Clear();
        }

        private static string MakeRampKey(string layerName, string srcHandle)
            => layerName + "|" + srcHandle;

        // ============================================================
        // DWG PERSISTENCE
        // ============================================================

        private static void LoadFromDwg(Database db)
        {
            // Ramp hashes and the regenerated set are reset with the timelines, since they belong
            // to the previous drawing.
            _timelines.Clear();
            _rampLastHashes.Clear();
            _regenSet.Clear();
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
                // A drawing without the entry has no timelines; the transaction is still
                // committed.
                if (!nod.Contains(NOD_KEY)) { tr.Commit(); return; }

                var root = (DBDictionary)tr.GetObject(nod.GetAt(NOD_KEY), OpenMode.ForRead);
                foreach (DBDictionaryEntry entry in root)
                {
                    try
                    {
                        var xrec = (Xrecord)tr.GetObject(entry.Value, OpenMode.ForRead);
                        if (xrec.Data == null) continue;
                        var steps = new List<TimelineStep>();
                        foreach (TypedValue tv in xrec.Data.AsArray())
                        {
                            // Code 1 is accepted as well as the extended-data ASCII code that
                            // SaveToDwg writes.
                            if (tv.TypeCode == (short)DxfCode.ExtendedDataAsciiString || tv.TypeCode == 1)
                            {
                                var s = TimelineStep.Deserialize((string)tv.Value);
                                if (s != null) steps.Add(s);
                            }
                        }
                        // Layers whose record holds no readable step are not added.
                        if (steps.Count > 0)
                            _timelines[entry.Key] = steps;
                    }
                    catch { /* skip corrupt entries */ }
                }
                tr.Commit();
            }
        }

        /// <summary>
        /// Every write erases and rebuilds the whole root dictionary instead of updating single
        /// entries.
        /// </summary>
        private static void SaveToDwg(Database db)
        {
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);

                // Delete old root
                if (nod.Contains(NOD_KEY))
                {
                    var oldRoot = (DBDictionary)tr.GetObject(nod.GetAt(NOD_KEY), OpenMode.ForWrite);
                    var toErase = new List<ObjectId>();
                    foreach (DBDictionaryEntry e in oldRoot)
                        toErase.Add(e.Value);
                    foreach (var id in toErase)
                    {
                        // Failures erasing single records are ignored so the old root can still be
                        // erased and replaced.
                        try { ((DBObject)tr.GetObject(id, OpenMode.ForWrite)).Erase(); }
                        catch { }
                    }
                    ((DBObject)oldRoot).Erase();
                }

                // Create new root
                var root = new DBDictionary();
                // The new root is set under the same key after the old one is erased.
                nod.SetAt(NOD_KEY, root);
                tr.AddNewlyCreatedDBObject(root, true);

                foreach (var kv in _timelines)
                {
                    // Layers with no steps are not written, so they are absent after the next
                    // load.
                    if (kv.Value.Count == 0) continue;
                    var values = kv.Value.Select(s => new TypedValue((short)DxfCode.ExtendedDataAsciiString, s.Serialize())).ToArray();
                    var xrec = new Xrecord { Data = new ResultBuffer(values) };
                    root.SetAt(kv.Key, xrec);
                    tr.AddNewlyCreatedDBObject(xrec, true);
                }

                tr.Commit();
                // Saving also marks db as loaded, so a following EnsureLoaded on it does not
                // reload and overwrite the store.
                _loadedDbPtr = db.UnmanagedObject; // mark as loaded after save
            }
        }
    }
}
