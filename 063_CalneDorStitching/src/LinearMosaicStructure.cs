using System;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Core;

namespace CalneDor.Stitching
{
  /// <summary>
  /// Represents a linear structure of model elements and their pairs.
  /// </summary>
  public sealed class LinearMosaicStructure : MosaicStructure
  {
    /// <summary>
    /// Default chain step.
    /// </summary>
    internal const Int32 DefaultReach = 1;

    /// <summary>
    /// Gets the length of the chain structure (the number of entities in the chain).
    /// The number of entities is equivalent to the number of pairs in the structure.
    /// </summary>
    public Int32 Length
    {
      get { return Path.Count; }
    }

    #region Construction/destruction

    private LinearMosaicStructure(IEnumerable<Pair> pairs, IList<Pair> pathToRoot) : base(pairs, pathToRoot)
    {
    }
    #endregion

    /// <summary>
    /// Create a chain arrangement for a linear collection of elements.
    /// </summary>
    /// <param name="length">Collection length.</param>
    /// <param name="step">Between-pairs step. Defaults to 1.</param>
    /// <param name="orientation">Type of link-connections between pairs.</param>
    /// <returns>LinearMosaicStructure</returns>
    internal static LinearMosaicStructure CreateFromLength(Int32 length, Int32 step = DefaultReach, PairDirection orientation = PairDirection.Unknown)
    {
      // Nodes are the integers 0 to length - 1.
      Checks.CheckTrue(length > 0);
      // A step of at least 1 gives every node except the last a pair with its next node.
      Checks.CheckTrue(step >= DefaultReach);

      List<Pair> pairs = new List<Pair>();
      List<Pair> columnRowBorders = new List<Pair>();

      Int32 min = 0;
      while (min < length)
      {
        // Node min is paired with each of the next step nodes, and Math.Min stops the pairs at the
        // last node. For length 4 and step 2 this gives (0,1), (0,2), (1,2), (1,3) and (2,3).
        Int32 n = min + 1;

        for (; n < System.Math.Min(min + 1 + step, length); n++)
        {
          Pair pair = new Pair(min, n, orientation);
          pairs.Add(pair);
        }

        min++;
      }

      // Border links always join consecutive nodes whatever the step, so there are length - 1 of
      // them.
      for (Int32 k = DefaultReach; k < length; k++)
      {
        columnRowBorders.Add(new Pair(k - 1, k, orientation));
      }

      return new LinearMosaicStructure(pairs, columnRowBorders);
    }

    /// <summary>
    /// Create a chain arrangement for the provided list of elements.
    /// </summary>
    /// <param name="list">List of nodes/model elements.</param>
    /// <param name="step">Between-pairs step. Defaults to 1.</param>
    /// <param name="orientation">Type of link-connections between pairs.</param>
    /// <returns>LinearMosaicStructure</returns>
    internal static LinearMosaicStructure CreateFromValues(IList<Int32> list, Int32 step = DefaultReach, PairDirection orientation = PairDirection.Unknown)
    {
      Checks.CheckCollection(list);
      // Values must be non-negative, since -1 marks an empty cell in grid structures.
      Checks.CheckTrue(list.All(k => k >= 0));
      Checks.CheckTrue(step > 0);

      List<Pair> pairs = new List<Pair>();
      List<Pair> columnRowBorders = new List<Pair>();

      Int32 min = 0;
      while (min < list.Count)
      {
        Int32 n = min + 1;

        for (; n < System.Math.Min(min + 1 + step, list.Count); n++)
        {
          // Pairs are made from the list values at those positions, so the list order sets the
          // chain order.
          Pair pair = new Pair(list[min], list[n], orientation);
          pairs.Add(pair);
        }

        min++;
      }

      for (Int32 k = DefaultReach; k < list.Count; k++) 
      {
        // Consecutive list entries are joined as border links, so a list of n values gives n - 1
        // links.
        columnRowBorders.Add(new Pair(list[k - 1], list[k], orientation));
      }

      return new LinearMosaicStructure(pairs, columnRowBorders);
    }
  }
}
