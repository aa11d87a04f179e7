using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using EvroTec.ProDoc.Domain;
using EvroTec.Support.Manager;

namespace EvroTec.ProDoc.Storage;

/// <summary>Esito della lettura di una sessione dal disco.</summary>
public sealed record SessionLoadResult(Guid SessionId, SessionLoadStatus Status, ProDocSession? Session = null, string? Error = null)
{
    public bool IsOk => Status == SessionLoadStatus.Ok && Session != null;
}

/// <summary>Immagine copiata o spostata nella cartella di una sessione.</summary>
public sealed record ImportedImage(Guid ItemId, string FileName, string ContentType, int PixelWidth, int PixelHeight, bool HasThumbnail);

/// <summary>
/// Archivio delle sessioni di una cartella ProDOC (accanto al DWG o nel profilo): un session.json per sessione,
/// le immagini in items/ e le miniature in thumbs/.
/// </summary>
public sealed class SessionStore
{
    /// <summary>Lato massimo delle miniature salvate in thumbs/.</summary>
    public const int ThumbnailSide = 256;

    public SessionStore(SessionPaths paths)
    {
        Paths = paths ?? throw new ArgumentNullException(nameof(paths));
    }

    /// <summary>Area di appoggio nel profilo utente.</summary>
    public static SessionStore Default { get; } = new SessionStore(SessionPaths.Default);

    public SessionPaths Paths { get; }

    /// <summary>True se la cartella radice può essere creata e scritta.</summary>
    public bool CanWrite()
    {
        try
        {
            Directory.CreateDirectory(Paths.Root);
            string probe = Path.Combine(Paths.Root, ".write-" + Guid.NewGuid().ToString("N") + SessionPaths.TempSuffix);
            File.WriteAllText(probe, "");
            File.Delete(probe);
            return true;
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            return false;
        }
    }

    /// <summary>Scrive session.json passando da un temporaneo, tenendo la versione precedente come .bak.</summary>
    public void Save(ProDocSession session)
    {
        if (session == null) throw new ArgumentNullException(nameof(session));
        Directory.CreateDirectory(Paths.GetSessionDirectory(session.Id));
        string file = Paths.GetSessionFile(session.Id);
        string temp = Paths.GetSessionTempFile(session.Id);
        File.WriteAllText(temp, ProDocJson.Serialize(session));
        if (File.Exists(file))
            File.Replace(temp, file, Paths.GetSessionBackupFile(session.Id));
        else
            File.Move(temp, file);
    }

    public SessionLoadResult Load(Guid sessionId)
    {
        string file = Paths.GetSessionFile(sessionId);
        if (!File.Exists(file))
            return new SessionLoadResult(sessionId, SessionLoadStatus.NotFound);
        try
        {
            var session = ProDocJson.Deserialize(File.ReadAllText(file));
            if (session == null || session.Id != sessionId)
                return new SessionLoadResult(sessionId, SessionLoadStatus.Unreadable, null, "session.json does not hold session " + sessionId);
            if (session.SchemaVersion > ProDocSession.CurrentSchemaVersion)
                return new SessionLoadResult(sessionId, SessionLoadStatus.UnsupportedVersion, null, "schema version " + session.SchemaVersion);
            return new SessionLoadResult(sessionId, SessionLoadStatus.Ok, session);
        }
        catch (Exception ex) when (ex is JsonException || ex is IOException || ex is UnauthorizedAccessException || ex is InvalidOperationException)
        {
            return new SessionLoadResult(sessionId, SessionLoadStatus.Unreadable, null, ex.Message);
        }
    }

    public IReadOnlyList<SessionLoadResult> LoadMany(IEnumerable<Guid> sessionIds)
        => sessionIds.Select(Load).ToList();

    /// <summary>Identificativi delle cartelle di sessione presenti nella radice.</summary>
    public IReadOnlyList<Guid> EnumerateSessionIds()
    {
        if (!Directory.Exists(Paths.Root))
            return Array.Empty<Guid>();
        var ids = new List<Guid>();
        foreach (string dir in Directory.GetDirectories(Paths.Root))
        {
            if (SessionPaths.TryParseSessionDirectoryName(Path.GetFileName(dir), out Guid id))
                ids.Add(id);
        }
        return ids;
    }

