/*
 * Selects which images get pre-aligned: all of them, none, or one.
 */
namespace CalneDor.Stitching
{
    public enum PreAlignmentMode
    {
        AllImages,
        None,
        SingleImage,
        SingleImageFine
    };
}
