using System;

namespace ZenriTra
{
    /// <summary>
    /// Zona UTM e codice EPSG WGS84 / UTM (326xx nord, 327xx sud) di una coordinata geografica.
    /// </summary>
    public static class UtmCalculator
    {
        /// <summary>
        /// Numero della zona UTM (1..60) della longitudine in gradi.
        /// </summary>
        public static int GetZoneNumber(double dLongitude)
        {
            int nZone = (int)Math.Floor((dLongitude + 180.0) / 6.0) + 1;
            if (nZone > 60)
                nZone = 60;
            if (nZone < 1)
                nZone = 1;
            return nZone;
        }

        /// <summary>
        /// Codice EPSG della zona UTM WGS84 del punto: 32600 + zona a nord dell'equatore, 32700 + zona a sud.
        /// </summary>
        public static int GetEpsgCode(double dLongitude, double dLatitude)
        {
            int nZone = GetZoneNumber(dLongitude);
            return (dLatitude >= 0 ? 32600 : 32700) + nZone;
        }
    }
}
