// Stand-in for OSGeo.GDAL.Gdal, Driver, Dataset, Band and their enums (C# bindings of GDAL, not served):
// only the members the callers use, each calling the GDAL C API.
using System;
using System.Runtime.InteropServices;

namespace OSGeo.GDAL
{
    public enum Access { GA_ReadOnly = 0, GA_Update = 1 }

    public enum DataType { GDT_Unknown = 0, GDT_Byte = 1, GDT_UInt16 = 2, GDT_Int16 = 3, GDT_UInt32 = 4, GDT_Int32 = 5, GDT_Float32 = 6, GDT_Float64 = 7 }

    public static class Gdal
    {
        public static void AllRegister()
        {
            Native.GDALAllRegister();
        }

        public static Driver GetDriverByName(string name)
        {
            IntPtr h = Native.GDALGetDriverByName(name);
            return h == IntPtr.Zero ? null : new Driver(h);
        }

        /// <summary>Returns null when the file cannot be opened, as the bindings do with exceptions off.</summary>
        public static Dataset Open(string path, Access access)
        {
            IntPtr h = Native.GDALOpen(path, (int)access);
            return h == IntPtr.Zero ? null : new Dataset(h);
        }
    }

    public class Driver : IDisposable
    {
        readonly IntPtr m_h;
        internal Driver(IntPtr h) { m_h = h; }

        public Dataset Create(string path, int xSize, int ySize, int bands, DataType type, string[] options)
        {
            IntPtr h = Native.GDALCreate(m_h, path, xSize, ySize, bands, (int)type, IntPtr.Zero);
            if (h == IntPtr.Zero)
                throw new ApplicationException(Marshal.PtrToStringAnsi(Native.CPLGetLastErrorMsg()));
            return new Dataset(h);
        }

        // Drivers belong to GDAL's driver manager and are never freed by the caller.
        public void Dispose() { }
    }

    public class Dataset : IDisposable
    {
        IntPtr m_h;
        internal Dataset(IntPtr h) { m_h = h; }

        public int RasterCount => Native.GDALGetRasterCount(m_h);
        public int RasterXSize => Native.GDALGetRasterXSize(m_h);
        public int RasterYSize => Native.GDALGetRasterYSize(m_h);

        public Band GetRasterBand(int n)
        {
            IntPtr h = Native.GDALGetRasterBand(m_h, n);
            return h == IntPtr.Zero ? null : new Band(h);
        }

        public void GetGeoTransform(double[] transform) { Native.GDALGetGeoTransform(m_h, transform); }
        public void SetGeoTransform(double[] transform) { Native.Check(Native.GDALSetGeoTransform(m_h, transform)); }
        public string GetProjection() => Marshal.PtrToStringAnsi(Native.GDALGetProjectionRef(m_h)) ?? "";
        public void SetProjection(string wkt) { Native.Check(Native.GDALSetProjection(m_h, wkt ?? "")); }
        public void FlushCache() { if (m_h != IntPtr.Zero) Native.GDALFlushCache(m_h); }

        /// <summary>Closes the dataset once; later calls do nothing.</summary>
        public void Dispose()
        {
            if (m_h == IntPtr.Zero) return;
            Native.GDALClose(m_h);
            m_h = IntPtr.Zero;
        }
    }

    public class Band : IDisposable
    {
        readonly IntPtr m_h;
        internal Band(IntPtr h) { m_h = h; }

        public void ReadRaster(int xOff, int yOff, int xSize, int ySize, float[] buffer, int bufX, int bufY, int pixelSpace, int lineSpace)
            => IO(0, xOff, yOff, xSize, ySize, buffer, bufX, bufY, DataType.GDT_Float32, pixelSpace, lineSpace);
        public void WriteRaster(int xOff, int yOff, int xSize, int ySize, float[] buffer, int bufX, int bufY, int pixelSpace, int lineSpace)
            => IO(1, xOff, yOff, xSize, ySize, buffer, bufX, bufY, DataType.GDT_Float32, pixelSpace, lineSpace);
        public void WriteRaster(int xOff, int yOff, int xSize, int ySize, byte[] buffer, int bufX, int bufY, int pixelSpace, int lineSpace)
            => IO(1, xOff, yOff, xSize, ySize, buffer, bufX, bufY, DataType.GDT_Byte, pixelSpace, lineSpace);

        void IO(int rw, int xOff, int yOff, int xSize, int ySize, Array buffer, int bufX, int bufY, DataType type, int pixelSpace, int lineSpace)
        {
            GCHandle pin = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                Native.Check(Native.GDALRasterIO(m_h, rw, xOff, yOff, xSize, ySize, pin.AddrOfPinnedObject(), bufX, bufY, (int)type, pixelSpace, lineSpace));
            }
            finally { pin.Free(); }
        }

        public void GetNoDataValue(out double value, out int hasValue)
        {
            value = Native.GDALGetRasterNoDataValue(m_h, out hasValue);
        }

        public void SetNoDataValue(double value) { Native.Check(Native.GDALSetRasterNoDataValue(m_h, value)); }
        public void FlushCache() { Native.GDALFlushRasterCache(m_h); }

        // Bands belong to their dataset.
        public void Dispose() { }
    }
}
