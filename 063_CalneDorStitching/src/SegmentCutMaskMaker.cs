/*
 * Decides, for each pixel of the label mask inside the given bounds whose value is 39321, whether
 * the blend mask there gets full value or zero, by cutting a graph of image segments.
 * UpdateBlendMask copies that region of the image and canvas into local pictures and may smooth
 * them. It then builds an 8-bit compound picture that is bright where image and canvas agree, may
 * smooth it, and splits it into watershed segments. Segments become graph nodes, and neighbouring
 * segments get edges weighted by the colour difference along their shared boundary, stored in a
 * map keyed by CreateKey and read back with ParseKey. Segments get Source or Sink constraints from
 * votes in other label-mask values, a Boykov-Kolmogorov max flow runs, and the resulting node
 * labels are written into the blend mask; SaveLabelMap draws the graph for debug output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MathNet.Numerics;

using CalneDor.Base;
using CalneDor.Core;
using CalneDor.Core.Debug;
using CalneDor.Core.Jobs;
using CalneDor.Core.Gpu;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Base.Imaging.Commands;
using CalneDor.Base.Imaging.Jobs;
using CalneDor.Base.Imaging.Transforms;
using CalneDor.Base.Math;
using CalneDor.Base.Math.Graphs;

using Color = CalneDor.Base.ColorManagement.Color;


namespace CalneDor.Stitching
{
    /// <summary>
    /// Represents a mask maker that makes mask using segment cut.
    /// </summary>
    public sealed class SegmentCutMaskMaker : MaskMaker
    {
        #region Methods

        /// <summary>
        /// Updates blend mask.
        /// </summary>
        /// <param name="data">User data.</param>
        /// <param name="nodeIndex">Node index.</param>
        /// <param name="componentIndex">Component index.</param>
        /// <param name="pictureImage">Image picture.</param>
        /// <param name="pictureCanvas">Canvas picture.</param>
        /// <param name="pictureLabelMask">Label mask picture.</param>
        /// <param name="pictureBlendMask">Blend mask picture.</param>
        /// <param name="overlapBounds">Overlapping bounds.</param>
        /// <param name="processingOptions">Processing options.</param>
        /// <param name="processingInfo">GPU processing info object.</param>
        protected override void UpdateBlendMask(object data, int nodeIndex, int componentIndex,
            SpatialPicture pictureImage, SpatialPicture pictureCanvas, SpatialPicture pictureLabelMask, SpatialPicture pictureBlendMask,
            IntegerBounds overlapBounds, ProcessingOptions processingOptions, GpuProcessingInfo processingInfo)
        {
            // Validates data against SegmentCutMaskMakerData before the cast on the next line. Its
            // two sigmas control the optional pre-smoothing and segmentation smoothing passes.
            CalneDor.Core.Checks.CheckType(data, typeof(SegmentCutMaskMakerData), false);

            SegmentCutMaskMakerData maskMakerData = (SegmentCutMaskMakerData)data;
            // The label mask is read as 16-bit whatever the image bit depth, only its plane 0 is
            // used, and it is indexed with absolute picture coordinates, unlike the local working
            // pictures below.
            ushort[,,] labelMaskData = (ushort[,,])pictureLabelMask.Data;

            // Plane count, colour space and bit depth come from the image only and are reused for
            // the canvas, the local copies and every typed cast below, so the canvas data must
            // have the same array type and layout for those casts and indexes to work.
            int planes = pictureImage.Planes;
            ColorSpace colorSpace = pictureImage.ColorSpace;
            BitDepth bitDepth = pictureImage.BitDepth;

            CalneDor.Base.Checks.CheckPlanes(planes, 1, 3);
            // Only 8-bit, 16-bit and 32-bit float data pass; each bit-depth switch below has a
            // branch for exactly these three.
            CalneDor.Base.Checks.CheckBitDepth(bitDepth, BitDepth.Bpp8, BitDepth.Bpp16, BitDepth.Bpp32);

            #region Creating Image and Canvas Pictures

            // The working pictures cover only overlapBounds: local (yInd, xInd) is full-size
            // (overlapBounds.Top + yInd, overlapBounds.Left + xInd). For example with Left 100 and
            // Top 40, local [0, 0] is full [40, 100] in [y, x] order.
            int width = overlapBounds.Width;
            int height = overlapBounds.Height;
            SpatialPicture pictureImage2 = new SpatialPicture(colorSpace, bitDepth, width, height);
            SpatialPicture pictureCanvas2 = new SpatialPicture(colorSpace, bitDepth, width, height);
            // pictureOverlapMask is single-plane Gray at the image's bit depth, so its full value
            // is 255, 65535 or 1 depending on the branch, and every later test against it uses the
            // matching constant.
            SpatialPicture pictureOverlapMask = new SpatialPicture(ColorSpace.Gray, bitDepth, width, height);

            // Each branch copies image and canvas samples, on all planes, only where the label
            // mask equals 39321; other samples of the copies are not written here. It then sets
            // the overlap mask to full value at those same pixels and to 0 elsewhere in the
            // bounds.
            switch (bitDepth)
            {
                #region U8

                case BitDepth.Bpp8:
                    {
                        byte[,,] imageData = (byte[,,])pictureImage.Data;
                        byte[,,] canvasData = (byte[,,])pictureCanvas.Data;
                        byte[,,] imageData2 = (byte[,,])pictureImage2.Data;
                        byte[,,] canvasData2 = (byte[,,])pictureCanvas2.Data;

                        // Preparing Image and Canvas pictures.
                        for (int plane = 0; plane < planes; plane++)
                            for (int yInd = 0, y = overlapBounds.Top; yInd < height; yInd++, y++)
                                for (int xInd = 0, x = overlapBounds.Left; xInd < width; xInd++, x++)
                                    if (labelMaskData[0, y, x] == 39321)
                                    {
                                        imageData2[plane, yInd, xInd] = imageData[plane, y, x];
                                        canvasData2[plane, yInd, xInd] = canvasData[plane, y, x];
                                    }

                        byte[,,] overlapMaskData = (byte[,,])pictureOverlapMask.Data;

                        for (int yInd = 0, y = overlapBounds.Top; yInd < height; yInd++, y++)
                            for (int xInd = 0, x = overlapBounds.Left; xInd < width; xInd++, x++)
                                overlapMaskData[0, yInd, xInd] = (labelMaskData[0, y, x] == 39321) ? (byte)255 : (byte)0;

                        break;
                    }

                #endregion

                #region U16

                // Same steps as the 8-bit branch, with ushort.MaxValue (65535) as the full mask
                // value.
                case BitDepth.Bpp16:
                    {
                        ushort[,,] imageData = (ushort[,,])pictureImage.Data;
                        ushort[,,] canvasData = (ushort[,,])pictureCanvas.Data;
                        ushort[,,] imageData2 = (ushort[,,])pictureImage2.Data;
                        ushort[,,] canvasData2 = (ushort[,,])pictureCanvas2.Data;

                        // Preparing Image and Canvas pictures.
                        for (int plane = 0; plane < planes; plane++)
                            for (int yInd = 0, y = overlapBounds.Top; yInd < height; yInd++, y++)
                                for (int xInd = 0, x = overlapBounds.Left; xInd < width; xInd++, x++)
                                    if (labelMaskData[0, y, x] == 39321)
                                    {
                                        imageData2[plane, yInd, xInd] = imageData[plane, y, x];
                                        canvasData2[plane, yInd, xInd] = canvasData[plane, y, x];
                                    }

                        ushort[,,] overlapMaskData = (ushort[,,])pictureOverlapMask.Data;

                        for (int yInd = 0, y = overlapBounds.Top; yInd < height; yInd++, y++)
                            for (int xInd = 0, x = overlapBounds.Left; xInd < width; xInd++, x++)
                                overlapMaskData[0, yInd, xInd] = (labelMaskData[0, y, x] == 39321) ? ushort.MaxValue : (ushort)0;

                        break;
                    }

                #endregion

                #region F32

                // Same steps for float data, where the full mask value is 1. Later exact
                // comparisons with 1 and 0 work because only these two constants are written into
                // this mask.
                case BitDepth.Bpp32:
                    {
                        float[,,] imageData = (float[,,])pictureImage.Data;
                        float[,,] canvasData = (float[,,])pictureCanvas.Data;
                        float[,,] imageData2 = (float[,,])pictureImage2.Data;
                        float[,,] canvasData2 = (float[,,])pictureCanvas2.Data;

                        // Preparing Image and Canvas pictures.
                        for (int plane = 0; plane < planes; plane++)
                            for (int yInd = 0, y = overlapBounds.Top; yInd < height; yInd++, y++)
                                for (int xInd = 0, x = overlapBounds.Left; xInd < width; xInd++, x++)
                                    if (labelMaskData[0, y, x] == 39321)
                                    {
                                        imageData2[plane, yInd, xInd] = imageData[plane, y, x];
                                        canvasData2[plane, yInd, xInd] = canvasData[plane, y, x];
                                    }

                        float[,,] overlapMaskData = (float[,,])pictureOverlapMask.Data;

                        for (int yInd = 0, y = overlapBounds.Top; yInd < height; yInd++, y++)
                            for (int xInd = 0, x = overlapBounds.Left; xInd < width; xInd++, x++)
                                overlapMaskData[0, yInd, xInd] = (labelMaskData[0, y, x] == 39321) ? 1 : 0;

                        break;
                    }

                #endregion
            }

            // Optional pre-smoothing, skipped when PreSmoothingSigma is not above
            // Precision.DoublePrecision, for example 0. The same Gaussian job runs twice, first on
            // the image copy, then on the canvas copy. Each run takes pictureOverlapMask as its
            // second input and writes the result back into the picture it smoothed.
            if (maskMakerData.PreSmoothingSigma > Precision.DoublePrecision)
            {
                // The radius is derived from the sigma by ConvolutionKernel.GetRadius. One kernel
                // and one job data object serve both runs.
                double radius = ConvolutionKernel.GetRadius(maskMakerData.PreSmoothingSigma);
                ConvolutionKernel gaussianKernel = ConvolutionKernel.Create(ConvolutionKernelType.Gaussian2D, radius);
                ConvolutionJobData convolutionJobData = new ConvolutionJobData(gaussianKernel, true);

                // One Spatial2D job instance is reused, with its inputs and outputs reassigned
                // before the second Start.
                ConvolutionJob convolutionJob = ConvolutionJob.FromConvolutionMethod(ConvolutionMethod.Spatial2D);
                convolutionJob.SetInputPictures(pictureImage2, pictureOverlapMask);
                convolutionJob.SetOutputPictures(pictureImage2);

                JobStatusInfo jsi = convolutionJob.Start(convolutionJobData);

                // An aborted job reports Aborted through UpdateStatus and returns before any blend
                // mask pixel is written. Any status other than Completed throws.
                if (jsi.Status == JobStatus.Aborted)
                {
                    base.UpdateStatus(JobStatus.Aborted, "");
                    return;
                }
                else if (jsi.Status != JobStatus.Completed) // Paranoid checking.
                    throw new ApplicationException(Strings.Error);

                // The canvas copy is smoothed only after the image run has completed, so an abort
                // during the first run leaves the canvas copy unsmoothed.
                convolutionJob.SetInputPictures(pictureCanvas2, pictureOverlapMask);
                convolutionJob.SetOutputPictures(pictureCanvas2);
                jsi = convolutionJob.Start(convolutionJobData);

                if (jsi.Status == JobStatus.Aborted)
                {
                    base.UpdateStatus(JobStatus.Aborted, "");
                    return;
                }
                else if (jsi.Status != JobStatus.Completed) // Paranoid checking.
                    throw new ApplicationException(Strings.Error);

                // At debug level High the smoothed image, canvas and overlap mask are saved as
                // 8-bit PNG files named from nodeIndex and componentIndex. This happens only when
                // pre-smoothing ran.
                if (DebugUtils.GetLevel(typeof(MaskMaker)) == DebugLevel.High)
                {
                    ((Picture)pictureImage2).SaveFile(string.Format(Strings.DebugPathSegmentCutImage, DebugUtils.Path, nodeIndex, componentIndex), Strings.ImageFormatPng,
                        BitDepth.Bpp8, null, null);
                    ((Picture)pictureCanvas2).SaveFile(string.Format(Strings.DebugPathSegmentCutCanvas, DebugUtils.Path, nodeIndex, componentIndex), Strings.ImageFormatPng,
                        BitDepth.Bpp8, null, null);
                    ((Picture)pictureOverlapMask).SaveFile(string.Format(Strings.DebugPathSegmentCutOverlapMask, DebugUtils.Path, nodeIndex, componentIndex), Strings.ImageFormatPng,
                        BitDepth.Bpp8, null, null);
                }
            }

            #endregion

            #region Building Compound Image

            // The compound picture is always 8-bit Gray, whatever the input depth, and it is the
            // watershed input. Inside the 39321 region it holds full value minus the absolute
            // image-canvas difference, converted to 8 bits, so agreement is bright and
            // disagreement is dark. Outside the region it is 255.
            SpatialPicture pictureCompound = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp8, width, height);
            byte[,,] compoundMaskData = (byte[,,])pictureCompound.Data;

            // Plane counts other than 1 and 3 match no case here and leave pictureCompound as
            // created. The energy switch further down throws for them.
            switch (planes)
            {
                #region Single Plane

                case 1:
                    switch (bitDepth)
                    {
                        #region U8

                        case BitDepth.Bpp8:
                            {
                                byte[,,] imageData = (byte[,,])pictureImage2.Data;
                                byte[,,] canvasData = (byte[,,])pictureCanvas2.Data;
                                byte[,,] overlapMaskData = (byte[,,])pictureOverlapMask.Data;

                                // Example: image 200 and canvas 150 give 255 - 50 = 205, and equal
                                // samples give 255. Both operands are bytes, so the result stays
                                // within 0..255 and the byte cast does not wrap.
                                for (int y = 0; y < height; y++)
                                    for (int x = 0; x < width; x++)
                                        if (overlapMaskData[0, y, x] == 255)
                                            compoundMaskData[0, y, x] = (byte)(0xFF - Math.Abs(imageData[0, y, x] - canvasData[0, y, x]));
                                        else
                                            compoundMaskData[0, y, x] = 0xFF;

                                break;
                            }

                        #endregion

                        #region U16

                        case BitDepth.Bpp16:
                            {
                                ushort[,,] imageData = (ushort[,,])pictureImage2.Data;
                                ushort[,,] canvasData = (ushort[,,])pictureCanvas2.Data;
                                ushort[,,] overlapMaskData = (ushort[,,])pictureOverlapMask.Data;

                                // The difference is formed in int, so 65535 minus it stays within
                                // 0..65535 before Color.GetValue8 reduces it to the 8-bit compound
                                // range.
                                for (int y = 0; y < height; y++)
                                    for (int x = 0; x < width; x++)
                                        if (overlapMaskData[0, y, x] == 65535)
                                            compoundMaskData[0, y, x] = Color.GetValue8((ushort)(65535 - Math.Abs(imageData[0, y, x] - canvasData[0, y, x])));
                                        else
                                            compoundMaskData[0, y, x] = 0xFF;

                                break;
                            }

                        #endregion

                        #region F32

                        case BitDepth.Bpp32:
                            {
                                float[,,] imageData = (float[,,])pictureImage2.Data;
                                float[,,] canvasData = (float[,,])pictureCanvas2.Data;
                                float[,,] overlapMaskData = (float[,,])pictureOverlapMask.Data;

                                // 1 minus the absolute float difference goes to Color.GetValue8.
                                // For example, samples 0.8 and 0.6 give 0.8 before conversion.
                                for (int y = 0; y < height; y++)
                                    for (int x = 0; x < width; x++)
                                        if (overlapMaskData[0, y, x] == 1)
                                            compoundMaskData[0, y, x] = Color.GetValue8(1 - Math.Abs(imageData[0, y, x] - canvasData[0, y, x]));
                                        else
                                            compoundMaskData[0, y, x] = 0xFF;

                                break;
                            }

                        #endregion
                    }

                    break;

                #endregion

                #region Three Planes

                // With three planes, each image and canvas pixel is converted to Gray by a
                // transform built once per branch, and the compound value uses only the first
                // channel of the converted colours.
                case 3:
                    switch (bitDepth)
                    {
                        #region U8

                        case BitDepth.Bpp8:
                            {
                                byte[,,] imageData = (byte[,,])pictureImage2.Data;
                                byte[,,] canvasData = (byte[,,])pictureCanvas2.Data;
                                byte[,,] overlapMaskData = (byte[,,])pictureOverlapMask.Data;

                                Action<Color8, Color8> colorSpaceTransform = ColorSpaceTransform.CreateTransform8(colorSpace, ColorSpace.Gray);
                                // Scratch colours are allocated once and overwritten for every
                                // pixel, so the loop creates no objects. The transform is called
                                // with source then destination, and the destinations are read
                                // afterwards.
                                Color8 colorSrc1 = new Color8(ColorSpace.Rgb), colorDst1 = new Color8(ColorSpace.Rgb);
                                Color8 colorSrc2 = new Color8(ColorSpace.Rgb), colorDst2 = new Color8(ColorSpace.Rgb);

                                for (int y = 0; y < height; y++)
                                    for (int x = 0; x < width; x++)
                                        if (overlapMaskData[0, y, x] == 0xFF)
                                        {
                                            colorSrc1.Channel1 = imageData[0, y, x];
                                            colorSrc1.Channel2 = imageData[1, y, x];
                                            colorSrc1.Channel3 = imageData[2, y, x];

                                            colorSrc2.Channel1 = canvasData[0, y, x];
                                            colorSrc2.Channel2 = canvasData[1, y, x];
                                            colorSrc2.Channel3 = canvasData[2, y, x];

                                            colorSpaceTransform(colorSrc1, colorDst1);
                                            colorSpaceTransform(colorSrc2, colorDst2);

                                            // Same 255-minus-difference rule as the single-plane
                                            // case, applied to the Gray values. For example, Gray
                                            // 90 against 60 gives 225.
                                            compoundMaskData[0, y, x] = (byte)(0xFF - Math.Abs(colorDst1.Channel1 - colorDst2.Channel1));
                                        }
                                        else
                                            compoundMaskData[0, y, x] = 0xFF;

                                break;
                            }

                        #endregion

                        #region U16

                        case BitDepth.Bpp16:
                            {
                                ushort[,,] imageData = (ushort[,,])pictureImage2.Data;
                                ushort[,,] canvasData = (ushort[,,])pictureCanvas2.Data;
                                ushort[,,] overlapMaskData = (ushort[,,])pictureOverlapMask.Data;

                                // 16-bit variant: Color16 exposes Component1..3 instead of
                                // Channel1..3, and the 65535-based value is reduced with
                                // Color.GetValue8 as in the single-plane branch.
                                Action<Color16, Color16> colorSpaceTransform = ColorSpaceTransform.CreateTransform16(colorSpace, ColorSpace.Gray);
                                Color16 colorSrc1 = new Color16(ColorSpace.Rgb), colorDst1 = new Color16(ColorSpace.Rgb);
                                Color16 colorSrc2 = new Color16(ColorSpace.Rgb), colorDst2 = new Color16(ColorSpace.Rgb);

                                for (int y = 0; y < height; y++)
                                    for (int x = 0; x < width; x++)
                                        if (overlapMaskData[0, y, x] == 65535)
                                        {
                                            colorSrc1.Component1 = imageData[0, y, x];
                                            colorSrc1.Component2 = imageData[1, y, x];
                                            colorSrc1.Component3 = imageData[2, y, x];

                                            colorSrc2.Component1 = canvasData[0, y, x];
                                            colorSrc2.Component2 = canvasData[1, y, x];
                                            colorSrc2.Component3 = canvasData[2, y, x];

                                            colorSpaceTransform(colorSrc1, colorDst1);
                                            colorSpaceTransform(colorSrc2, colorDst2);

                                            compoundMaskData[0, y, x] = Color.GetValue8((ushort)(65535 - Math.Abs(colorDst1.Component1 - colorDst2.Component1)));
                                        }
                                        else
                                            compoundMaskData[0, y, x] = 0xFF;

                                break;
                            }

                        #endregion

                        #region F32

                        case BitDepth.Bpp32:
                            {
                                float[,,] imageData = (float[,,])pictureImage2.Data;
                                float[,,] canvasData = (float[,,])pictureCanvas2.Data;
                                float[,,] overlapMaskData = (float[,,])pictureOverlapMask.Data;

                                // Float variant: 1 minus the Gray difference is reduced with
                                // Color.GetValue8.
                                Action<Color32, Color32> colorSpaceTransform = ColorSpaceTransform.CreateTransform32(colorSpace, ColorSpace.Gray);
                                Color32 colorSrc1 = new Color32(ColorSpace.Rgb), colorDst1 = new Color32(ColorSpace.Rgb);
                                Color32 colorSrc2 = new Color32(ColorSpace.Rgb), colorDst2 = new Color32(ColorSpace.Rgb);

                                for (int y = 0; y < height; y++)
                                    for (int x = 0; x < width; x++)
                                        if (overlapMaskData[0, y, x] == 1)
                                        {
                                            colorSrc1.Channel1 = imageData[0, y, x];
                                            colorSrc1.Channel2 = imageData[1, y, x];
                                            colorSrc1.Channel3 = imageData[2, y, x];

                                            colorSrc2.Channel1 = canvasData[0, y, x];
                                            colorSrc2.Channel2 = canvasData[1, y, x];
                                            colorSrc2.Channel3 = canvasData[2, y, x];

                                            colorSpaceTransform(colorSrc1, colorDst1);
                                            colorSpaceTransform(colorSrc2, colorDst2);

                                            compoundMaskData[0, y, x] = Color.GetValue8(1 - Math.Abs(colorDst1.Channel1 - colorDst2.Channel1));
                                        }
                                        else
                                            compoundMaskData[0, y, x] = 0xFF;

                                break;
                            }

                        #endregion
                    }

                    break;

                #endregion
            }

            // At debug level High the compound picture is saved before segmentation smoothing; it
            // is saved once more after the graph is built.
            if (DebugUtils.GetLevel(typeof(MaskMaker)) == DebugLevel.High)
                ((Picture)pictureCompound).SaveFile(string.Format(Strings.DebugPathSegmentCutCompound, DebugUtils.Path, nodeIndex, componentIndex), Strings.ImageFormatPng,
                    BitDepth.Bpp8, null, null);

            // Optional smoothing of the compound picture, skipped when SegmentationSigma is not
            // above Precision.DoublePrecision. It uses a single input and writes back in place, so
            // the watershed sees the smoothed values. Aborts and failures are handled as in
            // pre-smoothing.
            if (maskMakerData.SegmentationSigma > Precision.DoublePrecision)
            {
                double radius = ConvolutionKernel.GetRadius(maskMakerData.SegmentationSigma);
                ConvolutionKernel gaussianKernel = ConvolutionKernel.Create(ConvolutionKernelType.Gaussian2D, radius);
                ConvolutionJobData convolutionJobData = new ConvolutionJobData(gaussianKernel, false);

                ConvolutionJob convolutionJob = ConvolutionJob.FromConvolutionMethod(ConvolutionMethod.Spatial2D);
                convolutionJob.SetInputPictures(pictureCompound);
                convolutionJob.SetOutputPictures(pictureCompound);

                JobStatusInfo jsi = convolutionJob.Start(convolutionJobData);

                if (jsi.Status == JobStatus.Aborted)
                {
                    base.UpdateStatus(JobStatus.Aborted, "");
                    return;
                }
                else if (jsi.Status != JobStatus.Completed) // Paranoid checking.
                    throw new ApplicationException(Strings.Error);
            }

            #endregion

            #region Image Segmentation

            // The watershed splits the compound picture into segments. labels[y, x] holds each
            // local pixel's segment, and maxLabel sizes every per-segment array below, so labels
            // are used as indices from 0 to maxLabel - 1.
            WatershedTransform watershedTransform = new WatershedTransform();
            int[,] labels; int maxLabel;
            watershedTransform.Compute(pictureCompound, out labels, out maxLabel);

            #region Energy Function

            // compoundMaskFunc1(x, y) is true outside the 39321 region, where the mask is 0, and
            // compoundMaskFunc2(x, y) is true inside it, where the mask is at full value. Both
            // take local coordinates in (x, y) order, while the arrays are indexed [plane, y, x].
            // The lambdas capture the typed array, so the bit-depth choice is made once instead of
            // for every pixel.
            Func<int, int, bool> compoundMaskFunc1, compoundMaskFunc2;

            switch (bitDepth)
            {
                case BitDepth.Bpp8:
                    {
                        byte[,,] maskData = (byte[,,])pictureOverlapMask.Data;
                        compoundMaskFunc1 = (x, y) => maskData[0, y, x] == 0;
                        compoundMaskFunc2 = (x, y) => maskData[0, y, x] == 0xFF;
                        break;
                    }

                case BitDepth.Bpp16:
                    {
                        ushort[,,] maskData = (ushort[,,])pictureOverlapMask.Data;
                        compoundMaskFunc1 = (x, y) => maskData[0, y, x] == 0;
                        compoundMaskFunc2 = (x, y) => maskData[0, y, x] == ushort.MaxValue;
                        break;
                    }

                case BitDepth.Bpp32:
                    {
                        float[,,] maskData = (float[,,])pictureOverlapMask.Data;
                        compoundMaskFunc1 = (x, y) => maskData[0, y, x] == 0;
                        compoundMaskFunc2 = (x, y) => maskData[0, y, x] == 1;
                        break;
                    }

                default:
                    throw new ApplicationException(String.Format(Strings.BitDepthNotSupported, bitDepth));
            }

            // energyFunc(x1, y1, x2, y2) scores a pair of neighbouring local pixels as the sum of
            // the image-canvas difference at each of the two pixels. These scores become edge
            // weights, so a higher score makes separating the two segments more costly in the
            // max-flow cut. maxEnergy is used only by the three-plane versions.
            double maxEnergy = 0;
            Func<int, int, int, int, int> energyFunc = null;

            switch (planes)
            {
                case 1:
                    {
                        switch (bitDepth)
                        {
                            case BitDepth.Bpp8:
                                {
                                    byte[,,] imageData8 = (byte[,,])pictureImage2.Data;
                                    byte[,,] canvasData8 = (byte[,,])pictureCanvas2.Data;
                                    // Single-plane 8-bit: plain sum of absolute differences. For
                                    // example, differences of 10 at the first pixel and 30 at the
                                    // second give energy 40.
                                    energyFunc = (x1, y1, x2, y2) =>
                                        {
                                            int d1 = Math.Abs(imageData8[0, y1, x1] - canvasData8[0, y1, x1]),
                                                d2 = Math.Abs(imageData8[0, y2, x2] - canvasData8[0, y2, x2]);
                                            return d1 + d2;
                                        };
                                    break;
                                }

                            case BitDepth.Bpp16:
                                {
                                    ushort[,,] imageData16 = (ushort[,,])pictureImage2.Data;
                                    ushort[,,] canvasData16 = (ushort[,,])pictureCanvas2.Data;
                                    // 16-bit differences are summed without rescaling, so one pair
                                    // can reach 2 × 65535 = 131070.
                                    energyFunc = (x1, y1, x2, y2) =>
                                        {
                                            int d1 = Math.Abs(imageData16[0, y1, x1] - canvasData16[0, y1, x1]),
                                                d2 = Math.Abs(imageData16[0, y2, x2] - canvasData16[0, y2, x2]);
                                            return d1 + d2;
                                        };
                                    break;
                                }

                            case BitDepth.Bpp32:
                                {

                                    float[,,] imageData32 = (float[,,])pictureImage2.Data;
                                    float[,,] canvasData32 = (float[,,])pictureCanvas2.Data;
                                    energyFunc = (x1, y1, x2, y2) =>
                                    {
                                        float d1 = Math.Abs(imageData32[0, y1, x1] - canvasData32[0, y1, x1]),
                                            d2 = Math.Abs(imageData32[0, y2, x2] - canvasData32[0, y2, x2]);
                                        // Float differences are scaled by 65535 and rounded to
                                        // int. Math.Round rounds half to even here, so differences
                                        // 0.25 and 0.25 give 0.5 × 65535 = 32767.5, which becomes
                                        // 32768.
                                        return (int)Math.Round((d1 + d2) * 65535);
                                    };
                                    break;
                                }
                        }

                        break;
                    }

                case 3:
                    {
                        switch (bitDepth)
                        {
                            case BitDepth.Bpp8:
                                {
                                    byte[,,] imageData8 = (byte[,,])pictureImage2.Data;
                                    byte[,,] canvasData8 = (byte[,,])pictureCanvas2.Data;
                                    // maxEnergy is the largest possible sum of two three-channel
                                    // distances, 2 × √(3 × 255²) ≈ 883.35, which scales the result
                                    // below into 0..65535.
                                    maxEnergy = 2 * Math.Sqrt((255 * 255) * 3);

                                    energyFunc = (x1, y1, x2, y2) =>
                                        {
                                            double d1R = imageData8[2, y1, x1] - canvasData8[2, y1, x1];
                                            double d1G = imageData8[1, y1, x1] - canvasData8[1, y1, x1];
                                            double d1B = imageData8[0, y1, x1] - canvasData8[0, y1, x1];
                                            // Each pixel contributes the Euclidean length of its
                                            // three-channel image-canvas difference.
                                            double d1 = Math.Sqrt((d1R * d1R) + (d1G * d1G) + (d1B * d1B));

                                            double d2R = imageData8[2, y2, x2] - canvasData8[2, y2, x2];
                                            double d2G = imageData8[1, y2, x2] - canvasData8[1, y2, x2];
                                            double d2B = imageData8[0, y2, x2] - canvasData8[0, y2, x2];
                                            double d2 = Math.Sqrt((d2R * d2R) + (d2G * d2G) + (d2B * d2B));

                                            // Example: channel differences (30, 40, 0) at the
                                            // first pixel and none at the second give d1 = 50 and
                                            // d2 = 0, so 50 × 65535 / 883.35 ≈ 3709.47, returned
                                            // as 3709.
                                            return (int)Math.Round((d1 + d2) * ushort.MaxValue / maxEnergy);
                                        };
                                    break;
                                }

                            case BitDepth.Bpp16:
                                {
                                    ushort[,,] imageData16 = (ushort[,,])pictureImage2.Data;
                                    ushort[,,] canvasData16 = (ushort[,,])pictureCanvas2.Data;
                                    // The product is taken in double because 65535 × 65535 exceeds
                                    // the int range. maxEnergy is 2 × √3 × 65535 ≈ 227020.
                                    maxEnergy = 2 * Math.Sqrt(((double)ushort.MaxValue * ushort.MaxValue) * 3);

                                    energyFunc = (x1, y1, x2, y2) =>
                                        {
                                            double d1R = imageData16[2, y1, x1] - canvasData16[2, y1, x1];
                                            double d1G = imageData16[1, y1, x1] - canvasData16[1, y1, x1];
                                            double d1B = imageData16[0, y1, x1] - canvasData16[0, y1, x1];
                                            double d1 = Math.Sqrt((d1R * d1R) + (d1G * d1G) + (d1B * d1B));

                                            double d2R = imageData16[2, y2, x2] - canvasData16[2, y2, x2];
                                            double d2G = imageData16[1, y2, x2] - canvasData16[1, y2, x2];
                                            double d2B = imageData16[0, y2, x2] - canvasData16[0, y2, x2];
                                            double d2 = Math.Sqrt((d2R * d2R) + (d2G * d2G) + (d2B * d2B));

                                            return (int)Math.Round((d1 + d2) * ushort.MaxValue / maxEnergy);
                                        };
                                    break;
                                }

                            case BitDepth.Bpp32:
                                {
                                    float[,,] imageData32 = (float[,,])pictureImage2.Data;
                                    float[,,] canvasData32 = (float[,,])pictureCanvas2.Data;
                                    // Float channels are scaled as if each lies in 0..1, which
                                    // gives maxEnergy = 2√3 ≈ 3.464.
                                    maxEnergy = 2 * Math.Sqrt(3);

                                    energyFunc = (x1, y1, x2, y2) =>
                                    {
                                        double d1R = imageData32[2, y1, x1] - canvasData32[2, y1, x1];
                                        double d1G = imageData32[1, y1, x1] - canvasData32[1, y1, x1];
                                        double d1B = imageData32[0, y1, x1] - canvasData32[0, y1, x1];
                                        double d1 = Math.Sqrt((d1R * d1R) + (d1G * d1G) + (d1B * d1B));

                                        double d2R = imageData32[2, y2, x2] - canvasData32[2, y2, x2];
                                        double d2G = imageData32[1, y2, x2] - canvasData32[1, y2, x2];
                                        double d2B = imageData32[0, y2, x2] - canvasData32[0, y2, x2];
                                        double d2 = Math.Sqrt((d2R * d2R) + (d2G * d2G) + (d2B * d2B));

                                        return (int)Math.Round((d1 + d2) * ushort.MaxValue / maxEnergy);
                                    };
                                    break;
                                }
                        }

                        break;
                    }

                // Any plane count other than 1 or 3 throws here, before the graph is built.
                default:
                    throw new ApplicationException(string.Format(Strings.PlanesNotSupported, planes));
            }

            #endregion

            // One graph node per watershed segment, all created with the same arguments. Hard
            // constraints are assigned later from the label-mask votes.
            GraphNode[] graphNodes = new GraphNode[maxLabel];

            // neighborsMap sums, for each unordered pair of adjacent segments, the energy of every
            // pixel pair that straddles their boundary. Keys come from CreateKey, so (a, b) and
            // (b, a) share one entry.
            Dictionary<ulong, int> neighborsMap = new Dictionary<ulong, int>();

            for (int label = 0; label < maxLabel; label++)
                graphNodes[label] = new GraphNode(0, 0, -1, -1);

            // Stops the right and lower neighbour lookups at the last column and row, so indices
            // stay inside the local picture.
            int lastX = width - 1, lastY = height - 1;

            // Computing initial labels based on current labelMask.

            int[] imageLabels = new int[maxLabel], canvasLabels = new int[maxLabel];

            // One pass over the bounds does two jobs: it counts per-segment label-mask votes for
            // the image and canvas sides, and it collects boundary energies into neighborsMap.
            for (int yInd = 0, y = overlapBounds.Top; yInd < height; yInd++, y++)
                for (int xInd = 0, x = overlapBounds.Left; xInd < width; xInd++, x++)
                {
                    ushort m = labelMaskData[0, y, x];
                    int gn = labels[yInd, xInd];

                    // Values 65535 and 52428 add a vote to the segment's imageLabels count, and
                    // 13107 and 26214 add one to canvasLabels. Any other value, including 39321,
                    // votes for neither. For example, a segment with 5 pixels of 65535 and 2 of
                    // 26214 ends with 5 image and 2 canvas votes.
                    if (m == 65535 || m == 52428)
                        imageLabels[gn]++;
                    else if (m == 13107 || m == 26214)
                        canvasLabels[gn]++;

                    // Making neighbors map
                    if (!compoundMaskFunc1(xInd, yInd))
                    {
                        // Calculation of X gradient
                        if (xInd < lastX)
                        {
                            // Only the right and lower neighbours are visited, so each adjacent
                            // pixel pair is counted once. Both pixels must be inside the 39321
                            // region: the current one by the test above and the neighbour by this
                            // test.
                            if (compoundMaskFunc2(xInd + 1, yInd))
                            {
                                uint graphNode1 = (uint)labels[yInd, xInd], graphNode2 = (uint)labels[yInd, xInd + 1];

                                // Pixels of the same segment add nothing; only segment boundaries
                                // produce entries.
                                if (graphNode1 != graphNode2)
                                {
                                    // Example: a pixel in segment 7 whose right neighbour is in
                                    // segment 3 yields the same key as 3 against 7, so energies
                                    // from both orientations land in one entry.
                                    ulong key = CreateKey(graphNode1, graphNode2);
                                    int energy = energyFunc(xInd, yInd, xInd + 1, yInd);

                                    // The first boundary pair of two segments creates the entry
                                    // and later pairs add to it, so the final weight grows with
                                    // both the boundary length and the differences along it.
                                    if (neighborsMap.ContainsKey(key))
                                        neighborsMap[key] += energy;
                                    else
                                        neighborsMap.Add(key, energy);
                                }
                            }
                        }

                        // Calculation of Y gradient
                        if (yInd < lastY)
                        {
                            // Same as the X step, for the pixel below, with energy taken between
                            // (xInd, yInd) and (xInd, yInd + 1).
                            if (compoundMaskFunc2(xInd, yInd + 1))
                            {
                                uint graphNode1 = (uint)labels[yInd, xInd], graphNode2 = (uint)labels[yInd + 1, xInd];

                                if (graphNode1 != graphNode2)
                                {
                                    ulong key = CreateKey(graphNode1, graphNode2);
                                    int energy = energyFunc(xInd, yInd, xInd, yInd + 1);

                                    if (neighborsMap.ContainsKey(key))
                                        neighborsMap[key] += energy;
                                    else
                                        neighborsMap.Add(key, energy);
                                }
                            }
                        }
                    }
                }

            // At debug level High a float edge map is built: each pixel on a segment boundary
            // inside the region accumulates the energies of its right and lower boundary pairs,
            // then the picture is normalised, saved and disposed. This loop skips the outermost
            // rows and columns, which keeps its x + 1 and y + 1 lookups in range.
            if (DebugUtils.GetLevel(typeof(MaskMaker)) == DebugLevel.High)
            {
                SpatialPicture edgeMapPicture = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp32, width, height);
                float[,,] edgeMapData = (float[,,])edgeMapPicture.Data;

                for (int y = 1; y < height - 1; y++)
                    for (int x = 1; x < width - 1; x++)
                        if (!compoundMaskFunc1(x, y))
                        {
                            uint graphNode1 = (uint)labels[y, x];

                            if (compoundMaskFunc2(x + 1, y))
                            {
                                uint graphNode2 = (uint)labels[y, x + 1];
                                
                                if (graphNode1 != graphNode2)
                                    edgeMapData[0, y, x] += energyFunc(x, y, x + 1, y);
                            }

                            if (compoundMaskFunc2(x, y + 1))
                            {
                                uint graphNode2 = (uint)labels[y + 1, x];

                                if (graphNode1 != graphNode2)
                                    edgeMapData[0, y, x] += energyFunc(x, y, x, y + 1);
                            }
                        }

                edgeMapPicture.Normalize(true, null);
                ((Picture)edgeMapPicture).SaveFile(string.Format(Strings.DebugPathSegmentCutEdgeMap, DebugUtils.Path, nodeIndex, componentIndex), Strings.ImageFormatPng,
                    BitDepth.Bpp8, null, null);
                ((Picture)edgeMapPicture).Dispose();
            }

            // Resetting labels.
            for (int label = 0; label < maxLabel; label++)
            {
                // Each segment with at least one vote gets a hard constraint: Sink when image
                // votes outnumber canvas votes, otherwise Source, so ties go to Source. For
                // example, 4 image and 4 canvas votes give Source, while 0 and 0 leave the label
                // as created.
                int imageLbl = imageLabels[label], canvasLbl = canvasLabels[label];
                if (imageLbl != 0 || canvasLbl != 0)
                    graphNodes[label].Label = imageLbl > canvasLbl ? (byte)HardConstraint.Sink : (byte)HardConstraint.Source;
            }

            // Computing a graph.
            Graph graph = new Graph(graphNodes, neighborsMap.Count * 2);

            // Populating graph using neighbors map.
            ulong[] neighborsMapKeys = new ulong[neighborsMap.Count];
            // Keys are copied and sorted, so edges are added in ascending order of smaller
            // segment, then larger segment, regardless of the Dictionary's enumeration order.
            neighborsMap.Keys.CopyTo(neighborsMapKeys, 0);
            Array.Sort(neighborsMapKeys);

            foreach (ulong neighborKey in neighborsMapKeys)
            {
                int element = neighborsMap[neighborKey];
                uint graphNode1, graphNode2;
                // ParseKey returns the smaller segment index in graphNode1 and the larger one in
                // graphNode2.
                ParseKey(neighborKey, out graphNode1, out graphNode2);

                // An edge is added only when at least one end has Label 0, so a pair whose ends
                // both carry a nonzero label gets no edge. Each added edge is symmetric, with the
                // accumulated boundary energy as its weight.
                if (graphNodes[graphNode1].Label == 0 || graphNodes[graphNode2].Label == 0)
                    graph.AddSymmetricEdge((int)graphNode1, (int)graphNode2, element);
            }

            // At debug level High this saves the compound picture, a colour image with one palette
            // colour per watershed segment, and a drawing of the graph before the cut.
            if (DebugUtils.GetLevel(typeof(MaskMaker)) == DebugLevel.High)
            {
                ((Picture)pictureCompound).SaveFile(string.Format(Strings.DebugPathSegmentCutOriginalImage, DebugUtils.Path, nodeIndex, componentIndex), Strings.ImageFormatPng,
                    BitDepth.Bpp8, null, null);

                SpatialPicture segmentCutImage = new SpatialPicture(ColorSpace.Rgb, BitDepth.Bpp8, width, height);
                byte[,,] segmentCutImageData = (byte[,,])segmentCutImage.Data;

                // The palette has maxLabel entries, one per segment index, converted to
                // System.Drawing colours.
                System.Drawing.Color[] colors = CalneDor.Base.PaletteGenerator.GeneratePalette8(maxLabel).Select(color => ((Color)color).ToGdipColor()).ToArray();

                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        // The R, G and B components go to planes 2, 1 and 0.
                        System.Drawing.Color clr = colors[labels[y, x]];
                        segmentCutImageData[2, y, x] = clr.R;
                        segmentCutImageData[1, y, x] = clr.G;
                        segmentCutImageData[0, y, x] = clr.B;
                    }

                ((Picture)segmentCutImage).SaveFile(string.Format(Strings.DebugPathSegmentCutSegmentedImage, DebugUtils.Path, nodeIndex, componentIndex), Strings.ImageFormatPng,
                    BitDepth.Bpp8, null, null);
                ((Picture)segmentCutImage).Dispose();

                // Saving labels.
                SaveLabelMap(nodeIndex, componentIndex, labels, graph, Strings.DebugPathSegmentCutLabelsText);
            }

            // Runing max flow algorithm.
            MaxFlowAlgorithm maxFlowAlgorithm = MaxFlowAlgorithm.FromType(MaxFlowAlgorithmType.BoykovKolmogorov);
            // Runs on the graph object. The blend mask below reads its outcome through the
            // graphNodes array after Fill.
            maxFlowAlgorithm.ComputeMaxFlow(graph);

            // Computing blend mask.

            graph.Fill(); // Fills graph nodes labels to complete blend mask.

            // Saving labels.
            if (DebugUtils.GetLevel(typeof(MaskMaker)) == DebugLevel.High)
                SaveLabelMap(nodeIndex, componentIndex, labels, graph, Strings.DebugPathSegmentCutFilledLabelsText);

            // The blend mask is written at its own bit depth, which may differ from the image's.
            // Only pixels whose label-mask value is 39321 are written, at absolute coordinates,
            // and all other pixels keep their values. A written pixel gets full value when its
            // segment's node ends with Label Sink and 0 otherwise.
            switch (pictureBlendMask.BitDepth)
            {
                case BitDepth.Bpp8:
                    {
                        byte[,,] blendMaskData = (byte[,,])pictureBlendMask.Data;

                        for (int yInd = 0, y = overlapBounds.Top; yInd < height; yInd++, y++)
                            for (int xInd = 0, x = overlapBounds.Left; xInd < width; xInd++, x++)
                                if (labelMaskData[0, y, x] == 39321)
                                    blendMaskData[0, y, x] = (graphNodes[labels[yInd, xInd]].Label == (byte)HardConstraint.Sink) ? (byte)255 : (byte)0;

                        break;
                    }

                // 16-bit blend mask: Sink maps to ushort.MaxValue.
                case BitDepth.Bpp16:
                    {
                        ushort[,,] blendMaskData = (ushort[,,])pictureBlendMask.Data;

                        for (int yInd = 0, y = overlapBounds.Top; yInd < height; yInd++, y++)
                            for (int xInd = 0, x = overlapBounds.Left; xInd < width; xInd++, x++)
                                if (labelMaskData[0, y, x] == 39321)
                                    blendMaskData[0, y, x] = (graphNodes[labels[yInd, xInd]].Label == (byte)HardConstraint.Sink) ? ushort.MaxValue : (ushort)0;

                        break;
                    }

                // Float blend mask: Sink maps to 1.
                case BitDepth.Bpp32:
                    {
                        float[,,] blendMaskData = (float[,,])pictureBlendMask.Data;

                        for (int yInd = 0, y = overlapBounds.Top; yInd < height; yInd++, y++)
                            for (int xInd = 0, x = overlapBounds.Left; xInd < width; xInd++, x++)
                                if (labelMaskData[0, y, x] == 39321)
                                    blendMaskData[0, y, x] = (graphNodes[labels[yInd, xInd]].Label == (byte)HardConstraint.Sink) ? 1 : 0;

                        break;
                    }
            }

            #endregion

            // The four temporary pictures created in this call are disposed here; the pictures
            // passed in by the caller are left open.
            pictureImage2.Dispose();
            pictureCanvas2.Dispose();
            pictureOverlapMask.Dispose();
            pictureCompound.Dispose();
        }

        /// <summary>
        /// Creates a key from two 32 bit integers for a map that keeps track of component neighbors.
        /// </summary>
        /// <param name="a">1st 32 bit integer.</param>
        /// <param name="b">2nd 32 bit integer.</param>
        /// <returns>A 64 bit key that has the smallest int in the MSB and the highest int in the LSB.</returns>
        private static ulong CreateKey(uint a, uint b)
        {
            // Puts the smaller value in the upper 32 bits and the larger in the lower, so argument
            // order does not matter and sorted keys order pairs by smaller index first. For
            // example, CreateKey(7, 3) and CreateKey(3, 7) both give (3 << 32) + 7 = 12884901895.
            // The only caller never passes equal values.
            return (a < b) ? ((ulong)a << 32) + b : ((ulong)b << 32) + a;
        }

        /// <summary>
        /// Parses a 64 bit key into two integers.
        /// </summary>
        /// <param name="key">64 bit key.</param>
        /// <param name="a">1st integer.</param>
        /// <param name="b">2nd integer.</param>
        private static void ParseKey(ulong key, out uint a, out uint b)
        {
            // The upper 32 bits give a, which for keys from CreateKey is the smaller value; the
            // lower 32 bits give b. For example, 12884901895 yields a = 3 and b = 7.
            a = (uint)(key >> 32);
            b = (uint)(key & 0xFFFFFFFFUL);
        }

        /// <summary>
        /// Saves label map and graph.
        /// </summary>
        /// <param name="nodeIndex">Node index.</param>
        /// <param name="componentIndex">Component index.</param>
        /// <param name="labels">Label map.</param>
        /// <param name="graph">Graph.</param>
        /// <param name="text">Special text for stamping the image and the file name.</param>
        private static void SaveLabelMap(int nodeIndex, int componentIndex, int[,] labels, Graph graph, string text)
        {
            // labels is indexed [y, x], so dimension 1 is the width and dimension 0 the height.
            // maxLabel comes from the graph's node count, so every label in the map must be below
            // it.
            int width = labels.GetLength(1), height = labels.GetLength(0), maxLabel = graph.Nodes.Length;

            // Reading centroid coordinates.

            int[] centroidXs = new int[maxLabel];
            int[] centroidYs = new int[maxLabel];
            int[] pointCounts = new int[maxLabel];

            // Sums the x and y coordinates and counts the pixels of each label to get a centroid
            // for placing that node in the drawing.
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int label = labels[y, x];
                    centroidXs[label] += x;
                    centroidYs[label] += y;
                    pointCounts[label]++;
                }

            for (int label = 0; label < maxLabel; label++)
            {
                // Integer division truncates: a label with pixels at x = 2, 3 and 5 gets centroid
                // x 10 / 3 = 3.
                centroidXs[label] /= pointCounts[label];
                centroidYs[label] /= pointCounts[label];
            }

            // The bitmap matches the label map size, and the graph is drawn on it at the centroids
            // with high-quality smoothing.
            Bitmap bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            // ScaleFactor is set on the caller's graph object and stays 32 after this method
            // returns.
            graph.ScaleFactor = 32;
            graph.Draw(graphics, centroidXs, centroidYs, false, false);

            graphics.Dispose();
            // The file name is formatted from the debug path, the node and component indices, and
            // the caller's text, which tells the before-Fill and after-Fill label maps apart.
            bitmap.Save(string.Format(Strings.DebugPathSegmentCutLabelText, DebugUtils.Path, nodeIndex, componentIndex, text), System.Drawing.Imaging.ImageFormat.Png);
            bitmap.Dispose();
        }

        // Fields
        private const int size = 1;

        #endregion
    }
}
