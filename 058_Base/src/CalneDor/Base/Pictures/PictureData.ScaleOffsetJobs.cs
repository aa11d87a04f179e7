/*
 * Applies a per-sample linear transform, sample times scale plus offset, from one picture's sample
 * array into another's. The work runs either through a GPU context or on the CPU, where integer
 * depths go through a lookup table built once per call and float depths are computed directly. The
 * partial class also holds small context classes that each bundle a picture with GPU info and run
 * one device-side job: computing per-column squared or maximum error between two pictures and
 * reducing it on the host, and allocating, copying, freeing or setting a picture's device array.
 * The branches map BitDepth and the signed flag to the element type of Data: byte or short for 8
 * bits, ushort or int for 16, float for 32 and double for 64. Data must hold that array type
 * before any cast here succeeds.
 */
using System;
using System.Linq;
using Cudafy;
using Cudafy.Host;
using Cudafy.Translator;
using MathNet.Numerics;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Math;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using CalneDor.Core;
using System.Numerics;

namespace CalneDor.Base.Pictures
{
    public sealed partial class PictureData
    {
        public void ScaleOffset(PictureData pictureDataTarget, double scale, double offset, bool clamp, ProcessingOptions processingOptions = null)
        {
            // These checks run before anything else: the picture must not be cached, and the
            // target must match in bit depth, color space, size, location and planes. The casts of
            // pictureDataTarget.Data below assume its element type equals the source's, and the
            // loops index both arrays with the same bounds.
            Checks.CheckFalse(IsCached);
            Checks.CheckTrue(IsCompatibleWith(pictureDataTarget, PictureComparisons.BitDepth | PictureComparisons.ColorSpace | PictureComparisons.Height | 
                PictureComparisons.Location | PictureComparisons.Planes | PictureComparisons.Width));

            // Writing in place is allowed because each output element depends only on the input
            // element at the same index, which is read before it is overwritten.
            bool inPlace = ReferenceEquals(this, pictureDataTarget);

            // processingOptions is passed by ref, so the options handed to the GPU context
            // afterwards are whatever this call leaves in the variable; the call also happens
            // before the identity shortcut below.
            pictureDataTarget.GetGpuProcessingInfo(ref processingOptions, out var gpuProcessingInfo);

            // AlmostEqual compares with a tolerance, so a scale of 1 plus a tiny rounding error
            // still counts as identity.
            if (scale.AlmostEqual(1d) && offset.AlmostEqual(0d))
            {
                // Only the in-place identity case returns early; with a distinct target the code
                // falls through and the identity lookup table copies every sample into the target.
                if (inPlace == true)
                    return;
            }

            // Width and Height are read once into locals that bound every CPU loop below and size
            // the GPU context.
            int width = Width;
            int height = Height;

            // The GPU branch returns on its own, so none of the CPU loops below run when UseGpu is
            // true.
            if (gpuProcessingInfo.UseGpu == true)
            {
                // On the graphics card, the clamp flag is not passed into this context.
                var scaleOffsetContext = new ScaleOffsetContext
                {
                    SizeX = width,
                    SizeY = height,
                    Source = this,
                    Target = pictureDataTarget,
                    Scale = scale,
                    Offset = offset,
                    Options = processingOptions,
                    GpuInfo = gpuProcessingInfo
                };

                // The context's Execute method is handed to GpuProvider.Launch as a delegate
                // together with the options and GPU info.
                GpuProvider.Launch(processingOptions, gpuProcessingInfo, scaleOffsetContext.Execute);
                return;
            }

            // Only the four listed bit depths have a branch; for any other value no branch matches
            // and the target is left untouched.
            if (BitDepth == BitDepth.Bpp8)
            {
                // Signed 8-bit samples are stored in short, with the valid range -255 to 255.
                if (IsSigned == true)
                {
                    var sourceData = (short[,,])Data;
                    var destinationData = (short[,,])pictureDataTarget.Data;

                    // The table has 512 entries; sample i is stored at i + 255, so -255 maps to
                    // slot 0 and 255 to slot 510. For example, scale 2 and offset 10 with clamp
                    // give slot 355 (sample 100) the value 210, and slot 455 (sample 200) the
                    // value 255 instead of 410.
                    var lut = new short[512];

                    // With clamp the result stays in -255..255; without it the result is only
                    // limited to the short range, so values above 255 can appear in an 8-bit
                    // signed picture.
                    if (clamp == true)
                        for (int i = -255; i <= 255; i++)
                            lut[i + 255] = (short)System.Math.Min(System.Math.Max(System.Math.Round(i * scale + offset), -255), 255);
                    else
                        for (int i = -255; i <= 255; i++)
                            lut[i + 255] = (short)System.Math.Min(System.Math.Max(System.Math.Round(i * scale + offset), -32768), 32767);

                    // Each output sample is one table lookup; a source sample outside -255..255
                    // would index outside the table.
                    for (int plane = 0; plane < Planes; plane++)
                        for (int y = 0; y < height; y++)
                            for (int x = 0; x < width; x++)
                                destinationData[plane, y, x] = lut[sourceData[plane, y, x] + 255];
                }
                else
                {
                    // Unsigned 8-bit samples are stored in byte.
                    var sourceData = (byte[,,])Data;
                    var destinationData = (byte[,,])pictureDataTarget.Data;

                    // The table has 256 entries indexed directly by the byte value.
                    var lut = new byte[255 - 0 + 1];

                    // Here the clamp flag is not consulted: results are always limited to 0..255
                    // because the byte cast needs it. Math.Round rounds halves to even, so with
                    // scale 0.5 sample 5 gives 2.5 and becomes 2, while sample 7 gives 3.5 and
                    // becomes 4.
                    for (int i = 0; i <= 255; i++)
                        lut[i] = (byte)System.Math.Min(System.Math.Max(System.Math.Round(i * scale + offset), 0), 255);

                    for (int plane = 0; plane < Planes; plane++)
                        for (int y = 0; y < height; y++)
                            for (int x = 0; x < width; x++)
                                destinationData[plane, y, x] = lut[sourceData[plane, y, x]];
                }
            }
            else if (BitDepth == BitDepth.Bpp16)
            {
                // Signed 16-bit samples are stored in int with the valid range -65535 to 65535.
                if (IsSigned == true)
                {
                    var sourceData = (int[,,])Data;
                    var destinationData = (int[,,])pictureDataTarget.Data;

                    // 131072 entries cover slots 0 to 131070 for samples -65535..65535 at index i
                    // + 65535; the last slot is not written by the loops.
                    var lut = new int[131072];

                    // With clamp the result stays in ±65535; without it, it is limited only to the
                    // int range before the cast.
                    if (clamp == true)
                        for (int i = -65535; i <= 65535; i++)
                            lut[i + 65535] = (int)System.Math.Min(System.Math.Max(System.Math.Round(i * scale + offset), -65535), 65535);
                    else
                        for (int i = -65535; i <= 65535; i++)
                            lut[i + 65535] = (int)System.Math.Min(System.Math.Max(System.Math.Round(i * scale + offset), -2147483648), 2147483647);

                    for (int plane = 0; plane < Planes; plane++)
                        for (int y = 0; y < height; y++)
                            for (int x = 0; x < width; x++)
                                destinationData[plane, y, x] = lut[sourceData[plane, y, x] + 65535];
                }
                else
                {
                    // Unsigned 16-bit samples are stored in ushort and index the table directly.
                    var sourceData = (ushort[,,])Data;
                    var destinationData = (ushort[,,])pictureDataTarget.Data;

                    // The 65536-entry table covers every ushort value, so no source sample can
                    // index outside it.
                    var lut = new ushort[65535 - 0 + 1];

                    // As in the unsigned 8-bit case, the result is always clamped, here to
                    // 0..65535, whatever clamp says.
                    for (int i = 0; i <= 65535; i++)
                        lut[i] = (ushort)System.Math.Min(System.Math.Max(System.Math.Round(i * scale + offset), 0), 65535);

                    for (int plane = 0; plane < Planes; plane++)
                        for (int y = 0; y < height; y++)
                            for (int x = 0; x < width; x++)
                                destinationData[plane, y, x] = lut[sourceData[plane, y, x]];
                }
            }
            else if (BitDepth == BitDepth.Bpp32)
            {
                // Float depths skip the lookup table, because their samples are not a small finite
                // set of integers.
                var sourceData = (float[,,])Data;
                var destinationData = (float[,,])pictureDataTarget.Data;

                // Clamping limits results to 0..1, the float sample range. The arithmetic runs in
                // double and is narrowed to float only at the store; for example, 0.8 * 1.5 + 0.1
                // = 1.3 is stored as 1.
                if (clamp == true)
                    for (int plane = 0; plane < Planes; plane++)
                        for (int y = 0; y < height; y++)
                            for (int x = 0; x < width; x++)
                                destinationData[plane, y, x] = (float)System.Math.Min(System.Math.Max(sourceData[plane, y, x] * scale + offset, 0), 1);
                else
                    for (int plane = 0; plane < Planes; plane++)
                        for (int y = 0; y < height; y++)
                            for (int x = 0; x < width; x++)
                                destinationData[plane, y, x] = (float)(sourceData[plane, y, x] * scale + offset);
            }
            else if (BitDepth == BitDepth.Bpp64)
            {
                // The 64-bit branch mirrors the 32-bit one without any narrowing cast.
                var sourceData = (double[,,])Data;
                var destinationData = (double[,,])pictureDataTarget.Data;

                if (clamp == true)
                    for (int plane = 0; plane < Planes; plane++)
                        for (int y = 0; y < height; y++)
                            for (int x = 0; x < width; x++)
                                destinationData[plane, y, x] = System.Math.Min(System.Math.Max(sourceData[plane, y, x] * scale + offset, 0), 1);
                else
                    for (int plane = 0; plane < Planes; plane++)
                        for (int y = 0; y < height; y++)
                            for (int x = 0; x < width; x++)
                                destinationData[plane, y, x] = sourceData[plane, y, x] * scale + offset;
            }
        }

