namespace CalneDor.Stitching
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CalneDor.Base;
    using CalneDor.Base.ColorManagement;
    using CalneDor.Base.Imaging.Commands;
    using CalneDor.Core.Jobs;
    using Checks = CalneDor.Core.Checks;

    /// <summary>
    /// The base of the stitching jobs. A job works on a <see cref="Mosaic"/> and runs the phases
    /// chosen by <see cref="Phases"/>: gathering the graph nodes, detecting features,
    /// recognizing the mosaic edges, finding the estimation paths, optimizing the transforms and
    /// lens model, calibrating the photometry, measuring and rendering the canvas. Each phase
    /// runs the job that does its work as a child of this job and returns false with that job's
    /// status when it does not complete.
    /// </summary>
    public abstract class StitchingJob : PictureJob
    {
        #region Constructors

        protected StitchingJob(Mosaic mosaic)
        {
            Checks.CheckNotNull(mosaic);
            Mosaic = mosaic;
            Phases = StitchingPhases.All;
        }

        #endregion

        #region Properties

        /// <summary>The mosaic the phases read from and store their results into.</summary>
        public Mosaic Mosaic { get; private set; }

        /// <summary>The phases to run; results of phases left out are taken from the mosaic.</summary>
        public StitchingPhases Phases { get; set; }

        #endregion

        #region Methods

        /// <summary>Whether the renderers and blenders work at the bit depth (8, 16 or 32 bits).</summary>
        public static bool IsSupportedBitDepth(BitDepth bitDepth)
        {
            return bitDepth == BitDepth.Bpp8 || bitDepth == BitDepth.Bpp16 || bitDepth == BitDepth.Bpp32;
        }

        protected abstract void RunProcessingInternal(object data);

        protected sealed override void RunProcessing(object data)
        {
            RunProcessingInternal(data);
        }

        /// <summary>
        /// Runs a phase's job as a child and reports its progress as this phase; true when it
        /// completed (a warning included).
        /// </summary>
        bool RunPhase(Job job, object data, byte phaseIndex, byte phasesTotal, string message, out JobStatusInfo status)
        {
            job.TrySetProcessingOptions(ProcessingOptions);
            UpdateStatus(phaseIndex, phasesTotal, 0, 1, message, string.Empty);
            status = RunChild(job, data, message);
            status.PhasesCovered = phaseIndex;
            status.PhasesTotal = phasesTotal;

            return status.Status == JobStatus.Completed || status.Status == JobStatus.Warning;
        }

        #endregion

        #region Phases

        /// <summary>One graph node per picture of the mosaic's picture provider.</summary>
        protected void PhaseGatherGraphNodes(out Dictionary<int, MosaicGraphNode> nodes)
        {
            var pictureProvider = Mosaic.PictureProvider;
            nodes = pictureProvider.GetIndices().ToDictionary(i => i, i => new MosaicGraphNode(i, pictureProvider.GetOriginalSize(i, null)));
        }

        /// <summary>Detects the features of every node's picture, the detectors run together.</summary>
        protected bool PhaseDetectFeatures(StitchingJobData jobData, byte phaseIndex, byte phasesTotal, Dictionary<int, MosaicGraphNode> nodes,
            out Dictionary<int, List<Feature>> features, out JobStatusInfo status)
        {
            Checks.CheckNotNull(jobData);
            Checks.CheckCollection(nodes);

            var pairs = nodes.Values
                .Select(node => new KeyValuePair<Job, object>(jobData.CreateFeatureDetector(Mosaic.PictureProvider, node), jobData.FeatureDetectorData.Clone()))
                .ToList();

            features = new Dictionary<int, List<Feature>>();
            using (var rootJob = new AggregateJob(pairs) { IsParallel = ProcessingOptions.IsParallel })
            {
                if (!RunPhase(rootJob, null, phaseIndex, phasesTotal, "Detecting features...", out status))
                    return false;
            }

            foreach (var pair in pairs)
            {
                var detector = (FeatureDetector)pair.Key;
                features.Add(detector.GraphNode.Index, detector.Features);
                detector.Dispose();
            }

            return true;
        }

        /// <summary>Finds the edges of the mosaic graph from the features.</summary>
        protected bool PhaseRecognizeMosaic(byte phaseIndex, byte phasesTotal, RecognizerType recognizerType, RecognizerData recognizerData,
            out Dictionary<int, Dictionary<int, MosaicGraphEdge>> edges, out JobStatusInfo status)
        {
            var options = Mosaic.Options;
            var recognizer = Recognizer.FromType(recognizerType, options.GetTransformInfo().CreateTransform(),
                options.GetLensModel(Mosaic.PictureProvider), Mosaic.PictureProvider, Mosaic.Nodes, Mosaic.Features);

            using (recognizer)
            {
                bool result = RunPhase(recognizer, recognizerData, phaseIndex, phasesTotal, "Recognizing mosaic...", out status);
                edges = result ? recognizer.Edges : null;
                return result;
            }
        }

        /// <summary>Finds the paths along which the transforms are chained.</summary>
        protected bool PhaseFindPaths(StitchingJobData jobData, byte phaseIndex, byte phasesTotal, out List<List<PathNode>> paths, out JobStatusInfo status)
        {
            Checks.CheckNotNull(jobData);

            using (var pathFinder = PathFinder.FromType(jobData.PathFinderType, Mosaic.PictureProvider, Mosaic.Nodes, Mosaic.Edges))
            {
                bool result = RunPhase(pathFinder, jobData.PathFinderData, phaseIndex, phasesTotal, "Finding paths...", out status);
                paths = result ? pathFinder.Paths : null;
                if (result && (paths == null || paths.Count == 0))
                {
                    status = new JobStatusInfo(JobStatus.Error, "No path was found.") { PhasesCovered = phaseIndex, PhasesTotal = phasesTotal };
                    result = false;
                }

                return result;
            }
        }

        /// <summary>Estimates the transforms and the lens model with the job data's global estimator.</summary>
        protected bool PhaseOptimize(StitchingJobData jobData, byte phaseIndex, byte phasesTotal, out Dictionary<int, Transform> transforms,
            ref LensModel lensModel, out JobStatusInfo status)
        {
            Checks.CheckNotNull(jobData);
            return PhaseOptimize(phaseIndex, phasesTotal, jobData.GlobalEstimatorType, jobData.GlobalEstimatorData, out transforms, ref lensModel, out status, 0, 1);
        }

        /// <summary>
        /// Estimates the transforms and the lens model along the mosaic's path, starting from
        /// <paramref name="lensModel"/> when one is given. The estimation is reported as the part
        /// <paramref name="progressIndex"/> of <paramref name="progressCount"/> of the phase.
        /// </summary>
        protected bool PhaseOptimize(byte phaseIndex, byte phasesTotal, GlobalEstimatorType estimatorType, GlobalEstimatorData estimatorData,
            out Dictionary<int, Transform> transforms, ref LensModel lensModel, out JobStatusInfo status, int progressIndex, int progressCount)
        {
            Checks.CheckTrue(progressCount > 0 && progressIndex >= 0 && progressIndex < progressCount);

            using (var estimator = GlobalEstimator.FromType(estimatorType, Mosaic.Options, Mosaic.PictureProvider, Mosaic.Nodes, Mosaic.Features,
                Mosaic.Edges, Mosaic.Path))
            {
                if (lensModel != null)
                    estimator.LensModel = lensModel;

                bool result = RunPhase(estimator, estimatorData, phaseIndex, phasesTotal, "Optimizing transforms...", out status);
                transforms = result ? estimator.Transforms : null;
                if (result)
                    lensModel = estimator.LensModel;

                return result;
            }
        }

        /// <summary>Estimates the photometric data (exposure, white balance, vignetting) of the pictures.</summary>
        protected bool PhaseCalibrate(FeatureStitchingJobData jobData, byte phaseIndex, byte phasesTotal, out PhotometricData photometricData,
            out JobStatusInfo status)
        {
            Checks.CheckNotNull(jobData);

            using (var calibrator = new ImageCalibrator(Mosaic.Options, Mosaic.PictureProvider, Mosaic.Nodes, Mosaic.Features, Mosaic.Edges,
                Mosaic.Path, Mosaic.Transforms, Mosaic.LensModel))
            {
                bool result = RunPhase(calibrator, jobData.ImageCalibratorData, phaseIndex, phasesTotal, "Calibrating images...", out status);
                photometricData = result ? calibrator.PhotometricData : null;
                return result;
            }
        }

        /// <summary>Measures the canvas holding every transformed picture, at the options' canvas size.</summary>
        protected bool PhaseMeasure(StitchingJobData jobData, byte phaseIndex, byte phasesTotal, out Canvas canvas, out JobStatusInfo status)
        {
            Checks.CheckNotNull(jobData);

            UpdateStatus(phaseIndex, phasesTotal, 0, 1, "Measuring canvas...", string.Empty);
            try
            {
                canvas = Canvas.Create(Mosaic, Canvas.Measure(Mosaic), Mosaic.Options.CanvasSize);
            }
            catch (Exception exception)
            {
                canvas = null;
                status = new JobStatusInfo(JobStatus.Error, exception.Message) { Exception = exception, PhasesCovered = phaseIndex, PhasesTotal = phasesTotal };
                return false;
            }

            status = new JobStatusInfo(JobStatus.Completed, 1, 1, string.Empty, string.Empty) { PhasesCovered = phaseIndex, PhasesTotal = phasesTotal };
            return true;
        }

        /// <summary>Renders the pictures onto the measured canvas.</summary>
        protected bool PhaseRender(StitchingJobData jobData, byte phaseIndex, byte phasesTotal, out JobStatusInfo status, out CanvasData canvasData)
        {
            Checks.CheckNotNull(jobData);

            var renderer = Renderer.Create(Mosaic);
            bool result = RunPhase(renderer, jobData.RendererData, phaseIndex, phasesTotal, "Rendering...", out status);
            canvasData = result ? renderer.CanvasData : null;
            // The canvas data is handed to the caller, so the renderer keeps it alive.
            renderer.Dispose(!result);
            return result;
        }

        #endregion
    }
}
