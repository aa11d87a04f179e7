/*
 * Estimates photometric calibration for a mosaic, meaning exposure and white balance for each
 * image plus shared vignetting and response values, from the colors of matched features on the
 * graph edges. Run first filters the correspondences, then spreads them into bins by distance from
 * the image center. It takes a quota from each bin and adds more until every image it keeps has
 * enough. Next it builds a start vector with each image's local parameters in turn and the global
 * ones at the end, and refines it with a nonlinear least-squares solver. Finally it unpacks the
 * vector into PhotometricData, which stays null until Run finishes and also when estimation is
 * None.
 */
using System;
using Checks = CalneDor.Core.Checks;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Math;
using CalneDor.Base.Math.Solvers;
using CalneDor.Core;
using CalneDor.Core.Jobs;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

namespace CalneDor.Stitching
{
    public sealed class ImageCalibrator : SimpleJob
    {
        /// <summary>
        /// Run flattens both dictionary levels and takes node indices from each edge's own
        /// IndexNodeSource and IndexNodeTarget, so the keys themselves are never read.
        /// </summary>
        private readonly Dictionary<Int32, Dictionary<Int32, MosaicGraphEdge>> edges;
        /// <summary>
        /// Keyed by node index; each list is indexed by the feature indices stored in an edge's
        /// correspondences.
        /// </summary>
        private readonly Dictionary<Int32, List<Feature>> features;
        private readonly LensModel lensModel;
        private readonly MosaicOptions mosaicOptions;
        private readonly Dictionary<Int32, MosaicGraphNode> nodes;
        private readonly List<PathNode> path;
        private readonly PictureProvider pictureProvider;
        private readonly Dictionary<Int32, Transform> transforms;
        private PhotometricData photometricData;

        public ImageCalibrator(
            MosaicOptions mosaicOptions,
            PictureProvider pictureProvider,
            Dictionary<Int32, MosaicGraphNode> nodes,
            Dictionary<Int32, List<Feature>> features,
            Dictionary<Int32, Dictionary<Int32, MosaicGraphEdge>> edges,
            List<PathNode> path,
            Dictionary<Int32, Transform> transforms,
            LensModel lensModel)
        {

            // The collections are kept by reference, so changes the caller makes before Run are
            // visible to it.
            Checks.CheckNotNull(mosaicOptions);
            Checks.CheckNotNull(pictureProvider);
            Checks.CheckCollection(nodes);
            Checks.CheckCollection(features);
            Checks.CheckCollection(edges);
            Checks.CheckCollection(path);
            Checks.CheckCollection(transforms);
            Checks.CheckNotNull(lensModel);

            this.edges = edges;
            this.features = features;
            this.lensModel = lensModel;
            this.mosaicOptions = mosaicOptions;
            this.nodes = nodes;
            this.path = path;
            this.pictureProvider = pictureProvider;
            this.transforms = transforms;
        }

        /// <summary>
        /// Gets the photometric data.
        /// </summary>
        public PhotometricData PhotometricData => this.photometricData;

