/*
 * Stores text on AutoCAD database objects by following the path extension dictionary, then an
 * application subdictionary, then a key, to reach an Xrecord. On write, the text is UTF-8 encoded
 * and GZip compressed, then split into 127-byte binary chunks placed after an Int32 holding the
 * original character count. On read, the chunks are joined in order, decompressed, and checked
 * against that count. Every method works inside the caller's transaction, and committing it is
 * left to the caller.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System.IO.Compression;

namespace Norrimex.Class.Support
{
    public static class AnXrecordDataHelper
    {
        /// <summary>
        /// Numero massimo di byte per singolo TypedValue 310.
        /// Il dato viene prima compresso (GZip), poi suddiviso in chunk
        /// di al massimo 127 byte grezzi.
        /// </summary>
        private const int ChunkSize = 127;

        // -----------------------------------------------------------------------
        // SCRITTURA
        // -----------------------------------------------------------------------

        /// <summary>
        /// Scrive una stringa su un Xrecord gerarchico:
        ///   ExtensionDictionary → Applicazione → chiave → Xrecord
        ///
        /// Strategia TypedValue 310 + codice 90:
        ///   [0] → lunghezza originale in caratteri (per verifica dopo la decompressione)
        ///   [1..] → chunk di max 127 byte ciascuno
        /// </summary>
        public static bool SetData(ObjectId objId, string csApp, string csKey, string csData, Transaction tr, Database db)
        {
            // Both names become dictionary keys, so null or empty names are rejected before
            // anything is opened.
            if (string.IsNullOrEmpty(csApp)) throw new ArgumentException("csApp");
            if (string.IsNullOrEmpty(csKey)) throw new ArgumentException("csKey");

            // The object is opened for write because it may need a new extension dictionary.
            DBObject ent = tr.GetObject(objId, OpenMode.ForWrite);
            if (ent == null) return false;

            if (ent.ExtensionDictionary == ObjectId.Null)
                ent.CreateExtensionDictionary();

            // The application subdictionary is reused when present, so several keys can share one
            // application.
            DBDictionary extDict = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForWrite);
            DBDictionary appDict = GetOrCreateSubDictionary(extDict, csApp, tr);

            // Costruisce il ResultBuffer: prima la lunghezza originale, poi i chunk
            ResultBuffer rb = BuildResultBuffer(Compress(csData), csData.Length);

            // An existing Xrecord gets its data replaced in place, so its ObjectId stays the same.
            if (appDict.Contains(csKey))
            {
                Xrecord existing = (Xrecord)tr.GetObject(appDict.GetAt(csKey), OpenMode.ForWrite);
                existing.Data = rb;
            }
            else
            {
                Xrecord xrec = new Xrecord { Data = rb };
                appDict.SetAt(csKey, xrec);
                // A new Xrecord must be registered with the transaction, or it is not committed
                // along with it.
                tr.AddNewlyCreatedDBObject(xrec, true);
            }

            return true;
        }

        // -----------------------------------------------------------------------
        // LETTURA
        // -----------------------------------------------------------------------

        /// <summary>
        /// Legge una stringa da un Xrecord gerarchico.
        /// Restituisce null se il dizionario o la chiave non esistono.
        /// </summary>
        public static string GetData(ObjectId objId, string csApp, string csKey, Transaction tr)
        {
            // Missing levels return null at each step, and reading never creates dictionaries.
            DBObject ent = tr.GetObject(objId, OpenMode.ForRead);
            if (ent.ExtensionDictionary == ObjectId.Null) return null;

            DBDictionary extDict = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
            if (!extDict.Contains(csApp)) return null;

            DBDictionary appDict = (DBDictionary)tr.GetObject(extDict.GetAt(csApp), OpenMode.ForRead);
            if (!appDict.Contains(csKey)) return null;

            Xrecord xrec = (Xrecord)tr.GetObject(appDict.GetAt(csKey), OpenMode.ForRead);
            using MemoryStream ms = new MemoryStream();
            // The value -1 marks a missing Int32 entry, and in that case the length check below is
            // skipped.
            int originalLength = -1;

            // Chunks are appended in buffer order, which rebuilds the single GZip stream that was
            // split on write.
            foreach (TypedValue tv in xrec.Data)
            {
                if (tv.TypeCode == (int)DxfCode.Int32)
                {
                    originalLength = (int)tv.Value;
                }
                else if (tv.TypeCode == (int)DxfCode.BinaryChunk)
                {
                    byte[] chunk = (byte[])tv.Value;
                    ms.Write(chunk, 0, chunk.Length);
                }
            }

            string value = Decompress(ms.ToArray());
            // The count is in UTF-16 characters, not bytes. For example, "città" stores 5 even
            // though it takes 6 UTF-8 bytes, and any mismatch throws.
            if (originalLength >= 0 && value.Length != originalLength)
                throw new InvalidDataException(
                    $"Lunghezza dati incoerente per {csApp}/{csKey}: attesi {originalLength}, letti {value.Length}.");
            return value;
        }

        // -----------------------------------------------------------------------
        // RIMOZIONE
        // -----------------------------------------------------------------------

        /// <summary>
        /// Rimuove la chiave indicata e cancella l'oggetto associato.
        /// </summary>
        public static bool RemoveData(ObjectId objId, string csApp, string csKey, Transaction tr)
        {
            DBObject ent = tr.GetObject(objId, OpenMode.ForRead);
            if (ent.ExtensionDictionary == ObjectId.Null) return false;

            // The extension dictionary and the application subdictionary are opened for write only
            // after the previous level is confirmed to exist.
            DBDictionary extDict = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForWrite);
            if (!extDict.Contains(csApp)) return false;

            DBDictionary appDict = (DBDictionary)tr.GetObject(extDict.GetAt(csApp), OpenMode.ForWrite);
            if (!appDict.Contains(csKey)) return false;

            ObjectId xrecId = appDict.GetAt(csKey);
            // The entry is detached from the dictionary first and the Xrecord is then erased. If
            // any level is missing, nothing changes and the method returns false.
            appDict.Remove(xrecId);

            DBObject xrec = tr.GetObject(xrecId, OpenMode.ForWrite);
            xrec.Erase();

            return true;
        }

        // -----------------------------------------------------------------------
        // UTILITY PRIVATE
        // -----------------------------------------------------------------------

        private static DBDictionary GetOrCreateSubDictionary(DBDictionary parent, string name, Transaction tr)
        {
            if (parent.Contains(name))
                return (DBDictionary)tr.GetObject(parent.GetAt(name), OpenMode.ForWrite);

            // A new subdictionary is added to its parent and to the transaction, and is then
            // returned already open for write.
            DBDictionary sub = new DBDictionary();
            parent.SetAt(name, sub);
            tr.AddNewlyCreatedDBObject(sub, true);
            return sub;
        }

        private static ResultBuffer BuildResultBuffer(byte[] compressed, int originalLength)
        {
            ResultBuffer rb = new ResultBuffer();
            rb.Add(new TypedValue((int)DxfCode.Int32, originalLength));

            // With 300 compressed bytes, the loop makes chunks of 127, 127 and 46, so the buffer
            // holds four TypedValues including the length entry.
            int offset = 0;
            while (offset < compressed.Length)
            {
                int size = Math.Min(ChunkSize, compressed.Length - offset);
                byte[] chunk = new byte[size];
                Array.Copy(compressed, offset, chunk, 0, size);
                rb.Add(new TypedValue((int)DxfCode.BinaryChunk, chunk));
                offset += size;
            }

            return rb;
        }

        // -----------------------------------------------------------------------
        // COMPRESSIONE / DECOMPRESSIONE
        // -----------------------------------------------------------------------

        private static byte[] Compress(string text)
        {
            // A null input is encoded as an empty string, and compressing it still produces GZip
            // header bytes.
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text ?? string.Empty);
            using MemoryStream output = new MemoryStream();
            // The GZip stream is disposed before ToArray so its trailer is written, and leaveOpen
            // keeps the output stream readable.
            using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress, leaveOpen: true))
                gzip.Write(bytes, 0, bytes.Length);
            return output.ToArray();
        }

        private static string Decompress(byte[] compressed)
        {
            // An empty array, such as from a record with no chunks, becomes an empty string
            // without invoking GZip.
            if (compressed.Length == 0) return string.Empty;

            using MemoryStream input = new MemoryStream(compressed);
            using GZipStream gzip = new GZipStream(input, CompressionMode.Decompress);
            using MemoryStream output = new MemoryStream();
            gzip.CopyTo(output);
            return System.Text.Encoding.UTF8.GetString(output.ToArray());
        }
    }
}
