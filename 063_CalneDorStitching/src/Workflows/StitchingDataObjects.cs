/*
 * String keys, each with the prefix "Stitching.", that name the stitching data objects in a
 * workflow, so every lookup uses the same spelling.
 */
namespace CalneDor.Stitching.Workflows
{
    public static class StitchingDataObjects
    {
        /// <summary>
        /// The keys are plain strings, so two keys with the same text would name the same object.
        /// </summary>
        public const string Canvas = "Stitching.Canvas";
        public const string LensModel = "Stitching.LensModel";
        public const string MosaicEdges = "Stitching.MosaicEdges";
        public const string MosaicFeatures = "Stitching.MosaicFeatures";
        public const string MosaicNodes = "Stitching.MosaicNodes";
        public const string MosaicOptions = "Stitching.MosaicOptions";
        public const string MosaicPath = "Stitching.MosaicPath";
        public const string MosaicTransforms = "Stitching.MosaicTransforms";
    }
}
