/*
 * Estimates the translation between two pictures by scoring a grid of candidate shifts and taking
 * the best one. SetInput stores references to the pictures, optional weights and a node index
 * pair, and must be called first because Run checks for it. Run filters the requested matching
 * areas down to this pair and optionally crops the template and downsamples both pictures, working
 * on GPU copies when asked. It can turn the pictures into gradients, then has the subclass's
 * MatchTemplate fill one error map per area. The lowest cell in each map gives a shift, and the
 * medians of those shifts become TemplateShift and TemplateError, with the maps kept for
 * GetErrorPicture.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Base.Math;
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Debug;
using CalneDor.Core.Jobs;
using CalneDor.Licensing;

namespace CalneDor.Stitching.DirectAlignment
{
    /// <summary>
    /// Base class for matching corresponding bounds in a pair of images. </summary>
    public abstract class TemplateMatching : SimpleJob
    {
        // COMMON

        #region Construction

        /// <summary>
        /// Internal constructor. </summary>
        protected TemplateMatching()
        {
        }

        /// <summary>
        /// License-related constructor. </summary>
        static TemplateMatching()
        {
            // A static constructor runs once before the type is first used, so this check comes
            // before any instance is built and before any static member runs, FromType included.
            Licensing.Checks.CheckLicense(60);
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Creates a template matching method of the given type. </summary>
        public static TemplateMatching FromType(TemplateMatchingType type)
        {
            // Each known matching type maps to a new instance of its subclass. Any other value,
            // such as an integer cast to the enum, throws instead of returning null.
            switch (type)
            {
                case TemplateMatchingType.SumSquaredDifferences:
                    return new SsdTemplateMatching();

                case TemplateMatchingType.NormalizedCrossCorrelation:
                    return new NccTemplateMatching();

                default:
                    throw new ApplicationException(string.Format(
                        "Unsupported matching type: {0}.", type));
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// If the method has been recently run, the node index of the main source image. </summary>
        public int NodeIndexImage
        {
            get
            {
                return mNodeIndexImage;
            }
        }

        /// <summary>
        /// If the method has been recently run, the node index of the subsidiary source image. </summary>
        public int NodeIndexTemplate
        {
            get
            {
                return mNodeIndexTemplate;
            }
        }

        /// <summary>
        /// If the method has been recently run, the copy of the main source image
        /// stored in the internal representation. </summary>
        public SpatialPicture PictureImage
        {
            get
            {
                return mPictureImage;
            }
        }

        /// <summary>
        /// If the method has been recently run, the copy of the subsidiary source image
        /// stored in the internal representation. </summary>
        public SpatialPicture PictureTemplate
        {
            get
            {
                return mPictureTemplate;
            }
        }

        /// <summary>
        /// If the method has been recently run, the copy of the main source image per pixel weighting 
        /// factors stored in the internal representation. </summary>
        public SpatialPicture PictureWeightImage
        {
            get
            {
                return mPictureWeightImage;
            }
        }

        /// <summary>
        /// If the method has been recently run, the copy of the subsidiary source image per pixel weighting 
        /// factors stored in the internal representation. </summary>
        public SpatialPicture PictureWeightTemplate
        {
            get
            {
                return mPictureWeightTemplate;
            }
        }

        /// <summary>
        /// Gets the median of the minimum matching errors measured on the downsampled representations of the input images. </summary>
        public double TemplateError
        {
            // Stays 0.0 until a run finds at least one error map, and is reset to 0.0 by a run
            // that finds none. It is the median of the per-area minima in downsampled units and is
            // not rescaled.
            get
            {
                return mError;
            }
        }

        /// <summary>
        /// If the method has been recently run, the result of the method. </summary>
        public FloatingPoint TemplateShift
        {
            get
            {
                // Given in full-resolution pixels because Run multiplies the median shifts by the
                // downsampling factors. For example, a median of 3 at factor 4 is reported as 12.
                return mShift;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Provides a picture representation of a selected computed template matching error map. </summary>
        /// <param name="chunkIndex">Matching bounds collection index.</param>
        public SpatialPicture GetErrorPicture(int chunkIndex = 0)
        {
            // The index is checked against the number of error maps from the last run. Before any
            // run that array is empty.
            Core.Checks.CheckBounds(chunkIndex, 0, mErrorChunks.GetLength(0), false);

            var m = mErrorChunks[chunkIndex];
            if (m == null)
            {
                return null;
            }

            // Error maps are indexed [row, column], so dimension 1 is the width. Each cell of the
            // search grid becomes one pixel of an 8-bit gray picture, and the caller owns the
            // returned picture; Run's debug dump disposes it after saving.
            int w = m.GetLength(1), h = m.GetLength(0);
            var picture = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp8, w, h);
            picture.FromDoubleArray(m, true);

            return picture;
        }

        /// <summary>
        /// Sets input images. The images themselves are not copied but just referenced. </summary>
        /// <param name="pictureImage">Main source picture.</param>
        /// <param name="pictureTemplate">Subsidiary source picture.</param>
        /// <param name="nodeIndexImage">Node index of the main source image.</param>
        /// <param name="nodeIndexTemplate">Node index of the subsidiary source image.</param>
        public void SetInput(
            SpatialPicture pictureImage, SpatialPicture pictureTemplate,
            int nodeIndexImage = 0, int nodeIndexTemplate = 1)
        {
            // Passes null for both weights, which meets the full overload's rule that the two
            // weight pictures are either both given or both absent.
            SetInput(pictureImage, pictureTemplate, null, null, nodeIndexImage, nodeIndexTemplate);
        }

        /// <summary>
        /// Sets input images with per-pixel weighting factors. 
        /// The images themselves are not copied but just referenced. </summary>
        /// <param name="pictureImage">Main source picture.</param>
        /// <param name="pictureTemplate">Subsidiary source picture.</param>
        /// <param name="pictureWeightImage">Weights corresponding to <paramref name="pictureImage"/>.</param>
        /// <param name="pictureWeightTemplate">Weights corresponding to <paramref name="pictureTemplate"/>.</param>
        /// <param name="nodeIndexImage">Node index of the main source image.</param>
        /// <param name="nodeIndexTemplate">Node index of the subsidiary source image.</param>
        /// <remarks>Weight pictures can be null to switch off pixel weighting. </remarks>
        public void SetInput(
            SpatialPicture pictureImage, SpatialPicture pictureTemplate,
            SpatialPicture pictureWeightImage, SpatialPicture pictureWeightTemplate,
            int nodeIndexImage = 0, int nodeIndexTemplate = 1)
        {
            // The main picture must be 8 bits per component. The template only has to be a valid
            // picture, but the next check requires the two to agree in every compared property
            // except location.
            Base.Checks.CheckPicture(pictureImage, BitDepth.Bpp8);
            Base.Checks.CheckPicture(pictureTemplate, true);
            Core.Checks.CheckTrue(pictureImage.IsCompatibleWith(pictureTemplate, PictureComparisons.All
                & ~PictureComparisons.Location));
            // Weights come as a pair. If the image weight is given, both weights are checked
            // against each other and the image weight must have the image's size; if it is null,
            // the template weight must be null as well.
            if (pictureWeightImage != null)
            {
                Base.Checks.CheckPicture(pictureWeightImage, true);
                Base.Checks.CheckPicture(pictureWeightTemplate, true);
                Core.Checks.CheckTrue(pictureWeightImage.IsCompatibleWith(pictureWeightTemplate, PictureComparisons.All
                    & ~PictureComparisons.Location));

                Core.Checks.CheckTrue(pictureImage.IsCompatibleWith(pictureWeightImage, PictureComparisons.Size));
            }
            else
            {
                Core.Checks.CheckTrue(pictureWeightTemplate == null);
            }
            // The indices must be non-negative and different, as the defaults 0 and 1 are. Run
            // uses them to pick out the matching areas whose node pairs name this image and
            // template.
            Core.Checks.CheckTrue(nodeIndexImage >= 0);
            Core.Checks.CheckTrue(nodeIndexTemplate >= 0);
            Core.Checks.CheckNotEqual(nodeIndexImage, nodeIndexTemplate);

            // Only references are stored. Run compares its working pictures with these references
            // before disposing anything, so the caller keeps ownership of these pictures.
            mPictureImage = pictureImage;
            mPictureTemplate = pictureTemplate;
            mPictureWeightImage = pictureWeightImage;
            mPictureWeightTemplate = pictureWeightTemplate;

            mNodeIndexImage = nodeIndexImage;
            mNodeIndexTemplate = nodeIndexTemplate;
            // The flag is never cleared, so later runs reuse these inputs until SetInput is called
            // again.
            mInputSet = true;
        }

        #endregion

        // GENERAL PURPOSE PROTECTED METHODS

        #region General Purpose Protected Methods

        /// <summary>
        /// Override this method to initialize a derived class. </summary>
        protected virtual void Initialize(Picture pictureImage, Picture pictureTemplate)
        {
        }

        #endregion

        // POLYMORPHISM SUPPORT

        #region Type

        /// <summary>
        /// Gets the matching type. </summary>
        public abstract TemplateMatchingType Type
        {
            get;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Override this method to match the bounds. </summary>
        /// <param name="processingInfo">Specifies whether GPU acceleration is applicable.</param>
        protected abstract void MatchTemplate(
            PictureData pictureDataImage, PictureData pictureDataTemplate, 
            PictureData pictureDataWeightImage, PictureData pictureDataWeightTemplate,
            IntegerBounds imageBounds, IntegerBounds templateBounds, 
            IntegerPoint initialPositionImage, IntegerSize searchSize, double[,] dataError, 
            GpuProcessingInfo processingInfo);
                
        #endregion

        // JOB EXECUTION

        #region Job Execution

        /// <summary>
        /// Matches the bounds. </summary>
        /// <remarks>The main picture must be 8 bit per component.</remarks>
        /// <param name="data">Settings.</param>
        protected override void Run(object data)
        {
            // The job data must be TemplateMatchingData, and SetInput must already have been
            // called.
            Core.Checks.CheckType(data, typeof(TemplateMatchingData), false);
            Core.Checks.CheckTrue(mInputSet);

            var matchingData = (TemplateMatchingData)data;

            // Prepare the variables

            var boundsImage = new IntegerBounds(PictureImage.Size);
            // All bounds below start in full-resolution pixel coordinates of each picture.
            var boundsTemplate = new IntegerBounds(PictureTemplate.Size);
            // A zero crop rectangle means the template is used whole. Downsampling is an integer
            // factor per axis, and 1 x 1 means full resolution.
            var cropBounds = matchingData.CropBounds;
            var downsampling = matchingData.Downsampling;

            // Get the bounds to match
            
            var matchingBounds = matchingData.MatchingBounds.Where(b => InvolvesSelectedImages(b)).ToList();
            // If no supplied area concerns this node pair, or none was supplied, the whole image
            // is matched against the whole template as a single chunk.
            if (!matchingBounds.Any())
            {
                matchingBounds = new List<TemplateMatchingBounds>(new[] { new TemplateMatchingBounds(boundsImage, boundsTemplate) });
            }

            // The count is taken before rescaling. The later Select keeps one entry per area, so
            // this count sizes mErrorChunks and indexes matchingBounds in every later loop.
            int boundsCount = matchingBounds.Count;
  
            foreach (var match in matchingBounds)
            {
                // Every area must lie inside its own full-resolution picture, and a crop rectangle
                // must lie inside the template.
                Core.Checks.CheckTrue(boundsImage.Contains(match.ImageBounds));
                Core.Checks.CheckTrue(boundsTemplate.Contains(match.TemplateBounds));
            }
            if (!cropBounds.IsZero)
            {
                Core.Checks.CheckTrue(boundsTemplate.Contains(cropBounds));
            }

            // Each factor must be smaller than the picture on that axis; for example, a factor of
            // 4 needs a width of at least 5. With a crop, the template limit is the crop
            // rectangle, since that becomes the template's size.
            Core.Checks.CheckTrue(downsampling.Width < boundsImage.Width && downsampling.Height < boundsImage.Height);

            if (cropBounds.IsZero)
            {
                Core.Checks.CheckTrue(downsampling.Width < boundsTemplate.Width && downsampling.Height < boundsTemplate.Height);
            }
            else
            {
                Core.Checks.CheckTrue(downsampling.Width < cropBounds.Width && downsampling.Height < cropBounds.Height);
            }

            // GetProcessingInfo may adjust the options and decides whether the GPU is used. The
            // WithoutLock copy is the one passed to calls made inside GpuProvider.Launch blocks.
            var options = ProcessingOptions;
            PictureImage.GetProcessingInfo(ref options, out GpuProcessingInfo processingInfo);
            var unlockedOptions = options.WithoutLock();

            SpatialPicture imageSource, templateSource, weightImageSource, weightTemplateSource;

            // When the input has to be converted, GPU copies are made of the pictures, and of the
            // weights only if they are present. These copies are freed right after downsampling or
            // cropping, or at the end of Run when they are used directly.
            if (processingInfo.ConvertInput)
            {
                imageSource = null;
                templateSource = null;
                weightImageSource = null;
                weightTemplateSource = null;

                GpuProvider.Launch(options, processingInfo, () =>
                {
                    imageSource = PictureImage.RelocateNew(PictureLocation.Gpu, unlockedOptions);
                    templateSource = PictureTemplate.RelocateNew(PictureLocation.Gpu, unlockedOptions);

                    if (PictureWeightImage != null)
                    {
                        weightImageSource = PictureWeightImage.RelocateNew(PictureLocation.Gpu, unlockedOptions);
                        weightTemplateSource = PictureWeightTemplate.RelocateNew(PictureLocation.Gpu, unlockedOptions);
                    }
                });
            }
            else
            {
                imageSource = PictureImage;
                templateSource = PictureTemplate;
                weightImageSource = PictureWeightImage;
                weightTemplateSource = PictureWeightTemplate;
            }

            Picture imageResult, templateResult;
            SpatialPicture pictureWeightImage, pictureWeightTemplate;

            // With no crop and a 1 x 1 factor, the sources and the original bounds are used as
            // they are, so no coordinate rescaling is needed.
            if (cropBounds.IsZero && downsampling.Width == 1 && downsampling.Height == 1)
            {
                imageResult = imageSource;
                templateResult = templateSource;
                pictureWeightImage = weightImageSource;
                pictureWeightTemplate = weightTemplateSource;
            }
            else
            {
                // Only the template is cropped; the image always gets IntegerBounds.Zero. Each
                // call returns a new picture that Run must dispose.
                imageResult = ConvertInputPicture(imageSource, IntegerBounds.Zero, downsampling, options, processingInfo);
                templateResult = ConvertInputPicture(templateSource, cropBounds, downsampling, options, processingInfo);
                if (weightImageSource != null)
                {
                    pictureWeightImage = ConvertInputPicture(weightImageSource,
                        IntegerBounds.Zero, downsampling, ProcessingOptions, processingInfo);
                    pictureWeightTemplate = ConvertInputPicture(weightTemplateSource,
                        cropBounds, downsampling, ProcessingOptions, processingInfo);
                }
                else
                {
                    pictureWeightImage = null;
                    pictureWeightTemplate = null;
                }

                // Normalize the bounds

                matchingBounds = matchingBounds.Select(bounds =>
                {
                    IntegerBounds boundsResizedImage = bounds.ImageBounds;
                    IntegerBounds boundsResizedTemplate = bounds.TemplateBounds;
                    IntegerPoint vectorResized = bounds.InitialPosition;
                    IntegerInterval xResized = bounds.HorizontalShifts;
                    IntegerInterval yResized = bounds.VerticalShifts;

                    if (!matchingData.CropBounds.IsZero)
                    {
                        // The crop is applied to the template area only, since the image is never
                        // cropped. The area is intersected with the crop rectangle and moved into
                        // the cropped picture's coordinates before downsampling.
                        boundsResizedTemplate = boundsResizedTemplate.Intersect(matchingData.CropBounds);
                        // Moves the template area into the cropped picture's coordinates. For
                        // example, with a crop at (100, 50), the area (120, 60)-(300, 200) becomes
                        // (20, 10)-(200, 150).
                        boundsResizedTemplate = new IntegerBounds(
                            boundsResizedTemplate.Left - matchingData.CropBounds.Left,
                            boundsResizedTemplate.Top - matchingData.CropBounds.Top,
                            boundsResizedTemplate.Right - matchingData.CropBounds.Left,
                            boundsResizedTemplate.Bottom - matchingData.CropBounds.Top);
                    }

                    // C# integer division truncates toward zero, and the right and bottom edges
                    // are capped at the last pixel of the downsampled picture. For example, with
                    // factor 4 an image right edge of 999 becomes 249, limited by Width - 1, and a
                    // shift interval of -37..37 becomes -9..9.
                    if (downsampling.Width != 1 || downsampling.Height != 1)
                    {
                        boundsResizedImage = new IntegerBounds(
                            boundsResizedImage.Left / downsampling.Width,
                            boundsResizedImage.Top / downsampling.Height,
                            Math.Min(boundsResizedImage.Right / downsampling.Width, imageResult.Width - 1),
                            Math.Min(boundsResizedImage.Bottom / downsampling.Height, imageResult.Height - 1));

                        boundsResizedTemplate = new IntegerBounds(
                            boundsResizedTemplate.Left / downsampling.Width,
                            boundsResizedTemplate.Top / downsampling.Height,
                            Math.Min(boundsResizedTemplate.Right / downsampling.Width, templateResult.Width - 1),
                            Math.Min(boundsResizedTemplate.Bottom / downsampling.Height, templateResult.Height - 1));

                        // The initial position is scaled the same way and clamped inside the
                        // downsampled image so that the search starts in range.
                        vectorResized = new IntegerPoint(
                            Math.Min(vectorResized.X / downsampling.Width, imageResult.Width - 1),
                            Math.Min(vectorResized.Y / downsampling.Height, imageResult.Height - 1));

                        xResized = new IntegerInterval(xResized.Minimum / downsampling.Width, xResized.Maximum / downsampling.Width);
                        yResized = new IntegerInterval(yResized.Minimum / downsampling.Height, yResized.Maximum / downsampling.Height);
                    }

                    // Node pairs are carried over unchanged; only geometry is rescaled.
                    return new TemplateMatchingBounds(boundsResizedImage, boundsResizedTemplate,
                        vectorResized, xResized, yResized, bounds.NodePairs);
                }).ToList();

                // Once new cropped or downsampled pictures exist, the full-resolution GPU copies
                // are no longer needed and are freed here.
                if (processingInfo.ConvertInput)
                {
                    GpuProvider.Launch(options, processingInfo, () =>
                    {
                        imageSource.Dispose(unlockedOptions);
                        templateSource.Dispose(unlockedOptions);
                        weightImageSource?.Dispose(unlockedOptions);
                        weightTemplateSource?.Dispose(unlockedOptions);
                    });
                }
            }

            // Both gradient formats turn the two pictures into gradient pictures with one set of
            // properties built from the image. They then jump with goto into the Spatial case,
            // which does the matching for all three formats.
            var format = matchingData.Format;
            switch (format)
            {
                case TemplateMatchingFormat.GradientMagnitude:
                case TemplateMatchingFormat.GradientVector:

                    var propertiesGradient = new GradientPictureProperties(imageResult.GetProperties())
                    {
                        Format = matchingData.Format == TemplateMatchingFormat.GradientMagnitude
                        ? GradientFormat.Magnitude : GradientFormat.Vector,
                    };

                    var gradientPictureImage = (GradientPicture)imageResult.Convert(PictureDomain.Gradient, propertiesGradient);
                    var gradientPictureTemplate = (GradientPicture)templateResult.Convert(PictureDomain.Gradient, propertiesGradient);

                    // The pre-gradient pictures are released unless they are the caller's own.
                    // Testing only the image is enough because both results always come from the
                    // same branch above.
                    if (!object.ReferenceEquals(imageResult, PictureImage))
                    {
                        imageResult.Dispose(options);
                        templateResult.Dispose(options);
                    }

                    imageResult = gradientPictureImage;
                    templateResult = gradientPictureTemplate;
       
                    goto case TemplateMatchingFormat.Spatial;

                case TemplateMatchingFormat.Spatial:

                    // At a high debug level the working pictures are saved as BMP files under
                    // DebugUtils.Path, named by node indices. Gradient vectors are saved one file
                    // per plane, other formats as one representative picture each, and weights are
                    // normalized and moved to main memory first if the input is on the GPU.
                    if (DebugUtils.GetLevel(typeof(TemplateMatching)) >= DebugLevel.High)
                    {
                        if (matchingData.Format == TemplateMatchingFormat.GradientVector)
                        {
                            var spatialPictureImage = (SpatialPicture)imageResult.Convert(PictureDomain.Spatial);
                            var spatialPictureTemplate = (SpatialPicture)templateResult.Convert(PictureDomain.Spatial);

                            for (int n = 0; n < imageResult.Planes; n++)
                            {
                                var planeImage = spatialPictureImage.ExtractPlane(n);
                                var planeTemplate = spatialPictureTemplate.ExtractPlane(n);

                                planeImage.SaveFile(string.Format("{0}\\{1}_{2}_{3}_i.bmp",
                                    DebugUtils.Path, NodeIndexImage, NodeIndexTemplate, n));

                                planeTemplate.SaveFile(string.Format("{0}\\{1}_{2}_{3}_t.bmp",
                                    DebugUtils.Path, NodeIndexImage, NodeIndexTemplate, n));

                                planeImage.Dispose(options);
                                planeTemplate.Dispose(options);
                            }

                            spatialPictureImage.Dispose(options);
                            spatialPictureTemplate.Dispose(options);
                        }
                        else
                        {
                            var representativePictureImage = imageResult.ToRepresentativePicture(options);
                            var representativePictureTemplate = templateResult.ToRepresentativePicture(options);

                            representativePictureImage.SaveFile(string.Format("{0}\\{1}_{2}_i.bmp",
                                DebugUtils.Path, NodeIndexImage, NodeIndexTemplate));

                            representativePictureTemplate.SaveFile(string.Format("{0}\\{1}_{2}_t.bmp",
                                DebugUtils.Path, NodeIndexImage, NodeIndexTemplate));

                            representativePictureImage.Dispose(options);
                            representativePictureTemplate.Dispose(options);
                        }

                        if (pictureWeightImage != null)
                        {
                            var normalizedPictureWeightImage = pictureWeightImage.Normalize(options);
                            var normalizedPictureWeightTemplate = pictureWeightTemplate.Normalize(options);

                            if (processingInfo.GpuInput)
                            {
                                normalizedPictureWeightImage.Relocate(PictureLocation.Memory, options, false);
                                normalizedPictureWeightTemplate.Relocate(PictureLocation.Memory, options, false);
                            }

                            normalizedPictureWeightImage.SaveFile(string.Format("{0}\\{1}_{2}_wi.bmp",
                                DebugUtils.Path, NodeIndexImage, NodeIndexTemplate));

                            normalizedPictureWeightTemplate.SaveFile(string.Format("{0}\\{1}_{2}_wt.bmp",
                                DebugUtils.Path, NodeIndexImage, NodeIndexTemplate));

                            if (processingInfo.GpuInput)
                            {
                                normalizedPictureWeightImage.Dispose(options);
                                normalizedPictureWeightTemplate.Dispose(options);
                            }
                        }
                    }

                    // Each run replaces the previous error maps. Initialize receives the final
                    // working pictures before any MatchTemplate call, so subclasses can prepare
                    // per-run state.
                    mErrorChunks = new double[boundsCount][,];
                    Initialize(imageResult, templateResult);

                    PictureData pictureDataImage, pictureDataTemplate, pictureDataWeightImage, pictureDataWeightTemplate;

                    // The raw data is taken by casting to the picture type of the chosen domain,
                    // which the conversion above produced.
                    switch (matchingData.Format)
                    {
                        case TemplateMatchingFormat.GradientMagnitude:
                        case TemplateMatchingFormat.GradientVector:
                            
                            pictureDataImage = ((GradientPicture)imageResult).PictureData;
                            pictureDataTemplate = ((GradientPicture)templateResult).PictureData;
                            break;

                        case TemplateMatchingFormat.Spatial:
                            
                            pictureDataImage = ((SpatialPicture)imageResult).PictureData;
                            pictureDataTemplate = ((SpatialPicture)templateResult).PictureData;
                            break;

                        default:
                            throw new ApplicationException(string.Format(
                                "Unsupported matching interface: {0}.", matchingData.Format));
                    }

                    // Null weight data is passed when there are no weight pictures, which per the
                    // SetInput remarks switches pixel weighting off.
                    if (pictureWeightImage != null)
                    {
                        pictureDataWeightImage = pictureWeightImage.PictureData;
                        pictureDataWeightTemplate = pictureWeightTemplate.PictureData;
                    }
                    else
                    {
                        pictureDataWeightImage = null;
                        pictureDataWeightTemplate = null;
                    }

                    for (int chunkIndex = 0; chunkIndex < boundsCount; chunkIndex++)
                    {
                        var chunk = matchingBounds[chunkIndex];
                        var chunkBoundsImage = chunk.ImageBounds;
                        var chunkBoundsTemplate = chunk.TemplateBounds;

                        // The error map has one cell per candidate shift. The start position
                        // passed is the initial position plus the minimum shifts; for example,
                        // with position (40, 30) and shifts -5..5, MatchTemplate starts at (35,
                        // 25) and cell x = 7 stands for a horizontal shift of +2.
                        var searchSize = new IntegerSize(
                            chunk.HorizontalShifts.Range, chunk.VerticalShifts.Range);

                        // Allocated here and filled in place by the subclass, then kept so that
                        // GetErrorPicture and the debug dump can read it.
                        var dataError = new double[searchSize.Height, searchSize.Width];
                        
                        MatchTemplate(pictureDataImage, pictureDataTemplate, pictureDataWeightImage, pictureDataWeightTemplate,
                            chunkBoundsImage, chunkBoundsTemplate,
                            new IntegerPoint(chunk.InitialPosition.X + chunk.HorizontalShifts.Minimum,
                            chunk.InitialPosition.Y + chunk.VerticalShifts.Minimum), 
                            searchSize, dataError, processingInfo);

                        mErrorChunks[chunkIndex] = dataError;
                    }

                    var shiftsX = new List<double>(boundsCount);
                    var shiftsY = new List<double>(boundsCount);
                    var shiftsError = new List<double>(boundsCount);

                    // Row-major argmin: the strict < keeps the first cell on ties. If no value is
                    // below double.MaxValue, for example all NaN, cell (0, 0) wins. The winning
                    // index plus the interval minimum gives the shift in downsampled pixels.
                    for (int chunkIndex = 0; chunkIndex < boundsCount; chunkIndex++)
                    {
                        double[,] errors = mErrorChunks[chunkIndex];
                        if (errors != null)
                        {
                            int w = errors.GetLength(1), h = errors.GetLength(0);

                            double min = double.MaxValue;
                            int mx = 0, my = 0;
                            for (int y = 0; y < h; y++)
                            {
                                for (int x = 0; x < w; x++)
                                {
                                    double error = errors[y, x];
                                    if (error < min)
                                    {
                                        min = error; mx = x; my = y;
                                    }
                                }
                            }

                            var b = matchingBounds[chunkIndex];

                            shiftsX.Add(b.HorizontalShifts.Minimum + mx);
                            shiftsY.Add(b.VerticalShifts.Minimum + my);
                            shiftsError.Add(min);
                        }
                    }

                    // Medians are taken per axis across areas, so x and y may come from different
                    // areas. For example, x shifts 3, 4 and 10 at factor 4 give a median of 4,
                    // which becomes 16 pixels, while the error median is not scaled.
                    if (shiftsX.Any())
                    {
                        mError = shiftsError.Median();
                        mShift = new FloatingPoint(shiftsX.Median() * downsampling.Width,
                            shiftsY.Median() * downsampling.Height);
                    }
                    else
                    {
                        // When no error map exists, both results are zero, as they are before any
                        // run.
                        mError = 0.0;
                        mShift = FloatingPoint.Zero;
                    }

                    // Each area's error map is saved as a gray BMP with the area index in its
                    // name, and disposed right after.
                    if (DebugUtils.GetLevel(typeof(TemplateMatching)) >= DebugLevel.High)
                    {
                        for (int chunkIndex = 0; chunkIndex < boundsCount; chunkIndex++)
                        {
                            var errorPicture = GetErrorPicture(chunkIndex);
                            errorPicture.SaveFile(string.Format("{0}\\{1}_{2}_E{3}.bmp",
                                DebugUtils.Path, NodeIndexImage, NodeIndexTemplate, chunkIndex));
                            
                            errorPicture.Dispose();
                        }
                    }

                    // Frees every working picture Run made itself, judged by reference: crops,
                    // downsampled or gradient pictures, and GPU copies. The caller's pictures are
                    // left alone.
                    if (!object.ReferenceEquals(imageResult, PictureImage))
                    {
                        imageResult.Dispose(options);
                    }

                    if (!object.ReferenceEquals(templateResult, PictureTemplate))
                    {
                        templateResult.Dispose(options);
                    }

                    if (pictureWeightImage != null && !object.ReferenceEquals(pictureWeightImage, PictureWeightImage))
                    {
                        pictureWeightImage.Dispose(options);
                    }

                    if (pictureWeightTemplate != null && !object.ReferenceEquals(pictureWeightTemplate, PictureWeightTemplate))
                    {
                        pictureWeightTemplate.Dispose(options);
                    }

                    break;

                default:
                    // Reached only for a format value that none of the cases above names.
                    throw new ApplicationException(string.Format(
                        "Unsupported picture interface: {0}.", matchingData.Format));
            }
        }

        /// <summary>
        /// An area with no node pairs applies to every pair. Otherwise one of its pairs must equal
        /// (image, template) in that order, so the reversed pair (template, image) does not match.
        /// </summary>
        bool InvolvesSelectedImages(TemplateMatchingBounds bounds)
        {
            return !bounds.NodePairs.Any() || bounds.NodePairs.Any(p => IsSelectedImagesPair(p));
        }

        bool IsSelectedImagesPair(KeyValuePair<int, int> pair)
        {
            return pair.Key == NodeIndexImage && pair.Value == NodeIndexTemplate;
        }

        /// <summary>
        /// Returns a new picture that the caller owns. It crops, then downsamples and frees the
        /// intermediate crop; with neither step it returns a clone, so the caller can always
        /// dispose the result. On the GPU path the source is first copied to the GPU unless it is
        /// already there, and that copy is freed afterwards.
        /// </summary>
        static SpatialPicture ConvertInputPicture(SpatialPicture sourcePicture,
            IntegerBounds cropBounds, IntegerSize downsampleSize,
            ProcessingOptions processingOptions, GpuProcessingInfo gpuInfo)
        {
            Base.Checks.CheckPicture(sourcePicture, true);
            if (!cropBounds.IsZero)
            {
                Core.Checks.CheckTrue(new IntegerBounds(sourcePicture.Size).Contains(cropBounds));
            }
            // Downsample factors must be positive, since they are used as divisors here and in
            // Run's bounds rescaling.
            Core.Checks.CheckTrue(downsampleSize.IsPositive);

            SpatialPicture preparedPicture = null;
            bool cropNeeded = !cropBounds.IsZero;
            bool downsampleNeeded = downsampleSize.Width != 1 || downsampleSize.Height != 1;

            if (gpuInfo.UseGpu)
            {
                GpuProvider.Launch(processingOptions, gpuInfo, () =>
                {
                    var unlockedOptions = processingOptions.WithoutLock();
                    var picture = gpuInfo.GpuInput 
                        ? sourcePicture : sourcePicture.RelocateNew(PictureLocation.Gpu, unlockedOptions);

                    var cropped = cropNeeded ? picture.Crop(cropBounds, unlockedOptions) : picture;
                    if (downsampleNeeded)
                    {
                        preparedPicture = cropped.Downsample(downsampleSize.Width, downsampleSize.Height, unlockedOptions);

                        if (cropNeeded)
                        {
                            cropped.Dispose(unlockedOptions);
                        }
                    }
                    else if (cropNeeded)
                    {
                        preparedPicture = cropped;
                    }
                    else
                    {
                        preparedPicture = (SpatialPicture)cropped.Clone(unlockedOptions);
                    }

                    if (!gpuInfo.GpuInput)
                    {
                        picture.Dispose(unlockedOptions);
                    }
                });
            }
            else
            {
                var cropped = cropNeeded ? sourcePicture.Crop(cropBounds) : sourcePicture;
                if (downsampleNeeded)
                {
                    preparedPicture = cropped.Downsample(downsampleSize.Width, downsampleSize.Height);

                    if (cropNeeded)
                    {
                        cropped.Dispose();
                    }
                }
                else if (cropNeeded)
                {
                    preparedPicture = cropped;
                }
                else
                {
                    preparedPicture = (SpatialPicture)cropped.Clone();
                }
            }

            return preparedPicture;
        }

        #endregion

        // FIELDS

        #region Fields

        private bool mInputSet;
        private int mNodeIndexImage;
        private int mNodeIndexTemplate;
        private SpatialPicture mPictureImage;
        private SpatialPicture mPictureTemplate;
        private SpatialPicture mPictureWeightImage;
        private SpatialPicture mPictureWeightTemplate;
        private double mError;
        /// <summary>
        /// Starts as an empty array, so GetErrorPicture before any run fails its bounds check
        /// instead of dereferencing null.
        /// </summary>
        private double[][,] mErrorChunks = new double[0][,];
        private FloatingPoint mShift = FloatingPoint.Zero;

        #endregion
    }
}
