// Stand-in for the AnGdalNet GDAL wrapper (found nowhere): the status and band enums and the
// AnGdalData query record that ZenriTra (017) passes to its members, written from 017's callers.
namespace AnGdalNet
{
    /// <summary>Result of the wrapper's calls.</summary>
    public enum Status
    {
        Ok = 0,
        /// <summary>No error: the name some callers give to Ok.</summary>
        None = 0,
        Error = 1,
        Warning = 2,
    }

    /// <summary>Raster band, numbered as GDAL numbers them (from 1).</summary>
    public enum GBand
    {
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
    }
}

namespace AnGdalNet.Support
{
    /// <summary>What GDALInfo is asked to read.</summary>
    public enum InfoType
    {
        /// <summary>Longitude (WGS84) of the raster's centre, in Value.</summary>
        LATITUDE_LONGITUDE = 0,
    }

    /// <summary>Query and answer of AnGdalNet.GDALInfo.</summary>
    public class AnGdalData
    {
        public InfoType Info { get; set; }
        public double Value { get; set; }
    }
}
