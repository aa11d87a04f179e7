namespace EvroTec.ProDoc.Domain;

/// <summary>Falha local do percurso de Editar, preservando apenas o tipo estável do erro.</summary>
public sealed class SessionEditError
{
    /// <summary>
    /// Local time, matching the other timestamps in the session.
    /// </summary>
    public DateTime At { get; init; } = DateTime.Now;
    public ProDocErrorKind ErrorKind { get; init; } = ProDocErrorKind.Unknown;
    public string ErrorMessage { get; init; } = "";

    /// <summary>
    /// A null message is stored as empty text, and the inner exception is not kept.
    /// </summary>
    public static SessionEditError From(ProDocError error)
    {
        ArgumentNullException.ThrowIfNull(error);
        return new SessionEditError { ErrorKind = error.Kind, ErrorMessage = error.Message ?? "" };
    }

    /// <summary>Erro usado quando o envio é interrompido antes de começar.</summary>
    public static SessionEditError Interrupted(string message)
        => new() { ErrorKind = ProDocErrorKind.Cancelled, ErrorMessage = message ?? "" };
}
