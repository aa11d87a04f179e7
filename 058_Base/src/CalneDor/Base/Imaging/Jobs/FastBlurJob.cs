/*
 * Approximates a Gaussian blur of a spatial picture with three box (moving-average) passes in each
 * direction. It runs either on the CPU or through Cudafy GPU kernels. SigmaToKernelSize turns the
 * requested sigma into a box width d, and the parity of d fixes the pass schedule. RunProcessing
 * picks the branch from GetProcessingInfo: the GPU branch moves data to the device when needed and
 * alternates between device buffers, optionally through transposes, while the CPU branch
 * alternates between a scratch picture and the output. With a mask, picture and mask are blurred
 * by zero-padded kernels and the blurred picture is divided by the blurred mask; without one, the
 * kernels reflect indices at the borders.
 */
using Cudafy;
using Cudafy.Host;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Imaging.Commands;
using CalneDor.Base.Imaging.Interpolation;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using MathNet.Numerics;
using System;

namespace CalneDor.Base.Imaging.Jobs
{
    public sealed partial class FastBlurJob : PictureJob
    {
        /// <summary>
        /// Runs the licensing check once, before the type is first used.
        /// </summary>
        static FastBlurJob()
        {
            CalneDor.Licensing.Checks.CheckLicense(60);
        }

        /// <summary>
        /// Builds the job with the DisposeDifferent output-disposing mode of the PictureJob base.
        /// Every scratch picture RunProcessing creates is disposed explicitly inside RunProcessing.
        /// </summary>
        public FastBlurJob()
            : base(OutputImageDisposing.DisposeDifferent)
        {
        }

        /// <summary>
        /// Turns sigma into a box width: sigma times 3·sqrt(2π)/4, which is about 1.88, rounded
        /// half up by adding 0.5 and flooring. Example: sigma 2 gives 3.76 + 0.5 = 4.26, so d = 4
        /// (even); sigma 5 gives 9.40 + 0.5 = 9.90, so d = 9 (odd). RunProcessing chooses its pass
        /// schedule from the parity of the result.
        /// </summary>
        public static int SigmaToKernelSize(double sigma)
        {
            CalneDor.Core.Checks.CheckDouble(sigma);
            // Zero and negative sigmas fail here, before the clamp below could quietly turn them
            // into 2.
            CalneDor.Core.Checks.CheckTrue(sigma > Precision.DoublePrecision);
            // Every sigma below 2 is treated as 2, so the smallest width this returns is 4.
            sigma = System.Math.Max(sigma, 2);

            return (int)System.Math.Floor(sigma * 3 * System.Math.Sqrt(2 * System.Math.PI) / 4 + 0.5);
        }

        /// <summary>
        /// Inverse of SigmaToKernelSize. (4·size − 2) / (3·sqrt(2π)) equals (size − 0.5) / 1.88,
        /// the sigma at which sigma·1.88 + 0.5 just reaches size. Feeding the result back therefore
        /// gives size again, up to floating-point rounding at that edge. Example: size 10 gives 38
        /// / 7.52 ≈ 5.05. The result is raised to at least 2, so sizes of 4 and below all map to 2.
        /// </summary>
        public static double SigmaFromKernelSize(int size)
        {
            CalneDor.Core.Checks.CheckTrue(size > 0);
            double sigma = (4.0 * size - 2) / (3 * System.Math.Sqrt(2 * System.Math.PI));
            sigma = System.Math.Max(sigma, 2);

            return sigma;
        }

        /// <summary>
        /// Returns the sigma whose kernel size is twice the last index of the shorter side. With
        /// that size, each half-window the passes use is at most that last index, and a single
        /// reflection at a border lands back inside the picture. Example: 100 × 50 gives delta 49,
        /// kernel size 98 and sigma ≈ 390 / 7.52 ≈ 51.9.
        /// </summary>
        public static double GetMaximumSigma(int width, int height)
        {
            // A side of 1 would give delta 0 and a kernel size of 0, which SigmaFromKernelSize
            // rejects.
            CalneDor.Core.Checks.CheckTrue(width > 1);
            CalneDor.Core.Checks.CheckTrue(height > 1);
            // delta is the last valid index along the shorter side. The shift doubles it into an
            // even kernel whose halves (d/2 and d/2 − 1) never exceed delta.
            int delta = System.Math.Min(width, height) - 1;
            int kernelSize = delta << 1;

            return SigmaFromKernelSize(kernelSize);
        }

        /// <summary>
        /// Modes a caller may request for this job. GetProcessingInfo in RunProcessing then decides
        /// whether the GPU branch or the CPU branch runs.
        /// </summary>
        protected override ProcessingModes AllowedProcessingModes
        {
            get
            {
                return ProcessingModes.SingleThreaded |
                    ProcessingModes.Parallel |
                    ProcessingModes.ConcurrentForGpu;
            }
        }

        /// <summary>
        /// Mode used when the caller requests none.
        /// </summary>
        protected override ProcessingModes DefaultProcessingModes
        {
            get { return ProcessingModes.SingleThreaded; }
        }

