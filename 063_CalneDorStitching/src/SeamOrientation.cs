/*
 * Tells whether a seam runs horizontally or vertically.
 */
namespace CalneDor.Stitching
{
    public enum SeamOrientation
    {
        Horizontal,
        Vertical
    }
}