        /// <summary>
        /// Maps a normalised value to the signed 8-bit scale by multiplying by 255 and rounding
        /// halves to even. For example, 0.5 gives 127.5, which becomes 128, and -1 gives -255.
        /// </summary>
        static short ToSignedEightBit(double value)
        {
            return (short)System.Math.Round(value * byte.MaxValue);
        }

        /// <summary>
        /// Maps a normalised value to the 16-bit scale by multiplying by 65535; 0.5 gives 32767.5,
        /// which rounds to even as 32768. The result is an int, so negative inputs stay negative.
        /// </summary>
        static int ToSixteenBit(double value)
        {
            return (int)System.Math.Round(value * ushort.MaxValue);
        }

        /// <summary>
        /// State shared between the caller and ErrorColumnKernel. Source, Target and Reference
        /// select the arrays and kernels, and UseSquaredError picks the metric. Width3, Height4 and
        /// Planes3 form the divisor for the squared mean, and Result receives the output.
        /// </summary>
        private sealed class ErrorComputation
        {
            public BitDepth Depth;
            public int Width3;
            public int Height4;
            public bool IsSigned2;
            public int Planes3;
            public PictureData Source;
            public PictureData Target;
            public bool UseSquaredError;
            public double Result;
            public PictureData Reference;
        }

