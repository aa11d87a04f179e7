/*
 * Layer entity that sets its entity name and starts with an empty child list, so Entities is never
 * null on a new Layer.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace MapMobData.Net.Entities
{
    public class Layer : Entity
    {
        public string LayerType { get; set; } = "3";

        public Layer()
        {
            EntityName = "layer";
            Entities = new List<Entity>();
        }

        public float Opacity { get; set; } = 0;

        public bool IsActive { get; set; } = false;
    }
}
