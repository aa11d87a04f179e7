using CalneDor.Base.Pictures;

namespace CalneDor.Base.Imaging.Jobs
{
    /// <summary>
    /// Defines functions used as an interpolation kernel when resizing pictures.
    /// </summary>
    public enum ResizingFilterType
    {
        /// <summary>
        /// Box.
        /// </summary>
        Box = 0,

        /// <summary>
        /// Triangle.
        /// </summary>
        Linear = 1,

        /// <summary>
        /// Biquadratic.
        /// </summary>
        Quadratic = 2,

        /// <summary>
        /// B-spline.
        /// </summary>
        QuadraticBSpline = 3,

        /// <summary>
        /// B-spline.
        /// </summary>
        CubicBSpline = 4,

        /// <summary>
        /// Simultaneously sharpening and blurring filter (B=1/3, C=1/3).
        /// </summary>
        Mitchell = 5,

        /// <summary>
        /// Catmull-Rom cubic filter without blurring.
        /// </summary>
        CatmullRom = 6,

        /// <summary>
        /// Cubic convolution filter (Sonka, Hlavac, Boyle, 1999). Can be extended to a more general kernel.
        /// </summary>
        CubicConvolution = 7,

        /// <summary>
        /// Lanczos3 filter.
        /// </summary>
        Lanczos3 = 8,

        /// <summary>
        /// Lanczos8 filter.
        /// </summary>
        Lanczos8 = 9
    }
}
