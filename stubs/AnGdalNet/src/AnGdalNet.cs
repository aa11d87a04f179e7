// Stand-in for AnGdalNet.AnGdalNet (a GDAL wrapper found nowhere): ContourCreate draws the contour lines
// of a raster's first band into a vector file, through the GDAL/OGR C API of the system's libgdal.
using System;
using System.Runtime.InteropServices;

namespace AnGdalNet
{
    public static partial class AnGdalNet
    {
        private const string Lib = "libgdal.so.32";

        [DllImport(Lib)] private static extern void GDALAllRegister();
        [DllImport(Lib)] private static extern IntPtr GDALOpen(string name, int access);
        [DllImport(Lib)] private static extern void GDALClose(IntPtr ds);
        [DllImport(Lib)] private static extern IntPtr GDALGetRasterBand(IntPtr ds, int n);
        [DllImport(Lib)] private static extern double GDALGetRasterNoDataValue(IntPtr band, out int hasNoData);
        [DllImport(Lib)] private static extern IntPtr GDALGetProjectionRef(IntPtr ds);
        [DllImport(Lib)] private static extern IntPtr OGRGetDriverByName(string name);
        [DllImport(Lib)] private static extern IntPtr OGR_Dr_CreateDataSource(IntPtr driver, string name, string[] options);
        [DllImport(Lib)] private static extern void OGR_DS_Destroy(IntPtr ds);
        [DllImport(Lib)] private static extern IntPtr OGR_DS_CreateLayer(IntPtr ds, string name, IntPtr srs, int geomType, IntPtr options);
        [DllImport(Lib)] private static extern IntPtr OGR_Fld_Create(string name, int type);
        [DllImport(Lib)] private static extern void OGR_Fld_Destroy(IntPtr field);
        [DllImport(Lib)] private static extern int OGR_L_CreateField(IntPtr layer, IntPtr field, int approxOk);
        [DllImport(Lib)] private static extern IntPtr OSRNewSpatialReference(string wkt);
        [DllImport(Lib)] private static extern void OSRRelease(IntPtr srs);
        [DllImport(Lib)] private static extern int GDALContourGenerate(IntPtr band, double interval, double baseValue,
            int fixedLevelCount, IntPtr fixedLevels, int useNoData, double noData, IntPtr layer, int idField, int elevField,
            IntPtr progress, IntPtr progressArg);

        private const int OFTInteger = 0, OFTReal = 2;
        private const int WkbLineString = 2;
        private const int Wkb25DBit = unchecked((int)0x80000000);

        /// <summary>
        /// Contours of csSrcRaster every dInterval from dBase, written to csDstFile with the OGR driver
        /// csFormat ("dxf", "GML"...). n3D = 1 gives each line its elevation as Z. progress, when given,
        /// is a GDAL progress callback (int (double complete, string message, IntPtr arg)); it stops the
        /// run by returning 0. Returns 0 on success, the GDAL error code or -1 otherwise.
        /// </summary>
        public static int ContourCreate(string csSrcRaster, string csDstFile, string csFormat, double dInterval, double dBase, int n3D, Delegate progress)
        {
            GDALAllRegister();
            IntPtr ds = GDALOpen(NativePath(csSrcRaster), 0);
            if (ds == IntPtr.Zero)
                return -1;
            IntPtr ods = IntPtr.Zero, srs = IntPtr.Zero;
            try
            {
                IntPtr band = GDALGetRasterBand(ds, 1);
                IntPtr driver = OGRGetDriverByName(csFormat);
                if (band == IntPtr.Zero || driver == IntPtr.Zero)
                    return -1;
                // GML is written as GML2 (gml:featureMember, gml:coordinates), the form its readers take.
                ods = OGR_Dr_CreateDataSource(driver, NativePath(csDstFile), csFormat == "GML" ? new[] { "FORMAT=GML2", null } : null);
                if (ods == IntPtr.Zero)
                    return -1;

                string wkt = Marshal.PtrToStringAnsi(GDALGetProjectionRef(ds));
                if (!string.IsNullOrEmpty(wkt))
                    srs = OSRNewSpatialReference(wkt);
                IntPtr layer = OGR_DS_CreateLayer(ods, "contour", srs, n3D != 0 ? WkbLineString | Wkb25DBit : WkbLineString, IntPtr.Zero);
                if (layer == IntPtr.Zero)
                    return -1;

                // Formats with a fixed schema (DXF) refuse new fields: the lines are then written without them.
                int idField = CreateField(layer, "ID", OFTInteger) ? 0 : -1;
                int elevField = idField == 0 && CreateField(layer, "ELEV", OFTReal) ? 1 : -1;

                double noData = GDALGetRasterNoDataValue(band, out int hasNoData);
                IntPtr pfn = progress == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(progress);
                int err = GDALContourGenerate(band, dInterval, dBase, 0, IntPtr.Zero, hasNoData, noData, layer, idField, elevField, pfn, IntPtr.Zero);
                GC.KeepAlive(progress);
                return err;
            }
            finally
            {
                if (ods != IntPtr.Zero) OGR_DS_Destroy(ods);
                if (srs != IntPtr.Zero) OSRRelease(srs);
                GDALClose(ds);
            }
        }

        /// <summary>A file name as the Windows library takes it: a backslash separates folders as '/' does.</summary>
        private static string NativePath(string csPath) => csPath?.Replace('\\', '/');

        private static bool CreateField(IntPtr layer, string name, int type)
        {
            IntPtr fd = OGR_Fld_Create(name, type);
            try
            {
                return OGR_L_CreateField(layer, fd, 1) == 0;
            }
            finally
            {
                OGR_Fld_Destroy(fd);
            }
        }
    }
}
