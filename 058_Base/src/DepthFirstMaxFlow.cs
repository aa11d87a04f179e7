/*
 * Finds a maximum flow by repeated augmenting paths, as BreadthFirstMaxFlow does, but each pass
 * explores depth-first with a stack, so it follows one branch as deep as it goes before
 * backtracking. A pass records on each reached node its parent edge and stops at the first sink.
 * It then pushes the path's bottleneck amount into the residual capacities and resets the labels.
 * The method returns once a pass reaches no sink.
 */
using System;
using System.Collections.Generic;
using CalneDor.Base.Math.Graphs;
using CalneDor.Core;

/// <summary>
/// Реализует алгоритм поиска максимального потока на основе поиска в глубину.
/// </summary>
/// 
/// <see cref="CalneDor.Base.Math.Graphs.MaxFlowAlgorithm" />
[   Serializable]
internal sealed class DepthFirstMaxFlow: MaxFlowAlgorithm {

	protected override void ComputeMaxFlow(
		Graph graph, List<int> sourceNodes, List<int> sinkNodes
		) {
		var nodes = graph.Nodes;
		var edges = graph.Edges;
		var path = new List<int>();
		var stack = new Stack<int>(nodes.Length);
		for (int iteration = 0; ; ++iteration) {
			int modulo = iteration % ShowProgressInterval;
			if (modulo == 0) {
				OnShowProgress(new ShowProgressEventArgs(graph, iteration, "DFS (start)", null));
			}
			GraphNode node, nodeTarget = GraphNode.Empty;
			stack.Clear();
			// Pushing the sources in reverse leaves the first listed source on top, so it is
			// explored first.
			for (int index = sourceNodes.Count - 1; index >= 0; --index) {
				stack.Push(sourceNodes[index]);
			}
			bool targetFound = false;
			while (stack.Count > 0 && !targetFound) {
				node = nodes[stack.Peek()];
				bool nodeAdded = false;
				for (int edgeIndex = node.EdgeFirst; edgeIndex != -1;) {
					GraphEdge edge = edges[edgeIndex];
					if (edge.ResidualCapacity != 0) {
						int nodeTargetIndex = edge.NodeTarget;
						GraphNode nodeT = nodes[nodeTargetIndex];
						if (nodeT.Label == 0) {
							nodes[edge.NodeTarget] = new GraphNode(node.Label, nodeT.State, nodeT.EdgeFirst, edgeIndex);
							// The new node goes on top and is scanned next; its parent stays below
							// and is rescanned from its first edge once the child is popped.
							stack.Push(nodeTargetIndex);
							nodeAdded = true;
							break;
						} else {
							if (nodeT.Label == 2) {
								nodes[edge.NodeTarget] = new GraphNode(nodeT.Label, nodeT.State, nodeT.EdgeFirst, edgeIndex);
								nodeTarget = nodes[edge.NodeTarget];
								targetFound = true;
								break;
							}
						}
					}
					edgeIndex = edge.EdgeNext;
				}
				if (!nodeAdded && !targetFound) {
					// A node is popped only when none of its edges leads to an unlabeled node or a
					// sink.
					stack.Pop();
				}
			}
			if (iteration % ShowProgressInterval == 0) {
				OnShowProgress(new ShowProgressEventArgs(graph, iteration, "DFS (end)", null));
			}
			if (nodeTarget.IsEmpty) {
				return;
			}
			path.Clear();
			node = nodeTarget;
			int residualCapacity = Int32.MaxValue;
			for (;;) {
				int edgeIndex = node.EdgeParent;
				GraphEdge edge = edges[edgeIndex];
				path.Add(edgeIndex);
				residualCapacity = System.Math.Min(residualCapacity, edge.ResidualCapacity);
				node = nodes[edges[edge.EdgeReverse].NodeTarget];
				if (node.EdgeParent == -1) {
					break;
				}
			}
			// Residuals 4 and 1 on the path give a bottleneck of 1: forward edges become 3 and 0,
			// and each reverse edge gains 1.
			foreach (int edgeIndex in path) {
				edges[edgeIndex].ResidualCapacity -= residualCapacity;
				edges[edges[edgeIndex].EdgeReverse].ResidualCapacity += residualCapacity;
			}
			if (iteration % ShowProgressInterval == 0) {
				OnShowProgress(new ShowProgressEventArgs(graph, iteration, "DFS (flow reduced)", path));
			}
			// Clears labels and parent edges, then marks sources 1 and sinks 2; the first pass
			// relies on this labeling already being in place when the method is entered.
			for (int index = 0; index < nodes.Length; ++index) {
				node = nodes[index];
				nodes[index] = new GraphNode(0, 0, node.EdgeFirst, -1);
			}
			foreach (int nodeIndex in sourceNodes) {
				node = nodes[nodeIndex];
				nodes[nodeIndex] = new GraphNode(1, 0, node.EdgeFirst, -1);
			}
			foreach (int nodeIndex in sinkNodes) {
				node = nodes[nodeIndex];
				nodes[nodeIndex] = new GraphNode(2, 0, node.EdgeFirst, -1);
			}
		}
	}

}
