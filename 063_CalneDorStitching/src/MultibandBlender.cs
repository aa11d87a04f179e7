/*
 * Blends a newly placed image into a canvas over a rectangular overlap by splitting the image, the
 * canvas and the blend mask into stacked levels and recombining them level by level with mask
 * weights. BlendImages first derives a binary smooth mask from three label values of the
 * canvas-sized label mask. It then runs one DecompositionJob three times, with that mask as second
 * input: on the cropped image, the cropped canvas and the cropped blend mask. Each decomposition
 * result stacks its levels vertically, level b occupying rows b*overlapHeight through
 * b*overlapHeight+overlapHeight-1. The blend step sums mask-weighted differences of consecutive
 * levels plus the mask-weighted last level and writes the clamped result into the canvas in place.
 * Every stage runs either in CPU loops or through GpuProvider.Launch with the Cudafy kernels at
 * the end, chosen by whether a GPU device is set.
 */
using CalneDor.Base;
using Checks = CalneDor.Core.Checks;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Imaging.Commands;
using CalneDor.Base.Imaging.Jobs;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Debug;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using System;
using System.Linq;
using CalneDor.Licensing;

namespace CalneDor.Stitching
{
    /// <summary>
    /// Class that manages multiband image blending.
    /// </summary>
    public sealed class MultibandBlender : Blender
    {
        /// <summary>
        /// Passed only to GetLaunchInfo when sizing the launch of the blend kernels; the
        /// smooth-mask launches call GetLaunchInfo without it.
        /// </summary>
        private const Byte KernelBlendImagesRegisterCount = 60;

        /// <summary>
        /// The base class reads this to know which processing modes this blender accepts: normal,
        /// preview and GPU.
        /// </summary>
        protected override ProcessingModes AllowedProcessingModes
        {
            get
            {
                return ProcessingModes.Normal | ProcessingModes.Preview | ProcessingModes.Gpu;
            }
        }

