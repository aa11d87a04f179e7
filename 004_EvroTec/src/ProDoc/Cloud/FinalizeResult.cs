using EvroTec.ProDoc.Domain;

namespace EvroTec.ProDoc.Cloud;

/// <summary>Avanzamento della finalizzazione: fase e, durante il caricamento, indice e numero delle immagini.</summary>
public sealed record FinalizeProgress(FinalizeStage Stage, int ItemIndex, int ItemCount);

/// <summary>
/// Esito di <see cref="IProDocClient.FinalizeAsync"/>: l'Outcome da salvare nella sessione (senza token) e
/// l'indirizzo da aprire nel browser (con il token).
/// </summary>
public sealed class FinalizeResult
{
    private FinalizeResult(SessionOutcome outcome, string? browserUrl, ProDocError? error)
    {
        Outcome = outcome;
        BrowserUrl = browserUrl;
        Error = error;
    }

    public SessionOutcome Outcome { get; }
    public string? BrowserUrl { get; }
    public ProDocError? Error { get; }
    public bool IsSuccess => Error is null;

    public static FinalizeResult Succeeded(int? projectId, string documentUrl, string browserUrl, string? chatIdentifier)
        => new(SessionOutcome.Success(projectId, documentUrl, chatIdentifier), browserUrl, null);

    public static FinalizeResult Failed(ProDocError error, int? projectId)
        => new(SessionOutcome.Failure(error, projectId), null, error);
}

/// <summary>Esito di <see cref="IProDocClient.GetDocumentAccessAsync"/>: l'indirizzo del documento con il token, o l'errore.</summary>
public sealed class DocumentAccessResult
{
    private DocumentAccessResult(string? url, ProDocError? error)
    {
        Url = url;
        Error = error;
    }

    public string? Url { get; }
    public ProDocError? Error { get; }
    public bool IsSuccess => Error is null;

    public static DocumentAccessResult Succeeded(string url) => new(url, null);

    public static DocumentAccessResult Failed(ProDocError error) => new(null, error);
}
