/*
 * Orders pictures for mosaic processing. It builds a maximum-weight spanning tree over the edges
 * whose two nodes are both still unprocessed, then walks that tree breadth-first from the node
 * with the largest total incident edge weight. Each call removes from the caller's
 * unprocessedNodes set every node it places in the path. A caller that repeats with the same set
 * therefore handles the remaining components and isolated nodes. Each PathNode after the root
 * pairs a node with the already placed neighbor it is reached from. At debug levels,
 * ShowGraphEdges writes PNG images of the candidate edges and of the chosen tree edges.
 */
using System;
using Checks = CalneDor.Core.Checks;
using System.Linq;
using System.Collections.Generic;
using CalneDor.Base;
using CalneDor.Core;
using CalneDor.Core.Debug;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CalneDor.Stitching
{
  #region class SpanningTreePathFinder...

  public sealed class SpanningTreePathFinder : PathFinder
  {
    #region Constructor

    public SpanningTreePathFinder(PictureProvider pictureProvider,
                                  Dictionary<Int32, MosaicGraphNode> nodes, Dictionary<Int32, 
                                  Dictionary<Int32, MosaicGraphEdge>> edges)
      : base(pictureProvider, nodes, edges)
    { }

    #endregion

    #region GetPath method

    /// <summary>
    /// Validates its inputs, then keeps only edges whose two ends are in unprocessedNodes and sorts
    /// them heaviest first. That sort order is what makes the tree loop below pick maximum-weight
    /// edges.
    /// </summary>
    protected override List<PathNode> GetPath(Object data, PictureProvider pictureProvider,
                                              Dictionary<Int32, MosaicGraphNode> nodes, Int32 nodeCount,
                                              Dictionary<Int32, Dictionary<Int32, MosaicGraphEdge>> edges,
                                              HashSet<Int32> unprocessedNodes, Int32 iteration)
    {
      Checks.CheckNotNull(pictureProvider);
      Checks.CheckCollection(nodes);
      Checks.CheckTrue(nodeCount > 0);
      Checks.CheckCollection(edges);
      Checks.CheckNotNull(unprocessedNodes);
      Checks.CheckTrue(unprocessedNodes.Count != 0);
      Checks.CheckTrue(iteration >= 0);

      // Calculates the edges sorted by weights in descending order and
      // accumulates the weights of the edges incident with the same node.

      List<NodePairCost> graph =
        edges.SelectMany(a => a.Value   .Values)    // creates a list of model edges
             .Where(a => unprocessedNodes.Contains(a.IndexNodeSource) &&
                         unprocessedNodes.Contains(a.IndexNodeTarget)).Select(a => new NodePairCost(a))
                  .OrderByDescending(a => a.Weight).ToList();
      
      // If there are no more edges, the method creates a path
      // consisting of one node and returns immediately.

      if (!graph.Any())
      {
        // With no edges left, an arbitrary remaining node, the first in HashSet order, becomes a
        // one-node path. Removing it shrinks the set, so repeated calls eventually empty it.
        Int32 indexNode = unprocessedNodes.First();
        unprocessedNodes.Remove(indexNode);
        
        return new List<PathNode>(new[]
          { new PathNode(indexNode) });
      }
      
      // Prepares the data structures.
      
      HashSet<Int32> usedNodes = new HashSet<Int32>(graph.SelectMany(a =>
        new[] { a.Index1, a.Index2 }).Distinct());

      // The candidate-edge image is drawn only on the first iteration.
      if (DebugUtils.GetLevel(typeof(PathFinder)) >= DebugLevel.Debug && iteration == 0)
        ShowGraphEdges(pictureProvider, nodes, graph, iteration, "Children");
      
      // Only nodes touching a remaining edge get a weight, so isolated nodes are never chosen as
      // the start here.
      Dictionary<Int32, Int32> nodeWeights = new Dictionary<Int32, Int32>(usedNodes.Count);
      
      foreach (Int32 index in usedNodes)
        nodeWeights.Add(index, 0);
      
      // Accumulates the weights of every node.
      
      foreach (NodePairCost edge in graph)
      {
        // Each edge counts toward both of its ends. With edges A-B of weight 5 and B-C of weight
        // 3, A gets 5, B gets 8 and C gets 3, so B becomes the start.
        nodeWeights[edge.Index1] = nodeWeights[edge.Index1] + edge.Weight;
        nodeWeights[edge.Index2] = nodeWeights[edge.Index2] + edge.Weight;
      }

      // Finds the node with the maximum weight.

      Int32 maximumWeight = Int32.MinValue, indexStart = 0;
      
      // The comparison is strict, so on a tie the first node in dictionary enumeration order wins.
      // Starting from Int32.MinValue lets any weight replace the initial value.
      foreach (KeyValuePair<Int32, Int32> pair in nodeWeights)
      {
        Int32 key = pair.Key, value = pair.Value;
        if (value > maximumWeight)
        {
          indexStart   = key;
          maximumWeight = value;
        }
      }
      
      // Starts building the spanning tree.

      usedNodes = new HashSet<Int32>();
      List<NodePairCost> edgeList = new List<NodePairCost>();
      usedNodes.Add(indexStart);
      NodePairCost treeEdge;
      
      // Because graph is sorted descending, FirstOrDefault returns the heaviest edge with exactly
      // one end in the tree. This grows a maximum spanning tree of the start node's component.
      // Edges with both ends already in the tree are never chosen. The loop ends when no edge
      // crosses from the tree, and nodes in other components stay unprocessed for a later call.
      while ((treeEdge = graph.FirstOrDefault(a => usedNodes.Contains(a.Index1) != usedNodes.Contains(a.Index2))) != null)
      {
        // One of the two ends is already in the set; adding it again has no effect.
        usedNodes.Add(treeEdge.Index1);
        usedNodes.Add(treeEdge.Index2);
        edgeList.Add(treeEdge);
        graph.Remove(treeEdge);
      }

      // The Full level draws the tree on every iteration, while the Debug level draws it only on
      // the first. The && binds tighter than ||.
      if (DebugUtils.GetLevel(typeof(PathFinder)) == DebugLevel.Full ||
          DebugUtils.GetLevel(typeof(PathFinder)) >= DebugLevel.Debug && iteration == 0)
        ShowGraphEdges(pictureProvider, nodes, edgeList, iteration, "Parents");

      List<PathNode> path = new List<PathNode>();
      // The root PathNode is built with only its own index.
      Queue<PathNode> queue = new Queue<PathNode>(new[] { new PathNode(indexStart) });
      
      // Traverses the tree.
      
      while (queue.Any())
      {
        // Breadth-first walk: tree edges touching the dequeued node are enqueued heaviest first as
        // current-to-neighbor PathNodes, then removed from edgeList. Because the edge back to the
        // parent is already gone, each tree node is enqueued exactly once.
        PathNode pathNode = queue.Dequeue();
        path.Add(pathNode);
        // Shrinks the caller's shared set, so the next call sees only nodes outside this tree.
        unprocessedNodes.Remove(pathNode.IndexCurrent);
        
        // Creates the order in which the neighborhood nodes will be processed.

        IOrderedEnumerable<NodePairCost> orderedEdgeList = edgeList
          .Where(a => a.Index1 == pathNode.IndexCurrent || a.Index2 == pathNode.IndexCurrent)
          .OrderByDescending(a => a.Weight);

        // Creates new path nodes and appends them to the queue.

        foreach (NodePairCost edge in orderedEdgeList)
          queue.Enqueue(edge.Index1 == pathNode.IndexCurrent ? new PathNode(edge.Index1, edge.Index2) : new PathNode(edge.Index2, edge.Index1));
        
        // Removes processed edges.

        foreach (NodePairCost edge in orderedEdgeList)
          edgeList.Remove(edge);
      }

      // The path holds every node of the start node's component, root first, in breadth-first
      // order.
      return path;
    }

    #endregion

    #region Def: ShowGraphEdges method

    /// <summary>
    /// Draws the picture grid scaled by DebugUtils.ImageScaling, then draws yellow arrows from each
    /// edge's Index1 to its Index2.
    /// </summary>
    private static void ShowGraphEdges(PictureProvider pictureProvider,
                                       Dictionary<Int32, MosaicGraphNode> nodes,
                                       IEnumerable<NodePairCost> graph, Int32 iteration,
                                       String suffix)
    {
      Double scaleFactor = DebugUtils.ImageScaling;
      String path = DebugUtils.Path;

      GridImagePainter painter = new GridImagePainter(pictureProvider,
        nodes.Values.ToDictionary(a => a.Index, a => a.PictureSize), scaleFactor);

      IntegerSize cellSize = painter.CellSize;
      IntegerSize canvasSize = painter.CanvasSize;

      using (Bitmap bitmap = new Bitmap(canvasSize.Width, canvasSize.Height,
                                        System.Drawing.Imaging.PixelFormat.Format32bppArgb))
      using (Graphics graphics = Graphics.FromImage(bitmap))
      {
        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
        graphics.SmoothingMode = SmoothingMode.HighQuality;
        graphics.Clear(Color.Black);

        painter.Draw(graphics);

        using (Pen pen = new Pen(Color.Yellow, 4f))
        {
          pen.EndCap = LineCap.ArrowAnchor;

          foreach (NodePairCost edge in graph)
          {
            Int32 x1, y1, x2, y2;
            painter.GetImageLocation(edge.Index1, out x1, out y1);
            painter.GetImageLocation(edge.Index2, out x2, out y2);
            
            // Each end is shifted by half a cell, since >> 1 halves the value. For a 200×150 cell
            // that adds 100 and 75.
            x1 += cellSize.Width >> 1;
            y1 += cellSize.Height >> 1;
            x2 += cellSize.Width >> 1;
            y2 += cellSize.Height >> 1;
            
            graphics.DrawLine(pen, x1, y1, x2, y2);
          }
        }
        
        // DebugUtils.Path is joined with no separator. A path of "out/" with iteration 0 and
        // suffix "Parents" gives "out/Iteration0Parents.png".
        bitmap.Save(String.Format("{0}Iteration{1}{2}.png", path, iteration, suffix),
          System.Drawing.Imaging.ImageFormat.Png);
      }
    }

    #endregion
  }

  #endregion
}
