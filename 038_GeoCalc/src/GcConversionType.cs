namespace GeoCalc
{
    /// <summary>
    /// Members pair each grid's forward and reverse conversion, WGS84 first.
    /// </summary>
    public enum GcConversionType
    {
        WGS84UTM = 0,
        UTMWGS84,
        WGS84GAUSS,
        GAUSSWGS84,
        WGS84CARTESIANE,
        CARTESIANEWGS84,
        WGS84CASSINI,
        CASSINIWGS84,
        /// <summary>
        /// Calcolo inverso: distanza, azimut e dislivello dal primo punto (la base) a ciascuno degli altri
        /// </summary>
        CalcInversa
    }
}
