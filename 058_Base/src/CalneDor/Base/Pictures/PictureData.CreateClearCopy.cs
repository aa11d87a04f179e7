using System;
using CalneDor.Base.ColorManagement;
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using Cudafy.Host;

namespace CalneDor.Base.Pictures
{
    public sealed partial class PictureData
    {
        //==================================================================

        /// <summary>
        /// Creates picture data with the given properties. With <paramref name="allocate"/> the
        /// sample arrays are made where <see cref="PictureProperties.Location"/> says: zeroed host
        /// arrays in memory, or device buffers (cleared when <paramref name="clearGpu"/> is set) on
        /// the GPU; cached data lives in its cache file and has no arrays. Without it the caller
        /// sets <see cref="Data"/> (e.g. a clone).
        /// </summary>

        public PictureData(PictureProperties properties, bool isSigned, bool allocate, bool clearGpu, ProcessingOptions processingOptions = null)
        {
            // evaluate preconditions

            Checks.CheckNotNull(properties);

            pictureProperties = properties;
            this.isSigned = isSigned;

            if (!allocate)
            {
                return;
            }

            switch (Location)
            {
                case PictureLocation.Memory:
                    data = CreateHostArray(BitDepth, isSigned, ActualPlanes, Height, Width);
                    break;

                case PictureLocation.Gpu:
                {
                    GpuProcessingInfo processingInformation;

                    GetGpuProcessingInfo(ref processingOptions, out processingInformation);

                    var allocator = new PictureAllocator
                    {
                        Context = new AllocationRequest { Picture = this, IsSigned3 = isSigned, NeedsClear = clearGpu, Options = processingOptions },
                        Gpu = processingInformation.Device.Gpu
                    };

                    GpuProvider.Launch(processingOptions, processingInformation, allocator.AllocateData);
                    break;
                }
            }
        }

        /// <summary>
        /// Makes a zeroed host array [planes, height, width] of the element type that stores the
        /// bit depth: byte, ushort, float or double; short and int for signed 8 and 16 bits.
        /// </summary>

        private static Array CreateHostArray(BitDepth bitDepth, bool signed, int planes, int height, int width)
        {
            switch (bitDepth)
            {
                case BitDepth.Bpp8:
                    return signed ? (Array)new short[planes, height, width] : new byte[planes, height, width];

                case BitDepth.Bpp16:
                    return signed ? (Array)new int[planes, height, width] : new ushort[planes, height, width];

                case BitDepth.Bpp32:
                    return new float[planes, height, width];

                case BitDepth.Bpp64:
                    return new double[planes, height, width];

                default:
                    throw new ApplicationException(string.Format(Strings.Exception_PictureDataNotYetSupported, bitDepth));
            }
        }

        //==================================================================

        /// <summary>
        /// Sets the samples of every plane to the given values (one per plane, from 0 to 1, or -1
        /// to 1 for signed data). With a mask only the pixels whose mask sample (plane 0) equals
        /// <paramref name="maskValue"/> are set.
        /// </summary>

