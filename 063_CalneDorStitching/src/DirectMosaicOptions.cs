namespace CalneDor.Stitching
{
    using System;
    using CalneDor.Base;
    using System.Xml.Linq;
    using CalneDor.Base.ColorManagement;
    using JetBrains.Annotations;
    using CalneDor.Core;

    /// <summary>
    /// Represents the options for direct mosaic generation.
    /// </summary>
    public sealed class DirectMosaicOptions : MosaicOptions
    {
        #region Constants and Fields

        /// <summary>
        /// Shared by every DirectMosaicOptions instance.
        /// </summary>
        [NotNull]
        private static readonly CameraMatrixInfo CameraMatrixInfo =
            new CameraMatrixInfo(FloatingPoint.Zero);

        /// <summary>
        /// This same instance is returned to every caller of GetProjectionInfoTarget, and its Empty
        /// type means the target is not projected.
        /// </summary>
        [NotNull]
        private static readonly ProjectionInfo ProjectionInfoTarget =
            new ProjectionInfo(ProjectionType.Empty);

        /// <summary>
        /// Direct mosaics only ever combine images by translation, and every caller of
        /// GetTransformInfo receives this same shared instance.
        /// </summary>
        [NotNull]
        private static readonly TransformInfo TransformInfo =
            new TransformInfo(TransformType.Translation);

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectMosaicOptions"/> class.
        /// </summary>
        public DirectMosaicOptions()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the type of the mosaic options.
        /// </summary>
        public override MosaicOptionsType Type
        {
            get
            {
                return MosaicOptionsType.Direct;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Gets the focal length-based <see cref="CameraMatrix"/> of the source image based on the specified image
        /// size.
        /// </summary>
        /// <param name="imageSize">The image size.</param>
        /// <param name="focalLength">The focal length.</param>
        /// <returns>
        /// The focal length-based <see cref="CameraMatrix"/> of the source image based on the specified image size and focal length.
        /// </returns>
        public override CameraMatrix GetCameraMatrixSource(IntegerSize imageSize, FocalLength focalLength)
        {
            // The focal length is passed on as given, even when it is FocalLength.Empty. Nothing
            // is derived from a field of view here.
            return CameraMatrixInfo.CreateCameraMatrix(imageSize, focalLength);
        }

        /// <summary>
        /// Gets the focal length-based <see cref="CameraMatrix"/> of the target image based on the specified
        /// focal length, principal point offset and scale.
        /// </summary>
        /// <param name="focalLength">The focal length of the target image.</param>
        /// <param name="principalPointOffset">The principal point offset.</param>
        /// <param name="scale">The scale.</param>
        /// <returns>
        /// The focal length-based <see cref="CameraMatrix"/> of the target image based on the specified focal
        /// length, principal point offset and scale.
        /// </returns>
        public override CameraMatrix GetCameraMatrixTarget(
            FocalLength focalLength, FloatingPoint principalPointOffset, double scale)
        {
            // Here the argument is always used, because there is no stored target focal length to
            // override it.
            return new CameraMatrix(focalLength, principalPointOffset, scale);
        }

        /// <summary>
        /// Calculates the <see cref="LensModel"/> of the source image based on the specified image size.
        /// </summary>
        /// <param name="imageSize">The image size.</param>
        /// <param name="focalLength">The reference focal length.</param>
        /// <returns>
        /// The <see cref="LensModel"/> of the source image based on the specified image size.
        /// </returns>
        public override LensModel GetLensModel(IntegerSize imageSize, FocalLength focalLength)
        {
            // Takes the same path as GetCameraMatrixSource, so an Empty focal length stays Empty.
            var cameraMatrix = this.GetCameraMatrixSource(imageSize, focalLength);
            // Direct options model the source with no lens distortion and no projection.
            var lensDistortion = EmptyLensDistortion.Instance;
            var projection = EmptyProjection.Instance;
            return new LensModel(cameraMatrix, lensDistortion, projection);
        }

        /// <summary>
        /// Gets the <see cref="ProjectionInfo"/> of the target image.
        /// </summary>
        /// <returns>
        /// The <see cref="ProjectionInfo"/> of the target image.
        /// </returns>
        public override ProjectionInfo GetProjectionInfoTarget()
        {
            // Always returns the shared Empty projection, whatever the settings are.
            return ProjectionInfoTarget;
        }

        /// <summary>
        /// Gets the <see cref="Rotation"/> used for projecting the target image.
        /// </summary>
        /// <returns>
        /// The <see cref="Rotation"/> used for projecting the target image.
        /// </returns>
        public override Rotation GetRotation()
        {
            // Translation-only stitching applies no rotation.
            return EmptyRotation.Instance;
        }

        /// <summary>
        /// Gets the <see cref="CalneDor.Stitching.TransformInfo"/> that reflects how the images are combined.
        /// </summary>
        /// <returns>
        /// The <see cref="CalneDor.Stitching.TransformInfo"/> that reflects how the images are combined.
        /// </returns>
        public override TransformInfo GetTransformInfo()
        {
            // Always returns the shared Translation transform.
            return TransformInfo;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies the contents of this <see cref="MosaicOptions"/> object to another <see cref="MosaicOptions"/>.
        /// </summary>
        /// <param name="other">The other object to be filled with copy of the current object's contents.</param>
        protected override void CopyTo(MosaicOptions other)
        {
        }

        /// <summary>
        /// Sets up the contents of the current <see cref="DirectMosaicOptions"/> based on the specified XML element containing its XML
        /// representation.
        /// </summary>
        /// <param name="element">The XML element containing the XML representation of a <see cref="DirectMosaicOptions"/> object.</param>
        protected override void FromXmlInternal(XElement element)
        {
        }

        /// <summary>
        /// Creates an XML element that represents the current <see cref="DirectMosaicOptions"/> object.
        /// </summary>
        /// <param name="element">The element.</param>
        protected override void ToXmlInternal(XElement element)
        {
        }
        #endregion
    }
}
