/*
 * Vertex of a VA polyline with coordinates; name, code and tag are public fields, not properties.
 */
namespace MapMobData.Net.EntitiesVA
{
    public class Vertex
    {
        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }
        public string name = "";
        public string code = "";
        public string tag = "";
    }
}