    public IReadOnlyList<ProDocSession> FindDraftsForDrawing(Guid drawingId)
        => LoadMany(EnumerateSessionIds())
            .Where(r => r.IsOk && r.Session!.DrawingId == drawingId && r.Session.IsDraft())
            .Select(r => r.Session!)
            .ToList();

    /// <summary>Rimuove la cartella della sessione; false se non c'era.</summary>
    public bool DeleteSession(Guid sessionId)
    {
        string dir = Paths.GetSessionDirectory(sessionId);
        if (!Directory.Exists(dir))
            return false;
        Directory.Delete(dir, recursive: true);
        return true;
    }

    public string GetItemPath(Guid sessionId, SessionItem item)
        => Paths.ResolveSessionFile(sessionId, item.FileName);

    public string GetThumbnailPath(Guid sessionId, SessionItem item)
        => Paths.GetThumbnailPath(sessionId, item.Id);

    /// <summary>Porta un'immagine nella sessione come nuovo elemento, con la sua miniatura.</summary>
    public ImportedImage ImportImage(Guid sessionId, string sourcePath, ImageImportMode mode)
    {
        var itemId = Guid.NewGuid();
        var info = ReadInfo(sourcePath);
        return Import(sessionId, itemId, sourcePath, SessionPaths.GetRelativeItemFileName(itemId, info.Format.Extension), info, mode);
    }

    /// <summary>Nuova immagine di un elemento esistente, sotto un nome nuovo: il file precedente resta finché il chiamante lo rimuove.</summary>
    public ImportedImage ReplaceItemImage(Guid sessionId, Guid itemId, string sourcePath, ImageImportMode mode)
    {
        var info = ReadInfo(sourcePath);
        return Import(sessionId, itemId, sourcePath, SessionPaths.GetRelativeReplacementFileName(itemId, info.Format.Extension), info, mode);
    }

    public void DeleteItemImageFile(Guid sessionId, string fileName)
        => TryDeleteFile(Paths.ResolveSessionFile(sessionId, fileName));

    /// <summary>Immagine e miniatura di un elemento.</summary>
    public void DeleteItemFiles(Guid sessionId, SessionItem item)
    {
        DeleteItemImageFile(sessionId, item.FileName);
        TryDeleteFile(GetThumbnailPath(sessionId, item));
    }

    /// <summary>Rigenera la miniatura di un elemento dalla sua immagine; false se non è stato possibile.</summary>
    public bool CreateThumbnail(Guid sessionId, SessionItem item)
        => WriteThumbnail(GetItemPath(sessionId, item), Paths.GetThumbnailPath(sessionId, item.Id));

    /// <summary>
    /// Sessioni rimaste in invio (il programma si è chiuso durante l'invio): un invio di modifica torna in
    /// modifica con l'errore, un primo invio diventa fallito, mantenendo il progetto già creato.
    /// </summary>
    public int RecoverInterruptedSessions()
    {
        int recovered = 0;
        foreach (var result in LoadMany(EnumerateSessionIds()))
        {
            if (!result.IsOk || result.Session!.State != SessionState.Sending)
                continue;
            var session = result.Session;
            var error = new ProDocError(ProDocErrorKind.Unknown, ProDocTexts.SendInterruptedMessage, Retryable: true);
            if (session.IsEditSend())
            {
                session.State = SessionState.Editing;
                session.LastEditError = SessionEditError.Interrupted(error.Message);
            }
            else
            {
                session.State = SessionState.Failed;
                session.Outcome = SessionOutcome.Failure(error, session.Outcome?.ProjectId);
            }
            Save(session);
            recovered++;
        }
        return recovered;
    }

    /// <summary>Rimuove le cartelle ".transfer" rimaste da un trasferimento interrotto più vecchie di <paramref name="age"/>.</summary>
    public void PurgeTransferLeftovers(TimeSpan age)
    {
        if (!Directory.Exists(Paths.Root))
            return;
        foreach (string dir in Directory.GetDirectories(Paths.Root, "*" + SessionPaths.TransferSuffix))
        {
            if (DateTime.Now - Directory.GetLastWriteTime(dir) > age)
                Directory.Delete(dir, recursive: true);
        }
    }

