namespace EvroTec.ProDoc.Domain;

using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;

/// <summary>
/// Ponto único de serialização JSON para o conjunto de dados do ProDoc.
/// Centraliza as opções para que gravação e leitura nunca divirjam.
/// </summary>
public static class ProDocJson
{
    /// <summary>
    /// Opções de serialização partilhadas, preservando caracteres portugueses em texto legível.
    /// </summary>
    public static JsonSerializerOptions Options { get; } = CreateOptions();

    private static JsonSerializerOptions CreateOptions()
    {
        JsonSerializerOptions options = new(JsonSerializerDefaults.Web) {
            WriteIndented = true,
            Encoder = JavaScriptEncoder.Create(UnicodeRanges.All)
        };
        // Freezing the shared instance stops any caller from changing settings that both Serialize
        // and Deserialize depend on.
        options.MakeReadOnly(true);
        return options;
    }

    /// <summary>
    /// Serializa uma sessão para JSON.
    /// </summary>
    public static string Serialize(ProDocSession session)
    {
        return JsonSerializer.Serialize(session, Options);
    }

    /// <summary>
    /// Desserializa uma sessão a partir de JSON.
    /// </summary>
    public static ProDocSession? Deserialize(string json)
    {
        return JsonSerializer.Deserialize<ProDocSession>(json, Options);
    }
}
