/*
 * Maps 3D ray directions to a cylindrical canvas and back: canvas X is the azimuth θ itself and
 * canvas Y is tan of the elevation φ, with W fixed at 1. ProjectPointForward/Inverse and the two
 * Cudafy kernels use the same formulas. The kernels work in place on three float planes, so whole
 * coordinate grids can be converted on the GPU. The Jacobian methods chain the
 * spherical-coordinate Jacobians from Projection with the tan step on Y. GetImageBounds splits an
 * outline by the sign of θ, so an image crossing the θ = ±π seam can get two canvas rectangles.
 */
namespace CalneDor.Stitching
{
    using System;
    using Checks = CalneDor.Core.Checks;
    using System.Collections.Generic;
    using System.Linq;
    using Cudafy;
    using Base;
    using Base.Math;
    using Core;

    public sealed class CylindricalProjection : StandardProjection
    {
        public override Fov DefaultFov
        {
            get
            {
                return new Fov(FovType.Vertical, Stitching.HalfPi);
            }
        }

        public override FovSize MaximumFovSize
        {
            get
            {
                // A full turn is allowed horizontally because canvas X is the angle itself; the
                // vertical size is capped because canvas Y is a tangent.
                return new FovSize(2.0 * System.Math.PI, 2.0 * System.Math.PI / 3.0);
            }
        }

        public override ProjectionType Type
        {
            get
            {
                return ProjectionType.Cylindrical;
            }
        }

        public override Matrix GetNeutralRotationMatrix(Point pSpace, Reprojection reprojection, bool integral)
        {
            double theta; double phi;
            Projection.ToSphericalCoordinates(pSpace, out theta, out phi);

            var rotation = EulerRotation.ToMatrix(-theta, 0.0, 0.0);

            // With integral set, the point is rotated and taken to the canvas, rounded there, and
            // brought back. Rounding has to happen in canvas units, not in space. The azimuth
            // thetaInt of the rounded point is then added to −θ, so the rotated point ends on a
            // whole canvas position rather than exactly at azimuth zero.
            if (integral)
            {
                var pIntegral = rotation.Multiply(pSpace);
                pIntegral = reprojection.ToCanvas(pIntegral);
                pIntegral = pIntegral.Round();
                pIntegral = reprojection.FromCanvas(pIntegral);

                double thetaInt; double phiInt;
                Projection.ToSphericalCoordinates(pIntegral, out thetaInt, out phiInt);

                rotation = EulerRotation.ToMatrix(-theta + thetaInt, 0.0, 0.0);
            }

            return rotation;
        }

        public override FloatingBounds GetCanvasBounds(FovSize fovSize)
        {
            Checks.CheckFalse(fovSize.IsEmpty);
            Checks.CheckTrue(fovSize.Horizontal <= this.MaximumFovSize.Horizontal);
            Checks.CheckTrue(fovSize.Vertical <= this.MaximumFovSize.Vertical);
            
            // X is an angle, so the half-width is ExtentHorizontal unchanged, while Y is a
            // tangent; for example ExtentVertical = π/4 gives Y in [−1, 1].
            var h = fovSize.ExtentHorizontal;
            var v = System.Math.Tan(fovSize.ExtentVertical);

            return new FloatingBounds(-h, -v, +h, +v);
        }