        /// <summary>
        /// Blurs InputPicture into the output picture. data must be a FastBlurJobData carrying
        /// Sigma, Masked, AdjustInput and UseTranspose. When Masked is set, InputPictures[1] is the
        /// mask. gpuInfo.UseGpu chooses between the device branch and the host branch, and
        /// gpuInfo.GpuInput tells whether the pictures already live on the device. Both branches
        /// finish with the blurred picture in output.
        /// </summary>
        protected override void RunProcessing(object data)
        {
            // Only spatial-domain pictures pass, because every blur step below indexes Data
            // directly as a [plane, row, column] array.
            CheckInputs(1, 2, 0, 1, new PictureDomain[] { PictureDomain.Spatial });
            CalneDor.Core.Checks.CheckType(data, typeof(FastBlurJobData), false);

            FastBlurJobData jobData = (FastBlurJobData)data;
            SpatialPicture inputPicture = (SpatialPicture)InputPicture;
            // The mask is fetched only when Masked is set. Otherwise it stays null, and every mask
            // step below is guarded by the same flag.
            SpatialPicture inputMask = jobData.Masked ? (SpatialPicture)InputPictures[1] : null;
            SpatialPicture output = (SpatialPicture)GetOutputPicture();
            ProcessingOptions options = ProcessingOptions;
            GpuProcessingInfo gpuInfo;
            // options goes in by reference, so GetProcessingInfo can adjust it. The gpuInfo it
            // returns drives both the branch choice and the device used for every GPU picture.
            inputPicture.GetProcessingInfo(ref options, out gpuInfo);

            // Declared outside the GPU delegate so that both the delegate, which captures them,
            // and the CPU branch can assign them. Each branch sets the halves before every pass
            // that reads them.
            int leftHalfOfKernelSize;
            int rightHalfOfKernelSize;
            int[] horizontalLeftIndices;
            int[] horizontalRightIndices;
            int[] verticalLeftIndices;
            int[] verticalRightIndices;
            // Lookup table from an 8-bit window sum to its average, built by the two-argument
            // DecompositionCoefficients. It stays null for other bit depths.
            byte[] decompositionCoefficients;

            if (gpuInfo.UseGpu)
            {
                ProcessingOptions gpuOptions = ProcessingOptions;
                // All device work lives in this anonymous delegate, which is handed to
                // GpuProvider.Launch together with the options and gpuInfo.
                GpuProvider.Launch(
                    gpuOptions,
                    gpuInfo,
                    delegate
                    {
                        ProcessingOptions optionsGpu = ProcessingOptions.WithoutLock();

                        GpuDevice device = gpuInfo.Device;
                        SpatialPicture newInput = inputPicture;
                        SpatialPicture oldOutput = output;
                        // A host input is relocated into a new device picture, and oldOutput
                        // becomes a new device picture built from it. A device input is read in
                        // place, and oldOutput stays the job's output, so the final pass writes
                        // the result straight into it.
                        if (!gpuInfo.GpuInput)
                        {
                            newInput = inputPicture.RelocateNew(PictureLocation.Gpu, optionsGpu);
                            oldOutput = new SpatialPicture(newInput, optionsGpu);
                        }

                        // newOutput is the intermediate device buffer with the input's planes, bit
                        // depth and size. Passes alternate between it and oldOutput, and every
                        // schedule below ends with the result in oldOutput.
                        SpatialPicture newOutput = new SpatialPicture(
                            inputPicture.Planes,
                            inputPicture.BitDepth,
                            inputPicture.Width,
                            inputPicture.Height,
                            device,
                            optionsGpu);

                        SpatialPicture transposedInput;
                        SpatialPicture transposedOutput;
                        // The transposed buffers swap width and height. With UseTranspose every
                        // pass uses a vertical kernel: a vertical pass, a transpose, a second
                        // vertical pass that now runs along the original rows, and a transpose
                        // back. In the vertical kernels adjacent threads index adjacent elements
                        // of the last array dimension, and this route gives that layout to both
                        // directions.
                        if (jobData.UseTranspose)
                        {
                            transposedInput = new SpatialPicture(
                                inputPicture.Planes,
                                inputPicture.BitDepth,
                                inputPicture.Height,
                                inputPicture.Width,
                                device,
                                optionsGpu);

                            transposedOutput = new SpatialPicture(
                                inputPicture.Planes,
                                inputPicture.BitDepth,
                                inputPicture.Height,
                                inputPicture.Width,
                                device,
                                optionsGpu);
                        }
                        else
                        {
                            transposedInput = null;
                            transposedOutput = null;
                        }

                        SpatialPicture newInputMask;
                        SpatialPicture oldOutputMask;
                        SpatialPicture newOutputMask;
                        SpatialPicture transposedInputMask;
                        SpatialPicture transposedOutputMask;
                        // The mask gets its own set of buffers. newOutputMask and oldOutputMask
                        // alternate like newOutput and oldOutput, and the transposed mask pair
                        // exists only with UseTranspose.
                        if (jobData.Masked)
                        {
                            newInputMask =
                                gpuInfo.GpuInput ? inputMask :
                                inputMask.RelocateNew(PictureLocation.Gpu, optionsGpu);

                            // Both mask work buffers are built from newInputMask, so they take the
                            // mask's shape.
                            newOutputMask = new SpatialPicture(newInputMask, optionsGpu);
                            oldOutputMask = new SpatialPicture(newInputMask, optionsGpu);

                            if (jobData.UseTranspose)
                            {
                                transposedInputMask = new SpatialPicture(
                                    inputMask.Planes,
                                    inputMask.BitDepth,
                                    inputMask.Height,
                                    inputMask.Width,
                                    device,
                                    optionsGpu);

                                transposedOutputMask = new SpatialPicture(
                                    inputMask.Planes,
                                    inputMask.BitDepth,
                                    inputMask.Height,
                                    inputMask.Width,
                                    device,
                                    optionsGpu);
                            }
                            else
                            {
                                transposedInputMask = null;
                                transposedOutputMask = null;
                            }

                            // Копируем маску с картинкой
                            if (jobData.AdjustInput)
                            {
                                // AdjustInput applies the mask to the picture before blurring. A
                                // device input is not modified: the masked result comes back as a
                                // new picture assigned to newInput, which the cleanup later
                                // disposes. A host input was already relocated into newInput, a
                                // picture this delegate owns, so it is masked with the true flag
                                // and kept in the same variable.
                                if (gpuInfo.GpuInput)
                                    newInput = newInput.Mask(newInputMask, false, optionsGpu);
                                else
                                    newInput.Mask(newInputMask, true, optionsGpu);
                            }
                        }
                        else
                        {
                            newInputMask = null;
                            oldOutputMask = null;
                            newOutputMask = null;
                            transposedInputMask = null;
                            transposedOutputMask = null;
                        }

                        // Вычисляем размер окна
                        int kernelSize = SigmaToKernelSize(jobData.Sigma);

                        // An even width d cannot be centred on a pixel, so the else branch runs
                        // three passes with halves (d/2, d/2 − 1), (d/2 − 1, d/2) and (d/2, d/2).
                        // The first two windows of d samples lean in opposite directions and
                        // cancel each other's offset. The third window has d + 1 samples and is
                        // centred. Example: d = 4 gives (2, 1), (1, 2) and (2, 2).
                        if ((kernelSize & 1) == 1)
                        {
                            // Для нечетного размера окна нам нужно, чтобы
                            // размер левой части окна равнялся размеру правой
                            // части окна
                            leftHalfOfKernelSize = rightHalfOfKernelSize = (kernelSize - 1) / 2;

                            // The kernels read radius[0] and radius[1] from this two-element
                            // device array. It stays unchanged for all three odd passes and is
                            // freed after them.
                            int[] hLeft = device.Gpu.CopyToDevice(new int[] { leftHalfOfKernelSize, rightHalfOfKernelSize });

                            if (jobData.Masked)
                            {
                                if (jobData.UseTranspose)
                                {
                                    // Transpose route for the picture, run three times. After each
                                    // pair of transposes the data are back in their original
                                    // orientation in oldOutput, which feeds the next round.
                                    KernelFastBlurVerticalMask(newInput, newOutput, hLeft, gpuInfo);
                                    newOutput.Transpose(transposedInput, optionsGpu);
                                    KernelFastBlurVerticalMask(transposedInput, transposedOutput, hLeft, gpuInfo);
                                    transposedOutput.Transpose(oldOutput, optionsGpu);

                                    KernelFastBlurVerticalMask(oldOutput, newOutput, hLeft, gpuInfo);
                                    newOutput.Transpose(transposedInput, optionsGpu);
                                    KernelFastBlurVerticalMask(transposedInput, transposedOutput, hLeft, gpuInfo);
                                    transposedOutput.Transpose(oldOutput, optionsGpu);

                                    KernelFastBlurVerticalMask(oldOutput, newOutput, hLeft, gpuInfo);
                                    newOutput.Transpose(transposedInput, optionsGpu);
                                    KernelFastBlurVerticalMask(transposedInput, transposedOutput, hLeft, gpuInfo);
                                    transposedOutput.Transpose(oldOutput, optionsGpu);

                                    // The mask gets the same three rounds, starting from
                                    // newInputMask and ending in oldOutputMask, so picture and
                                    // mask carry identical blur weights for the final division.
                                    KernelFastBlurVerticalMask(newInputMask, newOutputMask, hLeft, gpuInfo);
                                    newOutputMask.Transpose(transposedInputMask, optionsGpu);
                                    KernelFastBlurVerticalMask(transposedInputMask, transposedOutputMask, hLeft, gpuInfo);
                                    transposedOutputMask.Transpose(oldOutputMask, optionsGpu);

                                    KernelFastBlurVerticalMask(oldOutputMask, newOutputMask, hLeft, gpuInfo);
                                    newOutputMask.Transpose(transposedInputMask, optionsGpu);
                                    KernelFastBlurVerticalMask(transposedInputMask, transposedOutputMask, hLeft, gpuInfo);
                                    transposedOutputMask.Transpose(oldOutputMask, optionsGpu);

                                    KernelFastBlurVerticalMask(oldOutputMask, newOutputMask, hLeft, gpuInfo);
                                    newOutputMask.Transpose(transposedInputMask, optionsGpu);
                                    KernelFastBlurVerticalMask(transposedInputMask, transposedOutputMask, hLeft, gpuInfo);
                                    transposedOutputMask.Transpose(oldOutputMask, optionsGpu);
                                }
                                else
                                {
                                    // Without transposes, each round is a horizontal pass into
                                    // newOutput followed by a vertical pass back into oldOutput.
                                    // The horizontal launcher starts one thread per row and the
                                    // vertical one one thread per column.
                                    KernelFastBlurHorizontalMask(newInput, newOutput, hLeft, gpuInfo);
                                    KernelFastBlurVerticalMask(newOutput, oldOutput, hLeft, gpuInfo);

                                    KernelFastBlurHorizontalMask(oldOutput, newOutput, hLeft, gpuInfo);
                                    KernelFastBlurVerticalMask(newOutput, oldOutput, hLeft, gpuInfo);

                                    KernelFastBlurHorizontalMask(oldOutput, newOutput, hLeft, gpuInfo);
                                    KernelFastBlurVerticalMask(newOutput, oldOutput, hLeft, gpuInfo);

                                    KernelFastBlurHorizontalMask(newInputMask, newOutputMask, hLeft, gpuInfo);
                                    KernelFastBlurVerticalMask(newOutputMask, oldOutputMask, hLeft, gpuInfo);

                                    KernelFastBlurHorizontalMask(oldOutputMask, newOutputMask, hLeft, gpuInfo);
                                    KernelFastBlurVerticalMask(newOutputMask, oldOutputMask, hLeft, gpuInfo);

                                    KernelFastBlurHorizontalMask(oldOutputMask, newOutputMask, hLeft, gpuInfo);
                                    KernelFastBlurVerticalMask(newOutputMask, oldOutputMask, hLeft, gpuInfo);
                                }
                            }
                            else
                            {
                                if (jobData.UseTranspose)
                                {
                                    // Unmasked rounds use the Mirror kernels, which reflect
                                    // indices at the borders instead of counting outside samples
                                    // as zero. No division by a blurred mask follows them.
                                    KernelFastBlurVerticalMirror(newInput, newOutput, hLeft, gpuInfo);
                                    newOutput.Transpose(transposedInput, optionsGpu);
                                    KernelFastBlurVerticalMirror(transposedInput, transposedOutput, hLeft, gpuInfo);
                                    transposedOutput.Transpose(oldOutput, optionsGpu);

                                    KernelFastBlurVerticalMirror(oldOutput, newOutput, hLeft, gpuInfo);
                                    newOutput.Transpose(transposedInput, optionsGpu);
                                    KernelFastBlurVerticalMirror(transposedInput, transposedOutput, hLeft, gpuInfo);
                                    transposedOutput.Transpose(oldOutput, optionsGpu);

                                    KernelFastBlurVerticalMirror(oldOutput, newOutput, hLeft, gpuInfo);
                                    newOutput.Transpose(transposedInput, optionsGpu);
                                    KernelFastBlurVerticalMirror(transposedInput, transposedOutput, hLeft, gpuInfo);
                                    transposedOutput.Transpose(oldOutput, optionsGpu);
                                }
                                else
                                {
                                    KernelFastBlurHorizontalMirror(newInput, newOutput, hLeft, gpuInfo);
                                    KernelFastBlurVerticalMirror(newOutput, oldOutput, hLeft, gpuInfo);

                                    KernelFastBlurHorizontalMirror(oldOutput, newOutput, hLeft, gpuInfo);
                                    KernelFastBlurVerticalMirror(newOutput, oldOutput, hLeft, gpuInfo);

                                    KernelFastBlurHorizontalMirror(oldOutput, newOutput, hLeft, gpuInfo);
                                    KernelFastBlurVerticalMirror(newOutput, oldOutput, hLeft, gpuInfo);
                                }
                            }

                            // Releases the device array of halves. The even branch frees its own
                            // array h the same way after its third pass.
                            device.Gpu.Free(hLeft);
                        }
                        else
                        {
                            // First even pass: for d = 4 the window covers offsets −2 to 1, four
                            // samples leaning left.
                            leftHalfOfKernelSize = kernelSize / 2;
                            rightHalfOfKernelSize = kernelSize / 2 - 1;

                            // One device array h serves all three even passes. It starts as (d/2,
                            // d/2 − 1) and is overwritten in place before the second and third
                            // passes.
                            int[] h = device.Gpu.CopyToDevice(new int[] { leftHalfOfKernelSize, rightHalfOfKernelSize });

                            if (jobData.Masked)
                            {
                                if (jobData.UseTranspose)
                                {
                                    // First even pass, picture first and then mask, each leaving
                                    // its result in oldOutput or oldOutputMask for the next pass
                                    // to read.
                                    KernelFastBlurVerticalMask(newInput, newOutput, h, gpuInfo);
                                    newOutput.Transpose(transposedInput, optionsGpu);
                                    KernelFastBlurVerticalMask(transposedInput, transposedOutput, h, gpuInfo);
                                    transposedOutput.Transpose(oldOutput, optionsGpu);

                                    KernelFastBlurVerticalMask(newInputMask, newOutputMask, h, gpuInfo);
                                    newOutputMask.Transpose(transposedInputMask, optionsGpu);
                                    KernelFastBlurVerticalMask(transposedInputMask, transposedOutputMask, h, gpuInfo);
                                    transposedOutputMask.Transpose(oldOutputMask, optionsGpu);
                                }
                                else
                                {
                                    KernelFastBlurHorizontalMask(newInput, newOutput, h, gpuInfo);
                                    KernelFastBlurVerticalMask(newOutput, oldOutput, h, gpuInfo);
                                    KernelFastBlurHorizontalMask(newInputMask, newOutputMask, h, gpuInfo);
                                    KernelFastBlurVerticalMask(newOutputMask, oldOutputMask, h, gpuInfo);
                                }
                            }
                            else
                            {
                                if (jobData.UseTranspose)
                                {
                                    KernelFastBlurVerticalMirror(newInput, newOutput, h, gpuInfo);
                                    newOutput.Transpose(transposedInput, optionsGpu);
                                    KernelFastBlurVerticalMirror(transposedInput, transposedOutput, h, gpuInfo);
                                    transposedOutput.Transpose(oldOutput, optionsGpu);
                                }
                                else
                                {
                                    KernelFastBlurHorizontalMirror(newInput, newOutput, h, gpuInfo);
                                    KernelFastBlurVerticalMirror(newOutput, oldOutput, h, gpuInfo);
                                }
                            }

                            // The second pass leans the other way, (d/2 − 1, d/2). With d = 4 it
                            // is (1, 2) after (2, 1), so the half-pixel offsets of the two passes
                            // cancel. The CopyToDevice overload taking h writes into the existing
                            // device array, so the launches below see the new halves.
                            leftHalfOfKernelSize = kernelSize / 2 - 1;
                            rightHalfOfKernelSize = kernelSize / 2;
                            device.Gpu.CopyToDevice(new int[] { leftHalfOfKernelSize, rightHalfOfKernelSize }, h);

                            if (jobData.Masked)
                            {
                                if (jobData.UseTranspose)
                                {
                                    // From here on, the passes read oldOutput and oldOutputMask,
                                    // the results of the previous pass, not the original input or
                                    // mask.
                                    KernelFastBlurVerticalMask(oldOutput, newOutput, h, gpuInfo);
                                    newOutput.Transpose(transposedInput, optionsGpu);
                                    KernelFastBlurVerticalMask(transposedInput, transposedOutput, h, gpuInfo);
                                    transposedOutput.Transpose(oldOutput, optionsGpu);

                                    KernelFastBlurVerticalMask(oldOutputMask, newOutputMask, h, gpuInfo);
                                    newOutputMask.Transpose(transposedInputMask, optionsGpu);
                                    KernelFastBlurVerticalMask(transposedInputMask, transposedOutputMask, h, gpuInfo);
                                    transposedOutputMask.Transpose(oldOutputMask, optionsGpu);
                                }
                                else
                                {
                                    KernelFastBlurHorizontalMask(oldOutput, newOutput, h, gpuInfo);
                                    KernelFastBlurVerticalMask(newOutput, oldOutput, h, gpuInfo);
                                    KernelFastBlurHorizontalMask(oldOutputMask, newOutputMask, h, gpuInfo);
                                    KernelFastBlurVerticalMask(newOutputMask, oldOutputMask, h, gpuInfo);
                                }
                            }
                            else
                            {
                                if (jobData.UseTranspose)
                                {
                                    KernelFastBlurVerticalMirror(oldOutput, newOutput, h, gpuInfo);
                                    newOutput.Transpose(transposedInput, optionsGpu);
                                    KernelFastBlurVerticalMirror(transposedInput, transposedOutput, h, gpuInfo);
                                    transposedOutput.Transpose(oldOutput, optionsGpu);
                                }
                                else
                                {
                                    KernelFastBlurHorizontalMirror(oldOutput, newOutput, h, gpuInfo);
                                    KernelFastBlurVerticalMirror(newOutput, oldOutput, h, gpuInfo);
                                }
                            }

                            // The third pass is centred with d + 1 samples. For d = 4 the halves
                            // are (2, 2), a five-sample window.
                            leftHalfOfKernelSize = kernelSize / 2;
                            rightHalfOfKernelSize = kernelSize / 2;
                            device.Gpu.CopyToDevice(new int[] { leftHalfOfKernelSize, rightHalfOfKernelSize }, h);

                            if (jobData.Masked)
                            {
                                if (jobData.UseTranspose)
                                {
                                    KernelFastBlurVerticalMask(oldOutput, newOutput, h, gpuInfo);
                                    newOutput.Transpose(transposedInput, optionsGpu);
                                    KernelFastBlurVerticalMask(transposedInput, transposedOutput, h, gpuInfo);
                                    transposedOutput.Transpose(oldOutput, optionsGpu);

                                    KernelFastBlurVerticalMask(oldOutputMask, newOutputMask, h, gpuInfo);
                                    newOutputMask.Transpose(transposedInputMask, optionsGpu);
                                    KernelFastBlurVerticalMask(transposedInputMask, transposedOutputMask, h, gpuInfo);
                                    transposedOutputMask.Transpose(oldOutputMask, optionsGpu);
                                }
                                else
                                {
                                    KernelFastBlurHorizontalMask(oldOutput, newOutput, h, gpuInfo);
                                    KernelFastBlurVerticalMask(newOutput, oldOutput, h, gpuInfo);
                                    KernelFastBlurHorizontalMask(oldOutputMask, newOutputMask, h, gpuInfo);
                                    KernelFastBlurVerticalMask(newOutputMask, oldOutputMask, h, gpuInfo);
                                }
                            }
                            else
                            {
                                if (jobData.UseTranspose)
                                {
                                    KernelFastBlurVerticalMirror(oldOutput, newOutput, h, gpuInfo);
                                    newOutput.Transpose(transposedInput, optionsGpu);
                                    KernelFastBlurVerticalMirror(transposedInput, transposedOutput, h, gpuInfo);
                                    transposedOutput.Transpose(oldOutput, optionsGpu);
                                }
                                else
                                {
                                    KernelFastBlurHorizontalMirror(oldOutput, newOutput, h, gpuInfo);
                                    KernelFastBlurVerticalMirror(newOutput, oldOutput, h, gpuInfo);
                                }
                            }

                            device.Gpu.Free(h);
                        }

                        // Final step of the normalised blur. The blurred mask is combined with the
                        // original mask through Mask, and the blurred picture is divided by it.
                        // The Mask kernels add nothing for samples outside the image yet still
                        // divide by the full window. The mask went through the same passes, so
                        // that shortfall enters the numerator and the denominator alike.
                        if (jobData.Masked)
                        {
                            oldOutputMask.Mask(newInputMask, true, optionsGpu);
                            oldOutput.Divide(oldOutputMask, true, optionsGpu);
                        }

                        // Only a host input needs the result copied back from the device. For a
                        // device input, oldOutput already is output.
                        if (!gpuInfo.GpuInput)
                            oldOutput.CopyTo(output, optionsGpu);

                        // newInput belongs to this delegate when it was relocated from the host or
                        // replaced by the masked copy of a device input. Otherwise it is the
                        // caller's inputPicture and must stay alive.
                        if (!gpuInfo.GpuInput || (jobData.Masked && jobData.AdjustInput))
                            newInput.Dispose(optionsGpu);

                        // For a device input, oldOutput is the job's output picture, which is
                        // published at the end, so it must not be disposed here.
                        if (!gpuInfo.GpuInput)
                            oldOutput.Dispose(optionsGpu);

                        // newOutput and the transposed buffers are always created inside this
                        // delegate, so they are disposed unconditionally or under the same flag
                        // that created them.
                        newOutput.Dispose(optionsGpu);

                        if (jobData.UseTranspose)
                        {
                            transposedInput.Dispose(optionsGpu);
                            transposedOutput.Dispose(optionsGpu);
                        }

                        // A device mask was used as it is, so only a relocated host mask is
                        // disposed. newOutputMask, oldOutputMask and the transposed mask buffers
                        // were all created in this delegate.
                        if (jobData.Masked)
                        {
                            if (!gpuInfo.GpuInput)
                                newInputMask.Dispose(optionsGpu);

                            newOutputMask.Dispose(optionsGpu);
                            oldOutputMask.Dispose(optionsGpu);

                            if (jobData.UseTranspose)
                            {
                                transposedInputMask.Dispose(optionsGpu);
                                transposedOutputMask.Dispose(optionsGpu);
                            }
                        }
                    });
            }
            else
            {
                // The CPU branch reads Data as host arrays, so the input must not be on the
                // device.
                CalneDor.Core.Checks.CheckFalse(gpuInfo.GpuInput);
                // transposedInput is the picture the first pass reads: the masked copy when Masked
                // and AdjustInput are both set, otherwise the input itself, which the passes only
                // read. transposedOutput is a scratch picture with the same properties, and
                // transposedInputMask will hold the blurred mask.
                SpatialPicture transposedInput =
                    jobData.Masked && jobData.AdjustInput ?
                    inputPicture.Mask(inputMask, false, (ProcessingOptions)null) :
                    inputPicture;
                SpatialPicture transposedOutput = new SpatialPicture(
                    (SpatialPictureProperties)transposedInput.GetProperties(), (ProcessingOptions)null);
                SpatialPicture transposedInputMask =
                    jobData.Masked ? new SpatialPicture(transposedInput, (ProcessingOptions)null) : null;

                // Same width rule as on the GPU. Each CPU round runs a horizontal pass into
                // transposedOutput and a vertical pass back into output, so output holds the
                // latest result after every round.
                int kernelSize = SigmaToKernelSize(jobData.Sigma);

                if ((kernelSize & 1) == 1)
                {
                    // Для нечетного размера окна нам нужно, чтобы
                    // размер левой части окна равнялся размеру правой
                    // части окна
                    leftHalfOfKernelSize = rightHalfOfKernelSize = (kernelSize - 1) / 2;

                    // горизонтальное размытие в переходном массиве
                    if (jobData.Masked)
                    {
                        // 8-bit masked passes get the division lookup table for this window
                        // length. The table's size depends on left + right + 1, so it is rebuilt
                        // whenever the halves change.
                        decompositionCoefficients =
                            inputPicture.BitDepth == BitDepth.Bpp8 ?
                            DecompositionCoefficients(leftHalfOfKernelSize, rightHalfOfKernelSize) :
                            null;

                        // Three rounds on the picture. The first reads transposedInput, and the
                        // next two read output, which each vertical pass rewrites.
                        BlurHorizontalMask(
                            transposedInput,
                            transposedOutput,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);

                        BlurVerticalMask(
                            transposedOutput,
                            output,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);

                        BlurHorizontalMask(
                            output,
                            transposedOutput,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);

                        BlurVerticalMask(
                            transposedOutput,
                            output,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);

                        BlurHorizontalMask(
                            output,
                            transposedOutput,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);

                        BlurVerticalMask(
                            transposedOutput,
                            output,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);

                        // The mask's first pass reads inputMask directly. Its later passes
                        // alternate between transposedOutput, free again once the picture's rounds
                        // are done, and transposedInputMask, which ends up holding the blurred
                        // mask.
                        BlurHorizontalMask(
                            inputMask,
                            transposedOutput,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);

                        BlurVerticalMask(
                            transposedOutput,
                            transposedInputMask,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);

                        BlurHorizontalMask(
                            transposedInputMask,
                            transposedOutput,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);

                        BlurVerticalMask(
                            transposedOutput,
                            transposedInputMask,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);

                        BlurHorizontalMask(
                            transposedInputMask,
                            transposedOutput,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);

                        BlurVerticalMask(
                            transposedOutput,
                            transposedInputMask,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);
                    }
                    else
                    {
                        // Border indices are precomputed, once for columns and once for rows,
                        // because the Mirror passes take them as tables instead of reflecting
                        // inside the loop. The horizontal passes use the width tables and the
                        // vertical passes the height tables.
                        DecompositionCoefficients(inputPicture.Width, leftHalfOfKernelSize,
                            rightHalfOfKernelSize, out horizontalLeftIndices, out horizontalRightIndices);
                        DecompositionCoefficients(inputPicture.Height, leftHalfOfKernelSize,
                            rightHalfOfKernelSize, out verticalLeftIndices, out verticalRightIndices);

                        BlurHorizontalMirror(
                            transposedInput,
                            transposedOutput,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            horizontalLeftIndices, horizontalRightIndices);

                        BlurVerticalMirror(
                            transposedOutput,
                            output,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            verticalLeftIndices, verticalRightIndices);

                        BlurHorizontalMirror(
                            output,
                            transposedOutput,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            horizontalLeftIndices, horizontalRightIndices);

                        BlurVerticalMirror(
                            transposedOutput,
                            output,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            verticalLeftIndices, verticalRightIndices);

                        BlurHorizontalMirror(
                            output,
                            transposedOutput,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            horizontalLeftIndices, horizontalRightIndices);

                        BlurVerticalMirror(
                            transposedOutput,
                            output,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            verticalLeftIndices, verticalRightIndices);
                    }
                }
                else
                {
                    // Even width on the CPU follows the same three-pass schedule as the GPU
                    // branch. The mirror tables and the 8-bit lookup table are rebuilt for each
                    // pair of halves.
                    leftHalfOfKernelSize = kernelSize / 2;
                    rightHalfOfKernelSize = kernelSize / 2 - 1;

                    if (jobData.Masked)
                    {
                        decompositionCoefficients =
                            inputPicture.BitDepth == BitDepth.Bpp8 ?
                            DecompositionCoefficients(leftHalfOfKernelSize, rightHalfOfKernelSize) :
                            null;

                        BlurHorizontalMask(
                            transposedInput,
                            transposedOutput,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);

                        BlurVerticalMask(
                            transposedOutput,
                            output,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);

                        // The mask starts from inputMask and ends this pass in
                        // transposedInputMask, which the next two passes read.
                        BlurHorizontalMask(
                            inputMask,
                            transposedOutput,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);

                        BlurVerticalMask(
                            transposedOutput,
                            transposedInputMask,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);
                    }
                    else
                    {
                        DecompositionCoefficients(inputPicture.Width, leftHalfOfKernelSize,
                            rightHalfOfKernelSize, out horizontalLeftIndices, out horizontalRightIndices);
                        DecompositionCoefficients(inputPicture.Height, leftHalfOfKernelSize,
                            rightHalfOfKernelSize, out verticalLeftIndices, out verticalRightIndices);

                        BlurHorizontalMirror(
                            transposedInput,
                            transposedOutput,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            horizontalLeftIndices, horizontalRightIndices);

                        BlurVerticalMirror(
                            transposedOutput,
                            output,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            verticalLeftIndices, verticalRightIndices);
                    }

                    // The second even pass leans the other way. It reads output, the picture's
                    // result from the first pass, and continues the mask chain from
                    // transposedInputMask.
                    leftHalfOfKernelSize = kernelSize / 2 - 1;
                    rightHalfOfKernelSize = kernelSize / 2;

                    if (jobData.Masked)
                    {
                        decompositionCoefficients =
                            inputPicture.BitDepth == BitDepth.Bpp8 ?
                            DecompositionCoefficients(leftHalfOfKernelSize, rightHalfOfKernelSize) :
                            null;

                        BlurHorizontalMask(
                            output,
                            transposedOutput,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);

                        BlurVerticalMask(
                            transposedOutput,
                            output,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);

                        BlurHorizontalMask(
                            transposedInputMask,
                            transposedOutput,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);

                        BlurVerticalMask(
                            transposedOutput,
                            transposedInputMask,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);
                    }
                    else
                    {
                        // Index tables depend on the halves, so they are rebuilt for this pair and
                        // again for the centred third pass.
                        DecompositionCoefficients(inputPicture.Width, leftHalfOfKernelSize,
                            rightHalfOfKernelSize, out horizontalLeftIndices, out horizontalRightIndices);
                        DecompositionCoefficients(inputPicture.Height, leftHalfOfKernelSize,
                            rightHalfOfKernelSize, out verticalLeftIndices, out verticalRightIndices);

                        BlurHorizontalMirror(
                            output,
                            transposedOutput,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            horizontalLeftIndices, horizontalRightIndices);

                        BlurVerticalMirror(
                            transposedOutput,
                            output,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            verticalLeftIndices, verticalRightIndices);
                    }

                    // The third pass is centred with d + 1 samples, so for d = 4 both halves are
                    // 2.
                    leftHalfOfKernelSize = kernelSize / 2;
                    rightHalfOfKernelSize = kernelSize / 2;

                    if (jobData.Masked)
                    {
                        decompositionCoefficients =
                            inputPicture.BitDepth == BitDepth.Bpp8 ?
                            DecompositionCoefficients(leftHalfOfKernelSize, rightHalfOfKernelSize) :
                            null;

                        BlurHorizontalMask(
                            output,
                            transposedOutput,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);

                        BlurVerticalMask(
                            transposedOutput,
                            output,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);

                        BlurHorizontalMask(
                            transposedInputMask,
                            transposedOutput,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);

                        BlurVerticalMask(
                            transposedOutput,
                            transposedInputMask,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            decompositionCoefficients);
                    }
                    else
                    {
                        DecompositionCoefficients(inputPicture.Width, leftHalfOfKernelSize,
                            rightHalfOfKernelSize, out horizontalLeftIndices, out horizontalRightIndices);
                        DecompositionCoefficients(inputPicture.Height, leftHalfOfKernelSize,
                            rightHalfOfKernelSize, out verticalLeftIndices, out verticalRightIndices);

                        BlurHorizontalMirror(
                            output,
                            transposedOutput,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            horizontalLeftIndices, horizontalRightIndices);

                        BlurVerticalMirror(
                            transposedOutput,
                            output,
                            leftHalfOfKernelSize, rightHalfOfKernelSize,
                            verticalLeftIndices, verticalRightIndices);
                    }
                }

                // Same normalisation as on the GPU: the blurred mask is combined with inputMask
                // through Mask, and output is divided by it in place.
                if (jobData.Masked)
                {
                    transposedInputMask.Mask(inputMask, true, (ProcessingOptions)null);
                    output.Divide(transposedInputMask, true, null);
                }

                // transposedOutput is always a scratch picture created in this branch and is
                // disposed in every case.
                transposedOutput.Dispose();

                if (jobData.Masked)
                {
                    // transposedInput is disposed only when it is the masked copy; otherwise it is
                    // the caller's inputPicture.
                    if (jobData.AdjustInput)
                        transposedInput.Dispose();

                    transposedInputMask.Dispose();
                }
            }

            // Both branches leave the blurred picture in output, which becomes the job's only
            // output picture.
            SetOutputPictures(new Picture[] { output });
        }

