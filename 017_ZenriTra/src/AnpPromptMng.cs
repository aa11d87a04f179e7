/*
 * Static helpers for an AutoCAD plug-in that work on the active drawing's database: they store and
 * read string values as Xrecords in the named objects dictionary, pull the preview bitmap out of a
 * DWG file, look objects up by ObjectId or by handle, set colour and layer, and move entities to Z
 * = 0. The methods come in two families. One family locks the active document and runs its own
 * short transaction. The other ("Tr", "Transaction", "OneTr" or a Transaction parameter) reuses a
 * transaction the caller already holds, either passed in or shared through AnpTransactionMng.m_ta
 * and m_cCurDB, so that transaction must be open before the call and committed by its owner. Most
 * lookups report failure by returning false or null.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace ZenriTra;

public partial class AnpPromptMng
{
    /// <summary>
    /// Stores csVarValue as a single text item (DXF group code 1) in an Xrecord keyed by csVarName
    /// in the named objects dictionary. It uses the shared AnpTransactionMng transaction, so
    /// nothing is saved until that transaction's owner commits.
    /// </summary>
    public static void WriteToDbDictionaryTransaction(string csVarName, string csVarValue)
    {
        try
        {
            // Both shared fields must already be set by AnpTransactionMng; this method neither
            // locks the document nor starts a transaction.
            var ta = AnpTransactionMng.m_ta;
            var dataBase = AnpTransactionMng.m_cCurDB;
            var namedObjDict =
                (DBDictionary)ta.GetObject(dataBase.NamedObjectsDictionaryId, OpenMode.ForWrite);
            // An existing entry is removed first and then replaced with a fresh Xrecord, so
            // writing a name twice leaves one entry holding the latest value.
            if (namedObjDict.Contains(csVarName))
            {
                var cObjId = namedObjDict.GetAt(csVarName);
                namedObjDict.Remove(cObjId);
                var xrec = new Xrecord();
                xrec.Data = new ResultBuffer(
                    new TypedValue(1, csVarValue));
                namedObjDict.SetAt(csVarName, xrec);
                // A new Xrecord must be registered with the transaction, or it is never added to
                // the database.
                ta.AddNewlyCreatedDBObject(xrec, true);
            }
            else
            {
                var xrec = new Xrecord();
                xrec.Data = new ResultBuffer(
                    new TypedValue(1, csVarValue));
                namedObjDict.SetAt(csVarName, xrec);
                ta.AddNewlyCreatedDBObject(xrec, true);
            }
        }
        catch (Autodesk.AutoCAD.Runtime.Exception exc)
        {
            EditorWriteMessage(exc.ToString());
        }
    }

    /// <summary>
    /// Returns false both when the name is missing and when its text is not a number. On a parse
    /// failure TryParse leaves dVarValue at 0, and the parse follows the current culture.
    /// </summary>
    public static bool ReadFromDbDictionaryAsDouble(string csVarName, ref double dVarValue)
    {
        var csVarValue = string.Empty;
        if (!ReadFromDbDictionary(csVarName, ref csVarValue))
            return false;
        dVarValue = 0;
        return double.TryParse(csVarValue, out dVarValue);
    }

    /// <summary>
    /// Integer form of the double reader. Text such as "3.0" or "12.5" fails int.TryParse, so the
    /// call returns false with dVarValue 0.
    /// </summary>
    public static bool ReadFromDbDictionaryAsInt(string csVarName, ref int dVarValue)
    {
        var csVarValue = string.Empty;
        if (!ReadFromDbDictionary(csVarName, ref csVarValue))
            return false;
        dVarValue = 0;
        return int.TryParse(csVarValue, out dVarValue);
    }

    /// <summary>
    /// Reads the value written by WriteToDbDictionaryTransaction, inside its own document lock and
    /// transaction, so it can run while no shared transaction is open.
    /// </summary>
    public static bool ReadFromDbDictionary(string csVarName, ref string csVarValue)
    {
        try
        {
            csVarValue = string.Empty;
            var doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                var dataBase = doc.Database;

                using (var ta = dataBase.TransactionManager.StartTransaction())
                {
                    var namedObjDict =
                        (DBDictionary)ta.GetObject(dataBase.NamedObjectsDictionaryId, OpenMode.ForWrite);
                    if (namedObjDict.Contains(csVarName))
                    {
                        var cObjId = namedObjDict.GetAt(csVarName);
                        var dbObject = (Xrecord)ta.GetObject(cObjId, OpenMode.ForRead);
                        var rbItem = dbObject.Data;
                        // The value is cut out of the buffer's text form. For text shaped like
                        // "((1,12.5))", trimming the parentheses gives "1,12.5", and the second
                        // comma segment is "12.5".
                        csVarValue = rbItem.ToString();
                        csVarValue = csVarValue.Trim('(');
                        csVarValue = csVarValue.Trim(')');
                        var segments = csVarValue.Split(',');
                        csVarValue = segments[1];
                        // Nothing was changed, so the commit only closes the transaction normally
                        // before the early return.
                        ta.Commit();

                        return true;
                    }

                    // Leaving the using block without a commit ends the transaction; a missing
                    // name yields false with csVarValue empty.
                    return false;
                }
            }
        }
        catch (Autodesk.AutoCAD.Runtime.Exception exc)
        {
            csVarValue = string.Empty;
            EditorWriteMessage(exc.ToString());
            return false;
        }
    }

    /// <summary>
    /// Same extraction as ReadFromDbDictionary, but run inside the shared AnpTransactionMng
    /// transaction without locking the document. Use it when that transaction is already open, for
    /// example right after WriteToDbDictionaryTransaction in the same transaction.
    /// </summary>
    public static bool ReadFromDbDictionaryTransaction(string csVarName, ref string csVarValue)
    {
        try
        {
            csVarValue = string.Empty;
            var namedObjDict = (DBDictionary)AnpTransactionMng.m_ta.GetObject(
                AnpTransactionMng.m_cCurDB.NamedObjectsDictionaryId, OpenMode.ForWrite);
            if (namedObjDict.Contains(csVarName))
            {
                var cObjId = namedObjDict.GetAt(csVarName);
                var dbObject = (Xrecord)AnpTransactionMng.m_ta.GetObject(cObjId, OpenMode.ForRead);
                var rbItem = dbObject.Data;
                csVarValue = rbItem.ToString();
                csVarValue = csVarValue.Trim('(');
                csVarValue = csVarValue.Trim(')');
                var segments = csVarValue.Split(',');
                csVarValue = segments[1];

                // No commit here: the shared transaction belongs to its owner.
                return true;
            }

            return false;
        }
        catch (Autodesk.AutoCAD.Runtime.Exception exc)
        {
            csVarValue = string.Empty;
            EditorWriteMessage(exc.ToString());
            return false;
        }
    }

    /// <summary>
    /// Reads the preview image stored in a DWG file on disk and returns it as a Bitmap. It returns
    /// null when the file is missing, when the start sentinel does not match, when there is no
    /// bitmap record, or when any exception is reported through the editor.
    /// </summary>
    public static System.Drawing.Bitmap? SaveImageFromDwg(string csFilePath)
    {
        System.Drawing.Bitmap bmp = null;
        var doc = Program.AnpDocument.ActiveDocument;
        using (doc.LockDocument())
        {
            try
            {
                if (File.Exists(csFilePath))
                {
                    // FileShare.ReadWrite lets the file be read even while another process holds
                    // it open for writing.
                    FileStream fs = new FileStream(csFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    BinaryReader r = new BinaryReader(fs);

                    // image offset in the DWG file
                    r.BaseStream.Seek(0x0D, SeekOrigin.Begin);
                    // BinaryReader reads little-endian, so the four bytes at position 0x0D give
                    // the absolute file position where the image section begins.
                    int dwgIndex = r.ReadInt32();// offset of the image
                    r.BaseStream.Seek(dwgIndex, SeekOrigin.Begin);

                    // reading the image
                    var start_sentinel = new byte[16]
                    {
                        0x1F, 0x25, 0x6D, 0x07, 0xD4, 0x36, 0x28, 0x28, 0x9D, 0x57, 0xCA, 0x3F, 0x9D, 0x44, 0x10, 0x2B
                    }; // fixed 
                    var bytes_in_stream_sentinel = new byte[16];
                    // The image section must start with the fixed 16-byte sentinel; on a mismatch
                    // nothing more is parsed and null is returned.
                    bytes_in_stream_sentinel = r.ReadBytes(16);
                    if (start_sentinel.SequenceEqual(bytes_in_stream_sentinel))
                    {
                        // This four-byte field is skipped without being used.
                        r.ReadUInt32();

                        // The record count is followed by that many records: a type byte, then for
                        // types 1, 2 and 3 two 32-bit values (start and size). For example, a
                        // count of 2 with a type-1 and a type-2 record reads 18 bytes, and the DIB
                        // start and size come from the second record.
                        byte image_count = r.ReadByte();
                        int startOfDIB = 0;
                        int DIBsize = 0;
                        bool bDibFounded = false;
                        bool bWmfFound = false;
                        for (int i = 1; i <= image_count; i++)
                        {
                            byte type_code = r.ReadByte();
                            // An unknown type code reads only its type byte, so any data after it
                            // is taken as the next record.
                            switch (type_code)
                            {
                                case 1: // header
                                    r.ReadInt32();
                                    r.ReadInt32();
                                    break;
                                case 2: // bitmap
                                    // If several bitmap records appear, the last one wins.
                                    startOfDIB = r.ReadInt32();
                                    DIBsize = r.ReadInt32();
                                    bDibFounded = true;
                                    break;
                                case 3: // metafile
                                    r.ReadInt32();
                                    r.ReadInt32();
                                    bWmfFound = true;
                                    break;
                            }
                        }

                        if (bDibFounded)
                        {
                            // startOfDIB is an absolute file position, so the seek is from the
                            // start of the file.
                            r.BaseStream.Seek(startOfDIB, SeekOrigin.Begin);
                            // A raw DIB has no file header, so 14 bytes are reserved in front of
                            // it for a BMP file header. Array creation zeroes them, then the "BM"
                            // signature (0x42 0x4D) and the pixel-data offset field are filled in.
                            var DIB = new byte[DIBsize + 14];
                            DIB[0] = 0x42;
                            DIB[1] = 0x4D;
                            // Bytes 10–11 hold 0x36 and 0x04, so the little-endian offset field
                            // reads 0x436; the file-size field stays zero.
                            DIB[10] = 0x36;
                            DIB[11] = 0x4;
                            var data = new byte[DIBsize];
                            // ReadBytes returns fewer bytes than DIBsize if the file ends early;
                            // CopyTo then fills only that many bytes after the header.
                            data = r.ReadBytes(DIBsize);
                            data.CopyTo(DIB, 14);
                            // The MemoryStream is handed to the Bitmap and never closed here.
                            bmp = new System.Drawing.Bitmap(new MemoryStream(DIB));
                        }


                        var end_sentinel = new byte[16]
                        {
                            0xE0, 0xDA, 0x92, 0xF8, 0x2B, 0xC9, 0xD7, 0xD7, 0x62, 0xA8, 0x35, 0xC0, 0x62, 0xBB, 0xEF,
                            0xD4
                        }; // fixed
                        bytes_in_stream_sentinel = r.ReadBytes(16);
                        end_sentinel.ToString().Equals(bytes_in_stream_sentinel.ToString());
                    }

                    // The stream is closed only on this path, after the optional bitmap and the
                    // trailing sentinel have been read.
                    fs.Close();
                }
            }
            catch (Exception exc)
            {
                EditorWriteMessage(exc.Message);
            }
        }

        return bmp;
    }

    /// <summary>
    /// Returns the DXF class name of the object's type, such as "LINE" for a Line, without opening
    /// the object.
    /// </summary>
    public static string GetObjectTypeById(ObjectId cObjectId)
    {
        return cObjectId.ObjectClass.DxfName;
    }

    /// <summary>
    /// The number is used as the raw value of an ObjectId, not as a handle; use GetEntityByHandle
    /// to look up by handle.
    /// </summary>
    public static bool GetEntityById(int cObjectId, out DBObject? cEntity)
    {
        return GetEntityById(new ObjectId(new IntPtr(cObjectId)), out cEntity);
    }

    /// <summary>
    /// Returns null both when the lookup fails and when the object is not an Entity, for example a
    /// dictionary or an Xrecord.
    /// </summary>
    public static Entity? GetEntityById(ObjectId cId)
    {
        GetEntityById(cId, out var dbobject);

        return dbobject as Entity;
    }

    /// <summary>
    /// Same as the overload above, but the lookup runs in the shared AnpTransactionMng transaction.
    /// </summary>
    public static Entity? GetEntityByIdTr(ObjectId cId)
    {
        GetEntityByIdTr(cId, out var dbobject);

        return dbobject as Entity;
    }


    public static bool GetEntityById(long cObjectId, out DBObject? cEntity)
    {
        return GetEntityById(new ObjectId(new IntPtr(cObjectId)), out cEntity);
    }

    /// <summary>
    /// Opens the object for read in a private transaction under the document lock. The transaction
    /// is disposed without a commit, and cEntity holds the object opened by it.
    /// </summary>
    public static bool GetEntityById(ObjectId cObjectId, out DBObject? cEntity)
    {
        cEntity = null;
        if (Program.AnpDocument.DocumentDestroyed)
            return false;
        // A null, invalid or erased id fails fast, before the document is locked.
        if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
            return false;
        var doc = Program.AnpDocument.ActiveDocument;
        using (doc.LockDocument())
        {
            var dataBase = Program.AnpDocument.ActiveDatabase;
            try
            {
                using (var ta = dataBase.TransactionManager.StartTransaction())
                {
                    cEntity = ta.GetObject(cObjectId, OpenMode.ForRead);
                }

                return true;
            }
            catch
            {
            }

            return false;
        }
    }

    /// <summary>
    /// Works wholly inside the caller's transaction with no lock, so the caller must hold the lock
    /// if one is needed. cCurDB is not used. bWrite opens for write so the caller can change the
    /// entity before committing.
    /// </summary>
    public static Entity? GetEntityByIdOneTr(Database cCurDB, Transaction ta, ObjectId cObjectId, bool bWrite = false)
    {
        DBObject? entity = null;
        if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
            return null;
        try
        {
            if (bWrite)
                entity = ta.GetObject(cObjectId, OpenMode.ForWrite);
            else
                entity = ta.GetObject(cObjectId, OpenMode.ForRead);

            // A non-entity object that opens without error still returns null because of the cast.
            return entity as Entity;
        }
        catch
        {
        }

        return null;
    }

    /// <summary>
    /// Same as the overload above, but read-only, and it returns any DBObject, not only entities.
    /// </summary>
    public static bool GetEntityByIdOneTr(Transaction ta, ObjectId cObjectId, out DBObject? cEntity)
    {
        cEntity = null;
        if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
            return false;
        try
        {
            cEntity = ta.GetObject(cObjectId, OpenMode.ForRead);
            return true;
        }
        catch
        {
        }

        return false;
    }


    /// <summary>
    /// Uses the shared AnpTransactionMng transaction, which must be open; no document lock is
    /// taken.
    /// </summary>
    public static bool GetEntityByIdTr(ObjectId cObjectId, out DBObject? cEntity)
    {
        cEntity = null;
        if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
            return false;
        try
        {
            cEntity = AnpTransactionMng.m_ta.GetObject(cObjectId, OpenMode.ForRead);
            return true;
        }
        catch
        {
        }

        return false;
    }

    /// <summary>
    /// Uses the caller's transaction but still locks the active document and checks whether it was
    /// destroyed, unlike the OneTr forms.
    /// </summary>
    public static bool GetEntityById(ObjectId cObjectId, Transaction ta, out DBObject? cEntity)
    {
        cEntity = null;
        if (Program.AnpDocument.DocumentDestroyed)
            return false;
        if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
            return false;
        var doc = Program.AnpDocument.ActiveDocument;
        using (doc.LockDocument())
        {
            try
            {
                cEntity = ta.GetObject(cObjectId, OpenMode.ForRead);

                return true;
            }
            catch
            {
            }

            return false;
        }
    }

    /// <summary>
    /// Takes the object the editor reports as the last one created. True means exactly one was
    /// found; cEntity can still be null if the later lookup returns false.
    /// </summary>
    public static bool GetLastEntity(out DBObject? cEntity)
    {
        cEntity = null;
        var doc = Program.AnpDocument.ActiveDocument;
        using (doc.LockDocument())
        {
            var result = Program.AnpDocument.ActiveEditor.SelectLast();
            // An empty drawing gives a null or empty selection and a false result.
            if (result.Value != null && result.Value.Count == 1)
            {
                GetEntityById(result.Value[0].ObjectId, out cEntity);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Converts the System.Drawing colour to an AutoCAD true colour and commits in a private locked
    /// transaction. Any exception, including a non-entity id, makes the call return false.
    /// </summary>
    public static bool SetColorEntity(ObjectId cObjectId, System.Drawing.Color cColor)
    {
        if (Program.AnpDocument.DocumentDestroyed)
            return false;
        if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
            return false;
        var doc = Program.AnpDocument.ActiveDocument;
        using (doc.LockDocument())
        {
            var dataBase = Program.AnpDocument.ActiveDatabase;
            try
            {
                using (var ta = dataBase.TransactionManager.StartTransaction())
                {
                    // For a non-entity, the cast yields null and the next line throws, which the
                    // catch turns into false.
                    var geometry = ta.GetObject(cObjectId, OpenMode.ForWrite) as Entity;
                    geometry.Color = Autodesk.AutoCAD.Colors.Color.FromColor(cColor);
                    ta.Commit();
                }

                return true;
            }
            catch
            {
            }

            return false;
        }
    }

    /// <summary>
    /// Nothing is caught here, so exceptions reach the caller. The change takes effect only when
    /// the caller commits ta.
    /// </summary>
    public static bool SetColorEntity(ObjectId cObjectId, System.Drawing.Color cColor, Transaction ta)
    {
        if (Program.AnpDocument.DocumentDestroyed)
            return false;
        if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
            return false;
        var geometry = ta.GetObject(cObjectId, OpenMode.ForWrite) as Entity;
        geometry.Color = Autodesk.AutoCAD.Colors.Color.FromColor(cColor);
        return true;
    }

    /// <summary>
    /// Sets an AutoCAD colour index, unlike the overload that takes an RGB colour.
    /// </summary>
    public static bool SetColorEntity(ObjectId cObjectId, short nIndexColor)
    {
        if (Program.AnpDocument.DocumentDestroyed)
            return false;
        if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
            return false;
        var doc = Program.AnpDocument.ActiveDocument;
        using (doc.LockDocument())
        {
            var dataBase = Program.AnpDocument.ActiveDatabase;
            try
            {
                using (var ta = dataBase.TransactionManager.StartTransaction())
                {
                    var geometry = ta.GetObject(cObjectId, OpenMode.ForWrite) as Entity;
                    geometry.ColorIndex = nIndexColor;
                    ta.Commit();
                }

                return true;
            }
            catch
            {
            }

            return false;
        }
    }

    /// <summary>
    /// Changes the layer inside the caller's transaction; the caller commits. The layer is assumed
    /// to exist, and any exception setting it is reported and gives false.
    /// </summary>
    public static bool SetLayerEntity(ObjectId cObjectId, string csLayer, Transaction ta)
    {
        // An empty layer name counts as nothing to do and returns true, whereas the two overloads
        // below return false for it.
        if (string.IsNullOrEmpty(csLayer))
            return true;

        try
        {
            DBObject dbObj = null;

            if (Program.AnpDocument.DocumentDestroyed)
                return false;
            if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
                return false;

            dbObj = ta.GetObject(cObjectId, OpenMode.ForWrite);
            // GetObject can still return an object that is not open for writing, for example on a
            // locked layer; that case returns false without an exception.
            if (!dbObj.IsWriteEnabled)
                return false;

            var geometry = dbObj as Entity;
            geometry.Layer = csLayer;
        }
        catch (Exception exc)
        {
            EditorWriteMessage("\n" + exc.Message);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Standalone version with its own lock and transaction.
    /// </summary>
    public static bool SetLayerEntity(ObjectId cObjectId, string csLayer)
    {
        if (string.IsNullOrEmpty(csLayer))
            return false;
        if (cObjectId.IsNull || cObjectId.IsErased || !cObjectId.IsValid)
            return false;

        var doc = Program.AnpDocument.ActiveDocument;
        using (doc.LockDocument())
        {
            var dataBase = Program.AnpDocument.ActiveDatabase;
            using (var ta = dataBase.TransactionManager.StartTransaction())
            {
                try
                {
                    DBObject dbObj = null;

                    if (Program.AnpDocument.DocumentDestroyed)
                        return false;
                    if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
                        return false;

                    dbObj = ta.GetObject(cObjectId, OpenMode.ForWrite);
                    if (!dbObj.IsWriteEnabled)
                        return false;

                    var geometry = dbObj as Entity;
                    geometry.Layer = csLayer;
                }
                catch (Exception exc)
                {
                    EditorWriteMessage("\n" + exc.Message);
                    return false;
                }
                finally
                {
                    // The commit sits in finally, so it runs on every exit from the try, including
                    // the early returns and the caught exception.
                    ta.Commit();
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Same rules as the overload that takes a transaction, except that an empty layer name returns
    /// false.
    /// </summary>
    public static bool SetLayerEntityOneTr(Transaction ta, ObjectId cObjectId, string csLayer)
    {
        if (string.IsNullOrEmpty(csLayer))
            return false;
        if (cObjectId.IsNull || cObjectId.IsErased || !cObjectId.IsValid)
            return false;
        try
        {
            DBObject dbObj = null;

            if (Program.AnpDocument.DocumentDestroyed)
                return false;
            if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
                return false;

            dbObj = ta.GetObject(cObjectId, OpenMode.ForWrite);
            if (!dbObj.IsWriteEnabled)
                return false;

            var geometry = dbObj as Entity;
            geometry.Layer = csLayer;
        }
        catch (Exception exc)
        {
            EditorWriteMessage("\n" + exc.Message);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Integer colour-index version for the caller's transaction; exceptions are reported in the
    /// editor and give false.
    /// </summary>
    public static bool SetColorEntity(ObjectId cObjectId, int nIndex, Transaction ta)
    {
        try
        {
            DBObject? dbObj = null;

            if (Program.AnpDocument.DocumentDestroyed)
                return false;
            if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
                return false;

            dbObj = ta.GetObject(cObjectId, OpenMode.ForWrite);
            if (!dbObj.IsWriteEnabled)
                return false;

            var geometry = dbObj as Entity;
            geometry.ColorIndex = nIndex;
        }
        catch (Exception exc)
        {
            EditorWriteMessage("\n" + exc.Message);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Turns a numeric handle into an ObjectId in the active database and opens it read-only in a
    /// private transaction.
    /// </summary>
    public static bool GetEntityByHandle(long val, out DBObject? cEntity)
    {
        cEntity = null;
        var doc = Program.AnpDocument.ActiveDocument;
        using (doc.LockDocument())
        {
            try
            {
                var dataBase = Program.AnpDocument.ActiveDatabase;
                var handle = new Handle(val);
                // createIfNotFound is false, so an unknown handle is not created. It either
                // returns ObjectId.Null or throws, and both give false.
                var id = dataBase.GetObjectId(false, handle, 0);
                if (id == ObjectId.Null)
                    return false;
                using (var ta = dataBase.TransactionManager.StartTransaction())
                {
                    cEntity = ta.GetObject(id, OpenMode.ForRead);
                    ta.Commit();
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }
    }

    /// <summary>
    /// Handle lookup that opens the object in the shared AnpTransactionMng transaction, with no
    /// document lock.
    /// </summary>
    public static bool GetEntityByHandleTr(long val, out DBObject? cEntity)
    {
        cEntity = null;
        try
        {
            var dataBase = Program.AnpDocument.ActiveDatabase;
            var handle = new Handle(val);
            var id = dataBase.GetObjectId(false, handle, 0);
            if (id == ObjectId.Null)
                return false;
            cEntity = AnpTransactionMng.m_ta.GetObject(id, OpenMode.ForRead);
            return true;
        }
        catch
        {
        }

        return false;
    }

    /// <summary>
    /// The text is resolved by GetObjectIdByHandle(string), which reads decimal first and hex
    /// second, and the object is then opened by GetEntityById.
    /// </summary>
    public static bool GetEntityByHandle(string val, out DBObject? cEntity)
    {
        cEntity = null;
        return GetObjectIdByHandle(val, out var objId) && GetEntityById(objId, out cEntity);
    }

    /// <summary>
    /// Sets the Z of each supported entity's defining point or points to 0, keeping X and Y. All
    /// failures are silently ignored.
    /// </summary>
    public static void RiduciQuotaZero(ObjectId cId)
    {
        var doc = Program.AnpDocument.ActiveDocument;
        using (doc.LockDocument())
        {
            var dataBase = Program.AnpDocument.ActiveDatabase;
            try
            {
                using (var ta = dataBase.TransactionManager.StartTransaction())
                {
                    var geometry = ta.GetObject(cId, OpenMode.ForWrite) as Entity;
                    // Entity types not listed, and a non-entity id, pass through unchanged and are
                    // still committed.
                    switch (geometry)
                    {
                        case Line g:
                            g.StartPoint = new Autodesk.AutoCAD.Geometry.Point3d(g.StartPoint.X, g.StartPoint.Y, 0);
                            g.EndPoint = new Autodesk.AutoCAD.Geometry.Point3d(g.EndPoint.X, g.EndPoint.Y, 0);
                            break;
                        // Lightweight and 2D polylines hold one Z for every vertex as their
                        // Elevation, so setting it to 0 flattens all vertices at once.
                        case Polyline pl:
                            pl.Elevation = 0;
                            break;
                        case Polyline2d p2d:
                            p2d.Elevation = 0;
                            break;
                        // A 3D polyline yields the ObjectIds of its vertices, and each vertex is
                        // opened for write and moved separately.
                        case Polyline3d p3d:
                        {
                            var en = p3d.GetEnumerator();
                            while (en.MoveNext())
                            {
                                var id = (ObjectId)en.Current;

                                if (ta.GetObject(id, OpenMode.ForWrite) is PolylineVertex3d v)
                                    v.Position = new Autodesk.AutoCAD.Geometry.Point3d(v.Position.X, v.Position.Y, 0);
                            }

                            break;
                        }
                        // Face entities are matched only so they are left unchanged.
                        case Face:
                            break;
                        case Circle c:
                            c.Center = new Autodesk.AutoCAD.Geometry.Point3d(c.Center.X, c.Center.Y, 0);
                            break;
                        case DBPoint pt:
                            pt.Position = new Autodesk.AutoCAD.Geometry.Point3d(pt.Position.X, pt.Position.Y, 0);
                            break;
                        case DBText dt:
                            dt.Position = new Autodesk.AutoCAD.Geometry.Point3d(dt.Position.X, dt.Position.Y, 0);
                            break;
                        case MText mt:
                            mt.Location = new Autodesk.AutoCAD.Geometry.Point3d(mt.Location.X, mt.Location.Y, 0);
                            break;
                    }

                    // The commit applies whichever change the switch made.
                    ta.Commit();
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Resolves a numeric handle in the active database under a document lock, without opening the
    /// object.
    /// </summary>
    public static bool GetObjectIdByHandle(long val, out ObjectId cObjectId)
    {
        cObjectId = ObjectId.Null;
        var doc = Program.AnpDocument.ActiveDocument;
        using (doc.LockDocument())
        {
            try
            {
                var dataBase = Program.AnpDocument.ActiveDatabase;
                var handle = new Handle(val);
                // When false is returned for an erased or invalid object, cObjectId keeps the id
                // that was found.
                cObjectId = dataBase.GetObjectId(false, handle, 0);
                if (cObjectId == ObjectId.Null)
                    return false;
                if (!cObjectId.IsValid || cObjectId.IsErased)
                    return false;
            }
            catch
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Same as the handle lookup above, but against AnpTransactionMng.m_cCurDB and with no document
    /// lock.
    /// </summary>
    public static bool GetObjectIdByHandleTransaction(long val, out ObjectId cObjectId)
    {
        cObjectId = ObjectId.Null;
        try
        {
            var handle = new Handle(val);
            cObjectId = AnpTransactionMng.m_cCurDB.GetObjectId(false, handle, 0);
            if (cObjectId == ObjectId.Null)
                return false;
            if (!cObjectId.IsValid || cObjectId.IsErased)
                return false;
        }
        catch
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// Text made of decimal digits, the form the plug-in writes handles in its XData, is looked up
    /// as a decimal number only: "10" is handle 10, and never hex 0x10 (16) when handle 10 is gone.
    /// Only other text is read as hexadecimal.
    /// </summary>
    public static bool GetObjectIdByHandle(string csVal, out ObjectId cObjectId)
    {
        cObjectId = ObjectId.Null;
        if (string.IsNullOrEmpty(csVal))
            return false;

        if (long.TryParse(csVal, out var val))
            return GetObjectIdByHandle(val, out cObjectId);
        // Reached only when the text is not a decimal number. For example, "1F" is read as hex
        // 0x1F, which is 31. A hex value that parses but does not resolve gives false.
        if (long.TryParse(csVal, System.Globalization.NumberStyles.AllowHexSpecifier,
                System.Globalization.CultureInfo.CurrentCulture, out val) && GetObjectIdByHandle(val, out cObjectId))
            return true;
        return false;
    }

    /// <summary>
    /// Same decimal-first, then-hex rule as GetObjectIdByHandle(string), but resolved through
    /// GetObjectIdByHandleTransaction against the shared database.
    /// </summary>
    public static bool GetObjectIdByHandleTr(string csVal, out ObjectId cObjectId)
    {
        cObjectId = ObjectId.Null;
        if (string.IsNullOrEmpty(csVal))
            return false;

        if (long.TryParse(csVal, out var val))
            return GetObjectIdByHandleTransaction(val, out cObjectId);
        if (long.TryParse(csVal, System.Globalization.NumberStyles.AllowHexSpecifier,
                System.Globalization.CultureInfo.CurrentCulture, out val) &&
            GetObjectIdByHandleTransaction(val, out cObjectId))
            return true;
        return false;
    }

    /// <summary>
    /// Opens the object through GetEntityById to read its handle. nHandle stays 0 whenever false is
    /// returned.
    /// </summary>
    public static bool GetHandleByObjectId(ObjectId cId, out long nHandle)
    {
        nHandle = 0;
        if (Program.AnpDocument.DocumentDestroyed)
            return false;

        if (!GetEntityById(cId, out var entity))
            return false;
        // Handle.Value is the handle's 64-bit number, the same form that GetObjectIdByHandle(long)
        // accepts back.
        nHandle = entity.Handle.Value;
        return true;
    }
}
