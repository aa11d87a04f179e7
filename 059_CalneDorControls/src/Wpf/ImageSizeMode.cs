namespace CalneDor.Controls.Wpf
{
    /// <summary>
    /// How the <see cref="ImageViewer"/> sizes the image.
    /// </summary>
    public enum ImageSizeMode
    {
        /// <summary>
        /// The image is shown at the current zoom level.
        /// </summary>
        Zoom,

        /// <summary>
        /// The image is scaled to fit inside the viewport.
        /// </summary>
        FitInside,

        /// <summary>
        /// The image is scaled to cover the whole viewport.
        /// </summary>
        FitOutside
    }
}
