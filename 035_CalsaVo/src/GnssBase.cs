namespace CalsaVo;

/// <summary>
/// Rappresenta una stazione base GNSS e i relativi punti rilevati (rover).
/// Struttura generica adatta all'archiviazione in database (fonte: GnssCsvParser).
/// </summary>
public sealed class GnssBase
{
    /// <summary>Identificativo della stazione base (es. "B4211")</summary>
    public string BaseId { get; set; } = null!;

    /// <summary>ECEF X della base in metri</summary>
    public double EcefX { get; set; }

    /// <summary>ECEF Y della base in metri</summary>
    public double EcefY { get; set; }

    /// <summary>ECEF Z della base in metri</summary>
    public double EcefZ { get; set; }

    /// <summary>Altezza antenna della base in metri</summary>
    public double AntennaHeight { get; set; }

    /// <summary>Latitudine della base in gradi decimali</summary>
    public double Latitude { get; set; }

    /// <summary>Longitudine della base in gradi decimali</summary>
    public double Longitude { get; set; }

    /// <summary>Altezza ellissoidica della base in metri</summary>
    public double EllipsoidalHeight { get; set; }

    /// <summary>Punti rilevati dal rover con questa stazione base</summary>
    public List<GnssSurveyRecord> Points { get; } = new();
}