        /// <summary>
        /// Method that blends given image with existed image on given canvas using labels from specified label mask. All pictures need to be of same bit depth.
        /// </summary>
        /// <param name="nodeIndex">Image node index.</param>
        /// <param name="data">Blender data.</param>
        /// <param name="pictureImage">Image picture.</param>
        /// <param name="pictureCanvas">Canvas picture with previously drawn image(s).</param>
        /// <param name="pictureLabelMask">Bitmap picture containing label mask.</param>
        /// <param name="pictureBlendMask">Grayscale picture containing blend mask.</param>
        /// <param name="overlapBounds">Overlapping area bounds.</param>
        /// <param name="processingOptions">Processing options to use.</param>
        /// <param name="processingInfo">GPU processing info (the GPU is used when its device is set).</param>
        protected override void BlendImages(Int32 nodeIndex, BlenderData data, SpatialPicture pictureImage, SpatialPicture pictureCanvas, SpatialPicture pictureLabelMask, SpatialPicture pictureBlendMask, IntegerBounds overlapBounds, ProcessingOptions processingOptions, GpuProcessingInfo processingInfo)
        {
            // Checks that data is a MultibandBlenderData before the cast on the next line relies
            // on it.
            Checks.CheckType(data, typeof(MultibandBlenderData), false);

            MultibandBlenderData multibandBlenderData = (MultibandBlenderData)data;
            // This single flag picks the path for every stage (mask creation, disposal, blending,
            // final disposal): GPU whenever the processing info carries a device, CPU loops
            // otherwise.
            Boolean useGpu = (processingInfo.Device != null);
            // The image's bit depth selects the array element type cast for every picture below,
            // so the canvas and blend mask must share it or the array casts fail.
            BitDepth pictureBitDepth = pictureImage.BitDepth;
            Int32 pictureChannelCount = pictureImage.Planes;
            // Every cropped picture is overlapWidth by overlapHeight, and every decomposed picture
            // is overlapWidth wide and overlapHeight rows tall per level.
            Int32 overlapWidth = overlapBounds.Width;
            Int32 overlapHeight = overlapBounds.Height;
            // Receives the binary smooth mask on either path; it is the second input of all three
            // decompositions and is disposed right after them.
            SpatialPicture pictureBlendMaskClone = null;
            Int32 bandMax;

            // Calculate maximum number of levels possible according to specified sigma expansion factor and image dimensions

            if (multibandBlenderData.AutoBandCount)
            {
                bandMax = DecompositionJob.GetMaximumLevels(overlapWidth, overlapHeight, multibandBlenderData.SigmaExpansionFactor);
            }
            else
            {
                bandMax = multibandBlenderData.MaximumBandCount;
            }

            // MaximumBandCount is an upper bound in both modes: an automatic count of 9 with
            // MaximumBandCount 6 gives 6 levels, while in manual mode the Min changes nothing.
            bandMax = Math.Min(bandMax, multibandBlenderData.MaximumBandCount);

            // Overlap area and blend mask decomposition

            SpatialPicture pictureImageOverlap = null;
            // The crops are assigned either inside the GPU delegate or in the CPU branch, so they
            // stay null until that branch has run.
            SpatialPicture pictureCanvasOverlap = null;
            SpatialPicture pictureBlendMaskOverlap = null;
            // Decomposition outputs; the blend loops index them as level*overlapHeight + y, with
            // levels 0 to bandMax-1 stacked top to bottom.
            SpatialPicture pictureImageOverlapMultiband;
            SpatialPicture pictureCanvasOverlapMultiband;
            SpatialPicture pictureBlendMaskOverlapMultiband;

            // One settings object serves all three decompositions, so image, canvas and blend mask
            // get the same level count and options; the blend pairs row b*overlapHeight+y across
            // the three outputs and depends on that match.
            DecompositionJobData substractOperationData = new DecompositionJobData()
            {
                Levels = bandMax,
                Masked = true,
                Precise = multibandBlenderData.Precise,
                SigmaExpansionFactor = multibandBlenderData.SigmaExpansionFactor,
            };

            // A single job instance is reused for the three runs; each run's output is taken
            // before ClearOutputItems empties it for the next one.
            DecompositionJob substractOperationJob = new DecompositionJob();

            substractOperationJob.TrySetProcessingOptions(processingOptions);

            if (useGpu)
            {
                GpuProvider.Launch
                (
                    processingOptions,
                    processingInfo,
                    delegate()
                    {
                        // Nested picture calls inside the delegate receive
                        // processingOptions.WithoutLock() rather than the options passed to
                        // GpuProvider.Launch.
                        ProcessingOptions processingOptionsWithoutLock = processingOptions.WithoutLock();
                        GpuDevice device = processingInfo.Device;

                        pictureImageOverlap = pictureImage.Crop(overlapBounds, processingOptionsWithoutLock);
                        pictureCanvasOverlap = pictureCanvas.Crop(overlapBounds, processingOptionsWithoutLock);
                        pictureBlendMaskOverlap = pictureBlendMask.Crop(overlapBounds, processingOptionsWithoutLock);

                        // Allocated on the device as one gray plane of overlap size in the image's
                        // bit depth; it becomes pictureBlendMaskClone at the end of the delegate.
                        SpatialPicture pictureSmoothMask = new SpatialPicture(ColorSpace.Gray, pictureBitDepth, overlapWidth, overlapHeight, device, processingOptionsWithoutLock);
                        // The kernel reads the label mask in canvas coordinates, so the overlap's
                        // left and top are copied to the device as offset[0] and offset[1]; the
                        // buffer is freed right after the launch.
                        int[] overlapOffset = device.Gpu.CopyToDevice<Int32>(new Int32[] { overlapBounds.Left, overlapBounds.Top });
                        // The launch geometry is sized to the overlap; kernel threads that fall
                        // past its width or height return without writing.
                        GpuLaunchInfo gpuLaunchInfo = processingInfo.GetLaunchInfo(overlapBounds.Width, overlapBounds.Height);

                        // Bpp64 pictures carry Single arrays, so that case uses the Single kernel;
                        // a bit depth outside these three cases launches no kernel.
                        switch (pictureBitDepth)
                        {
                            case BitDepth.Bpp8:
                                device.Gpu.Launch
                                (
                                    gpuLaunchInfo.BlocksPerGrid, gpuLaunchInfo.ThreadsPerBlock, KernelMultibandBlenderCreateSmoothMask8,
                                    (UInt16[, ,])pictureLabelMask.Data, (Byte[, ,])pictureSmoothMask.Data, overlapOffset
                                );
                                break;
                            case BitDepth.Bpp16:
                                device.Gpu.Launch
                                (
                                    gpuLaunchInfo.BlocksPerGrid, gpuLaunchInfo.ThreadsPerBlock, KernelMultibandBlenderCreateSmoothMask16,
                                    (UInt16[, ,])pictureLabelMask.Data, (UInt16[, ,])pictureSmoothMask.Data, overlapOffset
                                );
                                break;
                            case BitDepth.Bpp64:
                                device.Gpu.Launch
                                (
                                    gpuLaunchInfo.BlocksPerGrid, gpuLaunchInfo.ThreadsPerBlock, KernelMultibandBlenderCreateSmoothMask32,
                                    (UInt16[, ,])pictureLabelMask.Data, (Single[, , ])pictureSmoothMask.Data, overlapOffset
                                );
                                break;
                        }

                        device.Gpu.Free(overlapOffset);

                        // Both paths end with the smooth mask in pictureBlendMaskClone, so the
                        // decomposition code after this branch is shared.
                        pictureBlendMaskClone = pictureSmoothMask;
                    }
                );
            }
            else
            {
                // On the CPU path the three pictures are cropped to the overlap without processing
                // options.
                pictureImageOverlap = pictureImage.Crop(overlapBounds);
                pictureCanvasOverlap = pictureCanvas.Crop(overlapBounds);
                pictureBlendMaskOverlap = pictureBlendMask.Crop(overlapBounds);

                // Same gray, overlap-sized mask as on the GPU path, filled pixel by pixel by the
                // loop below.
                pictureBlendMaskClone = new SpatialPicture(ColorSpace.Gray, pictureBitDepth, overlapWidth, overlapHeight);

                // The label mask is indexed in canvas coordinates (imageY, imageX), while the
                // smooth mask uses overlap-local (y, x).
                UInt16[, ,] dataLabelMask = (UInt16[, ,])pictureLabelMask.Data;
                Byte[, ,] dataSmoothMaskUInt8 = null;
                UInt16[, ,] dataSmoothMaskUInt16 = null;
                Single[, ,] dataSmoothMaskFloat = null;

                // Only the array matching the bit depth is fetched; the per-pixel switch below
                // writes through that one.
                switch (pictureBitDepth)
                {
                    case BitDepth.Bpp8:
                        dataSmoothMaskUInt8 = (Byte[, ,])pictureBlendMaskClone.Data;
                        break;
                    case BitDepth.Bpp16:
                        dataSmoothMaskUInt16 = (UInt16[, ,])pictureBlendMaskClone.Data;
                        break;
                    case BitDepth.Bpp64:
                        dataSmoothMaskFloat = (Single[, , ])pictureBlendMaskClone.Data;
                        break;
                }

                // Two counters walk overlap-local and canvas coordinates together; with overlap
                // Left 100 and Top 40, local pixel (0, 0) reads label [0, 40, 100].
                for (Int32 y = 0, imageY = overlapBounds.Top; y < overlapHeight; y++, imageY++)
                {
                    for (Int32 x = 0, imageX = overlapBounds.Left; x < overlapWidth; x++, imageX++)
                    {
                        UInt16 label = dataLabelMask[0, imageY, imageX];

                        // Pixels whose label is one of three values get the full value of the
                        // depth (255, 65535 or 1); all others get 0, so the mask is binary before
                        // decomposition.
                        switch (pictureBitDepth)
                        {
                            case BitDepth.Bpp8:
                                dataSmoothMaskUInt8[0, y, x] = ((label == 0x9999) || (label == 0xCCCC) || (label == 0x6666)) ? Byte.MaxValue : (Byte)0;
                                break;
                            case BitDepth.Bpp16:
                                dataSmoothMaskUInt16[0, y, x] = ((label == 0x9999) || (label == 0xCCCC) || (label == 0x6666)) ? UInt16.MaxValue : (UInt16)0;
                                break;
                            case BitDepth.Bpp64:
                                dataSmoothMaskFloat[0, y, x] = ((label == 0x9999) || (label == 0xCCCC) || (label == 0x6666)) ? 1f : 0f;
                                break;
                        }
                    }
                }
            }

            // Each run takes one crop plus the smooth mask; the first output picture is the
            // stacked-level result and must be read before ClearOutputItems.
            substractOperationJob.SetInputPictures(pictureImageOverlap, pictureBlendMaskClone);
            substractOperationJob.Start(substractOperationData);
            pictureImageOverlapMultiband = (SpatialPicture)substractOperationJob.OutputPictures.First();
            substractOperationJob.ClearOutputItems();

            substractOperationJob.SetInputPictures(pictureCanvasOverlap, pictureBlendMaskClone);
            substractOperationJob.Start(substractOperationData);
            pictureCanvasOverlapMultiband = (SpatialPicture)substractOperationJob.OutputPictures.First();
            substractOperationJob.ClearOutputItems();

            // The blend mask is decomposed as well, so each level carries its own weights: level b
            // of the mask weights level b of the image and the canvas.
            substractOperationJob.SetInputPictures(pictureBlendMaskOverlap, pictureBlendMaskClone);
            substractOperationJob.Start(substractOperationData);
            pictureBlendMaskOverlapMultiband = (SpatialPicture)substractOperationJob.OutputPictures.First();
            substractOperationJob.ClearOutputItems();

            // In verbose debug mode, representative versions of the three decompositions and of
            // the smooth mask are written as 8-bit TIFFs under DebugUtils.Path, named with
            // nodeIndex and the suffixes a, b, w and z, then disposed.
            if (DebugUtils.GetLevel(typeof(Blender)) == DebugLevel.Verbose)
            {
                SpatialPicture pictureImageOverlapRepresentative = pictureImageOverlapMultiband.ToRepresentativePicture();
                SpatialPicture pictureCanvasOverlapRepresentative = pictureCanvasOverlapMultiband.ToRepresentativePicture();
                SpatialPicture pictureBlendMaskOverlapRepresentative = pictureBlendMaskOverlapMultiband.ToRepresentativePicture();
                SpatialPicture pictureBlendMaskCloneRepresentative = pictureBlendMaskClone.ToRepresentativePicture();

                pictureImageOverlapRepresentative.SaveFile(String.Format("{0}stitching_blending-augmentation_{1}_a_before.tiff", DebugUtils.Path, nodeIndex), "TIFF", BitDepth.Bpp8);
                pictureCanvasOverlapRepresentative.SaveFile(String.Format("{0}stitching_blending-augmentation_{1}_b_before.tiff", DebugUtils.Path, nodeIndex), "TIFF", BitDepth.Bpp8);
                pictureBlendMaskOverlapRepresentative.SaveFile(String.Format("{0}stitching_blending-augmentation_{1}_w_before.tiff", DebugUtils.Path, nodeIndex), "TIFF", BitDepth.Bpp8);
                pictureBlendMaskCloneRepresentative.SaveFile(String.Format("{0}stitching_blending-augmentation_{1}_z_before.tiff", DebugUtils.Path, nodeIndex), "TIFF", BitDepth.Bpp8);

                pictureImageOverlapRepresentative.Dispose();
                pictureCanvasOverlapRepresentative.Dispose();
                pictureBlendMaskOverlapRepresentative.Dispose();
                pictureBlendMaskCloneRepresentative.Dispose();
            }

            // The crops and the smooth mask are not read once the decompositions exist, so they
            // are freed before blending; on the GPU path this runs inside a Launch with the
            // WithoutLock options, as when they were created.
            if (useGpu)
            {
                GpuProvider.Launch
                (
                    processingOptions,
                    processingInfo,
                    delegate()
                    {
                        ProcessingOptions processingOptionsWithoutLock = processingOptions.WithoutLock();

                        pictureImageOverlap.Dispose(processingOptionsWithoutLock);
                        pictureCanvasOverlap.Dispose(processingOptionsWithoutLock);
                        pictureBlendMaskOverlap.Dispose(processingOptionsWithoutLock);
                        pictureBlendMaskClone.Dispose(processingOptionsWithoutLock);
                    }
                );
            }
            else
            {
                pictureImageOverlap.Dispose();
                pictureCanvasOverlap.Dispose();
                pictureBlendMaskOverlap.Dispose();
                pictureBlendMaskClone.Dispose();
            }

            // Blend overlap areas

            Int32 lastLevel = bandMax - 1;

            // Both paths below write only canvas pixels inside overlapBounds and leave the
            // decompositions unchanged.
            if (useGpu)
            {
                GpuProvider.Launch
                (
                    processingOptions,
                    processingInfo,
                    delegate()
                    {
                        Cudafy.Host.GPGPU device = processingInfo.Device.Gpu;
                        // Unlike the smooth-mask launches, this passes
                        // KernelBlendImagesRegisterCount to GetLaunchInfo.
                        GpuLaunchInfo gpuLaunchInfo = processingInfo.GetLaunchInfo(overlapBounds.Width, overlapBounds.Height, KernelBlendImagesRegisterCount);
                        // The kernels read this array as [left, top, right, bottom] with inclusive
                        // right and bottom, computing width as [2] - [0] + 1.
                        int[] gpuOverlapBounds = device.CopyToDevice<Int32>(overlapBounds.ToArray());
                        // The device buffer holds lastLevel, which is bandMax - 1 and not bandMax;
                        // the kernels treat it as the index of the last level.
                        int[] gpuBandMax = device.CopyToDevice<Int32>(new Int32[] { lastLevel });

                        switch (pictureBitDepth)
                        {
                            case BitDepth.Bpp8:
                                device.Launch
                                (
                                    gpuLaunchInfo.BlocksPerGrid, gpuLaunchInfo.ThreadsPerBlock, KernelMultibandBlenderBlendImages8,
                                    (Byte[, ,])pictureImageOverlapMultiband.Data, (Byte[, ,])pictureCanvasOverlapMultiband.Data, (Byte[, ,])pictureBlendMaskOverlapMultiband.Data, (UInt16[, ,])pictureLabelMask.Data, (Byte[, ,])pictureCanvas.Data, gpuOverlapBounds, gpuBandMax
                                );
                                break;
                            case BitDepth.Bpp16:
                                device.Launch
                                (
                                    gpuLaunchInfo.BlocksPerGrid, gpuLaunchInfo.ThreadsPerBlock, KernelMultibandBlenderBlendImages16,
                                    (UInt16[, ,])pictureImageOverlapMultiband.Data, (UInt16[, ,])pictureCanvasOverlapMultiband.Data, (UInt16[, ,])pictureBlendMaskOverlapMultiband.Data, (UInt16[, ,])pictureLabelMask.Data, (UInt16[, ,])pictureCanvas.Data, gpuOverlapBounds, gpuBandMax
                                );
                                break;
                            case BitDepth.Bpp64:
                                device.Launch
                                (
                                    gpuLaunchInfo.BlocksPerGrid, gpuLaunchInfo.ThreadsPerBlock, KernelMultibandBlenderBlendImages32,
                                    (Single[, , ])pictureImageOverlapMultiband.Data, (Single[, , ])pictureCanvasOverlapMultiband.Data, (Single[, , ])pictureBlendMaskOverlapMultiband.Data, (UInt16[, ,])pictureLabelMask.Data, (Single[, , ])pictureCanvas.Data, gpuOverlapBounds, gpuBandMax
                                );
                                break;
                        }

                        device.Free(gpuOverlapBounds);
                        device.Free(gpuBandMax);
                    }
                );
            }
            else
            {
                // The CPU blend mirrors the kernels: label check first, then a detail sum over
                // levels 0 to lastLevel-1, then the last level, then scale and clamp.
                UInt16[, ,] dataLabelMask = (UInt16[, ,])pictureLabelMask.Data;

                switch (pictureBitDepth)
                {
                    case BitDepth.Bpp8:
                        Byte[, ,] dataCanvased = (Byte[, ,])pictureCanvas.Data;
                        Byte[, ,] dataImageOverlapMultiband = (Byte[, ,])pictureImageOverlapMultiband.Data;
                        Byte[, ,] dataCanvasOverlapMultiband = (Byte[, ,])pictureCanvasOverlapMultiband.Data;
                        Byte[, ,] dataBlendMaskOverlapMultiband = (Byte[, ,])pictureBlendMaskOverlapMultiband.Data;

                        for (Int32 y = 0, imageY = overlapBounds.Top; y < overlapHeight; y++, imageY++)
                        {
                            for (Int32 x = 0, imageX = overlapBounds.Left; x < overlapWidth; x++, imageX++)
                            {
                                UInt16 label = dataLabelMask[0, imageY, imageX];

                                // Labels 0xFFFF, 0x3333 and 0x0000 leave the canvas pixel
                                // untouched; every other label, including the three that set the
                                // smooth mask, is blended.
                                if ((label != 0xFFFF) && (label != 0x3333) && (label != 0x0000))
                                {
                                    for (Int32 plane = 0; plane < pictureChannelCount; plane++)
                                    {
                                        // A signed Int32 is enough here: each term is at most
                                        // 255*255 in size, and differences between levels can be
                                        // negative.
                                        Int32 value = 0;

                                        // Level b contributes its detail, the difference between
                                        // row b*overlapHeight+y and the same row of level b+1,
                                        // weighted by the decomposed mask at level b for the image
                                        // and by 255 minus it for the canvas. With the same mask m
                                        // at every level the differences telescope and the sum
                                        // equals m*image0 + (255-m)*canvas0.
                                        for (Int32 band = 0, bandImageY = y, bandImageYCounter = y + overlapHeight; band < lastLevel; band++, bandImageY += overlapHeight, bandImageYCounter += overlapHeight)
                                        {
                                            Int32 mask = dataBlendMaskOverlapMultiband[0, bandImageY, x];
                                            Int32 invertedMask = 255 - mask;

                                            value += (dataImageOverlapMultiband[plane, bandImageY, x] - dataImageOverlapMultiband[plane, bandImageYCounter, x]) * mask;
                                            value += (dataCanvasOverlapMultiband[plane, bandImageY, x] - dataCanvasOverlapMultiband[plane, bandImageYCounter, x]) * invertedMask;
                                        }

                                        {
                                            // The last level is added whole because there is no
                                            // next level to subtract. With two levels, image
                                            // 200/180, canvas 100/120, mask 255 then 0: 20*255 +
                                            // (-20)*0 + 180*0 + 120*255 = 35700, and 35700/255 =
                                            // 140.
                                            Int32 mask = dataBlendMaskOverlapMultiband[0, (lastLevel * overlapHeight) + y, x];
                                            Int32 invertedMask = 255 - mask;

                                            value += dataImageOverlapMultiband[plane, (lastLevel * overlapHeight) + y, x] * mask;
                                            value += dataCanvasOverlapMultiband[plane, (lastLevel * overlapHeight) + y, x] * invertedMask;
                                        }

                                        // Integer division by 255 truncates toward zero, and the
                                        // clamp brings sums that the signed detail terms pushed
                                        // below 0 or above 255 back into byte range before the
                                        // cast.
                                        dataCanvased[plane, imageY, imageX] = (Byte)Math.Min(Math.Max(value / 255, 0), 255);
                                    }
                                }
                            }
                        }

                        break;
                    case BitDepth.Bpp16:
                        UInt16[, ,] dataCanvasel = (UInt16[, ,])pictureCanvas.Data;
                        UInt16[, ,] dataImageOverlapMultibander = (UInt16[, ,])pictureImageOverlapMultiband.Data;
                        UInt16[, ,] dataCanvasOverlapMultibander = (UInt16[, ,])pictureCanvasOverlapMultiband.Data;
                        UInt16[, ,] dataBlendMaskOverlapMultibander = (UInt16[, ,])pictureBlendMaskOverlapMultiband.Data;

                        for (Int32 y = 0, imageY = overlapBounds.Top; y < overlapHeight; y++, imageY++)
                        {
                            for (Int32 x = 0, imageX = overlapBounds.Left; x < overlapWidth; x++, imageX++)
                            {
                                UInt16 label = dataLabelMask[0, imageY, imageX];

                                if ((label != 0xFFFF) && (label != 0x3333) && (label != 0x0000))
                                {
                                    // Int64 accumulators are needed at 16 bits because one product
                                    // can reach 65535*65535, about 4.29e9, beyond Int32. This
                                    // branch computes exactly planes 2, 1 and 0 instead of looping
                                    // over pictureChannelCount.
                                    Int64 valueRed = 0;
                                    Int64 valueGreen = 0;
                                    Int64 valueBlue = 0;

                                    for (Int32 band = 0, bandImageY = y, bandImageYCounter = y + overlapHeight; band < lastLevel; band++, bandImageY += overlapHeight, bandImageYCounter += overlapHeight)
                                    {
                                        Int64 mask = dataBlendMaskOverlapMultibander[0, bandImageY, x];
                                        // The 16-bit mask weights the image, and its complement to
                                        // 65535 weights the canvas, so the two weights always add
                                        // to 65535.
                                        Int64 invertedMask = 65535L - mask;

                                        valueRed += (dataImageOverlapMultibander[2, bandImageY, x] - dataImageOverlapMultibander[2, bandImageYCounter, x]) * mask;
                                        valueRed += (dataCanvasOverlapMultibander[2, bandImageY, x] - dataCanvasOverlapMultibander[2, bandImageYCounter, x]) * invertedMask;

                                        valueGreen += (dataImageOverlapMultibander[1, bandImageY, x] - dataImageOverlapMultibander[1, bandImageYCounter, x]) * mask;
                                        valueGreen += (dataCanvasOverlapMultibander[1, bandImageY, x] - dataCanvasOverlapMultibander[1, bandImageYCounter, x]) * invertedMask;

                                        valueBlue += (dataImageOverlapMultibander[0, bandImageY, x] - dataImageOverlapMultibander[0, bandImageYCounter, x]) * mask;
                                        valueBlue += (dataCanvasOverlapMultibander[0, bandImageY, x] - dataCanvasOverlapMultibander[0, bandImageYCounter, x]) * invertedMask;
                                    }

                                    {
                                        Int64 mask = dataBlendMaskOverlapMultibander[0, (lastLevel * overlapHeight) + y, x];
                                        Int64 invertedMask = 65535L - mask;

                                        valueRed += dataImageOverlapMultibander[2, (lastLevel * overlapHeight) + y, x] * mask;
                                        valueRed += dataCanvasOverlapMultibander[2, (lastLevel * overlapHeight) + y, x] * invertedMask;

                                        valueGreen += dataImageOverlapMultibander[1, (lastLevel * overlapHeight) + y, x] * mask;
                                        valueGreen += dataCanvasOverlapMultibander[1, (lastLevel * overlapHeight) + y, x] * invertedMask;

                                        valueBlue += dataImageOverlapMultibander[0, (lastLevel * overlapHeight) + y, x] * mask;
                                        valueBlue += dataCanvasOverlapMultibander[0, (lastLevel * overlapHeight) + y, x] * invertedMask;
                                    }

                                    // Dividing by 65535 removes the mask scale; the clamp keeps
                                    // the result in UInt16 range before the cast.
                                    dataCanvasel[2, imageY, imageX] = (UInt16)Math.Min(Math.Max(valueRed / 65535L, 0L), 65535L);
                                    dataCanvasel[1, imageY, imageX] = (UInt16)Math.Min(Math.Max(valueGreen / 65535L, 0L), 65535L);
                                    dataCanvasel[0, imageY, imageX] = (UInt16)Math.Min(Math.Max(valueBlue / 65535L, 0L), 65535L);
                                }
                            }
                        }

                        break;
                    case BitDepth.Bpp64:
                        Single[, ,] dataCanvaseld = (Single[, ,])pictureCanvas.Data;
                        Single[, ,] dataImageOverlapMultiblander = (Single[, ,])pictureImageOverlapMultiband.Data;
                        Single[, ,] dataCanvasOverlapMultiblander = (Single[, ,])pictureCanvasOverlapMultiband.Data;
                        Single[, ,] dataBlendMaskOverlapMultiblander = (Single[, ,])pictureBlendMaskOverlapMultiband.Data;

                        for (Int32 y = 0, imageY = overlapBounds.Top; y < overlapHeight; y++, imageY++)
                        {
                            for (Int32 x = 0, imageX = overlapBounds.Left; x < overlapWidth; x++, imageX++)
                            {
                                UInt16 label = dataLabelMask[0, imageY, imageX];

                                if ((label != 0xFFFF) && (label != 0x3333) && (label != 0x0000))
                                {
                                    // Bpp64 pictures hold Single samples, and the mask is in 0 to
                                    // 1, so the sums need no rescaling and are only clamped to
                                    // 0..1 below.
                                    Single valueRed = 0;
                                    Single valueGreen = 0;
                                    Single valueBlue = 0;

                                    for (Int32 band = 0, bandImageY = y, bandImageYCounter = y + overlapHeight; band < lastLevel; band++, bandImageY += overlapHeight, bandImageYCounter += overlapHeight)
                                    {
                                        Single mask = dataBlendMaskOverlapMultiblander[0, bandImageY, x];
                                        Single invertedMask = 1f - mask;

                                        valueRed += (dataImageOverlapMultiblander[2, bandImageY, x] - dataImageOverlapMultiblander[2, bandImageYCounter, x]) * mask;
                                        valueRed += (dataCanvasOverlapMultiblander[2, bandImageY, x] - dataCanvasOverlapMultiblander[2, bandImageYCounter, x]) * invertedMask;

                                        valueGreen += (dataImageOverlapMultiblander[1, bandImageY, x] - dataImageOverlapMultiblander[1, bandImageYCounter, x]) * mask;
                                        valueGreen += (dataCanvasOverlapMultiblander[1, bandImageY, x] - dataCanvasOverlapMultiblander[1, bandImageYCounter, x]) * invertedMask;

                                        valueBlue += (dataImageOverlapMultiblander[0, bandImageY, x] - dataImageOverlapMultiblander[0, bandImageYCounter, x]) * mask;
                                        valueBlue += (dataCanvasOverlapMultiblander[0, bandImageY, x] - dataCanvasOverlapMultiblander[0, bandImageYCounter, x]) * invertedMask;
                                    }

                                    {
                                        Single mask = dataBlendMaskOverlapMultiblander[0, (lastLevel * overlapHeight) + y, x];
                                        Single invertedMask = 1f - mask;

                                        valueRed += dataImageOverlapMultiblander[2, (lastLevel * overlapHeight) + y, x] * mask;
                                        valueRed += dataCanvasOverlapMultiblander[2, (lastLevel * overlapHeight) + y, x] * invertedMask;

                                        valueGreen += dataImageOverlapMultiblander[1, (lastLevel * overlapHeight) + y, x] * mask;
                                        valueGreen += dataCanvasOverlapMultiblander[1, (lastLevel * overlapHeight) + y, x] * invertedMask;

                                        valueBlue += dataImageOverlapMultiblander[0, (lastLevel * overlapHeight) + y, x] * mask;
                                        valueBlue += dataCanvasOverlapMultiblander[0, (lastLevel * overlapHeight) + y, x] * invertedMask;
                                    }

                                    dataCanvaseld[2, imageY, imageX] = Math.Min(Math.Max(valueRed, 0f), 1f);
                                    dataCanvaseld[1, imageY, imageX] = Math.Min(Math.Max(valueGreen, 0f), 1f);
                                    dataCanvaseld[0, imageY, imageX] = Math.Min(Math.Max(valueBlue, 0f), 1f);
                                }
                            }
                        }

                        break;
                }
            }

            // The decompositions are freed only after the blend has written the canvas; the
            // canvas, image, label mask and blend mask passed in are not disposed here.
            if (useGpu)
            {
                GpuProvider.Launch
                (
                    processingOptions,
                    processingInfo,
                    delegate()
                    {
                        ProcessingOptions processingOptionsWithoutLock = processingOptions.WithoutLock();

                        pictureImageOverlapMultiband.Dispose(processingOptionsWithoutLock);
                        pictureCanvasOverlapMultiband.Dispose(processingOptionsWithoutLock);
                        pictureBlendMaskOverlapMultiband.Dispose(processingOptionsWithoutLock);
                    }
                );
            }
            else
            {
                pictureImageOverlapMultiband.Dispose();
                pictureCanvasOverlapMultiband.Dispose();
                pictureBlendMaskOverlapMultiband.Dispose();
            }
        }

