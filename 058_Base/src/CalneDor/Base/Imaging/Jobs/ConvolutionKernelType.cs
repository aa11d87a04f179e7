namespace CalneDor.Base.Imaging.Jobs
{
    /// <summary>
    /// Kinds of convolution kernel made by <see cref="ConvolutionKernel.Create"/>.
    /// </summary>
    public enum ConvolutionKernelType
    {
        /// <summary>
        /// A one-row Gaussian.
        /// </summary>
        Gaussian1D,

        /// <summary>
        /// A square Gaussian.
        /// </summary>
        Gaussian2D,

        /// <summary>
        /// The x derivative of a square Gaussian.
        /// </summary>
        Gaussian2DX,

        /// <summary>
        /// The y derivative of a square Gaussian.
        /// </summary>
        Gaussian2DY,

        /// <summary>
        /// The Laplacian of a square Gaussian.
        /// </summary>
        LaplacianOfGaussian2D
    }
}
