/*
 * Polyline entity holding an ordered point list that is open by default, plus a Bary point kept in
 * memory only.
 */
using VelriLix;

using Newtonsoft.Json;

namespace MapMobData.Net.Entities
{
    public class Polyline : Entity
    {
        public List<Point> Points { get; set; } = new List<Point>();

        public Polyline()
        {
            EntityName = "polyline";
        }

        public bool Closed { get; set; } = false;

        [JsonIgnore]
        public Point Bary { get; set; }
    }
}