        /// <summary>
        /// GPU form of the 8-bit CPU blend, one thread per overlap pixel, with x and y taken from
        /// thread and block indices. It loops over every plane of the image decomposition, skips
        /// the same three labels and clamps the same way.
        /// </summary>
        [Cudafy.Cudafy]
        public static void KernelMultibandBlenderBlendImages8(Cudafy.GThread thread, Byte[, ,] dataImageOverlapMultiband, Byte[, ,] dataCanvasOverlapMultiband, Byte[, ,] dataBlendMaskOverlapMultiband, UInt16[, ,] dataLabelMask, Byte[, ,] dataCanvas, Int32[] overlapBounds, Int32[] bandMax)
        {
            Int32 x = thread.threadIdx.x + (thread.blockDim.x * thread.blockIdx.x);
            Int32 y = thread.threadIdx.y + (thread.blockDim.y * thread.blockIdx.y);
            // Arrays are laid out [plane, y, x], so dimension 0 is the plane count.
            Int32 planeCount = dataImageOverlapMultiband.GetLength(0);
            // Inclusive bounds give the size: left 10 and right 19 yield a width of 10.
            Int32 overlapWidth = overlapBounds[2] - overlapBounds[0] + 1;
            Int32 overlapHeight = overlapBounds[3] - overlapBounds[1] + 1;

            // The grid can be larger than the overlap, so these extra threads must return before
            // indexing the arrays.
            if (x >= overlapWidth || y >= overlapHeight)
            {
                return;
            }

            Int32 imageX = x + overlapBounds[0];
            Int32 imageY = y + overlapBounds[1];
            // The label mask is read at canvas coordinates, found by adding the overlap's left and
            // top to the local position.
            UInt16 label = dataLabelMask[0, imageY, imageX];

            if (label != 0xFFFF && label != 0x3333 && label != 0x0000)
            {
                // bandMax[0] holds the last level's index, so the loop covers levels 0 to
                // lastLevel-1 and the last level is added separately.
                Int32 lastLevel = bandMax[0];

                for (Int32 plane = 0; plane < planeCount; plane++)
                {
                    Int32 value = 0;

                    for (Int32 band = 0, bandImageY = y, bandImageYCounter = y + overlapHeight; band < lastLevel; band++, bandImageY += overlapHeight, bandImageYCounter += overlapHeight)
                    {
                        Int32 mask = dataBlendMaskOverlapMultiband[0, bandImageY, x];
                        Int32 invertedMask = 255 - mask;

                        value += (dataImageOverlapMultiband[plane, bandImageY, x] - dataImageOverlapMultiband[plane, bandImageYCounter, x]) * mask;
                        value += (dataCanvasOverlapMultiband[plane, bandImageY, x] - dataCanvasOverlapMultiband[plane, bandImageYCounter, x]) * invertedMask;
                    }

                    {
                        Int32 mask = dataBlendMaskOverlapMultiband[0, (((lastLevel) * overlapHeight)) + y, x];
                        Int32 invertedMask = 255 - mask;

                        value += dataImageOverlapMultiband[plane, (lastLevel * overlapHeight) + y, x] * mask;
                        value += dataCanvasOverlapMultiband[plane, (lastLevel * overlapHeight) + y, x] * invertedMask;
                    }

                    // value/255 is an integer division done before the Single conversion, so the
                    // fraction is dropped as on the CPU, then the result is clamped to 0..255.
                    dataCanvas[plane, imageY, imageX] = (Byte)Cudafy.GMath.Min(Cudafy.GMath.Max((Single)(value / 255), 0f), 255f);
                }
            }
        }

