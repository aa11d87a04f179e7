/*
 * Names six fix quality levels, numbered one through six.
 */
namespace Melbelix.RTK.Processing
{
    /// <summary>
    /// No member is zero, so default(FixQuality) matches no name.
    /// </summary>
    public enum FixQuality
    {
        Fix = 1,
        Float = 2,
        SBAS = 3,
        DGPS = 4,
        Single = 5,
        PPP = 6,
    }
}
