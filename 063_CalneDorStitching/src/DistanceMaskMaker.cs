using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;

using CalneDor.Base;
using CalneDor.Base.Pictures;

namespace CalneDor.Stitching {
    public sealed partial class DistanceMaskMaker : MaskMaker {
        #region Methods

        /// <summary>
        /// All mask work is in the GPU part of this partial class.
        /// </summary>
        public DistanceMaskMaker() : base() { }

        #endregion
    }
}
