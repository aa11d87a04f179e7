using System;

namespace EvroTec.ProDoc.Domain;

/// <summary>Stato della vista al momento dell'acquisizione (REQ-FN-INT-003): informazione di
/// contesto per la generazione dell'intent, non parte dell'upload.</summary>
public sealed class CaptureContext
{
    /// <summary>Nome del disegno corrente.</summary>
    public string DrawingName { get; init; } = "";

    /// <summary>Nome del layout della cattura (REQ-FN-INT-004).</summary>
    public string LayoutName { get; init; } = "";

    /// <summary>Altezza della vista al momento della cattura (REQ-FN-INT-004).</summary>
    public double ViewHeight { get; init; }

    /// <summary>Twist della vista al momento della cattura (REQ-FN-INT-004b).</summary>
    public double ViewTwist { get; init; }

    /// <summary>Centro della vista al momento della cattura (REQ-FN-INT-004c); vuoto se non
    /// impostato.</summary>
    public double[] ViewCenter { get; init; } = Array.Empty<double>();

    /// <summary>Larghezza in pixel dell'immagine catturata (REQ-FN-INT-006).</summary>
    public int PixelWidth { get; init; }

    /// <summary>Altezza in pixel dell'immagine catturata (REQ-FN-INT-006).</summary>
    public int PixelHeight { get; init; }
}
