/*
 * Holds one MosaicGraphNode per image index and converts the set to and from XML, wrapping each
 * node's own element in an Item element that carries the index as an attribute.
 */
using CalneDor.Core;
using CalneDor.Core.Workflows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CalneDor.Stitching.Workflows {
  public sealed class MosaicNodesDataObject : DataObject {
    /// <summary>The id the nodes are kept under in a workflow repository.</summary>
    public const String Name = "7a836b03-e31f-431c-a080-09c698f14647";

    public Dictionary<Int32, MosaicGraphNode> Nodes { get; private set; }

    /// <summary>
    /// Passes the same id as Name, which StitchingFactory also maps to this class. The dictionary
    /// is copied but the nodes are not; null gives an empty one.
    /// </summary>
    internal MosaicNodesDataObject(IDictionary<Int32, MosaicGraphNode> nodes = null)
      : base("7a836b03-e31f-431c-a080-09c698f14647") =>
      Nodes = nodes != null
        ? new Dictionary<Int32, MosaicGraphNode>(nodes)
        : new Dictionary<Int32, MosaicGraphNode>();

    /// <summary>
    /// Reads only the MosaicGraphNode child of each Item; a repeated index makes ToDictionary
    /// throw.
    /// </summary>
    protected override void FromXmlInternal(XElement element) =>
      Nodes = (
        from item in element.Elements("{http://calnedor.net/v3.4}Item")
          let index = item.Attribute("{http://calnedor.net/v3.4}index").Value.ToInt32()
          let node = MosaicGraphNode.FromXml(item.Element("{http://calnedor.net/v3.4}MosaicGraphNode"))
        select new { Index = index, Node = node }
      ).ToDictionary(item => item.Index, item => item.Node);

    protected override void ToXmlInternal(XElement element) =>
      element.Add(
        from item in Nodes
        select new XElement(
          "{http://calnedor.net/v3.4}Item",
          new XAttribute(
            "{http://calnedor.net/v3.4}index",
            item.Key.ToXmlString()
          ),
          item.Value.ToXml()
        )
      );
  }
}
