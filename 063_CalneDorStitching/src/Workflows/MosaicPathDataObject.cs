/*
 * Keeps an ordered list of path nodes and writes each node's XML directly under the element. Every
 * child element is read back as a PathNode in the same order.
 */
using CalneDor.Core;
using CalneDor.Core.Workflows;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CalneDor.Stitching.Workflows {
  public sealed class MosaicPathDataObject : DataObject {
    public List<PathNode> Path { get; private set; }

    /// <summary>
    /// Copies the list but not the nodes; null gives an empty list.
    /// </summary>
    internal MosaicPathDataObject(IList<PathNode> path = null)
      : base("c1a83858-3f59-4ae8-af16-910eb1ce2e1c") =>
      Path = path != null
        ? new List<PathNode>(path)
        : new List<PathNode>();

    protected override void FromXmlInternal(XElement element) =>
      Path = (
        from item in element.Elements()
        select PathNode.FromXml(item)
      ).ToList();

    protected override void ToXmlInternal(XElement element) =>
      element.Add(
        from item in Path
        select item.ToXml()
      );
  }
}
