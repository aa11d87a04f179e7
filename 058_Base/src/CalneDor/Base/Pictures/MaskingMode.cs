/*
 * Three modes with explicit values; InPlace is the zero default.
 */
namespace CalneDor.Base.Pictures
{
    public enum MaskingMode
    {
        InPlace = 0,
        NoClip = 1,
        Clip = 2
    }
}
