/*
 * Computes a maximum flow by growing two search trees, one rooted at the nodes labelled 1 and one
 * at the nodes labelled 2, until a residual edge joins them. Each outer iteration runs three
 * stages on the graph's shared node and edge arrays. Growth takes nodes from the two per-tree
 * queues. Augmentation pushes the bottleneck amount along the joined path and marks the child end
 * of each saturated tree edge as an orphan. Adoption either reattaches each orphan inside its own
 * tree or frees it. Trees persist between iterations, so only the parts cut by saturation are
 * rebuilt.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;

using CalneDor.Base;
using CalneDor.Base.Math.Graphs;

#endregion

/// <summary>
/// Node state is used as two bits: value 2 marks a node queued to grow its tree, value 1 marks an
/// orphan awaiting adoption; label 0 marks a node claimed by neither tree.
/// </summary>
internal sealed class BoykovKolmogorovAlgorithm : MaxFlowAlgorithm
{
    /// <summary>
    /// Works in place, overwriting residual capacities, labels, states and parent edges. Roots must
    /// already carry label 1 or 2 to pass the growth checks, and must have EdgeParent -1, because
    /// the path walks in augmentation stop only there.
    /// </summary>
    protected override void ComputeMaxFlow(Graph graph, List<int> sourceNodes, List<int> sinkNodes)
    {
        // Access internal graph data.
        GraphNode[] nodes = graph.Nodes;

        // Apply the algorithm.
        {
            GraphEdge[] edges = graph.Edges;

            GraphNode node;

            int currentEdge;
            int currentNode;

            // Initialize run info.
            List<int> path = new List<int>();
            // Sink-side edges of the current path, stored in flow direction from the joining edge
            // toward a sink root.
            List<int> newPath = new List<int>();
            // Whole current path as edge indices in flow order, handed to the progress handler for
            // drawing.
            List<int> pathNodes = new List<int>();

            // Growth queue of the tree labelled 1. A node can be enqueued again after adoption
            // changes, so stale entries are filtered when they reach the head.
            Queue<int> sourceOrphans = new Queue<int>(nodes.Length);
            Queue<int> sinkOrphans = new Queue<int>(nodes.Length);

            // Setup sources.
            foreach (int sourceNodeIndex in sourceNodes)
            {
                node = nodes[sourceNodeIndex];
                // Marking the root with state 2 lets it pass the label and state check in its
                // tree's growth branch.
                nodes[sourceNodeIndex] = new GraphNode(node.Label, 2, node.EdgeFirst, node.EdgeParent);
                sourceOrphans.Enqueue(sourceNodeIndex);
            }

            // Setup sinks.
            foreach (int sinkNodeIndex in sinkNodes)
            {
                node = nodes[sinkNodeIndex];
                nodes[sinkNodeIndex] = new GraphNode(node.Label, 2, node.EdgeFirst, node.EdgeParent);
                sinkOrphans.Enqueue(sinkNodeIndex);
            }

            // Holds orphans created by augmentation and by adoption itself; it is drained
            // completely in every iteration.
            Queue<int> adoptionQueue = new Queue<int>(nodes.Length);

            // There is no upper bound; the loop exits only through the break when no joining edge
            // is found. ShowProgressInterval must be nonzero, since the modulo below would
            // otherwise throw.
            for (int iteration = 0; ; ++iteration)
            {
                // 1. The Tree and 2. The Grow Stage

                if (iteration % ShowProgressInterval == 0)
                    OnShowProgress(new ShowProgressEventArgs(graph, iteration, Localization.ShowProgressTreeGrowStage, null));

                // Index of an edge running from a node labelled 1 to a node labelled 2, or -1
                // until one is found. Both growth branches store it in this direction, so
                // augmentation treats both cases alike.
                int pathEdge = -1;

                // Each pass handles at most one node from each tree, so the two trees grow at a
                // similar pace.
                while (pathEdge == -1 && (sourceOrphans.Count != 0 || sinkOrphans.Count != 0))
                {
                    if (sourceOrphans.Count != 0)
                    {
                        currentNode = sourceOrphans.Peek();
                        node = nodes[currentNode];

                        // Drops entries that were freed, moved to the other tree or already
                        // scanned; the continue also skips the sink half of this pass.
                        if (node.Label != 1 || node.State != 2)
                        {
                            sourceOrphans.Dequeue();
                            continue;
                        }

                        // An outgoing edge with residual capacity either lets a free target join
                        // this tree with this edge as its parent, or, if the target is already in
                        // the sink tree, closes a path.
                        for (currentEdge = node.EdgeFirst; currentEdge != -1; currentEdge = edges[currentEdge].EdgeNext)
                        {
                            GraphEdge edge = edges[currentEdge];
                            if (edge.ResidualCapacity > 0)
                            {
                                int targetNode = edge.NodeTarget;
                                GraphNode x = nodes[targetNode];
                                if (x.Label == 0)
                                {
                                    // The new child is active, and its parent edge points from
                                    // parent to child.
                                    nodes[edge.NodeTarget] = new GraphNode(1, 2, x.EdgeFirst, currentEdge);
                                    sourceOrphans.Enqueue(targetNode);
                                }
                                else if (x.Label == 2)
                                {
                                    pathEdge = currentEdge;
                                    break;
                                }
                            }
                        }

                        // The node stays at the head of the queue with its state unchanged, so it
                        // is scanned again next iteration; edges after the joining one were not
                        // examined.
                        if (pathEdge != -1)
                            break;

                        // Fully scanned, so the node stays in the tree but is passive (state 0).
                        nodes[currentNode] = new GraphNode(1, 0, node.EdgeFirst, node.EdgeParent);
                        sourceOrphans.Dequeue();
                    }


                    if (sinkOrphans.Count != 0)
                    {
                        currentNode = sinkOrphans.Peek();
                        node = nodes[currentNode];

                        if (node.Label != 2 || node.State != 2)
                        {
                            sinkOrphans.Dequeue();
                            continue;
                        }

                        // In the sink tree flow must run from the neighbour into this node, so
                        // capacity is read on the edge pointing back at this node.
                        for (currentEdge = node.EdgeFirst; currentEdge != -1; currentEdge = edges[currentEdge].EdgeNext)
                        {
                            GraphEdge reverseEdge = edges[currentEdge];
                            GraphEdge edge = edges[reverseEdge.EdgeReverse];
                            if (edge.ResidualCapacity > 0)
                            {
                                int targetNode = reverseEdge.NodeTarget;
                                GraphNode x = nodes[targetNode];
                                if (x.Label == 0)
                                {
                                    // The parent edge is again stored from parent to child, which
                                    // here is opposite to the flow direction.
                                    nodes[reverseEdge.NodeTarget] = new GraphNode(2, 2, x.EdgeFirst, currentEdge);
                                    sinkOrphans.Enqueue(targetNode);
                                }
                                else if (x.Label == 1)
                                {
                                    // The reverse of reverseEdge runs from the source-tree
                                    // neighbour into this node, the same direction the source
                                    // branch stores.
                                    pathEdge = reverseEdge.EdgeReverse;
                                    break;
                                }
                            }
                        }

                        if (pathEdge != -1)
                            break;

                        nodes[currentNode] = new GraphNode(2, 0, node.EdgeFirst, node.EdgeParent);
                        sinkOrphans.Dequeue();
                    }
                }


                // 3. Augmentation Stage.
                if (iteration % ShowProgressInterval == 0)
                    OnShowProgress(new ShowProgressEventArgs(graph, iteration, Localization.ShowProgressAugmentationStage, null));

                // Both queues ran dry without a joining edge, so no augmenting path remains.
                if (pathEdge == -1)
                    break;

                currentEdge = pathEdge;
                GraphEdge t_initial_edge = edges[currentEdge];
                // The bottleneck starts at the joining edge's capacity and is lowered by every
                // tree edge along the path.
                int minimumResidualCapacty = t_initial_edge.ResidualCapacity;

                path.Clear();
                // Starting at the tail of the joining edge, each step moves to the parent, found
                // as the target of the parent edge's reverse.
                node = nodes[edges[t_initial_edge.EdgeReverse].NodeTarget];
                while (node.EdgeParent != -1)
                {
                    int edgeParentIndex = node.EdgeParent;
                    GraphEdge edgeParent = edges[edgeParentIndex];
                    path.Add(edgeParentIndex);
                    minimumResidualCapacty = Math.Min(minimumResidualCapacty, edgeParent.ResidualCapacity);
                    node = nodes[edges[edgeParent.EdgeReverse].NodeTarget];
                }
                // Reversal puts the source-side edges in flow order, from the root to the joining
                // edge.
                path.Reverse();

                newPath.Clear();
                // Starting at the head of the joining edge, each parent edge is replaced by its
                // reverse, so the stored edges point from child to parent, which is the flow
                // direction.
                node = nodes[t_initial_edge.NodeTarget];
                while (node.EdgeParent != -1)
                {
                    int edgeParentIndex = node.EdgeParent;
                    GraphEdge t_edge_parent = edges[edgeParentIndex];

                    int reverseEdgeParentIndex = t_edge_parent.EdgeReverse;
                    GraphEdge t_edge_parent_reverse = edges[reverseEdgeParentIndex];

                    newPath.Add(reverseEdgeParentIndex);
                    minimumResidualCapacty = Math.Min(minimumResidualCapacty, t_edge_parent_reverse.ResidualCapacity);
                    node = nodes[t_edge_parent_reverse.NodeTarget];
                }

                pathNodes.Clear();
                pathNodes.AddRange(path);
                pathNodes.Add(currentEdge);
                pathNodes.AddRange(newPath);

                foreach (int t_edge_path_index in path)
                {
                    GraphEdge t_edge_path = edges[t_edge_path_index];

                    // An edge whose residual equals the bottleneck saturates, and because tree
                    // edges point from parent to child, its target loses its link to the root. For
                    // example, capacities 5, 3 and 7 give a bottleneck of 3: the middle edge drops
                    // to 0 and orphans its target, the others become 2 and 4, and every reverse
                    // edge gains 3. Ties saturate several edges at once, each creating one orphan.
                    if (t_edge_path.ResidualCapacity == minimumResidualCapacty)
                    {
                        edges[t_edge_path_index].ResidualCapacity = 0;

                        int t_node_path_index = t_edge_path.NodeTarget;
                        nodes[t_node_path_index].State |= 1;
                        adoptionQueue.Enqueue(t_node_path_index);
                    }
                    else
                    {
                        edges[t_edge_path_index].ResidualCapacity -= minimumResidualCapacty;
                    }

                    edges[t_edge_path.EdgeReverse].ResidualCapacity += minimumResidualCapacty;
                }

                // The joining edge is not a tree edge, so saturating it creates no orphan.
                edges[currentEdge].ResidualCapacity -= minimumResidualCapacty;
                edges[t_initial_edge.EdgeReverse].ResidualCapacity += minimumResidualCapacty;

                foreach (int t_edge_path_index in newPath)
                {
                    GraphEdge t_edge_path = edges[t_edge_path_index];
                    int t_edge_path_reverse_index = t_edge_path.EdgeReverse;

                    // Sink-side edges point from child to parent, so the orphan is the edge's
                    // tail, found as the target of its reverse.
                    if (edges[t_edge_path_index].ResidualCapacity == minimumResidualCapacty)
                    {
                        edges[t_edge_path_index].ResidualCapacity = 0;

                        int t_node_path_target_index = edges[t_edge_path_reverse_index].NodeTarget;
                        nodes[t_node_path_target_index].State |= 1;
                        adoptionQueue.Enqueue(t_node_path_target_index);
                    }
                    else
                    {
                        edges[t_edge_path_index].ResidualCapacity -= minimumResidualCapacty;
                    }

                    edges[t_edge_path_reverse_index].ResidualCapacity += minimumResidualCapacty;
                }

                if (iteration % ShowProgressInterval == 0)
                    OnShowProgress(new ShowProgressEventArgs(graph, iteration, Localization.ShowProgressAdoptionStage, pathNodes));


                // 4. Adoption Stage
                int t_adoption_stage_iteration = 0;
                // Each orphan first looks for a valid parent in its own tree; failing that, it
                // frees itself and passes the loss on to its neighbours.
                while (adoptionQueue.Count != 0)
                {
                    currentNode = adoptionQueue.Dequeue();
                    node = nodes[currentNode];
                    // Skips entries that are no longer orphans, such as nodes already adopted,
                    // freed, or queued twice.
                    if ((node.State & 1) != 1)
                        continue;

                    bool parentFound = false;

                    for (currentEdge = node.EdgeFirst; currentEdge != -1; currentEdge = edges[currentEdge].EdgeNext)
                    {
                        GraphEdge edge = edges[currentEdge];
                        int targetNode = edge.NodeTarget;
                        GraphNode x = nodes[targetNode];
                        // A candidate parent must share the orphan's label and have residual
                        // capacity in the tree's direction: into the orphan for label 1, out of
                        // the orphan for label 2.
                        if (x.Label == node.Label)
                        {
                            if (node.Label == 1 && edges[edge.EdgeReverse].ResidualCapacity == 0)
                                continue;

                            if (node.Label == 2 && edges[currentEdge].ResidualCapacity == 0)
                                continue;

                            GraphNode y = x;
                            // The candidate is valid only if its parent chain reaches a node with
                            // no parent without meeting an orphan; otherwise it hangs from a cut
                            // subtree.
                            while ((y.State & 1) != 1 && y.EdgeParent != -1)
                            {
                                y = nodes[edges[edges[y.EdgeParent].EdgeReverse].NodeTarget];
                            }
                            if ((y.State & 1) != 1)
                            {
                                // The reverse edge runs from the candidate to the orphan, keeping
                                // the parent-to-child convention. Setting state 2 clears the
                                // orphan bit.
                                nodes[currentNode] = new GraphNode(node.Label, 2, node.EdgeFirst, edge.EdgeReverse);
                                parentFound = true;
                                break;
                            }
                        }
                    }

                    if (!parentFound)
                    {
                        for (currentEdge = node.EdgeFirst; currentEdge != -1; currentEdge = edges[currentEdge].EdgeNext)
                        {
                            GraphEdge edge = edges[currentEdge];
                            int targetNode = edge.NodeTarget;
                            GraphNode t_node = nodes[targetNode];
                            if (t_node.Label == node.Label)
                            {
                                if (node.Label == 1 && edges[edge.EdgeReverse].ResidualCapacity > 0 || node.Label == 2 && edges[currentEdge].ResidualCapacity > 0)
                                {
                                    // A same-tree neighbour that can reach this node is set
                                    // active, keeping any orphan bit, and is queued for growth so
                                    // it can reclaim the node later.
                                    nodes[targetNode].State = (byte)(2 | (t_node.State & 1));

                                    if (node.Label == 1)
                                        sourceOrphans.Enqueue(targetNode);
                                    else
                                        sinkOrphans.Enqueue(targetNode);
                                }

                                // A neighbour whose parent is this node becomes an orphan with its
                                // parent cleared, so the loss cascades through the adoption queue.
                                if (t_node.EdgeParent != -1 && edges[edges[t_node.EdgeParent].EdgeReverse].NodeTarget == currentNode)
                                {
                                    nodes[targetNode] = new GraphNode(t_node.Label, (byte)(t_node.State | 1), t_node.EdgeFirst, -1);
                                    adoptionQueue.Enqueue(targetNode);
                                }
                            }
                        }

                        // The freed node gets label 0, no state and no parent, so either tree can
                        // claim it during growth.
                        nodes[currentNode] = new GraphNode(0, 0, node.EdgeFirst, -1);
                    }

                    if (iteration % ShowProgressInterval == 0)
                        OnShowProgress(new ShowProgressEventArgs(graph, iteration, String.Format(CultureInfo.CurrentCulture, Localization.ShowProgressAdoptionStageIteration, t_adoption_stage_iteration, currentNode), null));

                    // The counter is used only in progress messages.
                    ++t_adoption_stage_iteration;
                }
            }
        }
    }
}