        /// <summary>
        /// Box-filters each row of every plane with the window [x − left, x + right]. The sum for x
        /// = 0 is built by reflecting offsets through Mirror. Each later x adds the sample at
        /// rightIndices[x] and drops the one at leftIndices[x], so after the first pixel each pixel
        /// costs two reads whatever the window size. input and output must be different pictures,
        /// because the sliding step reads source samples the loop has already passed.
        /// </summary>
        private static void BlurHorizontalMirror(SpatialPicture input, SpatialPicture output, int left, int right, int[] leftIndices, int[] rightIndices)
        {
            int lastColumn = input.Width - 1;
            int lastRow = input.Height - 1;
            // count is the window length, for example 9 for left = right = 4, and it divides every
            // sum in this pass.
            int count = left + right + 1;

            // Data is cast to the array type that matches the bit depth. The four cases differ
            // only in element type and in whether the sum is an int or a floating value.
            switch (input.BitDepth)
            {
                case CalneDor.Base.ColorManagement.BitDepth.Bpp8:
                    {
                        byte[,,] source = (byte[,,])input.Data;
                        byte[,,] target = (byte[,,])output.Data;
                        for (int p = 0; p < input.Planes; p++)
                        {
                            for (int y = 0; y <= lastRow; y++)
                            {
                                // The initial window for x = 0 covers offsets −left to right.
                                // Every offset goes through Mirror with the last column as the
                                // bound.
                                int sum = 0;
                                for (int k = -left; k <= right; k++)
                                    sum += source[p, y, Interpolation.Interpolation.Mirror(k, lastColumn)];
                                // Integer division truncates: a sum of 1000 over 9 samples stores
                                // 111.
                                target[p, y, 0] = (byte)(sum / count);
                                for (int x = 1; x <= lastColumn; x++)
                                {
                                    // Moving from x − 1 to x, the entering sample is x + right and
                                    // the leaving one is x − 1 − left. DecompositionCoefficients
                                    // has already mapped both into range.
                                    sum += source[p, y, rightIndices[x]] - source[p, y, leftIndices[x]];
                                    target[p, y, x] = (byte)(sum / count);
                                }
                            }
                        }
                        break;
                    }
                case CalneDor.Base.ColorManagement.BitDepth.Bpp16:
                    {
                        ushort[,,] source = (ushort[,,])input.Data;
                        ushort[,,] target = (ushort[,,])output.Data;
                        for (int p = 0; p < input.Planes; p++)
                        {
                            for (int y = 0; y <= lastRow; y++)
                            {
                                int sum = 0;
                                for (int k = -left; k <= right; k++)
                                    sum += source[p, y, Interpolation.Interpolation.Mirror(k, lastColumn)];
                                target[p, y, 0] = (ushort)(sum / count);
                                for (int x = 1; x <= lastColumn; x++)
                                {
                                    sum += source[p, y, rightIndices[x]] - source[p, y, leftIndices[x]];
                                    target[p, y, x] = (ushort)(sum / count);
                                }
                            }
                        }
                        break;
                    }
                case CalneDor.Base.ColorManagement.BitDepth.Bpp32:
                    {
                        float[,,] source = (float[,,])input.Data;
                        float[,,] target = (float[,,])output.Data;
                        for (int p = 0; p < input.Planes; p++)
                        {
                            for (int y = 0; y <= lastRow; y++)
                            {
                                float sum = 0;
                                for (int k = -left; k <= right; k++)
                                    sum += source[p, y, Interpolation.Interpolation.Mirror(k, lastColumn)];
                                // Floating sums store the average with its fraction, so no
                                // truncation happens at 32 or 64 bits.
                                target[p, y, 0] = sum / count;
                                for (int x = 1; x <= lastColumn; x++)
                                {
                                    sum += source[p, y, rightIndices[x]] - source[p, y, leftIndices[x]];
                                    target[p, y, x] = sum / count;
                                }
                            }
                        }
                        break;
                    }
                case CalneDor.Base.ColorManagement.BitDepth.Bpp64:
                    {
                        double[,,] source = (double[,,])input.Data;
                        double[,,] target = (double[,,])output.Data;
                        for (int p = 0; p < input.Planes; p++)
                        {
                            for (int y = 0; y <= lastRow; y++)
                            {
                                double sum = 0;
                                for (int k = -left; k <= right; k++)
                                    sum += source[p, y, Interpolation.Interpolation.Mirror(k, lastColumn)];
                                target[p, y, 0] = sum / count;
                                for (int x = 1; x <= lastColumn; x++)
                                {
                                    sum += source[p, y, rightIndices[x]] - source[p, y, leftIndices[x]];
                                    target[p, y, x] = sum / count;
                                }
                            }
                        }
                        break;
                    }
                // Bit depths other than the four listed leave output untouched.
                default:
                    break;
            }
        }

