namespace CalneDor.Base.Imaging.Commands
{
    /// <summary>
    /// When a picture job disposes its earlier output pictures before a run.
    /// </summary>
    public enum OutputImageDisposing
    {
        /// <summary>
        /// The outputs are never disposed by the job.
        /// </summary>
        DisposeNone,

        /// <summary>
        /// The outputs are always disposed before a run.
        /// </summary>
        DisposeSame,

        /// <summary>
        /// The outputs are disposed when they no longer match the input (bit depth, width, height).
        /// </summary>
        DisposeDifferent
    }

    /// <summary>
    /// Which input pictures give the size of a new output picture.
    /// </summary>
    public enum PreferredSize
    {
        /// <summary>
        /// The first input's size.
        /// </summary>
        First,

        /// <summary>
        /// The smallest width and the smallest height of the inputs.
        /// </summary>
        Smallest,

        /// <summary>
        /// The largest width and the largest height of the inputs.
        /// </summary>
        Largest
    }

    /// <summary>
    /// Which input pictures give the resolution of a new output picture.
    /// </summary>
    public enum PreferredResolution
    {
        /// <summary>
        /// The first input's resolution.
        /// </summary>
        First,

        /// <summary>
        /// The lowest resolution of the inputs.
        /// </summary>
        Lowest,

        /// <summary>
        /// The highest resolution of the inputs.
        /// </summary>
        Highest
    }

    /// <summary>
    /// Asks for the size of a preview picture for a picture of the given size.
    /// </summary>
    public delegate PreviewSize GetPreviewSizeDelegate(FloatingSize originalSize);
}
