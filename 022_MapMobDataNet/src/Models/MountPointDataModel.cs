/*
 * Describes one NTRIP mount point; DbNtripProfile keeps it under its MOUNTPOINT_DATA key. Numeric
 * fields are nullable so that absent values stay null, string fields start empty, and each
 * property has a fixed lower camel-case JSON name.
 */
using static MapMobData.Net.Utility.MobStatus;

using Newtonsoft.Json;

namespace MapMobData.Net.Models
{
    public class MountPointDataModel 
    {
        /// <summary>
        /// Null, not zero, marks an unknown position, since 0 is a valid latitude and longitude.
        /// </summary>
        [JsonProperty("latitude")]
        public double? Latitude { get; set; }


        [JsonProperty("longitude")]
        public double? Longitude { get; set; }


        [JsonProperty("nmea")]
        public int? Nmea { get; set; }


        [JsonProperty("solution")]
        public int? Solution { get; set; }


        [JsonProperty("bitrate")]
        public int? Bitrate { get; set; }


        /// <summary>
        /// String fields start empty, so a JSON text without the property leaves them empty rather
        /// than null; an explicit JSON null still sets them to null.
        /// </summary>
        [JsonProperty("mountpoint")]
        public string Mountpoint { get; set; } = string.Empty;


        [JsonProperty("identifier")]
        public string Identifier { get; set; } = string.Empty;


        [JsonProperty("format")]
        public string Format { get; set; } = string.Empty;


        [JsonProperty("formatDetails")]
        public string FormatDetails { get; set; } = string.Empty;


        [JsonProperty("carrier")]
        public string Carrier { get; set; } = string.Empty;


        [JsonProperty("navSystem")]
        public string NavSystem { get; set; } = string.Empty;


        [JsonProperty("network")]
        public string Network { get; set; } = string.Empty;


        [JsonProperty("country")]
        public string Country { get; set; } = string.Empty;


        [JsonProperty("generator")]
        public string Generator { get; set; } = string.Empty;


        [JsonProperty("compression")]
        public string Compression { get; set; } = string.Empty;


        [JsonProperty("authentication")]
        public string Authentication { get; set; } = string.Empty;


        [JsonProperty("fee")]
        public string Fee { get; set; } = string.Empty;
    }
}
