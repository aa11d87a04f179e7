namespace CalneDor.Stitching
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Linq;
    using System.Threading;

    /* Local Namespace Aliases */
    using Base = CalneDor.Base;
    using Core = CalneDor.Core;
    using Debug = CalneDor.Core.Debug;
    using Licensing = CalneDor.Licensing;

    /// <summary>
    /// When overridden in a derived class, provides functionality to detect scale, translation and rotation-invariant features in a <see cref="Picture"/>.
    /// </summary>
    public abstract class FeatureDetector : Core.Jobs.SimpleJob
    {
        /// <summary>
        /// The default size of the descriptor to visualize.
        /// </summary>
        private const int DefaultSize = 8;

        // event raised when a feature filter object needs to be created
        private FeatureFilterCreatedDelegate _featureFilterCreated;

        private List<Feature> _features = new List<Feature>();

        // the picture provider
        private readonly Base.PictureProvider _pictureProvider;

        // stores the owner
        private readonly MosaicGraphNode _graphNode;

        #region Properties (5)

        /// <summary>
        /// Gets a value indicating whether this <see cref="FeatureDetector"/> object has a default <see cref="FeatureDescriptor"/>.
        /// </summary>
        /// <value>
        /// <c>true</c> if this <see cref="FeatureDetector"/> object has a default <see cref="FeatureDescriptor"/>; <c>false</c> otherwise.
        /// </value>
        protected abstract bool HasDefaultDescriptor { get; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="FeatureDetector"/> object requires a picture to be pre-smoothed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this <see cref="FeatureDetector"/> object requires a picture to be pre-smoothed; <c>false</c> otherwise.
        /// </value>
        protected abstract bool RequiresPreSmooth { get; }

        /// <summary>
        /// Gets the <see cref="MosaicGraphNode"/> associated with this instance.
        /// </summary>
        /// <value>
        /// The <see cref="MosaicGraphNode"/> associated with this instance.
        /// </value>
        public MosaicGraphNode GraphNode
        {
            get
            {
                return this._graphNode;
            }
        }

        /// <summary>
        /// Gets the <see cref="List{T}"/> of <see cref="Feature"/> objects associated with this instance.
        /// </summary>
        /// <value>
        /// The <see cref="List{T}"/> of <see cref="Feature"/> objects associated with this instance.
        /// </value>
        public List<Feature> Features
        {
            get
            {
                return this._features;
            }

            private set
            {
                this._features = value;
            }
        }

        /// <inheritdoc />
        protected override CalneDor.Core.Jobs.ProcessingModes AllowedProcessingModes
        {
            get
            {
                return CalneDor.Core.Jobs.ProcessingModes.Cpu | CalneDor.Core.Jobs.ProcessingModes.OpenCl | CalneDor.Core.Jobs.ProcessingModes.CUDA;
            }
        }

        #endregion Properties

        #region Events (1)

        /// <summary>
        /// Occurs when a feature descriptor object needs to be created.
        /// </summary>
        public event FeatureFilterCreatedDelegate FeatureFilterCreated
        {
            add
            {
                // Lock-free subscribe: retry until no other thread has changed the delegate
                // between the read and the swap.
                FeatureFilterCreatedDelegate handler, curr;
                handler = this._featureFilterCreated;
                do
                {
                    curr = handler;
                    handler = System.Threading.Interlocked.CompareExchange(ref this._featureFilterCreated, (FeatureFilterCreatedDelegate)Delegate.Combine(curr, value), curr);
                }
                while (handler != curr);
            }

            remove
            {
                // Same compare-and-swap loop as add, so concurrent removals are not lost.
                FeatureFilterCreatedDelegate handler, curr;
                handler = this._featureFilterCreated;
                do
                {
                    curr = handler;
                    handler = System.Threading.Interlocked.CompareExchange(ref this._featureFilterCreated, (FeatureFilterCreatedDelegate)Delegate.Remove(curr, value), curr);
                }
                while (handler != curr);
            }
        }
        #endregion Events

        /// <summary>
        /// Initializes the <see cref="FeatureDetector"/> class.
        /// </summary>
        /// <exception cref="LicenseException">Invalid license.</exception>
        static FeatureDetector()
        {
            // Runs once, before the first detector is created; an invalid license makes the type
            // initializer fail for every later use.
            Licensing.Checks.CheckLicense(Licensing.Features.MosaicImageCreation);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureDetector"/> class.
        /// </summary>
        /// <param name="pictureProvider">The picture provider.</param>
        /// <param name="graphNode">The graph node that specifies stitching connectivity.</param>
        /// <exception cref="ArgumentNullException"><paramref name="pictureProvider"/> or <paramref name="graphNode"/> are <c>null</c>.</exception>
        protected FeatureDetector(Base.PictureProvider pictureProvider, MosaicGraphNode graphNode)
        {
            // Both are required because the detector keeps them as readonly fields for its whole
            // life.
            Core.Checks.CheckNotNull(pictureProvider);
            Core.Checks.CheckNotNull(graphNode);

            this._pictureProvider = pictureProvider;
            this._graphNode = graphNode;
        }

        /// <summary>
        /// When overridden in a derived class, detects the features of a picture.
        /// </summary>
        /// <param name="data">The data of processing.</param>
        /// <param name="indexNode">The index of the node associated with the picture.</param>
        /// <param name="pictureInput">The picture to detect the features in.</param>
        /// <param name="featureDescriptor">The feature descriptor to use.</param>
        /// <param name="featureDescriptorData">The data of the feature descriptor.</param>
        /// <param name="features">When this method returns, contains the detected features.</param>
        /// <returns><c>true</c> if the detection succeeded; <c>false</c> otherwise.</returns>
        protected abstract bool DetectFeatures(object data, int indexNode, Base.Pictures.SpatialPicture pictureInput, FeatureDescriptor featureDescriptor, FeatureDescriptorData featureDescriptorData, out List<Feature> features);

        /// <summary>
        /// Creates a <see cref="FeatureDetector"/> object of a given <see cref="FeatureDetectorType"/>.
        /// </summary>
        /// <remarks>
        /// The <see cref="FeatureDetectorType.Custom"/> type is not supported.
        /// </remarks>
        /// <param name="type">The type.</param>
        /// <param name="pictureProvider">The picture provider.</param>
        /// <param name="graphNode">The graph node.</param>
        /// <returns>
        /// A new instance of the <see cref="FeatureDetector"/> class.
        /// </returns>
        public static FeatureDetector FromType(FeatureDetectorType type, Base.PictureProvider pictureProvider, MosaicGraphNode graphNode)
        {
            // Custom detectors cannot be created by type; they are not handled here.
            Core.Checks.CheckNotEqual(type, FeatureDetectorType.Custom);
            Core.Checks.CheckNotNull(pictureProvider);
            Core.Checks.CheckNotNull(graphNode);

            switch (type)
            {
                case FeatureDetectorType.Harris:
                    return new HarrisFeatureDetector(pictureProvider, graphNode);

                default:
                    throw new ApplicationException(String.Format("Unknown feature detector type: {0}", type));
            }
        }

        /// <summary>
        /// Detects the features of the node's picture: the picture is loaded at the pre-scaling
        /// factor (not below the minimum size), made grayscale and, where the detector needs it,
        /// pre-smoothed; the features found are filtered by the data's feature filters and their
        /// locations brought back to the original picture size.
        /// </summary>
        /// <param name="data">A <see cref="FeatureDetectorData"/> object.</param>
        protected override void Run(object data)
        {
            Core.Checks.CheckType(data, typeof(FeatureDetectorData), false);
            var detectorData = (FeatureDetectorData)data;

            var size = this._graphNode.PictureSize;
            double scale = detectorData.PreScalingFactor;
            int shortSide = Math.Min(size.Width, size.Height);
            if (shortSide * scale < detectorData.PreScalingMinimumSize)
                scale = Math.Min(1.0, (double)detectorData.PreScalingMinimumSize / shortSide);

            var picture = (Base.Pictures.SpatialPicture)this._pictureProvider.LoadPicture(this._graphNode.Index, size, Base.ColorManagement.BitDepth.Bpp8, ref scale);
            Base.Pictures.SpatialPicture.ToGrayscale(ref picture);

            if (RequiresPreSmooth && detectorData.PreSmoothingSigma > 0)
            {
                var smoothed = new Base.Pictures.SpatialPicture(picture.ColorSpace, picture.BitDepth, picture.Width, picture.Height);
                var convolutionJob = Base.Imaging.Jobs.ConvolutionJob.FromConvolutionMethod(Base.Imaging.Jobs.ConvolutionMethod.Spatial1D);
                convolutionJob.CheckStopEvent += CheckStop;
                convolutionJob.SetInputPictures(picture);
                convolutionJob.SetOutputPictures(smoothed);
                convolutionJob.Start(new Base.Imaging.Jobs.ConvolutionJobData(
                    Base.Imaging.Jobs.ConvolutionKernel.Create(Base.Imaging.Jobs.ConvolutionKernelType.Gaussian2D, Base.Imaging.Jobs.ConvolutionKernel.GetRadius(detectorData.PreSmoothingSigma)), false));
                convolutionJob.CheckStopEvent -= CheckStop;
                picture.Dispose();
                picture = smoothed;
            }

            FeatureDescriptor featureDescriptor = HasDefaultDescriptor ? null : detectorData.CreateFeatureDescriptor();

            List<Feature> features;
            bool detected = DetectFeatures(data, this._graphNode.Index, picture, featureDescriptor, detectorData.FeatureDescriptorData, out features);
            int width = picture.Width, height = picture.Height;
            picture.Dispose();

            if (!detected || CheckStop())
            {
                UpdateStatus(CheckStop() ? Core.Jobs.JobStatus.Aborted : Core.Jobs.JobStatus.Error);
                return;
            }

            foreach (var info in detectorData.FeatureFilters)
            {
                if (features.Count == 0)
                    break;

                var filter = info.CreateFeatureFilter(this._pictureProvider);
                var created = this._featureFilterCreated;
                if (created != null)
                    created(filter, scale);
                features = filter.FilterFeatures(this._graphNode, features, scale, width, height);
            }

            foreach (var feature in features)
                feature.Location = new Point(feature.Location.X / scale, feature.Location.Y / scale);

            Features = features;
        }

        /// <summary>
        /// Checks whether the job should be stopped.
        /// </summary>
        /// <param name="job">The job associated with this instance.</param>
        /// <param name="e">A <see cref="JobStatusInfo"/> instance that contains information about the job status.</param>
        /// <returns><c>true</c> if the job has been cancelled; <c>false</c> otherwise.</returns>
        private bool CheckStop(Core.Jobs.Job job, Core.Jobs.JobStatusInfo e)
        {
            // The job and status arguments are ignored; only the base cancellation flag is
            // checked.
            return base.CheckStop();
        }

        /// <summary>
        ///  Debugs a <see cref="List{T}"/> of <see cref="Feature"/> objects.
        /// </summary>
        /// <param name="picture">The picture containing the features.</param>
        /// <param name="graphNode">The graph node that specifies stitching connectivity.</param>
        /// <param name="features">The features to visualize.</param>
        /// <param name="suffix">The suffix to use during saving.</param>
        /// <param name="defaultSize">Size of the descriptor to visualize.</param>
        protected static void DebugDrawFeatures(Base.Pictures.SpatialPicture picture, MosaicGraphNode graphNode, IEnumerable<Feature> features, string suffix, int defaultSize = DefaultSize)
        {
            Bitmap bitmap = picture.ToBitmap();
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;

                using (Pen blackPen = new Pen(Color.FromArgb(128, Color.Black), 3),
                    yellowPen = new Pen(Color.FromArgb(192, Color.GreenYellow), 1.5f))
                {
                    foreach (Feature feature in features)
                    {
                        float x = (float)feature.Location.X;
                        float y = (float)feature.Location.Y;
                        // Circle radius scales with the feature scale; the default size of 8 at
                        // scale 2 draws a radius of 16.
                        float size = (float)(defaultSize * feature.Scale);
                        double cos = Math.Cos(feature.Orientation);
                        double sin = Math.Sin(feature.Orientation);

                        // A wide translucent black stroke is drawn first so the thin yellow stroke
                        // on top stays visible on any background.
                        graphics.DrawLine(blackPen, x, y, x + (float)(size * cos), y + (float)(size * sin));
                        graphics.DrawEllipse(blackPen, x - size, y - size, size * 2, size * 2);

                        graphics.DrawLine(yellowPen, x, y, x + (float)(size * cos), y + (float)(size * sin));
                        graphics.DrawEllipse(yellowPen, x - size, y - size, size * 2, size * 2);
                    }
                }
            }

            // The file name uses the node index and the suffix, so a repeated call with the same
            // suffix overwrites the earlier image.
            bitmap.Save(Debug.DebugUtils.Path + String.Format(@"FeatureSet{0}-{1}.png", graphNode.Index, suffix), ImageFormat.Png);
            bitmap.Dispose();
        }

        /// <summary>
        /// Debugs a <see cref="List{T}"/> of <see cref="Feature"/> patches as <see cref="byte"/> matrices.
        /// </summary>
        /// <param name="indexNode">The index of the node associated with these features.</param>
        /// <param name="patches">The patches to visualize.</param>
        /// <param name="patchSize">The size of the patch.</param>
        protected static void DebugDrawPatches(int indexNode, IList<byte[,]> patches, int patchSize)
        {
            // draw patches as a grid

            int width = (int)Math.Ceiling(Math.Sqrt(patches.Count));
            // Near-square grid: 10 patches give 4 columns and 3 rows.
            int countX = width;
            int countY = patches.Count / countX;
            int remainder = patches.Count % countX;
            if (remainder != 0)
            {
                // A partial last row still needs a full row of height.
                countY++;
            }

            Base.Pictures.SpatialPicture picture = new Base.Pictures.SpatialPicture(Base.ColorManagement.ColorSpace.Gray, Base.ColorManagement.BitDepth.Bpp8, countX * patchSize, countY * patchSize);
            byte[, ,] data = (byte[, ,])picture.Data;

            for (int i = 0; i < patches.Count; i++)
            {
                byte[,] patch = patches[i];

                int x = (i % countX) * patchSize;
                int y = (i / countX) * patchSize;

                // Every patch is assumed to be at least patchSize by patchSize; a smaller patch
                // throws IndexOutOfRangeException.
                for (int row = 0; row < patchSize; row++)
                {
                    for (int col = 0; col < patchSize; col++)
                    {
                        data[0, y + row, x + col] = patch[row, col];
                    }
                }
            }

            picture.SaveFile(Debug.DebugUtils.Path + String.Format(@"FeatureSetPatches{0}.png", indexNode), "PNG");
            picture.Dispose();
        }

        /// <summary>
        /// Debugs a <see cref="List{T}"/> of <see cref="Feature"/> descriptors.
        /// </summary>
        /// <param name="indexNode">The index of the node associated with these features.</param>
        /// <param name="features">The features to visualize.</param>
        protected static void DebugDrawDescriptors(int indexNode, IList<Feature> features)
        {
            // descriptors by default are float[]
            int descriptorSize = features.Max(a => a.Descriptor.Length);
            // One row per feature, as wide as the longest descriptor; shorter descriptors leave
            // zeros at the end of their rows. An empty list throws in Max.
            Base.Pictures.SpatialPicture picture = new Base.Pictures.SpatialPicture(Base.ColorManagement.ColorSpace.Gray, Base.ColorManagement.BitDepth.Bpp64, descriptorSize, features.Count);
            double[, ,] data = (double[, ,])picture.Data;

            for (int feature = 0; feature < features.Count; feature++)
            {
                float[] descriptor = features[feature].Descriptor;
                for (int index = 0; index < descriptor.Length; index++)
                {
                    data[0, feature, index] = descriptor[index];
                }
            }

            // Values are stretched to the full range before the image is saved at 8 bits, so
            // unit-length descriptors stay visible.
            picture.Normalize(true, null);
            picture.SaveFile(Debug.DebugUtils.Path + String.Format(@"FeatureSetDescriptors{0}.png", indexNode), "PNG", Base.ColorManagement.BitDepth.Bpp8, null, null);
            picture.Dispose();
        }
    }
}
