namespace ZenriTra
{
    public partial class AnpPromptMng
    {
        /// <summary>
        /// Codice EPSG delle coordinate geografiche WGS84 (longitudine, latitudine).
        /// </summary>
        public const int WGS84_EPSG = 4326;

        /// <summary>
        /// Codice EPSG (326zz, WGS84 / UTM nord) del fuso UTM che contiene la longitudine dLongitude.
        /// </summary>
        public static AnpCommon.Status UtmZoneGetbyLongitude(double dLongitude, out int nEPSG)
        {
            nEPSG = 0;
            if (double.IsNaN(dLongitude) || dLongitude < -180 || dLongitude > 180)
                return AnpCommon.Status.InvalidInput;
            nEPSG = 32600 + (int)Math.Floor((dLongitude + 180) / 6) % 60 + 1;
            return AnpCommon.Status.Ok;
        }
    }
}
