// Stand-in for MaxRev.Gdal.Core.GdalBase (not served): ConfigureAll registers GDAL's drivers from the
// system's native library instead of the package's bundled binaries.
namespace MaxRev.Gdal.Core
{
    public static class GdalBase
    {
        public static void ConfigureAll()
        {
            OSGeo.GDAL.Gdal.AllRegister();
        }
    }
}
