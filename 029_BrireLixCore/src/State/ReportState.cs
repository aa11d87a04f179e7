using BrireLix.Core.Styles;

namespace BrireLix.Core.State;

/// <summary>
/// Stato corrente del documento in costruzione.
/// Accumula override inline (<see cref="Delta"/>) sopra lo stile attivo (<see cref="StyleId"/>)
/// e mantiene il contesto lista/tabella.
/// </summary>
public readonly record struct ReportState(
    string StyleId,
    FormattingDelta Delta,
    int ListLevel,
    string? ListId,
    bool IsInTable
)
{
    /// <summary>Stato iniziale: stile <c>Normal</c>, nessun delta, fuori lista e tabella.</summary>
    public static readonly ReportState Initial = new(
        StyleId: "Normal",
        Delta: FormattingDelta.None,
        ListLevel: -1,
        ListId: null,
        IsInTable: false
    );

    /// <summary>Restituisce uno stato con <paramref name="styleId"/> aggiornato e delta resettato.</summary>
    public ReportState WithStyle(string styleId) =>
        this with { StyleId = styleId, Delta = FormattingDelta.None };

    /// <summary>Applica un <see cref="FormattingDelta"/> sopra quello corrente (delta combinato).</summary>
    public ReportState WithDelta(FormattingDelta delta) =>
        this with { Delta = Delta.With(delta) };

    /// <summary>Entra in una lista con l'id e il livello specificati.</summary>
    public ReportState EnterList(string? listId, int level) =>
        this with { ListId = listId, ListLevel = level };

    /// <summary>Esce dalla lista corrente.</summary>
    public ReportState ExitList() =>
        this with { ListId = null, ListLevel = -1 };
}
