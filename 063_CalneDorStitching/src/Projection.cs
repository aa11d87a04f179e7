namespace CalneDor.Stitching;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cudafy;
using Cudafy.Host;
using CalneDor.Base;
using CalneDor.Base.Math;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using CalneDor.Licensing;

using Checks = CalneDor.Core.Checks;

/// <summary>
/// Abstract base class for general image projections - cylindrical, fisheye, spherical, stereographic, rectilinear (planar).
/// This class defines mapping of a set of points from object space to a canvas image plane and implements
/// transformation of the entire regular image to a canvas image buffer. Custom projections can be
/// supported by overriding this class.
/// </summary>
public abstract class Projection : ICloneable
  {
  #region Fields

  /// <summary>
  /// Xml name of projection element.
  /// </summary>
  public const string XmlName = "Projection";
  #endregion

  #region Private constant members

  private const string TypeAttributeName = "type";
  #endregion

  #region Initializers

  /// <summary>
  /// Initializes the <see cref="Projection"/> class.
  /// </summary>
  static Projection()
    {
    // This check runs once, before the type is first used.
    Licensing.Checks.CheckLicense(60);
    }

  #endregion

  #region Public abstract properties

  /// <summary>
  /// Gets the <see cref="Fov"/> type and angle of view forming one half of the entire projection
  /// (around the vertical X axis when viewed from the top down) suitable for most applications.
  /// </summary>
  public abstract Fov DefaultFov { get; }

  /// <summary>
  /// Gets the maximum <see cref="FovSize"/> of view defining the entire projection.
  /// </summary>
  public abstract FovSize MaximumFovSize { get; }

  /// <summary>
  /// Gets the <see cref="ProjectionType"/> of the <see cref="Projection"/> object.
  /// </summary>
  public abstract ProjectionType Type { get; }

  #endregion

  #region Public abstract methods

  /// <summary>
  /// Gets neutral rotation matrix for the projection.
  /// </summary>
  /// <param name="pSpace">Input point in homogeneous space coordinates.</param>
  /// <param name="reprojection">Input <see cref="Reprojection"/> object.</param>
  /// <param name="integral"><see langword="true"/> to use only integral rotation matrix unmodified by the reprojection, otherwise <see langword="false"/>.</param>
  /// <returns>Rotation matrix.</returns>
  public abstract Matrix GetNeutralRotationMatrix(Point pSpace, Reprojection reprojection, bool integral);

  /// <summary>
  /// Gets canvas bounds for a given configuration.
  /// </summary>
  /// <param name="fovSize">Input <see cref="FovSize"/> object.</param>
  /// <returns>Canvas bounds in floating point for a given projection and reprojection transformations.</returns>
  public abstract FloatingBounds GetCanvasBounds(FovSize fovSize);

  /// <summary>
  /// Creates a copy of this instance.
  /// </summary>
  /// <returns>Cloned object.</returns>
  public abstract object Clone();

  /// <summary>
  /// Gets the Jacobian matrix of transformation from a pixel in the projected image to the original regular image (take the first 2 columns).
  /// </summary>
  /// <param name="pSource">Input point in the projected image.</param>
  /// <returns>Jacobian matrix of the transformation.</returns>
  public abstract Matrix GetJacobianForward(Point pSource);

  /// <summary>
  /// Gets the Jacobian matrix of transformation from a pixel in the original regular image to the projected image (take the first 2 rows).
  /// </summary>
  /// <param name="pSource">Input point in the original regular image.</param>
  /// <returns>Jacobian matrix of the transformation.</returns>
  public abstract Matrix GetJacobianInverse(Point pSource);

  /// <summary>
  /// Projects a point from an object space using this projection.
  /// </summary>
  /// <param name="pSpace">Input point in homogeneous space coordinates.</param>
  /// <returns>Transformed point.</returns>
  public abstract Point ProjectPointForward(Point pSpace);

  /// <summary>
  /// Projects a point into an object space using this projection.
  /// </summary>
  /// <param name="pCanvas">Input point in homogeneous canvas coordinates.</param>
  /// <returns>Transformed point.</returns>
  public abstract Point ProjectPointInverse(Point pCanvas);
  #endregion

  #region Protected abstract methods

  /// <summary>
  /// Gets the CUDAfy kernel delegate for this projection.
  /// </summary>
  /// <param name="forward"><see langword="true"/> to project coordinates by transforming them from the original image to the canvas space, <see langword="false"/> to cast projection rays backwards.</param>
  /// <returns>CUDAfy kernel delegate for this projection.</returns>
  protected abstract Action<GThread, float[,,]> GetKernelProjectCoords(bool forward);
  #endregion

  #region Public methods

  /// <summary>
  /// Gets a bounding box set for given image size and reprojection transform.
  /// </summary>
  /// <param name="sizeImage">Input image <see cref="IntegerSize"/>.</param>
  /// <param name="reprojection">Input <see cref="Reprojection"/> object.</param>
  /// <returns>Array of estimated bounding boxes.</returns>
  public FloatingBounds[] GetImageBounds(IntegerSize sizeImage, Reprojection reprojection)
    {
    Checks.CheckTrue(sizeImage.IsPositive);
    Checks.CheckNotNull(reprojection);

    var border = new FloatingBounds(0, 0, sizeImage.Width - 1, sizeImage.Height - 1);
    // Room for the top and bottom rows in full plus the left and right columns without their
    // corners. For a 4 x 3 image that is 4*2 + 1*2 = 10 points.
    var points = new Point[sizeImage.Width * 2 + (sizeImage.Height - 2) * 2];
    var pointsLen = 0;

    // Both border rows are walked left to right. The corners go in here, so the column loop below
    // starts at 1 and stops before Height - 1 to avoid adding them twice.
    for (var x = 0; x <= sizeImage.Width - 1; x++)
      {
      points[pointsLen++] = new Point(x, 0, 1); // Top
      points[pointsLen++] = new Point(x, sizeImage.Height - 1, 1); // Bottom
      }

    for (var y = 1; y < sizeImage.Height - 1; y++)
      {
      points[pointsLen++] = new Point(0, y, 1); // Left
      points[pointsLen++] = new Point(sizeImage.Width - 1, y, 1); // Right
      }

    // The counter is reset so the same index can walk the filled array again and map every border
    // pixel in place from image into space coordinates.
    pointsLen = 0;

    for (; pointsLen < points.Length; pointsLen++)
      points[pointsLen] = reprojection.FromImage(points[pointsLen]);

    Func<Point, bool> isImage;

    // For rotational reprojections, border rays that fall outside this projection's maximum angle
    // of view are dropped before they can widen the bounds.
    if (reprojection.IsRotational)
      {
      var maxFovSize = MaximumFovSize;

      points = points.Where(pr => maxFovSize.Contains(pr)).ToArray();
      }

    // The predicate tests, in order: the canvas angle of view, then the inverse reprojection
    // rotation, then the lens projection's own angle of view, then the lens mapping back to
    // pixels. Any failing step returns false before the costlier steps that follow it run.
    if (reprojection.IsRotational)
      isImage = pj =>
        {
        if (!MaximumFovSize.Contains(pj))
          return false;

        pj = reprojection.TransformInverse.Multiply(pj);

        if (!reprojection.LensModel.Projection.MaximumFovSize.Contains(pj))
          return false;

        pj = reprojection.LensModel.TransformPointForward(pj);

        // The point counts as part of the image only if it lands inside the pixel border, from 0
        // to Width - 1 and from 0 to Height - 1.
        return border.Contains(pj);
        };
    else
      isImage = pj => border.Contains(reprojection.ToImage(pj));

    return GetImageBounds(points, isImage, reprojection);
    }

  /// <summary>
  /// Returns a <see cref="string" /> that represents this instance.
  /// </summary>
  /// <returns>
  /// A <see cref="string" /> that represents this instance.
  /// </returns>
  public override string ToString() => GetType().Name;
  #endregion

  #region Protected virtual methods

  /// <summary>
  /// Gets a bounding box set for given points, predicate and reprojection transform.
  /// </summary>
  /// <param name="pointsBoundary">Boundary set of points to gauge the bounding box of the object.</param>
  /// <param name="isImage">Predicate to test image object points.</param>
  /// <param name="reprojection">Input <see cref="Reprojection"/> object.</param>
  /// <returns>Array of estimated bounding boxes.</returns>
  protected virtual FloatingBounds[] GetImageBounds(IEnumerable<Point> pointsBoundary, Func<Point, bool> isImage, Reprojection reprojection)
    {
    // Zero bounds mean "no point seen yet". The first canvas point seeds a degenerate box, and
    // later points grow it.
    var bounds = FloatingBounds.Zero;

    foreach (var pt in pointsBoundary)
      {
      var p = pt;
      var pCanvas = reprojection.ToCanvas(p);

      bounds = bounds.IsZero ? new(pCanvas.X, pCanvas.Y, pCanvas.X, pCanvas.Y) : bounds.UnionWith(pCanvas.X, pCanvas.Y);
      }

    // An empty boundary set yields an empty array instead of a zero-sized box.
    if (bounds.IsZero)
      return new FloatingBounds[] { };

    return new[] { bounds };
    }
  #endregion

  #region Public methods

  /// <summary>
  /// Converts a <see cref="Fov"/> object into a <see cref="FocalLength"/> object given an image size.
  /// </summary>
  /// <param name="fov">Input <see cref="Fov"/> object.</param>
  /// <param name="imageSize">Input image <see cref="IntegerSize"/>.</param>
  /// <returns>Focal length object.</returns>
  public FocalLength GetFocalLength(Fov fov, IntegerSize imageSize)
    {
    Checks.CheckFalse(fov.IsEmpty);
    // The image size must be at least 1 x 1 pixel, because it is used as a sensor measured in
    // pixels.
    Base.Checks.CheckSize(imageSize, 1, int.MaxValue);

    // The pixel size becomes a sensor in pixel units, so the returned focal length is in pixels
    // too.
    var sensorSize = new SensorSize((FloatingSize)imageSize, SizeUnit.Pixel);

    return GetFocalLength(fov, sensorSize);
    }

  /// <summary>
  /// Converts a <see cref="Fov"/> object into a <see cref="FocalLength"/> object given a sensor size.
  /// </summary>
  /// <param name="fov">Input <see cref="Fov"/> object.</param>
  /// <param name="sensorSize">Input <see cref="SensorSize"/> object.</param>
  /// <returns>Focal length object.</returns>
  public FocalLength GetFocalLength(Fov fov, SensorSize sensorSize)
    {
    Checks.CheckFalse(fov.IsEmpty);
    Checks.CheckFalse(sensorSize.IsEmpty);

    double extent, projectedExtent;

    // Each case rotates a ray to the edge of the angle, projects it with this projection at unit
    // focal length, and measures how far it lands from the centre. The focal length is then the
    // sensor extent divided by that distance.
    switch (fov.Type)
      {
      case FovType.Horizontal:
        this.GetBoundariesForAngle(fov, sensorSize.AspectRatio, out var dummy1, out var pHorRight);

        projectedExtent = System.Math.Abs(pHorRight.X);

        extent = sensorSize.ExtentHorizontal;

        break;

      case FovType.Vertical:
        this.GetBoundariesForAngle(fov, sensorSize.AspectRatio, out var dummy2, out var pVerBottom);

        projectedExtent = System.Math.Abs(pVerBottom.Y);

        extent = sensorSize.ExtentVertical;

        break;

      case FovType.Diagonal:

        // Calculate the diagonal lens setting.
        this.GetBoundariesForAngle(fov, sensorSize.AspectRatio, out var dummy3, out var pDiagBottomRight);

        // The diagonal distance is the length of the projected corner offset.
        projectedExtent = MathUtils.Norm(pDiagBottomRight.X, pDiagBottomRight.Y);

        extent = sensorSize.ExtentDiagonal;

        break;

      case FovType.Circular:
        this.GetBoundariesForAngle(fov, sensorSize.AspectRatio, out var dummy4, out var pCirBottomRight);

        // A circular angle is measured like a vertical one, along Y.
        projectedExtent = System.Math.Abs(pCirBottomRight.Y);

        // A circular angle spans the shorter side of the sensor.
        extent = System.Math.Min(sensorSize.ExtentHorizontal, sensorSize.ExtentVertical);

        break;

      // Any other angle type throws instead of returning a meaningless focal length.
      default:
        throw new ApplicationException(string.Format("Unexpected {0} type.", fov.Type));
      }

    // For example, a sensor extent of 18 units with a projected extent of 0.5 gives a focal length
    // of 36 units, in the sensor's unit.
    return new(extent / projectedExtent, sensorSize.SizeUnit);
    }

  /// <summary>
  /// Converts a <see cref="FocalLength"/> object into a <see cref="Fov"/> object.
  /// </summary>
  /// <param name="focalLength">Input <see cref="FocalLength"/> object.</param>
  /// <param name="sensorSize">Input <see cref="SensorSize"/> object.</param>
  /// <param name="fovType">Angle of view type to use for conversion.</param>
  /// <returns>FOV object.</returns>
  public Fov GetFov(FocalLength focalLength, SensorSize sensorSize, FovType fovType)
    {
    Checks.CheckFalse(focalLength.IsEmpty);
    Checks.CheckFalse(sensorSize.IsEmpty);
    // Focal length and sensor must use the same unit, because they are combined directly as
    // coordinates of one ray.
    Checks.CheckEqual(focalLength.SizeUnit, sensorSize.SizeUnit);

    var halfWidth = sensorSize.ExtentHorizontal;
    var halfHeight = sensorSize.ExtentVertical;
    var fl = focalLength.Value;

    Point pA, pB;

    switch (fovType)
      {
      case FovType.Horizontal:
        // The two edge points sit symmetrically about the optical axis, on the plane at distance
        // fl, so the angle between them is the full angle of view.
        pA = new(-halfWidth, 0, fl);
        pB = new(halfWidth, 0, fl);
        break;

      case FovType.Vertical:
        pA = new(0, -halfHeight, fl);
        pB = new(0, halfHeight, fl);
        break;

      case FovType.Diagonal:
        pA = new(-halfWidth, -halfHeight, fl);
        pB = new(halfWidth, halfHeight, fl);
        break;

      case FovType.Circular:
        // A circular angle spans the shorter sensor side, matching the focal length conversion
        // above.
        var halfSide = System.Math.Min(halfWidth, halfHeight);

        pA = new(0, -halfSide, fl);
        pB = new(0, halfSide, fl);
        break;

      default:
        throw new ApplicationException(string.Format("Unexpected {0} type.", fovType));
      }

    pA = pA.NormalizeHomogeneous();
    pB = pB.NormalizeHomogeneous();

    // The points are cast back through the projection into space rays, and the angle between those
    // rays is the angle of view.
    pA = ProjectPointInverse(pA);
    pB = ProjectPointInverse(pB);

    var fov = Point.GetAngle(pA, pB);

    return new(fovType, fov);
    }

  /// <summary>
  /// Converts a <see cref="Fov"/> object with one type into a <see cref="Fov"/> object with another type.
  /// </summary>
  /// <param name="fovSource">Input <see cref="Fov"/> object.</param>
  /// <param name="sensorSize">Input <see cref="SensorSize"/> object.</param>
  /// <param name="fovTypeTarget">Target angle of view type.</param>
  /// <returns>FOV object.</returns>
  public Fov GetFov(Fov fovSource, SensorSize sensorSize, FovType fovTypeTarget)
    {
    // Converting between angle types goes through a focal length, so both conversions share the
    // same projection model.
    var fl = GetFocalLength(fovSource, sensorSize);

    return GetFov(fl, sensorSize, fovTypeTarget);
    }

  /// <summary>
  /// Converts a <see cref="Fov"/> object into a <see cref="FovSize"/> object given an input image aspect ratio.
  /// </summary>
  /// <param name="fov">Input <see cref="Fov"/> object.</param>
  /// <param name="aspectRatio">Input image <see href="https://en.wikipedia.org/wiki/Aspect_ratio_(image)">aspect ratio</see>, Width / Height.</param>
  /// <returns><see cref="FovSize"/> object.</returns>
  /// <seealso cref="FovSize"/>
  public FovSize GetFovSize(Fov fov, double aspectRatio)
    {
    Checks.CheckFalse(fov.IsEmpty);
    Checks.CheckTrue(SensorSize.IsValidAspectRatio(aspectRatio));

    // Only the width-to-height ratio matters here, so a sensor of aspectRatio x 1 pixels is
    // enough.
    var sensorSize = new SensorSize(aspectRatio, 1, SizeUnit.Pixel);

    return GetFovSize(fov, sensorSize);
    }

  /// <summary>
  /// Converts a <see cref="Fov"/> object into a <see cref="FovSize"/> object given a sensor size.
  /// </summary>
  /// <param name="fov">Input <see cref="Fov"/> object.</param>
  /// <param name="sensorSize">Input <see cref="SensorSize"/> object.</param>
  /// <returns><see cref="FovSize"/> object.</returns>
  /// <seealso cref="FovSize"/>
  public FovSize GetFovSize(Fov fov, SensorSize sensorSize)
    {
    Checks.CheckFalse(fov.IsEmpty);
    Checks.CheckFalse(sensorSize.IsEmpty);

    // The horizontal and vertical angles both come from a single focal length, so the pair stays
    // consistent with the input angle.
    var fl = GetFocalLength(fov, sensorSize);
    var fovH = GetFov(fl, sensorSize, FovType.Horizontal);
    var fovV = GetFov(fl, sensorSize, FovType.Vertical);

    return new(fovH.Value, fovV.Value);
    }

  /// <summary>
  /// Converts a <see cref="FocalLength"/> object and a <see cref="FovSize"/> object into the maximum possible canvas size.
  /// </summary>
  /// <param name="focalLength">Input <see cref="FocalLength"/> object.</param>
  /// <param name="fovSize"><see cref="FovSize"/> object.</param>
  /// <returns>Canvas size.</returns>
  /// <seealso cref="FovSize"/>
  /// <seealso cref="IntegerSize"/>
  public FloatingSize GetMaximumCanvasSize(FocalLength focalLength, FovSize fovSize)
    {
    Checks.CheckFalse(focalLength.IsEmpty);
    Checks.CheckFalse(fovSize.IsEmpty);

    Matrix m;
    double halfWidth, halfHeight;
    // Half of each angle in fovSize is applied as the rotation from the axis. The resulting distance
    // is treated as the half size and doubled below.
    var vec = new Point(0, 0, 1); // Start with the optical axis (Z).

    // Rotate along the Y axis from the center to the most limit of the horizontal angle.
    // Project using this lens model and find the maximum width.
    m = EulerRotation.ToMatrix(fovSize.Horizontal / 2, 0, 0);

    var pHor = ProjectPointForward(m.Multiply(vec));

    // The projected point is at unit focal length, so it is scaled by the focal length to get
    // canvas units.
    halfWidth = System.Math.Abs(pHor.Multiply(focalLength.Value).X);

    // Rotate along the X axis from the center to the most limit of the vertical angle.
    // Project using this lens model and find the maximum height.
    m = EulerRotation.ToMatrix(0, fovSize.Vertical / 2, 0);

    var pVer = ProjectPointForward(m.Multiply(vec));

    halfHeight = System.Math.Abs(pVer.Multiply(focalLength.Value).Y);

    return new(halfWidth * 2, halfHeight * 2);
    }

  /// <summary>
  /// Converts a <see cref="FocalLength"/> object and a <see cref="Fov"/> object into a <see cref="SensorSize"/> object.
  /// </summary>
  /// <param name="focalLength">Input <see cref="FocalLength"/> object.</param>
  /// <param name="fov"><see cref="Fov"/> object.</param>
  /// <param name="aspectRatio">Input image <see href="https://en.wikipedia.org/wiki/Aspect_ratio_(image)">aspect ratio</see>, Width / Height.</param>
  /// <returns>Sensor size.</returns>
  /// <seealso cref="Fov"/>
  /// <seealso cref="SensorSize"/>
  public SensorSize GetSensorSize(FocalLength focalLength, Fov fov, double aspectRatio)
    {
    Checks.CheckFalse(focalLength.IsEmpty);
    Checks.CheckFalse(fov.IsEmpty);
    Checks.CheckTrue(SensorSize.IsValidAspectRatio(aspectRatio));

    double width, height;

    // pA is the rotated edge ray and pB is its projection at unit focal length, scaled below.
    this.GetBoundariesForAngle(fov, aspectRatio, out var pA, out var pB);

    pB = pB.Multiply(focalLength.Value);

    switch (fov.Type)
      {
      case FovType.Horizontal:
        // For a horizontal angle only the width is measured, and the height follows from the
        // aspect ratio. For example, a width of 12 with an aspect ratio of 1.5 gives a height of
        // 8.
        width = System.Math.Abs(pB.X);
        height = width / aspectRatio;

        break;

      case FovType.Vertical:
        height = System.Math.Abs(pB.Y);
        width = height * aspectRatio;

        break;

      case FovType.Diagonal:
        // The diagonal ray already points at the corner, so both of its components give the sensor
        // half sizes.
        width = System.Math.Abs(pB.X);
        height = System.Math.Abs(pB.Y);

        break;

      case FovType.Circular:
        // The circular size is measured along Y, as for a vertical angle, and spans the shorter side.
        height = System.Math.Abs(pB.Y);

        if (aspectRatio >= 1)
          width = height * aspectRatio;
        else
          {
          width = height;
          height = width / aspectRatio;
          }

        break;

      default:
        throw new ApplicationException(string.Format("Unexpected {0} type.", fov.Type));
      }

    // The measured values are half sizes, so they are doubled to give the full sensor.
    return new(width * 2, height * 2, focalLength.SizeUnit);
    }
  #endregion

  #region GetFocalLength private method

  private void GetBoundariesForAngle(Fov fov, double aspectRatio, out Point pTopLeft, out Point pBottomRight)
    {
    // The rotation runs from the optical axis to one edge, so only half of the angle is used.
    var halfAngle = fov.Value / 2;
    Matrix m;
    var vec = new Point(0, 0, 1); // Start with the optical axis.

    switch (fov.Type)
      {
      case FovType.Horizontal:
        // Rotate along the Y axis from the center to the most limit of the horizontal angle.
        m = EulerRotation.ToMatrix(halfAngle, 0, 0);
        break;

      case FovType.Vertical:
        // Rotate along the X axis from the center to the most limit of the vertical angle.
        m = EulerRotation.ToMatrix(0, halfAngle, 0);
        break;

      case FovType.Diagonal:
        // Rotate along the Z axis to the corner of the diagonal FOV.
        var mZ = EulerRotation.ToMatrix(0, 0, System.Math.Atan(1 / aspectRatio));

        // Then rotate along the Y axis from the center to the most limit of the diagonal angle.
        m = mZ.Multiply(EulerRotation.ToMatrix(halfAngle, 0, 0));
        break;

      case FovType.Circular:
        // Rotate the same way as for the vertical angle.
        m = EulerRotation.ToMatrix(0, halfAngle, 0);
        break;

      default:
        throw new ApplicationException(string.Format("Unexpected {0} type.", fov.Type));
      }

    // pTopLeft holds the rotated space ray, and pBottomRight holds its projection onto the canvas
    // at unit focal length.
    pTopLeft = m.Multiply(vec);

    pBottomRight = ProjectPointForward(pTopLeft);
    }
  #endregion

  #region Public static methods

  /// <summary>
  /// Converts Cartesian coordinates into 2D polar coordinates.
  /// Based on 2D rotation math of right rotations.
  /// </summary>
  /// <param name="x">X coordinate.</param>
  /// <param name="y">Y coordinate.</param>
  /// <param name="phi">Returns polar angle in radians.</param>
  /// <param name="r">Returns normalized radius.</param>
  public static void ToPolarCoordinates(double x, double y, out double phi, out double r)
    {
    phi = System.Math.Atan2(y, x);
    r = MathUtils.Norm(x, y);
    }

  /// <summary>
  /// Converts 2D polar coordinates into Cartesian coordinates.
  /// Based on 3D rotation math of right rotations.
  /// </summary>
  /// <param name="phi">Input polar angle in radians.</param>
  /// <param name="r">Input normalized radius.</param>
  /// <param name="x">Returns X coordinate.</param>
  /// <param name="y">Returns Y coordinate.</param>
  public static void FromPolarCoordinates(double phi, double r, out double x, out double y)
    {
    x = r * System.Math.Cos(phi);
    y = r * System.Math.Sin(phi);
    }

  /// <summary>
  /// Converts normalized 3D Cartesian vector coordinates into spherical coordinates.
  /// </summary>
  /// <param name="pSource">Point with input normalized vector to be converted into spherical coordinates.</param>
  /// <param name="phi">Returns longitude angle in radians.</param>
  /// <param name="theta">Returns latitude angle in radians.</param>
  public static void ToSphericalCoordinates(Point pSource, out double phi, out double theta)
    => ToSphericalCoordinates(pSource.X, pSource.Y, pSource.W, out phi, out theta);

  /// <summary>
  /// Converts spherical coordinates into normalized 3D Cartesian vector coordinates.
  /// </summary>
  /// <param name="phi">Input longitude angle in radians.</param>
  /// <param name="theta">Input latitude angle in radians.</param>
  /// <returns>Output normalized vector.</returns>
  public static Point FromSphericalCoordinates(double phi, double theta)
    {
    FromSphericalCoordinates(phi, theta, out var x, out var y, out var w);

    return new(x, y, w);
    }

  #endregion

  #region Protected static methods

  /// <summary>
  /// Converts spherical coordinates into normalized 3D Cartesian vector coordinates.
  /// </summary>
  /// <param name="phi">Input longitude angle in radians.</param>
  /// <param name="theta">Input latitude angle in radians.</param>
  /// <param name="x">Returns output normalized vector X coordinate.</param>
  /// <param name="y">Returns output normalized vector Y coordinate.</param>
  /// <param name="w">Returns output normalized vector W coordinate.</param>
  protected static void FromSphericalCoordinates(double phi, double theta, out double x, out double y, out double w)
    {
    // With phi and theta both 0 the result is the optical axis (0, 0, 1). Phi turns about Y from Z
    // toward X, and theta lifts toward Y.
    var cosTheta = System.Math.Cos(theta);
    var tempX = System.Math.Sin(phi) * cosTheta;
    var tempY = System.Math.Sin(theta);
    var tempZ = System.Math.Cos(phi) * cosTheta;

    x = tempX;
    y = tempY;
    w = tempZ;
    }

  /// <summary>
  /// Gets the Jacobian matrix for <see cref="FromPolarCoordinates"/> mapping.
  /// </summary>
  /// <param name="phi">Input polar angle in radians.</param>
  /// <param name="r">Input normalized radius.</param>
  /// <returns>Jacobian matrix of the transformation.</returns>
  protected static Matrix GetJacobianFromPolarCoordinates(double phi, double r)
    => new(
      r * MathUtils.CosD(phi), System.Math.Cos(phi), 0,
      r * MathUtils.SinD(phi), System.Math.Sin(phi), 0,
      0, 0, 0);

  /// <summary>
  /// Gets the Jacobian matrix for <see cref="FromSphericalCoordinates"/> mapping.
  /// </summary>
  /// <param name="phi">Input longitude angle in radians.</param>
  /// <param name="theta">Input latitude angle in radians.</param>
  /// <returns>Jacobian matrix of the transformation.</returns>
  protected static Matrix GetJacobianFromSphericalCoordinates(double phi, double theta)
    => new(
      MathUtils.SinD(phi) * System.Math.Cos(theta), System.Math.Sin(phi) * MathUtils.CosD(theta), 0,
      0, MathUtils.SinD(theta), 0,
      MathUtils.CosD(phi) * System.Math.Cos(theta), System.Math.Cos(phi) * MathUtils.CosD(theta), 0);

  /// <summary>
  /// Gets the Jacobian matrix for <see cref="ToPolarCoordinates"/> mapping.
  /// </summary>
  /// <param name="x">X coordinate.</param>
  /// <param name="y">Y coordinate.</param>
  /// <returns>Jacobian matrix of the transformation.</returns>
  protected static Matrix GetJacobianToPolarCoordinates(double x, double y)
    => new(
      MathUtils.Atan2DX(y, x), MathUtils.Atan2DY(y, x), 0,
      MathUtils.NormDX(x, y), MathUtils.NormDY(x, y), 0,
      0, 0, 0);

  /// <summary>
  /// Gets the Jacobian matrix for <see cref="ToSphericalCoordinates(double, double, double, out double, out double)"/> mapping.
  /// </summary>
  /// <param name="pSource">Input point with normalized vector to be converted into spherical coordinates.</param>
  /// <returns>Jacobian matrix of the transformation.</returns>
  protected static Matrix GetJacobianToSphericalCoordinates(Point pSource)
    => GetJacobianToSphericalCoordinates(pSource.X, pSource.Y, pSource.W);

  /// <summary>
  /// Gets the Jacobian matrix for <see cref="ToSphericalCoordinates(double, double, double, out double, out double)"/> mapping.
  /// </summary>
  /// <param name="x">Input normalized vector X coordinate.</param>
  /// <param name="y">Input normalized vector Y coordinate.</param>
  /// <param name="w">Input normalized vector W coordinate.</param>
  /// <returns>Jacobian matrix of the transformation.</returns>
  protected static Matrix GetJacobianToSphericalCoordinates(double x, double y, double w)
    {
    var norm = MathUtils.Norm(x, y, w);

    var mInner = Point.GetJacobianNormalizeVector(x, y, w);

    var mNorm = new Matrix(
      MathUtils.Atan2DY(x / norm, w / norm), 0, MathUtils.Atan2DX(x / norm, w / norm),
      0, MathUtils.AsinD(y / norm), 0,
      0, 0, 0);

    return mNorm.Multiply(mInner);
    }

  /// <summary>
  /// Converts normalized 3D Cartesian vector coordinates into spherical coordinates.
  /// </summary>
  /// <param name="x">X coordinate of the input normalized vector.</param>
  /// <param name="y">Y coordinate of the input normalized vector.</param>
  /// <param name="w">W coordinate of the input normalized vector.</param>
  /// <param name="phi">Returns longitude angle in radians.</param>
  /// <param name="theta">Returns latitude angle in radians.</param>
  protected static void ToSphericalCoordinates(double x, double y, double w, out double phi, out double theta)
    {
    // The input is normalized first, so Asin gets a value in [-1, 1] even for unnormalized
    // vectors. A zero vector divides by zero.
    var norm = MathUtils.Norm(x, y, w);

    var tempX = x / norm;
    var tempY = y / norm;
    var tempZ = w / norm;

    // Longitude is measured from the Z axis toward X, giving the range -pi to pi.
    phi = System.Math.Atan2(tempX, tempZ);
    // Latitude lies in -pi/2 to pi/2.
    theta = System.Math.Asin(tempY);
    }
  #endregion

  #region Public methods

  /// <summary>
  /// Projects the inverse mapping to a destination regular image.
  /// </summary>
  /// <param name="pictureCoords">Input/output <see cref="CoordsPicture"/> object to be projected/reprojected.</param>
  /// <param name="forward">
  /// <see langword="true"/> to project coordinates by transforming them from the original image to the canvas space,
  /// <see langword="false"/> to cast projection rays backwards.
  /// </param>
  /// <param name="processingOptions">Optional reference to <see cref="ProcessingOptions"/> object.</param>
  public void ProjectCoords(CoordsPicture pictureCoords, bool forward, ProcessingOptions processingOptions = null)
    {
    Base.Checks.CheckPicture(pictureCoords, true);

    // An empty projection leaves the coordinates unchanged.
    if (Type == ProjectionType.Empty)
      return;

    pictureCoords.GetProcessingInfo(ref processingOptions, out var gpuInfo);

    // The graphics card path does the whole job and returns, so the processor loop below never
    // runs as well.
    if (gpuInfo.UseGpu)
      {
      GpuProvider.Launch(processingOptions, gpuInfo, RunKernel);

      return;
      }

    var coords = (float[,,])pictureCoords.Data;
    var width = pictureCoords.Width;
    var height = pictureCoords.Height;

    // The direction is chosen once, so the per-pixel loop does not branch on it.
    Func<Point, Point> projectPoint = forward ? ProjectPointForward : ProjectPointInverse;

    void RunKernel()
      {
      // The launch grid covers every pixel of the coordinate picture, and the kernel updates the
      // data in place.
      var launchInfo = gpuInfo.GetLaunchInfo(pictureCoords.Width, pictureCoords.Height);

      gpuInfo.Device.Gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, GetKernelProjectCoords(forward), (float[,,])pictureCoords.Data);
      }

    for (var y = 0; y < height; y++)
      for (var x = 0; x < width; x++)
        {
        // Plane 0 holds X, plane 1 holds Y and plane 2 holds W. Each pixel stores one homogeneous
        // point.
        var p = new Point(coords[0, y, x], coords[1, y, x], coords[2, y, x]);

        // Undefined points are kept as they are, so the gaps they mark survive the projection.
        if (!p.IsUndefined)
          {
          p = projectPoint(p);

          // Store the original projected coordinates in the image.
          coords[0, y, x] = (float)p.X;
          coords[1, y, x] = (float)p.Y;
          coords[2, y, x] = (float)p.W;
          }
        }
    }
  #endregion

  #region Public static methods

  /// <summary>
  /// Instantiates a given projection from an XML element.
  /// </summary>
  /// <param name="element">Input XML element corresponding to <see cref="XName"/> <see cref="XmlName"/>.</param>
  /// <returns>Projection object.</returns>
  public static Projection FromXml(XElement element)
    {
    Checks.CheckNotNull(element);

    // The type attribute holds either a standard enum name or an assembly-qualified type name,
    // matching what ToXml writes.
    var typeString = element.Attribute(TypeAttributeName).Value;
    Projection projection;

    if (Enum.IsDefined(typeof(ProjectionType), typeString))
      // ReSharper disable once PossibleNullReferenceException
      projection = StandardProjection.FromType((ProjectionType)Enum.Parse(typeof(ProjectionType), typeString));
    else
      {
      // A name that is not a standard type is loaded as a type. It must derive from
      // CustomProjection and have a parameterless constructor.
      var t = System.Type.GetType(typeString);

      Checks.CheckType(t, typeof(CustomProjection), false);

      projection = (Projection)Activator.CreateInstance(t);
      }

    // Subclass settings are read after construction, so the instance is of its final type when
    // FromXmlInternal runs.
    projection.FromXmlInternal(element);

    return projection;
    }

  #endregion

  #region Public methods

  /// <summary>
  /// Converts this instance to an XML element.
  /// </summary>
  /// <returns>XML element corresponding to <see cref="XName"/> <see cref="XmlName"/>.</returns>
  public XElement ToXml()
    {
    var element = new XElement(XmlName);

    // Custom projections store their full type name so FromXml can find them. Standard ones store
    // only the enum name.
    element.Add(new XAttribute(TypeAttributeName, Type == ProjectionType.Custom
      ? GetType().AssemblyQualifiedName
      : Type.ToString()));

    ToXmlInternal(element);

    return element;
    }

  #endregion

  #region Protected virtual members

  /// <summary>
  /// Instantiates a given projection from an XML element.
  /// </summary>
  /// <param name="element">Input XML element corresponding to <see cref="XName"/> <see cref="XmlName"/>.</param>
  protected virtual void FromXmlInternal(XElement element)
    {
    }

  /// <summary>
  /// Converts this instance to an XML element.
  /// </summary>
  /// <param name="element">Output XML element.</param>
  protected virtual void ToXmlInternal(XElement element)
    {
    }
  #endregion
  }

