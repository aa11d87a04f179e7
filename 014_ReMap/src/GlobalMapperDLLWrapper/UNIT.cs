namespace GlobalMapperDLLWrapper
{
    /// <summary>
    /// Backed by short so values can cross the native boundary at that width; GM_PRJ_NUM_UNITS
    /// counts the real units and is not one itself.
    /// </summary>
    public enum UNIT : short
    {
        GM_PRJ_UNIT_RADIANS = 0,
        GM_PRJ_UNIT_US_FEET = 1,
        GM_PRJ_UNIT_METERS = 2,      /* International Meter */
        GM_PRJ_UNIT_ARC_SECONDS = 3,        /* Same as Arc-Sec Dec Degree */ 
        GM_PRJ_UNIT_ARC_DEGREES = 4, 
        GM_PRJ_UNIT_INTERNATIONAL_FEET = 5,
        GM_PRJ_UNIT_NAUTICAL_MILES = 6,
        GM_PRJ_UNIT_YARDS = 7,
        GM_PRJ_UNIT_GRADES = 8,
        GM_PRJ_UNIT_INDIAN_YARD = 9,
        GM_PRJ_NUM_UNITS = 10, /* Number of possible units*/
        /// <summary>
        /// Negative so it stays outside the 0 to 9 range of real units.
        /// </summary>
        GM_PRJ_UNIT_UNKNOWN = -1,
        // The names 017_ZenriTra's AnpWgsTrasf uses: meters, and the geographic (latitude/longitude) system's unit.
        mueMeter = GM_PRJ_UNIT_METERS,
        muNone = GM_PRJ_UNIT_ARC_DEGREES,
    }
}