        /// <summary>
        /// Same running-sum box filter along columns. The outer loop walks columns and the inner
        /// loop rows, and the index tables come from the height-based DecompositionCoefficients
        /// call. As in the horizontal pass, input and output must differ.
        /// </summary>
        private static void BlurVerticalMirror(SpatialPicture input, SpatialPicture output, int left, int right, int[] leftIndices, int[] rightIndices)
        {
            int lastColumn = input.Width - 1;
            int lastRow = input.Height - 1;
            int count = left + right + 1;

            switch (input.BitDepth)
            {
                case CalneDor.Base.ColorManagement.BitDepth.Bpp8:
                    {
                        byte[,,] source = (byte[,,])input.Data;
                        byte[,,] target = (byte[,,])output.Data;
                        for (int p = 0; p < input.Planes; p++)
                        {
                            for (int x = 0; x <= lastColumn; x++)
                            {
                                int sum = 0;
                                // The initial window of each column reflects row offsets through
                                // Mirror with the last row as the bound.
                                for (int k = -left; k <= right; k++)
                                    sum += source[p, Interpolation.Interpolation.Mirror(k, lastRow), x];
                                target[p, 0, x] = (byte)(sum / count);
                                for (int y = 1; y <= lastRow; y++)
                                {
                                    // Moving from row y − 1 to y, the sum gains row y + right and
                                    // loses row y − 1 − left, both taken from the row tables.
                                    sum += source[p, rightIndices[y], x] - source[p, leftIndices[y], x];
                                    target[p, y, x] = (byte)(sum / count);
                                }
                            }
                        }
                        break;
                    }
                case CalneDor.Base.ColorManagement.BitDepth.Bpp16:
                    {
                        ushort[,,] source = (ushort[,,])input.Data;
                        ushort[,,] target = (ushort[,,])output.Data;
                        for (int p = 0; p < input.Planes; p++)
                        {
                            for (int x = 0; x <= lastColumn; x++)
                            {
                                int sum = 0;
                                for (int k = -left; k <= right; k++)
                                    sum += source[p, Interpolation.Interpolation.Mirror(k, lastRow), x];
                                target[p, 0, x] = (ushort)(sum / count);
                                for (int y = 1; y <= lastRow; y++)
                                {
                                    sum += source[p, rightIndices[y], x] - source[p, leftIndices[y], x];
                                    target[p, y, x] = (ushort)(sum / count);
                                }
                            }
                        }
                        break;
                    }
                case CalneDor.Base.ColorManagement.BitDepth.Bpp32:
                    {
                        float[,,] source = (float[,,])input.Data;
                        float[,,] target = (float[,,])output.Data;
                        for (int p = 0; p < input.Planes; p++)
                        {
                            for (int x = 0; x <= lastColumn; x++)
                            {
                                float sum = 0;
                                for (int k = -left; k <= right; k++)
                                    sum += source[p, Interpolation.Interpolation.Mirror(k, lastRow), x];
                                target[p, 0, x] = sum / count;
                                for (int y = 1; y <= lastRow; y++)
                                {
                                    sum += source[p, rightIndices[y], x] - source[p, leftIndices[y], x];
                                    target[p, y, x] = sum / count;
                                }
                            }
                        }
                        break;
                    }
                case CalneDor.Base.ColorManagement.BitDepth.Bpp64:
                    {
                        double[,,] source = (double[,,])input.Data;
                        double[,,] target = (double[,,])output.Data;
                        for (int p = 0; p < input.Planes; p++)
                        {
                            for (int x = 0; x <= lastColumn; x++)
                            {
                                double sum = 0;
                                for (int k = -left; k <= right; k++)
                                    sum += source[p, Interpolation.Interpolation.Mirror(k, lastRow), x];
                                target[p, 0, x] = sum / count;
                                for (int y = 1; y <= lastRow; y++)
                                {
                                    sum += source[p, rightIndices[y], x] - source[p, leftIndices[y], x];
                                    target[p, y, x] = sum / count;
                                }
                            }
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// For a line of size samples, builds the index that leaves the window (x − 1 − left) and
        /// the index that enters it (x + right) when the window moves to x. Each index goes through
        /// Mirror with size − 1 as the last index. Entry 0 is filled, but the passes start sliding
        /// at x = 1. Example: size 10 with left = right = 4 gives raw indices 0 and 9 at x = 5; at
        /// x = 1 the raw leaving index is −4, which Mirror receives out of range.
        /// </summary>
        private static void DecompositionCoefficients(int size, int left, int right, out int[] leftIndices, out int[] rightIndices)
        {
            int[] leftInd = new int[size];
            int[] rightInd =new int[size];

            int width = size - 1;
            for (int x = 0; x < size; x++)
            {
                leftInd[x] = Interpolation.Interpolation.Mirror(x - 1 - left, width);
                rightInd[x] = Interpolation.Interpolation.Mirror(x + right, width);
            }
            leftIndices = leftInd;
            rightIndices = rightInd;
        }

        /// <summary>
        /// Division table for 8-bit window sums. Entry i is i / n truncated, for every sum a window
        /// of n bytes can reach, 0 to 255·n. Example: left = right = 4 gives n = 9 and 2296
        /// entries, with a[17] = 1 and a[2295] = 255. Each entry fits a byte because i / n never
        /// exceeds 255.
        /// </summary>
        private static byte[] DecompositionCoefficients(int left, int right)
        {
            int n = left + right + 1;
            int m = 255 * n + 1;
            byte[] a = new byte[m];
            for (int i = 0; i < m; i++)
                a[i] = (byte)(i / n);

            return a;
        }

        /// <summary>
        /// Launches one GPU thread per row, since the launch info is sized from the height, with
        /// the row kernel that matches the bit depth. h is the device array of halves written by
        /// RunProcessing.
        /// </summary>
        private void KernelFastBlurHorizontalMirror(SpatialPicture input, SpatialPicture output, int[] h, GpuProcessingInfo gpuInfo)
        {
            GPGPU gpu = gpuInfo.Device.Gpu;
            GpuLaunchInfo launch = gpuInfo.GetLaunchInfo(input.Height);

            switch (input.BitDepth)
            {
                case CalneDor.Base.ColorManagement.BitDepth.Bpp8:
                    gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, KernelFastBlurHorizontalMirror8, (byte[,,])input.Data, h, (byte[,,])output.Data); break;
                case CalneDor.Base.ColorManagement.BitDepth.Bpp16:
                    gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, KernelFastBlurHorizontalMirror16, (ushort[,,])input.Data, h, (ushort[,,])output.Data); break;
                case CalneDor.Base.ColorManagement.BitDepth.Bpp32:
                    gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, KernelFastBlurHorizontalMirror32, (float[,,])input.Data, h, (float[,,])output.Data); break;
                case CalneDor.Base.ColorManagement.BitDepth.Bpp64:
                    // Double-precision data has no kernel here. This branch only calls
                    // Checks.CheckGpuDoublePrecision and launches nothing.
                    Checks.CheckGpuDoublePrecision();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// One thread per column, since the launch info is sized from the width. k is the same
        /// two-element device array of halves.
        /// </summary>
        private void KernelFastBlurVerticalMirror(SpatialPicture input, SpatialPicture output, int[] k, GpuProcessingInfo gpuInfo)
        {
            GPGPU gpu = gpuInfo.Device.Gpu;
            GpuLaunchInfo launch = gpuInfo.GetLaunchInfo(input.Width);

            switch (input.BitDepth)
            {
                case CalneDor.Base.ColorManagement.BitDepth.Bpp8:
                    gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, KernelFastBlurVerticalMirror8, (byte[,,])input.Data, k, (byte[,,])output.Data); break;
                case CalneDor.Base.ColorManagement.BitDepth.Bpp16:
                    gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, KernelFastBlurVerticalMirror16, (ushort[,,])input.Data, k, (ushort[,,])output.Data); break;
                case CalneDor.Base.ColorManagement.BitDepth.Bpp32:
                    gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, KernelFastBlurVerticalMirror32, (float[,,])input.Data, k, (float[,,])output.Data); break;
                case CalneDor.Base.ColorManagement.BitDepth.Bpp64:
                    Checks.CheckGpuDoublePrecision();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Zero-padded counterpart of the horizontal mirror launcher, used on both picture and mask
        /// when Masked is set. The thread count again follows the height.
        /// </summary>
        private void KernelFastBlurHorizontalMask(SpatialPicture input, SpatialPicture output, int[] h, GpuProcessingInfo gpuInfo)
        {
            GPGPU gpu = gpuInfo.Device.Gpu;
            GpuLaunchInfo launch = gpuInfo.GetLaunchInfo(input.Height);

            switch (input.BitDepth)
            {
                case CalneDor.Base.ColorManagement.BitDepth.Bpp8:
                    gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, KernelFastBlurHorizontalMask8, (byte[,,])input.Data, h, (byte[,,])output.Data); break;
                case CalneDor.Base.ColorManagement.BitDepth.Bpp16:
                    gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, KernelFastBlurHorizontalMask16, (ushort[,,])input.Data, h, (ushort[,,])output.Data); break;
                case CalneDor.Base.ColorManagement.BitDepth.Bpp32:
                    gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, KernelFastBlurHorizontalMask32, (float[,,])input.Data, h, (float[,,])output.Data); break;
                case CalneDor.Base.ColorManagement.BitDepth.Bpp64:
                    Checks.CheckGpuDoublePrecision();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Vertical zero-padded launcher. With UseTranspose it is the only masked kernel
        /// RunProcessing calls, once on the normal layout and once on the transposed one.
        /// </summary>
        private void KernelFastBlurVerticalMask(SpatialPicture input, SpatialPicture output, int[] k, GpuProcessingInfo gpuInfo)
        {
            GPGPU gpu = gpuInfo.Device.Gpu;
            GpuLaunchInfo launch = gpuInfo.GetLaunchInfo(input.Width);

            switch (input.BitDepth)
            {
                case CalneDor.Base.ColorManagement.BitDepth.Bpp8:
                    gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, KernelFastBlurVerticalMask8, (byte[,,])input.Data, k, (byte[,,])output.Data); break;
                case CalneDor.Base.ColorManagement.BitDepth.Bpp16:
                    gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, KernelFastBlurVerticalMask16, (ushort[,,])input.Data, k, (ushort[,,])output.Data); break;
                case CalneDor.Base.ColorManagement.BitDepth.Bpp32:
                    gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, KernelFastBlurVerticalMask32, (float[,,])input.Data, k, (float[,,])output.Data); break;
                case CalneDor.Base.ColorManagement.BitDepth.Bpp64:
                    Checks.CheckGpuDoublePrecision();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Cudafy translates this method into a GPU kernel. Each thread blurs one row, xThread, of
        /// a [plane, row, column] byte array with n planes, l rows and m columns. Reflection is
        /// done inline: an offset k &lt; 0 reads column −k, and k ≥ m reads column delta − k, where
        /// delta = 2m − 1. Example with m = 5: offsets −1 and −2 read columns 1 and 2, and offsets
        /// 5 and 6 read columns 4 and 3. The sum is kept as a float and truncated to a byte on each
        /// store.
        /// </summary>
        [Cudafy]
        public static void KernelFastBlurHorizontalMirror8(GThread thread, byte[,,] dataInput, int[] radius, byte[,,] dataOutput)
        {
            // Global thread index from block and thread coordinates. The launch may start more
            // threads than there are rows, hence the early return below.
            int xThread = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int n = dataInput.GetLength(0);
            int m = dataInput.GetLength(2);
            int l = dataInput.GetLength(1);
            if (xThread >= l) return;
            int left = radius[0];
            int right = radius[1];
            int add = left + right + 1;
            int delta = (m << 1) - 1;
            for (int p = 0; p < n; p++)
            {
                float s = 0;
                for (int k = -left; k <= right; k++)
                {
                    if (k < 0)
                    {
                        s += dataInput[p, xThread, -k];
                    }
                    else if (k >= m)
                    {
                        s += dataInput[p, xThread, delta - k];
                    }
                    else
                    {
                        s += dataInput[p, xThread, k];
                    }
                }
                // The first column takes the full initial window; later columns update s instead
                // of summing again.
                dataOutput[p, xThread, 0] = (byte)(s / add);
                for (int k = 1; k < m; k++)
                {
                    // Leaving index k − 1 − left and entering index k + right, each reflected at
                    // most once. A single reflection stays in range while left ≤ m − 1 and right ≤
                    // m, which halves no larger than the last index meet.
                    int lInitialPoint = k - 1 - left;
                    if (lInitialPoint < 0)
                    {
                        lInitialPoint = -lInitialPoint;
                    }
                    int rInitialPoint = k + right;
                    if (rInitialPoint >= m)
                    {
                        rInitialPoint = delta - rInitialPoint;
                    }
                    s += dataInput[p, xThread, rInitialPoint] - dataInput[p, xThread, lInitialPoint];
                    dataOutput[p, xThread, k] = (byte)(s / add);
                }
            }
        }

