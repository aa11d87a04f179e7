namespace CalneDor.Base
{
    /// <summary>
    /// Specifies the picture contexts defined by this surface api.
    /// </summary>
    public static class StitchingPictureContexts
    {
        /// <summary>
        /// Context names are plain strings, so any code matching on them depends on these exact
        /// values.
        /// </summary>
        public const string MaskMatching = "Stitching.MaskMatching";
        public const string MaskRendering = "Stitching.MaskRendering";
    }
}