        /// <summary>
        /// Computes an error figure between two pictures on the GPU. It first writes one float per
        /// column into a device buffer, then reduces those floats on the host.
        /// </summary>
        private sealed class ErrorColumnKernel
        {
            public ErrorComputation Context;
            public GpuProcessingInfo GpuInfo;

            /// <summary>
            /// The flow is: skip 64-bit data, allocate the column buffer, launch one kernel chosen
            /// by metric, reference bit depth and IsSigned2, copy the buffer back, free it, then
            /// reduce into Context.Result.
            /// </summary>
            public void ComputeError2()
            {
                GPGPU gpu = GpuInfo.Device.Gpu;
                // The launch size is derived from the reference width.
                GpuLaunchInfo launchInfo = GpuInfo.GetLaunchInfo(Context.Reference.Width);

                // For 64-bit data this only calls the double-precision check and returns. No
                // buffer is allocated, no kernel runs and Context.Result is not assigned here.
                if (Context.Depth == BitDepth.Bpp64)
                {
                    Checks.CheckGpuDoublePrecision();
                    return;
                }

                // The host buffer and the device buffer are both sized by the reference width.
                // The copy back below moves data between these two buffers.
                var columnErrors = new float[Context.Reference.Width];
                // The device buffer is released by the Free call after the copy back.
                var deviceColumnErrors = gpu.Allocate<float>(Context.Reference.Width);

                // Within each metric, the casts of Source.Data and Target.Data must match the
                // element type implied by the reference's bit depth and IsSigned2. If the
                // reference's bit depth matches none of the three, no kernel is launched and the
                // buffer is copied back as allocated.
                if (Context.UseSquaredError == true)
                {
                    if (Context.Reference.BitDepth == BitDepth.Bpp8)
                    {
                        if (Context.IsSigned2 == true)
                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, short[,,], short[,,], float[]>(KernelPictureDataGetSquaredErrorColumn8S),
                                (short[,,])Context.Source.Data, (short[,,])Context.Target.Data, deviceColumnErrors);
                        else
                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, byte[,,], byte[,,], float[]>(KernelPictureDataGetSquaredErrorColumn8),
                                (byte[,,])Context.Source.Data, (byte[,,])Context.Target.Data, deviceColumnErrors);
                    }
                    else if (Context.Reference.BitDepth == BitDepth.Bpp16)
                    {
                        if (Context.IsSigned2 == true)
                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, int[,,], int[,,], float[]>(KernelPictureDataGetSquaredErrorColumn16S),
                                (int[,,])Context.Source.Data, (int[,,])Context.Target.Data, deviceColumnErrors);
                        else
                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, ushort[,,], ushort[,,], float[]>(KernelPictureDataGetSquaredErrorColumn16),
                                (ushort[,,])Context.Source.Data, (ushort[,,])Context.Target.Data, deviceColumnErrors);
                    }
                    else if (Context.Reference.BitDepth == BitDepth.Bpp32)
                    {
                        gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, float[,,], float[,,], float[]>(KernelPictureDataGetSquaredErrorColumn32),
                            (float[,,])Context.Source.Data, (float[,,])Context.Target.Data, deviceColumnErrors);
                    }
                }
                else
                {
                    if (Context.Reference.BitDepth == BitDepth.Bpp8)
                    {
                        if (Context.IsSigned2 == true)
                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, short[,,], short[,,], float[]>(KernelPictureDataGetMaximumErrorColumn8S),
                                (short[,,])Context.Source.Data, (short[,,])Context.Target.Data, deviceColumnErrors);
                        else
                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, byte[,,], byte[,,], float[]>(KernelPictureDataGetMaximumErrorColumn8),
                                (byte[,,])Context.Source.Data, (byte[,,])Context.Target.Data, deviceColumnErrors);
                    }
                    else if (Context.Reference.BitDepth == BitDepth.Bpp16)
                    {
                        if (Context.IsSigned2 == true)
                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, int[,,], int[,,], float[]>(KernelPictureDataGetMaximumErrorColumn16S),
                                (int[,,])Context.Source.Data, (int[,,])Context.Target.Data, deviceColumnErrors);
                        else
                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, ushort[,,], ushort[,,], float[]>(KernelPictureDataGetMaximumErrorColumn16),
                                (ushort[,,])Context.Source.Data, (ushort[,,])Context.Target.Data, deviceColumnErrors);
                    }
                    else if (Context.Reference.BitDepth == BitDepth.Bpp32)
                    {
                        gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, float[,,], float[,,], float[]>(KernelPictureDataGetMaximumErrorColumn32),
                            (float[,,])Context.Source.Data, (float[,,])Context.Target.Data, deviceColumnErrors);
                    }
                }

                // Copying back into columnErrors makes the kernel output readable on the host
                // before the reduction.
                gpu.CopyFromDevice(deviceColumnErrors, columnErrors);
                gpu.Free(deviceColumnErrors);

                // The squared metric divides the float sum of all column values by the int product
                // of height, planes and width. For example, 2 rows, 3 planes and 4 columns give a
                // divisor of 24, and a sum of 48 gives 2. The other metric takes the largest
                // column value.
                if (Context.UseSquaredError == true)
                    Context.Result = columnErrors.Sum() / (Context.Height4 * Context.Planes3 * Context.Width3);
                else
                    Context.Result = columnErrors.Max();
            }
        }

        /// <summary>
        /// Per-sample error functions for float and double arrays, each taking the same plane, y
        /// and x indices into source and reference.
        /// </summary>
        private sealed class ErrorMetrics
        {
            public ErrorComputation Context;
            public float[,,] SingleSource;
            public float[,,] SingleReference;
            public double[,,] DoubleSource;
            public double[,,] DoubleReference;

            /// <summary>
            /// The difference is taken in single precision and then squared by MathUtils.Sqr.
            /// </summary>
            public double SquaredSingleError(int plane, int y, int x)
            {
                return MathUtils.Sqr(SingleSource[plane, y, x] - SingleReference[plane, y, x]);
            }

            /// <summary>
            /// Absolute float difference, widened to double on return.
            /// </summary>
            public double AbsoluteSingleError(int plane, int y, int x)
            {
                return System.Math.Abs(SingleSource[plane, y, x] - SingleReference[plane, y, x]);
            }

            public double SquaredDoubleError(int plane, int y, int x)
            {
                return MathUtils.Sqr(DoubleSource[plane, y, x] - DoubleReference[plane, y, x]);
            }

            public double AbsoluteDoubleError(int plane, int y, int x)
            {
                return System.Math.Abs(DoubleSource[plane, y, x] - DoubleReference[plane, y, x]);
            }
        }

        /// <summary>
        /// Per-sample errors for short arrays, the storage of signed 8-bit data.
        /// </summary>
        private sealed class Int16ErrorContext
        {
            public ErrorMetrics Metrics;
            public ErrorComputation Context;
            public short[,,] Source;
            public short[,,] Reference;

            /// <summary>
            /// short minus short is computed as int, so the largest possible difference, 255 -
            /// (-255) = 510, does not wrap.
            /// </summary>
            public double SquaredError(int plane, int y, int x)
            {
                return MathUtils.Sqr(Source[plane, y, x] - Reference[plane, y, x]);
            }

            public double AbsoluteError(int plane, int y, int x)
            {
                return System.Math.Abs(Source[plane, y, x] - Reference[plane, y, x]);
            }
        }

        /// <summary>
        /// Per-sample errors for byte arrays. byte minus byte yields an int, so 3 - 10 gives -7,
        /// which AbsoluteError turns into 7 and SquaredError into 49.
        /// </summary>
        private sealed class ByteErrorContext
        {
            public ErrorMetrics Metrics;
            public ErrorComputation Context;
            public byte[,,] Source;
            public byte[,,] Reference;

            public double SquaredError(int plane, int y, int x)
            {
                return MathUtils.Sqr(Source[plane, y, x] - Reference[plane, y, x]);
            }

            public double AbsoluteError(int plane, int y, int x)
            {
                return System.Math.Abs(Source[plane, y, x] - Reference[plane, y, x]);
            }
        }

        /// <summary>
        /// Per-sample errors for int arrays, the storage of signed 16-bit data, where a difference
        /// can reach 131070.
        /// </summary>
        private sealed class Int32ErrorContext
        {
            public ErrorMetrics Metrics;
            public ErrorComputation Context;
            public int[,,] Source;
            public int[,,] Reference;

            public double SquaredError(int plane, int y, int x)
            {
                return MathUtils.Sqr(Source[plane, y, x] - Reference[plane, y, x]);
            }

            public double AbsoluteError(int plane, int y, int x)
            {
                return System.Math.Abs(Source[plane, y, x] - Reference[plane, y, x]);
            }
        }

        /// <summary>
        /// Per-sample errors for ushort arrays. The difference is an int, so values below zero are
        /// kept rather than wrapping.
        /// </summary>
        private sealed class SixteenBitErrors
        {
            public ErrorMetrics Metrics;
            public ErrorComputation Context;
            public ushort[,,] Source;
            public ushort[,,] Reference;

            public double SquaredError(int plane, int y, int x)
            {
                return MathUtils.Sqr(Source[plane, y, x] - Reference[plane, y, x]);
            }

            public double AbsoluteError(int plane, int y, int x)
            {
                return System.Math.Abs(Source[plane, y, x] - Reference[plane, y, x]);
            }
        }

        /// <summary>
        /// Input for PictureAllocator: the picture whose Data is replaced, the signed flag that
        /// selects the element type, and whether to clear with the given options.
        /// </summary>
        private sealed class AllocationRequest
        {
            public PictureData Picture;
            public bool IsSigned3;
            public bool NeedsClear;
            public ProcessingOptions Options;
        }

        /// <summary>
        /// Allocates a picture's device array with the element type matching its bit depth and
        /// signedness, then optionally clears it.
        /// </summary>
        private sealed class PictureAllocator
        {
            public AllocationRequest Context;
            public GPGPU Gpu;

            /// <summary>
            /// The array is shaped ActualPlanes by Height by Width, and its element type follows
            /// the same mapping the casts elsewhere in the class rely on. For any other bit depth
            /// Data is left unchanged.
            /// </summary>
            public void AllocateData()
            {
                PictureData picture = Context.Picture;

                if (picture.BitDepth == BitDepth.Bpp8)
                {
                    if (Context.IsSigned3 == true)
                        picture.Data = Gpu.Allocate<short>(picture.ActualPlanes, picture.Height, picture.Width);
                    else
                        picture.Data = Gpu.Allocate<byte>(picture.ActualPlanes, picture.Height, picture.Width);
                }
                else if (picture.BitDepth == BitDepth.Bpp16)
                {
                    if (Context.IsSigned3 == true)
                        picture.Data = Gpu.Allocate<int>(picture.ActualPlanes, picture.Height, picture.Width);
                    else
                        picture.Data = Gpu.Allocate<ushort>(picture.ActualPlanes, picture.Height, picture.Width);
                }
                else if (picture.BitDepth == BitDepth.Bpp32)
                    picture.Data = Gpu.Allocate<float>(picture.ActualPlanes, picture.Height, picture.Width);
                else if (picture.BitDepth == BitDepth.Bpp64)
                    picture.Data = Gpu.Allocate<double>(picture.ActualPlanes, picture.Height, picture.Width);

                // Clearing happens after Data is assigned, so Clear works on the newly allocated
                // array. It receives the options returned by Options.WithoutLock() rather than
                // Options itself.
                if (Context.NeedsClear == true)
                    picture.Clear(Context.Options.WithoutLock());
            }
        }

        /// <summary>
        /// Makes a device-side duplicate of a picture's array and leaves it in Result as an untyped
        /// object. Callers must cast Result to the array type matching the picture's bit depth and
        /// signedness.
        /// </summary>
        private sealed class CloneContext
        {
            public GpuProcessingInfo GpuInfo;
            public object Result;
            public PictureData Picture;

            public void CopyToDevice()
            {
                GPGPU gpu = GpuInfo.Device.Gpu;
                // The element count for the device-to-device copy; for example, 3 planes of 100 by
                // 200 give 60000 elements. It uses Planes, matching the shape of each new
                // allocation below.
                int count = Picture.Planes * Picture.Height * Picture.Width;

                // Each branch allocates an array of the same element type and shape, then copies
                // count elements from offset 0 of the source into offset 0 of the copy.
                if (Picture.BitDepth == BitDepth.Bpp8)
                {
                    if (Picture.IsSigned == true)
                    {
                        var copy = gpu.Allocate<short>(Picture.Planes, Picture.Height, Picture.Width);
                        gpu.CopyOnDevice((short[,,])Picture.Data, 0, copy, 0, count);
                        Result = copy;
                    }
                    else
                    {
                        var copy = gpu.Allocate<byte>(Picture.Planes, Picture.Height, Picture.Width);
                        gpu.CopyOnDevice((byte[,,])Picture.Data, 0, copy, 0, count);
                        Result = copy;
                    }
                }
                else if (Picture.BitDepth == BitDepth.Bpp16)
                {
                    if (Picture.IsSigned == true)
                    {
                        var copy = gpu.Allocate<int>(Picture.Planes, Picture.Height, Picture.Width);
                        gpu.CopyOnDevice((int[,,])Picture.Data, 0, copy, 0, count);
                        Result = copy;
                    }
                    else
                    {
                        var copy = gpu.Allocate<ushort>(Picture.Planes, Picture.Height, Picture.Width);
                        gpu.CopyOnDevice((ushort[,,])Picture.Data, 0, copy, 0, count);
                        Result = copy;
                    }
                }
                else if (Picture.BitDepth == BitDepth.Bpp32)
                {
                    var copy = gpu.Allocate<float>(Picture.Planes, Picture.Height, Picture.Width);
                    gpu.CopyOnDevice((float[,,])Picture.Data, 0, copy, 0, count);
                    Result = copy;
                }
                else if (Picture.BitDepth == BitDepth.Bpp64)
                {
                    var copy = gpu.Allocate<double>(Picture.Planes, Picture.Height, Picture.Width);
                    gpu.CopyOnDevice((double[,,])Picture.Data, 0, copy, 0, count);
                    Result = copy;
                }
            }
        }

        /// <summary>
        /// Releases a picture's device array through the GPU held by GpuInfo.
        /// </summary>
        private sealed class DisposeContext
        {
            public GpuProcessingInfo GpuInfo;
            public PictureData Picture;

            public void FreePicture()
            {
                // Only the device memory is freed; Picture.Data keeps its reference afterwards.
                GpuInfo.Device.Gpu.Free(Picture.Data);
            }
        }

        /// <summary>
        /// Calls GPGPU.Set on a picture's device array, cast to the element type implied by its bit
        /// depth and signedness.
        /// </summary>
        private sealed class ClearContext
        {
            public GpuProcessingInfo GpuInfo;
            public PictureData Picture;

            public void SetPictureData()
            {
                GPGPU gpu = GpuInfo.Device.Gpu;

                // If the bit depth matches no branch, Set is not called at all.
                if (Picture.BitDepth == BitDepth.Bpp8)
                {
                    if (Picture.IsSigned == true)
                        gpu.Set((short[,,])Picture.Data);
                    else
                        gpu.Set((byte[,,])Picture.Data);
                }
                else if (Picture.BitDepth == BitDepth.Bpp16)
                {
                    if (Picture.IsSigned == true)
                        gpu.Set((int[,,])Picture.Data);
                    else
                        gpu.Set((ushort[,,])Picture.Data);
                }
                else if (Picture.BitDepth == BitDepth.Bpp32)
                    gpu.Set((float[,,])Picture.Data);
                else if (Picture.BitDepth == BitDepth.Bpp64)
                    gpu.Set((double[,,])Picture.Data);
            }
        }

        /// <summary>
        /// Groups a source and target picture with a coefficient array, an index, a count and a
        /// weight. ClearMaskKernelLauncher holds one of these in its Context field.
        /// </summary>
        private sealed class FilterState
        {
            public int Index;
            public int Count;
            public PictureData Source;
            public double[] Coefficients;
            public PictureData Target;
            public double Weight;
        }

        private sealed partial class ClearMaskKernelLauncher
        {
            public FilterState Context;
            public GpuProcessingInfo GpuInfo;
            /// <summary>
            /// These static delegates have the same shapes as ToSignedEightBit and ToSixteenBit,
            /// taking a double and returning short or int.
            /// </summary>
            private static Func<double, short> SignedScale8;
            private static Func<double, int> SignedScale16;
            private static Func<double, short> SignedScale8Cached;
            private static Func<double, int> SignedScale16Cached;
        }
    }
}
