using Autodesk.AutoCAD.Geometry;
using System;

namespace Melbelix.PointCloudAlign
{
    /// <summary>
    /// Defaults for the alignment run. Distances are in drawing units, for example VoxelSize 0.05,
    /// and fractions lie between 0 and 1.
    /// </summary>
    public sealed class AlignOptions
    {
        public RegistrationMode Mode { get; init; } = RegistrationMode.Yaw4Dof;
        public CoarseMode Coarse { get; init; } = CoarseMode.WallFootprint;

        public double VoxelSize { get; init; } = 0.05;
        public double InitialMaxDistance { get; init; } = 1.0;
        public double FinalMaxDistance { get; init; } = 0.10;
        public double TrimFraction { get; init; } = 0.80;
        public int MaxIterations { get; init; } = 60;
        public double ConvergenceDelta { get; init; } = 1e-6;
        public int MinCorrespondences { get; init; } = 200;
        public int MaxPointsPerCloud { get; init; } = 500_000;

        public double RegionMargin { get; init; } = 1.0;
        public double MinOverlap { get; init; } = 0.50;

        public double YawStepDegrees { get; init; } = 3.0;
        public int CoarseCandidates { get; init; } = 4;
        public int CoarseSamplePoints { get; init; } = 20_000;
        public double MaxAmbiguity { get; init; } = 0.90;

        public double WallBandLow { get; init; } = 0.25;
        public double WallBandHigh { get; init; } = 0.80;
        public int WallMinCellPoints { get; init; } = 2;
        public bool WallFirst { get; init; } = true;

        public double ScaleSearchRange { get; init; } = 0.12;
        public bool EstimateScale { get; init; } = false;
        public double WallMaxNormalZ { get; init; } = 0.35;
        public bool WallByNormals { get; init; } = false;
        public double MaxScaleDeviation { get; init; } = 0.20;

        public bool PointToPlane { get; init; } = true;
        public double NormalRadiusFactor { get; init; } = 5.0;
        public double NormalMaxRatio { get; init; } = 0.15;
        public double CoarseMinSeparationDegrees { get; init; } = 30.0;
        public double ConvergenceMotionFraction { get; init; } = 0.01;

        public int DiagLevel { get; init; } = 1;
    }

    /// <summary>
    /// Registration region in WORLD coordinates: an oriented box (origin + u/v/w axes, width and
    /// height along u and v, ZMin..ZMax along w).
    /// </summary>
    public readonly struct OrientedRegion
    {
        public Point3d Origin { get; }
        public Vector3d U { get; }
        public Vector3d V { get; }
        public Vector3d W { get; }
        public double Width { get; }
        public double Height { get; }
        public double ZMin { get; }
        public double ZMax { get; }

        public OrientedRegion(Point3d origin, Vector3d u, Vector3d v, Vector3d w,
                              double width, double height, double zMin, double zMax)
        {
            Origin = origin; U = u; V = v; W = w; Width = width; Height = height; ZMin = zMin; ZMax = zMax;
        }

        /// <summary>
        /// The centre lies halfway along U and V and at the midpoint of ZMin..ZMax along W. With
        /// the default ±1e6 bounds that midpoint is 0.
        /// </summary>
        public Point3d Center => Origin + U * (Width / 2) + V * (Height / 2) + W * ((ZMin + ZMax) / 2);

        /// <summary>
        /// Containment tests the projections onto U, V and W, so it is exact only when the axes are
        /// orthonormal, as both factories produce. Points on the faces count as inside.
        /// </summary>
        public bool Contains(Point3d p)
        {
            Vector3d d = p - Origin;
            double a = d.DotProduct(U), b = d.DotProduct(V), c = d.DotProduct(W);
            return a >= 0 && a <= Width && b >= 0 && b <= Height && c >= ZMin && c <= ZMax;
        }

        /// <summary>
        /// The origin moves back by m along U and V while the width and height grow by 2m. Example:
        /// width 10 and m = 1 span -1..11 in the original frame.
        /// </summary>
        public OrientedRegion Inflate(double m) =>
            new(Origin - U * m - V * m, U, V, W, Width + 2 * m, Height + 2 * m, ZMin - m, ZMax + m);

        /// <summary>
        /// Build from an opposite-corner selection in the frame of a UCS.
        /// <c>ucsToWcs</c> maps UCS to WCS; <c>zMin/zMax</c> bound the box along the UCS z axis
        /// (optional: practically unbounded when omitted).
        /// </summary>
        public static OrientedRegion FromCorners(Point3d c1, Point3d c2, Matrix3d ucsToWcs,
                                                 double zMin = -1e6, double zMax = 1e6)
        {
            // The corners are mapped into the UCS so that min and max are taken along the UCS
            // axes, whatever order the corners were picked in.
            Matrix3d wcsToUcs = ucsToWcs.Inverse();
            Point3d a = c1.TransformBy(wcsToUcs), b = c2.TransformBy(wcsToUcs);
            double minX = Math.Min(a.X, b.X), minY = Math.Min(a.Y, b.Y);
            double maxX = Math.Max(a.X, b.X), maxY = Math.Max(a.Y, b.Y);
            var cs = ucsToWcs.CoordinateSystem3d;
            return new OrientedRegion(
                new Point3d(minX, minY, 0).TransformBy(ucsToWcs), cs.Xaxis, cs.Yaxis, cs.Zaxis,
                maxX - minX, maxY - minY, zMin, zMax);
        }

        /// <summary>
        /// Oriented box on three picked points in WCS: P1→P2 is the WIDTH axis (U), P3 gives the
        /// HEIGHT direction (V): height = distance of P3 from the line P1–P2, so P3 does NOT have
        /// to be square to P1–P2. W = U x V.
        /// </summary>
        public static OrientedRegion FromThreePoints(Point3d p1, Point3d p2, Point3d p3,
                                                     double zMin = -1e6, double zMax = 1e6)
        {
            Vector3d ex = p2 - p1; double width = ex.Length;
            if (width < 1e-9) throw new ArgumentException("Degenerate first edge.");
            Vector3d u = ex / width;
            Vector3d d = p3 - p1;
            // This removes the component of d along U. Example: with U = (1,0,0) and d = (3,4,0),
            // v = (0,4,0) and the height is 4.
            Vector3d v = d - u * d.DotProduct(u);          // perpendicular component
            double height = v.Length;
            if (height < 1e-9) throw new ArgumentException("Third point is collinear.");
            v /= height;
            // U and V are unit length and perpendicular, so W is a unit normal and the box is
            // right-handed.
            return new OrientedRegion(p1, u, v, u.CrossProduct(v), width, height, zMin, zMax);
        }
    }
}