        /// <summary>
        /// Row kernel for ushort data. The float running sum is cast to ushort, dropping the
        /// fraction, on each store.
        /// </summary>
        [Cudafy]
        public static void KernelFastBlurHorizontalMirror16(GThread thread, ushort[,,] dataInput, int[] radius, ushort[,,] dataOutput)
        {
            int xThread = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int n = dataInput.GetLength(0);
            int m = dataInput.GetLength(2);
            int l = dataInput.GetLength(1);
            if (xThread >= l) return;
            int left = radius[0];
            int right = radius[1];
            int add = left + right + 1;
            int delta = (m << 1) - 1;
            for (int p = 0; p < n; p++)
            {
                float s = 0;
                for (int k = -left; k <= right; k++)
                {
                    if (k < 0)
                    {
                        s += dataInput[p, xThread, -k];
                    }
                    else if (k >= m)
                    {
                        s += dataInput[p, xThread, delta - k];
                    }
                    else
                    {
                        s += dataInput[p, xThread, k];
                    }
                }
                dataOutput[p, xThread, 0] = (ushort)(s / add);
                for (int k = 1; k < m; k++)
                {
                    int lInitialPoint = k - 1 - left;
                    if (lInitialPoint < 0)
                    {
                        lInitialPoint = -lInitialPoint;
                    }
                    int rInitialPoint = k + right;
                    if (rInitialPoint >= m)
                    {
                        rInitialPoint = delta - rInitialPoint;
                    }
                    s += dataInput[p, xThread, rInitialPoint] - dataInput[p, xThread, lInitialPoint];
                    dataOutput[p, xThread, k] = (ushort)(s / add);
                }
            }
        }

