namespace GallaTra.Core.Enums;

/// <summary>
/// Tipo di intervento
/// </summary>
public enum TipoRiconfinamento
{
    /// <summary>Tipo Impianto (post 1988) - mappe nazionali (MC-08) in cui i caposaldi sono nominali e patrimonio dell'archivio.</summary>
    FrazionamentoPost1988,
    /// <summary>Tipo Impianto (ante 1988) - riconfinamento basato sulla ricostruzione del sopralluogo o sul rilievo strumentale A.</summary>
    FrazionamentoAnte1988,
    /// <summary>Tipo Originale (ante 1988) di grado davanti a perizia.</summary>
    MappaImpianto,
    /// <summary>Punto nato come picchetto (origine di un punto, non tipo di intervento).</summary>
    Picchetto,
    /// <summary>Punto nato dal passo dei punti di appoggio del wizard (origine di un punto).</summary>
    WizardPuntiAppoggio
}
