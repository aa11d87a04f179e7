namespace EvroTec.ProDoc.Domain;

using System.Text.Json.Serialization;
/// <summary>
/// Uma imagem da sessão, com a intenção que o utilizador lhe atribuiu e o contexto de captura.
/// Aqui guardam-se só o nome do ficheiro e o tipo MIME.
/// </summary>
public sealed class SessionItem : IJsonOnDeserialized
{
    /// <summary>Teto de caracteres de uma intenção livre.</summary>
    public const int MaxIntentLength = 1000;

    public Guid Id { get; init; } = Guid.NewGuid();
    public ItemSource Source { get; set; }
    public string FileName { get; set; } = "";
    public string? OriginalFileName { get; set; }
    public string ContentType { get; set; } = "image/png";

    /// <summary>
    /// Descrição livre da intenção do utilizador; null é guardado como texto vazio.
    /// </summary>
    public string Intent
    {
        get => _intent;
        // Intent is never null, so length and whitespace checks need no null guard.
        set => _intent = value ?? "";
    }

    public CaptureContext? Context { get; set; }
    public DateTime AddedAt { get; init; } = DateTime.Now;

    public DateTime? SentAt { get; set; }

    /// <summary>
    /// Item já enviado que tem de voltar a ser enviado.
    /// </summary>
    public bool NeedsResend { get; set; }

    /// <summary>
    /// Whitespace-only intents count as missing and block Finalize.
    /// </summary>
    public bool IsValid() => !string.IsNullOrWhiteSpace(Intent);

    /// <summary>
    /// True for items never sent, or for sent items flagged for resend.
    /// </summary>
    public bool IsPendingSend() => SentAt is null || NeedsResend;

    /// <summary>Item sent at least once.</summary>
    public bool IsSent() => SentAt is not null;

    [JsonIgnore]
    public bool WasSent => IsSent();

    // --- Formato antigo ---
    // Campos lidos apenas na leitura e convertidos para Intent quando este vem vazio; a escrita produz só "intent".

    /// <summary>Campo "intentIds" do formato anterior.</summary>
    [JsonInclude, JsonPropertyName("intentIds"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    internal List<string>? LegacyIntentIds { get; set; }

    /// <summary>Campo "userDescription" do formato anterior.</summary>
    [JsonInclude, JsonPropertyName("userDescription"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    internal string? LegacyUserDescription { get; set; }

    private string _intent = "";

    /// <summary>
    /// Legacy fields only fill Intent when it was read empty, so an explicit "intent" always wins.
    /// </summary>
    void IJsonOnDeserialized.OnDeserialized()
    {
        if (_intent.Length == 0
            && ((LegacyIntentIds is { Count: > 0 }) || !string.IsNullOrWhiteSpace(LegacyUserDescription)))
            _intent = IntentText.FromLegacy(LegacyIntentIds, LegacyUserDescription);

        // Clearing them means the WhenWritingNull rule leaves them out of the next write. After
        // one save, only "intent" remains.
        LegacyIntentIds      = null;
        LegacyUserDescription = null;
    }
}
