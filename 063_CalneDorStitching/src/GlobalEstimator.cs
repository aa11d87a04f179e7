/*
 * An abstract job that runs global transform estimation over a mosaic graph. The graph's nodes,
 * per-node feature lists, edges and estimation path are handed in once and shared with subclasses.
 * FromType builds the concrete estimator for a requested type. When the job runs, Run first fills
 * in a lens model, combining the models of all edges if none was set. It then calls the subclass's
 * EstimateTransforms and reports a failure as an error status rather than an exception. Results
 * live in the Transforms dictionary, which subclasses may replace and SetTransforms refills in
 * place; DebugDrawMosaic renders a given state to a PNG.
 */
using System;
using Checks = CalneDor.Core.Checks;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Imaging;
using CalneDor.Base.Imaging.Interpolation;
using CalneDor.Base.Pictures;
using CalneDor.Base.Imaging.Transforms;
using CalneDor.Base.Math;
using CalneDor.Base.Math.Solvers;
using CalneDor.Core;
using CalneDor.Core.Debug;
using CalneDor.Core.Jobs;
using CalneDor.Core.Presets;

namespace CalneDor.Stitching
{
    /// <summary>
    /// Performs a global estimation of transforms.
    /// </summary>
    public abstract class GlobalEstimator : SimpleJob
    {
        private readonly MosaicOptions mosaicOptions;
        private readonly PictureProvider pictureProvider;
        private readonly Dictionary<int, MosaicGraphNode> nodes;
        private readonly Dictionary<int, List<Feature>> features;
        private readonly Dictionary<int, Dictionary<int, MosaicGraphEdge>> edges;
        private readonly List<PathNode> path;

        /// <summary>
        /// Starts empty. A subclass can swap the whole dictionary through the protected setter of
        /// Transforms, while SetTransforms clears and refills whichever instance is current.
        /// </summary>
        private Dictionary<int, Transform> transforms = new Dictionary<int, Transform>();
        private LensModel lensModel = null;

        /// <summary>
        /// Returns transforms.
        /// </summary>
        public Dictionary<int, Transform> Transforms
        {
            get { return transforms; }
            protected set { transforms = value; }
        }

        /// <summary>
        /// Specifies or returns lens model.
        /// </summary>
        public LensModel LensModel
        {
            get { return lensModel; }
            set
            {
                Checks.CheckNotNull(value);
                // The current model is passed to a type-equality check, so each replacement is
                // checked against the type already held; the first assignment is checked against
                // null.
                Checks.CheckEqualType(value, lensModel, true);

                lensModel = value;
            }
        }

        /// <summary>
        /// Returns <see cref="MosaicOptions"/> object.
        /// </summary>
        protected MosaicOptions MosaicOptions
        {
            get { return mosaicOptions; }
        }

        /// <summary>
        /// Returns <see cref="PictureProvider"/> object.
        /// </summary>
        protected PictureProvider PictureProvider
        {
            get { return pictureProvider; }
        }

        /// <summary>
        /// Returns nodes.
        /// </summary>
        protected Dictionary<int, MosaicGraphNode> Nodes
        {
            get { return nodes; }
        }

        /// <summary>
        /// Returns feature sets.
        /// </summary>
        protected Dictionary<int, List<Feature>> Features
        {
            get { return features; }
        }

        /// <summary>
        /// Returns edges.
        /// </summary>
        protected Dictionary<int, Dictionary<int, MosaicGraphEdge>> Edges
        {
            get { return edges; }
        }

        /// <summary>
        /// Returns path.
        /// </summary>
        protected List<PathNode> Path
        {
            get { return path; }
        }

        /// <summary>
        /// Runs once, before the first use of the type, so the check guards every estimator
        /// subclass too.
        /// </summary>
        static GlobalEstimator()
        {
            CalneDor.Licensing.Checks.CheckLicense(60);
        }

        /// <summary>
        /// The references are stored as given, so the caller and the estimator share the same
        /// collections. Argument checks happen only in FromType, not here.
        /// </summary>
        protected GlobalEstimator(MosaicOptions mosaicOptions, PictureProvider pictureProvider, Dictionary<int, MosaicGraphNode> nodes, 
            Dictionary<int, List<Feature>> features, Dictionary<int, Dictionary<int, MosaicGraphEdge>> edges, List<PathNode> path)
        {
            this.mosaicOptions = mosaicOptions;
            this.pictureProvider = pictureProvider;
            this.nodes = nodes;
            this.features = features;
            this.edges = edges;
            this.path = path;
        }

        /// <summary>
        /// Creates a transform estimator.
        /// </summary>
        /// <param name="type">Estimator type.</param>
        /// <param name="mosaicOptions">Mosaic options.</param>
        /// <param name="pictureProvider">Picture provider.</param>
        /// <param name="nodes">Mosaic graph nodes.</param>
        /// <param name="features">Features.</param>
        /// <param name="edges">Mosaic graph edges.</param>
        /// <param name="path">Estimation path.</param>
        /// <returns>Created transform estimator.</returns>
        public static GlobalEstimator FromType(GlobalEstimatorType type, MosaicOptions mosaicOptions,
            PictureProvider pictureProvider, Dictionary<int, MosaicGraphNode> nodes, Dictionary<int, List<Feature>> features, 
            Dictionary<int, Dictionary<int, MosaicGraphEdge>> edges, List<PathNode> path)
        {
            // Options must be non-null and the four collections pass the collection check;
            // pictureProvider is not checked here.
            Checks.CheckNotNull(mosaicOptions);
            Checks.CheckCollection(nodes);
            Checks.CheckCollection(features);
            Checks.CheckCollection(edges);
            Checks.CheckCollection(path);

            switch (type)
            {
                case GlobalEstimatorType.Sequential:
                    return new SequentialGlobalEstimator(mosaicOptions, pictureProvider, nodes, features, edges, path);
                case GlobalEstimatorType.Bundle:
                    return new BundleGlobalEstimator(mosaicOptions, pictureProvider, nodes, features, edges, path);
                default:
                    // Any other enum value throws, with the type formatted into the message.
                    throw new ApplicationException(string.Format(Resources.TransformEstimatorTypeNotSupportedFormat, type));
            }
        }

