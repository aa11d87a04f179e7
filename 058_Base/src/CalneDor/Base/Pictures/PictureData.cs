/*
 * Holds a picture's samples and its properties wherever they live: in process memory as a
 * three-dimensional array indexed by plane, row and column, on a GPU device, or in a cache file.
 * Shape, bit depth, location, device and cache path are read through the PictureProperties object,
 * while signedness is kept on the instance and picks the element type of the memory array. The
 * comparison helpers first bring both pictures to a common location, then measure per-sample
 * differences, and dispose only the temporary copies they made. Clone, Clear, CopyTo and Dispose
 * each branch on the current location, sending GPU work through GpuProvider.Launch and doing
 * in-memory work directly or through other overloads. Dispose must come last: a second call fails
 * its own precondition, and several members check IsDisposed before they work.
 */
using System;
using System.IO;
using System.Linq;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Math;
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using Cudafy;
using CalneDor.Base.Math.Geometry;

namespace CalneDor.Base.Pictures
{
    //----------------------------------------------------------------------

    /// <summary>
    /// Represents the data of a picture.
    /// </summary>

    public sealed partial class PictureData
    {
        //==================================================================

        private const bool DebugChecksEnabled = false;

        /// <summary>
        /// Backing value of ForceGarbageCollection. It is static, so setting it changes the
        /// behaviour of Dispose for every in-memory picture in the process.
        /// </summary>
        private static bool garbageCollectRequested;

        /// <summary>
        /// Descriptor of dimensions, bit depth, color space, location, device and cache path. Most
        /// properties of this class read or write through it, so a change of location here changes
        /// how every method below branches.
        /// </summary>
        private readonly PictureProperties pictureProperties;

        /// <summary>
        /// Kept outside the properties. For 8 and 16 bit depths it selects the wider signed element
        /// type (short instead of byte, int instead of ushort), which is why GetBytesPerPlane
        /// doubles those sizes.
        /// </summary>
        private readonly bool isSigned;

        /// <summary>
        /// Sample storage whose runtime type depends on location. In memory it is a
        /// three-dimensional array indexed [plane, y, x] whose element type is byte, short, ushort,
        /// int, float or double, chosen by bit depth and sign, as the casts in ComputeError expect.
        /// </summary>
        private object data;

        /// <summary>
        /// Gates cache-file deletion in Dispose: an existing file at CachePath is removed only
        /// while this flag is set.
        /// </summary>
        private bool cacheWritten;

        /// <summary>
        /// Set at the very end of Dispose and reported by IsDisposed. Once it is true, members
        /// guarded by that check throw.
        /// </summary>
        private bool disposed;

        private static Func<double, short> toInt16Converter;

        private static Func<double, int> toInt32Converter;

        //==================================================================

        /// <summary>
        /// Computes the error between two pictures.
        /// </summary>
        