        public void Clear(double[] values, PictureData mask = null, double maskValue = 1, ProcessingOptions processingOptions = null)
        {
            // evaluate preconditions

            Checks.CheckFalse(IsCached);
            Checks.CheckNotNull(values);
            Checks.CheckTrue(values.Length >= Planes);

            if (mask != null)
            {
                Checks.CheckFalse(mask.IsCached);
                Checks.CheckTrue(mask.Width >= Width && mask.Height >= Height);
            }

            GpuProcessingInfo processingInformation;

            GetGpuProcessingInfo(ref processingOptions, out processingInformation);

            if (processingInformation.UseGpu)
            {
                var launcher = new ClearMaskKernelLauncher
                {
                    Context = new FilterState { Source = this, Coefficients = values, Target = mask, Weight = maskValue },
                    GpuInfo = processingInformation
                };

                GpuProvider.Launch(processingOptions, processingInformation, launcher.Run);
                return;
            }

            if (toInt16Converter == null)
            {
                toInt16Converter = value => (short)System.Math.Round(value * 255d);
            }

            if (toInt32Converter == null)
            {
                toInt32Converter = value => (int)System.Math.Round(value * 65535d);
            }

            switch (Data)
            {
                case byte[,,] bytes: Fill(bytes, values, Color.GetValue8, mask, maskValue); break;
                case short[,,] shorts: Fill(shorts, values, toInt16Converter, mask, maskValue); break;
                case ushort[,,] words: Fill(words, values, Color.GetValue16, mask, maskValue); break;
                case int[,,] ints: Fill(ints, values, toInt32Converter, mask, maskValue); break;
                case float[,,] floats: Fill(floats, values, Color.GetValue32, mask, maskValue); break;
                case double[,,] doubles: Fill(doubles, values, value => value, mask, maskValue); break;
                default: throw new ApplicationException(string.Format(Resources.Error_PictureDataInvalidBitDepthEnum1, BitDepth));
            }
        }

