/*
 * VA polyline that sets entity to "polyline" and starts with an empty Vertex list.
 */
namespace MapMobData.Net.EntitiesVA
{
    public class Polyline : Entity
    {
        public Polyline()
        {
            entity = "polyline";
            points = new List<Vertex>();
        }

        public bool closed { get; set; }
        public List<Vertex> points { get; set; }
    }
}
