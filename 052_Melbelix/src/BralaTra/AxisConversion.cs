/*
 * Names the choices for swapping the up axis between Z and Y.
 */
namespace BralaTra
{
    public enum AxisConversion
    {
        None = 0,
        ZUpToYUp = 1,
        YUpToZUp = 2
    }
}
