namespace CalneDor.Hdri
{
    /// <summary>
    /// Messages of the tone-mapping operators.
    /// </summary>
    internal static class Resources
    {
        internal const string UnknownTonemappingOperatorType = "The tone-mapping operator type \"{0}\" is not supported.";
    }

    /// <summary>
    /// Progress messages of the exposure-fusion composer.
    /// </summary>
    internal static class Localizable
    {
        internal const string ExposureFusionHdrComposer_GradientStepProgress = "Computing the weights of the pictures...";
        internal const string ExposureFusionHdrComposer_MedianStepProgress = "Normalizing the weights...";
        internal const string ExposureFusionHdrComposer_GaussianStepSetup = "Preparing the pyramids...";
        internal const string ExposureFusionHdrComposer_GaussianStepProgress = "Building the pyramids...";
        internal const string ExposureFusionHdrComposer_SumStepProgress = "Blending the pyramids...";
    }
}