        /// <summary>
        /// 16-bit blend kernel; Int64 accumulation keeps mask products up to 65535*65535 from
        /// overflowing, and unlike the 16-bit CPU branch it loops over every plane of the
        /// decomposition.
        /// </summary>
        [Cudafy.Cudafy]
        public static void KernelMultibandBlenderBlendImages16(Cudafy.GThread thread, UInt16[, ,] dataImageOverlapMultiband, UInt16[, ,] dataCanvasOverlapMultiband, UInt16[, ,] dataBlendMaskOverlapMultiband, UInt16[, ,] dataLabelMask, UInt16[, ,] dataCanvas, Int32[] overlapBounds, Int32[] bandMax)
        {
            Int32 x = thread.threadIdx.x + (thread.blockDim.x * thread.blockIdx.x);
            Int32 y = thread.threadIdx.y + (thread.blockDim.y * thread.blockIdx.y);
            Int32 planeCount = dataImageOverlapMultiband.GetLength(0);
            Int32 overlapWidth = overlapBounds[2] - overlapBounds[0] + 1;
            Int32 overlapHeight = overlapBounds[3] - overlapBounds[1] + 1;

            if (x >= overlapWidth || y >= overlapHeight)
            {
                return;
            }

            Int32 imageX = x + overlapBounds[0];
            Int32 imageY = y + overlapBounds[1];
            UInt16 label = dataLabelMask[0, imageY, imageX];

            if (label != 0xFFFF && label != 0x3333 && label != 0x0000)
            {
                Int32 lastLevel = bandMax[0];
                Int64 mask;
                Int64 invertedMask;

                for (Int32 plane = 0; plane < planeCount; plane++)
                {
                    Int64 value = 0;

                    for (Int32 band = 0, bandImageY = y, bandImageYCounter = y + overlapHeight; band < lastLevel; band++, bandImageY += overlapHeight, bandImageYCounter += overlapHeight)
                    {
                        mask = dataBlendMaskOverlapMultiband[0, bandImageY, x];
                        invertedMask = 65535L - mask;

                        value += (dataImageOverlapMultiband[plane, bandImageY, x] - dataImageOverlapMultiband[plane, bandImageYCounter, x]) * mask;
                        value += (dataCanvasOverlapMultiband[plane, bandImageY, x] - dataCanvasOverlapMultiband[plane, bandImageYCounter, x]) * invertedMask;
                    }

                    mask = dataBlendMaskOverlapMultiband[0, (((lastLevel) * overlapHeight)) + y, x];
                    invertedMask = 65535L - mask;

                    value += dataImageOverlapMultiband[plane, (lastLevel * overlapHeight) + y, x] * mask;
                    value += dataCanvasOverlapMultiband[plane, (lastLevel * overlapHeight) + y, x] * invertedMask;

                    // The division by 65535 happens in Int64 before the Single conversion; the
                    // clamp then bounds the value to 0..65535 before the UInt16 cast.
                    dataCanvas[plane, imageY, imageX] = (UInt16)Cudafy.GMath.Min(Cudafy.GMath.Max((Single)(value / 65535L), 0f), 65535f);
                }
            }
        }

