using System;

namespace CalneDor.Base.Math.Graphs
{
  /// <summary>
  /// Represents a graph node.
  /// </summary>
  /// <threadsafety static="true" instance="false"/>
  public struct GraphNode
  {
    #region Constants
    
    public const Int32 IndexUndefined = -1;

    /// <summary>
    /// Node not visited yet.
    /// </summary>
    public const Byte LabelFree = 0;

    /// <summary>
    /// This vertex is part of the source 's' tree.
    /// </summary>
    public const Byte LabelSource = 1;

    /// <summary>
    /// This vertex is part of the sink 't' tree.
    /// </summary>
    public const Byte LabelSink = 2;

    /// <summary>
    /// Bit 1 marks active and bit 0 marks orphaned, so each state is an active value combined with
    /// FlagOrphaned.
    /// </summary>
    public const Byte StatePassive = 0;

    public const Byte StateActive = 2;

    public const Byte StateOrphanedPassive = 1;

    public const Byte StateOrphanedActive = 3;

    /// <summary>
    /// Flag that indicates whether the node is orphaned (0 - not orphaned, 1 - orphaned).
    /// </summary>
    public const Byte FlagOrphaned = 1;

    /// <summary>
    /// Node for which unassigned memory was allocated.
    /// </summary>
    public static readonly GraphNode Empty = new GraphNode(GraphNode.LabelFree, GraphNode.StatePassive, GraphEdge.IndexUndefined, GraphEdge.IndexUndefined);

    #endregion

    #region Data Members

    public Byte Label;
    public Byte State;
    
    /// <summary>
    /// Index of the node's first edge in the edge list.
    /// </summary>
    public Int32 EdgeFirst;
    
    /// <summary>
    /// The node's parent edge.
    /// </summary>
    public Int32 EdgeParent;

    #endregion

    #region Properties

    public Boolean IsEmpty {
      // Compares all four fields with Empty, so a free passive node with no edges counts as empty.
      get { return Equals(GraphNode.Empty); }
    }

    #endregion

    #region Constructors

    public GraphNode(Byte label, Byte state, Int32 edgeFirst, Int32 edgeParent)
    {
      Label = label;
      State = state;
      EdgeFirst = edgeFirst;
      EdgeParent = edgeParent;
    }

    #endregion

    #region Methods

    public override Int32 GetHashCode() {
      // ReSharper disable NonReadonlyFieldInGetHashCode
      return Label.GetHashCode() ^ State.GetHashCode() ^ EdgeParent.GetHashCode() ^ EdgeFirst.GetHashCode();
      // ReSharper restore NonReadonlyFieldInGetHashCode
    }

    #endregion
  }
}
