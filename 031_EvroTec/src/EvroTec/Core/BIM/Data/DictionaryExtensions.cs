using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Core.BIM.Data
{
    /// <summary>
    /// Metodi di estensione per leggere/scrivere XRecord nel Dizionario Estensioni
    /// di qualunque DBObject. Il dizionario "MelteRex_BIM_Data" viene creato
    /// on-demand in modalità scrittura.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Every BIM record lives under this sub-dictionary of the entity's extension dictionary,
        /// so it stays separate from other data stored there.
        /// </summary>
        private const string MainDictName = "MelteRex_BIM_Data";

        /// <summary>Apre il sotto-dizionario MelteRex_BIM_Data: in scrittura, creandolo se manca, con createMsg true; in lettura altrimenti.</summary>
        public static DBDictionary GetMelteRexDictionary(this DBObject obj, Transaction tr, bool createMsg = false)
        {
            // Read-only callers (createMsg false) never create anything, so reading an entity with
            // no data leaves the drawing unchanged.
            if (obj.ExtensionDictionary == ObjectId.Null)
            {
                if (!createMsg) return null;
                // CreateExtensionDictionary needs the object to be open for write; callers that
                // pass true open it ForWrite first.
                obj.CreateExtensionDictionary();
            }

            var extDict = (DBDictionary)tr.GetObject(obj.ExtensionDictionary, OpenMode.ForRead);

            // An existing sub-dictionary is returned open for write to writers (createMsg true)
            // and open for read to readers, so one method serves both Get and Set.
            if (extDict.Contains(MainDictName))
                return (DBDictionary)tr.GetObject(extDict.GetAt(MainDictName), createMsg ? OpenMode.ForWrite : OpenMode.ForRead);

            if (!createMsg) return null;

            // The extension dictionary was opened for read and must be upgraded before SetAt can
            // add the sub-dictionary.
            extDict.UpgradeOpen();
            var newDict = new DBDictionary();
            extDict.SetAt(MainDictName, newDict);
            // Without this the new dictionary would not be committed with the transaction.
            tr.AddNewlyCreatedDBObject(newDict, true);
            return newDict;
        }

        /// <summary>Scrive un buffer generico (lista di TypedValue) sotto la chiave specificata. Sovrascrive se esiste.</summary>
        public static void SetXRecord(this DBObject obj, Transaction tr, string key, ResultBuffer data)
        {
            var archDict = obj.GetMelteRexDictionary(tr, createMsg: true);
            if (archDict == null) return;

            if (archDict.Contains(key))
            {
                var existing = (Xrecord)tr.GetObject(archDict.GetAt(key), OpenMode.ForWrite);
                // Overwriting Data keeps the same Xrecord object instead of removing it and
                // creating a new one.
                existing.Data = data;
            }
            else
            {
                var xRec = new Xrecord { Data = data };
                archDict.SetAt(key, xRec);
                tr.AddNewlyCreatedDBObject(xRec, true);
            }
        }

        /// <summary>Legge il buffer XRecord sotto la chiave. Restituisce null se non trovato.</summary>
        public static ResultBuffer GetXRecordData(this DBObject obj, Transaction tr, string key)
        {
            var archDict = obj.GetMelteRexDictionary(tr, createMsg: false);
            if (archDict == null || !archDict.Contains(key)) return null;

            var xRec = (Xrecord)tr.GetObject(archDict.GetAt(key), OpenMode.ForRead);
            // The caller owns the returned buffer and disposes it; a missing dictionary or key
            // gives null.
            return xRec.Data;
        }
        
        /// <summary>Cancella l'XRecord sotto la <paramref name="key"/> se presente.</summary>
        public static void RemoveXRecord(this DBObject obj, Transaction tr, string key)
        {
            var archDict = obj.GetMelteRexDictionary(tr, createMsg: false);
            if (archDict != null && archDict.Contains(key))
            {
                // Remove needs write access; the check avoids upgrading an object that is already
                // write-enabled.
                if (!archDict.IsWriteEnabled) archDict.UpgradeOpen();
                archDict.Remove(key);
            }
        }
    }
}
