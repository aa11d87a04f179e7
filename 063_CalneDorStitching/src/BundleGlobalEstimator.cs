/*
 * Estimates a transform for each picture on the placement path by bundle adjustment: a nonlinear
 * least-squares fit of picture transform parameters, and optionally lens parameters, to the
 * feature correspondences stored on the mosaic graph edges. EstimateTransforms picks the starting
 * point in one of three ways: a sequential estimator run (AllImages), the transforms already held
 * in Transforms, or pictures placed one at a time along the path with a global pass after each
 * placement. Every pass goes through EstimateTransformsGlobal. It packs the parameters of the
 * pictures being optimized and of the lens into one vector, runs the solver, and copies the
 * results back into the transform objects and the shared LensModel. At the highest debug level,
 * DebugNonlinearModelIteration renders intermediate mosaics as the solver iterates.
 */
using System;
using Checks = CalneDor.Core.Checks;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Base;
using CalneDor.Base.Math.Solvers;
using CalneDor.Core;
using CalneDor.Core.Debug;
using CalneDor.Core.Jobs;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

namespace CalneDor.Stitching
{
    /// <summary>
    /// Bundle adjustment global estimator.
    /// </summary>
    public sealed class BundleGlobalEstimator : GlobalEstimator
    {
        #region Constructor.

        /// <summary>
        /// Initializes a new instance of the <see cref="T:BundleGlobalEstimator"/>
        /// class.
        /// </summary>
        /// <param name="mosaicOptions">Options for building the mosaic.</param>
        /// <param name="pictureProvider">Image picture provider.</param>
        /// <param name="nodes">Mosaic graph nodes.</param>
        /// <param name="features">Feature positions for each picture.</param>
        /// <param name="edges">Mosaic graph edges.</param>
        /// <param name="path">Placement path.</param>
        public BundleGlobalEstimator(MosaicOptions mosaicOptions,
            PictureProvider pictureProvider,
            Dictionary<int, MosaicGraphNode> nodes,
            Dictionary<int, List<Feature>> features,
            Dictionary<int, Dictionary<int, MosaicGraphEdge>> edges,
            List<PathNode> path)
            : base(mosaicOptions, pictureProvider, nodes, features, edges, path)
        {
        }

        #endregion

        #region Protected overrides.

