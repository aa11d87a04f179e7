using System.Text.Json.Serialization;

namespace EvroTec.ProDoc.Domain;

/// <summary>
/// Stato di una sessione, scritto nei JSON di stato.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter<SessionState>))]
public enum SessionState
{
    Draft,
    Sending,
    Completed,
    Failed,
    Editing
}

/// <summary>Tipo di errore restituito dal client.</summary>
[JsonConverter(typeof(JsonStringEnumConverter<ProDocErrorKind>))]
public enum ProDocErrorKind
{
    Network,
    Timeout,
    Auth,
    LicenseOrQuota,
    Upload,
    Server,
    InvalidResponse,
    Cancelled,
    Unknown
}
