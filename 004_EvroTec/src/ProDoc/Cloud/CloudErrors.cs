using System.Net;
using System.Net.Http;
using System.Threading;
using EvroTec.ProDoc.Domain;

namespace EvroTec.ProDoc.Cloud;

/// <summary>Errore del servizio ProDoc già classificato, portato fuori dalle chiamate del client.</summary>
public sealed class ProDocCloudException : Exception
{
    public ProDocCloudException(ProDocError error)
        : base(error?.Message, error?.Inner)
    {
        Error = error ?? throw new ArgumentNullException(nameof(error));
    }

    public ProDocError Error { get; }
}

/// <summary>Costruzione e classificazione degli errori del servizio ProDoc.</summary>
public static class CloudErrors
{
    public static ProDocError InvalidResponse(string detail)
        => new(ProDocErrorKind.InvalidResponse, "Invalid response from the ProDOC service: " + detail, Retryable: true);

    /// <summary>Il servizio ha rifiutato la creazione del progetto (licenza o quota).</summary>
    public static ProDocError Project(string message)
        => new(ProDocErrorKind.LicenseOrQuota, "The ProDOC project could not be created: " + message, Retryable: false);

    public static ProDocError Upload(int index, int count, string detail, bool retryable, Exception? inner = null)
        => new(ProDocErrorKind.Upload, $"Upload of image {index} of {count} failed: {detail}", retryable, inner);

    public static ProDocError FileUnavailable(int index, int count, Exception inner)
        => new(ProDocErrorKind.Upload, $"Image {index} of {count} is not available: {inner.Message}", Retryable: false, inner);

    public static ProDocError Timeout(Exception inner)
        => new(ProDocErrorKind.Timeout, "The ProDOC service did not answer in time.", Retryable: true, inner);

    public static ProDocError Network(Exception inner)
        => new(ProDocErrorKind.Network, "The ProDOC service cannot be reached: " + inner.Message, Retryable: true, inner);

    public static ProDocError Server(string message)
        => new(ProDocErrorKind.Server, "The ProDOC service reported an error: " + message, Retryable: true);

    /// <summary>La sessione non può essere inviata (senza elementi, elementi senza intento o in stato non valido).</summary>
    public static ProDocError InvalidSession()
        => new(ProDocErrorKind.Unknown, "The session cannot be sent: it has no valid items to send.", Retryable: false);

    public static ProDocError SignInRejected()
        => new(ProDocErrorKind.Auth, "The ProDOC service rejected the credentials.", Retryable: true);

    public static ProDocError SignInCancelled()
        => new(ProDocErrorKind.Cancelled, "Sign-in cancelled.", Retryable: true);

    /// <summary>Qualsiasi eccezione del percorso di invio diventa un errore classificato.</summary>
    public static ProDocError Classify(Exception ex, CancellationToken cancellationToken) => ex switch
    {
        ProDocCloudException cloud => cloud.Error,
        OperationCanceledException when cancellationToken.IsCancellationRequested
            => new(ProDocErrorKind.Cancelled, "Sending cancelled.", Retryable: true, ex),
        OperationCanceledException or TimeoutException => Timeout(ex),
        HttpRequestException or WebException => Network(ex),
        _ => new(ProDocErrorKind.Unknown, ex.Message, Retryable: true, ex),
    };
}

/// <summary>
/// On net48 <see cref="HttpRequestException"/> carries neither the status code nor the error kind
/// (.NET 5+/8 members): a failure without a status code is a network failure.
/// </summary>
internal static class HttpRequestExceptionCompat
{
    extension(HttpRequestException ex)
    {
        public HttpStatusCode? StatusCode => null;

        public string HttpRequestError => ex.InnerException is WebException web ? web.Status.ToString() : "Unknown";
    }
}
