/*
 * Holds the settings for building a mosaic: output bit depth, canvas size, rotation, the source
 * camera, field of view, lens distortion and projection, and the target focal length, field of
 * view size, projection and transform. Fields start with defaults, and properties can replace
 * them. Each setting is written into its own named wrapper element and read back from the same
 * names. Reading assigns through the properties, so the checks in the BitDepth, Rotation and
 * SourceCameraMatrixInfo setters also run on loaded data.
 */
using CalneDor.Base.ColorManagement;
using CalneDor.Core;
using CalneDor.Core.Workflows;
using System.Xml.Linq;

namespace CalneDor.Stitching.Workflows {
  public sealed class MosaicOptionsDataObject : DataObject {
    public BitDepth BitDepth {
      get { return bitDepth; }
      set {
        // The comparison uses the enum's underlying values, so any depth with a larger value than
        // Bpp32 fails here, and Undefined fails the next check.
        Checks.CheckTrue(value <= BitDepth.Bpp32);
        Checks.CheckNotEqual(value, BitDepth.Undefined);

        bitDepth = value;
      }
    }

    public CanvasSize CanvasSize {
      get { return canvasSize; }
      set { canvasSize = value; }
    }

    public Rotation Rotation {
      get { return rotation; }
      set {
        // The setter checks for null; an unset rotation is represented by EmptyRotation.Instance
        // instead, as in the field default.
        Checks.CheckNotNull(value);

        rotation = value;
      }
    }

    public CameraMatrixInfo SourceCameraMatrixInfo {
      get { return sourceCameraMatrixInfo; }
      set {
        Checks.CheckNotNull(value);

        sourceCameraMatrixInfo = value;
      }
    }

    public Fov SourceFov {
      get { return sourceFov; }
      set { sourceFov = value; }
    }

    public LensDistortionType SourceLensDistortionType {
      get { return sourceLensDistortionType; }
      set { sourceLensDistortionType = value; }
    }

    public ProjectionInfo SourceProjectionInfo {
      get { return sourceProjectionInfo; }
      set { sourceProjectionInfo = value; }
    }

    public FocalLength TargetFocalLength {
      get { return targetFocalLength; }
      set { targetFocalLength = value; }
    }

    public FovSize TargetFovSize {
      get { return targetFovSize; }
      set { targetFovSize = value; }
    }

    public ProjectionInfo TargetProjectionInfo {
      get { return targetProjectionInfo; }
      set { targetProjectionInfo = value; }
    }

    public TransformInfo TransformInfo {
      get { return transformInfo; }
      set { transformInfo = value; }
    }

    internal MosaicOptionsDataObject()
      : base("835a2633-19db-4f2a-9bc7-a072e9fc7651") { }

