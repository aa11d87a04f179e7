/*
 * Implements the GPU side of picture handling. One launcher runs a mask-clearing kernel from a
 * source picture into a target picture; when there is no target, it instead fills the source's own
 * device buffer with one constant per plane. Three small classes move whole pixel buffers from
 * device to device, from device to host and from host to device, sharing one source/target pair. A
 * plane copier and two argument holders complete the set. Each GPU path picks the element type
 * from the source's BitDepth and IsSigned: 8-bit is byte (short if signed), 16-bit is ushort (int
 * if signed), 32-bit is float and 64-bit is double.
 */
using CalneDor.Base.ColorManagement;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using System;
using System.Collections.Generic;
using System.Linq;
using Cudafy;
using Cudafy.Host;
namespace CalneDor.Base.Pictures
{
    public sealed partial class PictureData
    {
        #region Классы

        private sealed partial class ClearMaskKernelLauncher
        {
            /// <summary>
            /// Picks a kernel from the source depth and sign and the target depth, giving each
            /// pairing its own typed launch. The grid comes from the source width and height only;
            /// the target's size is never read. Coefficient and weight buffers are uploaded before
            /// the launch and freed on the normal path before returning.
            /// </summary>
            public void Run()
            {
                GPGPU gpu = GpuInfo.Device.Gpu;
                PictureData source = Context.Source;
                PictureData target = Context.Target;
                // A null target selects the fill path, which writes constants into the source
                // picture itself and launches no kernel.
                if (target == null)
                {
                    FillRows(gpu);
                    return;
                }
                // The launch geometry is computed once and reused by whichever kernel the switches
                // below select.
                GpuLaunchInfo launchInfo = GpuInfo.GetLaunchInfo(source.Width, source.Height);
                switch (source.BitDepth)
                {
                    case BitDepth.Bpp8:
                        {
                            // Only one of these two arrays gets uploaded, depending on IsSigned,
                            // and the matching one is freed after the target switch.
                            byte[] colors = null;
                            short[] signedColors = null;
                            if (source.IsSigned)
                            {
                                // The scaling delegate is built on first use and kept in
                                // SignedScale8, so later calls skip the allocation.
                                if (SignedScale8 == null)
                                {
                                    SignedScale8 = new Func<double, short>(ScaleToSigned8);
                                }
                                // Each coefficient becomes value × 255, rounded; for example, 0.5
                                // → 127.5 → 128, because Math.Round sends halves to the even
                                // neighbour. The array then goes to the device for the kernel to
                                // read per plane.
                                signedColors = gpu.CopyToDevice(Context.Coefficients.Select(SignedScale8).ToArray());
                            }
                            else
                            {
                                // Unsigned sources convert each coefficient through
                                // Color.GetValue8 instead of the fixed ×255 scaling used for
                                // signed data.
                                colors = gpu.CopyToDevice(Context.Coefficients.Select(new Func<double, byte>(Color.GetValue8)).ToArray());
                            }
                            switch (target.BitDepth)
                            {
                                case BitDepth.Bpp8:
                                    {
                                        // The weight is sent as a one-element device array in the
                                        // target's element type, because the kernel reads it from
                                        // device memory rather than as a scalar argument.
                                        byte[] value = gpu.CopyToDevice(new byte[] { Color.GetValue8(Context.Weight) });
                                        if (source.IsSigned)
                                        {
                                            // The source is reinterpreted as short because signed
                                            // 8-bit pictures store their samples in short; the
                                            // signed coefficient array is passed instead of
                                            // colors.
                                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, short[,,], short[], byte[,,], byte[]>(KernelPictureDataClearMask8S_8), (short[,,])source.Data, signedColors, (byte[,,])target.Data, value);
                                        }
                                        else
                                        {
                                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, byte[,,], byte[], byte[,,], byte[]>(KernelPictureDataClearMask8_8), (byte[,,])source.Data, colors, (byte[,,])target.Data, value);
                                        }
                                        // Each weight buffer is freed inside its own case, right
                                        // after the launch that used it.
                                        gpu.Free(value);
                                        break;
                                    }
                                case BitDepth.Bpp16:
                                    {
                                        ushort[] value = gpu.CopyToDevice(new ushort[] { Color.GetValue16(Context.Weight) });
                                        if (source.IsSigned)
                                        {
                                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, short[,,], short[], ushort[,,], ushort[]>(KernelPictureDataClearMask8S_16), (short[,,])source.Data, signedColors, (ushort[,,])target.Data, value);
                                        }
                                        else
                                        {
                                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, byte[,,], byte[], ushort[,,], ushort[]>(KernelPictureDataClearMask8_16), (byte[,,])source.Data, colors, (ushort[,,])target.Data, value);
                                        }
                                        gpu.Free(value);
                                        break;
                                    }
                                case BitDepth.Bpp32:
                                    {
                                        float[] value = gpu.CopyToDevice(new float[] { Color.GetValue32(Context.Weight) });
                                        if (source.IsSigned)
                                        {
                                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, short[,,], short[], float[,,], float[]>(KernelPictureDataClearMask8S_32), (short[,,])source.Data, signedColors, (float[,,])target.Data, value);
                                        }
                                        else
                                        {
                                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, byte[,,], byte[], float[,,], float[]>(KernelPictureDataClearMask8_32), (byte[,,])source.Data, colors, (float[,,])target.Data, value);
                                        }
                                        gpu.Free(value);
                                        break;
                                    }
                                // For a 64-bit target only the double-precision check runs: no
                                // kernel is launched and no weight is uploaded.
                                case BitDepth.Bpp64:
                                    Checks.CheckGpuDoublePrecision();
                                    break;
                            }
                            // Frees whichever coefficient array was uploaded above; freeing the
                            // other, null one is avoided by branching on the same IsSigned flag.
                            if (source.IsSigned)
                            {
                                gpu.Free(signedColors);
                                return;
                            }
                            gpu.Free(colors);
                            return;
                        }

                    // Mirrors the 8-bit branch with wider types. Unsigned samples are ushort,
                    // signed samples are int, and coefficients scale by 65535.
                    case BitDepth.Bpp16:
                        {
                            ushort[] colors = null;
                            // Signed 16-bit samples live in int arrays, so the signed coefficients
                            // are int as well.
                            int[] signedColors = null;
                            if (source.IsSigned)
                            {
                                if (SignedScale16 == null)
                                {
                                    SignedScale16 = new Func<double, int>(ScaleToSigned16);
                                }
                                // Scales by 65535 and rounds; for example, 0.25 → 16383.75 →
                                // 16384.
                                signedColors = gpu.CopyToDevice(Context.Coefficients.Select(SignedScale16).ToArray());
                            }
                            else
                            {
                                colors = gpu.CopyToDevice(Context.Coefficients.Select(new Func<double, ushort>(Color.GetValue16)).ToArray());
                            }
                            switch (target.BitDepth)
                            {
                                case BitDepth.Bpp8:
                                    {
                                        byte[] value = gpu.CopyToDevice(new byte[] { Color.GetValue8(Context.Weight) });
                                        if (source.IsSigned)
                                        {
                                            // The source cast is int[,,] here, matching the signed
                                            // 16-bit storage chosen above.
                                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, int[,,], int[], byte[,,], byte[]>(KernelPictureDataClearMask16S_8), (int[,,])source.Data, signedColors, (byte[,,])target.Data, value);
                                        }
                                        else
                                        {
                                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, ushort[,,], ushort[], byte[,,], byte[]>(KernelPictureDataClearMask16_8), (ushort[,,])source.Data, colors, (byte[,,])target.Data, value);
                                        }
                                        gpu.Free(value);
                                        break;
                                    }
                                case BitDepth.Bpp16:
                                    {
                                        ushort[] value = gpu.CopyToDevice(new ushort[] { Color.GetValue16(Context.Weight) });
                                        if (source.IsSigned)
                                        {
                                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, int[,,], int[], ushort[,,], ushort[]>(KernelPictureDataClearMask16S_16), (int[,,])source.Data, signedColors, (ushort[,,])target.Data, value);
                                        }
                                        else
                                        {
                                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, ushort[,,], ushort[], ushort[,,], ushort[]>(KernelPictureDataClearMask16_16), (ushort[,,])source.Data, colors, (ushort[,,])target.Data, value);
                                        }
                                        gpu.Free(value);
                                        break;
                                    }
                                case BitDepth.Bpp32:
                                    {
                                        float[] value = gpu.CopyToDevice(new float[] { Color.GetValue32(Context.Weight) });
                                        if (source.IsSigned)
                                        {
                                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, int[,,], int[], float[,,], float[]>(KernelPictureDataClearMask16S_32), (int[,,])source.Data, signedColors, (float[,,])target.Data, value);
                                        }
                                        else
                                        {
                                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, ushort[,,], ushort[], float[,,], float[]>(KernelPictureDataClearMask16_32), (ushort[,,])source.Data, colors, (float[,,])target.Data, value);
                                        }
                                        gpu.Free(value);
                                        break;
                                    }
                                case BitDepth.Bpp64:
                                    Checks.CheckGpuDoublePrecision();
                                    break;
                            }
                            if (source.IsSigned)
                            {
                                gpu.Free(signedColors);
                                return;
                            }
                            gpu.Free(colors);
                            return;
                        }

                    // Float sources have a single path with no signed variant, so only one
                    // coefficient array exists and is freed at the end.
                    case BitDepth.Bpp32:
                        {
                            // Coefficients are converted through Color.GetValue32, which is the
                            // same conversion used for a 32-bit target weight.
                            float[] colors = gpu.CopyToDevice(Context.Coefficients.Select(new Func<double, float>(Color.GetValue32)).ToArray());
                            switch (target.BitDepth)
                            {
                                case BitDepth.Bpp8:
                                    {
                                        byte[] value = gpu.CopyToDevice(new byte[] { Color.GetValue8(Context.Weight) });
                                        gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, float[,,], float[], byte[,,], byte[]>(KernelPictureDataClearMask32_8), (float[,,])source.Data, colors, (byte[,,])target.Data, value);
                                        gpu.Free(value);
                                        break;
                                    }
                                case BitDepth.Bpp16:
                                    {
                                        ushort[] value = gpu.CopyToDevice(new ushort[] { Color.GetValue16(Context.Weight) });
                                        gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, float[,,], float[], ushort[,,], ushort[]>(KernelPictureDataClearMask32_16), (float[,,])source.Data, colors, (ushort[,,])target.Data, value);
                                        gpu.Free(value);
                                        break;
                                    }
                                case BitDepth.Bpp32:
                                    {
                                        float[] value = gpu.CopyToDevice(new float[] { Color.GetValue32(Context.Weight) });
                                        gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, float[,,], float[], float[,,], float[]>(KernelPictureDataClearMask32_32), (float[,,])source.Data, colors, (float[,,])target.Data, value);
                                        gpu.Free(value);
                                        break;
                                    }
                                case BitDepth.Bpp64:
                                    Checks.CheckGpuDoublePrecision();
                                    break;
                            }
                            gpu.Free(colors);
                            return;
                        }

                    // A 64-bit source only triggers the double-precision check; nothing is
                    // uploaded or launched.
                    case BitDepth.Bpp64:
                        Checks.CheckGpuDoublePrecision();
                        return;
                }
            }

            /// <summary>
            /// Handles the case with no target. It converts the coefficients into the source
            /// element type, using the same scaling rules as Run but separately cached delegates,
            /// and hands them to FillPlanes as one value per plane.
            /// </summary>
            private void FillRows(GPGPU gpu)
            {
                PictureData source = Context.Source;
                switch (source.BitDepth)
                {
                    case BitDepth.Bpp8:
                        if (source.IsSigned)
                        {
                            short[,,] signedData = (short[,,])source.Data;
                            // The delegate is created once and kept in SignedScale8Cached,
                            // separate from the field Run uses.
                            if (SignedScale8Cached == null)
                            {
                                SignedScale8Cached = new Func<double, short>(ScaleToSignedByteRange);
                            }
                            FillPlanes(gpu, signedData, Context.Coefficients.Select(SignedScale8Cached).ToArray());
                            return;
                        }
                        FillPlanes(gpu, (byte[,,])source.Data, Context.Coefficients.Select(new Func<double, byte>(Color.GetValue8)).ToArray());
                        return;

                    case BitDepth.Bpp16:
                        if (source.IsSigned)
                        {
                            int[,,] signedData = (int[,,])source.Data;
                            if (SignedScale16Cached == null)
                            {
                                SignedScale16Cached = new Func<double, int>(ScaleToSignedShortRange);
                            }
                            FillPlanes(gpu, signedData, Context.Coefficients.Select(SignedScale16Cached).ToArray());
                            return;
                        }
                        FillPlanes(gpu, (ushort[,,])source.Data, Context.Coefficients.Select(new Func<double, ushort>(Color.GetValue16)).ToArray());
                        return;

                    case BitDepth.Bpp32:
                        FillPlanes(gpu, (float[,,])source.Data, Context.Coefficients.Select(new Func<double, float>(Color.GetValue32)).ToArray());
                        return;

                    case BitDepth.Bpp64:
                        // For double data the coefficients already have the element type, so they
                        // are passed through without conversion.
                        FillPlanes(gpu, (double[,,])source.Data, Context.Coefficients);
                        return;
                }
            }

            /// <summary>
            /// Fills each plane of a device buffer with one constant. It fills a row on the host,
            /// uploads it once per plane and then replicates it on the device Context.Count times,
            /// so each plane costs one host-to-device transfer of a single row.
            /// </summary>
            private void FillPlanes<T>(GPGPU gpu, T[,,] data, T[] values) where T : struct
            {
                // Context.Index serves as the row length and Context.Count as the number of rows
                // per plane; offsets treat the data as one flat, plane-major run of elements.
                int rowLength = Context.Index;
                // For example, with Index 4 and Count 3, each plane spans 12 elements.
                int planeSize = Context.Count * rowLength;
                T[,,] row = new T[1, 1, rowLength];
                // One device row is allocated for the whole call and rewritten for every plane,
                // then freed at the end.
                T[,,] deviceRow = gpu.Allocate<T>(1, 1, rowLength);
                for (int plane = 0; plane < Context.Source.Planes; plane++)
                {
                    // values is indexed by plane, so it needs at least Source.Planes entries;
                    // fewer would throw IndexOutOfRangeException.
                    T value = values[plane];
                    for (int x = 0; x < rowLength; x++)
                    {
                        row[0, 0, x] = value;
                    }
                    // The device row is overwritten with this plane's value before any device copy
                    // for the plane starts.
                    gpu.CopyToDevice(row, deviceRow);
                    int offset = plane * planeSize;
                    for (int y = 0; y < Context.Count; y++)
                    {
                        // With Index 4 and Count 3, plane 1 row 2 starts at 1 × 12 + 2 × 4 = 20
                        // and covers elements 20 to 23.
                        gpu.CopyOnDevice(deviceRow, 0, data, offset + y * rowLength, rowLength);
                    }
                }
                gpu.Free(deviceRow);
            }

            /// <summary>
            /// Rounds value × 255 to a short; for example, -1.0 → -255 and 0.2 → 51. Run uses this
            /// for signed 8-bit coefficients.
            /// </summary>
            private static short ScaleToSigned8(double value)
            {
                return (short)System.Math.Round(value * 255d);
            }

            /// <summary>
            /// Rounds value × 65535 to an int; for example, 1.0 → 65535. Run uses this for signed
            /// 16-bit coefficients.
            /// </summary>
            private static int ScaleToSigned16(double value)
            {
                return (int)System.Math.Round(value * 65535d);
            }

            /// <summary>
            /// Same ×255 rounding as ScaleToSigned8; FillRows uses this one for signed 8-bit
            /// sources.
            /// </summary>
            private static short ScaleToSignedByteRange(double value)
            {
                return (short)System.Math.Round(value * 255d);
            }

            /// <summary>
            /// Same ×65535 rounding as ScaleToSigned16; FillRows uses this one for signed 16-bit
            /// sources.
            /// </summary>
            private static int ScaleToSignedShortRange(double value)
            {
                return (int)System.Math.Round(value * 65535d);
            }
        }

        /// <summary>
        /// Source/target pair shared by the device copy, download and upload classes. Each of them
        /// reads the element type from Source only.
        /// </summary>
        private sealed class CopyContext
        {
            public PictureData Source;
            public PictureData Target;
        }

        /// <summary>
        /// Copies a whole pixel buffer from one device array to another. GpuInfo supplies the GPU,
        /// and Pictures supplies both arrays.
        /// </summary>
        private sealed class DeviceCopyContext
        {
            public CopyContext Pictures;
            public GpuProcessingInfo GpuInfo;

            public void Run()
            {
                GPGPU gpu = GpuInfo.Device.Gpu;
                PictureData source = Pictures.Source;
                PictureData target = Pictures.Target;
                // The element count covers every plane, for example 3 planes × 100 × 50 = 15000.
                // The target buffer must hold at least that many elements of the source's type,
                // because the cast on Target.Data uses the source's depth and sign and fails with
                // InvalidCastException on a different type.
                int count = source.Planes * source.Width * source.Height;
                switch (source.BitDepth)
                {
                    case BitDepth.Bpp8:
                        if (source.IsSigned)
                        {
                            // Both copies start at offset 0, so the whole buffer is moved in one
                            // call.
                            gpu.CopyOnDevice((short[,,])source.Data, 0, (short[,,])target.Data, 0, count);
                            return;
                        }
                        gpu.CopyOnDevice((byte[,,])source.Data, 0, (byte[,,])target.Data, 0, count);
                        return;
                    case BitDepth.Bpp16:
                        if (source.IsSigned)
                        {
                            gpu.CopyOnDevice((int[,,])source.Data, 0, (int[,,])target.Data, 0, count);
                            return;
                        }
                        gpu.CopyOnDevice((ushort[,,])source.Data, 0, (ushort[,,])target.Data, 0, count);
                        return;
                    case BitDepth.Bpp32:
                        gpu.CopyOnDevice((float[,,])source.Data, 0, (float[,,])target.Data, 0, count);
                        return;
                    case BitDepth.Bpp64:
                        gpu.CopyOnDevice((double[,,])source.Data, 0, (double[,,])target.Data, 0, count);
                        return;
                }
            }
        }

        /// <summary>
        /// Copies a device array (Source.Data) back into a host array (Target.Data) in one
        /// whole-array transfer. The element type comes from the source's depth and sign.
        /// </summary>
        private sealed class DeviceDownload
        {
            public CopyContext Pictures;
            public GpuProcessingInfo GpuInfo;

            public void Run()
            {
                GPGPU gpu = GpuInfo.Device.Gpu;
                PictureData source = Pictures.Source;
                PictureData target = Pictures.Target;
                switch (source.BitDepth)
                {
                    case BitDepth.Bpp8:
                        if (source.IsSigned)
                        {
                            // Both sides are cast to the same type, so Target.Data must use the
                            // same storage as the source, for example short for signed 8-bit.
                            gpu.CopyFromDevice((short[,,])source.Data, (short[,,])target.Data);
                            return;
                        }
                        gpu.CopyFromDevice((byte[,,])source.Data, (byte[,,])target.Data);
                        return;
                    case BitDepth.Bpp16:
                        if (source.IsSigned)
                        {
                            gpu.CopyFromDevice((int[,,])source.Data, (int[,,])target.Data);
                            return;
                        }
                        gpu.CopyFromDevice((ushort[,,])source.Data, (ushort[,,])target.Data);
                        return;
                    case BitDepth.Bpp32:
                        gpu.CopyFromDevice((float[,,])source.Data, (float[,,])target.Data);
                        return;
                    case BitDepth.Bpp64:
                        gpu.CopyFromDevice((double[,,])source.Data, (double[,,])target.Data);
                        return;
                }
            }
        }

        /// <summary>
        /// Copies a host array (Source.Data) into an existing device array (Target.Data), which is
        /// the reverse direction of DeviceDownload with the same type selection.
        /// </summary>
        private sealed class DeviceUpload
        {
            public CopyContext Pictures;
            public GpuProcessingInfo GpuInfo;

            public void Run()
            {
                GPGPU gpu = GpuInfo.Device.Gpu;
                PictureData source = Pictures.Source;
                PictureData target = Pictures.Target;
                switch (source.BitDepth)
                {
                    case BitDepth.Bpp8:
                        if (source.IsSigned)
                        {
                            // The device target must already be allocated with matching type and
                            // shape; this overload writes into it and allocates nothing.
                            gpu.CopyToDevice((short[,,])source.Data, (short[,,])target.Data);
                            return;
                        }
                        gpu.CopyToDevice((byte[,,])source.Data, (byte[,,])target.Data);
                        return;
                    case BitDepth.Bpp16:
                        if (source.IsSigned)
                        {
                            gpu.CopyToDevice((int[,,])source.Data, (int[,,])target.Data);
                            return;
                        }
                        gpu.CopyToDevice((ushort[,,])source.Data, (ushort[,,])target.Data);
                        return;
                    case BitDepth.Bpp32:
                        gpu.CopyToDevice((float[,,])source.Data, (float[,,])target.Data);
                        return;
                    case BitDepth.Bpp64:
                        gpu.CopyToDevice((double[,,])source.Data, (double[,,])target.Data);
                        return;
                }
            }
        }

        /// <summary>
        /// Copies the same rectangle, from SourceOrigin to TargetOrigin with extent Size, out of
        /// every plane of Source into the same-numbered plane of Target.
        /// </summary>
        private sealed class PlaneCopier
        {
            public PictureData Source;
            public PictureData Target;
            public IntegerPoint SourceOrigin;
            public IntegerPoint TargetOrigin;
            public IntegerSize Size;
            public ProcessingOptions Options;

            public void CopyPlanes()
            {
                // The options are derived once through WithoutLock and that one value is passed to
                // every per-plane copy.
                ProcessingOptions options = Options.WithoutLock();
                // The loop runs to Source.ActualPlanes and uses the same index on both sides, so
                // Target needs at least that many planes.
                for (int plane = 0; plane < Source.ActualPlanes; plane++)
                {
                    Source.CopyTo(Target, plane, plane, SourceOrigin, TargetOrigin, Size, options);
                }
            }
        }

        /// <summary>
        /// Bundles the source and target pictures with their bounds, start offsets, size and
        /// options, so CopyJob receives them as one object through its Arguments field.
        /// </summary>
        private sealed class CopyParameters
        {
            public IntegerBounds SourceBounds;
            public IntegerBounds TargetBounds;
            public PictureData Source;
            public PictureData Target;
            public int SourceOffset;
            public int TargetOffset;
            public IntegerSize Size;
            public ProcessingOptions Options;
        }

        private sealed partial class CopyJob
        {
            /// <summary>
            /// The argument bundle for this job, paired with the GPU information used when the copy
            /// runs on the device.
            /// </summary>
            public CopyParameters Arguments;
            public GpuProcessingInfo GpuInfo;
        }

        #endregion
    }
}
