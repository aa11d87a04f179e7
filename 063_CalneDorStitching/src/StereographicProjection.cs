/*
 * Maps 3D directions to a stereographic canvas and back. A direction is scaled to unit length, its
 * Z is raised by 1, and X and Y are divided by that sum. As a result, straight ahead lands at the
 * canvas origin and any sideways direction lands at distance 1. The inverse puts a canvas point
 * back on the unit sphere, and the Cudafy kernels repeat the CPU formulas per pixel. This
 * projection adds no neutral rotation, and its canvas bounds are symmetric.
 */
using Cudafy;
using Checks = CalneDor.Core.Checks;
using CalneDor.Base;
using CalneDor.Base.Math;
using CalneDor.Core;
using System;

namespace CalneDor.Stitching
{
    public sealed class StereographicProjection : StandardProjection
    {
        #region Fields
        private const double StereographicConstant = 1.1780972450961724d;
        private const double PiStereographicConstant = 2.356194490192345d;
        #endregion //Fields

        #region Properties

        public override Fov DefaultFov
        {
            get { return new Fov(FovType.Circular, Math.PI); }
        }

        public override FovSize MaximumFovSize
        {
            //Circular
            get { return new FovSize(PiStereographicConstant, PiStereographicConstant); }
        }

        public override ProjectionType Type
        {
            get { return ProjectionType.Stereographic; }
        }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// Ignores its arguments and always returns the identity.
        /// </summary>
        public override Matrix GetNeutralRotationMatrix(Point pSpace, Reprojection reprojection, bool integral)
        {
            return Matrix.Identity;
        }

        public override FloatingBounds GetCanvasBounds(FovSize fovSize)
        {
            Checks.CheckFalse(fovSize.IsEmpty);
            Checks.CheckTrue(fovSize.Horizontal <= MaximumFovSize.Horizontal);
            Checks.CheckTrue(fovSize.Vertical <= MaximumFovSize.Vertical);
            return new FloatingBounds(-fovSize.ExtentHorizontal, -fovSize.ExtentVertical, fovSize.ExtentHorizontal, fovSize.ExtentVertical);
        }

        public override Matrix GetJacobianForward(Point pSource)
        {
            // Applies the chain rule: the Jacobian of scaling to unit length, followed by that of
            // the homogeneous divide taken at the shifted unit vector. The constant shift by (0,
            // 0, 1) adds nothing to the derivative.
            return Point.GetJacobianNormalizeHomogeneous(pSource.NormalizeVector().Add(0, 0, 1)).Multiply(Point.GetJacobianNormalizeVector(pSource));
        }

        /// <summary>
        /// Derivatives of the inverse map (2X/f, 2Y/f, 2/f - 1), where f = X² + Y² + 1. p0 holds
        /// the three outputs' derivatives with respect to canvas X, and p1 those with respect to
        /// canvas Y. p2 is zero because the result does not depend on canvas W.
        /// </summary>
        public override Matrix GetJacobianInverse(Point pSource)
        {
            double factor = MathUtils.Sqr(pSource.X) + MathUtils.Sqr(pSource.Y) + 1;
            double factor2 = factor * factor;
            double factor3 = 2 / factor;

            double x = factor3 - 4 * pSource.X / factor2 * pSource.X;
            double y = 0 - 4 * pSource.X / factor2 * pSource.Y;
            double w = 0 - 4 * pSource.X / factor2;

            Point p0 = new Point(x, y, w);

            x = 0 - 4 * pSource.Y / factor2 * pSource.X;
            y = factor3 - 4 * pSource.Y / factor2 * pSource.Y;
            w = 0 - 4 * pSource.Y / factor2;

            Point p1 = new Point(x, y, w);

            Point p2 = new Point(0, 0, 0);

            return new Matrix(p0, p1, p2);
        }

        public override Point ProjectPointForward(Point pSpace)
        {
            // For example, (0, 0, 5) becomes (0, 0, 1) and then (0, 0, 2), and the homogeneous
            // divide maps it to the canvas origin.
            return pSpace.NormalizeVector().Add(0, 0, 1).NormalizeHomogeneous();
        }

        public override Point ProjectPointInverse(Point pCanvas)
        {
            // For example, canvas (1, 0) gives factor 1 and the space point (1, 0, 0), which
            // undoes the forward map of (1, 0, 0); canvas (0, 0) gives factor 2 and (0, 0, 1). The
            // result has unit length, since (2X)² + (2Y)² + (1 - X² - Y²)² equals (X² + Y² + 1)².
            double factor = 2 / (pCanvas.X * pCanvas.X + pCanvas.Y * pCanvas.Y + 1);
            double x = pCanvas.X * factor;
            double y = pCanvas.Y * factor;
            double w = factor - 1; //remove translation

            return new Point(x, y, w);
        }

        protected override Action<GThread, float[,,]> GetKernelProjectCoords(bool forward)
        {
            if (forward)
                return KernelStereographicProjectionProjectCoordsForward;
            else
                return KernelStereographicProjectionProjectCoordsInverse;
        }

        /// <summary>
        /// Each thread handles one pixel, indexed over the array's last two dimensions, with the X,
        /// Y and Z channels first. Out-of-range threads and entries with zero Z return without
        /// writing, and each written entry gets its third channel set to 1.
        /// </summary>
        [Cudafy]
        public static void KernelStereographicProjectionProjectCoordsForward(GThread thread, float[,,] dataCoords)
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

            //Normalize coords onto unit sphere
            float factor = 1 / GMath.Sqrt(coordX * coordX + coordY * coordY + coordZ * coordZ);
            coordX *= factor;
            coordY *= factor;
            coordZ *= factor;
            coordZ += 1;
            dataCoords[0, y, x] = coordX / coordZ;
            dataCoords[1, y, x] = coordY / coordZ;
            dataCoords[2, y, x] = 1;
        }

        [Cudafy]
        public static void KernelStereographicProjectionProjectCoordsInverse(GThread thread, float[,,] dataCoords)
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

            // This is the same map as ProjectPointInverse; the input's third channel only gates
            // the zero skip above and is otherwise ignored.
            float factor = 2 / (coordX * coordX + coordY * coordY + 1);
            dataCoords[0, y, x] = coordX * factor;
            dataCoords[1, y, x] = coordY * factor;
            dataCoords[2, y, x] = factor - 1; //remove translation
        }
        #endregion //Methods
    }
}
