/*
 * Finds a maximum flow by augmenting again and again along paths of positive residual capacity,
 * changing the graph's edges and node labels in place. Each pass searches breadth-first from all
 * sources and records on each reached node the edge it was reached by. It stops at the first sink,
 * pushes the bottleneck amount back along those edges, then resets the labels. A pass that reaches
 * no sink ends the method.
 */
using System;
using System.Collections.Generic;
using CalneDor.Base.Math.Graphs;
using CalneDor.Core;

/// <summary>
/// Реализует алгоритм поиска максимального потока на основе поиска в ширину.
/// </summary>
/// 
/// <see cref="CalneDor.Base.Math.Graphs.MaxFlowAlgorithm" />
[   Serializable]
internal sealed class BreadthFirstMaxFlow: MaxFlowAlgorithm {

	protected override void ComputeMaxFlow(
		Graph graph, List<int> sourceNodes, List<int> sinkNodes
		) {
		var nodes = graph.Nodes;
		var edges = graph.Edges;
		var path = new List<int>();
		var queue = new Queue<int>(nodes.Length);
		for (int iteration = 0; ; ++iteration) {
			// ShowProgressInterval must be nonzero for these modulo checks; with interval N,
			// progress is reported on passes 0, N, 2N and so on.
			int modulo = iteration % ShowProgressInterval;
			if (modulo == 0) {
				OnShowProgress(new ShowProgressEventArgs(graph, iteration, "BFS (start)", null));
			}
			GraphNode node, nodeTarget = GraphNode.Empty;
			queue.Clear();
			foreach (int nodeIndex in sourceNodes) {
				queue.Enqueue(nodeIndex);
			}
			bool targetFound = false;
			while (queue.Count > 0 && !targetFound) {
				node = nodes[queue.Peek()];
				bool nodeAdded = false;
				// A head that labels one new node stays queued and is rescanned from its first
				// edge; it is dequeued only when no edge leads to an unlabeled node or a sink.
				for (int edgeIndex = node.EdgeFirst; edgeIndex != -1;) {
					GraphEdge edge = edges[edgeIndex];
					if (edge.ResidualCapacity != 0) {
						int nodeTargetIndex = edge.NodeTarget;
						GraphNode nodeT = nodes[nodeTargetIndex];
						if (nodeT.Label == 0) {
							// The reached node takes the head's label, so it is not queued again,
							// and stores the edge it came by as its parent.
							nodes[edge.NodeTarget] = new GraphNode(node.Label, nodeT.State, nodeT.EdgeFirst, edgeIndex);
							queue.Enqueue(nodeTargetIndex);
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
					queue.Dequeue();
				}
			}
			if (iteration % ShowProgressInterval == 0) {
				OnShowProgress(new ShowProgressEventArgs(graph, iteration, "BFS (end)", null));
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
				// The reverse edge's target is this edge's start node; the walk ends at a node
				// with no parent edge, as every source has.
				node = nodes[edges[edge.EdgeReverse].NodeTarget];
				if (node.EdgeParent == -1) {
					break;
				}
			}
			// Residuals 5, 3 and 7 give a bottleneck of 3: forward edges become 2, 0 and 4, each
			// reverse edge gains 3, and the saturated edge is skipped by the next search.
			foreach (int edgeIndex in path) {
				edges[edgeIndex].ResidualCapacity -= residualCapacity;
				edges[edges[edgeIndex].EdgeReverse].ResidualCapacity += residualCapacity;
			}
			if (iteration % ShowProgressInterval == 0) {
				// The same path list is cleared and refilled on the next pass.
				OnShowProgress(new ShowProgressEventArgs(graph, iteration, "BFS (flow reduced)", path));
			}
			// Clears labels and parent edges, then marks sources 1 and sinks 2; the first pass
			// relies on this labeling being in place when the method is entered.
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
