/*
 * Holds one Transform per image index, optionally inverted at creation, and converts them to and
 * from XML as Item elements that carry the index and wrap the transform's own element.
 */
using CalneDor.Core;
using CalneDor.Core.Workflows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CalneDor.Stitching.Workflows {
  public sealed class MosaicTransformsDataObject : DataObject {
    public Dictionary<Int32, Transform> Transforms { get; private set; }

    internal MosaicTransformsDataObject()
      : this(null, false) { }

    internal MosaicTransformsDataObject(Dictionary<Int32, Transform> transforms, Boolean inverse)
      : base("0c0d9331-b159-4130-8520-651ec12182ec") {
      // A dictionary is inverted only when it is non-null and inverse is set. Otherwise the
      // argument is stored as is, not copied, so null stays null until FromXmlInternal assigns a
      // dictionary.
      if (transforms != null
        && inverse) {
        var transformsValue = new Dictionary<Int32, Transform>();

        foreach (var pair in transforms) {
          var key = pair.Key;
          var value = pair.Value;

          // Each key keeps its image index and maps to the inverse, e.g. {2: T} becomes {2:
          // T.GetInverse()}.
          transformsValue.Add(key, value.GetInverse());
        }

        Transforms = new Dictionary<Int32, Transform>(transformsValue);
      }
      else
        Transforms = transforms;
    }

    protected override void FromXmlInternal(XElement element) =>
      Transforms = (
        from item in element.Elements("{http://calnedor.net/v3.4}Item")
          let index = item.Attribute("{http://calnedor.net/v3.4}index").Value.ToInt32()
          let transform = Transform.FromXml(item.Element("{http://calnedor.net/v3.4}Transform"))
        select new { Index = index, Transform = transform }
      ).ToDictionary(item => item.Index, item => item.Transform);

    protected override void ToXmlInternal(XElement element) =>
      element.Add(
        from item in Transforms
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
