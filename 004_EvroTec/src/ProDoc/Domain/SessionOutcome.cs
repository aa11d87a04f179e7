namespace EvroTec.ProDoc.Domain;

/// <summary>
/// Resultado do envio de uma sessão: projeto, identificador do chat, ligação do documento ou o erro ocorrido.
/// </summary>
public sealed class SessionOutcome
{
    private string? _documentUrl;

    public int? ProjectId { get; set; }

    /// <summary>Identificador do chat no servidor; sem ele a edição não pode continuar.</summary>
    public string? ChatIdentifier { get; set; }

    /// <summary>
    /// Ligação do documento resultante, guardada sempre sem o parâmetro de sessão "_tk".
    /// </summary>
    public string? DocumentUrl
    {
        get => _documentUrl;
        // Every assignment, including the one in Success, strips "_tk" before storing.
        set => _documentUrl = value == null ? null : ProDocUrl.RemoveTokenParameter(value);
    }

    public ProDocErrorKind? ErrorKind { get; set; }
    public string? ErrorMessage { get; set; }

    /// <summary>
    /// An outcome with an error kind is never a success, even if a URL is set. An empty URL also
    /// makes it unsuccessful.
    /// </summary>
    public bool IsSuccess() => !ErrorKind.HasValue && !string.IsNullOrEmpty(DocumentUrl);

    public static SessionOutcome Success(int? projectId, string? documentUrl, string? chatIdentifier = null)
        => new() {
            ProjectId = projectId,
            DocumentUrl = documentUrl,
            ChatIdentifier = string.IsNullOrWhiteSpace(chatIdentifier) ? null : chatIdentifier.Trim()
        };

    /// <summary>
    /// Failures carry no URL, so IsSuccess is always false for them.
    /// </summary>
    public static SessionOutcome Failure(ProDocError error, int? projectId = default)
        => new() { ProjectId = projectId, ErrorKind = error.Kind, ErrorMessage = error.Message };
}