        /// <summary>
        /// Float row kernel. The sum and the stored average keep their fractions, so the casts
        /// leave the value unchanged.
        /// </summary>
        [Cudafy]
        public static void KernelFastBlurHorizontalMirror32(GThread thread, float[,,] dataInput, int[] radius, float[,,] dataOutput)
        {
            int xThread = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int n = dataInput.GetLength(0);
            int m = dataInput.GetLength(2);
            int l = dataInput.GetLength(1);
            if (xThread >= l) return;
            int left = radius[0];
            int right = radius[1];
            int add = left + right + 1;
            int delta = (m << 1) - 1;
            for (int p = 0; p < n; p++)
            {
                float s = 0;
                for (int k = -left; k <= right; k++)
                {
                    if (k < 0)
                    {
                        s += dataInput[p, xThread, -k];
                    }
                    else if (k >= m)
                    {
                        s += dataInput[p, xThread, delta - k];
                    }
                    else
                    {
                        s += dataInput[p, xThread, k];
                    }
                }
                dataOutput[p, xThread, 0] = (float)(s / add);
                for (int k = 1; k < m; k++)
                {
                    int lInitialPoint = k - 1 - left;
                    if (lInitialPoint < 0)
                    {
                        lInitialPoint = -lInitialPoint;
                    }
                    int rInitialPoint = k + right;
                    if (rInitialPoint >= m)
                    {
                        rInitialPoint = delta - rInitialPoint;
                    }
                    s += dataInput[p, xThread, rInitialPoint] - dataInput[p, xThread, lInitialPoint];
                    dataOutput[p, xThread, k] = (float)(s / add);
                }
            }
        }

