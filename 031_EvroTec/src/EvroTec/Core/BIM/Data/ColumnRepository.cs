using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Data
{
    /// <summary>
    /// Lettura, scrittura e cache delle proprietà architettoniche del pilastro.
    /// Tutta l'I/O passa da DictionaryExtensions.
    /// </summary>
    public static class ColumnRepository
    {
        /// <summary>
        /// Extension-dictionary key for the column record; Load, Save and HasColumnData must all
        /// use the same value or existing drawings stop being recognised as columns.
        /// </summary>
        private const string KEY = "BIM_PILASTRO";

        // -------------------------------------------------------------------------
        // Accesso atomico (load dal DWG ed emit al save)
        // -------------------------------------------------------------------------

        /// <summary>Carica il modello del pilastro leggendo il DWG. Restituisce null se l'entità non è un pilastro reale.</summary>
        public static ColumnModel Load(Transaction tr, ObjectId id)
        {
            Entity obj = (Entity)tr.GetObject(id, OpenMode.ForRead);
            ResultBuffer rb = obj.GetXRecordData(tr, KEY);
            if (rb == null) return null;

            // Values are copied out before the buffer is disposed, so the array stays usable after
            // Dispose.
            TypedValue[] data = rb.AsArray();
            rb.Dispose();

            // Struttura: [String "PILASTRO", String StyleName, double BaseOffset, double TopOffset, double Rotation]
            if (data.Length < 4) return null;
            // The leading "PILASTRO" tag separates a column record from any other record stored
            // under the same key; anything else yields null rather than a half-built model.
            if ((string)data[0].Value != "PILASTRO") return null;

            var m = new ColumnModel
            {
                StyleName = (string)data[1].Value,
                BaseOffset = (double)data[2].Value,
                TopOffset = (double)data[3].Value,
            };

            // Rotation is the optional fifth value: a four-value record still loads, and Rotation
            // keeps the model's default. Save always writes all five.
            if (data.Length >= 5) m.Rotation = (double)data[4].Value;

            // A failed load returns early and leaves any earlier cache entry for this id in place,
            // so Peek can still return data that is no longer in the drawing.
            _cache[id] = m;
            return m;
        }

        /// <summary>Salva il modello del pilastro: scrive l'XRecord nel dizionario estensioni dell'entità e aggiorna la cache.</summary>
        public static void Save(Transaction tr, ObjectId id, ColumnModel model)
        {
            // Opening for write is needed because SetXRecord may create the extension dictionary
            // on the entity itself.
            Entity obj = (Entity)tr.GetObject(id, OpenMode.ForWrite);

            // The field order here must match the index order Load reads (tag, style, base, top,
            // rotation). A null StyleName is stored as an empty string, so it reads back as ""
            // rather than null.
            using (var rb = new ResultBuffer(
                new TypedValue((int)DxfCode.Text, "PILASTRO"),
                new TypedValue((int)DxfCode.Text, model.StyleName ?? ""),
                new TypedValue((int)DxfCode.Real, model.BaseOffset),
                new TypedValue((int)DxfCode.Real, model.TopOffset),
                new TypedValue((int)DxfCode.Real, model.Rotation)))
            {
                obj.SetXRecord(tr, KEY, rb);
            }

            // The cache holds the caller's instance rather than a copy, so later changes to the
            // model show up through Peek before the next save.
            _cache[id] = model;
        }

        // -------------------------------------------------------------------------
        // Query
        // -------------------------------------------------------------------------

        /// <summary>Vero se l'entità ha i dati architettonici di un pilastro.</summary>
        public static bool HasColumnData(ObjectId id, Transaction tr)
        {
            var rb = ((Entity)tr.GetObject(id, OpenMode.ForRead)).GetXRecordData(tr, KEY);
            if (rb != null) { rb.Dispose(); return true; }
            return false;
        }

        /// <summary>Cache-first: ritorna i dati senza aprire transazioni. Null se non in cache.</summary>
        public static ColumnModel Peek(ObjectId id)
            => _cache.TryGetValue(id, out var m) ? m : null;

        // -------------------------------------------------------------------------
        // Cache maintenance
        // -------------------------------------------------------------------------

        private static readonly Dictionary<ObjectId, ColumnModel> _cache = new Dictionary<ObjectId, ColumnModel>();

        /// <summary>Scorre Model Space e popola la cache scartando l'I/O nelle operazioni successive.</summary>
        public static void RebuildCache(Database db)
        {
            // The cache is emptied first, so entities that have lost their column data since the
            // last rebuild drop out of the cache.
            _cache.Clear();
            // Only Load reads through this transaction and nothing is written, so it is never
            // committed.
            using var tr = db.TransactionManager.StartOpenCloseTransaction();
            var btr = (BlockTableRecord)tr.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

            // Si considerano solo le curve
            var polyClass = Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(Curve));
            // The class test uses the ObjectId alone, so non-curve entities are never opened.
            // Curves without column data make Load return null and are skipped.
            foreach (ObjectId id in btr)
                if (id.ObjectClass.IsDerivedFrom(polyClass))
                    Load(tr, id);
        }

        /// <summary>Svuota la cache.</summary>
        public static void ClearCache() => _cache.Clear();

        /// <summary>
        /// Restituisce tutti i pilastri (curve con dati BIM_PILASTRO) sul layer indicato.
        /// </summary>
        public static List<(ObjectId Id, ColumnModel Model)>
            GetColumnsOnLayer(Database db, Transaction tr, string layerName)
        {
            var btr = (BlockTableRecord)tr.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

            var polyClass = Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(Curve));
            var result = new List<(ObjectId, ColumnModel)>();

            foreach (ObjectId id in btr)
            {
                if (!id.ObjectClass.IsDerivedFrom(polyClass)) continue;

                var ent = (Entity)tr.GetObject(id, OpenMode.ForRead);
                // Layer names are compared ignoring case, so "P1" and "p1" count as the same floor
                // layer.
                if (!ent.Layer.Equals(layerName, StringComparison.OrdinalIgnoreCase)) continue;

                // Each match also refreshes the cache through Load.
                var model = ColumnRepository.Load(tr, id);
                if (model != null) result.Add((id, model));
            }

            return result;
        }
    }
}
