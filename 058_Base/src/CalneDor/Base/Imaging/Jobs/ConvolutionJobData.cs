namespace CalneDor.Base.Imaging.Jobs {
    using CalneDor.Core;

    ///<summary>
    /// This class contains the data passed to the convolution filtering job.
    ///</summary>
    public sealed class ConvolutionJobData {
        #region Internal constants
        /// <summary>
        /// AdjustInput defaults to true unless a caller changes it. The Canny job leaves it as it
        /// is.
        /// </summary>
        private const bool cAdjustInputDefault = true;
        #endregion

        #region Fields
        private readonly ConvolutionKernel _kernel;
        private readonly bool _masked;
        #endregion

        #region Instance constructors and finalizer
        ///<summary>
        /// Create a new <see cref = "ConvolutionJobData">ConvolutionJobData</see> instance with the given
        /// <see cref = "Kernel">kernel</see> and <see cref = "Masked">masked</see> option. The newly created instance
        /// always has its <see cref = "AdjustInput">AdjustInput</see> option set to <i>true</i> by default.
        ///</summary>
        /// <param name = "kernel">
        /// The <see cref = "ConvolutionKernel">kernel</see>, with which to apply a convolution filter.
        /// </param>
        /// <param name = "masked">
        /// This parameter determines whether to apply a convolution filter with masking or not.
        /// </param>
        public ConvolutionJobData(ConvolutionKernel kernel, bool masked) {
            // A null kernel is rejected at construction. Kernel and Masked are readonly, so they
            // cannot change afterwards.
            Checks.CheckNotNull(kernel);
            _kernel = kernel;
            _masked = masked;
        }
        #endregion

        #region Instance properties
        ///<summary>
        /// This property returns the <see cref = "ConvolutionKernel">kernel</see> value, passed to the constructor.
        ///</summary>
        public ConvolutionKernel Kernel {
            get {
                return _kernel;
            }
        }
        ///<summary>
        /// This property returns the <i>masked</i> value, passed to the constructor.
        ///</summary>
        public bool Masked {
            get {
                return _masked;
            }
        }
        ///<summary>
        /// This parameter "instructs" the job to equalize brightness of the input picture or not.
        ///</summary>
        public bool AdjustInput {
            get {
                return _adjustInput;
            }
            set {
                _adjustInput = value;
            }
        }
        private bool _adjustInput = cAdjustInputDefault;
        #endregion
    }
}
