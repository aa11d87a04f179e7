using System;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Base.Pictures;
using CalneDor.Base.Math;
using CalneDor.Core;
using CalneDor.Core.Jobs;
using CalneDor.Core.Gpu;
using CalneDor.Base.Imaging.Commands;

namespace CalneDor.Base.Imaging.Jobs
{
    /// <summary>
    /// Transforms a digital picture into a set of smoothed, successively filtered pictures.
    /// </summary>
    public sealed class DecompositionJob : PictureJob
    {
        /// <summary>
        /// Gets the maximum number of image pyramid levels for the given image size.
        /// </summary>
        /// <param name="width">The image width, in pixels.</param>
        /// <param name="height">The image height, in pixels.</param>
        /// <param name="sigmaExpansionFactor">The factor in which the standard deviation changes from level to level.</param>
        /// <returns>The number of image pyramid levels, <i>#Levels</i>, computed according to the following formulae:
        /// <para/><i>#Levels = Floor[ LogB(min(width, height)) ]</i>
        /// <para/>.
        /// <para/>Minimal value is always <i>#Levels = 0</i>, for <i>width = 1</i> as well as for <i>height = 1</i>.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="width" /> is less than 1.
        /// <para/>-or-
        /// <para><paramref name="height" /> is less than 1.</para>
        /// <para/>-or-
        /// <para><paramref name="sigmaExpansionFactor" /> is less than or equal to <i>1.0</i> or greater than or equal to ∞.
        /// </para></exception>
        public static int GetMaximumLevels(int width, int height, double sigmaExpansionFactor)
        {
            // Both sides must be at least 1, because Log of 0 is negative infinity.
            Checks.CheckTrue(width > 0);
            Checks.CheckTrue(height > 0);
            Checks.CheckDouble(sigmaExpansionFactor);
            Checks.CheckTrue(sigmaExpansionFactor > 1);
            // The result is the number of times the factor fits into the shorter side. For
            // example, 512 x 300 with factor 4 gives floor(log4(300)) = floor(4.11) = 4. A side of
            // 1 gives 0.
            return (int)System.Math.Floor(System.Math.Log(System.Math.Min(width, height), sigmaExpansionFactor));
        }

        /// <summary>
        /// Gets the maximum radius of the Gaussian kernel used in the image pyramid.
        /// </summary>
        /// <param name="levels">The number of image pyramid levels.</param>
        /// <param name="sigmaExpansionFactor">The factor in which the standard deviation changes from level to level.</param>
        /// <returns>The maximum radius of the Gaussian kernel (i.e. the radius covering all the coefficients, including the zeroth ones),
        /// <i>#r</i>, expressed in pixels of an image, computed according to the following formulae:
        /// <para/><i>#s(#level) = sigmaExpansionFactor ^ (#level + 1);</i>
        /// <para/><i>#r = 3.0 * #s(#levels - 1);</i>
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="levels" /> is less than 1.
        /// <para />-or-
        /// <para/><paramref name="sigmaExpansionFactor" /> is less than or equal to <i>1.0</i> or greater than or equal to ∞.
        /// </exception>
        public static double GetMaximumRadius(int levels, double sigmaExpansionFactor)
        {
            Checks.CheckTrue(levels > 0);
            Checks.CheckDouble(sigmaExpansionFactor);
            Checks.CheckTrue(sigmaExpansionFactor > 1);
            // The last level is levels - 1. For example, 3 levels with factor 4 gives sigma 4^3 =
            // 64 and radius 192.
            double sigma = GetSigma(levels - 1, sigmaExpansionFactor);
            return ConvolutionKernel.GetRadius(sigma);
        }

        /// <summary>
        /// Returns the value of standard deviation corresponding to the pyramid level and the sigma expansion factor 
        /// applied in the given image pyramid level.
        /// </summary>
        /// <param name="level">The zero-based image pyramid level number.</param>
        /// <param name="sigmaExpansionFactor">The factor in which the standard deviation changes from level to level.</param>
        /// <returns>A standard deviation corresponding to the pyramid level and the sigma expansion factor.</returns>
        /// <remarks>No argument check is performed.</remarks>
        public static double GetSigma(int level, double sigmaExpansionFactor)
        {
            // Level 0 already maps to the factor itself, not to 1. For example, factor 4 gives 4,
            // 16, 64 for levels 0, 1, 2. With a factor of at least 1.5, every level from 1 upward
            // has a sigma of at least 2.25, which satisfies FastBlurJobData.MinimumSigma (2).
            return System.Math.Pow(sigmaExpansionFactor, level + 1);
        }

        static DecompositionJob()
        {
            Licensing.Checks.CheckLicense(60);
        }


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DecompositionJob"/> class.
        /// </summary>
        public DecompositionJob()
            : base(OutputImageDisposing.DisposeNone)
        {
        }

        #endregion // Constructors

        #region Instance Methods

        /// <summary>
        /// This forwards stop requests to the inner blur job, so stopping this job also stops the
        /// level that is running.
        /// </summary>
        private bool OnCheckStopEvent(Job sender, JobStatusInfo status)
        {
            return this.CheckStop();
        }

