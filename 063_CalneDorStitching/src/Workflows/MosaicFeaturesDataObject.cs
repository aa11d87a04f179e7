/*
 * Holds the features found for each mosaic image, keyed by image index, and writes them to or
 * reads them from XML. Each key becomes one Item element with an index attribute, and each feature
 * becomes one child element in list order.
 */
using CalneDor.Core;
using CalneDor.Core.Workflows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CalneDor.Stitching.Workflows {
  public sealed class MosaicFeaturesDataObject : DataObject {
    public Dictionary<Int32, List<Feature>> Features { get; private set; }

    /// <summary>
    /// Copies only the dictionary, so the lists inside stay shared with the caller; null gives an
    /// empty dictionary.
    /// </summary>
    internal MosaicFeaturesDataObject(IDictionary<Int32, List<Feature>> features = null)
      : base("c0ceb06c-7bcd-412f-bc80-7415b8fda836") =>
      Features = features != null
        ? new Dictionary<Int32, List<Feature>>(features)
        : new Dictionary<Int32, List<Feature>>();

    /// <summary>
    /// Each feature gets its Item's index and its position among the Item's children, e.g. the
    /// third child of index 4 gets (4, 2).
    /// </summary>
    protected override void FromXmlInternal(XElement element) =>
      Features = (
        from item in element.Elements("{http://calnedor.net/v3.4}Item")
          let index = item.Attribute("{http://calnedor.net/v3.4}index").Value.ToInt32()
          let features = item.Elements()
            .Select((feature, position) => Feature.FromXml(feature, index, position))
            .ToList()
        select new { Index = index, Features = features }
      ).ToDictionary(item => item.Index, item => item.Features);

    protected override void ToXmlInternal(XElement element) =>
      element.Add(
        from item in Features
        select new XElement(
          "{http://calnedor.net/v3.4}Item",
          new XAttribute(
            "{http://calnedor.net/v3.4}index",
            item.Key.ToXmlString()
          ),
          from feature in item.Value
          select feature.ToXml()
        )
      );
  }
}
