/*
 * Chains pairwise edge transforms along a path so that every visited node gets one accumulated
 * transform, starting from a fresh transform for the path's first node. All edge transforms are
 * first cached under a key combined from the source and target indices. Each later path step then
 * looks up the edge from the previous node to the current one, or inverts the reverse edge, and
 * combines it with the previous node's accumulated transform. The path must list each node's
 * predecessor before the node itself, and the resulting dictionary is stored in Transforms.
 */
namespace CalneDor.Stitching
{
    #region Using Directives

    using System;
    using Checks = CalneDor.Core.Checks;
    using System.Collections.Generic;
    using CalneDor.Base.Math.Solvers;
    using CalneDor.Base;
    using CalneDor.Core;
    using CalneDor.Core.Debug;

    #endregion

    /// <summary>
    /// Performs sequential global parameter estimation.
    /// </summary>
    public sealed class SequentialGlobalEstimator : GlobalEstimator
    {
        public SequentialGlobalEstimator(MosaicOptions mosaicOptions,
            PictureProvider pictureProvider,
            Dictionary<int, MosaicGraphNode> nodes,
            Dictionary<int, List<Feature>> features,
            Dictionary<int, Dictionary<int, MosaicGraphEdge>> edges,
            List<PathNode> path)
            : base(mosaicOptions, pictureProvider, nodes, features, edges, path)
        {
        }

        protected override bool EstimateTransforms(object data, out EstimationResult estimationResult)
        {
            // Throws unless the data is a GlobalEstimatorData.
            Checks.CheckType(data, typeof(GlobalEstimatorData));

            #pragma warning disable 168
            var globalEstimatorData = (GlobalEstimatorData)data;
            #pragma warning restore 168

            long iCurrentStepProgress = 0;

            // Progress is counted per path step after the first node: a path of 4 nodes reports
            // 1/3, 2/3 and 3/3.
            long iOverallIterations = Path.Count - 1;

            // cache the transforms, indexed by the combined indices (for performance)
            var transformDictionary = new Dictionary<int, Transform>();
            var transformCache = new Dictionary<uint, Transform>();
            foreach (var sourceKeyValuePair in Edges)
            {
                int x = sourceKeyValuePair.Key;
                var targetKeyValuePair = sourceKeyValuePair.Value;

                foreach (var qq in targetKeyValuePair)
                {
                    int y = qq.Key;
                    var mosaicGraphEdge = qq.Value;
                    var transform = mosaicGraphEdge.Transform;
                    var lensModel = mosaicGraphEdge.LensModel;
                    // Indices are cast to ushort for CombineIndices, so they must lie within 0 to
                    // 65535. Dictionary.Add throws if the same source and target pair appears
                    // twice.
                    transformCache.Add(Mosaic.CombineIndices((ushort)x, (ushort)y), transform);
                }
            }

            // calculate the transform for the first node in the path
            transformDictionary.Add(Path[0].IndexCurrent, MosaicOptions.GetTransformInfo().CreateTransform());

            // use the path to determine individual transformation chains
            for (int i = 1; i < Path.Count; i++)
            {
                var pathNode = Path[i];

                ushort x = (ushort)pathNode.IndexPrevious;
                ushort y = (ushort)pathNode.IndexCurrent;

                Transform transformIntermediate;
                // When no edge from x to y is cached, the edge from y to x is inverted instead. If
                // neither edge exists, the indexer throws KeyNotFoundException.
                if (!transformCache.TryGetValue(Mosaic.CombineIndices(
                    (ushort)x, (ushort)y), out transformIntermediate))
                {
                    transformIntermediate = transformCache[
                        Mosaic.CombineIndices((ushort)y, (ushort)x)].GetInverse();
                }

                // x must already have an entry, which holds when the path visits each
                // IndexPrevious earlier. For a path A, B, C this gives T(B) = T(A).Add(E(A,B)) and
                // T(C) = T(B).Add(E(B,C)). A node reached twice makes the Add below throw.
                var combinedTransform = transformDictionary[(int)x];
                transformDictionary.Add((int)y, combinedTransform.Add(transformIntermediate));

                // Stopping breaks after the current node's transform has been recorded, so
                // Transforms then covers only the nodes reached so far.
                if (CheckStop())
                {
                    break;
                }

                ++iCurrentStepProgress;
                UpdateStatus(iCurrentStepProgress, iOverallIterations);

                // debug mosaic if requested
                if (DebugUtils.GetLevel(typeof(GlobalEstimator)) == DebugLevel.High)
                {
                    // Debug drawing uses the path prefix up to step i, paired with the inverse of
                    // each node's accumulated transform, so each labelled step shows the mosaic
                    // built up to that point.
                    var pathCurrent = new List<PathNode>();

                    for (int ii = 0; ii <= i; ++ii)
                    {
                        pathCurrent.Add(Path[ii]);
                    }

                    var transformsCurrent = new Dictionary<int, Transform>();

                    foreach (var pathNodeCurrent in pathCurrent)
                    {
                        transformsCurrent.Add(pathNodeCurrent.IndexCurrent,
                            transformDictionary[pathNodeCurrent.IndexCurrent].GetInverse());
                    }

                    DebugDrawMosaic(MosaicOptions, PictureProvider, Nodes, Features, Edges, pathCurrent,
                        transformsCurrent, LensModel, String.Format(@"Step #{0}", i));
                }
            }

            Transforms = transformDictionary;

            estimationResult = EstimationResult.Success;

            return true;
        }
    }
}
