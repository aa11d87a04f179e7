using System.Collections.Generic;

namespace EvroTec.Modules.Compute;

/// <summary>
/// Riga extra del computo: voce autonoma con importo e percentuale.
/// </summary>
public sealed record ComputeExtraRow(
    string Label,
    decimal Amount,
    double Percent,
    ComputeExtraType ExtraType);

/// <summary>
/// Macro-totali del computo: include gli extra esplicitamente e flag dello stato
/// "incompleto" / "da validare" quando presenti righe non assegnate o discrepanze
/// di riconciliazione.
/// </summary>
public sealed record ComputeSummary(
    string ProfileId,
    decimal TotaleLavori,
    decimal TotaleNonAssegnato,
    decimal Imponibile,
    IReadOnlyList<ComputeExtraRow> Extras,
    decimal TotaleGenerale,
    CurrencyCode Currency,
    int DiscrepancyCount,
    int UnassignedCount)
{
    /// <summary>True se restano righe non assegnate.</summary>
    public bool IsIncomplete => UnassignedCount > 0;

    /// <summary>True se la riconciliazione rileva discrepanze.</summary>
    public bool HasDiscrepancies => DiscrepancyCount > 0;

    /// <summary>Simbolo in visualizzazione per la currency.</summary>
    public string CurrencySymbol => Currency switch
    {
        CurrencyCode.EUR => "€",
        CurrencyCode.GBP => "£",
        CurrencyCode.USD => "$",
        CurrencyCode.CHF => "CHF",
        _ => ""
    };
}
