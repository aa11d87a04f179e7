/*
 * Fuses a set of 8- or 16-bit RGB exposures into one 32-bit RGB picture by blending them across
 * several levels of smoothness. For every input, a per-pixel weight map is built from local
 * contrast, colour spread and closeness to mid-grey. Each map is then median-filtered and rescaled
 * so that, at each pixel, the weights of all inputs share the full sample range. Each input and
 * each weight map is blurred repeatedly at full size with doubling sigmas. The output is rebuilt
 * per pixel from the differences between neighbouring levels plus the smoothest level, each
 * averaged across inputs with the matching weight level. All intermediates live in two [input,
 * level] picture arrays that a finally block disposes after handing over the output, and the row
 * and level loops poll CheckStop and return early on a stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Imaging.Commands;
using CalneDor.Base.Imaging.Interpolation;
using CalneDor.Base.Imaging.Jobs;
using CalneDor.Base.Pictures;
using CalneDor.Base.Math;
using CalneDor.Core.Debug;
using CalneDor.Core.Jobs;
using CalneDor.Hdri;

/// <summary>
/// All of the work happens in RunProcessing. CreateBlur supplies the blur used for every level, and
/// job_CheckStopEvent lets those blur jobs see the composer's stop request.
/// </summary>
internal sealed class ExposureFusionComposer : HdrComposer
{
    private const double W = 0.2;
    /// <summary>
    /// Divisor in the mid-grey term exp(-(v - 0.5)^2 / T). A grey value of 0.5 scores 1, while 0 or
    /// 1 score exp(-0.25 / 0.08) = exp(-3.125), about 0.044.
    /// </summary>
    private const double T = 0.08000000000000002;
    /// <summary>
    /// Small floor added to weights so that no weight, sum or denominator below is zero. Inside the
    /// weight loops, a local named e hides this constant, which is why those lines write
    /// ExposureFusionComposer.e.
    /// </summary>
    private const double e = 0.000001;

    /// <summary>
    /// The weight stages must run in the order compute, median, normalise, blur, because each one
    /// reads what the previous left in weightPictures. The sum at the end needs both arrays fully
    /// filled.
    /// </summary>
    protected override void RunProcessing(object data)
    {
        CalneDor.Core.Checks.CheckType(data, typeof(ExposureFusionHdrComposerData), false);

        int minValues = 2;
        int maxValues = 2147483647;
        int minPictures = 0;
        int maxPictures = 1;
        PictureDomain[] supportedDomains = new PictureDomain[] { PictureDomain.Spatial };
        // Limits handed to the base input check. Only spatial-domain pictures pass, which is what
        // makes the cast to SpatialPicture below valid.
        CheckInputs(minValues, maxValues, minPictures, maxPictures, supportedDomains);

        List<SpatialPicture> inputPictures = InputPictures.Cast<SpatialPicture>().ToList();

        // Every input must be RGB at 16 bits or less. Each switch below picks its Bpp8 or Bpp16
        // branch from the first picture's depth and casts every input's buffer to that element
        // type.
        foreach (var picture in inputPictures)
        {
            Checks.CheckPicture(picture, ColorSpace.Rgb);
            CalneDor.Core.Checks.CheckTrue(picture.BitDepth <= BitDepth.Bpp16);
        }
        SpatialPicture inputPicture0 = inputPictures.First();
        // The output has 32-bit samples and is later read as float[,,]. W and H are taken from it,
        // so every input and every weight map is indexed with the output's dimensions.
        SpatialPicture outputPicture = (SpatialPicture)GetOutputPicture(ColorSpace.Rgb, BitDepth.Bpp32,
            PreferredSize.First, PreferredResolution.First, 3);

        ExposureFusionHdrComposerData settings = (ExposureFusionHdrComposerData)data;
        double contrast = settings.Contrast;
        double saturation = settings.Saturation;
        // These are exponents on the contrast, saturation and mid-grey factors of each weight.
        // Math.Pow(x, 0) is 1 even for x = 0, so setting one of them to 0 removes that factor
        // entirely.
        double wellExposedness = settings.WellExposedness;

        int picturesCount = inputPictures.Count;

        int W = outputPicture.Width;
        int H = outputPicture.Height;

        // Last valid column and row index. They are used for border mirroring and for the border
        // rows and columns that the median step leaves unfiltered.
        int W1 = W - 1;
        int H1 = H - 1;

        // Upper bound for the blur sigmas: the square root of the shorter side. For example, a
        // 1024 x 768 output gives sqrt(768), about 27.7.
        double d = Math.Sqrt(Math.Min(W, H));

        // Entry 0 stands for the unblurred level 0, and entry j is the sigma that blurs level j-1
        // into level j.
        List<double> sigmaList = new List<double> { 0.0 };
        {
            // Outside precise mode, the first sigma is at least 2. The do-while always adds one
            // sigma, so there are at least two levels. It then doubles until the sigma reaches d
            // or the list, counting the 0 entry, holds MaximumLevels items. Example: with d about
            // 27.7, BaseSigma 1, not precise and MaximumLevels 10, the list is {0, 2, 4, 8, 16};
            // 32 is not added because it is not below d.
            double r = settings.Precise ? settings.BaseSigma : Math.Max(settings.BaseSigma, 2.0);
            do
            {
                sigmaList.Add(r);
                r *= 2;
            }
            while (r < d && sigmaList.Count < settings.MaximumLevels);
        }
        int levels = sigmaList.Count;

        // Every level is full size W x H. laplacianPictures holds the input at level 0 and
        // successively blurred copies above it; the differences between levels are only formed in
        // the sum step. weightPictures holds each input's weight map and its blurs.
        SpatialPicture[,] laplacianPictures = new SpatialPicture[picturesCount, levels];
        SpatialPicture[,] weightPictures = new SpatialPicture[picturesCount, levels];

        int progressCount = 0;
        // Progress budget counted in picture rows across the weight, median, normalisation, two
        // blur and sum stages. The median stage contributes H - 2 rows per input because it skips
        // the first and last rows.
        int progressTotal = picturesCount * H + picturesCount * (H - 2) + picturesCount * H + picturesCount * levels * H + picturesCount * levels * H + H;
        // Stop checks and status updates run when progressCount is a multiple of this, about a
        // hundred times in all. The floor of 1 keeps the modulo defined for small pictures: a
        // total of 50 gives 50 / 100 = 0, which is raised to 1.
        int progressInterval = Math.Max(progressTotal / 100, 1);

        // The finally block runs on every exit, including the early returns on a stop or a failed
        // blur job. So the output is always handed over and the intermediates are always released.
        try
        {
            // 1. Compute Laplacian pictures

            for (int i = 0; i < picturesCount; i++)
            {
                // Level 0 is the caller's own input picture, not a copy; the finally block relies
                // on this reference to leave it undisposed.
                laplacianPictures[i, 0] = inputPictures[i];
            }

            // Scratch array reused by the normalisation step to hold one pixel's weights for all
            // inputs.
            double[] weights = new double[picturesCount];

            switch (inputPicture0.BitDepth)
            {
                case BitDepth.Bpp8:
                {
                    for (int i = 0; i < picturesCount; i++)
                    {
                        weightPictures[i, 0] = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp8, W, H);

                        SpatialPicture inputPicture = laplacianPictures[i, 0];
                        // Single-channel grey version of the input, feeding the contrast and
                        // mid-grey terms. It is disposed as soon as this input's rows are done.
                        SpatialPicture inputPictureRgb = laplacianPictures[i, 0].ToColorSpace(ColorSpace.Gray, false, null);

                        inputPicture.GetMinMaxValues(out byte min, out byte max, null);

                        byte[,,] inputBuffer = (byte[,,])inputPicture.Data;
                        byte[,,] inputRgbBuffer = (byte[,,])inputPictureRgb.Data;
                        byte[,,] weightBuffer = (byte[,,])weightPictures[i, 0].Data;

                        for (int y = 0; y < H; y++)
                        {
                            for (int x = 0; x < W; x++)
                            {
                                // For border pixels, x - 1, x + 1, y - 1 or y + 1 fall outside the
                                // picture. Interpolation.Mirror turns them into indices inside
                                // 0..W1 or 0..H1, so the same four-neighbour formula serves every
                                // pixel.
                                int left = Interpolation.Mirror(x - 1, W1);
                                int right = Interpolation.Mirror(x + 1, W1);
                                int top = Interpolation.Mirror(y - 1, H1);
                                int bottom = Interpolation.Mirror(y + 1, H1);

                                int l = inputRgbBuffer[0, y, x];
                                // Contrast is the grey value minus the mean of its four
                                // neighbours. With 8-bit values, c lies in -255..255, so sqrt(|c|)
                                // / sqrt(255) lies in 0..1. For example, 200 against neighbours
                                // averaging 100 gives c = 100 and w = sqrt(100 / 255), about 0.63.
                                double c = l - (inputRgbBuffer[0, top, x] + inputRgbBuffer[0, y, left] + inputRgbBuffer[0, y, right] + inputRgbBuffer[0, bottom, x]) * 0.25;
                                double w = Math.Sqrt(Math.Abs(c));
                                w /= Math.Sqrt(255);

                                double r = Color.GetValue64(inputBuffer[0, y, x]);
                                double g = Color.GetValue64(inputBuffer[1, y, x]);
                                double b = Color.GetValue64(inputBuffer[2, y, x]);
                                double average = (r + g + b) / 3.0;
                                // Saturation is the population standard deviation of the three
                                // channels. If GetValue64 yields values in 0..1, a grey pixel
                                // gives 0 and (1, 0, 0) gives sqrt(2/9), about 0.471, which the
                                // division by 0.5 turns into about 0.94.
                                double s = Math.Sqrt((Math.Pow(r - average, 2) + Math.Pow(g - average, 2) + Math.Pow(b - average, 2)) / 3);
                                s /= 0.5;

                                double v = Color.GetValue64(inputRgbBuffer[0, y, x]);
                                // Closeness of the grey value to 0.5, peaking at 1 with a falloff
                                // set by T. This local e hides the class constant.
                                double e = Math.Exp(-CalneDor.Base.Math.MathUtils.Sqr(v - 0.5) / T);

                                // The product of the three factors is mapped from 0..1 onto e..1
                                // before quantising to 8 bits, so a zero factor does not zero the
                                // raw value ahead of rounding.
                                weightBuffer[0, y, x] = Color.GetValue8(Math.Pow(w, contrast) * Math.Pow(s, saturation) * Math.Pow(e, wellExposedness) * (1.0 - ExposureFusionComposer.e) + ExposureFusionComposer.e);
                            }

                            // Every progressInterval rows the stage polls for a stop and reports
                            // progress. A stop returns straight into the finally block, leaving
                            // the rest of this stage and all later stages undone.
                            if (progressCount % progressInterval == 0)
                            {
                                if (CheckStop())
                                {
                                    return;
                                }
                                UpdateStatus(progressCount, progressTotal, "", Localizable.ExposureFusionHdrComposer_GradientStepProgress);
                            }
                            progressCount++;
                        }
                        inputPictureRgb.Dispose();
                    }
                    break;
                }

                // Same weight computation for 16-bit inputs. Only the buffer type, the contrast
                // scale (65535 instead of 255) and the 16-bit quantisation differ.
                case BitDepth.Bpp16:
                {
                    for (int i = 0; i < picturesCount; i++)
                    {
                        weightPictures[i, 0] = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp16, W, H);

                        SpatialPicture inputPicture = laplacianPictures[i, 0];
                        SpatialPicture inputPictureRgb = laplacianPictures[i, 0].ToColorSpace(ColorSpace.Gray, false, null);

                        inputPicture.GetMinMaxValues(out ushort min, out ushort max, null);

                        ushort[,,] inputBuffer = (ushort[,,])inputPicture.Data;
                        ushort[,,] inputRgbBuffer = (ushort[,,])inputPictureRgb.Data;
                        ushort[,,] weightBuffer = (ushort[,,])weightPictures[i, 0].Data;

                        for (int y = 0; y < H; y++)
                        {
                            for (int x = 0; x < W; x++)
                            {
                                int left = Interpolation.Mirror(x - 1, W1);
                                int right = Interpolation.Mirror(x + 1, W1);
                                int top = Interpolation.Mirror(y - 1, H1);
                                int bottom = Interpolation.Mirror(y + 1, H1);

                                int l = inputRgbBuffer[0, y, x];
                                double c = l - (inputRgbBuffer[0, top, x] + inputRgbBuffer[0, y, left] + inputRgbBuffer[0, y, right] + inputRgbBuffer[0, bottom, x]) * 0.25;
                                double w = Math.Sqrt(Math.Abs(c));
                                w /= Math.Sqrt(65535);

                                double r = Color.GetValue64(inputBuffer[0, y, x]);
                                double g = Color.GetValue64(inputBuffer[1, y, x]);
                                double b = Color.GetValue64(inputBuffer[2, y, x]);
                                double average = (r + g + b) / 3;
                                double s = Math.Sqrt((Math.Pow(r - average, 2) + Math.Pow(g - average, 2) + Math.Pow(b - average, 2)) / 3);
                                s /= 0.5;

                                double v = Color.GetValue64(inputRgbBuffer[0, y, x]);
                                double e = Math.Exp(-CalneDor.Base.Math.MathUtils.Sqr(v - 0.5) / T);

                                weightBuffer[0, y, x] = Color.GetValue16(Math.Pow(w, contrast) * Math.Pow(s, saturation) * Math.Pow(e, wellExposedness) * (1.0 - ExposureFusionComposer.e) + ExposureFusionComposer.e);
                            }
                            if (progressCount % progressInterval == 0)
                            {
                                if (CheckStop())
                                {
                                    return;
                                }
                                UpdateStatus(progressCount, progressTotal, "", Localizable.ExposureFusionHdrComposer_GradientStepProgress);
                            }
                            progressCount++;
                        }
                        inputPictureRgb.Dispose();
                    }
                    break;
                }
            }
            // At High debug level, each raw weight map is written as a TIFF under DebugUtils.Path.
            if (DebugUtils.GetLevel(typeof(HdrComposer)) == DebugLevel.High)
            {
                for (int i = 0; i < picturesCount; i++)
                {
                    weightPictures[i, 0].SaveFile($"{DebugUtils.Path}weight{i}.tiff", ".tiff");
                }
            }

            // Median step: each weight map is replaced by a 3 x 3 median-filtered copy, which
            // removes isolated spikes. The first and last rows and columns lack a full
            // neighbourhood and are copied unchanged.
            switch (inputPicture0.BitDepth)
            {
                case BitDepth.Bpp8:
                {
                    byte[][,,] buffers = new byte[picturesCount][,,];
                    for (int i = 0; i < picturesCount; i++)
                    {
                        buffers[i] = (byte[,,])weightPictures[i, 0].Data;
                    }

                    // One nine-slot array serves every pixel. It is fully overwritten before each
                    // sort, so nothing carries over between pixels.
                    byte[] neighborhood = new byte[9];

                    for (int i = 0; i < picturesCount; i++)
                    {
                        SpatialPicture tempPicture = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp8, W, H);
                        byte[,,] sourceBuffer = buffers[i];
                        byte[,,] tempBuffer = (byte[,,])tempPicture.Data;

                        for (int x = 0; x < W; x++)
                        {
                            tempBuffer[0, 0, x] = sourceBuffer[0, 0, x];
                        }
                        // Only rows 1..H-2 are filtered. With H below 3 this loop does not run and
                        // only the copied border rows remain.
                        for (int y = 1; y < H1; y++)
                        {
                            tempBuffer[0, y, 0] = sourceBuffer[0, y, 0];
                            for (int x = 1; x < W1; x++)
                            {
                                neighborhood[0] = sourceBuffer[0, y - 1, x - 1];
                                neighborhood[1] = sourceBuffer[0, y - 1, x];
                                neighborhood[2] = sourceBuffer[0, y - 1, x + 1];
                                neighborhood[3] = sourceBuffer[0, y, x - 1];
                                neighborhood[4] = sourceBuffer[0, y, x];
                                neighborhood[5] = sourceBuffer[0, y, x + 1];
                                neighborhood[6] = sourceBuffer[0, y + 1, x - 1];
                                neighborhood[7] = sourceBuffer[0, y + 1, x];
                                neighborhood[8] = sourceBuffer[0, y + 1, x + 1];

                                // Array.Sort orders the nine values in place, so index 4 holds the
                                // median. For example, eight zeros around a single 255 sort to 0
                                // at index 4, so the spike is removed.
                                Array.Sort(neighborhood);

                                tempBuffer[0, y, x] = neighborhood[4];
                            }
                            tempBuffer[0, y, W1] = sourceBuffer[0, y, W1];
                            if (progressCount % progressInterval == 0)
                            {
                                if (CheckStop())
                                {
                                    return;
                                }
                                UpdateStatus(progressCount, progressTotal, "", Localizable.ExposureFusionHdrComposer_MedianStepProgress);
                            }
                            progressCount++;
                        }
                        for (int x = 0; x < W; x++)
                        {
                            tempBuffer[0, H1, x] = sourceBuffer[0, H1, x];
                        }
                        // The unfiltered map is disposed and the filtered copy takes its slot.
                        // sourceBuffer has been fully read by this point.
                        weightPictures[i, 0].Dispose();
                        weightPictures[i, 0] = tempPicture;
                    }
                    break;
                }

                // 16-bit version of the median filter above.
                case BitDepth.Bpp16:
                {
                    ushort[][,,] buffers = new ushort[picturesCount][,,];
                    for (int i = 0; i < picturesCount; i++)
                    {
                        buffers[i] = (ushort[,,])weightPictures[i, 0].Data;
                    }

                    ushort[] neighborhood = new ushort[9];

                    for (int i = 0; i < picturesCount; i++)
                    {
                        SpatialPicture tempPicture = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp16, W, H);
                        ushort[,,] sourceBuffer = buffers[i];
                        ushort[,,] tempBuffer = (ushort[,,])tempPicture.Data;

                        for (int x = 0; x < W; x++)
                        {
                            tempBuffer[0, 0, x] = sourceBuffer[0, 0, x];
                        }
                        for (int y = 1; y < H1; y++)
                        {
                            tempBuffer[0, y, 0] = sourceBuffer[0, y, 0];
                            for (int x = 1; x < W1; x++)
                            {
                                neighborhood[0] = sourceBuffer[0, y - 1, x - 1];
                                neighborhood[1] = sourceBuffer[0, y - 1, x];
                                neighborhood[2] = sourceBuffer[0, y - 1, x + 1];
                                neighborhood[3] = sourceBuffer[0, y, x - 1];
                                neighborhood[4] = sourceBuffer[0, y, x];
                                neighborhood[5] = sourceBuffer[0, y, x + 1];
                                neighborhood[6] = sourceBuffer[0, y + 1, x - 1];
                                neighborhood[7] = sourceBuffer[0, y + 1, x];
                                neighborhood[8] = sourceBuffer[0, y + 1, x + 1];

                                Array.Sort(neighborhood);

                                tempBuffer[0, y, x] = neighborhood[4];
                            }
                            tempBuffer[0, y, W1] = sourceBuffer[0, y, W1];
                            if (progressCount % progressInterval == 0)
                            {
                                if (CheckStop())
                                {
                                    return;
                                }
                                UpdateStatus(progressCount, progressTotal, "", Localizable.ExposureFusionHdrComposer_MedianStepProgress);
                            }
                            progressCount++;
                        }
                        for (int x = 0; x < W; x++)
                        {
                            tempBuffer[0, H1, x] = sourceBuffer[0, H1, x];
                        }
                        weightPictures[i, 0].Dispose();
                        weightPictures[i, 0] = tempPicture;
                    }

                    break;
                }
            }
            // From Medium debug level up, the median-filtered maps are saved for inspection.
            if (DebugUtils.GetLevel(typeof(HdrComposer)) >= DebugLevel.Medium)
            {
                for (int i = 0; i < picturesCount; i++)
                {
                    weightPictures[i, 0].SaveFile($"{DebugUtils.Path}weightMedian.{i}.tiff", ".tiff");
                }
            }

            UpdateStatus(progressCount, progressTotal, "", Localizable.ExposureFusionHdrComposer_GaussianStepSetup);

            // Normalisation: at each pixel, the weights of all inputs are rescaled to share the
            // full range. Each value gets e added, so when every input stores 0 the sum stays
            // positive and the inputs split the range evenly. 8-bit example with two inputs: 100
            // and 60 give 159.375 and 95.625, truncated to 159 and 95; two zeros give 127.5,
            // stored as 127 each.
            switch (inputPicture0.BitDepth)
            {
                case BitDepth.Bpp8:
                {
                    byte[][,,] buffers = new byte[picturesCount][,,];
                    for (int i = 0; i < picturesCount; i++)
                    {
                        buffers[i] = (byte[,,])weightPictures[i, 0].Data;
                    }

                    for (int y = 0; y < H; y++)
                    {
                        for (int x = 0; x < W; x++)
                        {
                            // weights keeps this pixel's values until all inputs are summed,
                            // because the loop below writes into the same buffers it just read.
                            double sum = 0.0;
                            for (int i = 0; i < picturesCount; i++)
                            {
                                double c = buffers[i][0, y, x] + ExposureFusionComposer.e;
                                weights[i] = c;
                                sum += c;
                            }
                            for (int i = 0; i < picturesCount; i++)
                            {
                                ((byte[,,])weightPictures[i, 0].Data)[0, y, x] = (byte)Math.Min(Math.Max((double)(weights[i] * 255.0 / sum), 0), 255);
                            }
                        }

                        if (progressCount % progressInterval == 0)
                        {
                            if (CheckStop())
                            {
                                return;
                            }
                            UpdateStatus(progressCount, progressTotal, "", "");
                        }
                        progressCount++;
                    }
                }
                break;

                // 16-bit version of the normalisation, rescaling to 65535.
                case BitDepth.Bpp16:
                {
                    ushort[][,,] buffers = new ushort[picturesCount][,,];
                    for (int i = 0; i < picturesCount; i++)
                    {
                        buffers[i] = (ushort[,,])weightPictures[i, 0].Data;
                    }

                    for (int y = 0; y < H; y++)
                    {
                        for (int x = 0; x < W; x++)
                        {
                            double sum = 0.0;
                            for (int i = 0; i < picturesCount; i++)
                            {
                                double c = buffers[i][0, y, x] + ExposureFusionComposer.e;
                                weights[i] = c;
                                sum += c;
                            }
                            for (int i = 0; i < picturesCount; i++)
                            {
                                ((ushort[,,])weightPictures[i, 0].Data)[0, y, x] = (ushort)Math.Min(Math.Max(weights[i] * 65535.0 / sum, 0), 65535);
                            }
                        }

                        if (progressCount % progressInterval == 0)
                        {
                            if (CheckStop())
                            {
                                return;
                            }
                            UpdateStatus(progressCount, progressTotal, "", "");
                        }
                        progressCount++;
                    }
                }
                break;
            }

            // Image levels: level j of each input is level j-1 blurred with sigmaList[j], so the
            // blurs stack and each level is smoother than the one below it.
            for (int i = 0; i < picturesCount; i++)
            {
                for (int j = 1; j < levels; j++)
                {
                    // The job is started with its data and its status is checked at once. The stop
                    // hook is attached only while the job runs.
                    CreateBlur(settings.Precise, sigmaList[j], out PictureJob job, out object jobData);
                    job.SetInputPictures(new Picture[] { laplacianPictures[i, j - 1] });
                    job.CheckStopEvent += job_CheckStopEvent;
                    JobStatusInfo info = job.Start(jobData);
                    job.CheckStopEvent -= job_CheckStopEvent;
                    // Any status other than Complete is reported and ends processing. The finally
                    // block then disposes the levels filled so far; slots not yet filled stay null
                    // and are skipped.
                    if (info.Status != JobStatus.Complete)
                    {
                        UpdateStatus(info, false);
                        job.Dispose();
                        return;
                    }
                    // The blurred output moves into the level array before the job's item lists
                    // are cleared and the job is disposed. From here the array holds it, and the
                    // finally block releases it.
                    laplacianPictures[i, j] = (SpatialPicture)job.OutputPicture;
                    job.ClearInputItems();
                    job.ClearOutputItems();
                    job.Dispose();

                    if (CheckStop())
                    {
                        return;
                    }
                    // Each blurred level counts as H rows of progress, the same unit the per-row
                    // stages use.
                    progressCount += H;
                    UpdateStatus(progressCount, progressTotal, "", Localizable.ExposureFusionHdrComposer_GaussianStepProgress);
                }
            }
            if (DebugUtils.GetLevel(typeof(HdrComposer)) == DebugLevel.High)
            {
                for (int i = 0; i < picturesCount; i++)
                {
                    for (int j = 0; j < levels; j++)
                    {
                        laplacianPictures[i, j].SaveFile($"{DebugUtils.Path}weight{i}{j}.tiff", ".tiff");
                    }
                }
            }

            // Weight levels: the normalised maps are blurred with the same sigma sequence, so
            // weightPictures[i, j] is smoothed as much as laplacianPictures[i, j] and the two line
            // up level by level in the sum.
            for (int i = 0; i < picturesCount; i++)
            {
                for (int j = 1; j < levels; j++)
                {
                    CreateBlur(settings.Precise, sigmaList[j], out PictureJob job, out object jobData);
                    job.SetInputPictures(new Picture[] { weightPictures[i, j - 1] });
                    job.CheckStopEvent += job_CheckStopEvent;
                    JobStatusInfo info = job.Start(jobData);
                    job.CheckStopEvent -= job_CheckStopEvent;
                    if (info.Status != JobStatus.Complete)
                    {
                        UpdateStatus(info, false);
                        job.Dispose();
                        return;
                    }
                    weightPictures[i, j] = (SpatialPicture)job.OutputPicture;
                    job.ClearInputItems();
                    job.ClearOutputItems();
                    job.Dispose();

                    if (CheckStop())
                    {
                        return;
                    }
                    progressCount += H;
                    UpdateStatus(progressCount, progressTotal, "", Localizable.ExposureFusionHdrComposer_GaussianStepProgress);
                }
            }
            if (DebugUtils.GetLevel(null) == DebugLevel.High)
            {
                for (int i = 0; i < picturesCount; i++)
                {
                    for (int j = 0; j < levels; j++)
                    {
                        weightPictures[i, j].SaveFile($"{DebugUtils.Path}weightgauss{i}{j}.tiff", ".tiff");
                    }
                }
            }

            // 3. Sum
            int lastLevel = levels - 1;
            // The output is filled directly through its float buffer.
            float[,,] outputBuffer = (float[,,])outputPicture.Data;

            switch (inputPicture0.BitDepth)
            {
                case BitDepth.Bpp8:
                {
                    for (int y = 0; y < H; y++)
                    {
                        for (int x = 0; x < W; x++)
                        {
                            double r = 0;
                            double g = 0;
                            double b = 0;
                            double denominator = 0;

                            // For each level below the last, the difference between that level and
                            // the next smoother one is averaged across inputs, weighted by the
                            // same level of the weights. These averages accumulate in r, g and b.
                            for (int level = 0; level < lastLevel; level++)
                            {
                                double levelR = 0;
                                double levelG = 0;
                                double levelB = 0;
                                // Reset per level, so each band is divided by its own weight sum.
                                denominator = 0;
                                for (int i = 0; i < picturesCount; i++)
                                {
                                    byte[,,] firstBuffer = (byte[,,])laplacianPictures[i, level].Data;
                                    byte[,,] secondBuffer = (byte[,,])laplacianPictures[i, level + 1].Data;
                                    byte[,,] weightBuffer = (byte[,,])weightPictures[i, level].Data;

                                    // Adding e keeps every weight positive, so denominator is at
                                    // least picturesCount * e and never zero.
                                    double weight = weightBuffer[0, y, x] / 255.0 + ExposureFusionComposer.e;

                                    // Subtracting two bytes yields an int, so negative differences
                                    // are kept and a band can lower the result as well as raise
                                    // it.
                                    levelR += (firstBuffer[0, y, x] - secondBuffer[0, y, x]) / 255.0 * weight;
                                    levelG += (firstBuffer[1, y, x] - secondBuffer[1, y, x]) / 255.0 * weight;
                                    levelB += (firstBuffer[2, y, x] - secondBuffer[2, y, x]) / 255.0 * weight;
                                    denominator += weight;
                                }
                                r += levelR / denominator;
                                g += levelG / denominator;
                                b += levelB / denominator;
                            }
                            // lowest frequency
                            double bandR = r;
                            double bandG = g;
                            double bandB = b;
                            r = 0;
                            g = 0;
                            b = 0;
                            denominator = 0;
                            // Smoothest level, averaged with its own weights. With identical
                            // inputs every weighted mean is just the shared value and the sum
                            // telescopes back to level 0. For example, one channel with levels
                            // 200, 150 and 120 gives (200-150)/255 + (150-120)/255 + 120/255 =
                            // 200/255.
                            for (int i = 0; i < picturesCount; i++)
                            {
                                byte[,,] laplacianBuffer = (byte[,,])laplacianPictures[i, lastLevel].Data;
                                byte[,,] weightBuffer = (byte[,,])weightPictures[i, lastLevel].Data;

                                double weight = weightBuffer[0, y, x] / 255.0 + ExposureFusionComposer.e;

                                r += laplacianBuffer[0, y, x] / 255.0 * weight;
                                g += laplacianBuffer[1, y, x] / 255.0 * weight;
                                b += laplacianBuffer[2, y, x] / 255.0 * weight;
                                denominator += weight;
                            }
                            // Dividing by the summed weights normalises the lowest level, and the
                            // per-level normalised bands are added to it. Negative band
                            // contributions can push the result outside [0, 1], so it is clamped
                            // before it is stored.
                            outputBuffer[0, y, x] = Color.GetValue32(Math.Min(Math.Max(bandR + r / denominator, 0.0), 1.0));
                            outputBuffer[1, y, x] = Color.GetValue32(Math.Min(Math.Max(bandG + g / denominator, 0.0), 1.0));
                            outputBuffer[2, y, x] = Color.GetValue32(Math.Min(Math.Max(bandB + b / denominator, 0.0), 1.0));
                        }
                        if (progressCount % progressInterval == 0)
                        {
                            if (CheckStop())
                            {
                                return;
                            }
                            UpdateStatus(progressCount, progressTotal, "", Localizable.ExposureFusionHdrComposer_SumStepProgress);
                        }
                        progressCount++;
                    }
                }
                break;

                // 16-bit version of the sum, scaling by 65535.
                case BitDepth.Bpp16:
                {
                    for (int y = 0; y < H; y++)
                    {
                        for (int x = 0; x < W; x++)
                        {
                            double r = 0;
                            double g = 0;
                            double b = 0;
                            double denominator = 0;

                            for (int level = 0; level < lastLevel; level++)
                            {
                                double levelR = 0;
                                double levelG = 0;
                                double levelB = 0;
                                denominator = 0;
                                for (int i = 0; i < picturesCount; i++)
                                {
                                    ushort[,,] firstBuffer = (ushort[,,])laplacianPictures[i, level].Data;
                                    ushort[,,] secondBuffer = (ushort[,,])laplacianPictures[i, level + 1].Data;
                                    ushort[,,] weightBuffer = (ushort[,,])weightPictures[i, level].Data;

                                    double weight = weightBuffer[0, y, x] / 65535.0 + ExposureFusionComposer.e;

                                    levelR += (firstBuffer[0, y, x] - secondBuffer[0, y, x]) / 65535.0 * weight;
                                    levelG += (firstBuffer[1, y, x] - secondBuffer[1, y, x]) / 65535.0 * weight;
                                    levelB += (firstBuffer[2, y, x] - secondBuffer[2, y, x]) / 65535.0 * weight;
                                    denominator += weight;
                                }
                                r += levelR / denominator;
                                g += levelG / denominator;
                                b += levelB / denominator;
                            }
                            // lowest frequency
                            double bandR = r;
                            double bandG = g;
                            double bandB = b;
                            r = 0;
                            g = 0;
                            b = 0;
                            denominator = 0;
                            for (int i = 0; i < picturesCount; i++)
                            {
                                ushort[,,] laplacianBuffer = (ushort[,,])laplacianPictures[i, lastLevel].Data;
                                ushort[,,] weightBuffer = (ushort[,,])weightPictures[i, lastLevel].Data;

                                double weight = weightBuffer[0, y, x] / 65535.0 + ExposureFusionComposer.e;

                                r += laplacianBuffer[0, y, x] / 65535.0 * weight;
                                g += laplacianBuffer[1, y, x] / 65535.0 * weight;
                                b += laplacianBuffer[2, y, x] / 65535.0 * weight;
                                denominator += weight;
                            }
                            outputBuffer[0, y, x] = Color.GetValue32(Math.Min(Math.Max(bandR + r / denominator, 0.0), 1.0));
                            outputBuffer[1, y, x] = Color.GetValue32(Math.Min(Math.Max(bandG + g / denominator, 0.0), 1.0));
                            outputBuffer[2, y, x] = Color.GetValue32(Math.Min(Math.Max(bandB + b / denominator, 0.0), 1.0));
                        }
                        if (progressCount % progressInterval == 0)
                        {
                            if (CheckStop())
                            {
                                return;
                            }
                            UpdateStatus(progressCount, progressTotal, "", Localizable.ExposureFusionHdrComposer_SumStepProgress);
                        }
                        progressCount++;
                    }
                    break;
                }
            }
        }
        finally
        {
            // This runs even after a stop or a failed job, so the output handed over may be only
            // partly filled.
            SetOutputPictures(new Picture[] { outputPicture });

            for (int i = 0; i < picturesCount; i++)
            {
                for (int j = 0; j < levels; j++)
                {
                    if (j == 0)
                    {
                        // Level 0 of laplacianPictures is the caller's input; the reference check
                        // leaves it undisposed. Every other level and every weight map was created
                        // by this method.
                        if (laplacianPictures[i, 0] != null && !ReferenceEquals(laplacianPictures[i, 0], inputPictures[i]))
                        {
                            laplacianPictures[i, 0].Dispose();
                        }
                        weightPictures[i, 0]?.Dispose();
                    }
                    else
                    {
                        laplacianPictures[i, j]?.Dispose();
                        weightPictures[i, j]?.Dispose();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the job and its settings for one blur level; the caller sets the input, starts the
    /// job with data and disposes it. Precise mode uses a 2D spatial Gaussian convolution whose
    /// kernel size comes from ConvolutionKernel.GetRadius(sigma). Otherwise a FastBlurJob receives
    /// sigma directly.
    /// </summary>
    private static void CreateBlur(bool precise, double sigma, out PictureJob job, out object data)
    {
        if (precise)
        {
            job = ConvolutionJob.FromConvolutionMethod(ConvolutionMethod.Spatial2D);
            ConvolutionKernel kernel = ConvolutionKernel.Create(ConvolutionKernelType.Gaussian2D, ConvolutionKernel.GetRadius(sigma));
            data = new ConvolutionJobData(kernel, false);
        }
        else
        {
            job = new FastBlurJob();
            data = new FastBlurJobData { Sigma = sigma };
        }
    }

    /// <summary>
    /// Forwards the composer's CheckStop, so a stop request also reaches a running blur job.
    /// </summary>
    private bool job_CheckStopEvent(Job sender, JobStatusInfo e)
    {
        return CheckStop();
    }
}