        /// <summary>
        /// Column kernel: each thread owns column xThread, and threads at or past m return. It
        /// walks the l rows, reflecting row offsets with delta = 2l − 1. At each row step, adjacent
        /// threads touch adjacent elements of the last dimension.
        /// </summary>
        [Cudafy]
        public static void KernelFastBlurVerticalMirror8(GThread thread, byte[,,] dataInput, int[] radius, byte[,,] dataOutput)
        {
            int xThread = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int n = dataInput.GetLength(0);
            int m = dataInput.GetLength(2);
            int l = dataInput.GetLength(1);
            if (xThread >= m) return;
            int left = radius[0];
            int right = radius[1];
            int add = left + right + 1;
            int delta = (l << 1) - 1;
            for (int p = 0; p < n; p++)
            {
                float s = 0;
                for (int k = -left; k <= right; k++)
                {
                    if (k < 0)
                    {
                        s += dataInput[p, -k, xThread];
                    }
                    else if (k >= l)
                    {
                        s += dataInput[p, delta - k, xThread];
                    }
                    else
                    {
                        s += dataInput[p, k, xThread];
                    }
                }
                dataOutput[p, 0, xThread] = (byte)(s / add);
                // Slides down the column with the same leaving and entering rule as the row
                // kernel, with rows in place of columns. Example with l = 5: the entering row 6
                // reads row 3.
                for (int k = 1; k < l; k++)
                {
                    int lInitialPoint = k - 1 - left;
                    if (lInitialPoint < 0)
                    {
                        lInitialPoint = -lInitialPoint;
                    }
                    int rInitialPoint = k + right;
                    if (rInitialPoint >= l)
                    {
                        rInitialPoint = delta - rInitialPoint;
                    }
                    s += dataInput[p, rInitialPoint, xThread] - dataInput[p, lInitialPoint, xThread];
                    dataOutput[p, k, xThread] = (byte)(s / add);
                }
            }
        }

        /// <summary>
        /// Column kernel for ushort data. Each store truncates the float average to ushort.
        /// </summary>
        [Cudafy]
        public static void KernelFastBlurVerticalMirror16(GThread thread, ushort[,,] dataInput, int[] radius, ushort[,,] dataOutput)
        {
            int xThread = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int n = dataInput.GetLength(0);
            int m = dataInput.GetLength(2);
            int l = dataInput.GetLength(1);
            if (xThread >= m) return;
            int left = radius[0];
            int right = radius[1];
            int add = left + right + 1;
            int delta = (l << 1) - 1;
            for (int p = 0; p < n; p++)
            {
                float s = 0;
                for (int k = -left; k <= right; k++)
                {
                    if (k < 0)
                    {
                        s += dataInput[p, -k, xThread];
                    }
                    else if (k >= l)
                    {
                        s += dataInput[p, delta - k, xThread];
                    }
                    else
                    {
                        s += dataInput[p, k, xThread];
                    }
                }
                dataOutput[p, 0, xThread] = (ushort)(s / add);
                for (int k = 1; k < l; k++)
                {
                    int lInitialPoint = k - 1 - left;
                    if (lInitialPoint < 0)
                    {
                        lInitialPoint = -lInitialPoint;
                    }
                    int rInitialPoint = k + right;
                    if (rInitialPoint >= l)
                    {
                        rInitialPoint = delta - rInitialPoint;
                    }
                    s += dataInput[p, rInitialPoint, xThread] - dataInput[p, lInitialPoint, xThread];
                    dataOutput[p, k, xThread] = (ushort)(s / add);
                }
            }
        }

        /// <summary>
        /// Float column kernel. As in the other column kernels, one thread covers every plane of
        /// its column in turn.
        /// </summary>
        [Cudafy]
        public static void KernelFastBlurVerticalMirror32(GThread thread, float[,,] dataInput, int[] radius, float[,,] dataOutput)
        {
            int xThread = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int n = dataInput.GetLength(0);
            int m = dataInput.GetLength(2);
            int l = dataInput.GetLength(1);
            if (xThread >= m) return;
            int left = radius[0];
            int right = radius[1];
            int add = left + right + 1;
            int delta = (l << 1) - 1;
            for (int p = 0; p < n; p++)
            {
                float s = 0;
                s += dataInput[p, 0, xThread];
                s *= 0;
                for (int k = -left; k <= right; k++)
                {
                    if (k < 0)
                    {
                        s += dataInput[p, -k, xThread];
                    }
                    else if (k >= l)
                    {
                        s += dataInput[p, delta - k, xThread];
                    }
                    else
                    {
                        s += dataInput[p, k, xThread];
                    }
                }
                dataOutput[p, 0, xThread] = (float)(s / add);
                for (int k = 1; k < l; k++)
                {
                    int lInitialPoint = k - 1 - left;
                    if (lInitialPoint < 0)
                    {
                        lInitialPoint = -lInitialPoint;
                    }
                    int rInitialPoint = k + right;
                    if (rInitialPoint >= l)
                    {
                        rInitialPoint = delta - rInitialPoint;
                    }
                    s += dataInput[p, rInitialPoint, xThread] - dataInput[p, lInitialPoint, xThread];
                    dataOutput[p, k, xThread] = (float)(s / add);
                }
            }
        }

