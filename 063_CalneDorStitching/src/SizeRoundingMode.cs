
/*
 * Chooses how fractional sizes are rounded: up, down or to nearest.
 */
namespace CalneDor.Stitching
{
    public enum SizeRoundingMode
    {
        Ceiling,
        Floor,
        Round
    }
}