        /// <summary>
        /// Single kernel launched for Bpp64 pictures: masks are in 0 to 1, the canvas weight is 1
        /// minus the mask, and the sum is clamped to 0..1 without any division.
        /// </summary>
        [Cudafy.Cudafy]
        public static void KernelMultibandBlenderBlendImages32(Cudafy.GThread thread, Single[, ,] dataImageOverlapMultiband, Single[, ,] dataCanvasOverlapMultiband, Single[, ,] dataBlendMaskOverlapMultiband, UInt16[, ,] dataLabelMask, Single[, ,] dataCanvas, Int32[] overlapBounds, Int32[] bandMax)
        {
            Int32 x = thread.threadIdx.x + (thread.blockDim.x * thread.blockIdx.x);
            Int32 y = thread.threadIdx.y + (thread.blockDim.y * thread.blockIdx.y);
            Int32 planeCount = dataImageOverlapMultiband.GetLength(0);
            Int32 overlapWidth = overlapBounds[2] - overlapBounds[0] + 1;
            Int32 overlapHeight = overlapBounds[3] - overlapBounds[1] + 1;

            if (x >= overlapWidth || y >= overlapHeight)
            {
                return;
            }

            Int32 imageX = x + overlapBounds[0];
            Int32 imageY = y + overlapBounds[1];
            UInt16 label = dataLabelMask[0, imageY, imageX];

            if (label != 0xFFFF && label != 0x3333 && label != 0x0000)
            {
                Int32 lastLevel = bandMax[0];
                Single mask;
                Single invertedMask;

                for (Int32 plane = 0; plane < planeCount; plane++)
                {
                    Single value = 0;

                    for (Int32 band = 0, bandImageY = y, bandImageYCounter = y + overlapHeight; band < lastLevel; band++, bandImageY += overlapHeight, bandImageYCounter += overlapHeight)
                    {
                        mask = dataBlendMaskOverlapMultiband[0, bandImageY, x];
                        invertedMask = 1.0f - mask;

                        value += (dataImageOverlapMultiband[plane, bandImageY, x] - dataImageOverlapMultiband[plane, bandImageYCounter, x]) * mask;
                        value += (dataCanvasOverlapMultiband[plane, bandImageY, x] - dataCanvasOverlapMultiband[plane, bandImageYCounter, x]) * invertedMask;
                    }

                    mask = dataBlendMaskOverlapMultiband[0, (((lastLevel) * overlapHeight)) + y, x];
                    invertedMask = 1.0f - mask;

                    value += dataImageOverlapMultiband[plane, (lastLevel * overlapHeight) + y, x] * mask;
                    value += dataCanvasOverlapMultiband[plane, (lastLevel * overlapHeight) + y, x] * invertedMask;

                    dataCanvas[plane, imageY, imageX] = Cudafy.GMath.Min(Cudafy.GMath.Max(value, 0f), 1f);
                }
            }
        }

