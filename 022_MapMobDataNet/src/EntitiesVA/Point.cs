/*
 * VA point with lower-case coordinates; its constructor sets name to "point".
 */
namespace MapMobData.Net.EntitiesVA
{
    public class Point : Entity
    {
        public Point()
        {
            name = "point";
        }

        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }
    }
}
