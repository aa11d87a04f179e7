namespace CalneDor.Stitching
{
    /// <summary>
    /// Specifies the location on the lens distortion curve where the field of view should be measured at.
    /// </summary>
    public enum FovType
    {
        /// <summary>
        /// The same lens gives a different angle at each measurement location.
        /// </summary>
        Circular,
        Diagonal,
        Horizontal,
        Vertical
    }
}
