namespace CalneDor.Stitching
{
    /// <summary>
    /// Specifies the type of a feature descriptor.
    /// </summary>
    public enum FeatureDescriptorType
    {
        /// <summary>
        /// Default combines Intensity and Gradient, the only descriptors declared apart from
        /// Custom.
        /// </summary>
        Intensity,
        Gradient,

        /// <summary>
        /// Combines all non 'Custom' descriptors.
        /// </summary>
        Default,

        Custom
    }
}
