/*
 * Builds one path through the mosaic graph by stepping through node indices in ascending numeric
 * order. It starts from whichever node the shared unprocessed set enumerates first and removes
 * each node it visits from that set, so the base class's repeated calls continue with the nodes
 * that remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalneDor.Base;

using CalneDor.Core;

namespace CalneDor.Stitching
{
	public sealed class LinearPathFinder : PathFinder
	{
		private const Int32 Undefined = -1;

		public LinearPathFinder(PictureProvider pictureProvider, Dictionary<Int32, MosaicGraphNode> nodes, Dictionary<Int32, Dictionary<Int32, MosaicGraphEdge>> edges)
			: base(pictureProvider, nodes, edges)
		{
		}

		protected override List<PathNode> GetPath(Object data, PictureProvider pictureProvider, Dictionary<Int32, MosaicGraphNode> nodes, Int32 nodeCount, Dictionary<Int32, Dictionary<Int32, MosaicGraphEdge>> edges, HashSet<Int32> unprocessedNodes, Int32 iteration)
		{
			CalneDor.Core.Checks.CheckNotNull(pictureProvider);
			CalneDor.Core.Checks.CheckCollection(nodes);
			CalneDor.Core.Checks.CheckTrue(nodeCount > 0);
			CalneDor.Core.Checks.CheckCollection(edges);
			CalneDor.Core.Checks.CheckNotNull(unprocessedNodes);
			CalneDor.Core.Checks.CheckTrue(unprocessedNodes.Count != 0);
			CalneDor.Core.Checks.CheckTrue(iteration >= 0);

			var path = new List<PathNode>();

			// The start is decided by HashSet enumeration order, so it is not necessarily the
			// lowest unprocessed index.
			var indexStart = unprocessedNodes.First();

			var indexExpectedNext = Undefined;

			var weightAdjacencyMatrix = GetWeightAdjacencyMatrix();

			path.Add(new PathNode(indexStart));

			unprocessedNodes.Remove(indexStart);

			// Example: with unprocessed {0,1,2}, nodeCount 3, nonzero weights for 0-1 and 1-2, and
			// 0 enumerated first, the path becomes [0], (0,1), (1,2). Nodes 0 and 1 are removed
			// inside this loop and node 2 after it.
			for (var index = indexStart; index < nodeCount - 1; index++)
			{
				var indexCurrent = index;

				var indexNext = index + 1;

				// The mosaic network is not connected.
				if ((weightAdjacencyMatrix[indexCurrent, indexNext] == 0) || (unprocessedNodes.Contains(indexNext) == false))
				{
					break;
				}

				path.Add(new PathNode(indexCurrent, indexNext));

				unprocessedNodes.Remove(index);

				indexExpectedNext = indexNext;
			}

			// The last node reached is never removed inside the loop, so it is removed here. If no
			// step was taken, only the start node was consumed.
			if (indexExpectedNext != Undefined)
			{
				unprocessedNodes.Remove(indexExpectedNext);
			}

			return path;
		}
	}
}
