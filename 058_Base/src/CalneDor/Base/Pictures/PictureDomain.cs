namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Domain the picture is stored in.
    /// </summary>
    public enum PictureDomain
    {
        /// <summary>
        /// Undefined (empty) picture.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// The picture is broken into separate channels of the gradient that can be calculated with zero padding or tiling.
        /// </summary>

        // ReSharper disable once InconsistentNaming
        Gradient = 1,

        /// <summary>
        /// The picture stored in a default planar format.
        /// </summary>
        Spatial = 2,

        /// <summary>
        /// The picture is split into tiles that are processed independently. Can be cached to disk.
        /// </summary>
        Tiled = 4
    }
}