        protected override void RunProcessing(object data)
        {
            CheckInputs(1, 2, 0, 1, PictureDomain.Spatial);
            Checks.CheckType(data, typeof(DecompositionJobData));
            DecompositionJobData preset = (DecompositionJobData)data;

            SpatialPicture input = (SpatialPicture)InputPicture;
            ProcessingOptions options = ProcessingOptions;
            GpuProcessingInfo info;
            input.GetProcessingInfo(ref options, out info);
            // When the input must be converted for GPU processing, this job owns the relocated
            // copy and disposes it at the end. The caller's input is never disposed here.
            SpatialPicture inputSource = info.ConvertInput ? input.RelocateNew(PictureLocation.Gpu, options) : input;

            int levelHeight = input.Height;
            PictureProperties properties = inputSource.GetProperties();
            // All levels are stacked vertically in one output picture. Level n starts at row
            // levelHeight * n. For example, a 300-row input with 3 levels gives 900 rows.
            properties.Height = levelHeight * preset.Levels;
            SpatialPicture output = (SpatialPicture)Picture.Create(PictureDomain.Spatial, properties, options);

            // This is the working picture that each blur writes into before it is copied into the
            // stack.
            SpatialPicture inputPicture = new SpatialPicture(inputSource, options);

            if (preset.Precise)
            {
                ConvolutionJob job = ConvolutionJob.FromConvolutionMethod(ConvolutionMethod.Spatial1D);
                job.TrySetProcessingOptions(ProcessingOptions);
                // The second input picture is passed on only when masking is on. The blur always
                // reads inputSource, so each level is blurred from the source rather than from the
                // previous level.
                job.SetInputPictures(preset.Masked ? new Picture[] { inputSource, InputPictures[1] } : new Picture[] { inputSource });
                job.SetOutputPictures(new Picture[] { inputPicture });
                job.CheckStopEvent += OnCheckStopEvent;
                for (int level = 0; level < preset.Levels; level++)
                {
                    // Level 0 is the unblurred source and needs no blur pass.
                    if (level != 0)
                    {
                        var convolutionKernel = ConvolutionKernel.Create(ConvolutionKernelType.Gaussian1D, GetSigma(level, preset.SigmaExpansionFactor));
                        var convolutionData = new ConvolutionJobData(convolutionKernel, preset.Masked);
                        JobStatusInfo jobStatus = job.Start(convolutionData);
                        if (jobStatus.Status != JobStatus.Completed)
                        {
                            // On a failed or stopped blur, the handler is detached and the inner
                            // job is disposed before its status is passed on. No further levels
                            // are written.
                            job.CheckStopEvent -= OnCheckStopEvent;
                            job.ClearInputItems(false);
                            job.ClearOutputItems(false);
                            job.Dispose();
                            if (info.ConvertInput) inputSource.Dispose(options);
                            inputPicture.Dispose(options);
                            output.Dispose(options);
                            UpdateStatus(jobStatus, false);
                            return;
                        }
                    }
                    (level == 0 ? inputSource : inputPicture).CopyTo(output, IntegerPoint.Zero, new IntegerPoint(0, levelHeight * level), inputPicture.Size, options);
                }
                job.CheckStopEvent -= OnCheckStopEvent;
                // The job's input and output lists are cleared before it is disposed, while
                // inputSource and inputPicture are still used further down.
                job.ClearInputItems(false);
                job.ClearOutputItems(false);
                job.Dispose(ProcessingOptions);
            }
            else
            {
                var fastBlurData = new FastBlurJobData()
                    {
                        Masked = preset.Masked
                    };
                FastBlurJob fastBlurJob = new FastBlurJob();
                fastBlurJob.TrySetProcessingOptions(ProcessingOptions);
                fastBlurJob.SetInputPictures(preset.Masked ? new Picture[] { inputSource, InputPictures[1] } : new Picture[] { inputSource });
                fastBlurJob.SetOutputPictures(new Picture[] { inputPicture });
                fastBlurJob.CheckStopEvent += OnCheckStopEvent;
                for (int level = 0; level < preset.Levels; level++)
                {
                    if (level != 0)
                    {
                        // Only sigma changes from level to level. Masked was fixed when the data
                        // object was created.
                        fastBlurData.Sigma = GetSigma(level, preset.SigmaExpansionFactor); // update the standard deviation for the given level
                        JobStatusInfo jobStatus = fastBlurJob.Start(fastBlurData);
                        if (jobStatus.Status != JobStatus.Completed)
                        {
                            fastBlurJob.CheckStopEvent -= OnCheckStopEvent;
                            fastBlurJob.ClearInputItems(false);
                            fastBlurJob.ClearOutputItems(false);
                            fastBlurJob.Dispose();
                            if (info.ConvertInput) inputSource.Dispose(options);
                            inputPicture.Dispose(options);
                            output.Dispose(options);
                            UpdateStatus(jobStatus, false);
                            return;
                        }
                    }
                    (level == 0 ? inputSource : inputPicture).CopyTo(output, IntegerPoint.Zero, new IntegerPoint(0, levelHeight * level), inputPicture.Size, options);
                }
                fastBlurJob.CheckStopEvent -= OnCheckStopEvent;
                fastBlurJob.ClearInputItems(false);
                fastBlurJob.ClearOutputItems(false);
                fastBlurJob.Dispose();
            }
            // Only the copy created for conversion is disposed. The working picture is always
            // disposed. The stacked output is handed over as the result.
            if (info.ConvertInput) inputSource.Dispose(options);
            inputPicture.Dispose(options);
            SetOutputPictures(new Picture[] { output });
        }

        /// <summary>
        /// Gets the allowed processing modes combination of the job.
        /// </summary>
        /// <value>
        /// The allowed processing modes combination of the job.
        /// </value>
        protected override ProcessingModes AllowedProcessingModes
        {
            get
            {
                return ProcessingModes.Cpu | ProcessingModes.Gpu;
            }
        }

        /// <summary>
        /// Gets a default processing modes combination of the job.
        /// </summary>
        /// <value>
        /// A default processing modes combination of the job.
        /// </value>
        protected override ProcessingModes DefaultProcessingModes
        {
            get { return ProcessingModes.Cpu; }
        }
        #endregion // Instance Methods
    }
}
