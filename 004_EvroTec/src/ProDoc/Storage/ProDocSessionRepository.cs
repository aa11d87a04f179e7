using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace EvroTec.ProDoc.Storage;

/// <summary>Esito del caricamento di una sessione.</summary>
public enum SessionLoadStatus
{
    Ok,
    NotFound,
    Unreadable,
    /// <summary>
    /// Unsupported means the file was read, but its format version is not handled.
    /// </summary>
    UnsupportedVersion
}

/// <summary>Esito di trasferimento cartelle tra percorsi diversi.</summary>
public enum SessionTransferStatus
{
    Transferred,
    /// <summary>Il sorgente non e' una cartella di sessione riconosciuta.</summary>
    NotFound,
    /// <summary>Esiste gia' una cartella (file o directory) alla destinazione.</summary>
    AlreadyExists,
    /// <summary>Copia riuscita ma la rimozione del sorgente e' fallita.</summary>
    SourceNotRemoved
}

/// <summary>
/// Come le immagini sono importate nella cartella di sessione.
/// </summary>
public enum ImageImportMode
{
    /// <summary>Lascia il file sorgente al suo posto.</summary>
    Copy,
    /// <summary>File locale spostato definitivamente.</summary>
    Move,
    /// <summary>Cattura dal vivo: il file temporaneo della cattura viene spostato nella sessione.</summary>
    RenderCacheMove
}