        /// <summary>
        /// Replaces the current transforms with the specified ones.
        /// </summary>
        /// <param name="transforms">Transforms to set.</param>
        public void SetTransforms(IDictionary<int, Transform> transforms)
        {
            Checks.CheckNotNull(transforms);
            // Every key must be non-negative and every value non-null. The checks run before
            // Clear, so rejected input leaves the previous transforms untouched.
            Checks.CheckTrue(transforms.All(item => (item.Key >= 0) && (item.Value != null)));
            // Every path node needs a transform for its IndexCurrent. With path indices 0 and 2,
            // {0, 2, 5} passes and extra keys are allowed, but {0} alone fails.
            Checks.CheckTrue(Path.All(node => transforms.ContainsKey(node.IndexCurrent)));

            this.transforms.Clear();

            foreach (KeyValuePair<int, Transform> item in transforms)
            {
                this.transforms.Add(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Subclasses return false when estimation fails; Run then puts estimationResult into the
        /// error message.
        /// </summary>
        protected abstract bool EstimateTransforms(object data, out EstimationResult estimationResult);

        protected static void DebugDrawMosaic(MosaicOptions mosaicOptions, PictureProvider pictureProvider, Dictionary<int, MosaicGraphNode> nodes,
            Dictionary<int, List<Feature>> features, Dictionary<int, Dictionary<int, MosaicGraphEdge>> edges, List<PathNode> path, 
            Dictionary<int, Transform> transforms, LensModel lensModel, string postfix)
        {
            // Debug output is paused while this helper renders and is resumed at its end.
            DebugUtils.SuspendDebug();

            float imageScaling = (float)DebugUtils.ImageScaling;

            // Width and height both take the debug image scaling value, with ceiling rounding for
            // the canvas size.
            double width = imageScaling;
            double height = imageScaling;
            bool suppressScaleUp = true;
            bool suppressScaleDown = true;
            SizeRoundingMode roundingMode = SizeRoundingMode.Ceiling;

            CanvasSize canvasSize = new CanvasSize(width, height, suppressScaleUp, suppressScaleDown, roundingMode);

            // The canvas size is set on a clone, so the caller's options object keeps its own
            // CanvasSize.
            MosaicOptions mo = (MosaicOptions)mosaicOptions.Clone();

            mo.CanvasSize = canvasSize;

            Mosaic mosaic = new Mosaic(mo, pictureProvider);

            mosaic.SetNodes(nodes);
            mosaic.SetFeatures(features);
            mosaic.SetEdges(edges);
            mosaic.SetPath(path);
            mosaic.SetTransforms(transforms, false);
            mosaic.SetLensModel(lensModel);

            // The steps run in this order: measure the mosaic, create the canvas from that
            // measurement, attach the canvas, then create and start the renderer for it.
            CanvasMeasurement measurement = Canvas.Measure(mosaic);

            RendererData rendererData = new RendererData
            {
                InterpolationType = InterpolationType.NearestNeighbor,
                MaskMakerType = MaskMakerType.Constant,
                BlenderType = BlenderType.Average,
                RenderingOptions = RenderingOptions.Borders | RenderingOptions.Correspondences | RenderingOptions.Mosaic
            };

            Canvas canvas = Canvas.Create(mosaic, measurement, canvasSize);

            mosaic.SetCanvas(canvas);

            Renderer renderer = Renderer.Create(mosaic);

            renderer.Start(rendererData);

            SpatialPicture picture = (SpatialPicture)renderer.CanvasData.PictureCanvas.
                Convert(PictureDomain.Spatial, null, false, null);

            // The file name joins the debug path and the postfix; for postfix "initial" it becomes
            // "<debug path>_initial.png", written at 16 bits per channel.
            picture.SaveFile(string.Format("{0}_{1}.png", DebugUtils.Path, postfix), null, BitDepth.Bpp16,
                null, null);

            picture.Dispose();

            renderer.Dispose(true);

            DebugUtils.ResumeDebug();
        }

        protected override void Run(object data)
        {
            // The job data must be a GlobalEstimatorData.
            Checks.CheckType(data, typeof(GlobalEstimatorData), false);

            if (LensModel == null)
            {
                // When no model was assigned, every edge's lens model across all nodes is
                // combined. Assigning through the property runs the setter's null and type checks.
                LensModel = LensModel.Combine(Edges.Values.SelectMany(
                    edge => edge.Values.Select(e => e.LensModel)));
            }
            
            EstimationResult estimationResult;

            if (!EstimateTransforms(data, out estimationResult))
            {
                // A failed estimation does not throw; the job's status is set to Error with the
                // formatted estimation result.
                UpdateStatus(new JobStatusInfo(JobStatus.Error, string.Format(Resources.GlobalTransformEstimationFailedFormat, 
                    estimationResult)), false);
            }
        }
    }
}
