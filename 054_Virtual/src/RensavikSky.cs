/*
 * Holds sky and weather settings (cumulus, cirrus and stratus cloud layers, wind, precipitation,
 * geographic position and time zone) with preset defaults, plus a date and time that the
 * constructor fills from the local clock.
 */
namespace Virtual
{
    public class RensavikSky
    {
        public decimal CumulusDensity = 0.5M;
        public decimal CumulusAltitude = 1500M;
        /// <summary>
        /// Only cumulus starts enabled; each enabled flag is the string "1" or "0".
        /// </summary>
        public string CumulusEnabled = "1";
        /// <summary>
        /// With no initializer, this field and PrecipitationType start at their enum's zero value.
        /// </summary>
        public RensavikCloudCumulusTypes CumulusType;
        public RensavikCloudCirrusTypes CirrusType = RensavikCloudCirrusTypes.CIRRUS_FIBRATUS;
        public decimal CirrusAltitude = 500;
        public string CirrusEnabled = "0";
        public decimal StratusDensity = 1M;
        public decimal StratusAltitude = 200M;
        public decimal StratusThickness = 600M;
        public string StratusEnabled = "0";
        public decimal WindSpeed = 50M;
        public decimal WindDirection = 180M;
        public RensavikPrecipitationTypes PrecipitationType;
        public decimal PrecipitationIntensity = 15M;
        public decimal Latitude = 40.0M;
        public decimal Longitude = 14.0M;
        public RensavikTimeZoneTypes TimeZone = RensavikTimeZoneTypes.CET;

        public int Year;
        public int Month;
        public int Day;

        public int Hour;
        public int Minute;
        public int Second;

        public RensavikSky()
        {
            // Default Date
            System.DateTime currentDate = System.DateTime.Now;
            Year = currentDate.Year;
            Month = currentDate.Month;
            Day = currentDate.Day;
            // Default Time
            Hour = currentDate.Hour;
            Minute = currentDate.Minute;
            // Seconds are zeroed, so an instance made at 14:37:52 holds today's date at 14:37:00.
            Second = 0;
        }
    }
}
