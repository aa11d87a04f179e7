namespace EvroTec.Support.Manager;

/// <summary>
/// Endpoint ProDoc.
/// </summary>
public class UrlProDOC
{
    /// <summary>
    /// These are public mutable fields, and each instance starts with these defaults; UrlLogin is the plug-in's
    /// setting "ProDocUrlLogin" (ConfigReader) when it is set.
    /// </summary>
    public string UrlLogin = ConfigReader.GetValue("ProDocUrlLogin") is { Length: > 0 } url ? url : "https://prodocapi.example";
    public string UrlDoc = "https://www.portal.example/prodoc/app";
}
