namespace Melbelix.RTK.Map.Primitives
{
    /// <summary>Point on the map plane.</summary>
    public class Vector2D
    {
        public double X { get; set; }
        public double Y { get; set; }
    }
}
