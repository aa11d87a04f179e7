/*
 * Stores a price-list file path inside each drawing and uses it to load the shared price list when
 * a document becomes active. Save writes the path into an Xrecord under a custom dictionary in the
 * drawing's named objects dictionary. GetSavedPath reads it back and returns null when any piece
 * is missing or an error occurs. TryAutoLoad leaves the list alone when the manager already holds
 * items. Otherwise it parses the saved file, wraps its leaf nodes in a provider, registers that
 * provider and waits for the manager to load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvroTec.Modules.Compute.Integration;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Exception = System.Exception;

namespace EvroTec.Modules.Compute
{
    // Gestisce il riferimento al file prezziario salvato per documento.
    public static class PrezziarioDocRef
    {
        /// <summary>
        /// Save and GetSavedPath must use this key and the same "EvroTec_Compute" dictionary name,
        /// or a stored path is never found again.
        /// </summary>
        private const string XRecordKey = "PREZZIARIO_REF";

        /// <summary>
        /// Stores the path as a single string in an Xrecord under the "EvroTec_Compute" dictionary
        /// of the named objects dictionary. Empty or whitespace paths and a null database leave the
        /// drawing unchanged.
        /// </summary>
        public static void Save(Database db, string filePath)
        {
            if (db == null || string.IsNullOrWhiteSpace(filePath)) return;
            // Every failure, including lock and transaction errors, is swallowed here, so the
            // caller gets no signal that the path was not stored.
            try
            {
                // The lock is taken only when the database belongs to an open document; otherwise
                // FindDocument yields null, a using statement accepts null, and the write goes
                // ahead unlocked.
                using (FindDocument(db)?.LockDocument())
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    var dict = GetOrCreateBimDict(db, tr);
                    // GetSavedPath reads only the first value and casts it to string, so the path
                    // must stay the first and only text entry.
                    var data = new ResultBuffer(new TypedValue(1, filePath));
                    if (dict.Contains(XRecordKey))
                    {
                        // An existing record is overwritten in place, so each drawing keeps at
                        // most one path.
                        var xr = (Xrecord)tr.GetObject(dict.GetAt(XRecordKey), OpenMode.ForWrite);
                        xr.Data = data;
                    }
                    else
                    {
                        var xr = new Xrecord { Data = data };
                        dict.SetAt(XRecordKey, xr);
                        tr.AddNewlyCreatedDBObject(xr, true);
                    }
                    tr.Commit();
                }
            }
            catch { }
        }

        public static string? GetSavedPath(Database db)
        {
            if (db == null) return null;
            try
            {
                // An open-close transaction is enough because nothing is written, and no document
                // lock is taken for the read.
                using var tr = db.TransactionManager.StartOpenCloseTransaction();
                var named   = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
                if (!named.Contains("EvroTec_Compute")) return null;
                var bimDict = (DBDictionary)tr.GetObject(named.GetAt("EvroTec_Compute"), OpenMode.ForRead);
                if (!bimDict.Contains(XRecordKey)) return null;
                var xr      = (Xrecord)tr.GetObject(bimDict.GetAt(XRecordKey), OpenMode.ForRead);
                var data    = xr.Data?.AsArray();
                // An empty record, or a first value that is not a string, gives null.
                return data?.Length > 0 ? data[0].Value as string : null;
            }
            catch { return null; }
        }

        /// <summary>
        /// Returns true when items were already present or the file loaded without throwing. It
        /// returns false for a null database, no saved path, a missing file or a load exception.
        /// The silent flag only suppresses messages.
        /// </summary>
        public static bool TryAutoLoad(Database db, bool silent = false)
        {
            if (db == null) return false;
            // Items already in the manager, from any document or source, count as loaded, so this
            // drawing's own saved path is not read.
            if (PrezziarioManager.GetAll().Count > 0) return true;

            var path = GetSavedPath(db);
            if (string.IsNullOrEmpty(path)) return false;
            var ed = FindDocument(db)?.Editor;

            if (!File.Exists(path))
            {
                if (!silent) ed?.WriteMessage($"\n[Prezziario] File non trovato: {path}\nUsare PREZZIARIO_LOAD per selezionare un nuovo file.\n");
                return false;
            }

            try
            {
                // RegisterProvider clears the manager's loaded flag, so the next call really
                // fetches this provider's items instead of returning early.
                PrezziarioManager.RegisterProvider(new QxmlFileProvider(QxmlPrezziarioLoader.Load(path)));
                // Blocks the calling thread until the manager has fetched the items and rebuilt
                // its caches.
                PrezziarioManager.EnsureLoadedAsync().GetAwaiter().GetResult();
                if (!silent) ed?.WriteMessage($"\n[Prezziario] Auto-caricato: {Path.GetFileName(path)} ({PrezziarioManager.GetAll().Count} voci)\n");
                return true;
            }
            catch (Exception ex)
            {
                if (!silent) ed?.WriteMessage($"\n[Prezziario] Errore auto-load: {ex.Message}\n");
                return false;
            }
        }

        public static void RegisterDocumentHooks()
        {
            var dm = AcApp.DocumentManager;
            // Removing before adding keeps a single subscription when this is called more than
            // once.
            dm.DocumentActivated -= OnDocumentActivated;
            dm.DocumentActivated += OnDocumentActivated;
        }

        private static void OnDocumentActivated(object? sender, DocumentCollectionEventArgs e)
        {
            try
            {
                if (e.Document?.Database == null) return;
                // Runs non-silently, so messages go to the activated document's editor; exceptions
                // stay inside the handler and do not escape the event.
                TryAutoLoad(e.Document.Database);
            }
            catch { }
        }

        /// <summary>
        /// The named objects dictionary is opened for write only when the child dictionary has to
        /// be created.
        /// </summary>
        private static DBDictionary GetOrCreateBimDict(Database db, Transaction tr)
        {
            var named = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
            if (named.Contains("EvroTec_Compute"))
                return (DBDictionary)tr.GetObject(named.GetAt("EvroTec_Compute"), OpenMode.ForWrite);
            var nw = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
            var dict = new DBDictionary();
            nw.SetAt("EvroTec_Compute", dict);
            tr.AddNewlyCreatedDBObject(dict, true);
            return dict;
        }

        private static Document? FindDocument(Database db)
        {
            // Documents are compared by database reference in a linear scan.
            foreach (Document d in AcApp.DocumentManager)
                if (d.Database == db) return d;
            return null;
        }

        // Wrapper per il formato QXML del PREZZIARIO_LOAD
        private sealed class QxmlFileProvider : IPrezziarioProvider
        {
            private readonly IReadOnlyList<PrezziarioItem> _items;
            public QxmlFileProvider(QxmlPrezziario qxml)
            {
                // Only leaf nodes become items. The list is built once here, so every later call
                // returns this same snapshot.
                _items = qxml.LeafNodes.Select(n => new PrezziarioItem(
                    n.Code, n.Descr, n.UM, n.Price, null)).ToList().AsReadOnly();
            }
            public System.Threading.Tasks.Task<IReadOnlyList<PrezziarioItem>> GetItemsAsync(System.Threading.CancellationToken ct = default)
                => System.Threading.Tasks.Task.FromResult(_items);
            /// <summary>
            /// Matches codes case-insensitively like the manager's cache; with duplicates this
            /// returns the first match, while the manager's dictionary keeps the last.
            /// </summary>
            public System.Threading.Tasks.Task<PrezziarioItem?> FindByCodeAsync(string code, System.Threading.CancellationToken ct = default)
                => System.Threading.Tasks.Task.FromResult(_items.FirstOrDefault(i => string.Equals(i.Code, code, StringComparison.OrdinalIgnoreCase)));
        }
    }
}
