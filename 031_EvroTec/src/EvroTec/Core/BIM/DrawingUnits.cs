using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Core.BIM;

/// <summary>
/// Rappresenta il sistema di unità del disegno corrente.
/// Ogni istanza conosce il fattore di conversione verso e dal millimetro,
/// l'etichetta da mostrare in UI e il numero di decimali per la visualizzazione.
/// </summary>
public sealed class DrawingUnits
{
    /// <summary>
    /// Factor is "units per mm" and must not be zero, because ToMm divides by it. Example: cm has
    /// Factor 0.1, so 250 mm becomes 25 cm and ToMm = 10.
    /// </summary>
    public string Label { get; }

    /// <summary>Fattore per convertire un valore in mm verso questa unità.</summary>
    public double Factor { get; }

    /// <summary>Fattore per convertire un valore di questa unità in mm.</summary>
    public double ToMm => 1.0 / Factor;

    /// <summary>Numero di decimali consigliato per la visualizzazione.</summary>
    public int Decimals { get; }

    /// <summary>
    /// No validation is done here. Label, factor and decimals are stored as given.
    /// </summary>
    public DrawingUnits(string label, double factor, int decimals)
    {
        Label    = label;
        Factor   = factor;
        Decimals = decimals;
    }

    /// <summary>Converte mm nell'unità del disegno.</summary>
    public double FromMm(double mm) => mm * Factor;

    /// <summary>Formatta un valore (già in unità locali) per la UI.</summary>
    public string Format(double value) =>
        value.ToString($"F{Decimals}", CultureInfo.InvariantCulture);
}

/// <summary>
/// Helper statico per rilevare le unità del disegno corrente.
/// </summary>
public static class DrawingUnitsHelper
{
    /// <summary>
    /// Rileva le unità del disegno dalla variabile di sistema INSUNITS.
    /// Fallback su millimetri se INSUNITS = 0 (unitless).
    /// </summary>
    public static DrawingUnits Detect(Database db)
    {
        // A null database falls back to millimetres instead of throwing.
        if (db == null) return Millimeters;

        // Any INSUNITS value not listed here (unitless or any other unit) is treated as mm with
        // Factor 1, so values pass through unchanged.
        return db.Insunits switch
        {
            UnitsValue.Meters      => Meters,
            UnitsValue.Centimeters => Centimeters,
            UnitsValue.Millimeters => Millimeters,
            UnitsValue.Inches      => Inches,
            UnitsValue.Feet        => Feet,
            _                      => Millimeters, // Unitless → mm
        };
    }

    // ── Istanze predefinite ───────────────────────────────────────────────

    public static readonly DrawingUnits Millimeters  = new("mm", 1.0,      0);
    /// <summary>
    /// With Decimals 2, Format(25) gives "25.00". Invariant culture always uses '.' as the decimal
    /// separator, whatever the OS locale.
    /// </summary>
    public static readonly DrawingUnits Centimeters  = new("cm", 0.1,      2);
    public static readonly DrawingUnits Meters       = new("m",  0.001,    3);
    /// <summary>
    /// 25.4 is a double literal, so this is floating-point division and not integer 0. Example: 100
    /// mm becomes about 3.937 in.
    /// </summary>
    public static readonly DrawingUnits Inches       = new("in", 1/25.4,   3);
    public static readonly DrawingUnits Feet         = new("ft", 1/304.8,  4);
}
