namespace CalneDor.Stitching
{
    /// <summary>
    /// Specifies the error metric used to measure the residual in a homography fitting algorithm.
    /// </summary>
    public enum ErrorMetric
    {
        /// <summary>
        /// Residual is computed as a Euclidean distance between a projected point and a match.
        /// </summary>
        Transfer,

        /// <summary>
        /// Residual is computed as a sum of transfer errors in forward and backward directions.
        /// </summary>
        SymmetricTransfer
    }
}