        /// <summary>
        /// Type-specific estimation method.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="estimationResult">The estimation result.</param>
        /// <returns>
        /// <c>false</c> if the job was suspended.
        /// </returns>
        protected override bool EstimateTransforms(object data, out
            EstimationResult estimationResult)
        {
            // The cast on the next line depends on this check: the caller must pass
            // BundleGlobalEstimatorData and not plain GlobalEstimatorData.
            Checks.CheckType(data, typeof(BundleGlobalEstimatorData), false);
            var data2 = (BundleGlobalEstimatorData) data;

            // Progress counts one step per picture placed after the first, so a path of 5 pictures
            // reports 4 steps.
            long progress = 0;
            long progressMax = Path.Count - 1;

            // Working set of transforms, keyed by mosaic node index; it replaces Transforms only
            // when the method reaches its normal end.
            var transforms2 = new Dictionary<int, Transform>();

            // Step 1:
            // -------

            // Rough sequential alignment if needed.

            if (data2.PreAlignMode == PreAlignmentMode.AllImages)
            {
                // Estimate transforms.

                var globalEstimatorData = new GlobalEstimatorData();

                // The sequential estimator gets the same graph, features and path, and shares this
                // estimator's lens model.
                var estimator = new SequentialGlobalEstimator(MosaicOptions,
                    PictureProvider, Nodes, Features, Edges, Path);
                estimator.LensModel = LensModel;

                // Debug output is suspended only around the nested job, so its own debug drawing
                // is not mixed with this estimator's output.
                DebugUtils.SuspendDebug();
                var jobStatus = estimator.Start(globalEstimatorData);
                DebugUtils.ResumeDebug();

                if (jobStatus.Status == JobStatus.Completed)
                {
                    // The sequential results are stored inverted; step 2 below inverts every entry
                    // of Transforms again when it copies them into transforms2.
                    Transforms = estimator.Transforms.Select(el =>
                        new {el.Key, Value = el.Value.GetInverse()})
                        .ToDictionary(el => el.Key, el => el.Value);
                }
                else
                {
                    // Job failed or was stopped, let's get out of here.

                    UpdateStatus(jobStatus, false);
                    estimationResult = EstimationResult.Undefined;
                    return false;
                }

                // Destroying job.
                estimator.Dispose();
            }


            // Step 2:
            // -------

            // If transforms already exist, their inverses are refined
            // in a single global pass.

            if (Transforms.Any())
            {
                // Every existing transform is inverted into the working set, which is the form
                // EstimateTransformsGlobal optimizes.
                foreach (var pair in Transforms)
                {
                    int index = pair.Key;
                    Transform transform = pair.Value;

                    Transform transformInverse = transform.GetInverse();

                    transforms2.Add(index, transformInverse);
                }

                // The first path picture is the fixed reference, and all the other path pictures
                // are optimized together in a single pass with the final settings.
                int[] indicesAdjustingAll = new[] {Path.First().IndexCurrent};

                int[] indicesPlacedAll = Path.Skip(1).
                    Select(el => el.IndexCurrent).ToArray();

                estimationResult = EstimateTransformsGlobal(
                    data2.EstimationSettingsFinal, data2.LensModelEstimation,
                    transforms2, indicesAdjustingAll, indicesPlacedAll, string.Empty);

                // EstimateTransformsGlobal already turns MaximumIterationsReached into Success, so
                // any other result here is a solver failure.
                if (estimationResult != EstimationResult.Success)
                {
                    return false;
                }
            }
            else
            {
                // Mapping from combined edge indices to edge transforms.
                var indicesMapping = new Dictionary<uint, Transform>();

                // Builds a lookup from an ordered (source, target) pair to the edge transform, so
                // that each placement step can find its edge in either direction; a repeated pair
                // would make Add throw.
                foreach (var pair in Edges)
                {
                    int index1 = pair.Key;
                    var associated = pair.Value;

                    foreach (var pair2 in associated)
                    {
                        int index2 = pair2.Key;
                        Transform transform = pair2.Value.Transform;

                        // Both node indices are cast to ushort before CombineIndices packs them
                        // into one uint key.
                        indicesMapping.Add(
                            Mosaic.CombineIndices((ushort) index1, (ushort) index2),
                            transform);
                    }
                }

                // The first picture of the path gets an initial transform.

                transforms2.Add(Path[0].IndexCurrent,
                    MosaicOptions.GetTransformInfo().CreateTransform());

                // Path order matters: each node's IndexPrevious must already be in transforms2,
                // which holds only when the path lists a picture before any picture placed from
                // it.
                for (int i = 1; i < Path.Count; i++)
                {
                    PathNode pathNode = Path[i];
                    ushort indexPrev = (ushort) pathNode.IndexPrevious;
                    ushort indexCurrent = (ushort) pathNode.IndexCurrent;

                    // In the single-image modes, a new picture starts from its predecessor's
                    // transform combined with the edge transform between the two.
                    if (data2.PreAlignMode == PreAlignmentMode.SingleImage ||
                        data2.PreAlignMode == PreAlignmentMode.SingleImageFine)
                    {
                        // First try to get the transform previous -> current.
                        // Otherwise, get it current -> previous and invert.

                        Transform transform;
                        // If the edge is stored only as current to previous, the inverse of that
                        // transform is used; if neither direction exists, the indexer below throws
                        // KeyNotFoundException.
                        if (!indicesMapping.TryGetValue(
                            Mosaic.CombineIndices(indexPrev, indexCurrent),
                                out transform))
                        {
                            transform = indicesMapping[Mosaic.CombineIndices(
                                indexCurrent, indexPrev)].GetInverse();
                        }

                        var transformPrev = transforms2[indexPrev];

                        // Add throws if the path visits the same picture twice.
                        transforms2.Add(indexCurrent, transformPrev.Add(transform));

                        // Fine mode first fits only the new picture against those of its graph
                        // neighbours that are already placed, before the global pass that follows.
                        if (data2.PreAlignMode == PreAlignmentMode.SingleImageFine)
                        {
                            int nodeIndex = pathNode.IndexCurrent;

                            HashSet<int> nodeIndices = new HashSet<int>();

                            // Collects every node that shares an edge with the current node,
                            // whichever side of the correspondence it is on.
                            foreach (var corr in from el in Edges
                                from el2 in el.Value
                                select el2.Value)
                            {
                                if (corr.IndexNodeSource == nodeIndex)
                                {
                                    nodeIndices.Add(corr.IndexNodeTarget);
                                }
                                else if (corr.IndexNodeTarget == nodeIndex)
                                {
                                    nodeIndices.Add(corr.IndexNodeSource);
                                }
                            }

                            // Path.Take(i) is the set of pictures placed so far (positions 0 to
                            // i-1); intersecting it with the neighbours keeps only placed
                            // neighbours as fixed anchors.
                            int[] indicesPlacedFine = Path.Take(i).
                                Select(el => el.IndexCurrent).
                                Intersect(nodeIndices).ToArray();

                            int[] idicesToFineFor = new[] {pathNode.IndexCurrent};

                            // The anchors go in the adjusting slot and the new picture in the
                            // placed slot, so only the new picture gets solver parameters;
                            // LensModelEstimation.None keeps the lens fixed during this step.
                            estimationResult = EstimateTransformsGlobal(
                                data2.EstimationSettingsPreAlign,
                                LensModelEstimation.None, transforms2,
                                indicesPlacedFine, idicesToFineFor, string.Format(
                                    "Fine alignment for image {0} before placing it",
                                    i));

                            if (estimationResult != EstimationResult.Success &&
                                estimationResult != EstimationResult.MaximumIterationsReached)
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // Start from the previous picture's transform.

                        transforms2.Add(indexCurrent, (Transform)
                                transforms2[indexPrev].Clone());
                    }

                    // Optimize for the total position.

                    int[] indicesAdjusting = Path.Take(1).
                        Select(el => el.IndexCurrent).ToArray();

                    // Positions 1 to i are optimized and position 0 stays fixed; for example, at i
                    // = 3 the pictures at path positions 1, 2 and 3 are solved while position 0
                    // anchors the mosaic.
                    int[] indicesPlaced = Path.Skip(1).Take(i).
                        Select(el => el.IndexCurrent).ToArray();

                    // Every pass uses the intermediate settings except the one after the last
                    // picture is placed, which uses the final settings.
                    estimationResult = EstimateTransformsGlobal(i == Path.Count - 1 ?
                        data2.EstimationSettingsFinal : data2.EstimationSettingsIntermediate,
                        data2.LensModelEstimation, transforms2, indicesAdjusting,
                        indicesPlaced,
                        string.Format("Global alignment after placing {0} images", i));

                    if (estimationResult != EstimationResult.Success &&
                        estimationResult != EstimationResult.MaximumIterationsReached)
                    {
                        return false;
                    }

                    // A stop request ends the loop with a success result, before transforms2 is
                    // assigned to Transforms.
                    if (CheckStop())
                    {
                        estimationResult = EstimationResult.Success;
                        return true;
                    }

                    progress++;
                    UpdateStatus(progress, progressMax, "", "");
                }
            }

            Transforms = transforms2;

            // We are fine.
            estimationResult = EstimationResult.Success;
            return true;
        }

        #endregion

        #region Non-public methods.

        /// <summary>
        /// Does bundle alignment of the given pictures.
        /// </summary>
        private EstimationResult EstimateTransformsGlobal(
            BundleEstimationSettings estimationSettings,
            LensModelEstimation lensModelEstimation,
            Dictionary<int, Transform> transforms,
            IList<int> indicesAdjusting, IList<int> indicesPlaced,
            string operationDescription)
        {
            // Only edges whose two ends are both in this union contribute correspondences.
            HashSet<int> indices = new HashSet<int>(
                indicesPlaced.Concat(indicesAdjusting));

            // Filling bundle index maps with mosaic index path values.

            int parameterCountTransform = MosaicOptions.GetTransformInfo().ParameterCount;
            int parameterCountLens = LensModel.GetParameterCount(lensModelEstimation);

            Dictionary<int, int> mapMosaicToBundleIndices;
            Dictionary<int, int> mapBundleToMosaicIndices;

            // Only the placed pictures get bundle indices; the loop below reads
            // mapBundleToMosaicIndices[i] for i from 0 to indicesPlaced.Count - 1, so the bundle
            // indices must run densely from 0.
            Mosaic.GetCanonicalMaps(indicesPlaced, out mapMosaicToBundleIndices,
                out mapBundleToMosaicIndices);

            List<BundleEstimationPair> pairs = new List<BundleEstimationPair>();

            foreach (var pair in Edges)
            {
                int source = pair.Key;
                // Holds the offset of the node's block in the parameter vector, or -1 when the
                // node is held fixed; for example, bundle index 2 with 8 transform parameters
                // gives offset 16.
                int sourceBundle = mapMosaicToBundleIndices.ContainsKey(source) ?
                mapMosaicToBundleIndices[source] * parameterCountTransform : -1;

                // Collecting match pairs for all required edges.

                if (!indices.Contains(source))
                {
                    continue;
                }

                var targetClone = pair.Value;
                foreach (var pair2 in targetClone)
                {
                    int target = pair2.Key;
                    int targetBundle = mapMosaicToBundleIndices.ContainsKey(target) ?
                        mapMosaicToBundleIndices[target] * parameterCountTransform : -1;

                    if (!indices.Contains(target))
                    {
                        continue;
                    }

                    // An edge between two fixed pictures has no residual that depends on any
                    // parameter, so it is skipped.
                    if (sourceBundle == -1 && targetBundle == -1)
                    {
                        // Both nodes are not placed yet.

                        continue;
                    }

                    MosaicGraphEdge e = pair2.Value;

                    // Every feature correspondence on the edge becomes one residual pair, which
                    // carries both feature locations, both mosaic indices and both parameter
                    // offsets.
                    pairs.AddRange(e.Correspondences.Select(corr => new
                        BundleEstimationPair(Features[source][
                            corr.IndexFeatureSource].Location,
                        Features[target][corr.IndexFeatureTarget].Location,
                        source, target, sourceBundle, targetBundle)));
                }
            }

            // Constructing parameters.

            int count = BundleEstimationModel.GetModelParameterCount(
                parameterCountTransform, parameterCountLens, mapBundleToMosaicIndices.Count);

            Vector<double> parameters = new DenseVector(count);

            // Transform parameters.

            for (int i = 0; i < indicesPlaced.Count; i++)
            {
                // Transform blocks come first in the vector, in bundle-index order.
                int index = mapBundleToMosaicIndices[i];
                int index2 = i * parameterCountTransform;

                var parameters2 = transforms[index].Parameters;

                for (int j = 0; j < parameterCountTransform; j++)
                {
                    parameters[index2 + j] = parameters2[j];
                }
            }

            // Lens parameters.

            if (parameterCountLens != 0)
            {
                var parametersLens = LensModel.GetParameters(lensModelEstimation);

                for (int i = 0; i < parameterCountLens; i++)
                {
                    // Lens parameters occupy the last parameterCountLens slots of the vector,
                    // after all transform blocks.
                    parameters[count - parameterCountLens + i] = parametersLens[i];
                }
            }

            // Estimation.

            BundleEstimationModel nonlinearModel =
                new BundleEstimationModel(indicesAdjusting.
                Concat(indicesPlaced).ToArray(), mapMosaicToBundleIndices,
                transforms, pairs, LensModel, lensModelEstimation);

            // The model lists adjusting nodes before placed ones; DebugNonlinearModelIteration
            // rebuilds a display path from this order.
            NonlinearLeastSquaresSolver<BundleEstimationPair>
                estimator = new NonlinearLeastSquaresSolver<BundleEstimationPair>();

            // The absolute convergence threshold is derived from the number of pairs and the
            // configured error tolerance, and the solver runs in HessianGradient mode.
            EstimationSettings estimationSettings2 = new EstimationSettings
            {
                EpsilonValueAbsolute = BundleEstimationModel.GetObjectiveValue(
                    pairs.Count, estimationSettings.ErrorTolerance),
                MaximumIterations = estimationSettings.MaximumIterations,
                MinimumIterations = estimationSettings.MinimumIterations,
                Mode = EstimationMode.HessianGradient
            };

            NonlinearLeastSquaresSolverIterationEventHandler<BundleEstimationPair>
                iterationHandler = null;

            // The iteration handler is attached only at the Max debug level, because each call can
            // render a mosaic.
            if (DebugUtils.GetLevel(typeof(GlobalEstimator)) == DebugLevel.Max)
            {
                iterationHandler +=
                    (sender, args) => DebugNonlinearModelIteration(args, lensModelEstimation,
                        operationDescription);

                estimator.Iteration += iterationHandler;
            }

            // The solver updates the parameter vector in place through ref.
            EstimationResult estimationResult = estimator.Estimate(nonlinearModel,
                pairs, estimationSettings2, ref parameters);

            // Reaching the iteration limit still counts as usable, so its parameters are written
            // back and Success is returned.
            if ((estimationResult != EstimationResult.Success) &&
                (estimationResult != EstimationResult.MaximumIterationsReached))
            {
                return estimationResult;
            }

            if (DebugUtils.GetLevel(typeof(GlobalEstimator)) == DebugLevel.Max)
            {
                estimator.Iteration -= iterationHandler;
            }

            // Getting optimized parameters back.

            foreach (var pair in mapMosaicToBundleIndices)
            {
                int mosaicIndex = pair.Key;
                int bundleIndex = pair.Value;

                // Results are copied into the existing Transform objects' Parameters arrays, so
                // every holder of those objects, including the caller's dictionary, sees the
                // change.
                var bundleIndices = bundleIndex * parameterCountTransform;
                var p2 = parameters.SubVector(bundleIndices, parameterCountTransform).ToArray();
                p2.CopyTo(transforms[mosaicIndex].Parameters, 0);
            }

            if (parameterCountLens != 0)
            {
                var p2 = parameters.SubVector(count - parameterCountLens,
                    parameterCountLens).ToArray();
                // This writes into the shared LensModel, so later passes and the final result use
                // the refined lens.
                LensModel.SetParameters(lensModelEstimation, p2);
            }

            return EstimationResult.Success;
        }

        /// <summary>
        /// Handles the <see
        /// cref="NonlinearLeastSquaresSolver{TPair}.Iteration"/> event for fields.
        /// </summary>
        private void DebugNonlinearModelIteration(
            NonlinearLeastSquaresSolverIterationEventArgs<BundleEstimationPair> args,
            LensModelEstimation lensModelEstimation, string operationDescription)
        {
            // Rebuilds the current state of the mosaic from the solver's intermediate parameters
            // without changing the estimator's own transforms or lens.
            BundleEstimationModel nonlinearModel =
                (BundleEstimationModel) args.NonlinearModel;

            // Chains the model's node indices in their stored order into a path, which is enough
            // for drawing but is not the real placement path.
            List<PathNode> lPath = new List<PathNode>();

            // Fake a placement path.

            lPath.Add(new PathNode(nonlinearModel.NodeIndices.First()));

            for (int i = 1; i < nonlinearModel.NodeIndices.Count; i++)
            {
                lPath.Add(new PathNode(nonlinearModel.NodeIndices[i - 1],
                    nonlinearModel.NodeIndices[i]));
            }

            // Getting transforms.

            Dictionary<int, Transform> lTransforms = new Dictionary<int, Transform>();

            foreach (PathNode pathNode in lPath)
            {
                // Transforms being optimized are built from the reference transform
                // and the current values of their parameters.

                int pathIndex = pathNode.IndexCurrent;

                int bundleIndex;
                Transform transform;
                // Nodes with a bundle index take their parameters from the current solver vector,
                // placed into a clone of the reference transform so that the stored transforms
                // stay unchanged.
                if (nonlinearModel.MapBundleIndices.TryGetValue(pathIndex, out bundleIndex))
                {
                    transform = (Transform)
                        nonlinearModel.TransformReference.Clone();

                    int paramIndexCount = transform.Parameters.Length;
                    args.ParametersCurrent.SubVector(bundleIndex * paramIndexCount,
                        paramIndexCount).ToArray().CopyTo(transform.Parameters, 0);
                }
                else
                {
                    // Fixed nodes use their stored transform unchanged.
                    transform = nonlinearModel.Transforms[pathIndex];
                }
                // The drawing code receives inverted transforms, in the same form that step 1
                // stores in Transforms.
                lTransforms.Add(pathNode.IndexCurrent, transform.GetInverse());
            }

            // Retrieving lens model.

            LensModel lLensModel = (LensModel) LensModel.Clone();
            int lensParameterCount = lLensModel.GetParameterCount(lensModelEstimation);

            if (lensParameterCount != 0)
            {
                // Lens parameters sit at the end of the vector, matching the layout built in
                // EstimateTransformsGlobal.
                int offset = args.ParametersCurrent.Count;

                lLensModel.SetParameters(lensModelEstimation,
                    args.ParametersCurrent.SubVector(offset - lensParameterCount,
                    lensParameterCount).ToArray());
            }

            // Producing debug mosaic if needed.

            if (args.Iteration == 1 || args.ValueNew < args.ValueCurrent)
            {
                // A mosaic is drawn on the first iteration and then only when an iteration lowers
                // the objective value.
                DebugDrawMosaic(MosaicOptions, PictureProvider, Nodes, Features,
                    Edges, lPath, lTransforms, lLensModel,
                    string.Format("[{0}] Iteration {1}", operationDescription,
                    args.Iteration));
            }
        }

        #endregion
    }
}
