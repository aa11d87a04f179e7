/*
 * Holds a flow graph as a node array plus an edge array. Edges are chained into per-node adjacency
 * lists through EdgeFirst and EdgeNext, and each edge is paired with its opposite direction
 * through EdgeReverse. With the first constructor, AddSymmetricEdge adds edges two at a time and
 * keeps each node's list in insertion order by remembering the list's last edge. Fill spreads the
 * nonzero labels to unlabelled nodes. Draw renders nodes, residual capacities, tree parent edges
 * and an optional path with GDI+, sized from ScaleFactor. The arrays are exposed directly, so the
 * max-flow algorithms change them in place.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

using CalneDor.Core;

#endregion

namespace CalneDor.Base.Math.Graphs
{
    /// <summary>
    /// Implements a class for representing graph structures.
    /// A graph is two lists of nodes and edges.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    public sealed class Graph
    {
        /// <summary>
        /// Base drawing size: with 32, fonts are 4 px, node disks 8 px across and pens 1.6 px wide.
        /// </summary>
        public const int DefaultScaleFactor = 32;

        private readonly GraphNode[] nodes;
        private readonly GraphEdge[] edges;
        /// <summary>
        /// Count of filled edge slots; Draw visits only these.
        /// </summary>
        private int edgeCount;

        /// <summary>
        /// Last edge of each node's list, with -1 for an empty list. It is null after the second
        /// constructor, so AddSymmetricEdge works only on graphs built by the first.
        /// </summary>
        private readonly int[] lastEdgeIndices;

        /// <summary>
        /// Nodes of the graph.
        /// </summary>
        public GraphNode[] Nodes
        {
            // Returns the live array, so changes made through it affect this graph.
            get { return nodes; }
        }

        /// <summary>
        /// Edges of the graph.
        /// </summary>
        public GraphEdge[] Edges
        {
            get { return edges; }
        }

        /// <summary>
        /// Number of edges in the graph.
        /// </summary>
        public int EdgeCount
        {
            get { return edgeCount; }
        }

        private int scaleFactor = DefaultScaleFactor;

        /// <summary>
        /// Initializes a new instance of the Graph class.
        /// </summary>
        /// <param name="nodes">Nodes.</param>
        /// <param name="maximumEdgeCount">Maximum Edge Count.</param>
        public Graph(GraphNode[] nodes, int maximumEdgeCount)
        {
            this.nodes = nodes;
            // Each AddSymmetricEdge call fills two slots without a bounds check, so
            // maximumEdgeCount must be at least twice the number of calls.
            edges = new GraphEdge[maximumEdgeCount];
            this.edgeCount = 0;

            // Every list starts empty. Node EdgeFirst values are set only when a node gets its
            // first edge, so nodes passed in should start with EdgeFirst -1.
            lastEdgeIndices = new int[nodes.Length];
            for (int i = 0; i < nodes.Length; ++i)
            {
                lastEdgeIndices[i] = -1;
            }
        }

        /// <summary>
        /// Initializes a new instance of the Graph class.
        /// </summary>
        /// <param name="nodes">Nodes.</param>
        /// <param name="edges">Edges.</param>
        public Graph(GraphNode[] nodes, GraphEdge[] edges)
        {
            this.nodes = nodes;
            this.edges = edges;
            // The edges are taken as already linked, and every slot counts as in use.
            this.edgeCount = edges.Length;

            lastEdgeIndices = null;
        }

        /// <summary>
        /// Adds a symmetric edge between two vertices to this graph.
        /// </summary>
        /// <param name="indexNodeSource">Index of the Source Node.</param>
        /// <param name="indexNodeTarget">Index of the Target Node.</param>
        /// <param name="capacity">Capacity.</param>
        public void AddSymmetricEdge(int indexNodeSource, int indexNodeTarget, int capacity)
        {
            // The forward edge goes at index edgeCount and its reverse at edgeCount + 1, each
            // pointing at the other, with equal capacity. For example, a first call with (0, 1, c)
            // gives edges[0] targeting node 1 with reverse 1, edges[1] targeting node 0 with
            // reverse 0, and sets EdgeFirst to 0 for node 0 and to 1 for node 1.
            edges[edgeCount] = new GraphEdge(capacity, indexNodeTarget, -1, edgeCount + 1);

            // Appending at the tail keeps each list in insertion order.
            if (lastEdgeIndices[indexNodeSource] != -1)
            {
                edges[lastEdgeIndices[indexNodeSource]].EdgeNext = edgeCount;
            }

            if (lastEdgeIndices[indexNodeSource] == -1)
            {
                nodes[indexNodeSource].EdgeFirst = edgeCount;
            }

            lastEdgeIndices[indexNodeSource] = edgeCount++;

            // edgeCount now points at the second slot, so edgeCount - 1 is the forward edge just
            // added.
            edges[edgeCount] = new GraphEdge(capacity, indexNodeSource, -1, edgeCount - 1);

            if (lastEdgeIndices[indexNodeTarget] != -1)
            {
                edges[lastEdgeIndices[indexNodeTarget]].EdgeNext = edgeCount;
            }

            if (lastEdgeIndices[indexNodeTarget] == -1)
            {
                nodes[indexNodeTarget].EdgeFirst = edgeCount;
            }

            lastEdgeIndices[indexNodeTarget] = edgeCount++;
        }

        /// <summary>
        /// Fills the graph with the label information.
        /// </summary>
        public void Fill()
        {
            // Performs a breadth-first search of the tree.
            Queue<int> bfs = new Queue<int>(nodes.Length);
            // The seed pass gives each labelled node's label to unlabelled neighbours reached
            // along positive residual edges. A label, once set, never changes, so a node reachable
            // from both labels takes whichever reaches it first in this index-ordered scan.
            for (int i = 0; i < nodes.Length; ++i)
            {
                GraphNode node = nodes[i];
                if (node.Label != 0)
                {
                    for (int j = node.EdgeFirst; j != -1; j = edges[j].EdgeNext)
                    {
                        GraphEdge edge = edges[j];
                        int k = edge.NodeTarget;
                        if (edge.ResidualCapacity > 0 && nodes[k].Label == 0)
                        {
                            nodes[k].Label = node.Label;
                            bfs.Enqueue(k);
                        }
                    }
                }
            }

            // Breadth-first spread continues only through edges with residual capacity.
            while (bfs.Count != 0)
            {
                int queueMenber = bfs.Dequeue();
                GraphNode node = nodes[queueMenber];
                for (int j = node.EdgeFirst; j != -1; j = edges[j].EdgeNext)
                {
                    GraphEdge edge = edges[j];
                    int k = edge.NodeTarget;
                    if (edge.ResidualCapacity > 0 && nodes[k].Label == 0)
                    {
                        nodes[k].Label = node.Label;
                        bfs.Enqueue(k);
                    }
                }
            }

            // The second round ignores capacity, so every node connected at all to a labelled node
            // is labelled; only components with no labelled node stay at 0.
            for (int i = 0; i < nodes.Length; ++i)
            {
                GraphNode node = nodes[i];
                if (node.Label != 0)
                {
                    for (int j = node.EdgeFirst; j != -1; j = edges[j].EdgeNext)
                    {
                        GraphEdge edge = edges[j];
                        int k = edge.NodeTarget;
                        if (nodes[k].Label == 0)
                        {
                            nodes[k].Label = node.Label;
                            bfs.Enqueue(k);
                        }
                    }
                }
            }

            while (bfs.Count != 0)
            {
                int queueMenber = bfs.Dequeue();
                GraphNode node = nodes[queueMenber];
                for (int j = node.EdgeFirst; j != -1; j = edges[j].EdgeNext)
                {
                    GraphEdge edge = edges[j];
                    int k = edge.NodeTarget;
                    if (nodes[k].Label == 0)
                    {
                        nodes[k].Label = node.Label;
                        bfs.Enqueue(k);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the Scale Factor of the graph.
        /// </summary>
        public int ScaleFactor
        {
            get { return scaleFactor; }
            // The value must be positive.
            set { Checks.CheckTrue(value > 0); scaleFactor = value; }
        }

        /// <summary>
        /// Draws the graph int the specified Graphics object.
        /// </summary>
        /// <param name="graphics">Destination graphics object.</param>
        /// <param name="nodesX">X-coordinate of nodes.</param>
        /// <param name="nodesY">Y-coordinate of nodes.</param>
        /// <param name="drawNodeIndices">Draw Node Indices.</param>
        /// <param name="drawCapacities">Draw Capacities.</param>
        public void Draw(Graphics graphics, int[] nodesX, int[] nodesY, bool drawNodeIndices, bool drawCapacities)
        {
            // An empty path draws no path arrows.
            Draw(graphics, nodesX, nodesY, new int[0], drawNodeIndices, drawCapacities);
        }

        /// <summary>
        /// Draws the graph int the specified Graphics object.
        /// </summary>
        /// <param name="graphics">Destination graphics object.</param>
        /// <param name="nodesX">X-coordinate of nodes.</param>
        /// <param name="nodesY">Y-coordinate of nodes.</param>
        /// <param name="path">Path.</param>
        /// <param name="drawNodeIndices">Draw Node Indices.</param>
        /// <param name="drawCapacities">Draw Capacities.</param>
        public void Draw(Graphics graphics, int[] nodesX, int[] nodesY, IList<int> path, bool drawNodeIndices, bool drawCapacities)
        {
            // Configure Graphics object.
            Graphics tg = graphics;
            {
                // Clear graphics content.
                tg.Clear(Color.White);

                // Visualize Graph.
                Font font = new Font("Courier New", (float)ScaleFactor / 8, FontStyle.Regular, GraphicsUnit.Pixel);
                // Every used edge is visited, so each undirected link is drawn twice, once per
                // direction. The source node is found as the target of the reverse edge.
                for (int i = 0; i < edgeCount; ++i)
                {
                    // Each link is drawn once per direction, the source being found as the target
                    // of the reverse edge.
                    GraphEdge edge = edges[i];
                    GraphEdge reverseEdge = edges[edge.EdgeReverse];
                    int targetNode = edge.NodeTarget;
                    int sourceNode = reverseEdge.NodeTarget;

                    int x1 = nodesX[sourceNode];
                    int y1 = nodesY[sourceNode];
                    int x2 = nodesX[targetNode];
                    int y2 = nodesY[targetNode];

                    // No line is drawn when both directions are saturated, light gray when one is,
                    // and gray when both have capacity.
                    if (edge.ResidualCapacity > 0 || reverseEdge.ResidualCapacity > 0)
                    {
                        if (edge.ResidualCapacity == 0 || reverseEdge.ResidualCapacity == 0)
                            graphics.DrawLine(Pens.LightGray, x1, y1, x2, y2);
                        else
                            graphics.DrawLine(Pens.Gray, x1, y1, x2, y2);
                    }

                    if (drawCapacities)
                    {
                        // The midpoint is computed with a halving shift.
                        int x = (x1 + x2) >> 1;
                        int y = (y1 + y2) >> 1;

                        string text = edge.ResidualCapacity.ToString(CultureInfo.InvariantCulture);
                        SizeF size = graphics.MeasureString(text, font);
                        // For mostly horizontal edges the text goes above the midpoint when drawn
                        // left to right and below otherwise; for mostly vertical edges it goes
                        // left or right. This puts the two directions' labels of one link on
                        // opposite sides.
                        if (System.Math.Abs(x1 - x2) > System.Math.Abs(y1 - y2))
                        {
                            y = (int)(x1 < x2 ? y - size.Height : y);
                            x = (int)(x - size.Width / 2);
                        }
                        else
                        {
                            x = (int)(y1 < y2 ? x - size.Width : x);
                            y = (int)(y - size.Height / 2);
                        }

                        graphics.DrawString(text, font, Brushes.Gray, x, y);
                    }
                }

                // Ring pens per label, ScaleFactor / 20 wide with arrow caps; the gray one also
                // draws the parent arrows.
                Pen t_red_path = new Pen(Brushes.LightCoral, (float)ScaleFactor / 20);
                t_red_path.CustomEndCap = new System.Drawing.Drawing2D.AdjustableArrowCap(ScaleFactor / 16f, ScaleFactor / 16f);
                Pen t_blue_path = new Pen(Brushes.DodgerBlue, (float)ScaleFactor / 20);
                t_blue_path.CustomEndCap = new System.Drawing.Drawing2D.AdjustableArrowCap(ScaleFactor / 16f, ScaleFactor / 16f);
                Pen t_gray_path = new Pen(Brushes.Gray, (float)ScaleFactor / 20);
                t_gray_path.CustomEndCap = new System.Drawing.Drawing2D.AdjustableArrowCap(ScaleFactor / 16f, ScaleFactor / 16f);
                // Black pen used for the orphan ring.
                Pen t_orig_path = new Pen(Color.Black, (float)ScaleFactor / 20);

                for (int i = 0; i < nodes.Length; ++i)
                {
                    GraphNode node = nodes[i];

                    int x = nodesX[i];
                    int y = nodesY[i];

                    Brush brush;
                    Pen pen;

                    switch (node.Label)
                    {
                        case 1:
                            brush = Brushes.LightCoral;
                            pen = t_red_path;
                            break;
                        case 2:
                            brush = Brushes.DodgerBlue;
                            pen = t_blue_path;
                            break;
                        default:
                            brush = Brushes.Gray;
                            pen = t_gray_path;
                            break;
                    }

                    // Tree parent arrows are gray whatever the node's label.
                    if (node.EdgeParent != -1)
                        DrawArrow(graphics, nodesX, nodesY, t_gray_path, edges[node.EdgeParent]);

                    // The disk is ScaleFactor / 4 across and centered on the node; with 32 it is 8
                    // px wide starting 4 px left of x.
                    graphics.FillEllipse(brush, x - (ScaleFactor >> 3), y - (ScaleFactor >> 3), ScaleFactor >> 2, ScaleFactor >> 2);

                    // State bit 2 draws an outer ring in the label's colour, 12 px across from x -
                    // 6 at scale 32; bit 1 draws a black ring of 10 px from x - 5, between the
                    // disk and the outer ring.
                    if ((node.State & 2) == 2)
                    {
                        graphics.DrawEllipse(pen, x - (ScaleFactor >> 3) - (ScaleFactor >> 4), y - (ScaleFactor >> 3) - (ScaleFactor >> 4), (ScaleFactor >> 2) + (ScaleFactor >> 3), (ScaleFactor >> 2) + (ScaleFactor >> 3));
                    }
                    if ((node.State & 1) == 1)
                    {
                        graphics.DrawEllipse(t_orig_path, x - (ScaleFactor >> 3) - (ScaleFactor >> 5), y - (ScaleFactor >> 3) - (ScaleFactor >> 5), (ScaleFactor >> 2) + (ScaleFactor >> 4), (ScaleFactor >> 2) + (ScaleFactor >> 4));
                    }

                    if (drawNodeIndices)
                    {
                        string text = i.ToString(CultureInfo.InvariantCulture);
                        SizeF size = graphics.MeasureString(text, font);
                        graphics.DrawString(text, font, Brushes.White, x - size.Width / 2, y - size.Height / 2);
                    }
                }


                t_orig_path.Dispose();
                font.Dispose();

                // Path arrows are drawn last in black, so they lie on top of everything else.
                if (path != null)
                {
                    Pen t_black_path = new Pen(Brushes.Black, (float)ScaleFactor / 20);
                    t_black_path.CustomEndCap = new System.Drawing.Drawing2D.AdjustableArrowCap(ScaleFactor / 16f, ScaleFactor / 16f);
            

                    for (int i = 0; i < path.Count; ++i)
                    {
                        DrawArrow(graphics, nodesX, nodesY, t_black_path, edges[path[i]]);
                    }

                    t_black_path.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws an arrow.
        /// </summary>
        /// <param name="graphics">Destination graphics object.</param>
        /// <param name="nodesX">X-coordinate of nodes.</param>
        /// <param name="nodesY">Y-coordinate of nodes.</param>
        /// <param name="pen">Pen.</param>
        /// <param name="edge">Selected edge.</param>
        private void DrawArrow(Graphics graphics, int[] nodesX, int[] nodesY, Pen pen, GraphEdge edge)
        {
            // The edge's start is the target of its reverse edge.
            int sourceNode = edges[edge.EdgeReverse].NodeTarget;
            int targetNode = edge.NodeTarget;

            int x1 = nodesX[sourceNode];
            int y1 = nodesY[sourceNode];
            int x2 = nodesX[targetNode];
            int y2 = nodesY[targetNode];

            double dx = x2 - x1;
            double dy = y2 - y1;

            double dl = System.Math.Sqrt(dx * dx + dy * dy);

            // Both ends are pulled in by the disk radius, capped at the edge length, so the arrow
            // runs between disk rims. With scale 32 and nodes at (0,0) and (40,0): r = 4, f = 0.1,
            // and the line runs from x = 4 to x = 36.
            double r = System.Math.Min(ScaleFactor >> 3, dl);
            double f = r / dl;

            x1 = (int)System.Math.Round(x1 + dx * f);
            y1 = (int)System.Math.Round(y1 + dy * f);

            x2 = (int)System.Math.Round(x2 - dx * f);
            y2 = (int)System.Math.Round(y2 - dy * f);

            graphics.DrawLine(pen, x1, y1, x2, y2);
        }
    }
}
