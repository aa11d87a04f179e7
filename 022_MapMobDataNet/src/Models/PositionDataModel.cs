/*
 * Holds one position fix: coordinates, altitudes, accuracies, dilution values, fix modes per
 * constellation, timestamps, pole height, error-ellipse and covariance values, each under a fixed
 * JSON name. Most numbers are nullable so an absent reading stays null; NSats and
 * ReferenceStationId are plain ints that default to 0, and NumberOfSamples starts at 1. Entity
 * keeps one of these in XData as its GnssData.
 */
using VelriLix;

using MapMobData.Net.Entities;
using MapMobData.Net.Models;

using Newtonsoft.Json;

namespace MapMobData.Net.Models
{
    public class PositionDataModel
    {
        /// <summary>
        /// NONE is 0 and each later member counts up by one, up to RTK_FIXED at 9; the nullable
        /// mode properties below carry no string converter, so they are written as these numbers,
        /// while Entity.GnssMode is written by name.
        /// </summary>
        public enum eGnssMode
        {
            NONE = 0,
            AUTOMATIC,
            MANUAL,
            INTERNAL,
            DGPS,
            ESTIMATED,
            SIMULATED,
            RTK_FLOAT,
            PRECISE,
            RTK_FIXED,
        }

        [JsonProperty("latitude")]
        public double? Latitude { get; set; }


        [JsonProperty("longitude")]
        public double? Longitude { get; set; }


        [JsonProperty("altitude")]
        public double? Altitude { get; set; }


        [JsonProperty("gnssAltitude")]
        public double? GnssAltitude { get; set; }


        [JsonProperty("mslAltitude")]
        public double? MslAltitude { get; set; }


        [JsonProperty("gnssMslAltitude")]
        public double? GnssMslAltitude { get; set; }


        [JsonProperty("latAccuracy")]
        public double? LatAccuracy { get; set; }


        [JsonProperty("lonAccuracy")]
        public double? LonAccuracy { get; set; }


        /// <summary>
        /// Horizontal and vertical accuracy, bearing, speed and pole height are floats, while the
        /// latitude and longitude accuracies are doubles.
        /// </summary>
        [JsonProperty("hAccuracy")]
        public float? HAccuracy { get; set; }


        [JsonProperty("vAccuracy")]
        public float? VAccuracy { get; set; }


        [JsonProperty("hDop")]
        public double? HDop { get; set; }


        [JsonProperty("vDop")]
        public double? VDop { get; set; }


        [JsonProperty("pDop")]
        public double? PDop { get; set; }


        [JsonProperty("bearing")]
        public float? Bearing { get; set; }


        [JsonProperty("speed")]
        public float? Speed { get; set; }


        /// <summary>
        /// Not nullable, so a fix without a satellite count reads as 0, not null.
        /// </summary>
        [JsonProperty("nSats")]
        public int NSats { get; set; }


        [JsonProperty("timestamp")]
        public long? Timestamp { get; set; }


        [JsonProperty("gnssMode")]
        public eGnssMode? GnssMode { get; set; }


        /// <summary>
        /// Per-constellation modes sit beside the overall GnssMode, and each one may be null on its
        /// own.
        /// </summary>
        [JsonProperty("gpsMode")]
        public eGnssMode? GpsMode { get; set; }


        [JsonProperty("glonassMode")]
        public eGnssMode? GlonassMode { get; set; }


        [JsonProperty("galileoMode")]
        public eGnssMode? GalileoMode { get; set; }


        [JsonProperty("qzssMode")]
        public eGnssMode? QzssMode { get; set; }


        [JsonProperty("referenceStationId")]
        public int ReferenceStationId { get; set; }


        [JsonProperty("poleHeight")]
        public float? PoleHeight { get; set; }


        [JsonProperty("endTimestamp")]
        public long? EndTimestamp { get; set; }


        [JsonProperty("gstPseudoRangeResidualsRms")]
        public double? GstPseudoRangeResidualsRms { get; set; }


        [JsonProperty("gstEllipseSemiMajorAxisError")]
        public double? GstEllipseSemiMajorAxisError { get; set; }


        [JsonProperty("gstEllipseSemiMinorAxisError")]
        public double? GstEllipseSemiMinorAxisError { get; set; }


        [JsonProperty("gstEllipseOrientationError")]
        public double? GstEllipseOrientationError { get; set; }


        /// <summary>
        /// The six names pair N, E and D so that each unordered pair appears once, like the upper
        /// half of a 3 by 3 matrix.
        /// </summary>
        [JsonProperty("posCovNN")]
        public double? PosCovNN { get; set; }


        [JsonProperty("posCovNE")]
        public double? PosCovNE { get; set; }


        [JsonProperty("posCovND")]
        public double? PosCovND { get; set; }


        [JsonProperty("posCovEE")]
        public double? PosCovEE { get; set; }


        [JsonProperty("posCovED")]
        public double? PosCovED { get; set; }


        [JsonProperty("posCovDD")]
        public double? PosCovDD { get; set; }


        /// <summary>
        /// Defaults to 1, so a fix built in code counts as one sample; JSON without the field keeps
        /// 1, and an explicit null sets it to null.
        /// </summary>
        [JsonProperty("numberOfSamples")]
        public int? NumberOfSamples { get; set; } = 1;
    }
}
