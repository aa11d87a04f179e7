/*
 * Base job for path finders. Run fills an unprocessed set with the graph's node indices, then
 * calls the subclass's GetPath on that shared set until it is empty, or just once when
 * FindAllPaths is off, and collects the results in Paths. When all paths are found, they are
 * ordered longest first, with ties going to the higher summed edge weight. The weight adjacency
 * matrix is built on first request and then cached for the job, shared with subclasses. FromType
 * maps a PathFinderType to a concrete finder.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalneDor.Base;

using CalneDor.Core;
using CalneDor.Core.Jobs;

using CalneDor.Licensing;


namespace CalneDor.Stitching
{
	public abstract class PathFinder : SimpleJob
	{
		public List<List<PathNode>> Paths { get { return paths; } }

		/// <summary>
		/// Runs once before the type is first used, so no finder can be created without passing the
		/// license check.
		/// </summary>
		static PathFinder()
		{
			CalneDor.Licensing.Checks.CheckLicense(ProductFunction.PathFinding);
		}

		private readonly List<List<PathNode>> paths = new List<List<PathNode>>();

		private readonly PictureProvider pictureProvider;

		private readonly Dictionary<Int32, MosaicGraphNode> nodes;

		private readonly Dictionary<Int32, Dictionary<Int32, MosaicGraphEdge>> edges;

		/// <summary>
		/// Null until the first GetWeightAdjacencyMatrix call fills it.
		/// </summary>
		private int[,] weightAdjacencyMatrix;

		protected PathFinder(PictureProvider pictureProvider, Dictionary<Int32, MosaicGraphNode> nodes, Dictionary<Int32, Dictionary<Int32, MosaicGraphEdge>> edges)
		{
			CalneDor.Core.Checks.CheckNotNull(pictureProvider);
			CalneDor.Core.Checks.CheckCollection(nodes);
			CalneDor.Core.Checks.CheckCollection(edges);

			this.pictureProvider = pictureProvider;
			this.nodes = nodes;
			this.edges = edges;
		}

		protected abstract List<PathNode> GetPath(Object data, PictureProvider pictureProvider, Dictionary<Int32, MosaicGraphNode> nodes, Int32 nodeCount, Dictionary<Int32, Dictionary<Int32, MosaicGraphEdge>> edges, HashSet<Int32> unprocessedNodes, Int32 iteration);

		public static PathFinder FromType(PathFinderType type, PictureProvider pictureProvider, Dictionary<Int32, MosaicGraphNode> nodes, Dictionary<Int32, Dictionary<Int32, MosaicGraphEdge>> edges)
		{
			switch (type)
			{
				case PathFinderType.Linear:
				{
					return new LinearPathFinder(pictureProvider, nodes, edges);
				}

				case PathFinderType.SpanningTree:
				{
					return new SpanningTreePathFinder(pictureProvider, nodes, edges);
				}

				default:
				{
					throw new ApplicationException(string.Format(CalneDor.Strings.Strings.Mosaic_UnknownPathType, type));
				}
			}
		}

		protected override void Run(Object data)
		{
			CalneDor.Core.Checks.CheckType(data, typeof(PathFinderData), false);

			// Assign as a variable to avoid too many indirections later.
			var pathFinderData = (PathFinderData) data;

			paths.Clear();

			var unprocessedNodes = new HashSet<Int32>(nodes.Values.Select(a => a.Index));

			// One past the largest key, passed to GetPath as nodeCount. Keys {0,3,5} give 6, so
			// gaps in the numbering still count toward the bound.
			var maxIndex = nodes.Keys.Max() + 1;

			if (pathFinderData.FindAllPaths)
			{
				// Ends only because each GetPath call removes at least one node from the shared
				// set. A GetPath that removed nothing would repeat forever.
				for (var iteration = 0; unprocessedNodes.Any(); iteration++)
				{
					paths.Add(GetPath(data, pictureProvider, nodes, maxIndex, edges, unprocessedNodes, iteration));
				}

				var weightAdjacencyMatrix = GetWeightAdjacencyMatrix();

				paths.Sort((a, b) =>
				{
					var weightA = 0;

					var weightB = 0;

					var countA = a.Count;

					var countB = b.Count;

					switch (countA.CompareTo(countB))
					{
						case +1:
						{
							return -1;
						}

						case -1:
						{
							return +1;
						}

						default:
						{
							// Starts at 1 because a path's first node carries only its start index
							// and has no previous index. The equal counts ensure b is as long as
							// a.
							for (var index = 1; index < a.Count; index++)
							{
								var pathA = a[index];

								var pathB = b[index];

								weightA += weightAdjacencyMatrix[pathA.IndexPrevious, pathA.IndexCurrent];

								weightB += weightAdjacencyMatrix[pathB.IndexPrevious, pathB.IndexCurrent];
							}

							// Negated so that the path with the heavier summed weight sorts first.
							return -weightA.CompareTo(weightB);
						}
					}
				});
			}
			else
			{
				paths.Add(GetPath(data, pictureProvider, nodes, maxIndex, edges, unprocessedNodes, 0));
			}
		}

		protected int[,] GetWeightAdjacencyMatrix()
		{
			var weightAdjacencyMatrix = this.weightAdjacencyMatrix;

			if (weightAdjacencyMatrix == null)
			{
				this.weightAdjacencyMatrix = weightAdjacencyMatrix = Mosaic.GetWeightAdjacencyMatrix(nodes, edges);
			}

			return weightAdjacencyMatrix;
		}
	}
}
