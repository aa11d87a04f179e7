/*
 * Convolves a spatial picture with a kernel, either on the CPU or on a GPU through Cudafy, and can
 * limit the work to a mask picture. RunProcessing checks the inputs, chooses the device path,
 * moves pictures to the device when needed and hands the convolution itself to four abstract
 * hooks: mask or mirror border handling, each with a CPU form and a GPU form. With a mask, it
 * convolves the image and the mask with the same kernel and then divides the first result by the
 * second, so samples lost at the borders do not weaken the result. Spatial1DConvolutionJob
 * implements the GPU hooks as two passes: a horizontal pass into a scratch picture, then a
 * vertical pass into the output. Each border mode and bit depth has its own Cudafy kernel. Before
 * each launch, the GPU hooks refill the shared GpuUtils.ConstantArray with the coefficients, and
 * they pass the radius in a one-element device array.
 */
#region Using Directives

using System;
using Cudafy;
using Cudafy.Host;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Imaging.Commands;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;

#endregion

namespace CalneDor.Base.Imaging.Jobs
{
  #region Definitions
  
  /// <summary>
  /// Performs convolution of input image with an arbitrary kernel.
  /// </summary>
  public abstract class ConvolutionJob : PictureJob
  {
    #region Construction

    /// <summary>
    /// Runs once, before the first use of ConvolutionJob or of any subclass, including a call to
    /// FromConvolutionMethod. If it throws, callers get a TypeInitializationException, and every
    /// later use of the type throws the same way.
    /// </summary>
    static ConvolutionJob()
    {
      CalneDor.Licensing.Checks.CheckLicense(60);
    }

    /// <summary>
    /// Initializes a new convolution job.
    /// </summary>
    protected ConvolutionJob()
      : base(OutputImageDisposing.DisposeDifferent)
    {
    }

    #endregion

    #region Overridden properties

    /// <inheritdoc/>
    protected override ProcessingModes AllowedProcessingModes
    {
      // Any of these modes may be requested. RunProcessing takes the GPU branch only when
      // GetProcessingInfo reports UseGpu.
      get { return ProcessingModes.Serial | ProcessingModes.Cpu | ProcessingModes.Gpu; }
    }

