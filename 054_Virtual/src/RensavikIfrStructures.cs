namespace Virtual
{
    public enum RensavikSurfaceType
    {
        CVL3D_SURFACE,
        ACAD_SURFACE,
        AEC_MASS_ELEM
    }

    /// <summary>
    /// Tipi orototemporali delle nuvole cumuliformi principali
    /// </summary>
    public enum RensavikCloudCumulusTypes
    {
        CUMULUS_CONGESTUS,
        CUMULUS_MEDIOCRIS,
        CUMULONIMBUS_CAPPILATUS
    }

    /// <summary>
    /// Tipi orototemporali delle nuvole cirriformi principali
    /// </summary>
    public enum RensavikCloudCirrusTypes
    {
        CIRROCUMULUS,
        CIRRUS_FIBRATUS
    }

    /// <summary>
    /// Tipi di precipitazioni
    /// </summary>
    public enum RensavikPrecipitationTypes
    {
        NONE,
        RAIN,
        DRY_SNOW,
        WET_SNOW,
        SLEET
    }

    /// <summary>
    /// Fuso orario
    /// </summary>
    public enum RensavikTimeZoneTypes
    {
        GMT = 0,
        CET = 1,
        EET = 2,
        BT = 3,
        CCT = 8,
        JST = 9,
        GST = 10,
        IDLE = 12,
        WAT = -1,
        AT = -2,
        AST = -4,
        EST = -5,
        CST = -6,
        MST = -7,
        PST = -8,
        YST = -9,
        AHST = -10,
        NT = -11,
        IDLW = -12
    }
}
