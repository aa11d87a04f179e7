namespace CalneDor.Stitching
{
    /// <summary>
    /// Specifies the blending algorithm used to combine images in overlapping regions of a mosaic.
    /// </summary>
    public enum BlenderType
    {
        /// <summary>
        /// Source pixel values are copied to the destination image without any changes.
        /// Pixel values in overlapping regions are overwritten by values of the most recently rendered source images.
        /// </summary>
        None,

        /// <summary>
        /// A weighted average of all images is computed. Blending weights are computed based on the distance from
        /// an individual source pixel to the center of its image.
        /// </summary>
        Average,

        /// <summary>
        /// Images are blended according to a multiband blending algorithm.
        /// </summary>
        Multiband
    }
}
