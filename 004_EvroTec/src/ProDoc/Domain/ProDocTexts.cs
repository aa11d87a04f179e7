namespace EvroTec.ProDoc.Domain;

using System.Globalization;
using System.Resources;

/// <summary>
/// Acesso aos textos localizáveis que pertencem ao Domain e são produzidos fora de uma view.
/// </summary>
public static class ProDocTexts
{
    /// <summary>
    /// This English text is used when the resource key is missing.
    /// </summary>
    public static string SendInterruptedMessage
        => GetString("Error_SendInterrupted", null) ?? "Sending was interrupted.";

    public static string? GetString(string name, CultureInfo? culture = null) => ResourceManager.GetString(name, culture);

    /// <summary>
    /// Created on first use. Resources are looked up under this type's full name.
    /// </summary>
    public static ResourceManager ResourceManager => field ??= new ResourceManager(typeof(ProDocTexts));
}
