using CalneDor.Core.Workflows;
using System.Xml.Linq;

namespace CalneDor.Stitching.Workflows {
  /// <summary>
  /// Holds the lens model of a mosaic in a workflow repository.
  /// </summary>
  public sealed class LensModelDataObject : DataObject {
    public LensModel LensModel { get; private set; }

    internal LensModelDataObject(LensModel lensModel = null)
      : base("20e3e01d-bc1f-4614-ac77-2af34d597453") =>
      LensModel = lensModel;

    protected override void FromXmlInternal(XElement element) =>
      LensModel = LensModel.FromXml(element.Element("{http://calnedor.net/v3.4}LensModel").Element(LensModel.XmlName));

    protected override void ToXmlInternal(XElement element) =>
      element.Add(new XElement("{http://calnedor.net/v3.4}LensModel", LensModel.ToXml()));
  }
}
