/*
 * Merges two or more exposures of the same scene into one 32-bit float RGB picture by taking a
 * weighted average per pixel. For each input it builds a grayscale mask whose values are remapped
 * through a weighting curve, optionally blurs the masks with FastBlurJob, and lifts them so that
 * no weight is zero. It then divides each channel's weighted sum by the sum of the weights. The
 * bit depth of the first input picks the 8-bit or the 16-bit path. Mask pictures are collected in
 * an array owned by RunProcessing, which disposes them once the output is set. Progress reporting
 * and stop checks are spread across the mask and composition passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Imaging.Commands;
using CalneDor.Base.Imaging.Jobs;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Jobs;
using CalneDor.Hdri;

internal sealed class WeightedAverageHdrComposer : HdrComposer
{
    /// <summary>
    /// Validates the settings object and the inputs, then fills a float RGB output picture. It
    /// hands the empty mask array to ComposeSummaryPicture and afterwards disposes whatever masks
    /// that method stored in it.
    /// </summary>
    protected override void RunProcessing(object data)
    {
        CalneDor.Core.Checks.CheckType(data, typeof(WeightedAverageHdrComposerData), false);
        CheckInputs(2, int.MaxValue, 0, 1);
        var inputPictures = new List<SpatialPicture>(InputPictures.Cast<SpatialPicture>().ToList());
        foreach (var inputPicture in inputPictures)
        {
            CalneDor.Base.Checks.CheckPicture(inputPicture, ColorSpace.Rgb);
            // Inputs must be RGB with at most 16 bits per channel, which matches the two bit-depth
            // paths in ComposeSummaryPicture.
            CalneDor.Core.Checks.CheckTrue(inputPicture.BitDepth <= BitDepth.Bpp16);
        }
        // Only the first picture's bit depth chooses the path; its data arrays are cast to byte or
        // ushort for every input.
        var maskPicture = inputPictures.First();
        // The output uses 32-bit float channels so that the fractional part of each weighted
        // average is kept.
        var summaryPicture = (SpatialPicture)GetOutputPicture(ColorSpace.Rgb, BitDepth.Bpp32, PreferredSize.First);
        var composerData = (WeightedAverageHdrComposerData)data;
        var pictureMasks = new SpatialPicture[inputPictures.Count];
        ComposeSummaryPicture(inputPictures, maskPicture, summaryPicture, composerData, pictureMasks);
        SetOutputPictures(summaryPicture);
        // Disposal is null-safe because a stop request can end ComposeSummaryPicture before every
        // mask slot has been filled.
        for (var i = 0; i < pictureMasks.Length; i++)
        {
            pictureMasks[i]?.Dispose();
        }
    }

    /// <summary>
    /// Fills pictureMasks as a side effect so the caller can dispose the masks. The method returns
    /// early on a stop request, leaving the output partly written.
    /// </summary>
    private void ComposeSummaryPicture(List<SpatialPicture> inputPictures, SpatialPicture maskPicture, SpatialPicture summaryPicture, WeightedAverageHdrComposerData composerData, SpatialPicture[] pictureMasks)
    {
        var picturesCount = inputPictures.Count;
        var pictureWidth = summaryPicture.Width;
        var pictureHeight = summaryPicture.Height;
        var progressStatus = 0L;
        // Counts one step per pixel of each mask pass plus one per output pixel; for 3 pictures of
        // 1000×1000 pixels, that is 3,000,000 + 1,000,000 = 4,000,000 steps. Blur work is not
        // counted.
        var stepsCount = picturesCount * pictureWidth * pictureHeight + pictureWidth * pictureHeight;
        // With 4,000,000 steps the skip is 400,000, so stop checks and status updates happen about
        // ten times per run; the Max keeps it at least 1 for tiny pictures, avoiding a modulo by
        // zero.
        var checkProgressSkip = Math.Max(stepsCount / 10, 1);
        var summaryPictureData = (float[,,])summaryPicture.Data;
        // Any other bit depth matches no case, so the output is left as GetOutputPicture created
        // it.
        switch (maskPicture.BitDepth)
        {
            case BitDepth.Bpp8:
                var values8 = new byte[256];
                switch (composerData.WeightingType)
                {
                    // Triangle peaking at mid-gray: 0 and 255 give 0, and 128 gives (1 −
                    // 0.00392/0.5)·255 ≈ 253.0, which rounds to 253.
                    case WeightingType.Linear:
                        for (var value = 0; value <= 255; value++)
                        {
                            values8[value] = (byte)Math.Round((1.0 - Math.Abs(value / 255.0 - 0.5) / 0.5) * 255.0);
                        }
                        break;

                    // Mirror of Linear: 0 and 255 give 255, and 128 gives about 2 after rounding.
                    case WeightingType.LinearInverse:
                        for (var value = 0; value <= 255; value++)
                        {
                            values8[value] = (byte)Math.Round((Math.Abs(value / 255.0 - 0.5) / 0.5) * 255.0);
                        }
                        break;

                    // exp(−8·(v − 0.5)²) scaled to 255 and truncated rather than rounded: 0 and
                    // 255 give exp(−2)·255 ≈ 34.5, which becomes 34, and mid-gray gives about 254.
                    case WeightingType.Gaussian:
                        for (var value = 0; value <= 255; value++)
                        {
                            values8[value] = (byte)(Math.Exp(-4.0 * Math.Pow((value / 255.0) - 0.5, 2.0) / 0.5) * 255.0);
                        }
                        break;

                    default: throw new ApplicationException(string.Format("The weighting type \"{0}\" is not supported.", composerData.WeightingType));
                }
                // Adds 1 to every weight, capped at 255, so even the darkest or brightest pixels
                // keep a weight of at least 1.
                for (var value = 0; value <= 255; value++)
                {
                    values8[value] = (byte)Math.Min(values8[value] + 1, 255);
                }
                for (var picIndex = 0; picIndex < picturesCount; picIndex++)
                {
                    // Derives each mask from the picture's own gray brightness, so a pixel's
                    // weight depends on how bright it is in that exposure.
                    var mask = inputPictures[picIndex].ToColorSpace(ColorSpace.Gray, false, null);
                    var maskData = (byte[,,])mask.Data;
                    for (var y = 0; y < pictureHeight; y++)
                    {
                        for (var x = 0; x < pictureWidth; x++)
                        {
                            // Remaps the gray value to its weight in place, so the mask picture
                            // holds weights from here on.
                            maskData[0, y, x] = values8[maskData[0, y, x]];
                            if (progressStatus % checkProgressSkip == 0)
                            {
                                if (CheckStop())
                                {
                                    return;
                                }
                                UpdateStatus(progressStatus, stepsCount);
                            }
                            progressStatus++;
                        }
                    }
                    pictureMasks[picIndex] = mask;
                }
                // The blur runs only when MaskBlur exceeds 2, with MaskBlur used as the sigma. The
                // same job instance is reused for each mask, and the stop event is attached only
                // for the duration of each run.
                if (composerData.MaskBlur > 2.0)
                {
                    var fbData = new FastBlurJobData { Sigma = composerData.MaskBlur };
                    var fb = new FastBlurJob();
                    for (int maskPictureIndex = 0; maskPictureIndex < picturesCount; maskPictureIndex++)
                    {
                        fb.SetInputPictures(pictureMasks[maskPictureIndex]);
                        fb.CheckStopEvent += OnCheckStop;
                        fb.Start(fbData);
                        fb.CheckStopEvent -= OnCheckStop;
                        // Replaces the unblurred mask with the job's output picture, so the array
                        // slot now holds the blurred mask.
                        pictureMasks[maskPictureIndex] = (SpatialPicture)fb.OutputPictures.First();
                        fb.ClearInputItems(true, null);
                        fb.ClearOutputItems(false, null);
                        if (CheckStop())
                        {
                            return;
                        }
                    }
                    fb.Dispose();
                }
                // Adds 1 again after the blur, so every weight is at least 1 and sumMask is at
                // least picturesCount, which keeps the division below from being a division by
                // zero.
                foreach (var mask in pictureMasks)
                {
                    var maskData = (byte[,,])mask.Data;
                    for (var y = 0; y < pictureHeight; y++)
                    {
                        for (var x = 0; x < pictureWidth; x++)
                        {
                            maskData[0, y, x] = (byte)Math.Min(maskData[0, y, x] + 1, 255);
                        }
                    }
                }
                // Caches each input's data array once, so the per-pixel loop does not repeat the
                // cast for every picture.
                var inputPicturesData8 = new byte[picturesCount][,,];
                for (var picIndex = 0; picIndex < picturesCount; picIndex++)
                {
                    inputPicturesData8[picIndex] = (byte[,,])inputPictures[picIndex].Data;
                }
                // Weighted average per channel: with weights 200 and 50 and red values 100 and
                // 250, red = (200·100 + 50·250) / 250 = 130. The result stays in the 0–255 scale
                // of the input.
                for (var y = 0; y < summaryPicture.Height; y++)
                {
                    for (var x = 0; x < summaryPicture.Width; x++)
                    {
                        long sumR = 0, sumG = 0, sumB = 0, sumMask = 0;

                        for (var picIndex = 0; picIndex < picturesCount; picIndex++)
                        {
                            var maskValue = ((byte[,,])pictureMasks[picIndex].Data)[0, y, x];
                            // byte times byte is computed as int, at most 65025, so it cannot
                            // overflow before being added to the long sum.
                            sumR += maskValue * inputPicturesData8[picIndex][0, y, x];
                            sumG += maskValue * inputPicturesData8[picIndex][1, y, x];
                            sumB += maskValue * inputPicturesData8[picIndex][2, y, x];
                            sumMask += maskValue;
                        }

                        summaryPictureData[0, y, x] = (float)sumR / sumMask;
                        summaryPictureData[1, y, x] = (float)sumG / sumMask;
                        summaryPictureData[2, y, x] = (float)sumB / sumMask;

                        if (progressStatus % checkProgressSkip == 0)
                        {
                            if (CheckStop())
                            {
                                return;
                            }
                            UpdateStatus(progressStatus, stepsCount);
                        }
                        progressStatus++;
                    }
                }
                break;

            case BitDepth.Bpp16:
                // Same steps as the 8-bit path, with a 65536-entry table and ushort data.
                var values16 = new ushort[65536];
                switch (composerData.WeightingType)
                {
                    case WeightingType.Linear:
                        for (var value = 0; value <= 65535; value++)
                        {
                            values16[value] = (ushort)Math.Round((1.0 - Math.Abs(value / 65535.0 - 0.5) / 0.5) * 65535.0);
                        }
                        break;

                    case WeightingType.LinearInverse:
                        for (var value = 0; value <= 65535; value++)
                        {
                            values16[value] = (ushort)Math.Round((Math.Abs(value / 65535.0 - 0.5) / 0.5) * 65535.0);
                        }
                        break;

                    case WeightingType.Gaussian:
                        for (var value = 0; value <= 65535; value++)
                        {
                            // Same Gaussian as the 8-bit path; the ends give exp(−2)·65535 ≈ 8869.
                            values16[value] = (ushort)(Math.Exp(-4.0 * Math.Pow((value / 65535.0) - 0.5, 2.0) / 0.5) * 65535.0);
                        }
                        break;

                    default: throw new ApplicationException(string.Format("The weighting type \"{0}\" is not supported.", composerData.WeightingType));
                }
                for (var value = 0; value <= 65535; value++)
                {
                    // Adds 1 to every weight, capped at 65535, so no pixel gets a weight of zero.
                    values16[value] = (ushort)Math.Min(values16[value] + 1, 65535);
                }
                for (var picIndex = 0; picIndex < picturesCount; picIndex++)
                {
                    var mask = inputPictures[picIndex].ToColorSpace(ColorSpace.Gray, false, null);
                    var maskData = (ushort[,,])mask.Data;
                    for (var y = 0; y < pictureHeight; y++)
                    {
                        for (var x = 0; x < pictureWidth; x++)
                        {
                            maskData[0, y, x] = values16[maskData[0, y, x]];
                            if (progressStatus % checkProgressSkip == 0)
                            {
                                if (CheckStop())
                                {
                                    return;
                                }
                                UpdateStatus(progressStatus, stepsCount);
                            }
                            progressStatus++;
                        }
                    }
                    pictureMasks[picIndex] = mask;
                }
                // Blurs each 16-bit mask with the same reused job and the same stop forwarding as
                // the 8-bit path.
                if (composerData.MaskBlur > 2.0)
                {
                    var fbData = new FastBlurJobData { Sigma = composerData.MaskBlur };
                    var fb = new FastBlurJob();
                    for (int maskPictureIndex = 0; maskPictureIndex < picturesCount; maskPictureIndex++)
                    {
                        fb.SetInputPictures(pictureMasks[maskPictureIndex]);
                        fb.CheckStopEvent += OnCheckStop;
                        fb.Start(fbData);
                        fb.CheckStopEvent -= OnCheckStop;
                        pictureMasks[maskPictureIndex] = (SpatialPicture)fb.OutputPictures.First();
                        fb.ClearInputItems(true, null);
                        fb.ClearOutputItems(false, null);
                        if (CheckStop())
                        {
                            return;
                        }
                    }
                    fb.Dispose();
                }
                // Lifts every blurred weight to at least 1, so sumMask cannot be zero in the
                // division below.
                foreach (var mask in pictureMasks)
                {
                    var maskData = (ushort[,,])mask.Data;
                    for (var y = 0; y < pictureHeight; y++)
                    {
                        for (var x = 0; x < pictureWidth; x++)
                        {
                            maskData[0, y, x] = (ushort)Math.Min(maskData[0, y, x] + 1, 65535);
                        }
                    }
                }
                var inputPicturesData16 = new ushort[picturesCount][,,];
                for (var picIndex = 0; picIndex < picturesCount; picIndex++)
                {
                    inputPicturesData16[picIndex] = (ushort[,,])inputPictures[picIndex].Data;
                }
                for (var y = 0; y < summaryPicture.Height; y++)
                {
                    for (var x = 0; x < summaryPicture.Width; x++)
                    {
                        long sumR = 0, sumG = 0, sumB = 0, sumMask = 0;

                        for (var picIndex = 0; picIndex < picturesCount; picIndex++)
                        {
                            var maskValue = ((ushort[,,])pictureMasks[picIndex].Data)[0, y, x];
                            // Casts to long before multiplying, because 65535·65535 exceeds the
                            // int range.
                            sumR += (long)maskValue * inputPicturesData16[picIndex][0, y, x];
                            sumG += (long)maskValue * inputPicturesData16[picIndex][1, y, x];
                            sumB += (long)maskValue * inputPicturesData16[picIndex][2, y, x];
                            sumMask += maskValue;
                        }

                        // The result stays in the 0–65535 scale of the 16-bit inputs.
                        summaryPictureData[0, y, x] = (float)sumR / sumMask;
                        summaryPictureData[1, y, x] = (float)sumG / sumMask;
                        summaryPictureData[2, y, x] = (float)sumB / sumMask;

                        if (progressStatus % checkProgressSkip == 0)
                        {
                            if (CheckStop())
                            {
                                return;
                            }
                            UpdateStatus(progressStatus, stepsCount);
                        }
                        progressStatus++;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Forwards the blur job's stop query to this composer, so a stop request also ends a running
    /// blur.
    /// </summary>
    private bool OnCheckStop(Job job, JobStatusInfo statusInfo)
    {
        return CheckStop();
    }
}
