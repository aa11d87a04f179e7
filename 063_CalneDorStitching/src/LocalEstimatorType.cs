namespace CalneDor.Stitching
{
    /// <summary>
    /// Specifies the type of a local estimator.
    /// </summary>
    public enum LocalEstimatorType
    {
        /// <summary>
        /// Underlying values follow declaration order, so add new estimators at the end.
        /// </summary>
        Simple,
        Ransac
    }
}
