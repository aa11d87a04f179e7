namespace CalneDor.Stitching
{
    using System;
    using CalneDor.Base;
    using System.Xml.Linq;
    using System.Xml.XPath;
    using CalneDor.Base.ColorManagement;
    using JetBrains.Annotations;
    using CalneDor.Core;

    /// <summary>
    /// Represents the options for mosaic generation based on image features.
    /// </summary>
    public sealed class FeatureMosaicOptions : MosaicOptions
    {
        #region Constants and Fields

        /// <summary>
        /// This name is used as an attribute on the MosaicOptions element. The other names are
        /// wrapper child elements.
        /// </summary>
        private const string XmlNameAttributeSourceLensDistortionType = "sourceLensDistortionType";

        private const string XmlNameRotation = "Rotation";

        private const string XmlNameSourceCameraMatrixInfo = "SourceCameraMatrixInfo";

        private const string XmlNameSourceFov = "SourceFov";

        private const string XmlNameSourceProjectionInfo = "SourceProjectionInfo";

        private const string XmlNameTargetFocalLength = "TargetFocalLength";

        private const string XmlNameTargetFovSize = "TargetFovSize";

        private const string XmlNameTargetProjectionInfo = "TargetProjectionInfo";

        private const string XmlNameTransformInfo = "TransformInfo";

        /// <summary>
        /// The default value for the <see cref="SourceLensDistortionType"/> property.
        /// </summary>
        public const LensDistortionType DefaultSourceLensDistortionType = LensDistortionType.None;

        /// <summary>
        /// The default value for the <see cref="SourceProjectionInfo"/> property.
        /// </summary>
        public const ProjectionType DefaultSourceProjectionType = ProjectionType.Planar;

        /// <summary>
        /// The default value for the <see cref="TargetProjectionInfo"/> property.
        /// </summary>
        public const ProjectionType DefaultTargetProjectionType = ProjectionType.Spherical;

        /// <summary>
        /// The default value for the <see cref="TransformInfo"/> property.
        /// </summary>
        public const TransformType DefaultTransformType = TransformType.Rotation;

        private LensDistortionType sourceLensDistortionType;

        [NotNull]
        private Rotation rotation = EmptyRotation.Instance;

        [NotNull]
        private CameraMatrixInfo sourceCameraMatrixInfo = new CameraMatrixInfo(FloatingPoint.Zero);

        [NotNull]
        private Fov sourceFov = Fov.Empty;

        [NotNull]
        private ProjectionInfo sourceProjectionInfo =
            new ProjectionInfo(DefaultSourceProjectionType);

        [NotNull]
        private FocalLength targetFocalLength = FocalLength.Empty;

        [NotNull]
        private FovSize targetFovSize = FovSize.Empty;

        [NotNull]
        private ProjectionInfo targetProjectionInfo =
            new ProjectionInfo(DefaultTargetProjectionType);

        /// <summary>
        /// Unlike the fields marked NotNull, this one and its setter accept null.
        /// </summary>
        private TransformInfo transformInfo = new TransformInfo(DefaultTransformType);

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureMosaicOptions"/> class.
        /// </summary>
        public FeatureMosaicOptions()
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
                return MosaicOptionsType.Feature;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Rotation"/> used for projecting the target image.
        /// </summary>
        /// <value>
        /// The <see cref="Rotation"/> used for projecting the target image.
        /// </value>
        public Rotation Rotation
        {
            get
            {
                return this.rotation;
            }

            set
            {
                Core.Checks.CheckNotNull(value);

                this.rotation = value;
            }
        }

        /// <summary>
        /// Gets or sets the precalculated <see cref="CameraMatrix"/> of the source image.
        /// </summary>
        public CameraMatrixInfo SourceCameraMatrixInfo
        {
            get
            {
                return this.sourceCameraMatrixInfo;
            }

            set
            {
                Core.Checks.CheckNotNull(value);

                this.sourceCameraMatrixInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Fov"/> of the source image, which helps calculating its focal length.
        /// </summary>
        public Fov SourceFov
        {
            get
            {
                return this.sourceFov;
            }

            set
            {
                this.sourceFov = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="LensDistortionType"/> of the source images.
        /// </summary>
        public LensDistortionType SourceLensDistortionType
        {
            get
            {
                return this.sourceLensDistortionType;
            }

            set
            {
                this.sourceLensDistortionType = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="ProjectionInfo"/> of the source image.
        /// </summary>
        /// <value>
        /// The <see cref="ProjectionType"/> of the source image.
        /// </value>
        public ProjectionInfo SourceProjectionInfo
        {
            get
            {
                return this.sourceProjectionInfo;
            }

            set
            {
                this.sourceProjectionInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets the target focal length used for mosaic generation.
        /// </summary>
        /// <value>
        /// The target focal length used for mosaic generation.
        /// </value>
        public FocalLength TargetFocalLength
        {
            get
            {
                return this.targetFocalLength;
            }

            set
            {
                this.targetFocalLength = value;
            }
        }

        /// <summary>
        /// Gets or sets a user-defined size of the field of view in the stitched image.
        /// </summary>
        public FovSize TargetFovSize
        {
            get
            {
                return this.targetFovSize;
            }

            set
            {
                this.targetFovSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="ProjectionInfo"/> of the target image.
        /// </summary>
        /// <value>
        /// The <see cref="ProjectionInfo"/> of the target image.
        /// </value>
        public ProjectionInfo TargetProjectionInfo
        {
            get
            {
                return this.targetProjectionInfo;
            }

            set
            {
                this.targetProjectionInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="TransformInfo"/> that reflects how the images are transformed.
        /// </summary>
        public TransformInfo TransformInfo
        {
            get
            {
                return this.transformInfo;
            }

            set
            {
                this.transformInfo = value;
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
            // Checks that the size lies within 0 to int.MaxValue before it is used to derive a
            // focal length.
            Base.Checks.CheckSize(imageSize, 0, int.MaxValue);

            // An Empty focal length means that the caller gave none, so one is derived from the
            // field of view.
            if (focalLength.IsEmpty)
            {
                // The source projection decides how a field of view maps to a focal length.
                var projection = this.SourceProjectionInfo.CreateProjection();
                // If SourceFov has not been set, the projection's DefaultFov is used.
                var fov = this.SourceFov.IsEmpty ? projection.DefaultFov : this.SourceFov;
                focalLength = projection.GetFocalLength(fov, imageSize);
            }

            // For rotational transforms the stored SourceCameraMatrixInfo itself is used.
            // Otherwise a clone is used, which keeps the stored instance out of the call.
            var cameraMatrixInfo = this.TransformInfo != null && this.TransformInfo.IsRotational ?
                                       this.SourceCameraMatrixInfo :
                                       (CameraMatrixInfo)this.SourceCameraMatrixInfo.Clone();
            return cameraMatrixInfo.CreateCameraMatrix(imageSize, focalLength);
        }

        /// <summary>
        /// Gets the preferred <see cref="FovSize"/> of the stitched image.
        /// </summary>
        /// <returns>
        /// The preferred <see cref="FovSize"/> of the stitched image.
        /// </returns>
        public FovSize GetFovSize()
        {
            // The target projection caps the field of view on each axis.
            var maximumFovSize = this.TargetProjectionInfo.CreateProjection().MaximumFovSize;

            var definedFovSize = this.TargetFovSize;

            // When no size has been defined, the projection maximum is used. Otherwise each axis
            // is clamped on its own: a defined 400 by 100 against a maximum of 360 by 180 gives
            // 360 by 100.
            return definedFovSize.IsEmpty ?
                       maximumFovSize :
                       new FovSize(
                           Math.Min(definedFovSize.Horizontal, maximumFovSize.Horizontal),
                           Math.Min(definedFovSize.Vertical, maximumFovSize.Vertical));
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
            // A non-empty TargetFocalLength always wins over the focal length argument.
            var result = new CameraMatrix(
                this.TargetFocalLength.IsEmpty ? focalLength : this.TargetFocalLength,
                principalPointOffset,
                scale);
            return result;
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
            // This repeats the size check that GetCameraMatrixSource also makes.
            Base.Checks.CheckSize(imageSize, 0, int.MaxValue);

            // When focalLength is Empty, it is derived from the source field of view inside
            // GetCameraMatrixSource.
            var cameraMatrix = this.GetCameraMatrixSource(imageSize, focalLength);
            var lensDistortion =
                LensDistortion.FromType(this.SourceLensDistortionType);
            var projection = this.SourceProjectionInfo.CreateProjection();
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
            // Only rotational transforms project the target. Any other transform gets a new Empty
            // projection, and TargetProjectionInfo is ignored.
            var result = this.TransformInfo != null && this.TransformInfo.IsRotational ?
                                  this.TargetProjectionInfo :
                                  new ProjectionInfo(ProjectionType.Empty);

            return result;
        }

        /// <summary>
        /// Gets the <see cref="Rotation"/> used for projecting the target image.
        /// </summary>
        /// <returns>
        /// The <see cref="Rotation"/> used for projecting the target image.
        /// </returns>
        public override Rotation GetRotation()
        {
            return this.Rotation;
        }

        /// <summary>
        /// Gets the <see cref="CalneDor.Stitching.TransformInfo"/> that reflects how the images are combined.
        /// </summary>
        /// <returns>
        /// The <see cref="CalneDor.Stitching.TransformInfo"/> that reflects how the images are combined.
        /// </returns>
        public override TransformInfo GetTransformInfo()
        {
            return this.TransformInfo;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies the contents of this <see cref="MosaicOptions"/> object to another <see cref="MosaicOptions"/>.
        /// </summary>
        /// <param name="other">The other object to be filled with copy of the current object's contents.</param>
        protected override void CopyTo(MosaicOptions other)
        {
            // This throws InvalidCastException unless other is a FeatureMosaicOptions. Clone
            // guarantees that by creating the copy from this.Type.
            var featureMosaicOptions = (FeatureMosaicOptions)other;
            // The Rotation setter rejects null, so a copy cannot end up with a null rotation.
            featureMosaicOptions.Rotation = this.Rotation;
            featureMosaicOptions.SourceLensDistortionType = this.SourceLensDistortionType;
            // The instance is assigned as it is, with no Clone call. The setter rejects null.
            featureMosaicOptions.SourceCameraMatrixInfo = this.SourceCameraMatrixInfo;
            featureMosaicOptions.SourceFov = this.SourceFov;
            featureMosaicOptions.SourceProjectionInfo = this.SourceProjectionInfo;
            featureMosaicOptions.TargetFocalLength = this.TargetFocalLength;
            featureMosaicOptions.TargetFovSize = this.TargetFovSize;
            featureMosaicOptions.TargetProjectionInfo = this.TargetProjectionInfo;
            // This may be null, because this setter has no null check.
            featureMosaicOptions.TransformInfo = this.TransformInfo;
        }

        /// <summary>
        /// Sets up the contents of the current <see cref="FeatureMosaicOptions"/> based on the specified XML element containing its XML
        /// representation.
        /// </summary>
        /// <param name="element">The XML element containing the XML representation of a <see cref="FeatureMosaicOptions"/> object.</param>
        protected override void FromXmlInternal(XElement element)
        {
            // If the attribute is missing, .Value is called on null and throws
            // NullReferenceException.
            this.SourceLensDistortionType =
                element.Attribute(XmlNameAttributeSourceLensDistortionType).Value.ToEnum<
                    LensDistortionType>();
            // Each of these three reads expects a wrapper element holding an inner element named
            // by the value type's XmlName. A missing wrapper throws NullReferenceException.
            this.SourceFov = Fov.FromXml(element.Element(XmlNameSourceFov).Element(Fov.XmlName));
            this.TargetFocalLength = FocalLength.FromXml(
                element.Element(XmlNameTargetFocalLength).Element(FocalLength.XmlName));
            this.TargetFovSize = FovSize.FromXml(
                element.Element(XmlNameTargetFovSize).Element(FovSize.XmlName));
            // The XPath is "Rotation/Rotation": a wrapper holding an inner element that is also
            // named Rotation. The setter rejects a null result.
            this.Rotation =
                Rotation.FromXml(element.XPathSelectElement(
                    string.Format("{0}/{1}", XmlNameRotation, XmlNameRotation)));
            // The XPath pairs the wrapper name with CameraMatrixInfo.XmlName. The setter rejects
            // null.
            this.SourceCameraMatrixInfo =
                CameraMatrixInfo.FromXml(
                    element.XPathSelectElement(
                        string.Format("{0}/{1}", XmlNameSourceCameraMatrixInfo, CameraMatrixInfo.XmlName)));
            // Source and target projections both use ProjectionInfo.XmlName for their inner
            // element, so only the wrapper name tells them apart.
            this.SourceProjectionInfo =
                ProjectionInfo.FromXml(
                    element.XPathSelectElement(
                        string.Format("{0}/{1}", XmlNameSourceProjectionInfo, ProjectionInfo.XmlName)));
            this.TargetProjectionInfo =
                ProjectionInfo.FromXml(
                    element.XPathSelectElement(
                        string.Format("{0}/{1}", XmlNameTargetProjectionInfo, ProjectionInfo.XmlName)));
            // Both levels of this path are named TransformInfo. A wrapper left empty by a null
            // TransformInfo reads back as null.
            var transformInfoElement =
                element.XPathSelectElement(
                    string.Format(
                        "{0}/{1}",
                        XmlNameTransformInfo,
                        XmlNameTransformInfo));
            this.TransformInfo = transformInfoElement != null ?
                                     CalneDor.Stitching.TransformInfo.FromXml(transformInfoElement) :
                                     null;
        }

        /// <summary>
        /// Creates an XML element that represents the current <see cref="FeatureMosaicOptions"/> object.
        /// </summary>
        /// <param name="element">The element.</param>
        protected override void ToXmlInternal(XElement element)
        {
            // Every name written here must match a path in FromXmlInternal. The attribute sits on
            // the same element as the base type and bitDepth attributes.
            element.Add(
                new XAttribute(
                    XmlNameAttributeSourceLensDistortionType,
                    this.SourceLensDistortionType.ToString()),
                new XElement(XmlNameSourceFov, this.SourceFov.ToXml()),
                new XElement(XmlNameTargetFocalLength, this.TargetFocalLength.ToXml()),
                new XElement(XmlNameTargetFovSize, this.TargetFovSize.ToXml()),
                new XElement(XmlNameRotation, this.Rotation.ToXml()),
                new XElement(XmlNameSourceCameraMatrixInfo, this.SourceCameraMatrixInfo.ToXml()),
                new XElement(XmlNameSourceProjectionInfo, this.SourceProjectionInfo.ToXml()),
                new XElement(XmlNameTargetProjectionInfo, this.TargetProjectionInfo.ToXml()),
                new XElement(
                    XmlNameTransformInfo,
                    this.TransformInfo != null ? this.TransformInfo.ToXml() : null));
        }
        #endregion
    }
}
