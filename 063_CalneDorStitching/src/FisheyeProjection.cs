/*
 * Maps ray directions to an equidistant fisheye canvas around the +Z (W) axis. The direction of a
 * canvas point is the ray's angle around that axis, and its distance from the centre is the ray's
 * angle from the axis, in radians. ProjectPointForward/Inverse and the two Cudafy kernels share
 * these formulas, and the kernels work in place on three float planes. The Jacobian methods chain
 * a Cartesian–polar Jacobian with a polar–canvas one, in the same order as the point mappings.
 */
namespace CalneDor.Stitching
{
    using System;
    using Checks = CalneDor.Core.Checks;
    using Cudafy;
    using Base;
    using Base.Math;
    using Core;

    public sealed class FisheyeProjection : StandardProjection
    {
        public override Fov DefaultFov
        {
            get
            {
                return new Fov(FovType.Circular, 2.792526803190927);
            }
        }

        public override FovSize MaximumFovSize
        {
            get
            {
                // Canvas radius equals the angle from the axis, so a radius of π already reaches
                // straight behind the camera.
                return new FovSize(Stitching.Pi, Stitching.Pi);
            }
        }

        public override ProjectionType Type
        {
            get
            {
                return ProjectionType.Fisheye;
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

            // Canvas coordinates are angles, so the bounds are ± the extents directly, with no
            // tangent as in the planar and cylindrical cases.
            return new FloatingBounds(-fovSize.ExtentHorizontal, -fovSize.ExtentVertical, +fovSize.ExtentHorizontal, +fovSize.ExtentVertical);
        }

        public override Matrix GetJacobianForward(Point pSource)
        {
            Double x = pSource.X;
            Double y = pSource.Y;
            Double z = pSource.W;
            Double r = MathUtils.Norm(x, y, z);

            Double theta = System.Math.Atan2(y, x);
            Double phi = System.Math.Acos(z / r);

            // The θ rows come from atan2(y, x). The φ entries apply the acos derivative to z/r,
            // differentiated by the quotient rule with dz/dx = dz/dy = 0 and dz/dz = 1. The result
            // is then multiplied by the polar-to-canvas Jacobian.
            var jacobianCartesianToPolar = new Matrix(
                new Point(MathUtils.Atan2DX(y, x), MathUtils.AcosD(z / r) * MathUtils.QuotientD(z, r, 0.0, MathUtils.NormDX(x, y, z)), 0.0),
                new Point(MathUtils.Atan2DY(y, x), MathUtils.AcosD(z / r) * MathUtils.QuotientD(z, r, 0.0, MathUtils.NormDY(x, y, z)), 0),
                new Point(0, MathUtils.AcosD(z / r) * MathUtils.QuotientD(z, r, 1.0, MathUtils.NormDZ(x, y, z)), 0.0));
            
            var jacobianPolarToSpherical = Projection.GetJacobianFromPolarCoordinates(theta, phi);
            
            return jacobianPolarToSpherical.Multiply(jacobianCartesianToPolar);
        }

        public override Matrix GetJacobianInverse(Point pSource)
        {
            Double theta; Double phi;
            Projection.ToPolarCoordinates(pSource.X, pSource.Y, out theta, out phi);

            var jacobianSphericalToPolar = Projection.GetJacobianToPolarCoordinates(pSource.X, pSource.Y);

            // Product rule for x = cos θ sin φ and y = sin θ sin φ, plus the derivative of z = cos
            // φ; the θ entry for z is zero because z does not depend on θ.
            var jacobianPolarToCartesian = new Matrix(
                MathUtils.ProductD(System.Math.Cos(theta), System.Math.Sin(phi), MathUtils.CosD(theta), 0),
                MathUtils.ProductD(System.Math.Cos(theta), System.Math.Sin(phi), 0, MathUtils.SinD(phi)),
                0,

                MathUtils.ProductD(System.Math.Sin(theta), System.Math.Sin(phi), MathUtils.SinD(theta), 0),
                MathUtils.ProductD(System.Math.Sin(theta), System.Math.Sin(phi), 0, MathUtils.SinD(phi)),
                0,

                0,
                MathUtils.CosD(phi),
                0);

            return jacobianPolarToCartesian.Multiply(jacobianSphericalToPolar);
        }

        public override Point ProjectPointForward(Point pSpace)
        {
            var d = System.Math.Atan2(pSpace.Y, pSpace.X);
            // Example: (1, 0, 1) gives d = 0 and r = acos(1/√2) = π/4, so the canvas point is
            // (0.785, 0, 1).
            var r = System.Math.Acos(pSpace.W / pSpace.Norm);
            
            Double x; Double y;
            Projection.FromPolarCoordinates(d, r, out x, out y);

            return new Point(x, y, 1.0);
        }

        public override Point ProjectPointInverse(Point pCanvas)
        {
            Double theta; Double phi;
            Projection.ToPolarCoordinates(pCanvas.X, pCanvas.Y, out theta, out phi);

            // The result has unit length: radius 0 gives (0, 0, 1), and radius π/2 lands on the XY
            // plane.
            var x = System.Math.Cos(theta) * System.Math.Sin(phi); var y = System.Math.Sin(theta) * System.Math.Sin(phi); var z = System.Math.Cos(phi);

            return new Point(x, y, z);
        }

        protected override Action<GThread, float[,,]> GetKernelProjectCoords(bool forward)
        {
            return forward
                ? new Action<GThread, float[,,]>(KernelFisheyeProjectionProjectCoordsForward)
                : new Action<GThread, float[,,]>(KernelFisheyeProjectionProjectCoordsInverse);
        }

        [Cudafy]
        public static void KernelFisheyeProjectionProjectCoordsForward(GThread thread, float[,,] dataCoords)
        {
            // One thread per pixel with X, Y and W in planes 0, 1 and 2, as in the other
            // projection kernels; pixels with W = 0 stay untouched.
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

                float norm = 1.0f / GMath.Sqrt(Data0 * Data0 + Data1 * Data1 + Data2 * Data2);
                Data0 = Data0 * norm;
                Data1 = Data1 * norm;
                Data2 = Data2 * norm;

                // θ = atan2(Y, X) is the direction around the axis and φ = acos of the normalized
                // Z is the angle from it; the canvas point lies φ along direction θ.
                var theta = GMath.Atan2(Data1, Data0);
                var phi = GMath.Acos(Data2 / GMath.Sqrt(Data0 * Data0 + Data1 * Data1 + Data2 * Data2));

                Data0 = phi * GMath.Cos(theta);
                Data1 = phi * GMath.Sin(theta);
                Data2 = 1.0f;

                dataCoords[0, y, x] = Data0;
                dataCoords[1, y, x] = Data1;
                dataCoords[2, y, x] = Data2;
            }
        }

        [Cudafy]
        public static void KernelFisheyeProjectionProjectCoordsInverse(GThread thread, float[,,] dataCoords)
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

                // The canvas radius √(X²+Y²) is the angle φ and atan2(Y, X) is the direction. Both
                // are read before any plane value changes, which lets Data0 hold sin φ first and
                // be scaled by cos θ after.
                var theta = GMath.Atan2(Data1, Data0);
                var phi = GMath.Sqrt(Data0 * Data0 + Data1 * Data1);

                Data0 = GMath.Sin(phi);
                Data2 = GMath.Cos(phi);
                Data0 = GMath.Cos(theta) * Data0;
                Data1 = GMath.Sin(theta) * GMath.Sin(phi);

                dataCoords[0, y, x] = Data0;
                dataCoords[1, y, x] = Data1;
                dataCoords[2, y, x] = Data2;
            }
        }
    }
}
