/*
 * Stores a per-drawing identity Guid and a list of session Guids in one Xrecord under the named
 * objects dictionary, so they persist with the drawing itself. The Document overloads lock the
 * document and then delegate to the Database overloads, which do the work. Every Database call
 * reads the whole record into a LinkData through Read. Mutating calls change that copy and pass it
 * to Write, which rewrites the full record each time. Write suspends undo recording around each
 * rewrite.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

using System;
using System.Collections.Generic;

namespace EvroTec.ProDoc.Storage;

/// <summary>
/// Persists the drawing's identity link.
///
/// An identity Guid stamped into a named-objects-dictionary entry survives
/// save/close/reopen, Save As and copy-paste, so the Guid is the basis of drawing identity.
///
/// Layout under the NOD: a DBDictionary named DictionaryName holding an Xrecord
/// named RecordName:
///   (70, 1)          format version
///   (1, "<guid>")    drawing id
///   (300, "<guid>")  one entry per session id
///
/// Touches only database-resident state; it opens no UI.
/// </summary>
public static class DrawingLink
{
    public const string DictionaryName = "ANALIST_PRODOC";
    public const string RecordName = "LINK";

    /// <summary>
    /// Written on every save as the first value, but Read ignores it.
    /// </summary>
    private const short FormatVersion = 1;
    private const int CodeVersion = 70;
    private const int CodeDrawingId = 1;
    private const int CodeSessionId = 300;

    /// <summary>
    /// Reads the drawing's identity Guid; returns <c>false</c> when it has never been linked
    /// (it is stamped lazily by <see cref="EnsureDrawingId(Document)"/>).
    /// </summary>
    public static bool TryGetDrawingId(Document doc, out Guid drawingId)
    {
        // The lock is held until the Database overload returns.
        using var docLock = Lock(doc);
        return TryGetDrawingId(doc.Database, out drawingId);
    }

    /// <summary>
    /// Returns the drawing's identity Guid, stamping a fresh one on first call.
    /// </summary>
    public static Guid EnsureDrawingId(Document doc)
    {
        using var docLock = Lock(doc);
        return EnsureDrawingId(doc.Database);
    }

    /// <summary>
    /// Ids of every session known to have owned this drawing. Empty when none are recorded.
    /// </summary>
    public static IReadOnlyList<Guid> GetSessionIds(Document doc)
    {
        using var docLock = Lock(doc);
        return GetSessionIds(doc.Database);
    }

    /// <summary>Records a session as having owned this drawing; duplicates are ignored.</summary>
    public static bool AddSessionId(Document doc, Guid sessionId)
    {
        using var docLock = Lock(doc);
        return AddSessionId(doc.Database, sessionId);
    }

    /// <summary>Removes a session. A missing Guid is not an error.</summary>
    public static bool RemoveSessionId(Document doc, Guid sessionId)
    {
        using var docLock = Lock(doc);
        return RemoveSessionId(doc.Database, sessionId);
    }

    public static bool TryGetDrawingId(Database db, out Guid drawingId)
    {
        LinkData? data = Read(db);
        // A missing record and a stored empty Guid both count as never linked.
        drawingId = data?.DrawingId ?? Guid.Empty;
        return drawingId != Guid.Empty;
    }

    public static Guid EnsureDrawingId(Database db)
    {
        // A fresh id is written only when none is stored, so repeated calls return the same Guid
        // and write nothing after the first.
        LinkData data = Read(db) ?? new LinkData();
        if (data.DrawingId != Guid.Empty)
            return data.DrawingId;

        data.DrawingId = Guid.NewGuid();
        Write(db, data);
        return data.DrawingId;
    }

    public static IReadOnlyList<Guid> GetSessionIds(Database db)
        => Read(db)?.SessionIds ?? new List<Guid>();

    public static bool AddSessionId(Database db, Guid sessionId)
    {
        if (sessionId == Guid.Empty)
            throw new ArgumentException("Session id is required.", nameof(sessionId));

        // Adding a session also stamps a drawing id if the record has none, so a recorded session
        // always has a drawing id beside it.
        LinkData data = Read(db) ?? new LinkData();
        var wasNew = false;
        if (data.DrawingId == Guid.Empty)
        {
            data.DrawingId = Guid.NewGuid();
            wasNew = true;
        }

        // Returns true whenever something was written. With no record, adding a session stamps an
        // id, stores the session and returns true. With an id present and the session already
        // listed, it returns false and writes nothing.
        if (data.SessionIds.Contains(sessionId))
        {
            if (wasNew) Write(db, data);
            return wasNew;
        }

        data.SessionIds.Add(sessionId);
        Write(db, data);
        return true;
    }

    public static bool RemoveSessionId(Database db, Guid sessionId)
    {
        LinkData? data = Read(db);
        // RemoveAll drops every matching entry. If the record is absent or nothing matched, it
        // returns false and does not write.
        if (data is null || data.SessionIds.RemoveAll(id => id == sessionId) == 0)
            return false;

        Write(db, data);
        return true;
    }

    /// <summary>
    /// A null document throws here, before any lock is taken.
    /// </summary>
    private static DocumentLock Lock(Document? doc)
        => doc is not null ? doc.LockDocument() : throw new ArgumentNullException(nameof(doc));

    private static LinkData? Read(Database db)
    {
        if (db is null) throw new ArgumentNullException(nameof(db));

        using Transaction tr = db.TransactionManager.StartOpenCloseTransaction();
        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
        if (!nod.Contains(DictionaryName))
            return null;

        var dict = tr.GetObject(nod.GetAt(DictionaryName), OpenMode.ForRead) as DBDictionary;
        if (dict is null || !dict.Contains(RecordName))
            return null;

        var xrec = tr.GetObject(dict.GetAt(RecordName), OpenMode.ForRead) as Xrecord;
        if (xrec is null)
            return null;

        var data = new LinkData();
        using (ResultBuffer values = xrec.Data)
        {
            if (values is not null)
            {
                foreach (TypedValue value in values)
                {
                    // A drawing id that does not parse is skipped. If several parse, the last one
                    // read wins because each overwrites the previous.
                    if (value.TypeCode == CodeDrawingId
                        && value.Value is string idText
                        && Guid.TryParse(idText, out Guid drawingId))
                    {
                        data.DrawingId = drawingId;
                        continue;
                    }

                    // Session entries that do not parse, or that repeat an earlier one, are
                    // dropped, so SessionIds stays free of duplicates.
                    if (value.TypeCode == CodeSessionId
                        && value.Value is string sessionText
                        && Guid.TryParse(sessionText, out Guid sessionId)
                        && !data.SessionIds.Contains(sessionId))
                    {
                        data.SessionIds.Add(sessionId);
                    }
                }
            }
        }

        tr.Commit();
        return data;
    }

    private static void Write(Database db, LinkData data)
    {
        // Undo recording is turned off for the write so the change is not recorded as an undoable
        // step. It is turned back on in finally, only if it was on before.
        bool wasUndoRecording = db.UndoRecording;
        if (wasUndoRecording)
            db.DisableUndoRecording(true);

        try
        {
            WriteCore(db, data);
        }
        finally
        {
            if (wasUndoRecording)
                db.DisableUndoRecording(false);
        }
    }

    private static void WriteCore(Database db, LinkData data)
    {
        using Transaction tr = db.TransactionManager.StartTransaction();
        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);

        DBDictionary dict;
        if (nod.Contains(DictionaryName)
            && tr.GetObject(nod.GetAt(DictionaryName), OpenMode.ForWrite) is DBDictionary existing)
        {
            dict = existing;
        }
        else
        {
            // The named objects dictionary was opened for read, so it must be upgraded before
            // entries can be removed or added.
            nod.UpgradeOpen();
            if (nod.Contains(DictionaryName))
                nod.Remove(DictionaryName);
            dict = new DBDictionary();
            nod.SetAt(DictionaryName, dict);
            tr.AddNewlyCreatedDBObject(dict, add: true);
        }

        Xrecord xrec;
        if (dict.Contains(RecordName)
            && tr.GetObject(dict.GetAt(RecordName), OpenMode.ForWrite) is Xrecord existingRec)
        {
            xrec = existingRec;
        }
        else
        {
            // A non-Xrecord entry under the record name is removed and replaced in the same way.
            if (dict.Contains(RecordName))
                dict.Remove(RecordName);
            xrec = new Xrecord();
            dict.SetAt(RecordName, xrec);
            tr.AddNewlyCreatedDBObject(xrec, add: true);
        }

        // The record is rebuilt from scratch: version first, then the drawing id, then one entry
        // per session in list order. Each Guid uses the hyphenated "D" text form that Read parses
        // back.
        var values = new List<TypedValue>
        {
            new TypedValue(CodeVersion, FormatVersion),
            new TypedValue(CodeDrawingId, data.DrawingId.ToString("D")),
        };
        foreach (Guid sessionId in data.SessionIds)
            values.Add(new TypedValue(CodeSessionId, sessionId.ToString("D")));

        using (var buffer = new ResultBuffer(values.ToArray()))
        {
            xrec.Data = buffer;
        }

        tr.Commit();
    }

    /// <summary>
    /// A mutable in-memory copy of the record. DrawingId is Guid.Empty when no id is stored.
    /// </summary>
    private sealed class LinkData
    {
        public Guid DrawingId;
        public readonly List<Guid> SessionIds = new List<Guid>();
    }
}
