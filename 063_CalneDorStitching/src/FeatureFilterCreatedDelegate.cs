/*
 * Declares a void callback that receives a feature filter and a pre-scaling factor.
 */
namespace CalneDor.Stitching
{
    public delegate void FeatureFilterCreatedDelegate(
        FeatureFilter featureFilter,
        double preScalingFactor);
}