        /// <summary>
        /// Device form of the CPU smooth-mask loop: each thread maps its overlap-local pixel to
        /// canvas coordinates through offset [left, top], reads the label and writes 255 for the
        /// three selected labels and 0 otherwise.
        /// </summary>
        [Cudafy.Cudafy]
        public static void KernelMultibandBlenderCreateSmoothMask8(Cudafy.GThread thread, UInt16[, ,] dataLabelMask, Byte[, ,] dataSmoothMask, Int32[] offset)
        {
            Int32 x = thread.threadIdx.x + (thread.blockDim.x * thread.blockIdx.x);
            Int32 y = thread.threadIdx.y + (thread.blockDim.y * thread.blockIdx.y);
            // Width and height come from the smooth mask ([plane, y, x] layout), so threads past
            // the overlap return early.
            Int32 width = dataSmoothMask.GetLength(2);
            Int32 height = dataSmoothMask.GetLength(1);

            if (x >= width || y >= height)
            {
                return;
            }

            UInt16 label = dataLabelMask[0, y + offset[1], x + offset[0]];

            dataSmoothMask[0, y, x] = (label == 0x9999 || label == 0xCCCC || label == 0x6666) ? Byte.MaxValue : (Byte)0;
        }

        /// <summary>
        /// Same as the 8-bit smooth-mask kernel, writing 65535 for the three selected labels and 0
        /// otherwise.
        /// </summary>
        [Cudafy.Cudafy]
        public static void KernelMultibandBlenderCreateSmoothMask16(Cudafy.GThread thread, UInt16[, ,] dataLabelMask, UInt16[, ,] dataSmoothMask, Int32[] offset)
        {
            Int32 x = thread.threadIdx.x + (thread.blockDim.x * thread.blockIdx.x);
            Int32 y = thread.threadIdx.y + (thread.blockDim.y * thread.blockIdx.y);
            Int32 width = dataSmoothMask.GetLength(2);
            Int32 height = dataSmoothMask.GetLength(1);

            if (x >= width || y >= height)
            {
                return;
            }

            UInt16 label = dataLabelMask[0, y + offset[1], x + offset[0]];

            dataSmoothMask[0, y, x] = (label == 0x9999 || label == 0xCCCC || label == 0x6666) ? UInt16.MaxValue : (UInt16)0;
        }

        /// <summary>
        /// Same as the 8-bit smooth-mask kernel, writing 1 or 0 into the Single mask used for Bpp64
        /// pictures.
        /// </summary>
        [Cudafy.Cudafy]
        public static void KernelMultibandBlenderCreateSmoothMask32(Cudafy.GThread thread, UInt16[, ,] dataLabelMask, Single[, ,] dataSmoothMask, Int32[] offset)
        {
            Int32 x = thread.threadIdx.x + (thread.blockDim.x * thread.blockIdx.x);
            Int32 y = thread.threadIdx.y + (thread.blockDim.y * thread.blockIdx.y);
            Int32 width = dataSmoothMask.GetLength(2);
            Int32 height = dataSmoothMask.GetLength(1);

            if (x >= width || y >= height)
            {
                return;
            }

            UInt16 label = dataLabelMask[0, y + offset[1], x + offset[0]];

            dataSmoothMask[0, y, x] = (label == 0x9999 || label == 0xCCCC || label == 0x6666) ? 1f : 0f;
        }
    }
}