        protected override FloatingBounds[] GetImageBounds(IEnumerable<Point> pointsBoundary, Func<Point, bool> isImage, Reprojection reprojection)
        {
            var boundsNegativeW = FloatingBounds.Zero;
            var boundsPositiveW = FloatingBounds.Zero;

            // Canvas X jumps from +π to −π at the back seam, so outline points are gathered into
            // one rectangle for θ ≤ 0 and another for θ > 0. FloatingBounds.Zero means "not
            // started yet", so the first point seeds a single-point rectangle and later points
            // widen it.
            foreach (var pBoundary in pointsBoundary)
            {
                var pCanvas = reprojection.ToCanvas(pBoundary);

                double thetaSpace, phiSpace;
                Projection.ToSphericalCoordinates(pBoundary, out thetaSpace, out phiSpace);

                if (thetaSpace <= 0.0)
                {
                    boundsNegativeW = boundsNegativeW.IsZero
                        ? new FloatingBounds(pCanvas.X, pCanvas.Y, pCanvas.X, pCanvas.Y)
                        : boundsNegativeW.UnionWith(pCanvas.X, pCanvas.Y);
                }
                else
                {
                    boundsPositiveW = boundsPositiveW.IsZero
                        ? new FloatingBounds(pCanvas.X, pCanvas.Y, pCanvas.X, pCanvas.Y)
                        : boundsPositiveW.UnionWith(pCanvas.X, pCanvas.Y);
                }
            }

            // The widest area the canvas covers, ±Pi by ±HalfPi/1.5, taken through the target
            // camera's forward matrix; its left and right edges are used when the image wraps the
            // seam.
            var boundsCanvasLimit = reprojection.CameraMatrixTarget.GetMatrixForward().MultiplyBounds(new FloatingBounds(
                -Stitching.Pi, -Stitching.HalfPi / 1.5,
                +Stitching.Pi, +Stitching.HalfPi / 1.5));

            var adjustedX = !boundsNegativeW.IsZero;
            var adjustedZ = !boundsPositiveW.IsZero;

            // With no outline points there are no rectangles; with points on one side only, that
            // side's rectangle is returned alone.
            if (!adjustedX && !adjustedZ)
            {
                return new FloatingBounds[0];
            }

            if (!adjustedX || !adjustedZ)
            {
                return new[] { boundsNegativeW, boundsPositiveW }.Where(a => !a.IsZero).ToArray();
            }

            // With points on both sides, the image straddles either θ = 0 in front or the seam
            // behind. The +Z and −Z directions go through reprojection.Transform, X is dropped and
            // W is forced to the matching sign, and isImage tells which of the two the image
            // covers.
            var pPositive = new Point(0, 0, +1);
            pPositive = reprojection.Transform.Multiply(pPositive);
            pPositive = new Point(0, pPositive.Y, +System.Math.Abs(pPositive.W));
            var positiveIsImage = isImage(pPositive);

            var pNegative = new Point(0, 0, -1);
            pNegative = reprojection.Transform.Multiply(pNegative);
            pNegative = new Point(0, pNegative.Y, -System.Math.Abs(pNegative.W));
            var negativeIsImage = isImage(pNegative);

            // Example, with canvas X equal to θ: outline points at θ = −3.0 and +3.0 give
            // rectangles ending at X −3.0 and +3.0. Once stretched they cover [limit left, −3.0]
            // and [3.0, limit right].
            if (negativeIsImage)
            {
                boundsNegativeW.Left = boundsCanvasLimit.Left;
                boundsPositiveW.Right = boundsCanvasLimit.Right;
            }

            // If the front direction is inside the image, the halves meet at θ = 0 and are merged
            // into one rectangle.
            return positiveIsImage
                ? new[] { boundsNegativeW.UnionWith(boundsPositiveW) }
                : new[] { boundsNegativeW, boundsPositiveW };
        }

        /// <summary>
        /// Chain rule: the Jacobian to (θ, φ) is followed by a matrix that keeps the θ row and
        /// scales the φ row by MathUtils.TanD(phi). The third row is zero because canvas W is the
        /// constant 1.
        /// </summary>
        public override Matrix GetJacobianForward(Point pSource)
        {
            Double theta; Double phi;
            Projection.ToSphericalCoordinates(pSource, out theta, out phi);

            var spherical = Projection.GetJacobianToSphericalCoordinates(pSource);

            var vertical = new Matrix(
                1.0, 0.0, 0.0,
                0.0, MathUtils.TanD(phi), 0.0,
                0.0, 0.0, 0.0);

            return vertical.Multiply(spherical);
        }

