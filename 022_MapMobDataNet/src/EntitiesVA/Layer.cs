/*
 * VA layer whose constructor sets name, not entity, to "layer".
 */
namespace MapMobData.Net.EntitiesVA
{
    public class Layer : Entity
    {
        public Layer()
        {
            name = "layer";
        }
    }
}