        /// <inheritdoc/>
        protected override void Run(Object data)
        {
            // Check arguments
            Checks.CheckType(data, typeof(ImageCalibratorData), false);

            // Prepare parameters
            var calibratorData = (ImageCalibratorData)data;
            var modelEstimation = calibratorData.ModelEstimation;
            // With no estimation requested, PhotometricData is left null and nothing else is
            // computed.
            if (modelEstimation == PhotometricModelEstimation.None)
            {
                this.photometricData = null;
                return;
            }

            // Distribute correspondences to bins
            var binCount = calibratorData.BinCount;
            var bins = ArrayExtensions.Create(binCount, () => new List<FeaturePair>());
            // Every node starts with a count of zero, so any node index found on a feature must
            // also be a key of nodes or the later increments throw.
            var featureCounts = this.nodes.Keys.ToDictionary(
                index => index,
                index => 0);
            // Each bin covers an equal share of half the representative diagonal; for example, a
            // diagonal of 5000 with 10 bins gives binScale 250.
            var binScale = this.pictureProvider.GetRepresentativeSize().Diagonal / 2 / calibratorData.BinCount;
            foreach (var successorEdges in this.edges.SelectMany(pair => pair.Value.Values))
            {
                var indexNodeSource = successorEdges.IndexNodeSource;
                var indexNodeTarget = successorEdges.IndexNodeTarget;

                foreach (var correspondence in successorEdges.Correspondences)
                {
                    // Get correspondence point coordinates (center at image center)
                    var featureSource = this.features[indexNodeSource][correspondence.IndexFeatureSource];
                    var featureTarget = this.features[indexNodeTarget][correspondence.IndexFeatureTarget];

                    // Exclude correspondences between points of clipped colors
                    if (featureSource.Color.IsSaturated || featureTarget.Color.IsSaturated)
                    {
                        // A pair is skipped if either of its colors is clipped, because a
                        // saturated value no longer tracks exposure.
                        continue;
                    }

                    // Exclude correspondences between points of similar colors and positions
                    if ((Color64.GetDistance(featureSource.Color, featureTarget.Color) < calibratorData.MinimumColorDistance) &&
                        (Point.GetDistance(featureSource.Location, featureTarget.Location) < calibratorData.MinimumLocationDistance))
                    {
                        // A pair is dropped only when both its colors are close and its locations
                        // are close; a pair that passes just one of the two tests is kept.
                        continue;
                    }

                    // Assign pixel pair to corresponding bin
                    var indexBin = Math.Min((Int32)Math.Round(MathUtils.Norm(featureSource.Location.X, featureSource.Location.Y) / binScale), binCount - 1);
                    bins[indexBin].Add(new FeaturePair(featureSource, featureTarget));
                }
            }

            // Sort correspondences within bins
            Array.ForEach(bins, bin => bin.Sort());

            // Compute model parameter count
            var model = new PhotometricModel();
            var localParameterCount = model.GetParameterCountLocal(calibratorData.ModelEstimation);
            var globalParameterCount = model.GetParameterCountGlobal(calibratorData.ModelEstimation);
            // This is the total of the local and global parameter counts, and it is the minimum
            // number of correspondences a node needs to be kept.
            var averageParameterCount = localParameterCount + globalParameterCount;

            // Select correspondences from sorted bins.
            var correspondenceCountPerBin = Math.Max(averageParameterCount * calibratorData.CorrespondenceCountFactor / calibratorData.BinCount, 1); // Add a constant factor to prevent too few correspondences
            var correspondences = new List<FeaturePair>();
            foreach (var bin in bins)
            {
                var selectionCount = Math.Min(correspondenceCountPerBin, bin.Count);
                if (selectionCount == 0)
                {
                    continue;
                }

                // The same leading pairs are added, counted for both of their nodes, and then
                // removed from the bin, so the leftover pool never holds a pair that was already
                // picked.
                correspondences.AddRange(bin.Take(selectionCount));
                foreach (var selected in bin.Take(selectionCount))
                {
                    // Count correspondences per image node
                    featureCounts[selected.First.IndexNode]++;
                    featureCounts[selected.Second.IndexNode]++;
                }
                bin.RemoveRange(0, selectionCount);
            }

            // Merge remaining correspondences from all bins
            var sortedCorrespondences = bins.SelectMany(bin => bin).ToArray();
            // The leftovers from all bins are sorted again as one array, so the top-up below
            // follows a single global order and not the order of the bins.
            Array.Sort(sortedCorrespondences);

            // Select additional correspondences from the remaining ones
            // until there are at least the necessary number of correspondences per every used node
            foreach (var correspondence in sortedCorrespondences)
            {
                var indexNodeSource = correspondence.First.IndexNode;
                var indexNodeTarget = correspondence.Second.IndexNode;
                // A pair is added while either of its nodes is still short, and both counts then
                // increase, so the other node may go past the threshold.
                if ((featureCounts[indexNodeSource] < averageParameterCount) ||
                    (featureCounts[indexNodeTarget] < averageParameterCount))
                {
                    correspondences.Add(correspondence);

                    featureCounts[indexNodeSource]++;
                    featureCounts[indexNodeTarget]++;
                }
            }

            // Determine indices of path nodes that are used for the estimation
            var indicesNodeUsed = featureCounts.Where(pair => pair.Value >= averageParameterCount).Select(pair => pair.Key).ToList();

            // Remove the correspondences involving unused nodes
            correspondences.RemoveAll(correspondence => !indicesNodeUsed.Contains(correspondence.First.IndexNode) || !indicesNodeUsed.Contains(correspondence.Second.IndexNode));

            // Try to estimate photometric parameters
            var nodeCount = indicesNodeUsed.Count;
            var parameterCount = PhotometricEstimationModel.GetModelParameterCount(nodeCount, localParameterCount, globalParameterCount);
            Dictionary<Int32, Int32> indicesNodeCanonical;
            Dictionary<Int32, Int32> indicesNodeUsedToCanonical;
            // The first map is read with a node index to get its position in the solver; the
            // second is read with a position from 0 to the count and returns the node index used
            // as the result key.
            Mosaic.GetCanonicalMaps(indicesNodeUsed, out indicesNodeCanonical, out indicesNodeUsedToCanonical);
            var inputCorrespondences = correspondences.Select(correspondence =>
            {
                var feature1 = correspondence.First;
                var feature2 = correspondence.Second;
                return new PhotometricEstimationPair(
                    indicesNodeCanonical[feature1.IndexNode],
                    indicesNodeCanonical[feature2.IndexNode],
                    feature1.Location.ToFloatingPoint(false),
                    feature2.Location.ToFloatingPoint(false),
                    feature1.Color,
                    feature2.Color);
            }).ToList(); // Use list for efficiently manipulating the correspondences
            var parameterCountTotal = PhotometricEstimationModel.GetModelParameterCount(indicesNodeUsed.Count, localParameterCount, globalParameterCount);
            var localParameters = model.GetParametersLocal(calibratorData.ModelEstimation);
            var globalParameters = model.GetParametersGlobal(calibratorData.ModelEstimation);
            // Node position i holds its local parameters in slots i*localParameterCount up to
            // (i+1)*localParameterCount - 1, and the global parameters fill the last
            // globalParameterCount slots. Each node starts from the model's default values.
            Vector<Double> parameterEstimate = new DenseVector(parameterCountTotal);
            for (var node = 0; node < indicesNodeUsed.Count; node++)
            {
                var offset = node * localParameterCount;
                for (var parameter = 0; parameter < localParameterCount; parameter++)
                {
                    parameterEstimate[offset + parameter] = localParameters[parameter];
                }
            }
            for (var parameter = 0; parameter < globalParameterCount; parameter++)
            {
                parameterEstimate[parameterCountTotal - globalParameterCount + parameter] = globalParameters[parameter];
            }
            var estimationModel = new PhotometricEstimationModel(
                calibratorData.ModelEstimation,
                model,
                calibratorData.ErrorMetric);
            var estimationSolver = new NonlinearLeastSquaresSolver<PhotometricEstimationPair>();
            var estimationSettings = new EstimationSettings { Mode = EstimationMode.Jacobian };
            // The estimate is passed by ref, and the refined parameters are read from it
            // afterward.
            estimationSolver.Estimate(
                estimationModel,
                inputCorrespondences,
                estimationSettings,
                ref parameterEstimate);

            // Extract parameters from estimate
            var exposures = new Dictionary<Int32, Exposure>(indicesNodeUsed.Count);
            var whiteBalances = new Dictionary<Int32, WhiteBalance>(indicesNodeUsed.Count);
            for (var indexNode = 0; indexNode < indicesNodeUsed.Count; indexNode++)
            {
                var indexNodePath = indicesNodeUsedToCanonical[indexNode];
                var parameterStart = indexNode * localParameterCount;
                // The same model object is reused for each node, so Exposure and WhiteBalance are
                // cloned before the next node's values are written into it.
                model.SetParametersLocal(calibratorData.ModelEstimation, parameterEstimate.SubVector(parameterStart, localParameterCount).ToArray());
                exposures.Add(indexNodePath, (Exposure)model.Exposure.Clone());
                whiteBalances.Add(indexNodePath, (WhiteBalance)model.WhiteBalance.Clone());
            }
            // The globals are read from the tail of the vector, and the vignetting and response
            // function passed on are the model's own instances after this call.
            model.SetParametersGlobal(calibratorData.ModelEstimation, parameterEstimate.SubVector(parameterCount - globalParameterCount, globalParameterCount).ToArray());
            this.photometricData = new PhotometricData(
                exposures,
                whiteBalances,
                model.Vignetting,
                model.ResponseFunction);
        }
    }
}
