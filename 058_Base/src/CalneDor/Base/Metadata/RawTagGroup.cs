namespace CalneDor.Base.Metadata
{
    /// <summary>
    /// Defines groups of raw tags.
    /// </summary>
    public enum RawTagGroup
    {
        /// <summary>
        /// Exif interoperability tag group.
        /// </summary>
        ExifInteropIfd = 0,

        /// <summary>
        /// Exif tag group.
        /// </summary>
        ExifIfd = 1
    }
}
