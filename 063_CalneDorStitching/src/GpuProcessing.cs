/*
 * Registers the stitching types that have GPU code (blenders, template matchers, mask makers,
 * renderer, camera matrix, projections and transform) with GpuProvider as one module, guarded by a
 * static flag so repeated calls return early.
 */
using CalneDor.Core.Gpu;
using CalneDor.Stitching.DirectAlignment;
using t = CalneDor.Core.Strings;

namespace CalneDor.Stitching {

    /// <summary>
    /// Provides methods for GPU processing.
    /// </summary>
    public static class GpuProcessing {

        /// <summary>
        /// Set only after AddModule returns, so if registration throws it stays false and a later
        /// Initialize call tries again.
        /// </summary>
        private static bool Initialized;

        /// <summary>
        /// Initializes this module.
        /// </summary>
        public static void Initialize() {
            if (Initialized) {
                return;
            }

            GpuProvider.AddModule(t._23738, new[] {
                typeof(AverageBlender),
                typeof(MultibandBlender),
                typeof(NccTemplateMatching),
                typeof(SsdTemplateMatching),
                typeof(ConstantMaskMaker),
                typeof(DistanceMaskMaker),
                typeof(SeamMaskMaker),
                typeof(PlanarRenderer),
                typeof(CameraMatrix),
                typeof(CylindricalProjection),
                typeof(FisheyeProjection),
                typeof(PlanarProjection),
                typeof(SphericalProjection),
                typeof(StereographicProjection),
                typeof(Transform)
            });
            Initialized = true;
        }
    }
}
