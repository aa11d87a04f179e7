namespace Melbelix.RTK.Map.Primitives
{
    /// <summary>Map point with height.</summary>
    public class Vector3D : Vector2D
    {
        public double Z { get; set; }
    }
}
