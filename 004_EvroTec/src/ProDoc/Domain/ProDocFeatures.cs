namespace EvroTec.ProDoc.Domain;

/// <summary>Opzioni di funzionamento del modulo ProDoc.</summary>
public static class ProDocFeatures
{
    /// <summary>
    /// Una sola sessione per disegno: niente "Nuova sessione" né duplicati quando il disegno ne ha già una.
    /// Spenta: un disegno può avere più sessioni.
    /// </summary>
    public static bool SingleSessionMode { get; set; }
}
