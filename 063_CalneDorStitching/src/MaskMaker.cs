/*
 * Builds a per-pixel blend mask for one stitched node from a 16-bit gray label mask, which marks
 * each pixel as background, canvas, overlap, image, or one of two padding classes. A caller first
 * passes the image, canvas, label mask and overlap bounds to SetInput, and Run then reads those
 * fields. Run may split the overlap into connected segments and may grow padding bands into it
 * from the image and canvas sides. It then writes fixed blend values for canvas and image pixels
 * and hands each segment to a subclass's UpdateBlendMask to fill the overlap. With GPU input, the
 * label mask is edited in a memory copy, and the blend mask is moved to the GPU before the
 * subclass runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using System.Linq;
using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Imaging.Transforms;
using CalneDor.Base.Math;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Debug;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using CalneDor.Licensing;

namespace CalneDor.Stitching
{
    /// <summary>
    /// Runs as a job: SetInput must come before Run, and PictureBlendMask holds the result
    /// afterwards. Subclasses supply only the overlap filling, through UpdateBlendMask.
    /// </summary>
    public abstract class MaskMaker : SimpleJob
    {
        /// <summary>
        /// The six label values are spaced in steps of 0x3333 across the 16-bit range. Run matches
        /// pixels against them by exact equality, so any other value belongs to no label.
        /// </summary>
        public const UInt16 LabelMaskValueBackground = 0x0000;
        public const UInt16 LabelMaskValueCanvas = 0x3333;
        public const UInt16 LabelMaskValueCanvasPadding = 0x6666;
        public const UInt16 LabelMaskValueOverlap = 0x9999;
        public const UInt16 LabelMaskValueImagePadding = 0xCCCC;
        public const UInt16 LabelMaskValueImage = 0xFFFF;
        /// <summary>
        /// These are the blend weights for each supported bit depth: canvas is zero, image is the
        /// type's full value, and overlap is about half. The blend mask is created with the image's
        /// bit depth, which picks the set that applies.
        /// </summary>
        public const Byte BlendMaskValueCanvas8 = 0x00;
        public const Byte BlendMaskValueImage8 = 0xFF;
        public const Byte BlendMaskValueOverlap8 = 0x7F;
        public const UInt16 BlendMaskValueCanvas16 = 0x0000;
        public const UInt16 BlendMaskValueImage16 = 0xFFFF;
        public const UInt16 BlendMaskValueOverlap16 = 0x7FFF;
        public const Single BlendMaskValueCanvas32 = 0.0f;
        public const Single BlendMaskValueImage32 = 1.0f;
        public const Single BlendMaskValueOverlap32 = 0.5f;

        #region Constructors, Finalizers

        /// <summary>
        /// As a C# static constructor, this runs once, before the first instance is created or a
        /// static member is used, including FromType.
        /// </summary>
        static MaskMaker()
        {
            CalneDor.Licensing.Checks.CheckLicense(60);
        }

        #endregion

        /// <summary>
        /// Maps each MaskMakerType value to a new instance of the matching subclass. Any value
        /// outside the five cases throws ApplicationException, with the value in the message.
        /// </summary>
        public static MaskMaker FromType(MaskMakerType type)
        {
            switch (type)
            {
                case MaskMakerType.Constant:
                    return new ConstantMaskMaker();
                case MaskMakerType.Distance:
                    return new DistanceMaskMaker();
                case MaskMakerType.PixelCut:
                    return new PixelCutMaskMaker();
                case MaskMakerType.Seam:
                    return new SeamMaskMaker();
                case MaskMakerType.SegmentCut:
                    return new SegmentCutMaskMaker();
                default:
                    throw new ApplicationException(String.Format(ExceptionMessages.UnsupportedValue_I, type));
            }
        }

        #region Protected Abstract Methods

        /// <summary>
        /// Run calls this once per overlap segment. componentIndex is the segment's position in the
        /// segment list, and overlapBounds is that segment's box in image coordinates, or the whole
        /// overlap box when segmentation is off. pictureLabelMask is the stored label mask, which
        /// already holds any padding, and pictureBlendMask already holds the canvas and image
        /// values.
        /// </summary>
        protected abstract void UpdateBlendMask(
            Object data,
            Int32 nodeIndex,
            Int32 componentIndex,
            SpatialPicture pictureImage,
            SpatialPicture pictureCanvas,
            SpatialPicture pictureLabelMask,
            SpatialPicture pictureBlendMask,
            IntegerBounds overlapBounds,
            ProcessingOptions processingOptions,
            GpuProcessingInfo processingInfo);

        #endregion

        /// <summary>
        /// Checks the inputs and stores them. The image and canvas must be spatially compatible,
        /// and the mask must be 16-bit gray and the same size as the image. Empty overlap bounds
        /// fail the check. Nothing is computed until Run.
        /// </summary>
        public void SetInput(Int32 nodeIndex,
                             SpatialPicture pictureImage,
                             SpatialPicture pictureCanvas,
                             SpatialPicture pictureMask,
                             IntegerBounds overlapBounds)
        {
            CalneDor.Core.Checks.CheckTrue(nodeIndex >= 0);
            CalneDor.Base.Checks.CheckPicture(pictureImage, true);
            CalneDor.Base.Checks.CheckPicture(pictureCanvas, true);
            CalneDor.Core.Checks.CheckTrue(pictureImage.IsCompatibleWith(pictureCanvas, PictureComparisons.Spatial));
            CalneDor.Base.Checks.CheckPicture(pictureMask, ColorSpace.Gray, BitDepth.Bpp16);
            CalneDor.Core.Checks.CheckTrue(pictureImage.IsCompatibleWith(pictureMask, PictureComparisons.Size));
            CalneDor.Core.Checks.CheckFalse(overlapBounds.IsZero);
            // Run refuses to start unless this flag is set, so SetInput must be called at least
            // once before running.
            _inputChanged = true;
            _nodeIndex = nodeIndex;
            _pictureImage = pictureImage;
            _pictureCanvas = pictureCanvas;
            _pictureMask = pictureMask;
            _overlapBounds = overlapBounds;
        }

        /// <summary>
        /// Takes a MaskMakerData with the options for segmentation and padding width. It replaces
        /// _pictureBlendMask with a newly built blend mask and, when padding is requested, writes
        /// the padded labels back into the stored label mask.
        /// </summary>
        protected override void Run(Object data)
        {
            CalneDor.Core.Checks.CheckType(data, typeof(MaskMakerData), false);
            CalneDor.Core.Checks.CheckTrue(_inputChanged);

            MaskMakerData maskMakerInfo = (MaskMakerData)data;
            ProcessingOptions processingOptions = ProcessingOptions;
            GpuProcessingInfo processingInfo;
            // The options are passed by reference, so this call can adjust them. The adjusted copy
            // is the one used for every relocation and copy below.
            _pictureImage.GetProcessingInfo(ref processingOptions, out processingInfo);
            // CPU loops need the mask data in memory. With GPU input, a memory copy is made here
            // and disposed at the end of Run, and the stored GPU mask only gets the edits back
            // through the CopyTo after padding.
            SpatialPicture pictureMask = processingInfo.GpuInput
                                             ? _pictureMask.RelocateNew(PictureLocation.Memory, processingOptions)
                                             : _pictureMask;
            UInt16[,,] mask = (UInt16[,,])pictureMask.Data;
            Int32 width = _pictureImage.Width;
            Int32 height = _pictureImage.Height;
            // These are the largest valid indices, used to clamp the 3x3 neighbourhood while
            // seeding padding.
            Int32 widthMOne = width - 1;
            Int32 heightMOne = height - 1;
            if (DebugUtils.GetLevel(typeof(MaskMaker)) == DebugLevel.VeryDetailed)
            {
                // With GPU input, the debug save uses its own memory copy, which is disposed right
                // after saving.
                SpatialPicture pictureDebugMask = processingInfo.GpuInput
                                                      ? _pictureMask.RelocateNew(
                                                          PictureLocation.Memory, processingOptions)
                                                      : _pictureMask;
                // ReSharper disable once PossibleNullReferenceException
                // ReSharper disable once AssignNullToNotNullAttribute
                pictureDebugMask.SaveFile(
                    String.Format(DebugMessages.LabelMaskDebugPath_S_I, DebugUtils.Path, _nodeIndex),
                    CommonImageFormats.Png,
                    BitDepth.Bpp8);
                if (processingInfo.GpuInput)
                {
                    // ReSharper disable once PossibleNullReferenceException
                    pictureDebugMask.Dispose();
                }
            }
            IntegerBounds[] segments;
            if (maskMakerInfo.MultiSegmented)
            {
                // The copied region is written starting at (1,1), so the 8-bit picture keeps a
                // zero border one pixel wide on every side. The copy loops treat Right and Bottom
                // as inclusive.
                Int32 maskWidthPOne = _overlapBounds.Width + 2;
                Int32 maskHeightPOne = _overlapBounds.Height + 2;
                SpatialPicture pictureOverlapMask = new SpatialPicture(ColorSpace.Gray,
                                                                       BitDepth.Bpp8,
                                                                       maskWidthPOne,
                                                                       maskHeightPOne);
                pictureOverlapMask.Clear((byte)0, null);
                Byte[,,] overlapMask = (Byte[,,])pictureOverlapMask.Data;
                for (Int32 yIn = _overlapBounds.Top, yOut = 1; yIn <= _overlapBounds.Bottom; yIn++, yOut++)
                {
                    for (Int32 xIn = _overlapBounds.Left, xOut = 1; xIn <= _overlapBounds.Right; xIn++, xOut++)
                    {
                        // Only pixels labelled Overlap become foreground (0xFF). Every other label
                        // is zero, so overlap pixels with the same label are grouped only when
                        // they touch each other.
                        overlapMask[0, yOut, xOut] =
                            mask[0, yIn, xIn] == LabelMaskValueOverlap ? (Byte)0xFF : (Byte)0x00;
                    }
                }
                ComponentLabelingTransform componentLabeling = new ComponentLabelingTransform
                {
                    Connectivity = Connectivity.EightConnected
                };
                Int32 segmentsCount;
                // The picture is passed by reference, and afterwards it holds the component labels
                // read below. The code treats label 0 as the background and counts it in
                // segmentsCount. For example, two separate overlap blobs give segmentsCount 3 and
                // two segments.
                componentLabeling.Compute(ref pictureOverlapMask, out segmentsCount);
                segments = new IntegerBounds[segmentsCount - 1];
                for (Int32 x = 0; x < segmentsCount - 1; x++)
                {
                    // A zero box marks a segment that has not yet received any pixel. The first
                    // pixel replaces it, and later pixels widen it.
                    segments[x] = IntegerBounds.Zero;
                }
                Byte[,,] maskedOverlapMask = (Byte[,,])pictureOverlapMask.Data;
                for (Int32 yIn = _overlapBounds.Top, yOut = 1; yIn <= _overlapBounds.Bottom; yIn++, yOut++)
                {
                    for (Int32 xIn = _overlapBounds.Left, xOut = 1; xIn <= _overlapBounds.Right; xIn++, xOut++)
                    {
                        // The labels are read back at the same offset of 1. Label n goes to
                        // segments[n - 1], so with the example above, a pixel labelled 2 widens
                        // segments[1]. The boxes use image coordinates (xIn, yIn), not
                        // overlap-picture coordinates.
                        Int32 n = maskedOverlapMask[0, yOut, xOut];
                        if (n != 0)
                        {
                            n--;
                            IntegerBounds ib = segments[n];
                            segments[n] = ib.IsZero
                                              ? new IntegerBounds(xIn, yIn, xIn, yIn)
                                              : ib.UnionWith(xIn, yIn);
                        }
                    }
                }
                // For debugging, each segment box is drawn on the label mask: a white outline with
                // a black outline one pixel inside it.
                if (DebugUtils.GetLevel(typeof(MaskMaker)) == DebugLevel.VeryDetailed)
                {
                    Bitmap bitmap = pictureMask.ToBitmap();
                    Graphics graphics = Graphics.FromImage(bitmap);
                    graphics.SmoothingMode = SmoothingMode.None;
                    foreach (IntegerBounds t in segments)
                    {
                        Rectangle r = t.ToGdipRectangle();
                        graphics.DrawRectangle(Pens.White, r);
                        r.Inflate(-1, -1);
                        graphics.DrawRectangle(Pens.Black, r);
                    }
                    graphics.Dispose();
                    bitmap.Save(
                        String.Format(DebugMessages.SegmentsDebugPath_S_I, DebugUtils.Path, _nodeIndex),
                        ImageFormat.Png);
                    bitmap.Dispose();
                }
                pictureOverlapMask.Dispose();
            }
            else
            {
                // Without segmentation, the whole overlap box is treated as a single segment with
                // component index 0.
                segments = new[] { _overlapBounds };
            }
            // Padding turns overlap pixels into padding in rings one pixel wide, up to MaskPadding
            // rings deep. Overlap next to image becomes ImagePadding, and overlap next to canvas
            // becomes CanvasPadding.
            if (maskMakerInfo.MaskPadding != 0)
            {
                UInt16[,,] maskedMask = (UInt16[,,])pictureMask.Data;
                Queue<IntegerPoint> nextCanvas = new Queue<IntegerPoint>();
                Queue<IntegerPoint> nextImage = new Queue<IntegerPoint>();
                // Seeding scans each Overlap pixel's 3x3 neighbourhood, clamped to the image, in
                // row order. The first Image or Canvas neighbour found decides the queue, so a
                // pixel touching both goes wherever the scan meets first. The seeded pixels are
                // still labelled Overlap here, and the first round below marks them.
                for (Int32 y = _overlapBounds.Top; y <= _overlapBounds.Bottom; y++)
                {
                    for (Int32 x = _overlapBounds.Left; x <= _overlapBounds.Right; x++)
                    {
                        UInt16 v = maskedMask[0, y, x];
                        if (v == LabelMaskValueOverlap)
                        {
                            Int32 left = Math.Max(x - 1, 0);
                            Int32 top = Math.Max(y - 1, 0);
                            Int32 right = Math.Min(x + 1, widthMOne);
                            Int32 bottom = Math.Min(y + 1, heightMOne);
                            Boolean found = false;
                            for (Int32 yy = top; yy <= bottom && !found; yy++)
                            {
                                for (Int32 xx = left; xx <= right; xx++)
                                {
                                    v = mask[0, yy, xx];
                                    if (v == LabelMaskValueImage)
                                    {
                                        nextCanvas.Enqueue(new IntegerPoint(x, y));
                                        found = true;
                                        // This break leaves only the inner loop. The found flag in
                                        // the outer loop condition stops the row loop too.
                                        break;
                                    }
                                    if (v == LabelMaskValueCanvas)
                                    {
                                        nextImage.Enqueue(new IntegerPoint(x, y));
                                        found = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // Each pass is one ring. For example, with MaskPadding 2, pass one marks the
                // seeded border pixels and pass two marks the Overlap pixels next to them, while
                // deeper pixels stay Overlap. The loop also ends early once both queues are empty.
                for (Int32 distanceCount = maskMakerInfo.MaskPadding;
                     distanceCount > 0 && (nextCanvas.Any() || nextImage.Any());
                     distanceCount--)
                {
                    // The count is taken before dequeuing, so this pass handles only the pixels
                    // queued by the previous pass. Pixels enqueued now wait for the next pass,
                    // which keeps the growth to one ring per pass.
                    Int32 nextCanvasLength = nextCanvas.Count;
                    while (nextCanvasLength > 0)
                    {
                        IntegerPoint p = nextCanvas.Dequeue();
                        nextCanvasLength--;
                        Int32 x = p.X;
                        Int32 y = p.Y;
                        UInt16 v = maskedMask[0, y, x];
                        // The same pixel can be queued several times, by different neighbours or
                        // by both queues. Skipping pixels that are already padding makes the first
                        // marking win. The image-side queue runs first in each pass, so it takes
                        // pixels that both sides reach in the same pass.
                        if (v != LabelMaskValueCanvasPadding && v != LabelMaskValueImagePadding)
                        {
                            maskedMask[0, y, x] = LabelMaskValueImagePadding;
                            Int32 left = Math.Max(x - 1, 0);
                            Int32 top = Math.Max(y - 1, 0);
                            // Neighbours are clamped to 0 at the low side and to the overlap box's
                            // Right and Bottom at the high side. Only Overlap-labelled neighbours
                            // are queued, so growth never leaves the overlap label.
                            Int32 right = Math.Min(x + 1, _overlapBounds.Right);
                            Int32 bottom = Math.Min(y + 1, _overlapBounds.Bottom);
                            for (Int32 yy = top; yy <= bottom; yy++)
                            {
                                for (Int32 xx = left; xx <= right; xx++)
                                {
                                    if (maskedMask[0, yy, xx] == LabelMaskValueOverlap)
                                    {
                                        nextCanvas.Enqueue(new IntegerPoint(xx, yy));
                                    }
                                }
                            }
                        }
                    }
                    Int32 nextImageLength = nextImage.Count;
                    while (nextImageLength > 0)
                    {
                        IntegerPoint p = nextImage.Dequeue();
                        nextImageLength--;
                        Int32 x = p.X;
                        Int32 y = p.Y;
                        UInt16 v = maskedMask[0, y, x];
                        if (v != LabelMaskValueImagePadding && v != LabelMaskValueCanvasPadding)
                        {
                            // This mirrors the loop above, marking CanvasPadding and spreading
                            // through Overlap neighbours from the canvas side.
                            maskedMask[0, y, x] = LabelMaskValueCanvasPadding;
                            Int32 left = Math.Max(x - 1, 0);
                            Int32 top = Math.Max(y - 1, 0);
                            Int32 right = Math.Min(x + 1, _overlapBounds.Right);
                            Int32 bottom = Math.Min(y + 1, _overlapBounds.Bottom);
                            for (Int32 yy = top; yy <= bottom; yy++)
                            {
                                for (Int32 xx = left; xx <= right; xx++)
                                {
                                    if (maskedMask[0, yy, xx] == LabelMaskValueOverlap)
                                    {
                                        nextImage.Enqueue(new IntegerPoint(xx, yy));
                                    }
                                }
                            }
                        }
                    }
                }
                // The padding was written into the memory copy. Copying it back gives the stored
                // GPU label mask, which is passed to UpdateBlendMask, the same padded labels.
                if (processingInfo.GpuInput)
                {
                    // ReSharper disable once PossibleNullReferenceException
                    pictureMask.CopyTo(_pictureMask, processingOptions);
                }
                if (DebugUtils.GetLevel(typeof(MaskMaker)) == DebugLevel.VeryDetailed)
                {
                    // ReSharper disable once PossibleNullReferenceException
                    pictureMask.SaveFile(
                        String.Format(DebugMessages.ImagePostDebugPath_S_I, DebugUtils.Path, _nodeIndex),
                        CommonImageFormats.Png,
                        BitDepth.Bpp8);
                }
            }
            // The blend mask is full-image size and has the image's bit depth, which picks one of
            // the three constant sets.
            SpatialPicture pictureBlendMask = new SpatialPicture(
                ColorSpace.Gray, _pictureImage.BitDepth, width, height);
            // Canvas and CanvasPadding get the canvas value, and Image and ImagePadding get the
            // image value. Background and Overlap pixels are not written here, so the overlap is
            // left for UpdateBlendMask. A bit depth other than the three cases writes nothing.
            switch (_pictureImage.BitDepth)
            {
                case BitDepth.Bpp8:
                {
                    Byte[,,] blendMask = (Byte[,,])pictureBlendMask.Data;
                    for (Int32 y = 0; y < height; y++)
                    {
                        for (Int32 x = 0; x < width; x++)
                        {
                            UInt16 v = mask[0, y, x];
                            switch (v)
                            {
                                case LabelMaskValueCanvasPadding:
                                case LabelMaskValueCanvas:
                                    blendMask[0, y, x] = BlendMaskValueCanvas8;
                                    break;
                                case LabelMaskValueImagePadding:
                                case LabelMaskValueImage:
                                    blendMask[0, y, x] = BlendMaskValueImage8;
                                    break;
                            }
                        }
                    }
                }
                    break;
                case BitDepth.Bpp16:
                {
                    UInt16[,,] blendMask = (UInt16[,,])pictureBlendMask.Data;
                    for (Int32 y = 0; y < height; y++)
                    {
                        for (Int32 x = 0; x < width; x++)
                        {
                            UInt16 v = mask[0, y, x];
                            switch (v)
                            {
                                case LabelMaskValueCanvasPadding:
                                case LabelMaskValueCanvas:
                                    blendMask[0, y, x] = BlendMaskValueCanvas16;
                                    break;
                                case LabelMaskValueImagePadding:
                                case LabelMaskValueImage:
                                    blendMask[0, y, x] = BlendMaskValueImage16;
                                    break;
                            }
                        }
                    }
                }
                    break;
                case BitDepth.Bpp32:
                {
                    Single[,,] blendMask = (Single[,,])pictureBlendMask.Data;
                    for (Int32 y = 0; y < height; y++)
                    {
                        for (Int32 x = 0; x < width; x++)
                        {
                            UInt16 v = mask[0, y, x];
                            switch (v)
                            {
                                case LabelMaskValueCanvasPadding:
                                case LabelMaskValueCanvas:
                                    blendMask[0, y, x] = BlendMaskValueCanvas32;
                                    break;
                                case LabelMaskValueImagePadding:
                                case LabelMaskValueImage:
                                    blendMask[0, y, x] = BlendMaskValueImage32;
                                    break;
                            }
                        }
                    }
                }
                    break;
            }
            // With GPU input, the blend mask is moved to the GPU, and the memory version is
            // disposed once the relocated copy exists.
            if (processingInfo.GpuInput)
            {
                // ReSharper disable once PossibleNullReferenceException
                _pictureBlendMask = pictureBlendMask.RelocateNew(
                    PictureLocation.Gpu, processingOptions);
                pictureBlendMask.Dispose();
            }
            else
            {
                _pictureBlendMask = pictureBlendMask;
            }
            // Segments are passed in array order. The index c is the label minus one when
            // segmentation is on, or 0 for the single whole-overlap segment.
            for (Int32 c = 0; c < segments.Length; c++)
            {
                UpdateBlendMask(
                    maskMakerInfo,
                    _nodeIndex,
                    c,
                    _pictureImage,
                    _pictureCanvas,
                    _pictureMask,
                    _pictureBlendMask,
                    segments[c],
                    processingOptions,
                    processingInfo);
            }
            // At Detailed or higher, the image, canvas and finished blend mask are saved as 8-bit
            // PNGs named by node index. With GPU input, temporary memory copies are used and then
            // disposed.
            if (DebugUtils.GetLevel(typeof(MaskMaker)) >= DebugLevel.Detailed)
            {
                SpatialPicture pictureDebugImage;
                SpatialPicture pictureDebugCanvas;
                SpatialPicture pictureDebugBlendMask;
                if (processingInfo.GpuInput)
                {
                    // ReSharper disable once PossibleNullReferenceException
                    pictureDebugImage = _pictureImage.RelocateNew(
                        PictureLocation.Memory, processingOptions);
                    // ReSharper disable once PossibleNullReferenceException
                    pictureDebugCanvas = _pictureCanvas.RelocateNew(
                        PictureLocation.Memory, processingOptions);
                    // ReSharper disable once PossibleNullReferenceException
                    pictureDebugBlendMask = _pictureBlendMask.RelocateNew(
                        PictureLocation.Memory, processingOptions);
                }
                else
                {
                    pictureDebugImage = _pictureImage;
                    pictureDebugCanvas = _pictureCanvas;
                    pictureDebugBlendMask = _pictureBlendMask;
                }
                // ReSharper disable once PossibleNullReferenceException
                // ReSharper disable once AssignNullToNotNullAttribute
                pictureDebugImage.SaveFile(
                    String.Format(DebugMessages.ImageDebugPath_S_I, DebugUtils.Path, _nodeIndex),
                    CommonImageFormats.Png,
                    BitDepth.Bpp8);
                pictureDebugCanvas.SaveFile(
                    String.Format(DebugMessages.ImagePreDebugPath_S_I, DebugUtils.Path, _nodeIndex),
                    CommonImageFormats.Png,
                    BitDepth.Bpp8);
                pictureDebugBlendMask.SaveFile(
                    String.Format(DebugMessages.ImageMaskDebugPath_S_I, DebugUtils.Path, _nodeIndex),
                    CommonImageFormats.Png,
                    BitDepth.Bpp8);
                if (processingInfo.GpuInput)
                {
                    // ReSharper disable once PossibleNullReferenceException
                    pictureDebugImage.Dispose();
                    // ReSharper disable once PossibleNullReferenceException
                    pictureDebugCanvas.Dispose();
                    // ReSharper disable once PossibleNullReferenceException
                    pictureDebugBlendMask.Dispose();
                }
            }
            // This releases the memory copy of the label mask made at the start. The stored
            // _pictureMask itself is left with the caller.
            if (processingInfo.GpuInput)
            {
                // ReSharper disable once PossibleNullReferenceException
                pictureMask.Dispose();
            }
        }

        #region Public Properties

        /// <summary>
        /// This is null until Run has completed once, and each Run replaces it with a new picture.
        /// With GPU input, it lives on the GPU.
        /// </summary>
        public SpatialPicture PictureBlendMask
        {
            get { return _pictureBlendMask; }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// These fields hold the values from SetInput, which Run reads. Run does not change them,
        /// except that the contents of _pictureMask are overwritten when padding is applied.
        /// </summary>
        private Int32 _nodeIndex;
        private SpatialPicture _pictureImage;
        private SpatialPicture _pictureCanvas;
        private SpatialPicture _pictureMask;
        private IntegerBounds _overlapBounds;
        private SpatialPicture _pictureBlendMask;
        /// <summary>
        /// SetInput sets this flag and Run checks it. Nothing in Run clears it.
        /// </summary>
        private Boolean _inputChanged;

        #endregion
    }
}
