using EvroTec.Support.Manager;

namespace EvroTec.ProDoc.Cloud;

/// <summary>
/// Configurazione del client: il product code e' lo stesso per ogni
/// chiamata verso ProDoc, il resto sono URL e timeout confinati qui invece
/// che nelle firme dei metodi.
/// </summary>
public sealed class ProDocClientOptions
{
    /// <summary>
    /// Product code di EvroTec in RentaRo.
    /// </summary>
    public const string DefaultProductCode = "5714";

    /// <summary>
    /// Base degli endpoint REST di ProDoc.
    /// </summary>
    public string RestUrl { get; init; } = "";

    /// <summary>
    /// Product code del prodotto: per default il valore fisso di
    /// <see cref="DefaultProductCode"/>.
    /// </summary>
    public string ProductCode { get; init; } = DefaultProductCode;

    /// <summary>
    /// Timeout per le chiamate REST «leggere» (login licenza, progetti,
    /// cartelle).
    /// </summary>
    public TimeSpan ApiTimeout { get; init; } = TimeSpan.FromSeconds(60);

    /// <summary>
    /// Timeout per upload e download di file: serve margine sui disegni
    /// pesanti.
    /// </summary>
    public TimeSpan UploadTimeout { get; init; } = TimeSpan.FromSeconds(120);

    /// <summary>
    /// Timeout della generazione report.
    /// </summary>
    public TimeSpan GenerateTimeout { get; init; } = TimeSpan.FromSeconds(120);

    /// <summary>
    /// Configurazione di default del client, usata da
    /// <see cref="ProDocClientFactory"/>: l'URL REST e'
    /// <see cref="UrlProDOC.UrlLogin"/> dell'App Manager, il resto resta ai
    /// valori predefiniti.
    /// </summary>
    public static ProDocClientOptions CreateDefault() => new()
    {
        RestUrl = new UrlProDOC().UrlLogin,
    };
}
