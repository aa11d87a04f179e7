using System.Collections.Generic;

namespace Melbelix
{
    /// <summary>
    /// Stazione del libretto: nome, commento, coordinate locali, posizione geografica (quando nota) e i punti
    /// battuti dalla stazione.
    /// </summary>
    internal class AnStazione
    {
        public string Name { get; set; } = "";
        public string Commento { get; set; } = "";
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public List<AnPoint> Points { get; } = new List<AnPoint>();
    }

    /// <summary>
    /// Stazione GPS del libretto: come la stazione, più le coordinate cartesiane geocentriche (GpsX/Y/Z) e i punti
    /// GPS rilevati da essa.
    /// </summary>
    internal class AnStazioneGps
    {
        public string Name { get; set; } = "";
        public string Commento { get; set; } = "";
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double GpsX { get; set; }
        public double GpsY { get; set; }
        public double GpsZ { get; set; }
        public List<AnPointGps> Points { get; } = new List<AnPointGps>();
    }
}
