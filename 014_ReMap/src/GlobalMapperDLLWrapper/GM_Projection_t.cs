using System.Runtime.InteropServices;

namespace GlobalMapperDLLWrapper
{
    // Types of the Global Mapper SDK interface that the wrapper and the conversions use, written from their callers.
    // The native library (GlobalMapperInterface.dll) can't be had here: calls into it fail with DllNotFoundException.

    /// <summary>
    /// Sistema di proiezione.
    /// </summary>
    public enum PROJSYS : int
    {
        GM_PRJ_GEO,
        GM_PRJ_UTM,
        GM_PRJ_GAUSS_BOAGA,
        // The names 017_ZenriTra's AnpWgsTrasf uses for the same systems.
        mpsUTM = GM_PRJ_UTM,
        mpsGaussBoaga = GM_PRJ_GAUSS_BOAGA,
    }

    /// <summary>
    /// Datum.
    /// </summary>
    public enum DATUM : int
    {
        GM_DATUM_WGS_84,
        GM_DATUM_ROME_1940,
        // The names 017_ZenriTra's AnpWgsTrasf uses for the same datums.
        mdWGS84 = GM_DATUM_WGS_84,
        mdRomeItaly1940_Soccorso_IGM = GM_DATUM_ROME_1940,
    }

    /// <summary>
    /// Attributi di una proiezione (ZONE: fuso).
    /// </summary>
    public enum PROJATTR : int
    {
        ZONE,
        /// <summary>False easting (017_ZenriTra's AnpWgsTrasf).</summary>
        mpFalseEasting,
    }

    /// <summary>
    /// Un attributo della proiezione e il suo valore.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct GM_ProjAttrValue_t
    {
        public PROJATTR mAttr;
        public double mValue;
    }

    /// <summary>
    /// Proiezione: sistema, datum, unità e fino a 4 attributi (NumAttrs dice quanti sono validi).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct GM_Projection_t
    {
        public PROJSYS ProjSys;
        public DATUM Datum;
        public UNIT Unit;
        public int NumAttrs;
        public GM_ProjAttrValue_t Attr1;
        public GM_ProjAttrValue_t Attr2;
        public GM_ProjAttrValue_t Attr3;
        public GM_ProjAttrValue_t Attr4;
    }

    /// <summary>
    /// Rettangolo in coordinate del terreno.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct GM_Rectangle_t
    {
        public double mMinX;
        public double mMinY;
        public double mMaxX;
        public double mMaxY;
    }
}
