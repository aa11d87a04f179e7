namespace Melbelix
{
    /// <summary>
    /// Lettura delle coordinate restituite dalla pagina della mappa Microsoft (getCoordPixel: "lat|long").
    /// </summary>
    internal static class AnpMicrosoftMapMng
    {
        /// <summary>
        /// Latitudine e longitudine da "lat|long"; con un numero di campi diverso da due restano 0, 0.
        /// </summary>
        public static void GetLatLong(string csCoordinate, out double dLatitude, out double dLong)
        {
            dLatitude = 0;
            dLong = 0;
            string[] aCoord = (csCoordinate ?? string.Empty).Split('|');
            if (aCoord.Length != 2)
            {
                return;
            }

            dLatitude = AnCommon.ConvertToDouble(aCoord[0]);
            dLong = AnCommon.ConvertToDouble(aCoord[1]);
        }
    }
}
