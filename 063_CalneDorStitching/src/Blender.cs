/*
 * Provides the shared job flow for blending one image into a canvas and leaves the mixing itself
 * to subclasses through BlendImages. FromType maps a BlenderType to an instance, and SetInput
 * validates and stores the four pictures and the overlap rectangle. Run, which needs SetInput
 * first, works out where processing happens. When conversion is needed, Run moves copies to the
 * GPU, blends them, copies all four back into the originals and disposes the copies; otherwise it
 * blends the originals directly. At the low debug level, the canvas is saved as a PNG before and
 * after blending.
 */
using System;

using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core.Debug;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;

namespace CalneDor.Stitching
{
   public abstract class Blender : SimpleJob
   {
      protected Blender()
      {
      }

      /// <summary>
      /// The static constructor runs once, before the first Blender instance is created or a static
      /// member such as FromType is used, so the license check comes first.
      /// </summary>
      static Blender()
      {
         Licensing.Checks.CheckLicense(60);
      }

      /// <summary>
      /// None yields null rather than an object, so callers must check for it; any value without a
      /// case throws ApplicationException naming the value.
      /// </summary>
      public static Blender FromType(BlenderType type)
      {
         switch (type)
         {
            case BlenderType.None:
               return null;
            case BlenderType.Average:
               return new AverageBlender();
            case BlenderType.Multiband:
               return new MultibandBlender();
            default:
               throw new ApplicationException("Unexpected blender: " + type);
         }
      }

      #region BlendImages

      /// <summary>
      /// Shortcut for node index 0. The index serves only to name debug files and is passed on to
      /// BlendImages.
      /// </summary>
      public void SetInput(SpatialPicture pictureImage, SpatialPicture pictureCanvas, SpatialPicture pictureLabelMask, SpatialPicture pictureBlendMask,
         IntegerBounds overlapBounds)
      {
         SetInput(0, pictureImage, pictureCanvas, pictureLabelMask, pictureBlendMask, overlapBounds);
      }

      public void SetInput(int nodeIndex, SpatialPicture pictureImage, SpatialPicture pictureCanvas, SpatialPicture pictureLabelMask, SpatialPicture pictureBlendMask,
         IntegerBounds overlapBounds)
      {
         // Rules enforced below: all four pictures share the image's domain, and the image, canvas
         // and blend mask have supported bit depths. The canvas matches the image in every
         // compared property. The label mask is one 16-bit channel and the blend mask is one
         // channel. All four pictures have the image's size, and the overlap bounds are not zero.
         Core.Checks.CheckTrue(nodeIndex >= 0);
         Base.Checks.CheckPicture(pictureImage, true);
         Base.Checks.CheckPicture(pictureCanvas, true);
         Base.Checks.CheckPicture(pictureLabelMask, true);
         Base.Checks.CheckPicture(pictureBlendMask, true);

         PictureDomain domain = pictureImage.Domain;
         Core.Checks.CheckTrue(Array.TrueForAll(new[] { pictureCanvas, pictureLabelMask, pictureBlendMask }, a => a.Domain == domain));
         Core.Checks.CheckTrue(StitchingJob.IsSupportedBitDepth(pictureImage.BitDepth));
         Core.Checks.CheckTrue(StitchingJob.IsSupportedBitDepth(pictureCanvas.BitDepth));
         Core.Checks.CheckTrue(StitchingJob.IsSupportedBitDepth(pictureBlendMask.BitDepth));
         Core.Checks.CheckTrue(pictureImage.IsCompatibleWith(pictureCanvas, PictureComparisons.All));
         Core.Checks.CheckEqual(pictureImage.Size, pictureCanvas.Size);
         Base.Checks.CheckPicture(pictureLabelMask, 1, BitDepth.Bpp16);
         Base.Checks.CheckPicture(pictureBlendMask, 1);
         Core.Checks.CheckEqual(pictureImage.Size, pictureLabelMask.Size);
         Core.Checks.CheckEqual(pictureImage.Size, pictureBlendMask.Size);
         Core.Checks.CheckFalse(overlapBounds.IsZero);

         m_nodeIndex = nodeIndex;
         m_pictureImage = pictureImage;
         m_pictureCanvas = pictureCanvas;
         m_pictureLabelMask = pictureLabelMask;
         m_pictureBlendMask = pictureBlendMask;
         m_overlapBounds = overlapBounds;
         // Run checks this flag, so SetInput must be called before the job runs.
         m_initialized = true;
      }

      protected abstract void BlendImages(int nodeIndex, BlenderData data, SpatialPicture pictureImage, SpatialPicture pictureCanvas,
                                          SpatialPicture pictureLabelMask, SpatialPicture pictureBlendMask, IntegerBounds overlapBounds, ProcessingOptions processingOptions,
                                          GpuProcessingInfo processingInfo);

