// Stand-in for AnGdalNet.AnGdalNet (a GDAL wrapper found nowhere): CreateCopy rewrites a raster into another
// file in the source's format, through GDALCreateCopy of the system's libgdal.
using System;
using System.Runtime.InteropServices;

namespace AnGdalNet
{
    public static partial class AnGdalNet
    {
        [DllImport(Lib)] private static extern IntPtr GDALGetDatasetDriver(IntPtr ds);
        [DllImport(Lib)] private static extern IntPtr GDALCreateCopy(IntPtr driver, string dst, IntPtr srcDs, int bStrict,
            IntPtr options, IntPtr progress, IntPtr progressArg);

        /// <summary>
        /// Copies csSrc into csDst (overwritten) with the driver of csSrc's format; nStrict = 1 fails rather than
        /// drop what the format can't keep. progress, when given, is a GDAL progress callback (int (double complete,
        /// string message, IntPtr arg)); it stops the copy by returning 0. Returns 0 on success, -1 otherwise
        /// (LastError tells why).
        /// </summary>
        public static int CreateCopy(string csSrc, string csDst, int nStrict, Delegate progress)
        {
            GDALAllRegister();
            IntPtr ds = GDALOpen(NativePath(csSrc), 0);
            if (ds == IntPtr.Zero)
            {
                Fail(LastGdalError());
                return -1;
            }
            try
            {
                IntPtr pfn = progress == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(progress);
                IntPtr dst = GDALCreateCopy(GDALGetDatasetDriver(ds), NativePath(csDst), ds, nStrict, IntPtr.Zero, pfn, IntPtr.Zero);
                GC.KeepAlive(progress);
                if (dst == IntPtr.Zero)
                {
                    Fail(LastGdalError());
                    return -1;
                }
                GDALClose(dst);
                return 0;
            }
            finally
            {
                GDALClose(ds);
            }
        }
    }
}