        /// <summary>
        /// Zero-padded row kernel: offsets outside 0 to m − 1 contribute nothing, yet the sum is
        /// still divided by the full window length, add. Example with left = right = 2: at column 0
        /// only columns 0, 1 and 2 are summed, and the sum is divided by 5. The mask blurred
        /// alongside loses the same share, which the final division in RunProcessing takes into
        /// account.
        /// </summary>
        [Cudafy]
        public static void KernelFastBlurHorizontalMask8(GThread thread, byte[,,] dataInput, int[] radius, byte[,,] dataOutput)
        {
            int xThread = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int n = dataInput.GetLength(0);
            int m = dataInput.GetLength(2);
            int l = dataInput.GetLength(1);
            if (xThread >= l) return;
            int left = radius[0];
            int right = radius[1];
            int add = left + right + 1;
            for (int p = 0; p < n; p++)
            {
                float s = 0.0f;
                for (int k = -left; k <= right; k++)
                {
                    if ((k >= 0) && (k < m))
                    {
                        s += dataInput[p, xThread, k];
                    }
                }
                dataOutput[p, xThread, 0] = (byte)(s / add);
                for (int k = 1; k < m; k++)
                {
                    // A sample leaves only if it lay inside the row and enters only if it does.
                    // This keeps s equal to the sum over the in-range part of the window [k −
                    // left, k + right].
                    int lInitialPoint = k - 1 - left;
                    if (lInitialPoint >= 0)
                    {
                        s -= dataInput[p, xThread, lInitialPoint];
                    }
                    int rInitialPoint = k + right;
                    if (rInitialPoint < m)
                    {
                        s += dataInput[p, xThread, rInitialPoint];
                    }
                    dataOutput[p, xThread, k] = (byte)(s / add);
                }
            }
        }

        /// <summary>
        /// ushort version of the zero-padded row kernel; the float sum is truncated on each store.
        /// </summary>
        [Cudafy]
        public static void KernelFastBlurHorizontalMask16(GThread thread, ushort[,,] dataInput, int[] radius, ushort[,,] dataOutput)
        {
            int xThread = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int n = dataInput.GetLength(0);
            int m = dataInput.GetLength(2);
            int l = dataInput.GetLength(1);
            if (xThread >= l) return;
            int left = radius[0];
            int right = radius[1];
            int add = left + right + 1;
            for (int p = 0; p < n; p++)
            {
                float s = 0.0f;
                for (int k = -left; k <= right; k++)
                {
                    if ((k >= 0) && (k < m))
                    {
                        s += dataInput[p, xThread, k];
                    }
                }
                dataOutput[p, xThread, 0] = (ushort)(s / add);
                for (int k = 1; k < m; k++)
                {
                    int lInitialPoint = k - 1 - left;
                    if (lInitialPoint >= 0)
                    {
                        s -= dataInput[p, xThread, lInitialPoint];
                    }
                    int rInitialPoint = k + right;
                    if (rInitialPoint < m)
                    {
                        s += dataInput[p, xThread, rInitialPoint];
                    }
                    dataOutput[p, xThread, k] = (ushort)(s / add);
                }
            }
        }

        /// <summary>
        /// Float version of the zero-padded row kernel; averages keep their fractions.
        /// </summary>
        [Cudafy]
        public static void KernelFastBlurHorizontalMask32(GThread thread, float[,,] dataInput, int[] radius, float[,,] dataOutput)
        {
            int xThread = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int n = dataInput.GetLength(0);
            int m = dataInput.GetLength(2);
            int l = dataInput.GetLength(1);
            if (xThread >= l) return;
            int left = radius[0];
            int right = radius[1];
            int add = left + right + 1;
            for (int p = 0; p < n; p++)
            {
                float s = 0;
                for (int k = -left; k <= right; k++)
                {
                    if ((k >= 0) && (k < m))
                    {
                        s += dataInput[p, xThread, k];
                    }
                }
                dataOutput[p, xThread, 0] = (float)(s / add);
                for (int k = 1; k < m; k++)
                {
                    int lInitialPoint = k - 1 - left;
                    if (lInitialPoint >= 0)
                    {
                        s -= dataInput[p, xThread, lInitialPoint];
                    }
                    int rInitialPoint = k + right;
                    if (rInitialPoint < m)
                    {
                        s += dataInput[p, xThread, rInitialPoint];
                    }
                    dataOutput[p, xThread, k] = (float)(s / add);
                }
            }
        }

        /// <summary>
        /// Column counterpart of the zero-padded kernel: one thread per column. Rows outside 0 to l
        /// − 1 are skipped but still counted in add.
        /// </summary>
        [Cudafy]
        public static void KernelFastBlurVerticalMask8(GThread thread, byte[,,] dataInput, int[] radius, byte[,,] dataOutput)
        {
            int xThread = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int n = dataInput.GetLength(0);
            int m = dataInput.GetLength(2);
            int l = dataInput.GetLength(1);
            if (xThread >= m) return;
            int left = radius[0];
            int right = radius[1];
            int add = left + right + 1;
            for (int p = 0; p < n; p++)
            {
                float s = 0;
                for (int k = -left; k <= right; k++)
                {
                    if ((k >= 0) && (k < l))
                    {
                        s += dataInput[p, k, xThread];
                    }
                }
                dataOutput[p, 0, xThread] = (byte)(s / add);
                for (int k = 1; k < l; k++)
                {
                    // Same leave and enter guards as the row kernel, applied to row indices
                    // against the row count l.
                    int lInitialPoint = k - 1 - left;
                    if (lInitialPoint >= 0)
                    {
                        s -= dataInput[p, lInitialPoint, xThread];
                    }
                    int rInitialPoint = k + right;
                    if (rInitialPoint < l)
                    {
                        s += dataInput[p, rInitialPoint, xThread];
                    }
                    dataOutput[p, k, xThread] = (byte)(s / add);
                }
            }
        }

        /// <summary>
        /// ushort version of the zero-padded column kernel.
        /// </summary>
        [Cudafy]
        public static void KernelFastBlurVerticalMask16(GThread thread, ushort[,,] dataInput, int[] radius, ushort[,,] dataOutput)
        {
            int xThread = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int n = dataInput.GetLength(0);
            int m = dataInput.GetLength(2);
            int l = dataInput.GetLength(1);
            if (xThread >= m) return;
            int left = radius[0];
            int right = radius[1];
            int add = left + right + 1;
            for (int p = 0; p < n; p++)
            {
                float s = 0;
                for (int k = -left; k <= right; k++)
                {
                    if ((k >= 0) && (k < l))
                    {
                        s += dataInput[p, k, xThread];
                    }
                }
                dataOutput[p, 0, xThread] = (ushort)(s / add);
                for (int k = 1; k < l; k++)
                {
                    int lInitialPoint = k - 1 - left;
                    if (lInitialPoint >= 0)
                    {
                        s -= dataInput[p, lInitialPoint, xThread];
                    }
                    int rInitialPoint = k + right;
                    if (rInitialPoint < l)
                    {
                        s += dataInput[p, rInitialPoint, xThread];
                    }
                    dataOutput[p, k, xThread] = (ushort)(s / add);
                }
            }
        }

        /// <summary>
        /// Float version of the zero-padded column kernel. With UseTranspose it also serves as the
        /// horizontal pass, running on the transposed buffer.
        /// </summary>
        [Cudafy]
        public static void KernelFastBlurVerticalMask32(GThread thread, float[,,] dataInput, int[] radius, float[,,] dataOutput)
        {
            int xThread = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int n = dataInput.GetLength(0);
            int m = dataInput.GetLength(2);
            int l = dataInput.GetLength(1);
            if (xThread >= m) return;
            int left = radius[0];
            int right = radius[1];
            int add = left + right + 1;
            for (int p = 0; p < n; p++)
            {
                float s = 0;
                for (int k = -left; k <= right; k++)
                {
                    if ((k >= 0) && (k < l))
                    {
                        s += dataInput[p, k, xThread];
                    }
                }
                dataOutput[p, 0, xThread] = (float)(s / add);
                for (int k = 1; k < l; k++)
                {
                    int lInitialPoint = k - 1 - left;
                    if (lInitialPoint >= 0)
                    {
                        s -= dataInput[p, lInitialPoint, xThread];
                    }
                    int rInitialPoint = k + right;
                    if (rInitialPoint < l)
                    {
                        s += dataInput[p, rInitialPoint, xThread];
                    }
                    dataOutput[p, k, xThread] = (float)(s / add);
                }
            }
        }
    }
}
