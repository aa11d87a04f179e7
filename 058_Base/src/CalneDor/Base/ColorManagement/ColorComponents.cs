namespace CalneDor.Base.ColorManagement
{
    /// <summary>
    /// The number of color components of a color space.
    /// </summary>
    public enum ColorComponents
    {
        /// <summary>
        /// Not a color space with a known number of components.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// One component, e.g. gray.
        /// </summary>
        One = 1,

        /// <summary>
        /// Three components, e.g. red, green and blue.
        /// </summary>
        Three = 3
    }
}