    /// <summary>
    /// Each setting is looked up by element name, so element order in the XML does not matter. A
    /// missing element makes the chained Element or Value call hit null and throw a
    /// NullReferenceException.
    /// </summary>
    protected override void FromXmlInternal(XElement element) {
      BitDepth = element.Element(DataObjectResources.ElementBitDepth).Value.ToEnum<BitDepth>();
      // Canvas size, rotation and transform info sit in a child with the same name as their
      // wrapper. The other objects sit in a child named after their type, inside a wrapper named
      // after the property.
      CanvasSize = CalneDor.Stitching.CanvasSize.FromXml(
        element.Element(DataObjectResources.ElementCanvasSize).Element(DataObjectResources.ElementCanvasSize)
      );
      Rotation = CalneDor.Stitching.Rotation.FromXml(
        element.Element(DataObjectResources.ElementRotation).Element(DataObjectResources.ElementRotation)
      );
      // Enum values are stored as their text, as written by ToXmlInternal, and parsed back with
      // ToEnum.
      SourceLensDistortionType = element.Element(DataObjectResources.ElementSourceLensDistortionType).Value.ToEnum<LensDistortionType>();
      SourceCameraMatrixInfo = CameraMatrixInfo.FromXml(
        element.Element(DataObjectResources.ElementSourceCameraMatrixInfo).Element(DataObjectResources.ElementCameraMatrixInfo)
      );
      SourceFov = Fov.FromXml(
        element.Element(DataObjectResources.ElementSourceFov).Element(DataObjectResources.ElementFov)
      );
      SourceProjectionInfo = ProjectionInfo.FromXml(
        element.Element(DataObjectResources.ElementSourceProjectionInfo).Element(DataObjectResources.ElementProjectionInfo)
      );
      TargetFocalLength = FocalLength.FromXml(
        element.Element(DataObjectResources.ElementTargetFocalLength).Element(DataObjectResources.ElementFocalLength)
      );
      TargetFovSize = FovSize.FromXml(
        element.Element(DataObjectResources.ElementTargetFovSize).Element(DataObjectResources.ElementFovSize)
      );
      TargetProjectionInfo = ProjectionInfo.FromXml(
        element.Element(DataObjectResources.ElementTargetProjectionInfo).Element(DataObjectResources.ElementProjectionInfo)
      );
      TransformInfo = CalneDor.Stitching.TransformInfo.FromXml(
        element.Element(DataObjectResources.ElementTransformInfo).Element(DataObjectResources.ElementTransformInfo)
      );
    }

    /// <summary>
    /// Writes one wrapper per setting under the names FromXmlInternal reads. BitDepth and
    /// SourceLensDistortionType go in as enum text; the rest go in as the nested XML their types
    /// produce.
    /// </summary>
    protected override void ToXmlInternal(XElement element) =>
      element.Add(
        new XElement(DataObjectResources.ElementBitDepth, BitDepth),
        new XElement(DataObjectResources.ElementCanvasSize, CanvasSize.ToXml()),
        new XElement(DataObjectResources.ElementRotation, Rotation.ToXml()),
        new XElement(DataObjectResources.ElementSourceLensDistortionType, SourceLensDistortionType),
        new XElement(DataObjectResources.ElementSourceCameraMatrixInfo, SourceCameraMatrixInfo.ToXml()),
        new XElement(DataObjectResources.ElementSourceFov, SourceFov.ToXml()),
        new XElement(DataObjectResources.ElementSourceProjectionInfo, SourceProjectionInfo.ToXml()),
        new XElement(DataObjectResources.ElementTargetFocalLength, TargetFocalLength.ToXml()),
        new XElement(DataObjectResources.ElementTargetFovSize, TargetFovSize.ToXml()),
        new XElement(DataObjectResources.ElementTargetProjectionInfo, TargetProjectionInfo.ToXml()),
        new XElement(DataObjectResources.ElementTransformInfo, TransformInfo.ToXml())
      );

    /// <summary>
    /// Defaults are 16 bits per pixel, a planar source projection, a spherical target projection
    /// and a rotation transform.
    /// </summary>
    private BitDepth bitDepth = BitDepth.Bpp16;
    private CanvasSize canvasSize = CanvasSize.Default;
    private Rotation rotation = EmptyRotation.Instance;
    private CameraMatrixInfo sourceCameraMatrixInfo = new CameraMatrixInfo(Base.FloatingPoint.Zero);
    private Fov sourceFov = Fov.Empty;
    /// <summary>
    /// Left at the enum's default, the value with underlying number zero.
    /// </summary>
    private LensDistortionType sourceLensDistortionType;
    private ProjectionInfo sourceProjectionInfo = new ProjectionInfo(ProjectionType.Planar);
    private FocalLength targetFocalLength = FocalLength.Empty;
    private FovSize targetFovSize = FovSize.Empty;
    private ProjectionInfo targetProjectionInfo = new ProjectionInfo(ProjectionType.Spherical);
    private TransformInfo transformInfo = new TransformInfo(TransformType.Rotation);
  }
}
