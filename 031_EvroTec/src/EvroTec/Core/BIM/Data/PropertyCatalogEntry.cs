using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Data;

/// <summary>
/// Voce del catalogo proprietà (PropertyCatalog.json): chiave, disciplina, tipo, etichetta,
/// unità di misura, intervallo consigliato e testo di aiuto.
/// </summary>
public sealed class PropertyCatalogEntry
{
    public string KeyConvention { get; set; } = string.Empty;
    public string Discipline { get; set; } = string.Empty;
    public BimPropertyKind Kind { get; set; }
    public string DisplayLabel { get; set; } = string.Empty;
    public string? UdM { get; set; }
    public double? MinValue { get; set; }
    public double? MaxValue { get; set; }
    public string? HelpText { get; set; }
}
