/*
 * Small job classes whose fields a caller fills in before calling Execute, each wrapping one step
 * on spatial pictures: per-channel colour writers, division, downsampling, shifting, row sums,
 * transposition and masking. Most GPU jobs follow the same path. They derive options with
 * WithoutLock. They use the source directly when GpuInfo.GpuInput is true, or otherwise relocate a
 * new copy of it to the GPU. They launch the kernel that matches the bit depth, then dispose only
 * the temporary GPU copy. Results come back through the job's own fields (Result, Output, Source,
 * RowSums) or through a Target the caller supplied, so callers read them after Execute returns.
 * For 64-bit pictures the GPU paths only run the double-precision check and launch no kernel.
 */
using System;
using System.Collections.Concurrent;
using MathNet.Numerics.LinearAlgebra.Double;
using CalneDor.Base.ColorManagement;
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;

namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Represents a picture positioned or defined in Euclidean space.
    /// </summary>
    public partial class SpatialPicture : Picture, ICacheablePicture
    {
        #region "Color Access"

        /// <summary>
        /// Writes only the first channel of a Color64 into plane 0 of the buffer for the chosen bit
        /// depth. Buffers are indexed [channel, x, y]. Only the buffer for the depth being written
        /// needs to be set. The matching Store method must be used, because the other buffer fields
        /// are not touched and may stay null.
        /// </summary>
        private sealed class ColorChannelWriter
        {
            public ChannelLayout Layout;
            public byte[,,] Buffer8;
            public ushort[,,] Buffer16;
            public float[,,] Buffer32;
            public double[,,] BufferDouble;

            public ColorChannelWriter()
            {
            }

            public void Store8(CalneDor.Base.ColorManagement.Color64 color, int x, int y)
            {
                // StoreDouble stores Channel1 unchanged as a double, so the narrower stores go
                // through Color.GetValue8, GetValue16 and GetValue32 to convert that double into
                // the buffer's element type.
                Buffer8[0, x, y] = CalneDor.Base.ColorManagement.Color.GetValue8(color.Channel1);
            }

            public void Store16(CalneDor.Base.ColorManagement.Color64 color, int x, int y)
            {
                Buffer16[0, x, y] = CalneDor.Base.ColorManagement.Color.GetValue16(color.Channel1);
            }

            public void Store32(CalneDor.Base.ColorManagement.Color64 color, int x, int y)
            {
                Buffer32[0, x, y] = CalneDor.Base.ColorManagement.Color.GetValue32(color.Channel1);
            }

            public void StoreDouble(CalneDor.Base.ColorManagement.Color64 color, int x, int y)
            {
                this.BufferDouble[0, x, y] = color.Channel1;
            }
        }

        /// <summary>
        /// Same pattern as ColorChannelWriter, but it writes Channel1, Channel2 and Channel3 into
        /// planes 0, 1 and 2. The selected buffer must therefore have at least three planes in its
        /// first dimension, or the indexing throws IndexOutOfRangeException.
        /// </summary>
        private sealed class RgbChannelWriter
        {
            public ChannelLayout Layout;
            public byte[,,] Buffer8;
            public ushort[,,] Buffer16;
            public float[,,] Buffer32;
            public double[,,] BufferDouble;

            public RgbChannelWriter()
            {
            }

            public void Store8(CalneDor.Base.ColorManagement.Color64 color, int x, int y)
            {
                Buffer8[0, x, y] = CalneDor.Base.ColorManagement.Color.GetValue8(color.Channel1);
                Buffer8[1, x, y] = CalneDor.Base.ColorManagement.Color.GetValue8(color.Channel2);
                Buffer8[2, x, y] = CalneDor.Base.ColorManagement.Color.GetValue8(color.Channel3);
            }

            public void Store16(CalneDor.Base.ColorManagement.Color64 color, int x, int y)
            {
                Buffer16[0, x, y] = CalneDor.Base.ColorManagement.Color.GetValue16(color.Channel1);
                Buffer16[1, x, y] = CalneDor.Base.ColorManagement.Color.GetValue16(color.Channel2);
                Buffer16[2, x, y] = CalneDor.Base.ColorManagement.Color.GetValue16(color.Channel3);
            }

            public void Store32(CalneDor.Base.ColorManagement.Color64 color, int x, int y)
            {
                Buffer32[0, x, y] = CalneDor.Base.ColorManagement.Color.GetValue32(color.Channel1);
                Buffer32[1, x, y] = CalneDor.Base.ColorManagement.Color.GetValue32(color.Channel2);
                Buffer32[2, x, y] = CalneDor.Base.ColorManagement.Color.GetValue32(color.Channel3);
            }

            public void StoreDouble(CalneDor.Base.ColorManagement.Color64 color, int x, int y)
            {
                this.BufferDouble[0, x, y] = color.Channel1;
                this.BufferDouble[1, x, y] = color.Channel2;
                this.BufferDouble[2, x, y] = color.Channel3;
            }
        }

        #endregion

        #region "GPU Pictures Division"

        /// <summary>
        /// Parameter holder read by DivideGpuRunner. The runner also writes back into it: Source is
        /// overwritten with the output picture, except on the in-memory in-place path, where the
        /// result is copied into Divisor instead. InPlace selects whether the output reuses
        /// Divisor.
        /// </summary>
        private sealed class DivideJob
        {
            public CalneDor.Base.Pictures.SpatialPicture Source;
            public CalneDor.Core.Gpu.GpuProcessingInfo GpuInfo;
            public CalneDor.Base.Pictures.SpatialPicture Divisor;
            public CalneDor.Base.Pictures.SpatialPicture Result;
            public bool InPlace;
            public CalneDor.Core.Jobs.ProcessingOptions Options;

            public DivideJob()
            {
            }
        }

        /// <summary>
        /// Runs one DivideJob on the GPU. Device and Launch must be set by the caller; the grid
        /// size comes from Launch and is not computed here.
        /// </summary>
        private sealed class DivideGpuRunner
        {
            public DivideJob Job;
            public CalneDor.Core.Gpu.GpuDevice Device;
            public CalneDor.Core.Gpu.GpuLaunchInfo Launch;

            public DivideGpuRunner()
            {
            }

            public void Execute()
            {
                // All nested constructions, relocations, copies and disposals in this method use
                // this derived options value rather than Job.Options itself.
                CalneDor.Core.Jobs.ProcessingOptions options = Job.Options.WithoutLock();

                SpatialPicture input;
                SpatialPicture output;

                // When the divisor already lives on the GPU, it is read directly. The output is
                // the divisor itself when InPlace is set, otherwise a new picture built from it.
                // In the other branch, a temporary GPU copy serves as both input and output, so
                // the kernel writes over that copy.
                if (Job.GpuInfo.GpuInput)
                {
                    input = Job.Divisor;
                    output = Job.InPlace ? Job.Divisor : new SpatialPicture(Job.Divisor, options);
                }
                else
                {
                    input = Job.Divisor.RelocateNew(PictureLocation.Gpu, options);
                    output = input;
                }

                // The kernel is chosen by the divisor's bit depth. Each picture's Data is cast to
                // the matching array type (byte, ushort or float), so a Data array of another
                // element type throws InvalidCastException before the launch.
                switch (Job.Divisor.BitDepth)
                {
                    case CalneDor.Base.ColorManagement.BitDepth.Bpp8:
                        this.Device.Gpu.Launch(this.Launch.BlocksPerGrid, this.Launch.ThreadsPerBlock, CalneDor.Base.Pictures.SpatialPicture.KernelSpatialPictureDivide8,
                            (byte[,,])input.Data,
                            (byte[,,])output.Data,
                            (byte[,,])Job.Result.Data
                        );
                        break;
                    case CalneDor.Base.ColorManagement.BitDepth.Bpp16:
                        this.Device.Gpu.Launch(this.Launch.BlocksPerGrid, this.Launch.ThreadsPerBlock, CalneDor.Base.Pictures.SpatialPicture.KernelSpatialPictureDivide16,
                            (ushort[,,])input.Data,
                            (ushort[,,])output.Data,
                            (ushort[,,])Job.Result.Data
                        );
                        break;
                    case CalneDor.Base.ColorManagement.BitDepth.Bpp32:
                        this.Device.Gpu.Launch(this.Launch.BlocksPerGrid, this.Launch.ThreadsPerBlock, CalneDor.Base.Pictures.SpatialPicture.KernelSpatialPictureDivide32,
                            (float[,,])input.Data,
                            (float[,,])output.Data,
                            (float[,,])Job.Result.Data
                        );
                        break;
                    case CalneDor.Base.ColorManagement.BitDepth.Bpp64:
                        // A 64-bit divisor only runs the double-precision check; no kernel is
                        // launched, so the output keeps the divisor's values.
                        CalneDor.Core.Checks.CheckGpuDoublePrecision();
                        break;
                }

                // On GPU input the output stays on the GPU and is returned through Job.Source.
                // Nothing is disposed, because input is the caller's own Divisor.
                if (Job.GpuInfo.GpuInput)
                {
                    Job.Source = output;
                    return;
                }

                // For memory input, the GPU result is brought back either by copying it over the
                // original Divisor (in place) or by relocating a new memory picture into
                // Job.Source.
                if (Job.InPlace)
                {
                    output.CopyTo(Job.Divisor, options);
                }
                else
                {
                    Job.Source = output.RelocateNew(PictureLocation.Memory, options);
                }

                // In this branch input and output are the same temporary GPU picture. It is
                // disposed only after its data has been copied or relocated; disposing it earlier
                // would lose the result.
                input.Dispose(options);
            }
        }

        #endregion

        #region "Downsampling"

        /// <summary>
        /// CPU downsampling. Execute always creates a fresh Output from Properties3 and then has
        /// Input downsample into it by FactorX and FactorY. Properties3 therefore has to describe
        /// the picture that Downsample expects as its target.
        /// </summary>
        private sealed class DownsampleCpuJob
        {
            public CalneDor.Base.Pictures.SpatialPicture Output;
            public CalneDor.Base.Pictures.SpatialPictureProperties Properties3;
            public CalneDor.Base.Pictures.SpatialPicture Input;
            public int FactorX;
            public int FactorY;
            public CalneDor.Core.Jobs.ProcessingOptions Options;

            public DownsampleCpuJob()
            {
            }

            public void Execute()
            {
                CalneDor.Core.Jobs.ProcessingOptions options = this.Options.WithoutLock();
                this.Output = new CalneDor.Base.Pictures.SpatialPicture(this.Properties3, options);
                // Output is assigned before Downsample runs, so it refers to the new picture even
                // if the downsample call throws.
                this.Input.Downsample(this.FactorX, this.FactorY, Output, options);
            }
        }

        /// <summary>
        /// GPU downsampling with no relocation: the Data arrays of Input and Output go straight to
        /// the kernel, so both must already be GPU pictures. The launch grid is sized from Width
        /// and Height, while the kernel receives TargetWidth and TargetHeight separately.
        /// </summary>
        private sealed class DownsampleGpuRunner
        {
            public int Width;
            public int Height;
            public CalneDor.Core.Gpu.GpuProcessingInfo GpuInfo;
            public CalneDor.Base.Pictures.SpatialPicture Input;
            public int TargetWidth;
            public int TargetHeight;
            public CalneDor.Base.Pictures.SpatialPicture Output;

            public DownsampleGpuRunner()
            {
            }

            public void Execute()
            {
                Cudafy.Host.GPGPU gpu = this.GpuInfo.Device.Gpu;
                CalneDor.Core.Gpu.GpuLaunchInfo launch = this.GpuInfo.GetLaunchInfo(this.Width, this.Height);

                // The target size travels to the kernel as a two-element device array,
                // [TargetWidth, TargetHeight]. The kernel reads it by position, so the order
                // matters.
                int[] targetSize = gpu.CopyToDevice<int>(new int[] { this.TargetWidth, this.TargetHeight });

                switch (this.Input.BitDepth)
                {
                    case CalneDor.Base.ColorManagement.BitDepth.Bpp8:
                        gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, CalneDor.Base.Pictures.SpatialPicture.KernelSpatialPictureDownsample8, (byte[,,])this.Input.Data, (byte[,,])this.Output.Data, targetSize);
                        break;
                    case CalneDor.Base.ColorManagement.BitDepth.Bpp16:
                        gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, CalneDor.Base.Pictures.SpatialPicture.KernelSpatialPictureDownsample16, (ushort[,,])this.Input.Data, (ushort[,,])this.Output.Data, targetSize);
                        break;
                    case CalneDor.Base.ColorManagement.BitDepth.Bpp32:
                        gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, CalneDor.Base.Pictures.SpatialPicture.KernelSpatialPictureDownsample32, (float[,,])this.Input.Data, (float[,,])this.Output.Data, targetSize);
                        break;
                    case CalneDor.Base.ColorManagement.BitDepth.Bpp64:
                        CalneDor.Core.Checks.CheckGpuDoublePrecision();
                        break;
                }

                // The size buffer is freed after the switch, so it is released for every bit
                // depth, including 64-bit, where no kernel ran.
                gpu.Free(targetSize);
            }
        }

        #endregion

        #region "Picture Shift"

        /// <summary>
        /// Shifts Source by OffsetX and OffsetY into a newly created picture and stores that
        /// picture in Result. Result stays on the GPU when the input was already there, and is
        /// otherwise relocated to memory.
        /// </summary>
        private sealed class CompositeJob
        {
            public CalneDor.Core.Gpu.GpuProcessingInfo GpuInfo;
            public CalneDor.Base.Pictures.SpatialPicture Result;
            public CalneDor.Base.Pictures.SpatialPicture Source;
            public int OffsetX;
            public int OffsetY;
            public CalneDor.Core.Jobs.ProcessingOptions Options;

            public CompositeJob()
            {
            }

            public void Execute()
            {
                CalneDor.Core.Jobs.ProcessingOptions options = this.Options.WithoutLock();

                SpatialPicture input = GpuInfo.GpuInput ? this.Source : this.Source.RelocateNew(PictureLocation.Gpu, options);

                // The output is constructed from input, the GPU-side picture, rather than from
                // Source, so that ShiftOnGpu can write into it.
                SpatialPicture output = new SpatialPicture(input, this.Options.WithoutLock());
                // ShiftOnGpu is called on Source, but it reads from input, which is either Source
                // itself or its temporary GPU copy.
                this.Source.ShiftOnGpu(input, output, this.OffsetX, this.OffsetY, GpuInfo);

                if (GpuInfo.GpuInput)
                {
                    this.Result = output;
                    return;
                }

                // Result is relocated to memory before either temporary is disposed. Disposing
                // output first would leave nothing to relocate.
                this.Result = output.RelocateNew(PictureLocation.Memory, options);
                input.Dispose(options);
                output.Dispose(options);
            }
        }

        /// <summary>
        /// Like CompositeJob, but it shifts into a Target the caller supplies and has no result
        /// field. Target is passed unchanged to ShiftOnGpu and is never relocated or disposed here,
        /// so it must already be usable there.
        /// </summary>
        private sealed class ProcessJob
        {
            public CalneDor.Core.Gpu.GpuProcessingInfo GpuInfo;
            public CalneDor.Base.Pictures.SpatialPicture Source;
            public CalneDor.Base.Pictures.SpatialPicture Target;
            public int OffsetX;
            public int OffsetY;
            public CalneDor.Core.Jobs.ProcessingOptions Options;

            public ProcessJob()
            {
            }

            public void Execute()
            {
                CalneDor.Core.Jobs.ProcessingOptions options = this.Options.WithoutLock();
                SpatialPicture input = GpuInfo.GpuInput ? this.Source : this.Source.RelocateNew(PictureLocation.Gpu, options);
                this.Source.ShiftOnGpu(input, this.Target, this.OffsetX, this.OffsetY, GpuInfo);

                // Only the temporary GPU copy is disposed. On GPU input, input is the caller's
                // Source and is left alone.
                if (!GpuInfo.GpuInput)
                {
                    input.Dispose(options);
                }
            }
        }

        #endregion

        #region "Position Sum"

        /// <summary>
        /// Computes one sum per row. The kernel fills a Rows×Columns grid of partial sums on the
        /// device, the grid is copied back, and the host adds each row's partials into RowSums.
        /// RowSums must be preallocated with at least Rows entries. The launch is one-dimensional
        /// and sized from Columns only.
        /// </summary>
        private sealed class RowSumJob
        {
            public CalneDor.Core.Gpu.GpuProcessingInfo GpuInfo;
            public int Rows;
            public int Columns;
            public double[] RowSums;
            public CalneDor.Base.Pictures.SpatialPicture Source;
            public CalneDor.Core.Jobs.ProcessingOptions Options;

            public RowSumJob()
            {
            }

            public void Execute()
            {
                CalneDor.Core.Jobs.ProcessingOptions options = this.Options.WithoutLock();

                CalneDor.Core.Gpu.GpuLaunchInfo launch = GpuInfo.GetLaunchInfo(this.Columns);

                Cudafy.Host.GPGPU gpu = GpuInfo.Device.Gpu;
                SpatialPicture input = GpuInfo.GpuInput ? this.Source : this.Source.RelocateNew(PictureLocation.Gpu, options);

                switch (this.Source.BitDepth)
                {
                    case CalneDor.Base.ColorManagement.BitDepth.Bpp8:
                        // Allocate creates a device array with the same shape as the host array.
                        // After the launch, the kernel's partials are copied back into that host
                        // array, and the device array is freed before the host loop runs.
                        int[,] partialSums8 = new int[this.Rows, this.Columns];
                        int[,] deviceSums8 = gpu.Allocate(partialSums8);
                        gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, CalneDor.Base.Pictures.SpatialPicture.KernelSpatialPictureSum8, (byte[,,])input.Data, deviceSums8);
                        gpu.CopyFromDevice(deviceSums8, partialSums8);
                        gpu.Free(deviceSums8);

                        // Example: with Rows 2, Columns 3 and partials [[1,2,3],[4,5,6]], RowSums
                        // becomes [6, 15]. The 8- and 16-bit paths add in int and store the total
                        // as a double.
                        for (int row8 = 0; row8 <= this.Rows - 1; row8++)
                        {
                            int total8 = 0;

                            for (int column8 = 0; column8 <= this.Columns - 1; column8++)
                            {
                                total8 += partialSums8[row8, column8];
                            }

                            this.RowSums[row8] = total8;
                        }
                        break;
                    case CalneDor.Base.ColorManagement.BitDepth.Bpp16:
                        int[,] partialSums16 = new int[this.Rows, this.Columns];
                        int[,] deviceSums16 = gpu.Allocate(partialSums16);
                        gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, CalneDor.Base.Pictures.SpatialPicture.KernelSpatialPictureSum16, (ushort[,,])input.Data, deviceSums16);
                        gpu.CopyFromDevice(deviceSums16, partialSums16);
                        gpu.Free(deviceSums16);

                        for (int row16 = 0; row16 <= this.Rows - 1; row16++)
                        {
                            int total16 = 0;

                            for (int column16 = 0; column16 <= this.Columns - 1; column16++)
                            {
                                total16 += partialSums16[row16, column16];
                            }

                            this.RowSums[row16] = total16;
                        }
                        break;
                    case CalneDor.Base.ColorManagement.BitDepth.Bpp32:
                        // The 32-bit path keeps partials and row totals in float, so each RowSums
                        // entry holds a float total widened to double.
                        float[,] partialSums32 = new float[this.Rows, this.Columns];
                        float[,] deviceSums32 = gpu.Allocate(partialSums32);
                        gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, CalneDor.Base.Pictures.SpatialPicture.KernelSpatialPictureSum32, (float[,,])input.Data, deviceSums32);
                        gpu.CopyFromDevice(deviceSums32, partialSums32);
                        gpu.Free(deviceSums32);

                        for (int row32 = 0; row32 <= this.Rows - 1; row32++)
                        {
                            float total32 = 0f;

                            for (int column32 = 0; column32 <= this.Columns - 1; column32++)
                            {
                                total32 += partialSums32[row32, column32];
                            }

                            this.RowSums[row32] = total32;
                        }
                        break;
                    case CalneDor.Base.ColorManagement.BitDepth.Bpp64:
                        // At 64 bits, only the check runs; RowSums is not written, and the
                        // temporary GPU copy is still disposed below.
                        CalneDor.Core.Checks.CheckGpuDoublePrecision();
                        break;
                }

                if (!GpuInfo.GpuInput)
                {
                    input.Dispose(options);
                }
            }
        }

        #endregion

        #region "Picture Transformation"

        /// <summary>
        /// Transposes Source on the GPU into a new Result built from Properties4 with the derived
        /// options. Properties4 has to describe the picture that TransposeOnGpu writes into. Result
        /// is kept, and only a temporary GPU copy of the source is disposed.
        /// </summary>
        private sealed class TransformJob
        {
            public CalneDor.Core.Gpu.GpuProcessingInfo GpuInfo;
            public CalneDor.Base.Pictures.SpatialPicture Result;
            public CalneDor.Base.Pictures.SpatialPictureProperties Properties4;
            public CalneDor.Base.Pictures.SpatialPicture Source;
            public CalneDor.Core.Jobs.ProcessingOptions Options;

            public TransformJob()
            {
            }

            public void Execute()
            {
                CalneDor.Core.Jobs.ProcessingOptions options = this.Options.WithoutLock();
                SpatialPicture input = GpuInfo.GpuInput ? this.Source : this.Source.RelocateNew(PictureLocation.Gpu, options);
                this.Result = new SpatialPicture(this.Properties4, options);
                this.Source.TransposeOnGpu(input, this.Result, GpuInfo);

                if (!GpuInfo.GpuInput)
                {
                    input.Dispose(options);
                }
            }
        }

        /// <summary>
        /// Same transposition as TransformJob, but written into the caller's existing Target
        /// instead of a new picture. Target is not created, relocated or disposed here.
        /// </summary>
        private sealed class CopyJob
        {
            public CalneDor.Core.Gpu.GpuProcessingInfo GpuInfo;
            public CalneDor.Base.Pictures.SpatialPicture Source;
            public CalneDor.Base.Pictures.SpatialPicture Target;
            public CalneDor.Core.Jobs.ProcessingOptions Options;

            public CopyJob()
            {
            }

            public void Execute()
            {
                CalneDor.Core.Jobs.ProcessingOptions options = this.Options.WithoutLock();
                SpatialPicture input = GpuInfo.GpuInput ? this.Source : this.Source.RelocateNew(PictureLocation.Gpu, options);
                this.Source.TransposeOnGpu(input, this.Target, GpuInfo);

                if (!GpuInfo.GpuInput)
                {
                    input.Dispose(options);
                }
            }
        }

        /// <summary>
        /// When GpuInfo.GpuInput is false, this job relocates a new GPU copy of Picture and
        /// disposes that copy straight away. When it is true, it does nothing. Picture itself is
        /// never disposed by this job.
        /// </summary>
        private sealed class ReleaseJob
        {
            public CalneDor.Core.Gpu.GpuProcessingInfo GpuInfo;
            public CalneDor.Base.Pictures.SpatialPicture Picture;
            public CalneDor.Core.Jobs.ProcessingOptions Options;

            public ReleaseJob()
            {
            }

            public void Execute()
            {
                CalneDor.Core.Jobs.ProcessingOptions options = this.Options.WithoutLock();
                SpatialPicture input = GpuInfo.GpuInput ? this.Picture : this.Picture.RelocateNew(PictureLocation.Gpu, options);

                if (!GpuInfo.GpuInput)
                {
                    input.Dispose(options);
                }
            }
        }

        #endregion

        #region "Masking"

        /// <summary>
        /// Masks Source with Mask2 into Destination on the GPU. It has no Options and does no
        /// relocation, so all three pictures must already hold GPU data. The outer switch picks the
        /// destination depth and the inner switch the source depth. Mask2 is cast to the source's
        /// element type, so it must share the source's depth.
        /// </summary>
        private sealed class MaskJob
        {
            public CalneDor.Base.Pictures.SpatialPicture Mask2;
            public IntegerPoint Origin;
            public CalneDor.Core.Gpu.GpuProcessingInfo GpuInfo;
            public CalneDor.Base.Pictures.SpatialPicture Source;
            public CalneDor.Base.Pictures.SpatialPicture Destination;
            public double FillValue;
            public IntegerBounds Bounds;
            public MaskingMode Mode;

            public MaskJob()
            {
            }

            /// <summary>
            /// The grid covers the crop rectangle in Clip mode and the whole source otherwise. The
            /// kernels therefore get one thread per output pixel, with the bounds and origin passed
            /// in maskInfo.
            /// </summary>
            public void Execute()
            {
                // Example: in Clip mode, with Bounds 100×50 on a 1920×1080 source, the grid is
                // 100×50. In any other mode it is 1920×1080.
                IntegerSize size = this.Mode == MaskingMode.Clip ? this.Bounds.Size : this.Source.Size;

                CalneDor.Core.Gpu.GpuLaunchInfo launch = this.GpuInfo.GetLaunchInfo(size.Width, size.Height);
                Cudafy.Host.GPGPU gpu = this.GpuInfo.Device.Gpu;

                // The kernels read maskInfo by position: [Left, Top, Right, Bottom, Origin.X,
                // Origin.Y]. Reordering these entries would change what the kernels see. The
                // buffer is freed only after the outer switch, once any launch has been issued.
                int[] maskInfo = gpu.CopyToDevice<int>(new int[]
                {
                    this.Bounds.Left,
                    this.Bounds.Top,
                    this.Bounds.Right,
                    this.Bounds.Bottom,
                    this.Origin.X,
                    this.Origin.Y
                });

                switch (this.Destination.BitDepth)
                {
                    case CalneDor.Base.ColorManagement.BitDepth.Bpp8:
                        // FillValue is converted to the destination's element type and sent as a
                        // one-element device array. That array is freed right after the inner
                        // switch, before the case ends.
                        byte[] fill8 = gpu.CopyToDevice<byte>(new byte[] { CalneDor.Base.ColorManagement.Color.GetValue8(this.FillValue) });

                        switch (this.Source.BitDepth)
                        {
                            case CalneDor.Base.ColorManagement.BitDepth.Bpp8:
                                gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, CalneDor.Base.Pictures.SpatialPicture.KernelSpatialPictureMask8_8, (byte[,,])this.Source.Data, (byte[,,])this.Mask2.Data, (byte[,,])this.Destination.Data, fill8, maskInfo);
                                break;
                            case CalneDor.Base.ColorManagement.BitDepth.Bpp16:
                                gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, CalneDor.Base.Pictures.SpatialPicture.KernelSpatialPictureMask16_8, (ushort[,,])this.Source.Data, (ushort[,,])this.Mask2.Data, (byte[,,])this.Destination.Data, fill8, maskInfo);
                                break;
                            case CalneDor.Base.ColorManagement.BitDepth.Bpp32:
                                gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, CalneDor.Base.Pictures.SpatialPicture.KernelSpatialPictureMask32_8, (float[,,])this.Source.Data, (float[,,])this.Mask2.Data, (byte[,,])this.Destination.Data, fill8, maskInfo);
                                break;
                            // A 64-bit source combined with an 8-, 16- or 32-bit destination only
                            // runs the check. The fill buffer is still allocated and then freed.
                            case CalneDor.Base.ColorManagement.BitDepth.Bpp64:
                                CalneDor.Core.Checks.CheckGpuDoublePrecision();
                                break;
                        }

                        gpu.Free(fill8);
                        break;
                    case CalneDor.Base.ColorManagement.BitDepth.Bpp16:
                        ushort[] fill16 = gpu.CopyToDevice<ushort>(new ushort[] { CalneDor.Base.ColorManagement.Color.GetValue16(this.FillValue) });

                        switch (this.Source.BitDepth)
                        {
                            case CalneDor.Base.ColorManagement.BitDepth.Bpp8:
                                gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, CalneDor.Base.Pictures.SpatialPicture.KernelSpatialPictureMask8_16, (byte[,,])this.Source.Data, (byte[,,])this.Mask2.Data, (ushort[,,])this.Destination.Data, fill16, maskInfo);
                                break;
                            case CalneDor.Base.ColorManagement.BitDepth.Bpp16:
                                gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, CalneDor.Base.Pictures.SpatialPicture.KernelSpatialPictureMask16_16, (ushort[,,])this.Source.Data, (ushort[,,])this.Mask2.Data, (ushort[,,])this.Destination.Data, fill16, maskInfo);
                                break;
                            case CalneDor.Base.ColorManagement.BitDepth.Bpp32:
                                gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, CalneDor.Base.Pictures.SpatialPicture.KernelSpatialPictureMask32_16, (float[,,])this.Source.Data, (float[,,])this.Mask2.Data, (ushort[,,])this.Destination.Data, fill16, maskInfo);
                                break;
                            case CalneDor.Base.ColorManagement.BitDepth.Bpp64:
                                CalneDor.Core.Checks.CheckGpuDoublePrecision();
                                break;
                        }

                        gpu.Free(fill16);
                        break;
                    case CalneDor.Base.ColorManagement.BitDepth.Bpp32:
                        float[] fill32 = gpu.CopyToDevice<float>(new float[] { CalneDor.Base.ColorManagement.Color.GetValue32(this.FillValue) });

                        switch (this.Source.BitDepth)
                        {
                            case CalneDor.Base.ColorManagement.BitDepth.Bpp8:
                                gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, CalneDor.Base.Pictures.SpatialPicture.KernelSpatialPictureMask8_32, (byte[,,])this.Source.Data, (byte[,,])this.Mask2.Data, (float[,,])this.Destination.Data, fill32, maskInfo);
                                break;
                            case CalneDor.Base.ColorManagement.BitDepth.Bpp16:
                                gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, CalneDor.Base.Pictures.SpatialPicture.KernelSpatialPictureMask16_32, (ushort[,,])this.Source.Data, (ushort[,,])this.Mask2.Data, (float[,,])this.Destination.Data, fill32, maskInfo);
                                break;
                            case CalneDor.Base.ColorManagement.BitDepth.Bpp32:
                                gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, CalneDor.Base.Pictures.SpatialPicture.KernelSpatialPictureMask32_32, (float[,,])this.Source.Data, (float[,,])this.Mask2.Data, (float[,,])this.Destination.Data, fill32, maskInfo);
                                break;
                            case CalneDor.Base.ColorManagement.BitDepth.Bpp64:
                                CalneDor.Core.Checks.CheckGpuDoublePrecision();
                                break;
                        }

                        gpu.Free(fill32);
                        break;
                    case CalneDor.Base.ColorManagement.BitDepth.Bpp64:
                        // With a 64-bit destination, no fill buffer is created and only maskInfo
                        // is freed afterwards.
                        CalneDor.Core.Checks.CheckGpuDoublePrecision();
                        break;
                }

                gpu.Free(maskInfo);
            }
        }

        #endregion
    }
}