        /// <summary>
        /// Reverses that chain: the Y row is scaled by MathUtils.AtanD(Y), then the spherical
        /// Jacobian at (X, atan Y) takes (θ, φ) back to space.
        /// </summary>
        public override Matrix GetJacobianInverse(Point pSource)
        {
            var vertical = new Matrix(
                1.0, 0.0, 0.0,
                0.0, MathUtils.AtanD(pSource.Y), 0.0,
                0.0, 0.0, 1.0);

            var planar = Projection.GetJacobianFromSphericalCoordinates(pSource.X, System.Math.Atan(pSource.Y));

            return planar.Multiply(vertical);
        }

        public override Point ProjectPointForward(Point pSpace)
        {
            Double theta; Double phi;
            Projection.ToSphericalCoordinates(pSpace, out theta, out phi);

            return new Point(theta, System.Math.Tan(phi), 1.0);
        }

        public override Point ProjectPointInverse(Point pCanvas)
        {
            var phi = System.Math.Atan(pCanvas.Y);

            return Projection.FromSphericalCoordinates(pCanvas.X, phi);
        }

        protected override Action<GThread, float[,,]> GetKernelProjectCoords(bool forward)
        {
            return forward
                ? new Action<GThread, float[,,]>(KernelCylindricalProjectionHorizontalProjectCoordsForward)
                : new Action<GThread, float[,,]>(KernelCylindricalProjectionHorizontalProjectCoordsInverse);
        }

        [Cudafy]
        public static void KernelCylindricalProjectionHorizontalProjectCoordsForward(GThread thread, float[,,] dataCoords)
        {
            // One thread per pixel, with X, Y and W in planes 0, 1 and 2; threads of a grid larger
            // than the array do nothing, and pixels with W = 0 are left as they are.
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

            if (x < dataCoords.GetLength(2) && y < dataCoords.GetLength(1))
            {
                float Data0 = dataCoords[0, y, x];
                float Data1 = dataCoords[1, y, x];
                float Data2 = dataCoords[2, y, x];

                if (Data2 == 0)
                {
                    return;
                }

                // The vector is scaled to unit length so asin of Y is the elevation, and θ =
                // atan2(X, Z) is measured from +Z toward +X. Example: (1, 0, 1) becomes (0.707, 0,
                // 0.707), giving θ = π/4, φ = 0 and output (π/4, 0, 1).
                float norm = 1.0f / GMath.Sqrt(Data0 * Data0 + Data1 * Data1 + Data2 * Data2);
                Data0 = Data0 * norm;
                Data1 = Data1 * norm;
                Data2 = Data2 * norm;

                var theta = GMath.Atan2(Data0, Data2);
                var phi = GMath.Asin(Data1);

                Data0 = theta;
                Data1 = GMath.Tan(phi);
                Data2 = 1.0f;

                dataCoords[0, y, x] = Data0;
                dataCoords[1, y, x] = Data1;
                dataCoords[2, y, x] = Data2;
            }
        }

        [Cudafy]
        public static void KernelCylindricalProjectionHorizontalProjectCoordsInverse(GThread thread, float[,,] dataCoords)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

            if (x < dataCoords.GetLength(2) && y < dataCoords.GetLength(1))
            {
                float Data0 = dataCoords[0, y, x];
                float Data1 = dataCoords[1, y, x];
                float Data2 = dataCoords[2, y, x];

                if (Data2 == 0)
                {
                    return;
                }

                var theta = Data0;
                var phi = GMath.Atan(Data1);

                // Rebuilds the unit vector from θ = X and φ = atan Y; for example (π/4, 0, 1)
                // gives back (0.707, 0, 0.707).
                Data0 = GMath.Sin(theta) * GMath.Cos(phi);
                Data1 = GMath.Sin(phi);
                Data2 = GMath.Cos(theta) * GMath.Cos(phi);

                dataCoords[0, y, x] = Data0;
                dataCoords[1, y, x] = Data1;
                dataCoords[2, y, x] = Data2;
            }
        }
    }
}
