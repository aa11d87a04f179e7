namespace CalneDor.Base.Imaging.Jobs
{
    /// <summary>
    /// Defines the mode for the adaptive thresholding job.
    /// </summary>
    public enum ThresholdingMode
    {
        /// <summary>
        /// Custom is zero, so an unset mode value means Custom rather than Mean.
        /// </summary>
        Custom = 0,
        Mean = 1,
        Median = 2
    }
}
