namespace CalsaVo;

/// <summary>
/// Rappresenta un punto rilevato dal rover GNSS (CHCNAV iRTK2 SmartCHC).
/// Struttura generica adatta alla persistenza in database.
/// </summary>
public sealed class GnssSurveyRecord
{
    // ── intestazione base ──
    /// <summary>Identificativo della stazione base (colonna "Base")</summary>
    public string BaseId { get; set; } = null!;

    /// <summary>Latitudine della base in formato DMS</summary>
    public string BaseLatDms { get; set; } = null!;

    /// <summary>Longitudine della base in formato DMS</summary>
    public string BaseLonDms { get; set; } = null!;

    /// <summary>Altezza ellissoidica della base in metri</summary>
    public double BaseHeight { get; set; }

    /// <summary>Coordinata ECEF X della stazione base in metri</summary>
    public double BaseEcefX { get; set; }

    /// <summary>Coordinata ECEF Y della stazione base in metri</summary>
    public double BaseEcefY { get; set; }

    /// <summary>Coordinata ECEF Z della stazione base in metri</summary>
    public double BaseEcefZ { get; set; }

    /// <summary>Altezza dell'antenna base dal piano d'appoggio in metri</summary>
    public double BaseAntennaHeight { get; set; }

    // ── punto rilevato ──
    /// <summary>Nome del punto rilevato</summary>
    public string PointName { get; set; } = null!;

    /// <summary>Latitudine del punto in formato DMS</summary>
    public string LatitudeDms { get; set; } = null!;

    /// <summary>Longitudine del punto in formato DMS</summary>
    public string LongitudeDms { get; set; } = null!;

    /// <summary>Altezza ellissoidica del punto in metri</summary>
    public double PointHeight { get; set; }

    /// <summary>Coordinata ECEF X del punto in metri</summary>
    public double PointEcefX { get; set; }

    /// <summary>Coordinata ECEF Y del punto in metri</summary>
    public double PointEcefY { get; set; }

    /// <summary>Coordinata ECEF Z del punto in metri</summary>
    public double PointEcefZ { get; set; }

    /// <summary>Altezza dell'antenna rover dal punto in metri</summary>
    public double RoverAntennaHeight { get; set; }

    // ── qualità misura ──
    /// <summary>Codice del punto topografico (es. "DF", "DT", ecc.)</summary>
    public string Code { get; set; } = null!;

    /// <summary>Descrizione aggiuntiva del punto</summary>
    public string Description { get; set; } = null!;

    /// <summary>Stringa di stato satellitari (es. "C:, L: 27, 27")</summary>
    public string? Satellites { get; set; }

    /// <summary>Geometric Dilution of Precision</summary>
    public double Gdop { get; set; }

    /// <summary>Horizontal Root Mean Square error in metri</summary>
    public double Hrms { get; set; }

    /// <summary>Vertical Root Mean Square error in metri</summary>
    public double Vrms { get; set; }

    // ── stato soluzione RTK ──
    /// <summary>Stato della soluzione RTK (es. "RTK (fissato)")</summary>
    public string Solution { get; set; } = null!;

    // ── helper: coordinate decimali ──
    /// <summary>Latitudine decimale calcolata dai dati DMS</summary>
    public double? LatitudeDecimal { get; set; }

    /// <summary>Longitudine decimale calcolata dai dati DMS</summary>
    public double? LongitudeDecimal { get; set; }

    /// <summary>Latitudine decimale della base calcolata dai dati DMS</summary>
    public double? BaseLatDecimal { get; set; }

    /// <summary>Longitudine decimale della base calcolata dai dati DMS</summary>
    public double? BaseLonDecimal { get; set; }
}
