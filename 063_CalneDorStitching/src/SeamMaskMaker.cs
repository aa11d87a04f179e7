/*
 * Builds a blend mask for one overlap between an image and a canvas by cutting the overlap along a
 * seam of low colour difference. UpdateBlendMask marks label pixels equal to OverlapLabel,
 * optionally smooths both pictures there, and turns their squared colour difference into an energy
 * map. A dynamic-programming pass accumulates that energy row by row for a vertical seam, or
 * column by column for a horizontal one. A backtrack from the far edge then picks one seam
 * position per row or column, and the blend mask gets 0 on one side and the full value on the
 * other. Each stage has a CPU loop and a Cudafy kernel, chosen by processingInfo.UseGpu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Imaging.Jobs;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Debug;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using Cudafy;
using Cudafy.Host;
using MathNet.Numerics;


namespace CalneDor.Stitching
{
    /// <summary>
    /// Mask maker whose only override shown here, UpdateBlendMask, writes seam-based values into
    /// the part of the blend mask covered by overlapBounds. The static Cudafy kernels below are GPU
    /// counterparts of its CPU loops and must produce the same values so that both modes give the
    /// same mask.
    /// </summary>
    public sealed class SeamMaskMaker: MaskMaker
    {
        /// <summary>
        /// Values compared against the 16-bit label mask. Pixels equal to OverlapLabel form the
        /// area the seam is searched in. SideBLabel1 and ushort.MaxValue pixels receive the full
        /// blend value. SideALabel1 and SideALabel2 pixels count positively in the area sum and
        /// receive the minimum. Any other label value also receives the minimum.
        /// </summary>
        private const ushort SideALabel1 = 13107;
        private const ushort SideALabel2 = 26214;
        private const ushort OverlapLabel = 39321;
        private const ushort SideBLabel1 = 52428;

        /// <override />
        protected override ProcessingModes AllowedProcessingModes
        {
            // All three modes are allowed, and every stage below has both a CPU path and a GPU
            // path to match.
            get { return ProcessingModes.CpuSingleThreaded | ProcessingModes.CpuMultiThreaded | ProcessingModes.Gpu; }
        }
        #region Implementation

        /// <override />
        protected override void UpdateBlendMask(object data, int nodeIndex, int componentIndex, SpatialPicture pictureImage, SpatialPicture pictureCanvas, SpatialPicture pictureLabelMask, SpatialPicture pictureBlendMask, IntegerBounds overlapBounds, ProcessingOptions processingOptions, GpuProcessingInfo processingInfo)
        {
            // The cast on the next line depends on this check, so data must be a
            // SeamMaskMakerData.
            CalneDor.Core.Checks.CheckType(data, typeof(SeamMaskMakerData));

            var dataT = (SeamMaskMakerData)data;

            // Planes and bit depth are read from the image. The canvas is indexed with the same
            // plane count and element type, so it is expected to match the image.
            var planes = pictureImage.Planes;
            var bitDepth = pictureImage.BitDepth;

            // A vertical seam stores one column index per row (seam length maskHeight). A
            // horizontal seam stores one row index per column (seam length maskWidth). This flag
            // picks the accumulation direction, the search edge and the blend comparison in every
            // later stage.
            var vertical = dataT.SeamOrientation == SeamOrientation.Vertical;

            // Rejects plane counts and bit depths other than those passed here. The bit-depth
            // switches below only handle Bpp8, Bpp16 and Bpp32, so this check keeps them
            // exhaustive.
            CalneDor.Base.Checks.CheckPlanes(planes, 1, 3);
            CalneDor.Base.Checks.CheckBitDepth(bitDepth, BitDepth.Bpp8, BitDepth.Bpp16, BitDepth.Bpp32);


            var device = processingInfo.Device;
            // maskProcessingOptions is used for pictures created, copied or disposed inside
            // GpuProvider.Launch callbacks, and for the GPU-side disposals.
            var maskProcessingOptions = ProcessingOptions.WithoutLock();
            // The mask, energy and seam work all use overlap-local coordinates from (0,0) to
            // (maskWidth-1, maskHeight-1). The label mask and blend mask are indexed in
            // full-picture coordinates, shifted by overlapBounds.Left and overlapBounds.Top.
            var maskWidth = overlapBounds.Width;
            var maskHeight = overlapBounds.Height;
            // x and y are shared by all loops in this method. The seam backtrack reads y (or x)
            // after its loop has ended, to know where the search stopped.
            var y = 0;
            var x = 0;

            SpatialPicture pictureImage1 = null;
            SpatialPicture pictureCanvas1 = null;
            SpatialPicture pictureLabelMask1 = null;
            SpatialPicture pictureBlendMask1 = null;
            // When ConvertInput is set, GPU copies of all four pictures are made first. Only those
            // copies are disposed at the end; the caller's pictures are left as they were.
            if (processingInfo.ConvertInput)
            {
                // Relocate pictures to GPU:
                GpuProvider.Launch(ProcessingOptions, processingInfo,
                    () =>
                    {
                        pictureImage1 = pictureImage.RelocateNew(PictureLocation.Gpu, maskProcessingOptions);
                        pictureCanvas1 = pictureCanvas.RelocateNew(PictureLocation.Gpu, maskProcessingOptions);
                        pictureLabelMask1 = pictureLabelMask.RelocateNew(PictureLocation.Gpu, maskProcessingOptions);
                        pictureBlendMask1 = pictureBlendMask.RelocateNew(PictureLocation.Gpu, maskProcessingOptions);
                    });
            }
            else
            {
                pictureImage1 = pictureImage;
                pictureCanvas1 = pictureCanvas;
                pictureLabelMask1 = pictureLabelMask;
                pictureBlendMask1 = pictureBlendMask;
            }
            // pictureCanvas1 is later replaced by a masked or cropped copy. This keeps the picture
            // from this block so the final cleanup can dispose the relocated canvas.
            var pictureCanvas2 = pictureCanvas1;


            // Create overlap mask:
            SpatialPicture pictureMask = null;
            // Builds an 8-bit overlap mask the size of overlapBounds: 255 where the label equals
            // OverlapLabel, 0 elsewhere. The energy, accumulation and seam stages all test against
            // byte.MaxValue in this mask.
            if (processingInfo.UseGpu)
            {
                GpuProvider.Launch(ProcessingOptions, processingInfo,
                    () =>
                    {
                        var gpu = device.Gpu;

                        // The kernel receives the overlap origin as a two-element device array
                        // [Left, Top] and adds it to each thread's local x and y to read the label
                        // mask.
                        int[] offset = new[] { overlapBounds.Left, overlapBounds.Top },
                            offset1 = gpu.CopyToDevice(offset);

                        // 2D launch covering maskWidth by maskHeight. The kernel returns early for
                        // threads outside that size, which grid rounding can produce.
                        var launchInfo = processingInfo.GetLaunchInfo(maskWidth, maskHeight);
                        var mask = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp8, maskWidth, maskHeight, device, maskProcessingOptions);
                        gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelSeamMaskMakerCreateMask8,
                            (ushort[,,])pictureLabelMask1.Data, (byte[,,])mask.Data, offset1);
                        // The offset buffer is only needed for this launch and is freed right
                        // after it.
                        gpu.Free(offset1);

                        pictureMask = mask;
                    });
            }
            else
            {
                var mask = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp8, maskWidth, maskHeight);

                var dataLabelMask = (ushort[,,])pictureLabelMask1.Data;
                var dataMask = (byte[,,])mask.Data;

                for (y = 0; y < maskHeight; y++)
                {
                    for (x = 0; x < maskWidth; x++)
                    {
                        // Example: with overlapBounds Left 10 and Top 5, mask pixel (x 0, y 0)
                        // reads label pixel (x 10, y 5) and becomes 255 only if that label equals
                        // OverlapLabel.
                        dataMask[0, y, x] = dataLabelMask[0, overlapBounds.Top + y, overlapBounds.Left + x] == OverlapLabel ? byte.MaxValue : byte.MinValue;
                    }
                }

                // Save output:
                pictureMask = mask;
            }


            // Compute intensities of color channels differences:
            SpatialPicture pictureA;
            // Both branches must leave pictureA and pictureCanvas1 covering exactly the overlap
            // bounds, because the energy stage indexes them with overlap-local coordinates. A zero
            // sigma skips smoothing and only clips them with the label mask.
            if (dataT.PreSmoothingSigma.AlmostEqual(0d))
            {
                pictureA = pictureImage1.Mask(pictureLabelMask1, Color.GetValue64(OverlapLabel), overlapBounds, MaskingMode.Clip, processingOptions);
                // Reassigning pictureCanvas1 here is why pictureCanvas2 was kept: the relocated
                // canvas still needs disposal at the end.
                pictureCanvas1 = pictureCanvas1.Mask(pictureLabelMask1, Color.GetValue64(OverlapLabel), overlapBounds, MaskingMode.Clip, processingOptions);
            }
            else
            {
                // The kernel radius comes from PreSmoothingSigma, and the Gaussian2D kernel is
                // applied with the Spatial1D method. The same job and data are reused for both
                // pictures, so image and canvas are smoothed identically.
                var radius = ConvolutionKernel.GetRadius(dataT.PreSmoothingSigma);
                var convolutionKernel = ConvolutionKernel.Create(ConvolutionKernelType.Gaussian2D, radius);
                var convolutionJobData = new ConvolutionJobData(convolutionKernel, true);
                var convolutionJob = ConvolutionJob.FromConvolutionMethod(ConvolutionMethod.Spatial1D);
                convolutionJob.TrySetProcessingOptions(ProcessingOptions);

                // Cropping to overlapBounds gives overlap-local pictures that the masked
                // convolution then writes in place.
                pictureA = pictureImage1.Crop(overlapBounds, processingOptions);
                pictureCanvas1 = pictureCanvas1.Crop(overlapBounds, processingOptions);

                SpatialPicture pictureMask1 = null;

                // The convolution mask must share the image's element type. For 8-bit input the
                // existing byte mask is reused. Otherwise a second mask is built with
                // ushort.MaxValue or 1f standing for inside the overlap.
                if (bitDepth == BitDepth.Bpp8)
                {
                    pictureMask1 = pictureMask;
                }
                else
                {
                    if (processingInfo.UseGpu)
                    {
                        GpuProvider.Launch(ProcessingOptions, processingInfo,
                            () =>
                            {
                                var gpu = device.Gpu;

                                // This GPU mask is created with the image bit depth, so the switch
                                // below only covers Bpp16 and Bpp32; the 8-bit case was handled
                                // above.
                                var mask = new SpatialPicture(ColorSpace.Gray, bitDepth, maskWidth, maskHeight, device, maskProcessingOptions);

                                int[] offset = new[] { overlapBounds.Left, overlapBounds.Top },
                                    offset1 = gpu.CopyToDevice(offset);

                                var launchInfo = processingInfo.GetLaunchInfo(maskWidth, maskHeight);

                                switch (bitDepth)
                                {
                                    case BitDepth.Bpp16:
                                        gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelSeamMaskMakerCreateMask16,
                                            (ushort[,,])pictureLabelMask1.Data, (ushort[,,])mask.Data, offset1);
                                        break;
                                    case BitDepth.Bpp32:
                                        gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelSeamMaskMakerCreateMask32,
                                            (ushort[,,])pictureLabelMask1.Data, (float[,,])mask.Data, offset1);
                                        break;
                                }
                                gpu.Free(offset1);

                                pictureMask1 = mask;
                            });
                    }
                    else
                    {
                        // The CPU mask is the same label test as the 8-bit mask, only with the
                        // maximum of the wider type.
                        pictureMask1 = new SpatialPicture(ColorSpace.Gray, bitDepth, maskWidth, maskHeight);

                        var dataLabelMask = (ushort[,,])pictureLabelMask1.Data;

                        switch (bitDepth)
                        {
                            case BitDepth.Bpp16:
                                var dataMask = (ushort[,,])pictureMask1.Data;

                                for (y = 0; y < maskHeight; y++)
                                {
                                    for (x = 0; x < maskWidth; x++)
                                    {
                                        dataMask[0, y, x] = dataLabelMask[0, overlapBounds.Top + y, overlapBounds.Left + x] == OverlapLabel ? ushort.MaxValue : ushort.MinValue;
                                    }
                                }
                                break;
                            case BitDepth.Bpp32:
                                var dataMask32 = (float[,,])pictureMask1.Data;

                                for (y = 0; y < maskHeight; y++)
                                {
                                    for (x = 0; x < maskWidth; x++)
                                    {
                                        dataMask32[0, y, x] = dataLabelMask[0, overlapBounds.Top + y, overlapBounds.Left + x] == OverlapLabel ? 1f : 0f;
                                    }
                                }
                                break;
                        }
                    }
                }

                // Input and output are the same picture, so pictureA is smoothed in place. The
                // mask is passed as a second input picture.
                convolutionJob.SetInputPictures(pictureA, pictureMask1);
                convolutionJob.SetOutputPictures(pictureA);
                var result1 = convolutionJob.Start(convolutionJobData);
                // An aborted job marks this maker aborted and returns before the energy stage. Any
                // other status except success is raised as an ApplicationException.
                if (result1.Status == JobStatus.Aborted)
                {
                    UpdateStatus(JobStatus.Aborted);
                    return;
                }
                if (result1.Status != JobStatus.CompletedSuccessfully)
                {
                    throw new ApplicationException(Resources.msgJobHasFailed);
                }

                // The canvas goes through the same job with the same mask and kernel, so both
                // pictures are smoothed the same way before they are compared.
                convolutionJob.SetInputPictures(pictureCanvas1, pictureMask1);
                convolutionJob.SetOutputPictures(pictureCanvas1);
                result1 = convolutionJob.Start(convolutionJobData);
                if (result1.Status == JobStatus.Aborted)
                {
                    UpdateStatus(JobStatus.Aborted);
                    return;
                }
                if (result1.Status != JobStatus.CompletedSuccessfully)
                {
                    throw new ApplicationException(Resources.msgJobHasFailed);
                }

                // Only a mask built above for 16- or 32-bit input is released here. The shared
                // 8-bit pictureMask is still needed by the energy, accumulation and seam stages.
                if (!ReferenceEquals(pictureMask1, pictureMask))
                {
                    pictureMask1.Dispose();
                }

                // Input and output lists are cleared before the job is disposed, so the pictures
                // that stay in use are detached from it first.
                convolutionJob.ClearInputItems();
                convolutionJob.ClearOutputItems();
                convolutionJob.Dispose();
            }

            // Save intermediate result:
            if (DebugUtils.GetLevel(typeof(MaskMaker)) == DebugLevel.PicturesAndInfo)
            {
                // At the PicturesAndInfo debug level, the prepared image, canvas and overlap mask
                // are saved as 8-bit BMP files named with nodeIndex and componentIndex. The
                // representative copies are disposed right after saving.
                var picture1 = pictureA.ToRepresentativePicture(processingOptions);
                var picture2 = pictureCanvas1.ToRepresentativePicture(processingOptions);
                var picture3 = pictureMask.ToRepresentativePicture(processingOptions);
                picture1.SaveFile(string.Format(Resources.filenameImage1, DebugUtils.Path, nodeIndex, componentIndex), Resources.extensionBmp, BitDepth.Bpp8);
                picture2.SaveFile(string.Format(Resources.filenameImage2, DebugUtils.Path, nodeIndex, componentIndex), Resources.extensionBmp, BitDepth.Bpp8);
                picture3.SaveFile(string.Format(Resources.filenameImageMask1, DebugUtils.Path, nodeIndex, componentIndex), Resources.extensionBmp, BitDepth.Bpp8);
                picture1.Dispose();
                picture2.Dispose();
                picture3.Dispose();
            }

            SpatialPicture pictureEnergy = null;
            // onePerMax is the energy given to pixels outside the overlap and the largest value an
            // overlap pixel can get. A path sums at most max(maskWidth, maskHeight) of these
            // values, so cumulative energies stay at or below 1 when channels are in range.
            // Example: a 200x50 overlap gives 0.005.
            var onePerMax = 1f / Math.Max(maskWidth, maskHeight);

            if (processingInfo.UseGpu)
            {
                GpuProvider.Launch(ProcessingOptions, processingInfo,
                    () =>
                    {
                        var gpu = device.Gpu;

                        // The kernel reads onePerMax from a one-element device array.
                        float[] maximumEnergy = new[] { onePerMax },
                            maximumEnergy1 = gpu.CopyToDevice(maximumEnergy);

                        var launchInfo = processingInfo.GetLaunchInfo(maskWidth, maskHeight);
                        var energy = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp32, maskWidth, maskHeight, device, maskProcessingOptions);
                        // One energy kernel per element type. All of them write into a 32-bit
                        // float energy picture and read the byte overlap mask.
                        switch (bitDepth)
                        {
                            case BitDepth.Bpp8:
                                gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelSeamMaskMakerGetEnergy8,
                                    (byte[,,])pictureA.Data, (byte[,,])pictureCanvas1.Data, (byte[,,])pictureMask.Data, (float[,,])energy.Data, maximumEnergy1);
                                break;
                            case BitDepth.Bpp16:
                                gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelSeamMaskMakerGetEnergy16,
                                    (ushort[,,])pictureA.Data, (ushort[,,])pictureCanvas1.Data, (byte[,,])pictureMask.Data, (float[,,])energy.Data, maximumEnergy1);
                                break;
                            case BitDepth.Bpp32:
                                gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelSeamMaskMakerGetEnergy32,
                                    (float[,,])pictureA.Data, (float[,,])pictureCanvas1.Data, (byte[,,])pictureMask.Data, (float[,,])energy.Data, maximumEnergy1);
                                break;
                        }
                        gpu.Free(maximumEnergy1);

                        pictureEnergy = energy;
                    });
            }
            else
            {
                var pictureEnergy1 = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp32, maskWidth, maskHeight);

                var dataMask = (byte[,,])pictureMask.Data;
                var dataEnergy = (float[,,])pictureEnergy1.Data;

                // Compute energies:
                y = 0;
                // Energy is the sum of squared channel differences between image and canvas,
                // scaled so the largest possible difference maps to onePerMax.
                switch (pictureImage1.BitDepth)
                {
                    case BitDepth.Bpp8:
                        {
                            var dataImage = (byte[,,])pictureA.Data;
                            var dataCanvas = (byte[,,])pictureCanvas1.Data;

                            // Example with 3 planes: f = onePerMax / 195075. A difference of (10,
                            // 20, 0) gives e = 500, so the energy is 500 * f. A full 255
                            // difference on every plane gives exactly onePerMax.
                            var f = (onePerMax) / (planes * byte.MaxValue * byte.MaxValue);

                            for (y = 0; y < maskHeight; y++)
                            {
                                for (x = 0; x < maskWidth; x++)
                                {
                                    if (dataMask[0, y, x] == byte.MaxValue)
                                    {
                                        var e = 0f;
                                        for (var plane = 0; plane < planes; plane++)
                                        {
                                            // Byte operands promote to int here, so negative
                                            // differences are kept before squaring.
                                            var v = dataImage[plane, y, x] - dataCanvas[plane, y, x];
                                            e += v * v;
                                        }
                                        dataEnergy[0, y, x] = e * f;
                                    }
                                    else
                                    {
                                        // Pixels outside the overlap get the ceiling value. This
                                        // makes paths through them no cheaper than any overlap
                                        // pixel.
                                        dataEnergy[0, y, x] = onePerMax;
                                    }
                                }
                            }
                        }
                        break;

                    case BitDepth.Bpp16:
                        {
                            var dataImage = (ushort[,,])pictureA.Data;
                            var dataCanvas = (ushort[,,])pictureCanvas1.Data;

                            // The float cast comes before the multiplications because 65535 *
                            // 65535 does not fit in an int.
                            var f = (onePerMax) / (planes * (float)ushort.MaxValue * ushort.MaxValue);

                            for (y = 0; y < maskHeight; y++)
                            {
                                for (x = 0; x < maskWidth; x++)
                                {
                                    if (dataMask[0, y, x] == byte.MaxValue)
                                    {
                                        var e = 0f;
                                        for (var plane = 0; plane < planes; plane++)
                                        {
                                            // The difference is held as a float so that squaring
                                            // values of up to 65535 cannot overflow.
                                            float v = dataImage[plane, y, x] - dataCanvas[plane, y, x];
                                            e += v * v;
                                        }
                                        dataEnergy[0, y, x] = e * f;
                                    }
                                    else
                                    {
                                        dataEnergy[0, y, x] = onePerMax;
                                    }
                                }
                            }
                        }
                        break;

                    case BitDepth.Bpp32:
                        {
                            var dataImage = (float[,,])pictureA.Data;
                            var dataCanvas = (float[,,])pictureCanvas1.Data;

                            // Float channels are not divided by a channel maximum, so the result
                            // stays within onePerMax only when the channels lie between 0 and 1.
                            var f = onePerMax / planes;

                            for (y = 0; y < maskHeight; y++)
                            {
                                for (x = 0; x < maskWidth; x++)
                                {
                                    if (dataMask[0, y, x] == byte.MaxValue)
                                    {
                                        var e = 0f;
                                        for (var plane = 0; plane < planes; plane++)
                                        {
                                            var v = dataImage[plane, y, x] - dataCanvas[plane, y, x];
                                            e += v * v;
                                        }
                                        dataEnergy[0, y, x] = e * f;
                                    }
                                    else
                                    {
                                        dataEnergy[0, y, x] = onePerMax;
                                    }
                                }
                            }
                        }
                        break;
                }

                pictureEnergy = pictureEnergy1;
            }

            // Save intermediate result:
            if (DebugUtils.GetLevel(typeof(MaskMaker)) == DebugLevel.PicturesAndInfo)
            {
                // For the debug image, pixels equal to onePerMax (outside the overlap) are zeroed
                // before normalising. This way the overlap differences use the full output range.
                var picture4 = pictureEnergy.ToRepresentativePicture(null);
                var dataPicture4 = (float[,,])picture4.Data;
                picture4.Process(
                    (plane, row, column) =>
                        !dataPicture4[plane, row, column].AlmostEqual(onePerMax) ? dataPicture4[plane, row, column] : 0f);
                picture4.Normalize(true);
                picture4.SaveFile(string.Format(Resources.filenameImageMask2, DebugUtils.Path, nodeIndex, componentIndex), Resources.extensionBmp, BitDepth.Bpp8);
                picture4.Dispose();
            }

            // Free resources:
            if (processingInfo.UseGpu)
            {
                GpuProvider.Launch(ProcessingOptions, processingInfo,
                    () =>
                    {
                        pictureA.Dispose(maskProcessingOptions);
                        pictureCanvas1.Dispose(maskProcessingOptions);
                    });
            }
            else
            {
                pictureA.Dispose();
                pictureCanvas1.Dispose();
            }

            // Compute cumulative energies:
            if (processingInfo.UseGpu)
            {
                // On the GPU, each row (or column) depends on the finished previous one. The
                // kernel is therefore launched once per row or column, in order, with the index
                // passed through a one-element device buffer.
                GpuProvider.Launch(ProcessingOptions, processingInfo,
                    () =>
                    {
                        var gpu = device.Gpu;

                        float[] maximumEnergy = new[] { onePerMax },
                            maximumEnergy1 = gpu.CopyToDevice(maximumEnergy);
                        int i, j;

                        if (vertical)
                        {
                            // 1D launch with one thread per column. The kernel updates only row i.
                            var launchInfo = processingInfo.GetLaunchInfo(maskWidth);

                            var inData = new[] { 0 };
                            var inData1 = gpu.Allocate<int>(1);
                            // Row 0 keeps its own energy. Accumulation starts at row 1, which
                            // reads row 0.
                            for (i = 1; i < maskHeight; i++)
                            {
                                inData[0] = i;
                                gpu.CopyToDevice(inData, inData1);
                                gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelSeamMaskMakerGetCumulativeEnergyRow,
                                    (float[,,])pictureEnergy.Data, (byte[,,])pictureMask.Data, maximumEnergy1, inData1);
                            }
                            gpu.Free(inData1);
                        }
                        else
                        {
                            // 1D launch with one thread per row. The kernel updates only column j,
                            // reading column j-1.
                            var launchInfo = processingInfo.GetLaunchInfo(maskHeight);
                            var inData = new[] { 0 };
                            var inData1 = gpu.Allocate<int>(1);
                            for (j = 1; j < maskWidth; j++)
                            {
                                inData[0] = j;
                                gpu.CopyToDevice(inData, inData1);
                                gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelSeamMaskMakerGetCumulativeEnergyColumn,
                                    (float[,,])pictureEnergy.Data, (byte[,,])pictureMask.Data, maximumEnergy1, inData1);
                            }
                            gpu.Free(inData1);
                        }

                        gpu.Free(maximumEnergy1);
                    });
            }
            else
            {
                var dataMask = (byte[,,])pictureMask.Data;
                var dataEnergy = (float[,,])pictureEnergy.Data;

                if (vertical)
                {
                    // Each overlap pixel adds the smallest cumulative energy among its up to three
                    // neighbours in the previous row, and every non-overlap pixel is reset to
                    // onePerMax. Example: previous values 0.02, 0.01 and 0.03 with an own energy
                    // of 0.004 give 0.014.
                    for (y = 1; y < maskHeight; y++)
                    {
                        if (dataMask[0, y, 0] == byte.MaxValue)
                        {
                            // At the left edge only columns 0 and 1 of the previous row are
                            // candidates. This path reads column 1, so it assumes maskWidth is at
                            // least 2.
                            dataEnergy[0, y, 0] += Math.Min(dataEnergy[0, y - 1, 0], dataEnergy[0, y - 1, 1]);
                        }
                        else
                        {
                            dataEnergy[0, y, 0] = onePerMax;
                        }

                        for (x = 1; x < maskWidth - 1; x++)
                        {
                            if (dataMask[0, y, x] == byte.MaxValue)
                            {
                                dataEnergy[0, y, x] += Math.Min(Math.Min(dataEnergy[0, y - 1, x - 1], dataEnergy[0, y - 1, x]), dataEnergy[0, y - 1, x + 1]);
                            }
                            else
                            {
                                dataEnergy[0, y, x] = onePerMax;
                            }
                        }

                        // At the right edge only the last two columns of the previous row are
                        // candidates.
                        if (dataMask[0, y, maskWidth - 1] == byte.MaxValue)
                        {
                            dataEnergy[0, y, maskWidth - 1] += Math.Min(dataEnergy[0, y - 1, maskWidth - 2], dataEnergy[0, y - 1, maskWidth - 1]);
                        }
                        else
                        {
                            dataEnergy[0, y, maskWidth - 1] = onePerMax;
                        }
                    }
                }
                else
                {
                    // Horizontal case: the same recurrence runs left to right. Each pixel in
                    // column x takes the minimum of its up to three neighbours in column x-1.
                    for (x = 1; x < maskWidth; x++)
                    {
                        if (dataMask[0, 0, x] == byte.MaxValue)
                        {
                            // At the top edge only rows 0 and 1 of the previous column are
                            // candidates, so this path assumes maskHeight is at least 2.
                            dataEnergy[0, 0, x] += Math.Min(dataEnergy[0, 0, x - 1], dataEnergy[0, 1, x - 1]);
                        }
                        else
                        {
                            dataEnergy[0, 0, x] = onePerMax;
                        }

                        for (y = 1; y < maskHeight - 1; y++)
                        {
                            if (dataMask[0, y, x] == byte.MaxValue)
                            {
                                dataEnergy[0, y, x] += Math.Min(Math.Min(dataEnergy[0, y - 1, x - 1], dataEnergy[0, y, x - 1]), dataEnergy[0, y + 1, x - 1]);
                            }
                            else
                            {
                                dataEnergy[0, y, x] = onePerMax;
                            }
                        }

                        // At the bottom edge only the last two rows of the previous column are
                        // candidates.
                        if (dataMask[0, maskHeight - 1, x] == byte.MaxValue)
                        {
                            dataEnergy[0, maskHeight - 1, x] += Math.Min(dataEnergy[0, maskHeight - 2, x - 1], dataEnergy[0, maskHeight - 1, x - 1]);
                        }
                        else
                        {
                            dataEnergy[0, maskHeight - 1, x] = onePerMax;
                        }
                    }
                }
            }

            // Save intermediate result:
            if (DebugUtils.GetLevel(typeof(MaskMaker)) == DebugLevel.PicturesAndInfo)
            {
                // Equalising stretches the cumulative energies so their gradient shows in the
                // saved 8-bit debug image.
                var picture8 = pictureEnergy.ToRepresentativePicture(null);
                picture8.Equalize(true);
                picture8.SaveFile(string.Format(Resources.filenameImageMask3, DebugUtils.Path, nodeIndex, componentIndex), Resources.extensionBmp, BitDepth.Bpp8);
                picture8.Dispose();
            }

            SpatialPicture pictureLabelMask2;
            SpatialPicture pictureMask2;
            SpatialPicture pictureEnergy2;
            // The seam search runs on the CPU. Pictures on the GPU are therefore brought back to
            // memory, and the label mask is only relocated when it is not already there.
            if (processingInfo.UseGpu)
            {
                pictureLabelMask2 = pictureLabelMask1.Location != PictureLocation.Memory ? pictureLabelMask1.RelocateNew(PictureLocation.Memory, processingOptions) : pictureLabelMask1;
                pictureMask2 = pictureMask.RelocateNew(PictureLocation.Memory, processingOptions);
                pictureEnergy2 = pictureEnergy.RelocateNew(PictureLocation.Memory, processingOptions);
            }
            else
            {
                pictureLabelMask2 = pictureLabelMask1;
                pictureMask2 = pictureMask;
                pictureEnergy2 = pictureEnergy;
            }

            // dataPictureMask holds the 16-bit label values in full-picture coordinates.
            // dataPictureMask1 is the byte overlap mask and dataPictureEnergy1 the cumulative
            // energy, both overlap-local.
            var dataPictureMask = (ushort[,,])pictureLabelMask2.Data;
            var dataPictureMask1 = (byte[,,])pictureMask2.Data;
            var dataPictureEnergy1 = (float[,,])pictureEnergy2.Data;

            // Find seam point:
            var seam = new int[vertical ? maskHeight : maskWidth];
            // 1f acts as a ceiling: valid cumulative energies stay at or below it. A search that
            // finds no overlap pixel below it leaves minV at 1f, which the backtrack uses as its
            // stop signal.
            var minV = 1f;
            var minP = 0;
            var minIndex = 0;
            int a;
            if (vertical)
            {
                // Only the far part of the overlap is searched for the start point. Example:
                // maskHeight 100 and SeamSearchLimit 0.1 give lastRow 90, so y runs 99 down to 91
                // and rows 98 to 90 are tested.
                var lastRow = (int)Math.Round(maskHeight - maskHeight * dataT.SeamSearchLimit);

                for (x = 0; x < maskWidth; x++)
                {
                    // For each column, the scan moves upward and stops at the first overlap pixel
                    // it meets. That pixel's cumulative energy competes for the lowest start.
                    for (y = maskHeight - 1; y > lastRow; y--)
                    {
                        if (dataPictureMask1[0, y - 1, x] == byte.MaxValue)
                        {
                            var v = dataPictureEnergy1[0, y - 1, x];
                            if (v < minV)
                            {
                                minV = v;
                                minP = x;
                                // minIndex is set to y, the row below the candidate. Rows from
                                // minIndex down get the start column, and the backtrack begins at
                                // the candidate row itself.
                                minIndex = y;
                            }
                            break;
                        }
                    }
                }

                // Rows below the start point continue straight down in the start column. If no
                // candidate was found, minP and minIndex are still 0 and every seam entry becomes
                // column 0.
                for (a = minIndex; a < maskHeight; a++)
                {
                    seam[a] = minP;
                }

                var p = minP;
                // Backtrack upward. Each row takes the overlap column with the lowest cumulative
                // energy among p-1, p and p+1, clamped to the mask, so neighbouring rows differ by
                // at most one column.
                for (y = minIndex - 1; y >= 0; y--)
                {
                    minV = 1f;
                    for (x = Math.Max(p - 1, 0); x <= Math.Min(p + 1, maskWidth - 1); x++)
                    {
                        if (dataPictureMask1[0, y, x] == byte.MaxValue)
                        {
                            var v = dataPictureEnergy1[0, y, x];
                            if (v < minV)
                            {
                                minV = v;
                                minP = x;
                            }
                        }
                    }
                    // No overlap pixel next to the previous choice had energy below the ceiling,
                    // so the path cannot continue and the search stops at this row.
                    if (minV == 1f)
                    {
                        break;
                    }
                    seam[y] = minP;
                    p = minP;
                }

                // After a break, y is the row where the search stopped, and it and every row above
                // it repeat the last chosen column. If the loop ran to the end, y is -1 and
                // nothing is filled.
                for (a = y; a >= 0; a--)
                {
                    seam[a] = minP;
                }
            }
            else
            {
                // Horizontal case: the start point is searched in the far columns. The search
                // mirrors the vertical code, with rows and columns swapped.
                var lastColumn = (int)Math.Round(maskWidth - maskWidth * dataT.SeamSearchLimit);

                for (y = 0; y < maskHeight; y++)
                {
                    for (x = maskWidth - 1; x > lastColumn; x--)
                    {
                        if (dataPictureMask1[0, y, x - 1] == byte.MaxValue)
                        {
                            var v = dataPictureEnergy1[0, y, x - 1];
                            if (v < minV)
                            {
                                minV = v;
                                // Here minP keeps x, the column right of the candidate, and
                                // minIndex keeps the row. Columns from minP rightward get that
                                // row, and the backtrack starts at column minP-1.
                                minP = x;
                                minIndex = y;
                            }
                            break;
                        }
                    }
                }

                for (a = minP; a < maskWidth; a++)
                {
                    seam[a] = minIndex;
                }

                // minIndex is reused as the current row choice during the backtrack, so after a
                // break it holds the last row found for filling the remaining columns.
                var p = minIndex;
                for (x = minP - 1; x >= 0; x--)
                {
                    minV = 1f;
                    for (y = Math.Max(p - 1, 0); y <= Math.Min(p + 1, maskHeight - 1); y++)
                    {
                        if (dataPictureMask1[0, y, x] == byte.MaxValue)
                        {
                            var v = dataPictureEnergy1[0, y, x];
                            if (v < minV)
                            {
                                minV = v;
                                minIndex = y;
                            }
                        }
                    }
                    if (minV == 1f)
                    {
                        break;
                    }
                    seam[x] = minIndex;
                    p = minIndex;
                }

                // After a break, x is the column where the search stopped and it, together with
                // every column to its left, repeats the last chosen row. A finished loop leaves x
                // at -1, so nothing is filled.
                for (a = x; a >= 0; a--)
                {
                    seam[a] = minIndex;
                }
            }

            // Save intermediate result:
            if (DebugUtils.GetLevel(typeof(MaskMaker)) == DebugLevel.PicturesAndInfo)
            {
                // Debug picture: each known label value gets its own plane mix, and seam pixels
                // are set to 255 in all three planes so the cut shows over the labels.
                var pictureM = new SpatialPicture(ColorSpace.Rgb, BitDepth.Bpp8, maskWidth, maskHeight);
                var dataPictureM = (byte[,,])pictureM.Data;
                for (y = 0; y < maskHeight; y++)
                {
                    for (x = 0; x < maskWidth; x++)
                    {
                        var v = dataPictureMask[0, overlapBounds.Top + y, overlapBounds.Left + x];
                        switch (v)
                        {
                            case ushort.MaxValue:
                                {
                                    dataPictureM[0, y, x] = 0;
                                    dataPictureM[1, y, x] = 0;
                                    dataPictureM[2, y, x] = 127;
                                    break;
                                }
                            case SideBLabel1:
                                {
                                    dataPictureM[0, y, x] = 64;
                                    dataPictureM[1, y, x] = 64;
                                    dataPictureM[2, y, x] = 127;
                                    break;
                                }
                            case SideALabel1:
                                {
                                    dataPictureM[0, y, x] = 127;
                                    dataPictureM[1, y, x] = 0;
                                    dataPictureM[2, y, x] = 0;
                                    break;
                                }
                            case SideALabel2:
                                {
                                    dataPictureM[0, y, x] = 127;
                                    dataPictureM[1, y, x] = 64;
                                    dataPictureM[2, y, x] = 64;
                                    break;
                                }
                            case OverlapLabel:
                                {
                                    dataPictureM[0, y, x] = 127;
                                    dataPictureM[1, y, x] = 127;
                                    dataPictureM[2, y, x] = 127;
                                    break;
                                }
                        }
                    }
                }
                if (vertical)
                {
                    for (y = 0; y < maskHeight; y++)
                    {
                        dataPictureM[0, y, seam[y]] = 255;
                        dataPictureM[1, y, seam[y]] = 255;
                        dataPictureM[2, y, seam[y]] = 255;
                    }
                }
                else
                {
                    for (x = 0; x < maskWidth; x++)
                    {
                        dataPictureM[0, seam[x], x] = 255;
                        dataPictureM[1, seam[x], x] = 255;
                        dataPictureM[2, seam[x], x] = 255;
                    }
                }
                pictureM.SaveFile(string.Format(Resources.filenameImageMask4, DebugUtils.Path, nodeIndex, componentIndex), Resources.extensionBmp, BitDepth.Bpp8);
                pictureM.Dispose();
            }


            // Compute area:
            int area = 0;
            // The area sign decides which side of the seam gets the minimum. Along the overlap's
            // first column (vertical seam) or first row (horizontal seam), SideA labels add 1 and
            // SideB or ushort.MaxValue labels subtract 1.
            if (vertical)
            {
                x = overlapBounds.Left;
                // Bottom, and Right below, are treated as inclusive limits here, matching the
                // blend-mask kernels. Example: Top 0 and Bottom 9 visit 10 rows.
                for (y = overlapBounds.Top; y <= overlapBounds.Bottom; y++)
                {
                    var v = dataPictureMask[0, y, x];
                    switch (v)
                    {
                        case SideALabel1:
                        case SideALabel2:
                            area++;
                            break;
                        case ushort.MaxValue:
                        case SideBLabel1:
                            area--;
                            break;
                    }
                }
            }
            else
            {
                y = overlapBounds.Top;
                for (x = overlapBounds.Left; x <= overlapBounds.Right; x++)
                {
                    var v = dataPictureMask[0, y, x];
                    switch (v)
                    {
                        case SideALabel1:
                        case SideALabel2:
                            area++;
                            break;
                        case ushort.MaxValue:
                        case SideBLabel1:
                            area--;
                            break;
                    }
                }
            }


            if (processingInfo.UseGpu)
            {
                GpuProvider.Launch(ProcessingOptions, processingInfo,
                    () =>
                    {
                        var gpu = device.Gpu;

                        // The first two bounds entries give the overlap origin added to each
                        // thread's x and y. The last two are inclusive limits on the resulting xx
                        // and yy.
                        int[] bounds = overlapBounds.ToArray(),
                            bounds1 = gpu.CopyToDevice(bounds);

                        int[] seam1 = gpu.CopyToDevice(seam);

                        var launchInfo = processingInfo.GetLaunchInfo(maskWidth, maskHeight);

                        switch (bitDepth)
                        {
                            case BitDepth.Bpp8:
                                Byte v1, v2;
                                // A non-negative area means the first column or row leans toward
                                // SideA, which receives the minimum outside the overlap. The seam
                                // side touching it (x or y up to the seam) therefore gets the
                                // minimum and the far side gets the maximum, so the overlap joins
                                // both sides without a jump.
                                if (area >= 0)
                                {
                                    v1 = byte.MinValue;
                                    v2 = byte.MaxValue;
                                }
                                else
                                {
                                    v1 = byte.MaxValue;
                                    v2 = byte.MinValue;
                                }

                                // The chosen pair goes to the kernel as a device array: element 0
                                // for pixels on or before the seam, element 1 for pixels after it.
                                byte[] values = new[] { v1, v2 },
                                    values1 = gpu.CopyToDevice(values);

                                if (vertical)
                                {
                                    gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelSeamMaskMakerUpdateBlendMaskVertical8,
                                        (ushort[,,])pictureLabelMask1.Data, (byte[,,])pictureBlendMask1.Data, bounds1, seam1, values1);
                                }
                                else
                                {
                                    gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelSeamMaskMakerUpdateBlendMaskHorizontal8,
                                        (ushort[,,])pictureLabelMask1.Data, (byte[,,])pictureBlendMask1.Data, bounds1, seam1, values1);
                                }

                                gpu.Free(values1);
                                break;
                            case BitDepth.Bpp16:
                                ushort v3, v4;
                                if (area >= 0)
                                {
                                    v3 = ushort.MinValue;
                                    v4 = ushort.MaxValue;
                                }
                                else
                                {
                                    v3 = ushort.MaxValue;
                                    v4 = ushort.MinValue;
                                }

                                ushort[] values2 = new[] { v3, v4 },
                                    values21 = gpu.CopyToDevice(values2);


                                if (vertical)
                                {
                                    gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelSeamMaskMakerUpdateBlendMaskVertical16,
                                        (ushort[,,])pictureLabelMask1.Data, (ushort[,,])pictureBlendMask1.Data, bounds1, seam1, values21);
                                }
                                else
                                {
                                    gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelSeamMaskMakerUpdateBlendMaskHorizontal16,
                                        (ushort[,,])pictureLabelMask1.Data, (ushort[,,])pictureBlendMask1.Data, bounds1, seam1, values21);
                                }

                                gpu.Free(values21);
                                break;
                            case BitDepth.Bpp32:
                                float v5, v6;
                                if (area >= 0)
                                {
                                    v5 = 0f;
                                    v6 = 1f;
                                }
                                else
                                {
                                    v5 = 1f;
                                    v6 = 0f;
                                }

                                float[] values3 = new[] { v5, v6 },
                                    values31 = gpu.CopyToDevice(values3);

                                if (vertical)
                                {
                                    gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelSeamMaskMakerUpdateBlendMaskVertical32,
                                        (ushort[,,])pictureLabelMask1.Data, (float[,,])pictureBlendMask1.Data, bounds1, seam1, values31);
                                }
                                else
                                {
                                    gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelSeamMaskMakerUpdateBlendMaskHorizontal32,
                                        (ushort[,,])pictureLabelMask1.Data, (float[,,])pictureBlendMask1.Data, bounds1, seam1, values31);
                                }

                                gpu.Free(values31);
                                break;
                        }

                        // When processingInfo.GpuInput is false, the blend mask the kernel wrote
                        // is copied into the caller's pictureBlendMask so the caller receives the
                        // result.
                        if (!processingInfo.GpuInput)
                        {
                            pictureBlendMask1.CopyTo(pictureBlendMask, maskProcessingOptions);
                        }

                        gpu.Free(bounds1);
                        gpu.Free(seam1);
                    });
            }
            else
            {
                // CPU blend update inside overlapBounds. OverlapLabel pixels get v1 or v2 by their
                // side of the seam, SideBLabel1 and ushort.MaxValue get the maximum, and every
                // other label gets the minimum. Pixels outside the bounds are not touched.
                switch (bitDepth)
                {
                    case BitDepth.Bpp8:
                        {
                            var dataBlendMask = (byte[,,])pictureBlendMask1.Data;

                            byte v1, v2;
                            if (area >= 0)
                            {
                                v1 = byte.MinValue;
                                v2 = byte.MaxValue;
                            }
                            else
                            {
                                v1 = byte.MaxValue;
                                v2 = byte.MinValue;
                            }

                            for (y = 0; y < maskHeight; y++)
                            {
                                for (x = 0; x < maskWidth; x++)
                                {
                                    var xx = x + overlapBounds.Left;
                                    var yy = y + overlapBounds.Top;
                                    var v = dataPictureMask[0, yy, xx];
                                    switch (v)
                                    {
                                        case OverlapLabel:
                                            if (vertical)
                                            {
                                                // Example: with seam[y] equal to 12, local column 12
                                                // gets v1 and column 13 gets v2. Both x and seam
                                                // values are overlap-local.
                                                dataBlendMask[0, yy, xx] = x <= seam[y] ? v1 : v2;
                                            }
                                            else
                                            {
                                                dataBlendMask[0, yy, xx] = y <= seam[x] ? v1 : v2;
                                            }
                                            break;
                                        case SideBLabel1:
                                        case ushort.MaxValue:
                                            dataBlendMask[0, yy, xx] = byte.MaxValue;
                                            break;
                                        default:
                                            dataBlendMask[0, yy, xx] = byte.MinValue;
                                            break;
                                    }
                                }
                            }
                        }
                        break;

                    case BitDepth.Bpp16:
                        {
                            var dataBlendMask = (ushort[,,])pictureBlendMask1.Data;

                            ushort v1, v2;
                            if (area >= 0)
                            {
                                v1 = ushort.MinValue;
                                v2 = ushort.MaxValue;
                            }
                            else
                            {
                                v1 = ushort.MaxValue;
                                v2 = ushort.MinValue;
                            }

                            for (y = 0; y < maskHeight; y++)
                            {
                                for (x = 0; x < maskWidth; x++)
                                {
                                    var xx = x + overlapBounds.Left;
                                    var yy = y + overlapBounds.Top;
                                    var v = dataPictureMask[0, yy, xx];
                                    switch (v)
                                    {
                                        case OverlapLabel:
                                            if (vertical)
                                            {
                                                dataBlendMask[0, yy, xx] = x <= seam[y] ? v1 : v2;
                                            }
                                            else
                                            {
                                                dataBlendMask[0, yy, xx] = y <= seam[x] ? v1 : v2;
                                            }
                                            break;
                                        case SideBLabel1:
                                        case ushort.MaxValue:
                                            dataBlendMask[0, yy, xx] = ushort.MaxValue;
                                            break;
                                        default:
                                            dataBlendMask[0, yy, xx] = ushort.MinValue;
                                            break;
                                    }
                                }
                            }
                        }
                        break;

                    case BitDepth.Bpp32:
                        {
                            var dataBlendMask = (float[,,])pictureBlendMask1.Data;

                            float v1, v2;
                            if (area >= 0)
                            {
                                v1 = 0f;
                                v2 = 1f;
                            }
                            else
                            {
                                v1 = 1f;
                                v2 = 0f;
                            }

                            for (y = 0; y < maskHeight; y++)
                            {
                                for (x = 0; x < maskWidth; x++)
                                {
                                    var xx = x + overlapBounds.Left;
                                    var yy = y + overlapBounds.Top;
                                    var v = dataPictureMask[0, yy, xx];
                                    switch (v)
                                    {
                                        case OverlapLabel:
                                            if (vertical)
                                            {
                                                dataBlendMask[0, yy, xx] = x <= seam[y] ? v1 : v2;
                                            }
                                            else
                                            {
                                                dataBlendMask[0, yy, xx] = y <= seam[x] ? v1 : v2;
                                            }
                                            break;
                                        case SideBLabel1:
                                        case ushort.MaxValue:
                                            dataBlendMask[0, yy, xx] = 1f;
                                            break;
                                        default:
                                            dataBlendMask[0, yy, xx] = 0f;
                                            break;
                                    }
                                }
                            }
                        }
                        break;
                }
            }

            // GPU cleanup releases the label copy from the seam stage, the overlap mask and the
            // energy map. When ConvertInput is set, it also releases the copies made at the start,
            // using pictureCanvas2 for the canvas because pictureCanvas1 was replaced.
            if (processingInfo.UseGpu)
            {
                GpuProvider.Launch(ProcessingOptions, processingInfo,
                    () =>
                    {
                        pictureLabelMask2.Dispose();
                        pictureMask.Dispose(maskProcessingOptions);
                        pictureEnergy.Dispose(maskProcessingOptions);
                        if (processingInfo.ConvertInput)
                        {
                            pictureImage1.Dispose(maskProcessingOptions);
                            pictureCanvas2.Dispose(maskProcessingOptions);
                            pictureLabelMask1.Dispose(maskProcessingOptions);
                            pictureBlendMask1.Dispose(maskProcessingOptions);
                        }
                    });
            }
            else
            {
                // The CPU path only disposes the intermediates made here. The image, canvas, label
                // mask and blend mask still belong to the caller.
                pictureMask.Dispose();
                pictureEnergy.Dispose();
            }
        }

        #endregion


        #region CUDAfy methods

        /// <summary>
        /// GPU form of the 8-bit overlap mask loop: one thread per local pixel, offset by [Left,
        /// Top] to read the label mask, writing 255 for OverlapLabel and 0 otherwise.
        /// </summary>
        [Cudafy]
        public static void KernelSeamMaskMakerCreateMask8(GThread thread, ushort[, ,] dataLabelMask, byte[, ,] dataMask, int[] offset)
        {
            var x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            var maskWidth = dataMask.GetLength(2);
            var maskHeight = dataMask.GetLength(1);

            // Launch grids are rounded up to whole blocks, so threads outside the mask return
            // without writing.
            if (x >= maskWidth || y >= maskHeight)
            {
                return;
            }

            if (dataLabelMask[0, y + offset[1], x + offset[0]] == OverlapLabel)
            {
                dataMask[0, y, x] = 255;
                return;
            }

            dataMask[0, y, x] = 0;
        }

        /// <summary>
        /// Same test as the 8-bit kernel, used for the 16-bit convolution mask, with
        /// ushort.MaxValue marking the overlap.
        /// </summary>
        [Cudafy]
        public static void KernelSeamMaskMakerCreateMask16(GThread thread, ushort[, ,] dataLabelMask, ushort[, ,] dataMask, int[] offset)
        {
            var x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            var maskWidth = dataMask.GetLength(2);
            var maskHeight = dataMask.GetLength(1);

            if (x >= maskWidth || y >= maskHeight)
            {
                return;
            }

            if (dataLabelMask[0, y + offset[1], x + offset[0]] == OverlapLabel)
            {
                dataMask[0, y, x] = ushort.MaxValue;
                return;
            }

            dataMask[0, y, x] = 0;
        }

        /// <summary>
        /// Float variant of the same mask, with 1f marking the overlap, used to smooth 32-bit
        /// pictures.
        /// </summary>
        [Cudafy]
        public static void KernelSeamMaskMakerCreateMask32(GThread thread, ushort[, ,] dataLabelMask, float[, ,] dataMask, int[] offset)
        {
            var x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            var maskWidth = dataMask.GetLength(2);
            var maskHeight = dataMask.GetLength(1);

            if (x >= maskWidth || y >= maskHeight)
            {
                return;
            }

            if (dataLabelMask[0, y + offset[1], x + offset[0]] == OverlapLabel)
            {
                dataMask[0, y, x] = 1f;
                return;
            }

            dataMask[0, y, x] = 0f;
        }

        /// <summary>
        /// Per-pixel energy for 8-bit pictures: squared channel differences summed, then scaled by
        /// maximumEnergy[0] over planes*255*255. Non-overlap pixels get maximumEnergy[0]. The
        /// values match the CPU Bpp8 loop.
        /// </summary>
        [Cudafy]
        public static void KernelSeamMaskMakerGetEnergy8(GThread thread, byte[, ,] dataImage, byte[, ,] dataCanvas, byte[, ,] dataMask, float[, ,] dataEnergy, float[] maximumEnergy)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x,
                y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y,
                width = dataImage.GetLength(2),
                height = dataImage.GetLength(1);

            // Width and height come from dataImage, which is the cropped or clipped overlap, so
            // they equal the mask size.
            if (x >= width || y >= height)
            {
                return;
            }

            if (dataMask[0, y, x] == byte.MaxValue)
            {
                var e = 0f;
                var planes = dataImage.GetLength(0);
                for (var plane = 0; plane < planes; plane++)
                {
                    var v = dataImage[plane, y, x] - dataCanvas[plane, y, x];
                    e += v * v;
                }
                dataEnergy[0, y, x] = e * maximumEnergy[0] / (planes * byte.MaxValue * byte.MaxValue);
                return;
            }
            
            dataEnergy[0, y, x] = maximumEnergy[0];
        }

        /// <summary>
        /// 16-bit energy kernel. The float difference and the float cast in the divisor keep the
        /// 65535-squared terms from overflowing int arithmetic.
        /// </summary>
        [Cudafy]
        public static void KernelSeamMaskMakerGetEnergy16(GThread thread, ushort[, ,] dataImage, ushort[, ,] dataCanvas, byte[, ,] dataMask, float[, ,] dataEnergy, float[] maximumEnergy)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x,
                y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y,
                width = dataImage.GetLength(2),
                height = dataImage.GetLength(1);

            if (x >= width || y >= height)
            {
                return;
            }

            if (dataMask[0, y, x] == byte.MaxValue)
            {
                var e = 0f;
                var planes = dataImage.GetLength(0);
                for (var plane = 0; plane < planes; plane++)
                {
                    float v = dataImage[plane, y, x] - dataCanvas[plane, y, x];
                    e += v * v;
                }
                dataEnergy[0, y, x] = e * maximumEnergy[0] / (planes * (float)ushort.MaxValue * ushort.MaxValue);
                return;
            }

            dataEnergy[0, y, x] = maximumEnergy[0];
        }

        /// <summary>
        /// Float energy kernel. The divisor is only the plane count, so results stay within
        /// maximumEnergy[0] when the channels are between 0 and 1.
        /// </summary>
        [Cudafy]
        public static void KernelSeamMaskMakerGetEnergy32(GThread thread, float[, ,] dataImage, float[, ,] dataCanvas, byte[, ,] dataMask, float[, ,] dataEnergy, float[] maximumEnergy)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x,
                y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y,
                width = dataImage.GetLength(2),
                height = dataImage.GetLength(1);

            if (x >= width || y >= height)
            {
                return;
            }

            if (dataMask[0, y, x] == byte.MaxValue)
            {
                var e = 0f;
                var planes = dataImage.GetLength(0);
                for (var plane = 0; plane < planes; plane++)
                {
                    var v = dataImage[plane, y, x] - dataCanvas[plane, y, x];
                    e += v * v;
                }
                dataEnergy[0, y, x] = e * maximumEnergy[0] / (planes);
                return;
            }

            dataEnergy[0, y, x] = maximumEnergy[0];
        }

        /// <summary>
        /// One step of the vertical accumulation for row row[0], one thread per column. Threads
        /// write only that row and read only the row above, finished by the previous launch, so
        /// threads in one launch do not depend on each other.
        /// </summary>
        [Cudafy]
        public static void KernelSeamMaskMakerGetCumulativeEnergyRow(GThread thread, float[, ,] dataEnergy, byte[, ,] dataMask, float[] maximumEnergy, int[] row)
        {
            var x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            var y = row[0];
            var rowLength = dataEnergy.GetLength(2);

            if (x >= rowLength)
            {
                return;
            }

            if (dataMask[0, y, x] != byte.MaxValue)
            {
                dataEnergy[0, y, x] = maximumEnergy[0];
                return;
            }

            // Edge threads use the two neighbours that exist. Interior threads take the minimum of
            // three, as in the CPU loop.
            if (x == 0)
            {
                dataEnergy[0, y, 0] += GMath.Min(
                    dataEnergy[0, y - 1, 0], dataEnergy[0, y - 1, 1]);
            }
            else if (x == rowLength - 1)
            {
                dataEnergy[0, y, x] += GMath.Min(
                    dataEnergy[0, y - 1, x - 1], dataEnergy[0, y - 1, x]);
            }
            else
            {
                dataEnergy[0, y, x] += GMath.Min(
                    GMath.Min(dataEnergy[0, y - 1, x - 1], dataEnergy[0, y - 1, x]), dataEnergy[0, y - 1, x + 1]);
            }
        }

        /// <summary>
        /// One step of the horizontal accumulation for column column[0], one thread per row. It
        /// reads only column x-1, finished by the previous launch.
        /// </summary>
        [Cudafy]
        public static void KernelSeamMaskMakerGetCumulativeEnergyColumn(GThread thread, float[, ,] dataEnergy, byte[, ,] dataMask, float[] maximumEnergy, int[] column)
        {
            var x = column[0];
            var y = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            var columnLength = dataEnergy.GetLength(1);

            if (y >= columnLength)
            {
                return;
            }

            if (dataMask[0, y, x] != byte.MaxValue)
            {
                dataEnergy[0, y, x] = maximumEnergy[0];
                return;
            }

            // The top and bottom rows compare two neighbours in the previous column. Other rows
            // compare three.
            if (y == 0)
            {
                dataEnergy[0, 0, x] += GMath.Min(
                    dataEnergy[0, 0, x - 1], dataEnergy[0, 1, x - 1]);
            }
            else if (y == columnLength - 1)
            {
                dataEnergy[0, y, x] += GMath.Min(
                    dataEnergy[0, y - 1, x - 1], dataEnergy[0, y, x - 1]);
            }
            else
            {
                dataEnergy[0, y, x] += GMath.Min(
                    GMath.Min(dataEnergy[0, y - 1, x - 1], dataEnergy[0, y, x - 1]), dataEnergy[0, y + 1, x - 1]);
            }
        }

        /// <summary>
        /// Blend update for a horizontal seam. The thread's local x and y are shifted by the origin
        /// in bounds, threads past the inclusive limits return, and overlap pixels compare y with
        /// seam[x].
        /// </summary>
        [Cudafy]
        public static void KernelSeamMaskMakerUpdateBlendMaskHorizontal8(GThread thread, ushort[, ,] dataLabelMask, byte[, ,] dataBlendMask, int[] bounds, int[] seam, byte[] maskValue)
        {
            var x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            var xx = x + bounds[0];
            var yy = y + bounds[1];
            if (xx > bounds[2] || yy > bounds[3])
            {
                return;
            }
            var v = dataLabelMask[0, yy, xx];
            switch (v)
            {
                case OverlapLabel:
                    // maskValue[0] applies on or above the seam row and maskValue[1] below it,
                    // matching the CPU comparison y <= seam[x].
                    dataBlendMask[0, yy, xx] = y <= seam[x] ? maskValue[0] : maskValue[1];
                    break;
                case SideBLabel1:
                case ushort.MaxValue:
                    dataBlendMask[0, yy, xx] = 255;
                    break;
                default:
                    dataBlendMask[0, yy, xx] = 0;
                    break;
            }
        }

        /// <summary>
        /// 16-bit version of the horizontal blend update. SideB and ushort.MaxValue labels get
        /// 65535 and other labels get 0.
        /// </summary>
        [Cudafy]
        public static void KernelSeamMaskMakerUpdateBlendMaskHorizontal16(GThread thread, ushort[, ,] dataLabelMask, ushort[, ,] dataBlendMask, int[] bounds, int[] seam, ushort[] maskValue)
        {
            var x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            var xx = x + bounds[0];
            var yy = y + bounds[1];
            if (xx > bounds[2] || yy > bounds[3])
            {
                return;
            }
            var v = dataLabelMask[0, yy, xx];
            switch (v)
            {
                case OverlapLabel:
                    dataBlendMask[0, yy, xx] = y <= seam[x] ? maskValue[0] : maskValue[1];
                    break;
                case SideBLabel1:
                case ushort.MaxValue:
                    dataBlendMask[0, yy, xx] = 65535;
                    break;
                default:
                    dataBlendMask[0, yy, xx] = 0;
                    break;
            }
        }

        /// <summary>
        /// Float version of the horizontal blend update. SideB and ushort.MaxValue labels get 1f
        /// and other labels get 0f.
        /// </summary>
        [Cudafy]
        public static void KernelSeamMaskMakerUpdateBlendMaskHorizontal32(GThread thread, ushort[, ,] dataLabelMask, float[, ,] dataBlendMask, int[] bounds, int[] seam, float[] maskValue)
        {
            var x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            var xx = x + bounds[0];
            var yy = y + bounds[1];
            if (xx > bounds[2] || yy > bounds[3])
            {
                return;
            }
            var v = dataLabelMask[0, yy, xx];
            switch (v)
            {
                case OverlapLabel:
                    dataBlendMask[0, yy, xx] = y <= seam[x] ? maskValue[0] : maskValue[1];
                    break;
                case SideBLabel1:
                case ushort.MaxValue:
                    dataBlendMask[0, yy, xx] = 1f;
                    break;
                default:
                    dataBlendMask[0, yy, xx] = 0f;
                    break;
            }
        }

        /// <summary>
        /// Blend update for a vertical seam. Overlap pixels compare the local column x with
        /// seam[y], so maskValue[0] goes on or left of the seam and maskValue[1] to its right.
        /// </summary>
        [Cudafy]
        public static void KernelSeamMaskMakerUpdateBlendMaskVertical8(GThread thread, ushort[, ,] dataLabelMask, byte[, ,] dataBlendMask, int[] bounds, int[] seam, byte[] maskValue)
        {
            var x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            var xx = x + bounds[0];
            var yy = y + bounds[1];
            if (xx > bounds[2] || yy > bounds[3])
            {
                return;
            }
            var v = dataLabelMask[0, yy, xx];
            switch (v)
            {
                case OverlapLabel:
                    dataBlendMask[0, yy, xx] = x <= seam[y] ? maskValue[0] : maskValue[1];
                    break;
                case SideBLabel1:
                case ushort.MaxValue:
                    dataBlendMask[0, yy, xx] = 255;
                    break;
                default:
                    dataBlendMask[0, yy, xx] = 0;
                    break;
            }
        }

        /// <summary>
        /// 16-bit version of the vertical blend update, with 65535 as the full value.
        /// </summary>
        [Cudafy]
        public static void KernelSeamMaskMakerUpdateBlendMaskVertical16(GThread thread, ushort[, ,] dataLabelMask, ushort[, ,] dataBlendMask, int[] bounds, int[] seam, ushort[] maskValue)
        {
            var x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            var xx = x + bounds[0];
            var yy = y + bounds[1];
            if (xx > bounds[2] || yy > bounds[3])
            {
                return;
            }
            var v = dataLabelMask[0, yy, xx];
            switch (v)
            {
                case OverlapLabel:
                    dataBlendMask[0, yy, xx] = x <= seam[y] ? maskValue[0] : maskValue[1];
                    break;
                case SideBLabel1:
                case ushort.MaxValue:
                    dataBlendMask[0, yy, xx] = 65535;
                    break;
                default:
                    dataBlendMask[0, yy, xx] = 0;
                    break;
            }
        }

        /// <summary>
        /// Float version of the vertical blend update, with 1f as the full value and 0f as the
        /// minimum.
        /// </summary>
        [Cudafy]
        public static void KernelSeamMaskMakerUpdateBlendMaskVertical32(GThread thread, ushort[, ,] dataLabelMask, float[, ,] dataBlendMask, int[] bounds, int[] seam, float[] maskValue)
        {
            var x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            var xx = x + bounds[0];
            var yy = y + bounds[1];
            if (xx > bounds[2] || yy > bounds[3])
            {
                return;
            }
            var v = dataLabelMask[0, yy, xx];
            switch (v)
            {
                case OverlapLabel:
                    dataBlendMask[0, yy, xx] = x <= seam[y] ? maskValue[0] : maskValue[1];
                    break;
                case SideBLabel1:
                case ushort.MaxValue:
                    dataBlendMask[0, yy, xx] = 1f;
                    break;
                default:
                    dataBlendMask[0, yy, xx] = 0f;
                    break;
            }
        }

        #endregion
    }
}
