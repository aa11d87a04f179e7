namespace EvroTec.Support.Manager;

/// <summary>
/// Endpoint ProDoc.
/// </summary>
public class UrlProDOC
{
    /// <summary>
    /// These are public mutable fields, and each instance starts with these defaults.
    /// </summary>
    public string UrlLogin = "https://prodocapi.example";
    public string UrlDoc = "https://www.portal.example/prodoc/app";
}
