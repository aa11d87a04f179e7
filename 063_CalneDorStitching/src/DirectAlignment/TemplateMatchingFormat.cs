/*
 * Chooses whether template matching compares raw intensity or gradient magnitude.
 */
namespace CalneDor.Stitching.DirectAlignment
{
    public enum TemplateMatchingFormat
    {
        Intensity,

        GradientMagnitude
    }
}