        private static void Fill<T>(T[,,] target, double[] values, Func<double, T> convert, PictureData mask, double maskValue)
        {
            int planes = target.GetLength(0), height = target.GetLength(1), width = target.GetLength(2);
            var samples = new T[planes];
            for (int p = 0; p < planes; p++)
            {
                samples[p] = convert(values[p]);
            }

            Func<int, int, bool> selected = mask == null ? (Func<int, int, bool>)((x, y) => true) : mask.CreateMaskTest(maskValue);

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (!selected(x, y))
                    {
                        continue;
                    }

                    for (int p = 0; p < planes; p++)
                    {
                        target[p, y, x] = samples[p];
                    }
                }
            }
        }

        /// <summary>
        /// Returns a test whether the mask sample (plane 0) at (x, y) equals the mask value,
        /// converted to the mask's bit depth as the mask kernels do.
        /// </summary>

        private Func<int, int, bool> CreateMaskTest(double maskValue)
        {
            switch (Data)
            {
                case byte[,,] bytes: { byte value = Color.GetValue8(maskValue); return (x, y) => bytes[0, y, x] == value; }
                case ushort[,,] words: { ushort value = Color.GetValue16(maskValue); return (x, y) => words[0, y, x] == value; }
                case float[,,] floats: { float value = Color.GetValue32(maskValue); return (x, y) => floats[0, y, x] == value; }
                case double[,,] doubles: return (x, y) => doubles[0, y, x] == maskValue;
                default: throw new ApplicationException(string.Format(Resources.Error_PictureDataInvalidBitDepthEnum1, BitDepth));
            }
        }

        //==================================================================

        /// <summary>
        /// Copies a region of one plane to a plane of other data; both must lie in the same place
        /// (memory, or one GPU device) and have the same element type.
        /// </summary>

        public void CopyTo(PictureData targetData, int planeSource, int planeTarget, IntegerPoint locationSource, IntegerPoint locationTarget, IntegerSize size, ProcessingOptions processingOptions = null)
        {
            // evaluate preconditions

            Checks.CheckNotNull(targetData);
            Checks.CheckFalse(IsCached);
            Checks.CheckFalse(targetData.IsCached);
            Checks.CheckBounds(planeSource, 0, ActualPlanes - 1);
            Checks.CheckBounds(planeTarget, 0, targetData.ActualPlanes - 1);
            Checks.CheckTrue(size.IsNonNegative);
            Checks.CheckTrue(new IntegerBounds(Size).Contains(new IntegerBounds(locationSource, size)) || size.Area == 0);
            Checks.CheckTrue(new IntegerBounds(targetData.Size).Contains(new IntegerBounds(locationTarget, size)) || size.Area == 0);
            Checks.CheckEqual(Location, targetData.Location);

            var source = (Array)Data;
            var target = (Array)targetData.Data;
            Checks.CheckEqual(source.GetType(), target.GetType());

            Action<int, int, int> copyRow;

            if (Location == PictureLocation.Gpu)
            {
                GpuProcessingInfo processingInformation;

                GetGpuProcessingInfo(ref processingOptions, out processingInformation);

                GPGPU gpu = processingInformation.Device.Gpu;
                copyRow = (sourceIndex, targetIndex, count) => CopyOnDevice(gpu, source, sourceIndex, target, targetIndex, count);
            }
            else
            {
                copyRow = (sourceIndex, targetIndex, count) => Array.Copy(source, sourceIndex, target, targetIndex, count);
            }

            for (int y = 0; y < size.Height; y++)
            {
                int sourceIndex = (planeSource * Height + locationSource.Y + y) * Width + locationSource.X;
                int targetIndex = (planeTarget * targetData.Height + locationTarget.Y + y) * targetData.Width + locationTarget.X;
                copyRow(sourceIndex, targetIndex, size.Width);
            }
        }

        private static void CopyOnDevice(GPGPU gpu, Array source, int sourceIndex, Array target, int targetIndex, int count)
        {
            switch (source)
            {
                case byte[,,] bytes: gpu.CopyOnDevice(bytes, sourceIndex, (byte[,,])target, targetIndex, count); break;
                case short[,,] shorts: gpu.CopyOnDevice(shorts, sourceIndex, (short[,,])target, targetIndex, count); break;
                case ushort[,,] words: gpu.CopyOnDevice(words, sourceIndex, (ushort[,,])target, targetIndex, count); break;
                case int[,,] ints: gpu.CopyOnDevice(ints, sourceIndex, (int[,,])target, targetIndex, count); break;
                case float[,,] floats: gpu.CopyOnDevice(floats, sourceIndex, (float[,,])target, targetIndex, count); break;
                case double[,,] doubles: gpu.CopyOnDevice(doubles, sourceIndex, (double[,,])target, targetIndex, count); break;
            }
        }

        //==================================================================

        // Minimum and maximum sample over all planes. The sample type names the storage: byte and
        // ushort for unsigned 8 and 16 bits, short and int for signed 8 and 16 bits, float and
        // double for 32 and 64 bits. An empty picture gives 0 and 0.

        public void GetMinMaxValues(out byte minValue, out byte maxValue, ProcessingOptions processingOptions = null)
        {
            GetMinMax(out minValue, out maxValue);
        }

        public void GetMinMaxValues(out short minValue, out short maxValue, ProcessingOptions processingOptions = null)
        {
            GetMinMax(out minValue, out maxValue);
        }

        public void GetMinMaxValues(out ushort minValue, out ushort maxValue, ProcessingOptions processingOptions = null)
        {
            GetMinMax(out minValue, out maxValue);
        }

        public void GetMinMaxValues(out int minValue, out int maxValue, ProcessingOptions processingOptions = null)
        {
            GetMinMax(out minValue, out maxValue);
        }

        public void GetMinMaxValues(out float minValue, out float maxValue, ProcessingOptions processingOptions = null)
        {
            GetMinMax(out minValue, out maxValue);
        }

        public void GetMinMaxValues(out double minValue, out double maxValue, ProcessingOptions processingOptions = null)
        {
            GetMinMax(out minValue, out maxValue);
        }

        private void GetMinMax<T>(out T minValue, out T maxValue) where T : IComparable<T>
        {
            Checks.CheckFalse(IsDisposed);
            Checks.CheckFalse(IsCached);
            // Device data would have to be read back first; only host data is read here.
            Checks.CheckEqual(Location, PictureLocation.Memory);
            Checks.CheckType(Data, typeof(T[,,]));

            var data = (T[,,])Data;
            minValue = default(T);
            maxValue = default(T);
            bool first = true;
            foreach (T value in data)
            {
                if (first)
                {
                    minValue = value;
                    maxValue = value;
                    first = false;
                }
                else if (value.CompareTo(minValue) < 0)
                {
                    minValue = value;
                }
                else if (value.CompareTo(maxValue) > 0)
                {
                    maxValue = value;
                }
            }
        }
    }
}
