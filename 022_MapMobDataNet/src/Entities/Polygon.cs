/*
 * Polygon entity holding an ordered point list that is closed by default; Area and Bary are kept
 * in memory only.
 */
using VelriLix;

using Newtonsoft.Json;

namespace MapMobData.Net.Entities
{
    public class Polygon : Entity
    {
        public List<Point> Points { get; set; } = new List<Point>();

        public bool Closed { get; set; } = true;

        public Polygon()
        {
            EntityName = "polygon";
        }

        /// <summary>
        /// This plain double hides the XData-backed Area inherited from Entity.
        /// </summary>
        [JsonIgnore]
        public double Area { get; set; }

        [JsonIgnore]
        public Point Bary { get; set; }
    }
}