    /// <inheritdoc/>
    protected override ProcessingModes DefaultProcessingModes
    {
      // Without an explicit choice, the job uses the CPU path.
      get { return ProcessingModes.Cpu; }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Returns convolution job that uses given convolution method.
    /// </summary>
    /// <param name="convolutionMethod">Convolution method.</param>
    /// <returns>Convolution job.</returns>
    /// <exception cref="ApplicationException">Convolution method is unknown.</exception>
    public static ConvolutionJob FromConvolutionMethod(ConvolutionMethod convolutionMethod)
    {
      // Each call builds a new job instance, so separate callers never share one job object.
      switch (convolutionMethod)
      {
        case ConvolutionMethod.Spatial1D:
          return new Spatial1DConvolutionJob();
        case ConvolutionMethod.Spatial2D:
          return new Spatial2DConvolutionJob();
        default:
          // Any other value ends here, including an integer cast to the enum that names no member.
          throw new ApplicationException("Unknown convolution method: " + convolutionMethod);
      }
    }

    #endregion

    #region Private methods

    /// <inheritdoc/>
    protected override void RunProcessing(object data)
    {
      // Input: image, [mask].
      CheckInputs(
        1, 2,
        0, 1, new[] { PictureDomain.Spatial });

      // Extract parameters.
      var jobData = data as ConvolutionJobData;
      CalneDor.Core.Checks.CheckType(data, typeof(ConvolutionJobData), false);
      // The casts rely on the spatial domain that CheckInputs required above. GetOutputPicture
      // supplies the picture that receives the result; on the CPU path a hook may replace it
      // through ref.
      var inputPicture = (SpatialPicture)InputPicture;
      var outputPicture = (SpatialPicture)GetOutputPicture();
      // The mask is the second input and is read only when the job data asks for masking.
      // Otherwise it stays null, and only the mask branches, which are skipped in that case, would
      // use it.
      var maskPicture = jobData.Masked ? (SpatialPicture)InputPictures[1] : null;

      // This is a local copy because GetProcessingInfo takes it by ref and may adjust it. The
      // lambda captures the adjusted copy, while GpuProvider.Launch receives the property value.
      var processingOptions = ProcessingOptions;

      // Check input image.
      inputPicture.GetProcessingInfo(ref processingOptions, out var processingInfo);

      // GPU processing using Cudafy.
      if (processingInfo.UseGpu)
      {
        // The lambda runs the whole device-side sequence on locals shared with this method. It
        // never reassigns outputPicture, so SetOutputPictures at the end still refers to the
        // picture chosen before the launch.
        GpuProvider.Launch(ProcessingOptions, processingInfo,
          () =>
          {
            // Create local copy to prevent device locking.
            var processingOptionsLocal = processingOptions.WithoutLock();

            SpatialPicture pictureInput;
            SpatialPicture pictureOutput;
            // Pictures already on the device are used directly and written in place. Only host
            // pictures get temporary device copies (apart from a masked input, below).
            if (processingInfo.GpuInput)
            {
              pictureInput = inputPicture;
              pictureOutput = outputPicture;
            }
            else
            {
              // Relocate picture to device memory.
              pictureInput = inputPicture.RelocateNew(PictureLocation.Gpu, processingOptionsLocal);
              // The lambda owns both device copies. It releases them at its end, after the result
              // has been copied back to the host.
              pictureOutput = outputPicture.RelocateNew(PictureLocation.Gpu, processingOptionsLocal);
            }

            // Mask.
            if (jobData.Masked)
            {
              // Relocate picture to device memory.
              var pictureMask = processingInfo.GpuInput ? maskPicture : maskPicture.RelocateNew(PictureLocation.Gpu, processingOptionsLocal);

              // Allocate temporary picture in device.
              var pictureTemporary = new SpatialPicture(pictureMask, processingOptionsLocal);

              // Premultiply input image by mask if it is asked.
              if (jobData.AdjustInput)
              {
                // A device copy made from a host input is masked in place. An input that already
                // lives on the device is the caller's picture, so it is masked into a new picture,
                // as on the CPU path, and that copy is disposed after the convolutions.
                if (processingInfo.GpuInput)
                  pictureInput = pictureInput.Mask(pictureMask, false, processingOptionsLocal);
                else
                  pictureInput.Mask(pictureMask, true, processingOptionsLocal);
              }

              // Both calls use the same kernel and skip out-of-range samples. Dividing by the
              // convolved mask therefore rescales each pixel by the kernel weight that fell on
              // real samples. For float pictures with kernel [0.25, 0.5, 0.25] and an all-ones
              // mask, each pass keeps 0.5+0.25=0.75 at a corner. The mask then convolves to
              // 0.75*0.75=0.5625, and dividing by it restores the full weight.
              ConvolveMaskGpu(pictureInput, pictureOutput, jobData.Kernel, processingInfo);
              ConvolveMaskGpu(pictureMask, pictureTemporary, jobData.Kernel, processingInfo);

              // Mask out all points outside input image.
              pictureTemporary.Mask(pictureMask, true, processingOptionsLocal);
              // Divides in place. pictureTemporary must already be convolved and masked at this
              // point, because it serves as the divisor.
              pictureOutput.Divide(pictureTemporary, true, processingOptionsLocal);

              // A mask that was already on the device belongs to the caller and is left alone.
              // Only the copy made above is released.
              if (!processingInfo.GpuInput)
              {
                pictureMask.Dispose(processingOptionsLocal);
              }
              pictureTemporary.Dispose(processingOptionsLocal);
              // Only in this case is pictureInput a new masked copy. In the other cases,
              // pictureInput is either the caller's device picture or the host-input copy that is
              // released at the end of the lambda.
              if (processingInfo.GpuInput && jobData.AdjustInput)
              {
                pictureInput.Dispose(processingOptionsLocal);
              }
            }
            else
            {
              // Unmasked input reflects samples at the borders instead of normalizing them, so no
              // temporary picture or divisor is needed.
              ConvolveMirrorGpu(pictureInput, pictureOutput, jobData.Kernel, processingInfo);
            }
            
            // If the pictures were already on the device, the kernels wrote straight into
            // outputPicture, and nothing is copied or released here.
            if (!processingInfo.GpuInput)
            {
              // Copy result back to host.
              pictureOutput.CopyTo(outputPicture, processingOptionsLocal);

              // These releases must follow the copy-back. They free the device copies made at the
              // start of the lambda, including an input that was masked in place.
              pictureInput.Dispose(processingOptionsLocal);
              pictureOutput.Dispose(processingOptionsLocal);
            }
          });
      }
      else
      {
        // Follows the same steps as the GPU path, but on host pictures: normalization by the
        // convolved mask when masked, mirrored borders otherwise.
        if (jobData.Masked)
        {
          // Create picture for temporary use.
          var pictureTemporary = new SpatialPicture(maskPicture, null);

          // Premultiply input image by mask if it is asked.
          var pictureInput = jobData.AdjustInput 
            ? inputPicture.Mask(maskPicture, false, null) 
            : inputPicture;

          // outputPicture is passed by ref, so the hook may replace it. The Divide and
          // SetOutputPictures calls below then act on the replacement.
          ConvolveMaskCpu(pictureInput, jobData.Kernel, ref outputPicture);
          // pictureTemporary is passed by ref too. The Dispose below releases whichever picture
          // the hook left in it.
          ConvolveMaskCpu(maskPicture, jobData.Kernel, ref pictureTemporary);

          // Mask out all points outside input image.
          pictureTemporary.Mask(maskPicture, true, null);
          outputPicture.Divide(pictureTemporary, true, null);

          // Dispose temporary image.
          if (jobData.AdjustInput)
          {
            // Releases only the masked copy made above. Without AdjustInput, pictureInput is the
            // job's own input and must stay alive.
            pictureInput.Dispose();
          }
          pictureTemporary.Dispose();
        }
        else
        {
          // Without mask images convolution is trivial.
          ConvolveMirrorCpu(inputPicture, jobData.Kernel, ref outputPicture);
        }

        if (processingInfo.GpuInput)
        {
          inputPicture.CopyTo(inputPicture, null);
          inputPicture.Dispose();
          outputPicture.Dispose();
        }
      }

      // Publishes the result for both paths. On the GPU path it is the host picture the lambda
      // copied into, or the device picture itself when the input already lived on the device.
      SetOutputPictures(outputPicture);
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// Convolves an image with a kernel using CPU processing and a mask image.
    /// </summary>
    /// <param name="pictureInput">Input image.</param>
    /// <param name="kernel">Convolution kernel.</param>
    /// <param name="pictureOutput">Output image.</param>
    protected abstract void ConvolveMaskCpu(SpatialPicture pictureInput, ConvolutionKernel kernel,
      ref SpatialPicture pictureOutput);

    /// <summary>
    /// Convolves an image with a kernel using CPU processing, mirroring input image at the image borders.
    /// </summary>
    /// <param name="pictureInput">Input image.</param>
    /// <param name="kernel">Convolution kernel.</param>
    /// <param name="pictureOutput">Output image.</param>
    protected abstract void ConvolveMirrorCpu(SpatialPicture pictureInput, ConvolutionKernel kernel,
      ref SpatialPicture pictureOutput);

    /// <summary>
    /// Convolves an image with a kernel using GPU processing and a mask image.
    /// </summary>
    /// <param name="pictureInput">Input image.</param>
    /// <param name="pictureOutput">Output image.</param>
    /// <param name="kernel">Convolution kernel.</param>
    /// <param name="processingInfo">GPU processing parameters.</param>
    protected abstract void ConvolveMaskGpu(SpatialPicture pictureInput, SpatialPicture pictureOutput,
      ConvolutionKernel kernel, GpuProcessingInfo processingInfo);

    /// <summary>
    /// Convolves an image with a kernel using GPU processing, mirroring input image at the image borders.
    /// </summary>
    /// <param name="pictureInput">Input image.</param>
    /// <param name="pictureOutput">Output image.</param>
    /// <param name="kernel">Convolution kernel.</param>
    /// <param name="processingInfo">GPU processing parameters.</param>
    protected abstract void ConvolveMirrorGpu(SpatialPicture pictureInput, SpatialPicture pictureOutput,
      ConvolutionKernel kernel, GpuProcessingInfo processingInfo);

    #endregion
  }

  /// <summary>
  /// Executes 1D spatial convolution.
  /// </summary>
  internal sealed partial class Spatial1DConvolutionJob : ConvolutionJob
  {
    #region Protected methods

    /// <inheritdoc />
    protected override void ConvolveMaskGpu(SpatialPicture pictureInput, SpatialPicture pictureOutput,
      ConvolutionKernel kernel, GpuProcessingInfo processingInfo)
    {
      // Enforce serial processing of a particular picture.
      var processingOptions = new ProcessingOptions(ProcessingModes.Serial | ProcessingModes.Gpu)
        { ShouldLockDevice = false };

      // The launch grid is sized by the picture's width and height, one thread per pixel; each
      // thread loops over every channel.
      var gpu = processingInfo.Device.Gpu;
      var launchInfo = processingInfo.GetLaunchInfo(pictureInput.Width, pictureInput.Height);

      // A scratch picture with the input's shape. It holds the horizontal result that the vertical
      // pass reads.
      var imageBuffer = new SpatialPicture(pictureInput, processingOptions);
      // The kernels read this array at indices 0 through 2*HRadius, so the flattened kernel must
      // supply at least 2*HRadius+1 coefficients. The same coefficients serve both passes.
      gpu.CopyToConstantMemory(kernel.GetKernelSingle().Flatten(), GpuUtils.ConstantArray);
      // Only HRadius is passed, and the vertical pass also uses it as its radius.
      var kernelInfoDevice = gpu.CopyToDevice(
        new[]
          {
            kernel.HRadius
          });

      // Dispatches on bit depth, because each case casts Data to the matching element type before
      // calling the kernel written for that type.
      switch (pictureInput.BitDepth)
      {
        case BitDepth.Bpp8:
          {
            // The horizontal pass writes imageBuffer, and the vertical launch below reads it, so
            // the two launches must stay in this order.
            gpu.Launch(
              launchInfo.BlocksPerGrid,
              launchInfo.ThreadsPerBlock,
              KernelSpatial1DConvolutionHorizontalMask8,
              (byte[,,])pictureInput.Data,
              kernelInfoDevice,
              (byte[,,])imageBuffer.Data);

            gpu.Launch(
              launchInfo.BlocksPerGrid,
              launchInfo.ThreadsPerBlock,
              KernelSpatial1DConvolutionVerticalMask8,
              (byte[,,])imageBuffer.Data,
              kernelInfoDevice,
              (byte[,,])pictureOutput.Data);
          }
          break;
        case BitDepth.Bpp16:
          {
            gpu.Launch(
              launchInfo.BlocksPerGrid,
              launchInfo.ThreadsPerBlock,
              KernelSpatial1DConvolutionHorizontalMask16,
              (ushort[,,])pictureInput.Data,
              kernelInfoDevice,
              (ushort[,,])imageBuffer.Data);

            gpu.Launch(
              launchInfo.BlocksPerGrid,
              launchInfo.ThreadsPerBlock,
              KernelSpatial1DConvolutionVerticalMask16,
              (ushort[,,])imageBuffer.Data,
              kernelInfoDevice,
              (ushort[,,])pictureOutput.Data);
          }
          break;
        case BitDepth.Bpp32:
          {
            gpu.Launch(
              launchInfo.BlocksPerGrid,
              launchInfo.ThreadsPerBlock,
              KernelSpatial1DConvolutionHorizontalMask32,
              (float[,,])pictureInput.Data,
              kernelInfoDevice,
              (float[,,])imageBuffer.Data);

            gpu.Launch(
              launchInfo.BlocksPerGrid,
              launchInfo.ThreadsPerBlock,
              KernelSpatial1DConvolutionVerticalMask32,
              (float[,,])imageBuffer.Data,
              kernelInfoDevice,
              (float[,,])pictureOutput.Data);
          }
          break;
        case BitDepth.Bpp64:
          Checks.CheckGpuDoublePrecision();
          break;
      }

      // Freed only after every launch, since all of them read kernelInfoDevice.
      gpu.Free(kernelInfoDevice);
      // Releases the scratch picture with the same non-locking serial options that created it.
      imageBuffer.Dispose(processingOptions);
    }

    /// <inheritdoc />
    protected override void ConvolveMirrorGpu(SpatialPicture pictureInput, SpatialPicture pictureOutput, 
      ConvolutionKernel kernel, GpuProcessingInfo processingInfo)
    {
      // Enforce serial processing of a particular picture.
      var processingOptions = new ProcessingOptions(ProcessingModes.Serial | ProcessingModes.Gpu)
        { ShouldLockDevice = false };

      var gpu = processingInfo.Device.Gpu;
      var launchInfo = processingInfo.GetLaunchInfo(pictureInput.Width, pictureInput.Height);

      // The setup matches ConvolveMaskGpu. Only the launched kernels differ: they reflect samples
      // past the borders instead of skipping them.
      var imageBuffer = new SpatialPicture(pictureInput, processingOptions);
      gpu.CopyToConstantMemory(kernel.GetKernelSingle().Flatten(), GpuUtils.ConstantArray);
      var kernelInfoDevice = gpu.CopyToDevice(
        new[]
          {
            kernel.HRadius
          });

      switch (pictureInput.BitDepth)
      {
        case BitDepth.Bpp8:
          {
            // Horizontal reflection into imageBuffer runs first, then vertical reflection from
            // imageBuffer into pictureOutput.
            gpu.Launch(
              launchInfo.BlocksPerGrid,
              launchInfo.ThreadsPerBlock,
              KernelSpatial1DConvolutionHorizontalMirror8,
              (byte[,,])pictureInput.Data,
              kernelInfoDevice,
              (byte[,,])imageBuffer.Data);

            gpu.Launch(
              launchInfo.BlocksPerGrid,
              launchInfo.ThreadsPerBlock,
              KernelSpatial1DConvolutionVerticalMirror8,
              (byte[,,])imageBuffer.Data,
              kernelInfoDevice,
              (byte[,,])pictureOutput.Data);
          }
          break;
        case BitDepth.Bpp16:
          {
            gpu.Launch(
              launchInfo.BlocksPerGrid,
              launchInfo.ThreadsPerBlock,
              KernelSpatial1DConvolutionHorizontalMirror16,
              (ushort[,,])pictureInput.Data,
              kernelInfoDevice,
              (ushort[,,])imageBuffer.Data);

            gpu.Launch(
              launchInfo.BlocksPerGrid,
              launchInfo.ThreadsPerBlock,
              KernelSpatial1DConvolutionVerticalMirror16,
              (ushort[,,])imageBuffer.Data,
              kernelInfoDevice,
              (ushort[,,])pictureOutput.Data);
          }
          break;
        case BitDepth.Bpp32:
          {
            gpu.Launch(
              launchInfo.BlocksPerGrid,
              launchInfo.ThreadsPerBlock,
              KernelSpatial1DConvolutionHorizontalMirror32,
              (float[,,])pictureInput.Data,
              kernelInfoDevice,
              (float[,,])imageBuffer.Data);

            gpu.Launch(
              launchInfo.BlocksPerGrid,
              launchInfo.ThreadsPerBlock,
              KernelSpatial1DConvolutionVerticalMirror32,
              (float[,,])imageBuffer.Data,
              kernelInfoDevice,
              (float[,,])pictureOutput.Data);
          }
          break;
        case BitDepth.Bpp64:
          Checks.CheckGpuDoublePrecision();
          break;
      }

      // Frees the radius array and the scratch picture only after both passes have been launched.
      gpu.Free(kernelInfoDevice);
      imageBuffer.Dispose(processingOptions);
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Horizontal masked pass for 8-bit data. Data is indexed [channel, row, column]: dimension 0
    /// counts channels (iLimit), dimension 1 counts rows (kLimit) and dimension 2 counts columns
    /// (jLimit). Thread x gives the column i, and thread y gives the row j.
    /// </summary>
    [Cudafy]
    public static void KernelSpatial1DConvolutionHorizontalMask8(GThread thread, byte[,,] dataInput, int[] kernelInfo, byte[,,] dataOutput)
    {
      var i = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
      var j = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

      var iLimit = dataInput.GetLength(0);
      var jLimit = dataInput.GetLength(2);
      var kLimit = dataInput.GetLength(1);

      // The grid can cover more than the picture, so threads outside it exit before touching any
      // data.
      if (i >= jLimit || j >= kLimit)
      {
        return;
      }
      var hRadius = kernelInfo[0];

      for (var n = 0; n < iLimit; n++)
      {
        float value = 0;
        // Out-of-row samples are skipped rather than replaced, which acts like zero padding.
        // RunProcessing restores the lost weight by dividing by the convolved mask. For example,
        // with hRadius 1 at column 0, jj=-1 gives jjj=-1, which is skipped, so only coefficients 1
        // and 2 contribute.
        for (var jj = -hRadius; jj <= hRadius; jj++)
        {
          var jjj = i + jj;
          var index = hRadius + jj;
          if (jjj >= 0 && jjj < jLimit)
          {
            value += dataInput[n, j, jjj] * GpuUtils.ConstantArray[index];
          }
        }
        // Rounds to nearest before narrowing to byte. Since imageBuffer is stored the same way,
        // 8-bit results are rounded after each pass.
        dataOutput[n, j, i] = (byte)GMath.Round(value);
      }
    }

    /// <summary>
    /// Same as the 8-bit horizontal masked kernel, but for ushort data, with k running over
    /// channels.
    /// </summary>
    [Cudafy]
    public static void KernelSpatial1DConvolutionHorizontalMask16(GThread thread, ushort[,,] dataInput, int[] kernelInfo, ushort[,,] dataOutput)
    {
      var i = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
      var j = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

      var iLimit = dataInput.GetLength(0);
      var jLimit = dataInput.GetLength(2);
      var kLimit = dataInput.GetLength(1);

      if (i >= jLimit || j >= kLimit)
      {
        return;
      }
      var hRadius = kernelInfo[0];

      for (var k = 0; k < iLimit; k++)
      {
        float value = 0;
        for (var jj = -hRadius; jj <= hRadius; jj++)
        {
          var jjj = i + jj;
          var index = hRadius + jj;
          if (jjj >= 0 && jjj < jLimit)
          {
            value += dataInput[k, j, jjj] * GpuUtils.ConstantArray[index];
          }
        }
        dataOutput[k, j, i] = (ushort)GMath.Round(value);
      }
    }

    /// <summary>
    /// Float version of the horizontal masked pass. The sum is stored without rounding, so no
    /// precision is lost between passes.
    /// </summary>
    [Cudafy]
    public static void KernelSpatial1DConvolutionHorizontalMask32(GThread thread, float[,,] dataInput, int[] kernelInfo, float[,,] dataOutput)
    {
      var i = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
      var j = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

      var iLimit = dataInput.GetLength(0);
      var jLimit = dataInput.GetLength(2);
      var kLimit = dataInput.GetLength(1);

      if (i >= jLimit || j >= kLimit)
      {
        return;
      }
      var hRadius = kernelInfo[0];

      for (var k = 0; k < iLimit; k++)
      {
        var value = 0.0f;
        for (var jj = -hRadius; jj <= hRadius; jj++)
        {
          var jjj = i + jj;
          var index = hRadius + jj;
          if (jjj >= 0 && jjj < jLimit)
          {
            value += dataInput[k, j, jjj] * GpuUtils.ConstantArray[index];
          }
        }
        dataOutput[k, j, i] = value;
      }
    }

    /// <summary>
    /// Vertical counterpart. The window slides along rows (dimension 1) with the same radius and
    /// coefficients and skips rows outside 0 to kLimit-1.
    /// </summary>
    [Cudafy]
    public static void KernelSpatial1DConvolutionVerticalMask8(GThread thread, byte[,,] dataInput, int[] kernelInfo, byte[,,] dataOutput)
    {
      var i = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
      var j = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

      var iLimit = dataInput.GetLength(0);
      var jLimit = dataInput.GetLength(2);
      var kLimit = dataInput.GetLength(1);

      if (i >= jLimit || j >= kLimit)
      {
        return;
      }
      var hRadius = kernelInfo[0];

      for (var k = 0; k < iLimit; k++)
      {
        float value = 0;
        for (var jj = -hRadius; jj <= hRadius; jj++)
        {
          var jjj = j + jj;
          var index = hRadius + jj;
          if (jjj >= 0 && jjj < kLimit)
          {
            value += dataInput[k, jjj, i] * GpuUtils.ConstantArray[index];
          }
        }
        dataOutput[k, j, i] = (byte)GMath.Round(value);
      }
    }

    /// <summary>
    /// Vertical masked pass for ushort data, rounded to nearest before narrowing.
    /// </summary>
    [Cudafy]
    public static void KernelSpatial1DConvolutionVerticalMask16(GThread thread, ushort[,,] dataInput, int[] kernelInfo, ushort[,,] dataOutput)
    {
      var i = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
      var j = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

      var iLimit = dataInput.GetLength(0);
      var jLimit = dataInput.GetLength(2);
      var kLimit = dataInput.GetLength(1);

      if (i >= jLimit || j >= kLimit)
      {
        return;
      }
      var hRadius = kernelInfo[0];

      for (var k = 0; k < iLimit; k++)
      {
        float value = 0;
        for (var jj = -hRadius; jj <= hRadius; jj++)
        {
          var jjj = j + jj;
          var index = hRadius + jj;
          if (jjj >= 0 && jjj < kLimit)
          {
            value += dataInput[k, jjj, i] * GpuUtils.ConstantArray[index];
          }
        }
        dataOutput[k, j, i] = (ushort)GMath.Round(value);
      }
    }

    /// <summary>
    /// Vertical masked pass for float data, stored unrounded.
    /// </summary>
    [Cudafy]
    public static void KernelSpatial1DConvolutionVerticalMask32(GThread thread, float[,,] dataInput, int[] kernelInfo, float[,,] dataOutput)
    {
      var i = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
      var j = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

      var iLimit = dataInput.GetLength(0);
      var jLimit = dataInput.GetLength(2);
      var kLimit = dataInput.GetLength(1);

      if (i >= jLimit || j >= kLimit)
      {
        return;
      }
      var hRadius = kernelInfo[0];

      for (var k = 0; k < iLimit; k++)
      {
        var value = 0.0f;
        for (var jj = -hRadius; jj <= hRadius; jj++)
        {
          var jjj = j + jj;
          var index = hRadius + jj;
          if (jjj >= 0 && jjj < kLimit)
          {
            value += dataInput[k, jjj, i] * GpuUtils.ConstantArray[index];
          }
        }
        dataOutput[k, j, i] = value;
      }
    }

    /// <summary>
    /// Horizontal pass that reflects positions past the borders back into the row, so every tap
    /// reads a pixel and the weights always sum to the full kernel.
    /// </summary>
    [Cudafy]
    public static void KernelSpatial1DConvolutionHorizontalMirror8(GThread thread, byte[,,] dataInput, int[] kernelInfo, byte[,,] dataOutput)
    {
      var i = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
      var j = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

      var iLimit = dataInput.GetLength(0);
      var jLimit = dataInput.GetLength(2);
      var kLimit = dataInput.GetLength(1);

      if (i >= jLimit || j >= kLimit)
      {
        return;
      }
      // Example for a width of 5: mirrorc is 9, so column 5 maps to 4 and column 6 to 3. On the
      // left, -1 maps to 1 and -2 to 2.
      var mirrorc = 2 * jLimit - 1;
      var hRadius = kernelInfo[0];

      for (var n = 0; n < iLimit; n++)
      {
        float value = 0;
        for (var jj = -hRadius; jj <= hRadius; jj++)
        {
          var jjj = i + jj;
          var index = hRadius + jj;
          // Reflect image.
          if (jjj < 0)
          {
            jjj = -jjj;
          }
          else if (jjj >= jLimit)
          {
            jjj = mirrorc - jjj;
          }
          value += dataInput[n, j, jjj] * GpuUtils.ConstantArray[index];
        }
        dataOutput[n, j, i] = (byte)GMath.Round(value);
      }
    }

    /// <summary>
    /// Same reflection as the 8-bit horizontal mirror kernel, for ushort data.
    /// </summary>
    [Cudafy]
    public static void KernelSpatial1DConvolutionHorizontalMirror16(GThread thread, ushort[,,] dataInput, int[] kernelInfo, ushort[,,] dataOutput)
    {
      var i = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
      var j = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

      var iLimit = dataInput.GetLength(0);
      var jLimit = dataInput.GetLength(2);
      var kLimit = dataInput.GetLength(1);

      if (i >= jLimit || j >= kLimit)
      {
        return;
      }
      var mirrorc = 2 * jLimit - 1;
      var hRadius = kernelInfo[0];

      for (var k = 0; k < iLimit; k++)
      {
        float value = 0;
        for (var jj = -hRadius; jj <= hRadius; jj++)
        {
          var jjj = i + jj;
          // Reflect image.
          if (jjj < 0)
          {
            jjj = -jjj;
          }
          else if (jjj >= jLimit)
          {
            jjj = mirrorc - jjj;
          }
          value += dataInput[k, j, jjj] * GpuUtils.ConstantArray[hRadius + jj];
        }
        dataOutput[k, j, i] = (ushort)GMath.Round(value);
      }
    }

    /// <summary>
    /// Float horizontal mirror pass, stored unrounded.
    /// </summary>
    [Cudafy]
    public static void KernelSpatial1DConvolutionHorizontalMirror32(GThread thread, float[,,] dataInput, int[] kernelInfo, float[,,] dataOutput)
    {
      var i = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
      var j = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

      var iLimit = dataInput.GetLength(0);
      var jLimit = dataInput.GetLength(2);
      var kLimit = dataInput.GetLength(1);

      if (i >= jLimit || j >= kLimit)
      {
        return;
      }
      var mirrorc = 2 * jLimit - 1;
      var hRadius = kernelInfo[0];

      for (var k = 0; k < iLimit; k++)
      {
        var value = 0.0f;
        for (var jj = -hRadius; jj <= hRadius; jj++)
        {
          var jjj = i + jj;
          // Reflect image.
          if (jjj < 0)
          {
            jjj = -jjj;
          }
          else if (jjj >= jLimit)
          {
            jjj = mirrorc - jjj;
          }
          value += dataInput[k, j, jjj] * GpuUtils.ConstantArray[hRadius + jj];
        }
        dataOutput[k, j, i] = value;
      }
    }

    /// <summary>
    /// Vertical reflection uses the row count kLimit. For 4 rows mirrorc is 7, so row 4 maps to 3,
    /// and row -1 maps to 1.
    /// </summary>
    [Cudafy]
    public static void KernelSpatial1DConvolutionVerticalMirror8(GThread thread, byte[,,] dataInput, int[] kernelInfo, byte[,,] dataOutput)
    {
      var i = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
      var j = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

      var iLimit = dataInput.GetLength(0);
      var jLimit = dataInput.GetLength(2);
      var kLimit = dataInput.GetLength(1);

      if (i >= jLimit || j >= kLimit)
      {
        return;
      }
      var mirrorc = 2 * kLimit - 1;
      var hRadius = kernelInfo[0];

      for (var n = 0; n < iLimit; n++)
      {
        float value = 0;
        for (var jj = -hRadius; jj <= hRadius; jj++)
        {
          var jjj = j + jj;
          // Reflect image.
          if (jjj < 0)
          {
            jjj = -jjj;
          }
          else if (jjj >= kLimit)
          {
            jjj = mirrorc - jjj;
          }
          value += dataInput[n, jjj, i] * GpuUtils.ConstantArray[hRadius + jj];
        }
        dataOutput[n, j, i] = (byte)GMath.Round(value);
      }
    }

    /// <summary>
    /// Vertical mirror pass for ushort data, rounded to nearest before narrowing.
    /// </summary>
    [Cudafy]
    public static void KernelSpatial1DConvolutionVerticalMirror16(GThread thread, ushort[,,] dataInput, int[] kernelInfo, ushort[,,] dataOutput)
    {
      var i = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
      var j = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

      var iLimit = dataInput.GetLength(0);
      var jLimit = dataInput.GetLength(2);
      var kLimit = dataInput.GetLength(1);

      if (i >= jLimit || j >= kLimit)
      {
        return;
      }
      var mirrorc = 2 * kLimit - 1;
      var hRadius = kernelInfo[0];

      for (var k = 0; k < iLimit; k++)
      {
        float value = 0;
        for (var jj = -hRadius; jj <= hRadius; jj++)
        {
          var jjj = j + jj;
          // Reflect image.
          if (jjj < 0)
          {
            jjj = -jjj;
          }
          else if (jjj >= kLimit)
          {
            jjj = mirrorc - jjj;
          }
          value += dataInput[k, jjj, i] * GpuUtils.ConstantArray[hRadius + jj];
        }
        dataOutput[k, j, i] = (ushort)GMath.Round(value);
      }
    }

    /// <summary>
    /// Vertical mirror pass for float data. It writes the final output directly from the horizontal
    /// result in imageBuffer.
    /// </summary>
    [Cudafy]
    public static void KernelSpatial1DConvolutionVerticalMirror32(GThread thread, float[,,] dataInput, int[] kernelInfo, float[,,] dataOutput)
    {
      var i = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
      var j = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

      var iLimit = dataInput.GetLength(0);
      var jLimit = dataInput.GetLength(2);
      var kLimit = dataInput.GetLength(1);

      if (i >= jLimit || j >= kLimit)
      {
        return;
      }
      var mirrorc = 2 * kLimit - 1;
      var hRadius = kernelInfo[0];

      for (var k = 0; k < iLimit; k++)
      {
        var value = 0.0f;
        for (var jj = -hRadius; jj <= hRadius; jj++)
        {
          var jjj = j + jj;
          // Reflect image.
          if (jjj < 0)
          {
            jjj = -jjj;
          }
          else if (jjj >= kLimit)
          {
            jjj = mirrorc - jjj;
          }
          value += dataInput[k, jjj, i] * GpuUtils.ConstantArray[hRadius + jj];
        }
        dataOutput[k, j, i] = value;
      }
    }

    #endregion
  }

  #endregion
}
