/*
 * Converts millimetre lengths to drawing units and back using a millimetres-per-unit factor looked
 * up by the database's Insunits index, cached per index until InvalidateCache clears it.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace MelteRex.Core.BIM.Dimensioning;

/// <summary>
/// Converte unità di lunghezza (mm) in unità di disegno e viceversa,
/// leggendo il valore $INSUNITS dal database.
/// </summary>
public static class BimUnitConverter
{
    /// <summary>
    /// Indexed by Insunits; each entry is millimetres per drawing unit.
    /// </summary>
    private static readonly double[] MmPerUnit =
    [
        1000.0,     // 0 = Unspecified → default Meters
        25.4,       // 1 = Inches
        304.8,      // 2 = Feet
        1_609_344,  // 3 = Miles
        1.0,        // 4 = Millimeters
        10.0,       // 5 = Centimeters
        1000.0,     // 6 = Meters
        1_000_000,  // 7 = Kilometers
        0.0000254,  // 8 = Microinches
        0.0254,     // 9 = Mils
        914.4,      // 10 = Yards
        0.0000001,  // 11 = Angstroms
        0.000001,   // 12 = Nanometers
        0.001,      // 13 = Micrometers
        100.0,      // 14 = Decimeters
        10000.0,    // 15 = Decameters
        100000.0    // 16 = Hectometers
    ];

    private static double _cachedFactor = 0;
    private static int    _cachedInsunits = -1;

    /// <summary>
    /// Divides by the factor: 800 mm with Insunits 6 (factor 1000) gives 0.8; with Insunits 4 it
    /// stays 800.
    /// </summary>
    public static double ToDrawingUnits(Database db, double millimeters) =>
        millimeters / GetFactor(db);

    public static double ToMillimeters(Database db, double drawingUnits) =>
        drawingUnits * GetFactor(db);

    public static string GetUnitName(Database db)
    {
        var idx = GetInsunits(db);
        return idx switch
        {
            0  => "Unspecified(m)", 1 => "Inches", 2 => "Feet",
            4 => "Millimeters", 5 => "Centimeters",
            6  => "Meters", 7 => "Kilometers",
            _  => $"Unit[{idx}]",
        };
    }

    public static void InvalidateCache()
    {
        _cachedInsunits = -1;
        _cachedFactor = 0;
    }

    private static double GetFactor(Database db)
    {
        var idx = GetInsunits(db);
        // A zero factor marks an empty cache, so after InvalidateCache the lookup reruns even for
        // an unchanged index.
        if (idx == _cachedInsunits && _cachedFactor > 0)
            return _cachedFactor;

        _cachedInsunits = idx;
        // Indices outside the table fall back to the metre factor, so the factor is always
        // positive and division is defined.
        _cachedFactor = idx >= 0 && idx < MmPerUnit.Length
            ? MmPerUnit[idx]
            : 1000.0;
        return _cachedFactor;
    }

    private static int GetInsunits(Database db)
    {
        // If reading Insunits throws, index 0 is returned, which maps to metres.
        try { return (int)db.Insunits; }
        catch { return 0; }
    }
}
