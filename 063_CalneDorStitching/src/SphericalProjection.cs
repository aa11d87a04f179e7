/*
 * Maps 3D directions to an equirectangular canvas and back. Canvas X is the longitude theta and Y
 * the latitude phi, both in radians, with W fixed at 1, so the whole sphere spans 2π by π. The
 * point methods run on the CPU, while the two Cudafy kernels picked by GetKernelProjectCoords do
 * the same maps per pixel on the GPU. GetImageBounds uses the forward map and the left-right wrap
 * of the canvas to decide whether an image covers one rectangle or two.
 */
using Cudafy;
using Checks = CalneDor.Core.Checks;
using CalneDor.Base;
using CalneDor.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalneDor.Stitching
{
    public sealed class SphericalProjection : StandardProjection
    {
        #region Properties

        public override Fov DefaultFov
        {
            get { return new Fov(FovType.Vertical, Math.PI); }
        }

        public override FovSize MaximumFovSize
        {
            //Rectangular
            get { return new FovSize(2 * Math.PI, Math.PI); }
        }

        public override ProjectionType Type
        {
            get { return ProjectionType.Spherical; }
        }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// Rotates by minus the point's theta as the first Euler angle, with the other two angles
        /// zero. With integral set, the rotated point is sent to the canvas, rounded and brought
        /// back, and the theta of that rounded point shifts the angle.
        /// </summary>
        public override Matrix GetNeutralRotationMatrix(Point pSpace, Reprojection reprojection, bool integral)
        {
            double theta, phi;
            ToSphericalCoordinates(pSpace, out theta, out phi);

            Matrix result = EulerRotation.ToMatrix(-theta, 0, 0);
            if (integral)
            {
                Point pRounded = reprojection.FromCanvas(reprojection.ToCanvas(result.Multiply(pSpace)).Round());

                double thetaRounded, phiRounded;
                ToSphericalCoordinates(pRounded, out thetaRounded, out phiRounded);
                result = EulerRotation.ToMatrix(-theta + thetaRounded, 0, 0);
            }

            return result;
        }

        /// <summary>
        /// The bounds are symmetric about the canvas origin; a FOV larger than MaximumFovSize on
        /// either axis fails the checks.
        /// </summary>
        public override FloatingBounds GetCanvasBounds(FovSize fovSize)
        {
            Checks.CheckFalse(fovSize.IsEmpty);
            Checks.CheckTrue(fovSize.Horizontal <= MaximumFovSize.Horizontal);
            Checks.CheckTrue(fovSize.Vertical <= MaximumFovSize.Vertical);
            return new FloatingBounds(-fovSize.ExtentHorizontal, -fovSize.ExtentVertical, fovSize.ExtentHorizontal, fovSize.ExtentVertical);
        }

        /// <summary>
        /// The boundary points are split into two groups by the sign of the first angle that
        /// ToSphericalCoordinates returns, which lands here in the variable named phi. Each group's
        /// bounds start at its first point and grow with UnionWith; FloatingBounds.Zero marks a
        /// group that has no point yet.
        /// </summary>
        protected override FloatingBounds[] GetImageBounds(IEnumerable<Point> pointsBoundary, Func<Point, bool> isImage, Reprojection reprojection)
        {
            FloatingBounds bounds0 = FloatingBounds.Zero;
            FloatingBounds bounds1 = FloatingBounds.Zero;

            foreach (Point pView in pointsBoundary)
            {
                //Project coordinates
                Point pCanvas = reprojection.ToCanvas(pView);
                double phi, theta;
                ToSphericalCoordinates(pView, out phi, out theta);

                if (phi <= 0)
                {
                    bounds0 = bounds0.IsZero ? new FloatingBounds(pCanvas.X, pCanvas.Y, pCanvas.X, pCanvas.Y) : bounds0.UnionWith(pCanvas.X, pCanvas.Y);
                }
                else
                {
                    bounds1 = bounds1.IsZero ? new FloatingBounds(pCanvas.X, pCanvas.Y, pCanvas.X, pCanvas.Y) : bounds1.UnionWith(pCanvas.X, pCanvas.Y);
                }
            }

            //Adjust bounds to full FOV
            Matrix matrix = reprojection.CameraMatrixTarget.GetMatrixForward();
            // This is the full canvas rectangle under the target camera matrix; the edges copied
            // from it below stretch a group to a pole or to the wrap edges.
            FloatingBounds boundsAll = matrix.MultiplyBounds(GetCanvasBounds(MaximumFovSize));

            //Draw missing edges
            bool bounds0HasOldBounds = !bounds0.IsZero;
            bool bounds1HasOldBounds = !bounds1.IsZero;

            // With no boundary point at all, the image yields no rectangle.
            if (!(bounds0HasOldBounds || bounds1HasOldBounds))
            {
                return new FloatingBounds[0];
            }

            //Check top
            bool isTopImage = isImage(new Point(0, -1, 0));
            if (isTopImage)
            {
                if (bounds0HasOldBounds)
                {
                    bounds0.Top = boundsAll.Top;
                }

                if (bounds1HasOldBounds)
                {
                    bounds1.Top = boundsAll.Top;
                }
            }

            //Check bottom
            bool isBottomImage = isImage(new Point(0, 1, 0));
            if (isBottomImage)
            {
                if (bounds0HasOldBounds)
                {
                    bounds0.Bottom = boundsAll.Bottom;
                }

                if (bounds1HasOldBounds)
                {
                    bounds1.Bottom = boundsAll.Bottom;
                }
            }

            // With only one group filled there is nothing to join, so the empty group is dropped.
            if (!(bounds0HasOldBounds && bounds1HasOldBounds))
            {
                return (new[] { bounds0, bounds1 }).Where(a => !a.IsZero).ToArray();
            }

            //Check middle
            bool isMiddleImage;
            // An image that holds a pole joins both groups. Otherwise the forward direction is
            // moved by reprojection.Transform, and its X is zeroed with W forced positive, giving
            // a point at the same height in the plane X = 0 on the front side. If that point is in
            // the image, the groups meet in the middle.
            if (isTopImage || isBottomImage)
            {
                isMiddleImage = true;
            }
            else
            {
                Point pMiddle = new Point(0, 0, 1);
                pMiddle = reprojection.Transform.Multiply(pMiddle);
                pMiddle = new Point(0, pMiddle.Y, Math.Abs(pMiddle.W));
                isMiddleImage = isImage(pMiddle);
            }

            //Check left and right
            bool isAxial;
            // The same test on the back side, with W forced negative, checks whether the image
            // crosses the edge where the canvas wraps. If it does, bounds0 is stretched to the
            // left edge and bounds1 to the right edge.
            if (isTopImage || isBottomImage)
            {
                isAxial = true;
            }
            else
            {
                Point pAxial = new Point(0, 0, -1);
                pAxial = reprojection.Transform.Multiply(pAxial);
                pAxial = new Point(0, pAxial.Y, -Math.Abs(pAxial.W));
                isAxial = isImage(pAxial);
            }

            if (isAxial)
            {
                bounds0.Left = boundsAll.Left;
                bounds1.Right = boundsAll.Right;
            }

            // For example, an image crossing the wrap but not the front yields two rectangles at
            // the two edges, while one that also covers the front yields their union.
            return isMiddleImage ? new[] { bounds0.UnionWith(bounds1) } : new[] { bounds0, bounds1 };
        }

        public override Matrix GetJacobianForward(Point pSource)
        {
            return Projection.GetJacobianToSphericalCoordinates(pSource);
        }

        public override Matrix GetJacobianInverse(Point pSource)
        {
            double theta = pSource.X;
            double phi = pSource.Y;
            return Projection.GetJacobianFromSphericalCoordinates(theta, phi);
        }

        public override Point ProjectPointForward(Point pSpace)
        {
            double theta, phi;
            ToSphericalCoordinates(pSpace, out theta, out phi);
            return new Point(theta, phi, 1);
        }

        public override Point ProjectPointInverse(Point pCanvas)
        {
            double theta = pCanvas.X;
            double phi = pCanvas.Y;
            return FromSphericalCoordinates(theta, phi);
        }

        protected override Action<GThread, float[,,]> GetKernelProjectCoords(bool forward)
        {
            if (forward)
                return KernelSphericalProjectionProjectCoordsForward;
            else
                return KernelSphericalProjectionProjectCoordsInverse;
        }

        /// <summary>
        /// Each thread handles one pixel: x indexes the last dimension and y the middle one, and
        /// the first index picks the X, Y or Z channel. Out-of-range threads and entries whose Z is
        /// zero return without writing. Scaling to unit length keeps the Asin input within [-1, 1];
        /// for example, (1, 0, 1) becomes about (0.707, 0, 0.707), giving theta π/4 and phi 0.
        /// </summary>
        [Cudafy]
        public static void KernelSphericalProjectionProjectCoordsForward(GThread thread, float[,,] dataCoords)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

            if (x >= dataCoords.GetLength(2) || y >= dataCoords.GetLength(1))
            {
                return;
            }

            float coordX = dataCoords[0, y, x];
            float coordY = dataCoords[1, y, x];
            float coordZ = dataCoords[2, y, x];

            if (coordZ == 0)
            {
                return;
            }

            float factor = 1 / GMath.Sqrt(coordX * coordX + coordY * coordY + coordZ * coordZ);
            coordX *= factor;
            coordY *= factor;
            coordZ *= factor;
            dataCoords[0, y, x] = GMath.Atan2(coordX, coordZ);
            dataCoords[1, y, x] = GMath.Asin(coordY);
            dataCoords[2, y, x] = 1;
        }

        /// <summary>
        /// Uses the same thread layout and the same skip on a zero third channel as the forward
        /// kernel. For example, theta π/4 and phi 0 give back about (0.707, 0, 0.707).
        /// </summary>
        [Cudafy]
        public static void KernelSphericalProjectionProjectCoordsInverse(GThread thread, float[,,] dataCoords)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

            if (x >= dataCoords.GetLength(2) || y >= dataCoords.GetLength(1))
            {
                return;
            }

            float coordX = dataCoords[0, y, x];
            float coordY = dataCoords[1, y, x];
            float coordZ = dataCoords[2, y, x];

            if (coordZ == 0)
            {
                return;
            }

            float theta = coordX;
            float phi = coordY;
            dataCoords[0, y, x] = GMath.Sin(theta) * GMath.Cos(phi);
            dataCoords[1, y, x] = GMath.Sin(phi);
            dataCoords[2, y, x] = GMath.Cos(theta) * GMath.Cos(phi);
        }
        #endregion //Methods
    }
}
