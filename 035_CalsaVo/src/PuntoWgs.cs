namespace CalsaVo
{
    /// <summary>
    /// The covariance fields are nullable and stay null until CovProc.Calc fills them; the names
    /// follow a north/east/down ordering.
    /// </summary>
    public class PuntoWgs
    {

        public string? Id;
        public double? Lat;       // Coordinata (latitudine)
        public double? Lon;       // Coordinata (longitudine)
        public double? H;         // Coordinata (quota)
        public double? PosCovNN;       // Matrice di covarianza
        public double? PosCovNE;       // Matrice di covarianza
        public double? PosCovND;       // Matrice di covarianza
        public double? PosCovEE;       // Matrice di covarianza
        public double? PosCovED;       // Matrice di covarianza
        public double? PosCovDD;       // Matrice di covarianza
        /// <summary>
        /// A StationId of 0 and a PoleHeight of 0 are the defaults when no value is supplied.
        /// </summary>
        public long? StationId = 0;                // OPZIONALE - ID stazione
        public double? PoleHeight = 0;             // OPZIONALE - Altezza palina [m]
        public long? TimeStamp;              // Unix timestamp [ms]
        public string? Description;
        public string? Code;

    }
}
