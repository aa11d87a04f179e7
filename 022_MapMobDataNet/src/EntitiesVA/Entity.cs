/*
 * Lower-case data shape for the VA project format: an id, a colour as an int, name, entity, code,
 * tag and layer strings, and nested child entities.
 */
using MapMobData.Net.Models;
using System.Collections.Generic;

namespace MapMobData.Net.EntitiesVA
{
    public class Entity
    {
        public long id { get; set; }
        public int color { get; set; }
        public string name { get; set; } = "";
        public string entity { get; set; } = "";
        public string code { get; set; } = "";
        public string tag { get; set; } = "";
        public string layerName { get; set; } = "";
        public string layer { get; set; } = "";

        public List<Entity> Entities { get; set; }
    }
}
