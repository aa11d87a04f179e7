namespace EvroTec.ProDoc.Cloud;

/// <summary>
/// Username e password per il login ProDoc.
/// </summary>
public sealed record ProDocCredentials(string Username, string Password)
{
    /// <summary>
    /// Vero solo con entrambi i campi valorizzati.
    /// </summary>
    public bool IsComplete =>
        !string.IsNullOrWhiteSpace(Username) && !string.IsNullOrEmpty(Password);

    /// <summary>
    /// Rappresentazione testuale senza la password.
    /// </summary>
    public override string ToString() => "ProDocCredentials { Username = " + Username + " }";
}
