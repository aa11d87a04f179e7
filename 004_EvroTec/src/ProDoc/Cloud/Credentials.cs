using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using EvroTec.ProDoc.Domain;

namespace EvroTec.ProDoc.Cloud;

/// <summary>Perche' serve la richiesta di credenziali: l'assenza o il rifiuto del servizio.</summary>
public enum CredentialsRequestReason
{
    /// <summary>
    /// The credential store has nothing saved.
    /// </summary>
    Missing,
    /// <summary>
    /// The service refused the credentials it was given.
    /// </summary>
    Rejected
}

/// <summary>Accesso alle credenziali del servizio.</summary>
public interface ICredentialStore
{
    ProDocCredentials? Load();
    void Save(ProDocCredentials credentials);
    void Clear();
}

/// <summary>
/// Chiede le credenziali mostrandone il motivo (assenza o rifiuto).
/// </summary>
public interface ICredentialsProvider
{
    /// <summary>
    /// The reason lets the prompt tell a first entry apart from a retry after a refusal.
    /// </summary>
    Task<ProDocCredentials> RequestCredentialsAsync(CredentialsRequestReason reason, CancellationToken cancellationToken);
}
