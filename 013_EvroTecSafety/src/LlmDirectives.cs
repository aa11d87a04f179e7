namespace EvroTec.Safety;

/// <summary>
/// Direttive da consegnare al modello LLM.
/// </summary>
/// <param name="RequiredTasks">Task che il modello deve produrre.</param>
/// <param name="ForbiddenTasks">Task vietati.</param>
/// <param name="OutputSchema">Schema del documento atteso.</param>
/// <param name="LanguageRegister">Registro linguistico richiesto.</param>
public sealed record LlmDirectives(
    IReadOnlyList<string> RequiredTasks,
    IReadOnlyList<string> ForbiddenTasks,
    string OutputSchema,
    string LanguageRegister);
