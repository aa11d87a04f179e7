/*
 * Pairs an entity Point with a distance mode, BASE or PERPENDICULAR_HEIGHT, written as 0 or 1;
 * Point keeps a list of these in XData.
 */
using VelriLix;

using MapMobData.Net.Entities;

using Newtonsoft.Json;

namespace MapMobData.Net.Models
{
    public class TrilaterationPointModel
    {
        public const string TRILATERATION_POINT_KEY = "TrilaterationPoint";

        public enum eDistanceMode 
        {
            BASE,
            PERPENDICULAR_HEIGHT
        }

        [JsonProperty("point")]
        public Point Point { get; set; }


        [JsonProperty("distanceMode")]
        public eDistanceMode DistanceMode { get; set; }
    }
}
