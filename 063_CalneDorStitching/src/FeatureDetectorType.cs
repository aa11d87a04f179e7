namespace CalneDor.Stitching
{
    /// <summary>
    /// Specifies the type of a feature detector.
    /// </summary>
    public enum FeatureDetectorType
    {
        /// <summary>
        /// Specifies a Harris feature detector.
        /// </summary>
        Harris,

        /// <summary>
        /// Specifies a feature detector different from the ones defined by the surface API.
        /// </summary>
        Custom
    }
}
