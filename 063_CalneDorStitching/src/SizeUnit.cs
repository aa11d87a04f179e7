/*
 * Names the units a size can be given in, including pixels.
 */
namespace CalneDor.Stitching
{
    public enum SizeUnit
    {
        Inch,
        Millimeter,
        Pixel
    }
}
