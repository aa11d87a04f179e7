using System;

namespace CalneDor.Base.Math.Graphs
{
  /// <summary>
  /// Represents a graph edge.
  /// </summary>
  /// <remarks>
  /// Fixed length in memory = 16 bytes.
  /// </remarks>
  /// <threadsafety static="true" instance="false"/>
  public struct GraphEdge
  {
    #region Constants

    /// <summary>
    /// Sentinel for an index that points to no edge or node.
    /// </summary>
    public const Int32 IndexUndefined = -1;

    /// <summary>
    /// Edge for which unassigned memory was allocated.
    /// </summary>
    public static readonly GraphEdge Empty = new GraphEdge(
      0, GraphEdge.IndexUndefined, GraphEdge.IndexUndefined, GraphEdge.IndexUndefined);

    #endregion

    #region Properties

    public Boolean IsEmpty {
      // An edge with zero capacity and all indices undefined counts as empty, even if it was set
      // on purpose.
      get { return Equals(GraphEdge.Empty); }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Edges are linked by index: EdgeNext chains the origin node's list, and EdgeReverse points to
    /// the paired edge in the other direction.
    /// </summary>
    public GraphEdge(Int32 residualCapacity, Int32 nodeTarget, Int32 edgeNext, Int32 edgeReverse) {
      ResidualCapacity = residualCapacity;
      NodeTarget = nodeTarget;
      EdgeNext = edgeNext;
      EdgeReverse = edgeReverse;
    }

    #endregion

    #region Methods

    /// <summary>
    /// XOR of fields means edges that differ only by swapping two equal-typed fields share a hash.
    /// </summary>
    public override Int32 GetHashCode() {
      // ReSharper disable NonReadonlyFieldInGetHashCode
      return ResidualCapacity.GetHashCode() ^ NodeTarget.GetHashCode() ^ EdgeNext.GetHashCode() ^ EdgeReverse.GetHashCode();
      // ReSharper restore NonReadonlyFieldInGetHashCode
    }

    #endregion

    #region Data Members

    /// <summary>
    /// Residual capacity in the edge's direction.
    /// </summary>
    public Int32 ResidualCapacity;

    /// <summary>
    /// The node at which the edge terminates.
    /// </summary>
    public Int32 NodeTarget;

    /// <summary>
    /// Index of the next edge in the edge list of this edge's origin node.
    /// </summary>
    public Int32 EdgeNext;

    /// <summary>
    /// The edge's reverse.
    /// </summary>
    public Int32 EdgeReverse;

    #endregion
  }
}
