namespace CalneDor.Stitching
{
    /// <summary>
    /// Specifies the type of a feature filter.
    /// </summary>
    public enum FeatureFilterType
    {
        /// <summary>
        /// Specifies a part of the default feature filter that removes overlapping features.
        /// </summary>
        Adaptive,

        /// <summary>
        /// Specifies a part of the default feature filter that removes features outside the image.
        /// </summary>
        Area,

        /// <summary>
        /// Per their comments, Adaptive and Area are parts of the Default filter, and Default is
        /// declared after them. Underlying values follow declaration order, so inserting a member
        /// here shifts every value below it.
        /// </summary>
        Mask,

        Maximum,

        /// <summary>
        /// Specifies the default feature filter.
        /// </summary>
        Default,

        /// <summary>
        /// Specifies a filter different from the ones defined in the surface API.
        /// </summary>
        Custom
    }
}
