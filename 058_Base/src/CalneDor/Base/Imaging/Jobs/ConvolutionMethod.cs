using CalneDor.Base.Pictures;

namespace CalneDor.Base.Imaging.Jobs
{
    /// <summary>
    /// Defines methods that can be used to calculate the result of convolution.
    /// </summary>
    public enum ConvolutionMethod
    {
        /// <summary>
        /// Spatial2D has the value 1 and Spatial1D has 0, so a default-initialized field selects
        /// Spatial1D.
        /// </summary>
        Spatial2D = 1,
        Spatial1D = 0
    }
}
