using CalneDor.Core;
using CalneDor.Core.Workflows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CalneDor.Stitching.Workflows {
  /// <summary>
  /// Holds the edges of a mosaic graph, by source node and then target node.
  /// </summary>
  public sealed class MosaicEdgesDataObject : DataObject {
    public Dictionary<Int32, Dictionary<Int32, MosaicGraphEdge>> Edges { get; private set; }

    internal MosaicEdgesDataObject(Dictionary<Int32, Dictionary<Int32, MosaicGraphEdge>> edges = null)
      : base("31ad0209-3a71-4188-a5c8-0ce568bf6f72") =>
      Edges = edges ?? new Dictionary<Int32, Dictionary<Int32, MosaicGraphEdge>>();

    protected override void FromXmlInternal(XElement element) =>
      Edges = (
        from source in element.Elements("{http://calnedor.net/v3.4}Edges")
        select new {
          Index = source.Attribute("{http://calnedor.net/v3.4}index").Value.ToInt32(),
          Edges = (
            from item in source.Elements("{http://calnedor.net/v3.4}Item")
            select new {
              Index = item.Attribute("{http://calnedor.net/v3.4}index").Value.ToInt32(),
              Edge = MosaicGraphEdge.FromXml(item.Element(MosaicGraphEdge.XmlName))
            }).ToDictionary(item => item.Index, item => item.Edge)
        }).ToDictionary(item => item.Index, item => item.Edges);

    protected override void ToXmlInternal(XElement element) =>
      element.Add(
        from source in Edges
        select new XElement("{http://calnedor.net/v3.4}Edges",
          new XAttribute("{http://calnedor.net/v3.4}index", source.Key.ToXmlString()),
          from item in source.Value
          select new XElement("{http://calnedor.net/v3.4}Item",
            new XAttribute("{http://calnedor.net/v3.4}index", item.Key.ToXmlString()),
            item.Value.ToXml())));
  }
}
