/*
 * String identifiers for the stitching workflow tasks, listed alphabetically rather than in run
 * order. The nine names match, one for one, the nine non-None StitchingPhases flags, for example
 * FindPaths with PathFinding and CalibrateImages with Calibration.
 */
namespace CalneDor.Stitching.Workflows
{
    public static class StitchingTasks
    {
        public const string CalibrateImages = "Stitching.CalibrateImages";
        public const string DetectFeatures = "Stitching.DetectFeatures";
        public const string FindPaths = "Stitching.FindPaths";
        public const string MeasureMosaic = "Stitching.MeasureMosaic";
        public const string OptimizeMosaic = "Stitching.OptimizeMosaic";
        public const string RecognizeMosaic = "Stitching.RecognizeMosaic";
        public const string RenderMosaic = "Stitching.RenderMosaic";
        public const string SetupMosaicNodes = "Stitching.SetupMosaicNodes";
        public const string StraightenMosaic = "Stitching.StraightenMosaic";
    }
}
