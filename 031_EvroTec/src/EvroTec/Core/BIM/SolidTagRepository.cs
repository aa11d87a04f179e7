using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using System;

namespace EvroTec.Core.BIM
{
    // =========================================================
    // SolidTag — dati salvati come Xrecord nell'ExtensionDictionary
    // =========================================================
    //
    // SONO I DATI IFC AUTORATI DEL MODELLO — trattateli come un database.
    //
    // Struttura Xrecord (chiave 'BIM_SOLID_TAG'):
    //   Code(1) = IFC type   : "IfcWall" | "IfcColumn" | ...
    //   Code(1) = Description: testo libero (es. nome specifico)
    //   Code(1) = Level      : nome del piano (es. "Piano1", "Tetto")
    //   Code(90)= Version    : int32 — versione schema (ora 1)
    //
    public sealed record SolidTagParams(
        string IfcType,
        string Description,
        string Level
    );

    // =========================================================
    // SolidTag — costanti e helper Xrecord
    // =========================================================
    public static class SolidTagRepository
    {
        public const string XRecKey = "BIM_SOLID_TAG";

        // Indici nel ResultBuffer salvato — ordine FONDAMENTALE, non cambiare.
        private const int IdxIfcType     = 0;
        /// <summary>
        /// These positions match the TypedValue order written by Save; Load reads values by
        /// position, not by DXF code.
        /// </summary>
        private const int IdxDescription = 1;
        private const int IdxLevel       = 2;
        private const int IdxVersion     = 3;
        /// <summary>
        /// Written into every tag as the fourth value; Load only requires that the value exists and
        /// does not compare it.
        /// </summary>
        private const int CurrentVersion = 1;

        // =====================================================
        // Upsert — salva o aggiorna il tag su un Solid3d
        // =====================================================
        public static void Save(Transaction tr, DBObject obj, SolidTagParams p)
        {
            // Crea ExtensionDictionary se non esiste
            if (obj.ExtensionDictionary == ObjectId.Null)
                obj.CreateExtensionDictionary();

            // Opening for write needs the owning object open for write as well, as in the batch
            // command, which opens each solid ForWrite.
            var extDict = (DBDictionary)tr.GetObject(
                obj.ExtensionDictionary, OpenMode.ForWrite);

            // Rimuove tag precedente se presente
            if (extDict.Contains(XRecKey))
            {
                // The old record is erased before SetAt so a single entry stays under the key;
                // calling Save twice leaves one tag with the latest values.
                var old = (Xrecord)tr.GetObject(extDict.GetAt(XRecKey), OpenMode.ForWrite);
                old.Erase();
            }

            // Crea nuovo Xrecord
            var xrec = new Xrecord { XlateReferences = true };
            // Every field is stored as Text, so a null Description or Level is handed to the
            // ResultBuffer as null.
            xrec.Data = new ResultBuffer(
                new TypedValue((int)DxfCode.Text, p.IfcType),
                new TypedValue((int)DxfCode.Text, p.Description),
                new TypedValue((int)DxfCode.Text, p.Level),
                new TypedValue((int)DxfCode.Int32, CurrentVersion)
            );

            extDict.SetAt(XRecKey, xrec);
            // Registers the record with the transaction; it is saved only if the caller commits.
            tr.AddNewlyCreatedDBObject(xrec, add: true);
        }

        // =====================================================
        // Load — legge il tag da un Solid3d (null se non presente)
        // =====================================================
        public static SolidTagParams? Load(Transaction tr, DBObject obj)
        {
            if (obj.ExtensionDictionary == ObjectId.Null)
                return null;

            var extDict = (DBDictionary)tr.GetObject(
                obj.ExtensionDictionary, OpenMode.ForRead);

            if (!extDict.Contains(XRecKey))
                return null;

            var xrec = (Xrecord)tr.GetObject(extDict.GetAt(XRecKey), OpenMode.ForRead);
            var buf  = xrec.Data?.AsArray();
            // Fewer than four values means the record is not in this layout, so it counts as no
            // tag.
            if (buf == null || buf.Length < 4) return null;

            try
            {
                string iftc  = (string)buf[IdxIfcType].Value;
                string desc  = (string)buf[IdxDescription].Value;
                string level = (string)buf[IdxLevel].Value;

                // An empty IFC type counts as untagged even though IsTagged would still report the
                // key as present.
                if (string.IsNullOrEmpty(iftc)) return null;

                return new SolidTagParams(iftc, desc, level);
            }
            catch { return null; }
        }

        // =====================================================
        // IsTagged — controlla se esiste il tag senza caricarlo
        // =====================================================
        public static bool IsTagged(Transaction tr, DBObject obj)
        {
            if (obj.ExtensionDictionary == ObjectId.Null)
                return false;

            var extDict = (DBDictionary)tr.GetObject(
                obj.ExtensionDictionary, OpenMode.ForRead);

            // Only checks that the key exists, not that its content is readable, so it can return
            // true where Load returns null.
            return extDict.Contains(XRecKey);
        }

        // =====================================================
        // Remove — elimina il tag dall'oggetto
        // =====================================================
        public static bool Remove(Transaction tr, DBObject obj)
        {
            // Without an extension dictionary there is nothing to remove; the method reports false
            // and does not create one.
            if (obj.ExtensionDictionary == ObjectId.Null)
                return false;

            var extDict = (DBDictionary)tr.GetObject(
                obj.ExtensionDictionary, OpenMode.ForWrite);

            if (!extDict.Contains(XRecKey))
                return false;

            var xrec = (Xrecord)tr.GetObject(extDict.GetAt(XRecKey), OpenMode.ForWrite);
            // Only the Xrecord is erased; the extension dictionary stays on the object, possibly
            // empty.
            xrec.Erase();
            return true;
        }
    }
}
