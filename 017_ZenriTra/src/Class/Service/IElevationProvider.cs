
/*
 * Try-style elevation lookup: a bool result, with the height in meters via the out parameter.
 */
namespace ZenriTra.Class.Service
{
    public interface IElevationProvider
    {
        bool TryGetElevation(double latitude, double longitude, out double elevationMeters);
    }
}
