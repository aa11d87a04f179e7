namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Metric used to compare two pictures; Maximum is zero and therefore the default. Rmse is the
    /// square root of Mse.
    /// </summary>
    public enum ErrorMetric
    {
        /// <summary>
        /// Maximum absolute pixel error.
        /// </summary>
        Maximum = 0,

        /// <summary>
        /// Mean squared error.
        /// </summary>
        Mse = 1,

        /// <summary>
        /// Peak signal to noise ratio.
        /// </summary>
        Psnr = 2,

        /// <summary>
        /// Root mean squared error.
        /// </summary>
        Rmse = 3
    }
}
