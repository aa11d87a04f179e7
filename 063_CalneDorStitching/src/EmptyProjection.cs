/*
 * A do-nothing projection: points pass through unchanged, the Jacobians and neutral rotation are
 * the identity, and field of view and canvas bounds are empty or zero. No GPU kernel is supplied.
 * The private constructor makes Instance the only object of this type.
 */
namespace CalneDor.Stitching
{
    using System;
    using Cudafy;
    using Base;

    public sealed class EmptyProjection : StandardProjection
    {
        public override Fov DefaultFov
        {
            get
            {
                return Fov.Empty;
            }
        }

        public override FovSize MaximumFovSize
        {
            get
            {
                return FovSize.Empty;
            }
        }

        public override ProjectionType Type
        {
            get
            {
                return ProjectionType.Empty;
            }
        }

        private EmptyProjection()
            : base()
        {
        }

        public override Matrix GetNeutralRotationMatrix(Point pSpace, Reprojection reprojection, bool integral)
        {
            return Matrix.Identity;
        }

        public override FloatingBounds GetCanvasBounds(FovSize fovSize)
        {
            return FloatingBounds.Zero;
        }

        public override Matrix GetJacobianForward(Point pSource)
        {
            return Matrix.Identity;
        }

        public override Matrix GetJacobianInverse(Point pSource)
        {
            return Matrix.Identity;
        }

        public override Point ProjectPointForward(Point pSpace)
        {
            return pSpace;
        }

        public override Point ProjectPointInverse(Point pCanvas)
        {
            return pCanvas;
        }

        /// <summary>
        /// Null stands for no kernel; there is no per-pixel conversion to run for this projection.
        /// </summary>
        protected override Action<GThread, float[,,]> GetKernelProjectCoords(bool forward)
        {
            return null;
        }

        public static readonly EmptyProjection Instance = new EmptyProjection();
    }
}
