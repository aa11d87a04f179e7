/*
 * Project record of the VA format: name, id, coordinates kept as strings, an EPSG code, zoom, a
 * data string, and a top-level entity list that starts empty.
 */
using MapMobData.Net.EntitiesVA;
using System.Collections.Generic;

namespace MapMobData.Net.VA
{
    public class MapMobProject
    {
        public string layer { get; set; } = "";
        public List<Entity> entities { get; set; } = new List<Entity>();

        public string name { get; set; } = "";
        public long id { get; set; }
        public string lastlatitude { get; set; } = "";
        public string lastlongitude { get; set; } = "";
        public string latitude { get; set; } = "";
        public string longitude { get; set; } = "";
        public int epsg { get; set; }
        public double zoom { get; set; }
        public string data { get; set; } = "";

        public MapMobProject()
        {
            // The constructor replaces the empty default of layer with "0".
            layer = "0";
        }
    }
}
