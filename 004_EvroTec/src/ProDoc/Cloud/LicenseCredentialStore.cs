using RalleRix.License.Managers;
using RalleRix.License.Models;

namespace EvroTec.ProDoc.Cloud;

/// <summary>
/// Credenziali ProDoc salvate dove le tiene la licenza (utente e password del registro della licenza).
/// </summary>
public sealed class LicenseCredentialStore : ICredentialStore
{
    private static PDLicenseMngr Manager() => new PDLicenseMngr(new PDLicenseContext());

    public ProDocCredentials? Load()
    {
        var license = Manager();
        string email = license.RegGetEmail();
        string password = license.RegGetPassword();
        return string.IsNullOrEmpty(email) && string.IsNullOrEmpty(password)
            ? null
            : new ProDocCredentials(email, password);
    }

    public void Save(ProDocCredentials credentials)
    {
        if (credentials == null) throw new ArgumentNullException(nameof(credentials));
        if (Manager().RegSetUsernameAndPassword(credentials.Username, credentials.Password) != true)
            throw new InvalidOperationException("The credentials could not be saved.");
    }

    public void Clear() => Manager().RegSetUsernameAndPassword("", "");
}
