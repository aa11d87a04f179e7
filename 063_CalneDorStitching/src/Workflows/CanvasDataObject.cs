using CalneDor.Core.Workflows;
using System.Xml.Linq;

namespace CalneDor.Stitching.Workflows {
  /// <summary>
  /// Holds the measured canvas of a mosaic in a workflow repository.
  /// </summary>
  public sealed class CanvasDataObject : DataObject {
    public Canvas Canvas { get; private set; }

    internal CanvasDataObject(Canvas canvas = null)
      : base("23415176-4aca-4058-9dcf-6eb0725c02be") =>
      Canvas = canvas;

    protected override void FromXmlInternal(XElement element) =>
      Canvas = Canvas.FromXml(element.Element("{http://calnedor.net/v3.4}Canvas").Element(Canvas.XmlName));

    protected override void ToXmlInternal(XElement element) =>
      element.Add(new XElement("{http://calnedor.net/v3.4}Canvas", Canvas.ToXml()));
  }
}
