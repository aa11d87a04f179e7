/*
 * Names the two template matching scores that TemplateMatchingData.FromType accepts.
 */
namespace CalneDor.Stitching.DirectAlignment
{
    public enum TemplateMatchingType
    {
        NormalizedCrossCorrelation,

        SumSquaredDifferences
    }
}
