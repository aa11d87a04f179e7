using EvroTec.Support.Manager;

namespace EvroTec.ProDoc.Cloud;

/// <summary>
/// Unico punto di costruzione dei client ProDoc: gli host lo chiamano invece di
/// istanziare <see cref="RentaRoProDocClient"/> direttamente,
/// cosi' non vanno mai a conoscere ne' la libreria RentaRo sottostante
/// ne' il tipo concreto del client. La configurazione (URL, product
/// code, timeout) viene riempita qui con
/// <see cref="ProDocClientOptions.CreateDefault"/>.
/// </summary>
public static class ProDocClientFactory
{
    /// <summary>
    /// Costruisce il client pronto all'uso: configurazione di default
    /// (<see cref="ProDocClientOptions.CreateDefault"/>), store delle
    /// credenziali di licenza (<see cref="LicenseCredentialStore"/>)
    /// e <paramref name="credentialsProvider"/> per quelle d'utenza.
    /// </summary>
    public static IProDocClient Create(ICredentialsProvider credentialsProvider)
    {
        // Fail here rather than inside the client, so a missing provider shows up at construction
        // and not on the first login.
        if (credentialsProvider == null) throw new ArgumentNullException(nameof(credentialsProvider));
        // The client gets a fresh options instance and license store on every call, so each host
        // gets its own client. Only the token cache is shared.
        return new RentaRoProDocClient(
            ProDocClientOptions.CreateDefault(),
            new LicenseCredentialStore(),
            credentialsProvider);
    }
}
