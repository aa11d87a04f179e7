/*
 * Selects a Pairwise or a General recognizer for stitching.
 */
namespace CalneDor.Stitching
{
    public enum RecognizerType
    {
        Pairwise,
        General
    };
}
