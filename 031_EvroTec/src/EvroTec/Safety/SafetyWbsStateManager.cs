using System;
using System.Collections.Generic;


using System.Text.Json;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Safety
{
    /// <summary>Stato di inclusione/completamento di un nodo WBS.</summary>
    public sealed class WbsNodeState
    {
        /// <summary>Se false, la voce è un "falso positivo" eliminata dalla checklist.</summary>
        public bool IsIncluded { get; set; } = true;

        /// <summary>Motivazione dell'esclusione.</summary>
        public string? ExclusionReason { get; set; }

        /// <summary>Completamento 0-100.</summary>
        public int Completion { get; set; }
    }

    /// <summary>
    /// Manager dello stato WBS — separato completamente dai dati geometrici BIM.
    /// Salva lo stato di inclusione nel Named Objects Dictionary del DWG come Xrecord (JSON).
    /// </summary>
    public static class SafetyWbsStateManager
    {
        /// <summary>
        /// NodKeyCompletion is never read or written here; completion is stored with inclusion
        /// inside the same JSON record.
        /// </summary>
        private const string NodKeyInclusion = "SAFETY_WBS_INCLUSION";
        private const string NodKeyCompletion = "SAFETY_WBS_COMPLETION";

        /// <summary>Carica lo stato WBS dal DWG corrente (se presente).</summary>
        public static Dictionary<string, WbsNodeState> LoadState(Database db)
        {
            try
            {
                // Open-close transaction: read only, no document lock taken.
                using (var tr = db.TransactionManager.StartOpenCloseTransaction())
                {
                    var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
                    if (!nod.Contains(NodKeyInclusion))
                    {
                        tr.Commit();
                        return new Dictionary<string, WbsNodeState>();
                    }

                    var xr = (Xrecord)tr.GetObject(nod.GetAt(NodKeyInclusion), OpenMode.ForRead);
                    var values = xr.Data?.AsArray();
                    tr.Commit();
                    // A missing key, an empty record, bad JSON or any exception all return an
                    // empty state; callers cannot tell them apart.
                    if (values == null || values.Length == 0)
                        return new Dictionary<string, WbsNodeState>();
                    // Only the first typed value is read; its text is the whole state dictionary
                    // as JSON.
                    string json = (values[0].Value as string) ?? "{}";
                    return JsonSerializer.Deserialize<Dictionary<string, WbsNodeState>>(json)
                        ?? new Dictionary<string, WbsNodeState>();
                }
            }
            catch { return new Dictionary<string, WbsNodeState>(); }
        }

        /// <summary>Salva lo stato WBS nel DWG (persistente tra sessioni).</summary>
        public static void SaveState(Database db, Dictionary<string, WbsNodeState> state)
        {
            // Null or disposed input returns silently with nothing saved.
            if (db is null || state is null) return;

            // Guard: non tentare se il database è già stato disposed
            if (db.IsDisposed) return;

            try
            {
                string json = JsonSerializer.Serialize(state);

                // Cerca il documento che contiene il database per poterlo bloccare
                Document? doc = null;
                // Writing needs a document lock, so the database must belong to an open document;
                // a database with no document is not saved.
                foreach (Document d in Application.DocumentManager)
                {
                    if (!d.IsDisposed && d.Database == db) { doc = d; break; }
                }

                if (doc is null || doc.IsDisposed) return;

                using var docLock = doc.LockDocument();
                using var tr = db.TransactionManager.StartTransaction();

                var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
                Xrecord xr;
                // The record is reused when present, so each save replaces the whole JSON and the
                // record never accumulates entries.
                if (nod.Contains(NodKeyInclusion))
                    xr = (Xrecord)tr.GetObject(nod.GetAt(NodKeyInclusion), OpenMode.ForWrite);
                else
                {
                    xr = new Xrecord();
                    nod.SetAt(NodKeyInclusion, xr);
                    tr.AddNewlyCreatedDBObject(xr, true);
                }

                xr.Data = new ResultBuffer(new TypedValue((int)DxfCode.Text, json));
                tr.Commit();
            }
            catch { /* Non bloccare la UI per un fallimento di persistenza */ }
        }

        /// <summary>
        /// Load, change one node, save the whole map: any concurrent edit between load and save is
        /// overwritten.
        /// </summary>
        public static void SetInclusion(Database db, string nodeId, bool included, string? exclusionReason = null)
        {
            var state = LoadState(db);
            // A new node starts included with completion 0; passing no reason clears any earlier
            // reason.
            if (!state.TryGetValue(nodeId, out var node)) node = new WbsNodeState();
            node.IsIncluded = included;
            node.ExclusionReason = exclusionReason;
            state[nodeId] = node;
            SaveState(db, state);
        }

        public static void SetCompletion(Database db, string nodeId, CompletionState completion)
        {
            var state = LoadState(db);
            if (!state.TryGetValue(nodeId, out var node)) node = new WbsNodeState();
            // Stores the enum's numeric value, so the 0-100 range holds only if the
            // CompletionState values stay in it.
            node.Completion = (int)completion;
            state[nodeId] = node;
            SaveState(db, state);
        }
    }
}