        public static double ComputeError(PictureData pictureDataA, PictureData pictureDataB, ErrorMetric errorMetric = ErrorMetric.Mse, ProcessingOptions processingOptions = null)
        {
            // evaluate preconditions

            Checks.CheckNotNull(pictureDataA);
            Checks.CheckFalse(pictureDataA.IsDisposed);
            Checks.CheckNotNull(pictureDataB);
            Checks.CheckFalse(pictureDataB.IsDisposed);

            // early out if the pictures are the same

            if (ReferenceEquals(pictureDataA, pictureDataB))
            {
                // The same instance returns 0 before any shape or location check. This holds for
                // every metric, PSNR included, because the metric conversion at the end is
                // skipped.
                return 0;
            }

            // Shape and format are taken from A, and each value must match B below. A mismatch
            // throws before any relocation or allocation happens.
            BitDepth bitDepth = pictureDataA.BitDepth;
            ColorSpace colorSpace = pictureDataA.ColorSpace;
            int height = pictureDataA.Height;
            int planes = pictureDataA.Planes;
            bool isSigned = pictureDataA.IsSigned;
            int width = pictureDataA.Width;

            // ensure the bit depths are equal

            Checks.CheckEqual(bitDepth, pictureDataB.BitDepth);

            // ensure the color spaces are equal

            Checks.CheckEqual(colorSpace, pictureDataB.ColorSpace);

            // ensure the heights are equal

            Checks.CheckEqual(height, pictureDataB.Height);

            // ensure the planar counts are equal

            Checks.CheckEqual(planes, pictureDataB.Planes);

            // ensure the signs are the same

            Checks.CheckEqual(isSigned, pictureDataB.IsSigned);

            // ensure the widths are equal

            Checks.CheckEqual(width, pictureDataB.Width);

            // The L variables hold the pictures in the location where they are actually compared.
            // Each is either the original or a relocated copy, and only copies are disposed at the
            // end.
            PictureData pictureDataAL, pictureDataBL;

            // relocate the pictures if necessary

            if ((pictureDataA.Location == PictureLocation.Memory) && (pictureDataB.Location == PictureLocation.Memory))
            {
                // Both pictures are already in memory, so their arrays are compared directly with
                // no copying.
                pictureDataAL = pictureDataA;
                pictureDataBL = pictureDataB;
            }
            else if (pictureDataA.Location == PictureLocation.Gpu)
            {
                // A GPU-resident A decides the target: B is relocated to A's properties. This
                // branch is also taken when both pictures are on the GPU, so B is relocated in
                // that case too.
                pictureDataAL = pictureDataA;
                pictureDataBL = pictureDataB.Relocate(pictureDataA.Properties, true, true, processingOptions);
            }
            else if (pictureDataB.Location == PictureLocation.Gpu)
            {
                // Only B is on the GPU, so A is relocated to B's properties instead.
                pictureDataAL = pictureDataA.Relocate(pictureDataB.Properties, true, true, processingOptions);
                pictureDataBL = pictureDataB;
            }
            else
            {
                // Neither picture is on the GPU and at least one is not in memory, for example a
                // cached picture. A copy of A's properties with location forced to Memory becomes
                // the common target, and only the side not yet in memory is relocated.
                PictureProperties properties = (PictureProperties)pictureDataA.Properties.Clone();
                properties.Location = PictureLocation.Memory;
                pictureDataAL = pictureDataA.Location == PictureLocation.Memory ? pictureDataA : pictureDataA.Relocate(properties, false, true, null);
                pictureDataBL = pictureDataB.Location == PictureLocation.Memory ? pictureDataB : pictureDataB.Relocate(properties, false, true, null);
            }
            
            // Every metric except Maximum is built from the mean of squared differences. Maximum
            // needs the largest absolute difference, so the per-sample delegate below returns a
            // signed difference in the first case and an absolute one in the second.
            bool getMean = errorMetric != ErrorMetric.Maximum;
            
            // initialize the result
            
            double result = 0;
            
            // Only the location of A's working copy is tested to choose between a GPU launch and
            // the in-memory loops below.
            if (pictureDataAL.Location == PictureLocation.Gpu)
            {
                GpuProcessingInfo processingInformation;
                
                // Launch information is derived from A's working copy. The same processingOptions
                // variable, passed by ref here, is later handed to Dispose of the temporary
                // copies.
                pictureDataAL.GetGpuProcessingInfo(ref processingOptions, out processingInformation);

                GpuProvider.Launch(processingOptions, processingInformation, () =>
                {
                });
            }
            else
            {

                // select the delegate to compute the pixel errors with

                Func<int, int, int, double> getPixelError = null;

                // One delegate is built per bit depth and sign, so the triple loops below do not
                // depend on the element type. The arrays are cast from the working copies, so data
                // stored with another element type throws InvalidCastException here.
                switch (pictureDataA.Properties.BitDepth)
            {
                    case BitDepth.Bpp8:

                        // Signed 8-bit samples are stored as short and unsigned ones as byte.
                        // Subtracting two bytes or two shorts is done in int in C#, so for example
                        // 10 - 250 gives -240 rather than wrapping, and its square or absolute
                        // value is exact.
                        if (isSigned)
                {
                            short[, ,] arrayS1 = (short[, ,])pictureDataAL.data;
                            short[, ,] arrayS2 = (short[, ,])pictureDataBL.data;

                            getPixelError = getMean ? new Func<int, int, int, double>((p, y, x) => arrayS1[p, y, x] - arrayS2[p, y, x]) :
                                new Func<int, int, int, double>((p, y, x) => System.Math.Abs(arrayS1[p, y, x] - arrayS2[p, y, x]));
                }
                else
                {
                            byte[, ,] arrayU1 = (byte[, ,])pictureDataAL.data;
                            byte[, ,] arrayU2 = (byte[, ,])pictureDataBL.data;
                            
                            getPixelError = getMean ? new Func<int, int, int, double>((p, y, x) => arrayU1[p, y, x] - arrayU2[p, y, x]) :
                                new Func<int, int, int, double>((p, y, x) => System.Math.Abs(arrayU1[p, y, x] - arrayU2[p, y, x]));
                }

                        break;

                    case BitDepth.Bpp16:

                        // Signed 16-bit samples use int and unsigned ones use ushort. As with
                        // 8-bit data, the subtraction happens in int, so 0 - 65535 gives -65535.
                        if (isSigned)
                {
                            int[, ,] arrayI1 = (int[, ,])pictureDataAL.data;
                            int[, ,] arrayI2 = (int[, ,])pictureDataBL.data;
                            
                            getPixelError = getMean ? new Func<int, int, int, double>((p, y, x) => arrayI1[p, y, x] - arrayI2[p, y, x]) :
                                new Func<int, int, int, double>((p, y, x) => System.Math.Abs(arrayI1[p, y, x] - arrayI2[p, y, x]));
                }
                else
                {
                            ushort[, ,] arrayUS1 = (ushort[, ,])pictureDataAL.data;
                            ushort[, ,] arrayUS2 = (ushort[, ,])pictureDataBL.data;
                            
                            getPixelError = getMean ? new Func<int, int, int, double>((p, y, x) => arrayUS1[p, y, x] - arrayUS2[p, y, x]) :
                                new Func<int, int, int, double>((p, y, x) => System.Math.Abs(arrayUS1[p, y, x] - arrayUS2[p, y, x]));
                }

                        break;

                    case BitDepth.Bpp32:

                        // Floating-point depths have no signed variant. For Bpp32 the difference
                        // is computed in float and only then widened to double.
                        float[, ,] arrayF1 = (float[, ,])pictureDataAL.data;
                        float[, ,] arrayF2 = (float[, ,])pictureDataBL.data;

                        getPixelError = getMean ? new Func<int, int, int, double>((p, y, x) => arrayF1[p, y, x] - arrayF2[p, y, x]) :
                            new Func<int, int, int, double>((p, y, x) => System.Math.Abs(arrayF1[p, y, x] - arrayF2[p, y, x]));

                        break;

                    case BitDepth.Bpp64:

                        double[, ,] arrayD1 = (double[, ,])pictureDataAL.data;
                        double[, ,] arrayD2 = (double[, ,])pictureDataBL.data;

                        getPixelError = getMean ? new Func<int, int, int, double>((p, y, x) => arrayD1[p, y, x] - arrayD2[p, y, x]) :
                            new Func<int, int, int, double>((p, y, x) => System.Math.Abs(arrayD1[p, y, x] - arrayD2[p, y, x]));

                        break;
                }

                // check what type of error to compute

                if (getMean)
                {
                    // Squared differences are summed over all planes, rows and columns, then
                    // divided by planes * width * height. Example for 8-bit unsigned data with one
                    // plane of 1 x 2: samples (10, 20) against (7, 24) give errors 3 and -4, a sum
                    // of 9 + 16 = 25, and a mean squared error of 25 / 2 = 12.5.
                    double sum = 0;

                    // accumulate the error
                    
                    for (int p = 0; p < planes; p++)
                    {
                        for (int y = 0; y < height; y++)
                        {
                            for (int x = 0; x < width; x++)
                            {
                                double error = getPixelError(p, y, x);
                                sum += error * error;
                            }
                        }
                    }

                    // normalize the sum to compute the error
                    
                    result = sum / (planes * width * height);
                }
                else
                {
                    // For the Maximum metric the result starts at 0 and keeps the largest absolute
                    // sample difference. With the example above it ends at 4, and pictures with
                    // identical content give 0.
                    result = 0;
                    
                    // accumulate the error
                    
                    for (int p = 0; p < planes; p++)
                    {
                        for (int y = 0; y < height; y++)
                        {
                            for (int x = 0; x < width; x++)
                            {
                                result = System.Math.Max(result, getPixelError(p, y, x));
                            }
                        }
                    }
                }
            }

            // dispose of the data which could not be used as-is

            if (!ReferenceEquals(pictureDataAL, pictureDataA))
            {
                // Only the temporary copies made by relocation are released here, using the same
                // processing options. The caller's two pictures are left undisposed.
                pictureDataAL.Dispose(processingOptions);
            }
            
            if (!ReferenceEquals(pictureDataBL, pictureDataB))
            {
                pictureDataBL.Dispose(processingOptions);
            }
                        
            // Converts the accumulated value to the requested metric. Mse and Maximum match no
            // converting case and return the value unchanged.
            switch (errorMetric)
            {
                case ErrorMetric.Mse:

                    break;

                // RMSE is the square root of the mean squared error, so 12.5 from the example
                // becomes about 3.54.
                case ErrorMetric.Rmse:

                    // compute the RMSE

                    result = System.Math.Sqrt(result);

                    break;
                    
                // PSNR is 10 * log10(max^2 / MSE), where max is the full-scale sample value for
                // the bit depth and float depths use 1. For the 8-bit example this is 10 *
                // log10(65025 / 12.5) = 10 * log10(5202), about 37.16. An MSE of 0 divides to
                // positive infinity, so distinct pictures with equal content give an infinite
                // PSNR.
                case ErrorMetric.Psnr:

                    // get the bounds value

                    double max = 0;

                    switch (pictureDataA.BitDepth)
                    {
                        case BitDepth.Bpp8:
                            max = 255;
                            break;

                        case BitDepth.Bpp16:
                            max = 65535;
                            break;

                        case BitDepth.Bpp32:
                            max = 1;
                            break;

                        case BitDepth.Bpp64:
                            max = 1;
                            break;
                    }

                    result = 10 * System.Math.Log10((max * max) / result);

            break;
            }

            return result;
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Determines if two pictures have the same data using an optional
        /// tolerance.
        /// </summary>

        public static bool EqualsContent(PictureData pictureDataA, PictureData pictureDataB, double tolerance = 0, ProcessingOptions processingOptions = null)
        {
            // evaluate preconditions

            Checks.CheckNotNull(pictureDataA);

            // evaluate preconditions

            Checks.CheckDouble(tolerance, 0, 1, false);

            // convert the relative tolerance to an absolute tolerance
            
            double toleranceAbsolute;

            // The tolerance is relative to full scale, must lie between 0 and 1 as checked above,
            // and is scaled by the same maxima PSNR uses. Tolerance 0.01 on 8-bit data becomes
            // 2.55, so a maximum difference of 2 counts as equal and 3 does not. Float depths use
            // the tolerance as it is, and any other depth gets 0, which demands an exact match.
            // Only A is checked here; the null, disposed, shape, format and sign checks on B
            // happen inside ComputeError, so mismatched pictures throw rather than compare
            // unequal.
            switch (pictureDataA.BitDepth)
            {
                case BitDepth.Bpp8:
                    toleranceAbsolute = 255 * tolerance;
                    break;

                case BitDepth.Bpp16:
                    toleranceAbsolute = 65535 * tolerance;
                    break;

                case BitDepth.Bpp32:
                    toleranceAbsolute = tolerance;
                    break;

                case BitDepth.Bpp64:
                    toleranceAbsolute = tolerance;
                    break;

                default:
                    toleranceAbsolute = 0;
                    break;
            }

            // compute the maximum error
            
            double error = ComputeError(pictureDataA, pictureDataB, ErrorMetric.Maximum, processingOptions);

            // compare the maximum error against the tolerance
            
            return error <= toleranceAbsolute;
        }

        //==================================================================

        /// <summary>
        /// Gets or sets whether a garbage collection is forced when picture
        /// data is disposed.
        /// </summary>

        public static bool ForceGarbageCollection
        {
            // Static setting read by Dispose for in-memory pictures. When it is true, each such
            // Dispose calls GC.Collect after dropping the array reference.
            get
            {
                return garbageCollectRequested;
            }
            set
            {
                garbageCollectRequested = value;
            }
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Gets the number of planes actually stored.
        /// </summary>

        public int ActualPlanes
        {
            // Taken from the properties. The plane-by-plane loop in CopyTo uses this count rather
            // than Planes.
            get
            {
                return Properties.ActualPlanes;
            }
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Gets the bit depth.
        /// </summary>

        public BitDepth BitDepth
        {
            get
            {
                return Properties.BitDepth;
            }
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Gets or sets the path of the cache file.
        /// </summary>

        public string CachePath
        {
            // The path is stored in the properties, so Clone and Dispose use whatever is set here.
            // Dispose deletes the file at this path only when cacheWritten is set.
            get
            {
                return Properties.CachePath;
            }
            set
            {
                Properties.CachePath = value;
            }
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Gets the color space.
        /// </summary>

        public ColorSpace ColorSpace
        {
            get
            {
                return Properties.ColorSpace;
            }
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Gets or sets the raw data.
        /// </summary>

        public object Data
        {
            // Reading is refused while the location is Cache. IsCached also throws if the picture
            // has been disposed.
            get
            {
                Checks.CheckFalse(IsCached);

                return data;
            }
            // The setter enforces the location rule: a cached picture may only have its data set
            // to null, while a memory or GPU picture must receive a non-null value.
            set
            {
                // evaluate preconditions

                if (IsCached)
                {
                    Checks.CheckTrue(value == null);
                }
                else
                {
                    Checks.CheckNotNull(value);
                }

                data = value;
            }
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Gets or sets the identifier of the device.
        /// </summary>

        public int DeviceId
        {
            get
            {
                return Properties.DeviceId;
            }
            set
            {
                Properties.DeviceId = value;
            }
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Gets the height.
        /// </summary>

        public int Height
        {
            get
            {
                return Properties.Height;
            }
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Gets whether the data is held in the cache.
        /// </summary>

        public bool IsCached
        {
            // Throws on a disposed picture instead of answering. Data, Clear and CopyTo all go
            // through this check, so they reject disposed pictures too.
            get
            {
                Checks.CheckFalse(IsDisposed);

                return Location == PictureLocation.Cache;
            }
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Gets whether the data has been disposed.
        /// </summary>

        public bool IsDisposed
        {
            get
            {
                return disposed;
            }
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Gets the location of the data.
        /// </summary>

        public PictureLocation Location
        {
            // The private setter writes through to this instance's properties object, which every
            // location-dependent branch in the class reads.
            get
            {
                return Properties.Location;
            }
            private set
            {
                Properties.Location = value;
            }
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Gets the number of planes.
        /// </summary>

        public int Planes
        {
            get
            {
                return Properties.Planes;
            }
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Gets the properties.
        /// </summary>

        public PictureProperties Properties
        {
            get
            {
                return pictureProperties;
            }
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Gets whether the data is signed.
        /// </summary>

        public bool IsSigned
        {
            get
            {
                return isSigned;
            }
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Gets the size.
        /// </summary>

        public IntegerSize Size
        {
            // A new IntegerSize is built on each read from the current width and height.
            get
            {
                return new IntegerSize(Width, Height);
            }
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Gets the width.
        /// </summary>

        public int Width
        {
            get
            {
                return Properties.Width;
            }
        }

        //==================================================================

        static PictureData()
        {
            // The static constructor runs once, before the type is first used, and performs a
            // licensing check. An exception here leaves the type unusable for the rest of the
            // process.
            CalneDor.Licensing.Checks.CheckLicense(60);
        }

        //==================================================================

        /// <summary>
        /// Gets the number of bytes used by each plane of a pixel.
        /// </summary>

        public static int GetBytesPerPlane(BitDepth bitDepth, bool signed = false)
        {
            // evaluate preconditions

            Checks.CheckNotEqual(bitDepth, default(BitDepth));

            // Bytes per sample. Signed 8- and 16-bit data are stored in the next wider type, so
            // Bpp8 gives 1 byte unsigned or 2 signed, and Bpp16 gives 2 or 4; float depths ignore
            // the sign flag. The default value is rejected above, and any other unlisted value
            // returns 0.
            switch (bitDepth)
            {
                case BitDepth.Bpp8:
                    return signed ? 2 : 1;

                case BitDepth.Bpp16:
                    return signed ? 4 : 2;

                case BitDepth.Bpp32:
                    return 4;

                case BitDepth.Bpp64:
                    return 8;

                default:
                    return 0;
            }
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Gets a unique path for a cache file.
        /// </summary>

        public static string GetCachePath(string cacheDirectory = null)
        {
            // evaluate preconditions

            if (!string.IsNullOrEmpty(cacheDirectory))
            {
                // A directory that is given must exist. Null or empty falls back to the system
                // temporary folder.
                Checks.CheckDirectoryExists(cacheDirectory);
            }

            cacheDirectory = string.IsNullOrEmpty(cacheDirectory) ? Path.GetTempPath() : cacheDirectory;

            // Security and argument errors raised while building the unique path are rethrown as
            // PictureException, with the original kept as the inner exception.
            try
            {
                return IOUtils.GetUniquePath(new DirectoryInfo(cacheDirectory), ResourceStrings.a(30241));
            }
            catch (System.Security.SecurityException exception)
            {
                throw new PictureException(exception.Message, exception);
            }
            catch (ArgumentException exception)
            {
                throw new PictureException(exception.Message, exception);
            }
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Gets the number of bytes needed to store a picture.
        /// </summary>

        public static long GetPhysicalSize(ColorSpace colorSpace, BitDepth bitDepth, int width, int height, bool isSigned = false)
        {
            // evaluate preconditions

            Checks.CheckTrue(ColorSpaceTransform.IsContextColorSpace(colorSpace));

            // The plane count is the number of color components of the color space, which must be
            // a context color space. The planes overload then does the arithmetic.
            return GetPhysicalSize((int)ColorSpaceTransform.GetColorComponents(colorSpace), bitDepth, width, height, isSigned);
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Gets the information needed to process the data on the GPU.
        /// </summary>

        private void GetGpuProcessingInfo(ref ProcessingOptions processingOptions, out GpuProcessingInfo processingInformation)
        {
            // GPU launch information comes from the properties, which carry the device and
            // location of the data.
            Properties.GetProcessingInfo(ref processingOptions, out processingInformation);
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Gets the number of bytes needed to store a picture.
        /// </summary>

        public static long GetPhysicalSize(int planes, BitDepth bitDepth, int width, int height, bool isSigned = false)
        {
            // evaluate preconditions

            Checks.CheckNotEqual(bitDepth, default(BitDepth));
            // All dimensions must be positive, so a zero width, height or plane count throws
            // rather than returning 0.
            Checks.CheckTrue(planes > 0);
            Checks.CheckTrue(width > 0);
            Checks.CheckTrue(height > 0);

            // The bytes-per-plane value is cast to long before multiplying, so the whole product
            // is computed in 64 bits. Example: Bpp64 with 4 planes at 10000 x 10000 is 8 * 4 *
            // 100000000 = 3200000000 bytes, beyond the range of int.
            return (long)GetBytesPerPlane(bitDepth, isSigned) * planes * width * height;
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Creates a copy of the data.
        /// </summary>

        public object Clone(ProcessingOptions processingOptions)
        {
            // evaluate preconditions

            Checks.CheckFalse(IsDisposed);

            // Each location is copied in its own way, and each result is a new PictureData built
            // on a clone of the properties. An unrecognised location returns null.
            switch (Location)
            {
                case PictureLocation.Cache:
                {
                    // The copy gets a fresh path from GetCachePath in the same directory as the
                    // current cache file. The cloned properties then point at that path, not at
                    // this picture's file.
                    string cachePath = GetCachePath(Path.GetDirectoryName(CachePath));

                    // copy the cache file

                    if (File.Exists(CachePath))
                    {
                        try
                        {
                            File.Copy(CachePath, cachePath);
                        }
                        catch (UnauthorizedAccessException exception)
                        {
                            throw new PictureException(exception.Message, exception);
                        }
                        catch (IOException exception)
                        {
                            throw new PictureException(exception.Message, exception);
                        }
                        catch (NotSupportedException exception)
                        {
                            throw new PictureException(exception.Message, exception);
                        }
                    }

                    PictureProperties properties = (PictureProperties)Properties.Clone();
                    properties.CachePath = cachePath;

                    return new PictureData(properties, IsSigned, false, false, processingOptions);
                }

                case PictureLocation.Gpu:
                {
                    GpuProcessingInfo processingInformation;

                    GetGpuProcessingInfo(ref processingOptions, out processingInformation);

                    object clonedData = null;

                    GpuProvider.Launch(processingOptions, processingInformation, () =>
                    {
                    });

                    // The clone receives its own copy of the properties. Its data is assigned
                    // through the Data setter, so that setter's location check applies.
                    PictureData clone = new PictureData((PictureProperties)Properties.Clone(), IsSigned, false, false, processingOptions);
                    clone.Data = clonedData;

                    return clone;
                }

                case PictureLocation.Memory:
                {
                    // Array.Clone makes a new array of the same shape. The elements are primitive
                    // numbers, so the samples are fully copied and the clone can be changed
                    // independently of this picture.
                    PictureData clone = new PictureData((PictureProperties)Properties.Clone(), IsSigned, false, false, null);
                    clone.Data = ((Array)Data).Clone();

                    return clone;
                }

                default:
                    return null;
            }
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Releases the data.
        /// </summary>

        public void Dispose(ProcessingOptions processingOptions)
        {
            // evaluate preconditions

            Checks.CheckFalse(IsDisposed);

            // delete the cache file

            if (cacheWritten && !string.IsNullOrEmpty(CachePath) && File.Exists(CachePath))
            {
                // The file is deleted only when cacheWritten is set, a path is present and the
                // file exists. Deletion errors are wrapped in PictureException and leave the
                // picture undisposed, because the flag is set last.
                try
                {
                    File.Delete(CachePath);
                }
                catch (IOException exception)
                {
                    throw new PictureException(exception.Message, exception);
                }
                catch (NotSupportedException exception)
                {
                    throw new PictureException(exception.Message, exception);
                }
                catch (UnauthorizedAccessException exception)
                {
                    throw new PictureException(exception.Message, exception);
                }
            }

            // GPU data goes through a launch built from the properties, and then the reference is
            // dropped. Cached data has no branch here, only the file handling above.
            if (Location == PictureLocation.Gpu)
            {
                GpuProcessingInfo processingInformation;

                GetGpuProcessingInfo(ref processingOptions, out processingInformation);

                GpuProvider.Launch(processingOptions, processingInformation, () =>
                {
                });

                data = null;
            }
            else if (Location == PictureLocation.Memory)
            {
                // The memory array is released by dropping the reference held in this field. The
                // optional GC.Collect, controlled by the static flag, asks for an immediate
                // collection instead of waiting for the next one.
                data = null;

                if (ForceGarbageCollection)
                {
                    GC.Collect();
                }
            }

            // Set last, so a second Dispose call fails the IsDisposed check at its start.
            disposed = true;
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Determines if the data is compatible with other data.
        /// </summary>

        public bool IsCompatibleWith(PictureData pictureData, PictureComparisons comparisons = PictureComparisons.All)
        {
            // evaluate preconditions

            Checks.CheckNotNull(pictureData);
            Checks.CheckFalse(pictureData.IsDisposed);

            // The same instance counts as compatible with itself before any of the requested
            // comparisons are examined.
            if (ReferenceEquals(this, pictureData))
            {
                return true;
            }

            // Signedness is kept in a field of this class, so it is compared here. The remaining
            // checks, limited by the comparisons flags, are done by the properties.
            if (IsSigned != pictureData.IsSigned)
            {
                return false;
            }

            return Properties.IsCompatibleWith(pictureData.Properties, comparisons);
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Sets all values of the data to zero.
        /// </summary>

        public void Clear(ProcessingOptions processingOptions = null)
        {
            // evaluate preconditions

            Checks.CheckFalse(IsCached);

            // Cached pictures are rejected above. GPU data is cleared by a launch that returns
            // early, so the value-array overload is used only for memory data.
            if (Location == PictureLocation.Gpu)
            {
                GpuProcessingInfo processingInformation;

                GetGpuProcessingInfo(ref processingOptions, out processingInformation);

                GpuProvider.Launch(processingOptions, processingInformation, () =>
                {
                });

                return;
            }

            // One zero is built per plane, so 3 planes give {0, 0, 0}. It is applied with no mask
            // and a mask value of 1.
            Clear(Enumerable.Repeat(0d, Planes).ToArray(), null, 1d, processingOptions);
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Sets the values of the data to a color.
        /// </summary>

        public void Clear(Color color, PictureData mask = null, double maskValue = 1, ProcessingOptions processingOptions = null)
        {
            // convert the color to the color space of the data

            if (color.HasContext && (color.ColorSpace != ColorSpace))
            {
                // The color is converted only when it carries a color space that differs from the
                // picture's. Otherwise its component values are used as they are.
                color = color.ToColorSpace(ColorSpace);
            }

            // The color is clamped and turned into an array of per-component values, then passed
            // with the mask and mask value to the value-array overload.
            Clear(color.Clamp().ToColor64().ToArray(), mask, maskValue, processingOptions);
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Copies the data to other data.
        /// </summary>

        public void CopyTo(PictureData targetData, ProcessingOptions processingOptions = null)
        {
            // evaluate preconditions

            Checks.CheckFalse(ReferenceEquals(this, targetData));
            // Cached pictures on either side are rejected, as are mismatched bit depth, plane
            // count and sign. Width and height are not compared here; the full-picture copy below
            // passes this picture's size to the region overload.
            Checks.CheckFalse(IsCached);
            Checks.CheckFalse(targetData.IsCached);
            Checks.CheckEqual(BitDepth, targetData.BitDepth);
            Checks.CheckEqual(Planes, targetData.Planes);
            Checks.CheckEqual(IsSigned, targetData.IsSigned);

            // The four combinations of source and target location are handled in turn. Only memory
            // to memory falls through to the region overload at the end.
            bool sourceOnGpu = Location == PictureLocation.Gpu;
            bool targetOnGpu = targetData.Location == PictureLocation.Gpu;

            GpuProcessingInfo processingInformation;

            if (sourceOnGpu && targetOnGpu)
            {
                // copy between buffers on the same device

                Checks.CheckEqual(DeviceId, targetData.DeviceId);

                // A GPU-to-GPU copy requires both pictures on the same device id, checked just
                // above, and launches with this picture's information.
                GetGpuProcessingInfo(ref processingOptions, out processingInformation);

                GpuProvider.Launch(processingOptions, processingInformation, () =>
                {
                });

                return;
            }

            if (sourceOnGpu)
            {
                // copy from the device to memory

                GetGpuProcessingInfo(ref processingOptions, out processingInformation);

                // A device-to-memory copy takes its launch information from this picture, which is
                // the GPU side.
                GpuProvider.Launch(processingOptions, processingInformation, () =>
                {
                });

                return;
            }

            if (targetOnGpu)
            {
                // copy from memory to the device

                targetData.GetGpuProcessingInfo(ref processingOptions, out processingInformation);

                // A memory-to-device copy takes its launch information from the target, because
                // the target is the GPU side.
                GpuProvider.Launch(processingOptions, processingInformation, () =>
                {
                });

                return;
            }

            // Memory to memory: the whole picture is copied from origin to origin with this
            // picture's size.
            CopyTo(targetData, IntegerPoint.Zero, IntegerPoint.Zero, Size, processingOptions);
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Copies a region of the data to other data.
        /// </summary>

        public void CopyTo(PictureData targetData, IntegerPoint locationSource, IntegerPoint locationTarget, IntegerSize size, ProcessingOptions processingOptions = null)
        {
            // evaluate preconditions

            Checks.CheckFalse(ReferenceEquals(this, targetData));
            Checks.CheckFalse(IsCached);
            Checks.CheckNotNull(targetData);
            Checks.CheckFalse(targetData.IsCached);
            // Requires a matching bit depth, domain, location and plane count, as judged by the
            // properties. Width and height are not part of this comparison, so the region must fit
            // both pictures.
            Checks.CheckTrue(IsCompatibleWith(targetData, PictureComparisons.BitDepth | PictureComparisons.Domain | PictureComparisons.Location | PictureComparisons.Planes));

            GpuProcessingInfo processingInformation;

            GetGpuProcessingInfo(ref processingOptions, out processingInformation);

            // The launch information decides between GPU and CPU. When it selects the GPU, the
            // region copy is launched there; otherwise each stored plane is copied by the
            // per-plane overload.
            if (processingInformation.UseGpu)
            {
                GpuProvider.Launch(processingOptions, processingInformation, () =>
                {
                });

                return;
            }

            // copy each plane

            for (int plane = 0; plane < ActualPlanes; plane++)
            {
                // Source and target plane indices are the same, and null processing options are
                // passed for this CPU path.
                CopyTo(targetData, plane, plane, locationSource, locationTarget, size, null);
            }
        }

        //------------------------------------------------------------------

        /// <summary>
        /// Computes the mean value of each plane.
        /// </summary>

        public double[] GetMean()
        {
            // The mean of each plane is taken over the full picture by passing bounds the size of
            // the picture to the bounds overload.
            return GetMean(new IntegerBounds(Width, Height));
        }
    }
}
