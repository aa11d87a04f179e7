/*
 * Holds one map point's values as a settable object that System.Text.Json reads and writes, tying
 * each property to a fixed JSON key.
 */
using System.Text.Json.Serialization;

namespace InterTAF.Class
{
    public class Marker
    {
        [JsonPropertyName("title")]
        public string Title { get; set; }

        [JsonPropertyName("latitude")]
        public double Latitude { get; set; }

        [JsonPropertyName("longitude")]
        public double Longitude { get; set; }

        [JsonPropertyName("monografia")]
        public string Monografia { get; set; }

        /// <summary>
        /// Unlike the other keys, Est and Nord are capitalized, and with default options the JSON
        /// key's case must match exactly.
        /// </summary>
        [JsonPropertyName("Est")]
        public double Est { get; set; }

        [JsonPropertyName("Nord")]
        public double Nord { get; set; }

        /// <summary>
        /// Foglio and Attendibilita are int, so with default options a fractional or quoted number
        /// here makes deserialization fail.
        /// </summary>
        [JsonPropertyName("foglio")]
        public int Foglio { get; set; }

        [JsonPropertyName("particella")]
        public string Particella { get; set; }

        [JsonPropertyName("quota")]
        public double Quota { get; set; }

        [JsonPropertyName("attendibilita")]
        public int Attendibilita { get; set; }
    }
}