      protected override void Run(object data)
      {
         // data must be a BlenderData; it is passed through to BlendImages.
         Core.Checks.CheckType(data, typeof(BlenderData));
         Core.Checks.CheckTrue(m_initialized);

         ProcessingOptions processingOptions = ProcessingOptions;

         GpuProcessingInfo processingInfo;
         // The image alone decides placement; processingOptions is passed by ref and may be
         // changed, and that copy is what BlendImages receives.
         m_pictureImage.GetProcessingInfo(ref processingOptions, out processingInfo);

         // When the inputs are expected to be on the GPU already, all four pictures are checked
         // against the chosen device id.
         if (processingInfo.GpuInput)
            Base.Checks.CheckGpuInput(processingInfo.Device.Id, m_pictureImage, m_pictureCanvas, m_pictureLabelMask, m_pictureBlendMask);

         SpatialPicture pictureImage = null, pictureCanvas = null, pictureLabelMask = null, pictureBlendMask = null;

         // Conversion works on new GPU copies; the originals stay the caller's pictures and are
         // written only after blending.
         if (processingInfo.ConvertInput)
         {
            GpuProvider.Launch(ProcessingOptions, processingInfo, delegate
                                                                  {
                                                                     ProcessingOptions processingOptions2 = ProcessingOptions.WithoutLock();

                                                                     pictureImage = m_pictureImage.RelocateNew(PictureLocation.Gpu, processingOptions2);
                                                                     pictureCanvas = m_pictureCanvas.RelocateNew(PictureLocation.Gpu, processingOptions2);
                                                                     pictureLabelMask = m_pictureLabelMask.RelocateNew(PictureLocation.Gpu, processingOptions2);
                                                                     pictureBlendMask = m_pictureBlendMask.RelocateNew(PictureLocation.Gpu, processingOptions2);
                                                                  });
         }
         else
         {
            pictureImage = m_pictureImage;
            pictureCanvas = m_pictureCanvas;
            pictureLabelMask = m_pictureLabelMask;
            pictureBlendMask = m_pictureBlendMask;
         }

         // Saves an 8-bit representative PNG of the canvas before blending, named with the node
         // index, and disposes that picture right after saving.
         if (DebugUtils.GetLevel(typeof(Blender)) == DebugLevel.Low)
         {
            SpatialPicture debugPicture = pictureCanvas.ToRepresentativePicture();

            debugPicture.SaveFile(string.Format("{0}\\blender-{1}-image.png", DebugUtils.Path, m_nodeIndex), "PNG", BitDepth.Bpp8);
            debugPicture.Dispose();
         }

         BlendImages(m_nodeIndex, (BlenderData)data, pictureImage, pictureCanvas, pictureLabelMask, pictureBlendMask, m_overlapBounds, processingOptions, processingInfo);

         // All four copies are written back, not only the canvas, so each original reflects
         // whatever BlendImages wrote to its copy.
         if (processingInfo.ConvertInput)
         {
            GpuProvider.Launch(ProcessingOptions, processingInfo, delegate
                                                                  {
                                                                     ProcessingOptions processingOptions2 = ProcessingOptions.WithoutLock();

                                                                     pictureImage.CopyTo(m_pictureImage, processingOptions2);
                                                                     pictureCanvas.CopyTo(m_pictureCanvas, processingOptions2);
                                                                     pictureLabelMask.CopyTo(m_pictureLabelMask, processingOptions2);
                                                                     pictureBlendMask.CopyTo(m_pictureBlendMask, processingOptions2);
                                                                  });
         }

         // Second snapshot, taken after blending; its name differs from the first,
         // "blender-image-N" rather than "blender-N-image", so both files are kept.
         if (DebugUtils.GetLevel(typeof(Blender)) == DebugLevel.Low)
         {
            SpatialPicture debugPicture = pictureCanvas.ToRepresentativePicture();

            debugPicture.SaveFile(string.Format("{0}\\blender-image-{1}.png", DebugUtils.Path, m_nodeIndex), "PNG", BitDepth.Bpp8);
            debugPicture.Dispose();
         }

         // Without conversion, the locals are the caller's own pictures, which Run does not own,
         // so only the GPU copies made above are disposed.
         if (!processingInfo.ConvertInput)
            return;

         GpuProvider.Launch(ProcessingOptions, processingInfo, delegate
                                                               {
                                                                  ProcessingOptions processingOptions2 = ProcessingOptions.WithoutLock();

                                                                  pictureImage.Dispose(processingOptions2);
                                                                  pictureCanvas.Dispose(processingOptions2);
                                                                  pictureLabelMask.Dispose(processingOptions2);
                                                                  pictureBlendMask.Dispose(processingOptions2);
                                                               });
      }

      /// <summary>
      /// Set by SetInput and read by Run; m_initialized stays false until the first SetInput call.
      /// </summary>
      int m_nodeIndex;
      bool m_initialized;
      SpatialPicture m_pictureImage;
      SpatialPicture m_pictureCanvas;
      SpatialPicture m_pictureLabelMask;
      SpatialPicture m_pictureBlendMask;
      IntegerBounds m_overlapBounds;

      #endregion
   }
}
