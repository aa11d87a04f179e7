/*
 * Builds a k-d tree over a list of float vectors and answers nearest-neighbour queries on it,
 * either approximately with a visit limit or exactly. Create wraps each vector in a leaf that
 * keeps its list position, then CreateInternal recursively splits the leaves into inner nodes that
 * record the split axis, split position and the parent cell's extent on that axis. Both queries
 * walk from the root and give each pending subtree a lower bound on its squared distance to the
 * query, built up from those stored bounds. A subtree is skipped once the result queue already
 * holds neighborCount entries and its bound cannot beat the worst one kept.
 */
using CalneDor.Core.Collections;
using CalneDor.Licensing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalneDor.Stitching
{
    public sealed class KdTree
    {
        private readonly IKdTreeNode _root;
        private readonly int _dimension;

        /// <summary>
        /// The static constructor runs a license check before any use of the type.
        /// </summary>
        static KdTree()
        {
            Checks.CheckLicense(60);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KdTree"/> class.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="dimension">The dimension.</param>
        private KdTree(IKdTreeNode root, int dimension)
        {
            _root = root;
            _dimension = dimension;
        }

        /// <summary>
        /// Creates the specified k-d tree.
        /// </summary>
        /// <param name="dataset">The dataset.</param>
        /// <returns></returns>
        public static KdTree Create(IList<float[]> dataset)
        {
            // The dataset needs at least one point, because the dimension is read from dataset[0].
            // Every vector is assumed to have that length.
            int dimension = dataset[0].Length;
            KdTreeLeaf[] leaves = new KdTreeLeaf[dataset.Count];
            for (int l = 0; l < dataset.Count; ++l)
            {
                // Each leaf keeps a reference to the caller's vector and its position l, so query
                // results can be mapped back to dataset indices.
                leaves[l] = new KdTreeLeaf(dataset[l], l);
            }
            float[] initialMin = new float[dimension];
            float[] initialMax = new float[dimension];
            for (int d = 0; d < dimension; ++d)
            {
                // The root cell is unbounded. Because float.MinValue and float.MaxValue cancel,
                // the first midpoint on any axis is 0, which CreateInternal then clamps into the
                // data range.
                initialMin[d] = float.MinValue;
                initialMax[d] = float.MaxValue;
            }
            IKdTreeNode root = CreateInternal(leaves, initialMin, initialMax, dimension);
            return new KdTree(root, dimension);
        }

        /// <summary>
        /// Approximates the nearest neigbors.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="neighborCount">The nearest neighbor count.</param>
        /// <param name="searchLimit">The search limit.</param>
        /// <returns></returns>
        public KeyValuePair<double, KdTreeLeaf>[] NearestNeigborApproximate(float[] query, int neighborCount, int searchLimit)
        {
            PriorityQueue<double, KdTreeLeaf> nearestNeighbors = new PriorityQueue<double, KdTreeLeaf>(neighborCount);
            PriorityQueue<float, IKdTreeNode> priorityQueue = new PriorityQueue<float, IKdTreeNode>();
            // The root starts at priority 0. Every priority is a lower bound on the squared
            // distance from the query to anything inside that subtree.
            priorityQueue.Enqueue(0.0f, this._root);

            int count = 0;
            while (priorityQueue.Any())
            {
                float headPriority = priorityQueue.HeadPriority;

                // The best-first search stops once the result is full and the closest pending
                // subtree cannot beat the worst neighbour kept.
                if ((nearestNeighbors.Count == neighborCount) && (headPriority >= nearestNeighbors.TailPriority)) break;

                IKdTreeNode node = priorityQueue.Dequeue();
                // The search descends to a leaf along the near side and queues each far sibling it
                // passes on the way.
                while (!node.IsLeaf)
                {
                    KdTreeNode inner = (KdTreeNode)node;
                    int axis = inner.Axis;
                    float value = query[axis];
                    float bound = inner.Position;
                    float delta = value - bound;
                    IKdTreeNode nearSide;
                    float farDist;
                    if (delta <= 0.0f)
                    {
                        // For example, with headPriority 0, value 3, split 5 and the unbounded
                        // root cell, delta is -2 and farDist is 0, so the high child is queued at
                        // 4. When the query lies outside the cell, farDist is negative. Its
                        // square, which is already counted in headPriority, is replaced by the
                        // distance to the split plane.
                        farDist = Math.Min(value - inner.BoundMin, 0.0f);
                        priorityQueue.Enqueue(headPriority - farDist * farDist + delta * delta, inner.ChildHigh);
                        nearSide = inner.ChildLow;
                    }
                    else
                    {
                        farDist = Math.Min(inner.BoundMax - value, 0.0f);
                        priorityQueue.Enqueue(headPriority - farDist * farDist + delta * delta, inner.ChildLow);
                        nearSide = inner.ChildHigh;
                    }
                    node = nearSide;
                }

                KdTreeLeaf leaf = (KdTreeLeaf)node;
                nearestNeighbors.Enqueue(DistanceMeasurement.GetDistanceSsd(query, leaf.Data), leaf);

                ++count;
                // count counts visited leaves and is compared only after the increment, so a
                // searchLimit of 0 or less never triggers this stop.
                if (count == searchLimit) break;
            }

            return nearestNeighbors.ToArray();
        }

        /// <summary>
        /// Finds the exact nearest neigbors.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="neighborCount">The nearest neighbor count.</param>
        /// <returns></returns>
        public KeyValuePair<double, KdTreeLeaf>[] NearestNeigborExact(float[] query, int neighborCount)
        {
            PriorityQueue<double, KdTreeLeaf> nearestNeighbors = new PriorityQueue<double, KdTreeLeaf>(neighborCount);
            // The nodes and their priorities are kept on two parallel stacks, which must always be
            // pushed and popped together.
            Stack<IKdTreeNode> nodeStack = new Stack<IKdTreeNode>(new[] { _root, });
            Stack<float> priorityStack = new Stack<float>(new[] { 0.0f });

            while (nodeStack.Any())
            {
                IKdTreeNode node = nodeStack.Pop();
                float headPriority = priorityStack.Pop();

                // Pruning uses a strict comparison, so subtrees whose bound ties the worst kept
                // distance are still explored.
                if ((nearestNeighbors.Count == neighborCount) && (headPriority > nearestNeighbors.TailPriority)) continue;

                if (node.IsLeaf)
                {
                    KdTreeLeaf leaf = (KdTreeLeaf)node;
                    nearestNeighbors.Enqueue(DistanceMeasurement.GetDistanceSsd(query, leaf.Data), leaf);
                    continue;
                }

                KdTreeNode inner = (KdTreeNode)node;
                int axis = inner.Axis;
                float value = query[axis];
                float bound = inner.Position;
                float delta = value - bound;

                if (delta <= 0.0f)
                {
                    float farDist = Math.Min(value - inner.BoundMin, 0.0f);
                    nodeStack.Push(inner.ChildHigh);
                    priorityStack.Push(headPriority - farDist * farDist + delta * delta);
                    // The near child is pushed last so it is popped first. It inherits the
                    // parent's bound unchanged, while the far child gets the bound raised by the
                    // split-plane distance.
                    nodeStack.Push(inner.ChildLow);
                    priorityStack.Push(headPriority);
                }
                else
                {
                    float farDist = Math.Min(inner.BoundMax - value, 0.0f);
                    nodeStack.Push(inner.ChildLow);
                    priorityStack.Push(headPriority - farDist * farDist + delta * delta);
                    nodeStack.Push(inner.ChildHigh);
                    priorityStack.Push(headPriority);
                }
            }

            return nearestNeighbors.ToArray();
        }

        private static IKdTreeNode CreateInternal(KdTreeLeaf[] leaves, float[] minBounds, float[] maxBounds, int dimension)
        {
            int count = leaves.Length;
            // Recursion ends at a single leaf. CreateInternal is never called with an empty array,
            // because each split below leaves at least one leaf on both sides.
            if (count == 1) return leaves[0];

            // Find the axis with the maximum variance
            int curAxis = 0;
            float maxVariance = 0.0f;
            for (int d = 0; d < dimension; ++d)
            {
                float mean = 0.0f;
                for (int i = 0; i < count; ++i) mean += leaves[i].Data[d];
                mean /= count;

                float curVariance = 0.0f;
                for (int i = 0; i < count; ++i)
                {
                    float val = leaves[i].Data[d];
                    float diff = val - mean;
                    curVariance += diff * diff;
                }

                // When all axes have zero variance, for example with duplicate points, the split
                // stays on axis 0.
                if (curVariance > maxVariance)
                {
                    curAxis = d;
                    maxVariance = curVariance;
                }
            }

            // Split axis min and max bounds to low and high
            float[] split = new float[count];
            for (int i = 0; i < count; ++i)
            {
                split[i] = leaves[i].Data[curAxis];
            }
            // Array.Sort reorders leaves in place by their coordinate on the chosen axis, so the
            // two halves can be taken as contiguous ranges.
            Array.Sort(split, leaves);
            // The split sits at the centre of the cell on this axis rather than at the median. If
            // the centre falls outside the data, it is moved to the nearest data value. For
            // example, coordinates 2, 4 and 9 with midpoint 0 give a split at 2, with {2} going
            // low and {4, 9} going high.
            float midPoint = (minBounds[curAxis] + maxBounds[curAxis]) * 0.5f;
            float splitStart = leaves[0].Data[curAxis];
            float splitEnd = leaves[count - 1].Data[curAxis];
            int splitIndex;
            if (midPoint <= splitStart)
            {
                midPoint = splitStart;
                splitIndex = 1;
            }
            else if (midPoint >= splitEnd)
            {
                midPoint = splitEnd;
                splitIndex = count - 1;
            }
            else
            {
                // This stops at the first leaf whose coordinate is greater than midPoint. The loop
                // terminates because midPoint is below splitEnd, and the first leaf is at or below
                // midPoint, so both sides are non-empty.
                for (splitIndex = 0; leaves[splitIndex].Data[curAxis] <= midPoint; ++splitIndex)
                {
                }
            }
            int leftCount = splitIndex;
            int rightCount = count - leftCount;
            KdTreeLeaf[] left = new KdTreeLeaf[leftCount];
            KdTreeLeaf[] right = new KdTreeLeaf[rightCount];
            Array.Copy(leaves, 0, left, 0, leftCount);
            Array.Copy(leaves, leftCount, right, 0, rightCount);
            float[] leftMin = new float[dimension];
            float[] leftMax = new float[dimension];
            float[] rightMin = new float[dimension];
            float[] rightMax = new float[dimension];
            for (int d = 0; d < dimension; ++d)
            {
                float bmin = minBounds[d];
                float bmax = maxBounds[d];
                leftMin[d] = bmin;
                leftMax[d] = bmax;
                rightMin[d] = bmin;
                rightMax[d] = bmax;
            }
            // The children's cells are the parent cell cut at midPoint. The queries read these
            // bounds back through BoundMin and BoundMax.
            leftMax[curAxis] = midPoint;
            rightMin[curAxis] = midPoint;

            // Build child nodes recursively
            return new KdTreeNode
            (
                axis: curAxis, position: midPoint,
                boundMin: minBounds[curAxis], boundMax: maxBounds[curAxis],
                childLow: CreateInternal(left, leftMin, leftMax, dimension),
                childHigh: CreateInternal(right, rightMin, rightMax, dimension)
            );
        }
    }
}
