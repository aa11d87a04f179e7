/*
 * A pinhole (rectilinear) projection: a ray reaches the canvas by dividing by W, and a canvas
 * point goes back to space as a unit-length ray. The Jacobians come from Point's helpers for those
 * two normalizations. The Cudafy kernels do the forward division and the inverse lift in place on
 * three float planes.
 */
namespace CalneDor.Stitching
{
    using System;
    using Checks = CalneDor.Core.Checks;
    using Cudafy;
    using Base;
    using Core;

    public sealed class PlanarProjection : StandardProjection
    {
        public override Fov DefaultFov
        {
            get
            {
                return new Fov(FovType.Diagonal, Stitching.HalfPi);
            }
        }

        public override FovSize MaximumFovSize
        {
            get
            {
                return new FovSize(2.0 * Stitching.HalfPi / 1.5, 2.0 * Stitching.HalfPi / 1.5);
            }
        }

        public override ProjectionType Type
        {
            get
            {
                return ProjectionType.Planar;
            }
        }

        public override Matrix GetNeutralRotationMatrix(Point pSpace, Reprojection reprojection, bool integral)
        {
            return Matrix.Identity;
        }

        public override FloatingBounds GetCanvasBounds(FovSize fovSize)
        {
            Checks.CheckFalse(fovSize.IsEmpty);
            Checks.CheckTrue(fovSize.Horizontal <= this.MaximumFovSize.Horizontal);
            Checks.CheckTrue(fovSize.Vertical <= this.MaximumFovSize.Vertical);

            // Both axes are tangents: ExtentHorizontal = π/4 gives X in [−1, 1], and the bounds
            // grow without limit as an extent nears π/2.
            var h = System.Math.Tan(fovSize.ExtentHorizontal);
            var v = System.Math.Tan(fovSize.ExtentVertical);

            return new FloatingBounds(-h, -v, +h, +v);
        }

        public override Matrix GetJacobianForward(Point pSource)
        {
            return Point.GetJacobianNormalizeHomogeneous(pSource);
        }

        public override Matrix GetJacobianInverse(Point pSource)
        {
            return Point.GetJacobianNormalizeVector(pSource);
        }

        public override Point ProjectPointForward(Point pSpace)
        {
            // Example: (2, 4, 2) becomes (1, 2, 1), so every point along one ray lands on the same
            // canvas position.
            return pSpace.NormalizeHomogeneous();
        }

        public override Point ProjectPointInverse(Point pCanvas)
        {
            return pCanvas.NormalizeVector();
        }

        protected override Action<GThread, float[,,]> GetKernelProjectCoords(bool forward)
        {
            return forward
                ? new Action<GThread, float[,,]>(KernelPlanarProjectionProjectCoordsForward)
                : new Action<GThread, float[,,]>(KernelPlanarProjectionProjectCoordsInverse);
        }

        [Cudafy]
        public static void KernelPlanarProjectionProjectCoordsForward(GThread thread, float[,,] dataCoords)
        {
            // One thread per pixel, with X, Y and W in planes 0, 1 and 2; out-of-range threads do
            // nothing.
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

                // Dividing by W puts the ray on the plane W = 1; the W = 0 check above keeps this
                // division from running on rays parallel to the canvas.
                Data0 = Data0 / Data2;
                Data1 = Data1 / Data2;
                Data2 = 1.0f;

                dataCoords[0, y, x] = Data0;
                dataCoords[1, y, x] = Data1;
                dataCoords[2, y, x] = Data2;
            }
        }

        [Cudafy]
        public static void KernelPlanarProjectionProjectCoordsInverse(GThread thread, float[,,] dataCoords)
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

                // The canvas point (X, Y) becomes the ray (X, Y, 1). It points the same way as the
                // unit vector ProjectPointInverse returns but keeps its own length.
                dataCoords[0, y, x] = Data0;
                dataCoords[1, y, x] = Data1;
                dataCoords[2, y, x] = 1;
            }
        }
    }
}