/// <summary>
/// Base class for custom projections that are not supported by the product.
/// </summary>
public abstract class CustomProjection : Projection
  {
  #region Public overridden methods & properties

  /// <summary>
  /// Creates a copy of this instance.
  /// </summary>
  /// <returns>Cloned object.</returns>
  public override object Clone()
    {
    // A fresh instance is created from the runtime type. Fields of the source instance are not
    // copied.
    var projection = (CustomProjection)Activator.CreateInstance(GetType());

    return projection;
    }

  /// <summary>
  /// Gets the <see cref="T:CalneDor.Stitching.ProjectionType"/> of the <see cref="T:CalneDor.Stitching.Projection"/> object.
  /// </summary>
  public override ProjectionType Type => ProjectionType.Custom;
  #endregion
  }

/// <summary>
/// Base class for built-in standard projections.
/// </summary>
public abstract class StandardProjection : Projection
  {
  #region Public static methods

  /// <summary>
  /// Gets an object of <see cref="StandardProjection"/> given the specified <see cref="ProjectionType"/>.
  /// </summary>
  /// <param name="type">Input <see cref="ProjectionType"/> value.</param>
  /// <returns><see cref="StandardProjection"/> object.</returns>
  public static StandardProjection FromType(ProjectionType type)
    {
    // Custom types cannot be built from the enum alone. They go through the type name in FromXml
    // instead.
    Checks.CheckNotEqual(type, ProjectionType.Custom);

    StandardProjection projection;

    switch (type)
      {
      case ProjectionType.Cylindrical:
        projection = new CylindricalProjection();

        break;

      case ProjectionType.Empty:
        // The empty projection is one shared instance.
        projection = EmptyProjection.Instance;

        break;

      case ProjectionType.Fisheye:
        projection = new FisheyeProjection();

        break;

      case ProjectionType.Planar:
        projection = new PlanarProjection();

        break;

      case ProjectionType.Spherical:
        projection = new SphericalProjection();

        break;

      case ProjectionType.Stereographic:
        projection = new StereographicProjection();

        break;

      default:
        throw new ApplicationException(string.Format("Unsupported {0} type.", type));
      }

    return projection;
    }
  #endregion

  #region Public overridden methods

  /// <summary>
  /// Creates a copy of this instance.
  /// </summary>
  /// <returns>Cloned object.</returns>
  public override object Clone() => this;
  #endregion
  }
