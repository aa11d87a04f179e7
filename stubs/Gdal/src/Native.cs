// Stand-in for the native side of the OSGeo.GDAL bindings: the few GDAL C API entry points that the
// called members need, taken from the system's libgdal (Debian libgdal32).
using System;
using System.Runtime.InteropServices;

namespace OSGeo.GDAL
{
    internal static class Native
    {
        const string Lib = "libgdal.so.32";

        [DllImport(Lib)] public static extern void GDALAllRegister();
        [DllImport(Lib)] public static extern IntPtr GDALGetDriverByName(string name);
        [DllImport(Lib)] public static extern IntPtr GDALOpen(string name, int access);
        [DllImport(Lib)] public static extern void GDALClose(IntPtr ds);
        [DllImport(Lib)] public static extern IntPtr GDALCreate(IntPtr driver, string name, int x, int y, int bands, int type, IntPtr options);
        [DllImport(Lib)] public static extern int GDALGetRasterCount(IntPtr ds);
        [DllImport(Lib)] public static extern int GDALGetRasterXSize(IntPtr ds);
        [DllImport(Lib)] public static extern int GDALGetRasterYSize(IntPtr ds);
        [DllImport(Lib)] public static extern IntPtr GDALGetRasterBand(IntPtr ds, int n);
        [DllImport(Lib)] public static extern int GDALGetGeoTransform(IntPtr ds, [Out] double[] transform);
        [DllImport(Lib)] public static extern int GDALSetGeoTransform(IntPtr ds, double[] transform);
        [DllImport(Lib)] public static extern IntPtr GDALGetProjectionRef(IntPtr ds);
        [DllImport(Lib)] public static extern int GDALSetProjection(IntPtr ds, string wkt);
        [DllImport(Lib)] public static extern int GDALFlushCache(IntPtr ds);
        [DllImport(Lib)] public static extern int GDALRasterIO(IntPtr band, int rw, int xOff, int yOff, int xSize, int ySize,
                                                               IntPtr buffer, int bufX, int bufY, int type, int pixelSpace, int lineSpace);
        [DllImport(Lib)] public static extern double GDALGetRasterNoDataValue(IntPtr band, out int success);
        [DllImport(Lib)] public static extern int GDALSetRasterNoDataValue(IntPtr band, double value);
        [DllImport(Lib)] public static extern int GDALFlushRasterCache(IntPtr band);
        [DllImport(Lib)] public static extern IntPtr CPLGetLastErrorMsg();

        public static void Check(int err)
        {
            // CE_Failure = 3, CE_Fatal = 4
            if (err >= 3)
                throw new ApplicationException(Marshal.PtrToStringAnsi(CPLGetLastErrorMsg()));
        }
    }
}