    /// <summary>Rimuove da items/ e thumbs/ i file che nessun elemento della sessione usa più.</summary>
    public void PurgeOrphanFiles(ProDocSession session)
    {
        var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var item in session.Items)
        {
            used.Add(GetItemPath(session.Id, item));
            used.Add(GetThumbnailPath(session.Id, item));
        }
        foreach (string dir in new[] { Paths.GetItemsDirectory(session.Id), Paths.GetThumbsDirectory(session.Id) })
        {
            if (!Directory.Exists(dir))
                continue;
            foreach (string file in Directory.GetFiles(dir))
            {
                if (!used.Contains(Path.GetFullPath(file)))
                    TryDeleteFile(file);
            }
        }
    }

    /// <summary>
    /// Copia (o sposta) la cartella di una sessione in un altro archivio, passando da una cartella ".transfer"
    /// rinominata solo a copia completa.
    /// </summary>
    public SessionTransferStatus TransferSession(Guid sessionId, SessionStore target, bool moveSource)
    {
        if (target == null) throw new ArgumentNullException(nameof(target));
        string source = Paths.GetSessionDirectory(sessionId);
        if (!File.Exists(Paths.GetSessionFile(sessionId)))
            return SessionTransferStatus.NotFound;
        string destination = target.Paths.GetSessionDirectory(sessionId);
        if (Directory.Exists(destination) || File.Exists(destination))
            return SessionTransferStatus.AlreadyExists;

        string transfer = target.Paths.GetTransferDirectory(sessionId);
        if (Directory.Exists(transfer))
            Directory.Delete(transfer, recursive: true);
        CopyDirectory(source, transfer);
        Directory.Move(transfer, destination);

        if (!moveSource)
            return SessionTransferStatus.Transferred;
        try
        {
            Directory.Delete(source, recursive: true);
            return SessionTransferStatus.Transferred;
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            return SessionTransferStatus.SourceNotRemoved;
        }
    }

    private ImportedImage Import(Guid sessionId, Guid itemId, string sourcePath, string fileName, ImageFileInfo info, ImageImportMode mode)
    {
        string destination = Paths.ResolveSessionFile(sessionId, fileName);
        Directory.CreateDirectory(Path.GetDirectoryName(destination)!);
        if (mode == ImageImportMode.Copy)
        {
            File.Copy(sourcePath, destination, overwrite: true);
        }
        else
        {
            if (File.Exists(destination))
                File.Delete(destination);
            File.Move(sourcePath, destination);
        }
        bool thumb = WriteThumbnail(destination, Paths.GetThumbnailPath(sessionId, itemId));
        return new ImportedImage(itemId, fileName, info.Format.ContentType, info.PixelWidth, info.PixelHeight, thumb);
    }

    private static ImageFileInfo ReadInfo(string sourcePath)
    {
        if (!File.Exists(sourcePath))
            throw new FileNotFoundException("Image not found.", sourcePath);
        return SupportedImageFormats.TryReadInfo(sourcePath)
            ?? throw new InvalidDataException("'" + sourcePath + "' is not a supported image.");
    }

    private static bool WriteThumbnail(string imagePath, string thumbnailPath)
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(thumbnailPath)!);
            using (var thumb = ThumbnailHelper.CreateThumbnailBitmap(imagePath, ThumbnailSide))
                thumb.Save(thumbnailPath, System.Drawing.Imaging.ImageFormat.Png);
            return true;
        }
        catch (Exception ex) when (ex is IOException || ex is ArgumentException || ex is UnauthorizedAccessException || ex is System.Runtime.InteropServices.ExternalException)
        {
            return false;
        }
    }

    private static void CopyDirectory(string source, string destination)
    {
        Directory.CreateDirectory(destination);
        foreach (string file in Directory.GetFiles(source))
            File.Copy(file, Path.Combine(destination, Path.GetFileName(file)));
        foreach (string dir in Directory.GetDirectories(source))
            CopyDirectory(dir, Path.Combine(destination, Path.GetFileName(dir)));
    }

    private static void TryDeleteFile(string path)
    {
        try
        {
            if (File.Exists(path))
                File.Delete(path);
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
        }
    }
}
