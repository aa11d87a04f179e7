namespace EvroTec.Support.Manager;

/// <summary>
/// Esito di una cattura: cosa fare e l'intento registrato alla conferma.
/// </summary>
public sealed record CaptureResult(CaptureDecision Decision, string Intent)
{
    /// <summary>
    /// Per le decisioni che non aggiungono né sostituiscono un'immagine.
    /// </summary>
    public static CaptureResult WithoutImage(CaptureDecision decision) => new(decision, "");

    /// <summary>
    /// Only Continue adds an image. The replace decisions are covered by ReplacesImage.
    /// </summary>
    public bool AddsImage => Decision == CaptureDecision.Continue;

    /// <summary>
    /// Decisioni per cui l'orchestratore deve eliminare l'immagine precedente.
    /// </summary>
    public bool ReplacesImage => Decision is CaptureDecision.ReplaceFromCapture or CaptureDecision.ReplaceFromFile;
}
