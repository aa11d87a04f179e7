namespace CalneDor.Stitching
{
    using System;
    using System.Xml.Linq;
    using CalneDor.Base;
    using System.Xml.XPath;
    using CalneDor.Base.ColorManagement;
    using JetBrains.Annotations;
    using CalneDor.Core;

    /// <summary>
    /// Represents the options for mosaic generation.
    /// </summary>
    public abstract class MosaicOptions : ICloneable
    {
        #region Constants and Fields

        /// <summary>
        /// The default bit depth to be assigned to the <see cref="BitDepth"/> property.
        /// </summary>
        public const BitDepth DefaultBitDepth = BitDepth.Bpp16;

        /// <summary>
        /// The name of the XML element representing a <see cref="MosaicOptions"/> object.
        /// </summary>
        public const string XmlName = "MosaicOptions";

        /// <summary>
        /// The name under which the picture provider holds the mask picture of a source picture.
        /// </summary>
        public const string MosaicMaskPrefix = CalneDorResources._PictureMask;

        private const string XmlNameAttributeBitDepth = "bitDepth";

        private const string XmlNameAttributeType = "type";

        private const string XmlNameCanvasSize = "CanvasSize";

        /// <summary>
        /// Starts at DefaultBitDepth (Bits16), which passes the setter's checks.
        /// </summary>
        private BitDepth bitDepth = DefaultBitDepth;

        /// <summary>
        /// Starts as CanvasSize.Default. The setter does not check for null.
        /// </summary>
        [NotNull]
        private CanvasSize canvasSize = CanvasSize.Default;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MosaicOptions"/> class.
        /// </summary>
        protected MosaicOptions()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the bit depth of the generated mosaic.
        /// </summary>
        public BitDepth BitDepth
        {
            get
            {
                return this.bitDepth;
            }

            set
            {
                // A bit depth of Bits8 is rejected outright. The upper bound relies on the
                // declaration order of the BitDepth members, because it compares enum values, so
                // reordering that enum changes which depths pass.
                Core.Checks.CheckNotEqual(value, BitDepth.Bpp8);
                // Any member declared after Bits24 fails this check.
                Core.Checks.CheckTrue(value <= BitDepth.Bpp32);

                this.bitDepth = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the canvas used for mosaic generation.
        /// </summary>
        public CanvasSize CanvasSize
        {
            get
            {
                return this.canvasSize;
            }

            set
            {
                this.canvasSize = value;
            }
        }

        /// <summary>
        /// Gets the type of the mosaic options.
        /// </summary>
        public abstract MosaicOptionsType Type
        {
            get;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Creates a new <see cref="MosaicOptions"/> object based on the specified <see cref="MosaicOptionsType"/>
        /// value.
        /// </summary>
        /// <param name="type">The <see cref="MosaicOptionsType"/> value.</param>
        /// <returns>
        /// The newly created <see cref="MosaicOptions"/> object.
        /// </returns>
        public static MosaicOptions FromType(MosaicOptionsType type)
        {
            switch (type)
            {
                case MosaicOptionsType.Direct:
                    return new DirectMosaicOptions();

                case MosaicOptionsType.Feature:
                    return new FeatureMosaicOptions();

                default:
                    // Any MosaicOptionsType value without a case here, including an undefined cast
                    // value, ends in an ApplicationException.
                    throw new ApplicationException(
                        string.Format("The specified {0} is not supported.", type));
            }
        }

        /// <summary>
        /// Gets the focal length-based <see cref="CameraMatrix"/> of the source image based on the specified image
        /// size.
        /// </summary>
        /// <param name="imageSize">The image size.</param>
        /// <returns>
        /// The focal length-based <see cref="CameraMatrix"/> of the source image based on the specified image size.
        /// </returns>
        public CameraMatrix GetCameraMatrixSource(IntegerSize imageSize)
        {
            // FocalLength.Empty leaves the choice of focal length to the subclass.
            // FeatureMosaicOptions derives it from a field of view, while DirectMosaicOptions
            // passes it through unchanged.
            return this.GetCameraMatrixSource(imageSize, FocalLength.Empty);
        }

        /// <summary>
        /// Gets the focal length-based <see cref="CameraMatrix"/> of the source image based on the specified image
        /// size and focal length.
        /// </summary>
        /// <param name="imageSize">The image size.</param>
        /// <param name="focalLength">The focal length.</param>
        /// <returns>
        /// The focal length-based <see cref="CameraMatrix"/> of the source image based on the specified image size and focal length.
        /// </returns>
        public abstract CameraMatrix GetCameraMatrixSource(IntegerSize imageSize, FocalLength focalLength);

        /// <summary>
        /// Gets the lens model of the source image based on the size of a representative image.
        /// </summary>
        /// <param name="pictureProvider">The source of the images to be stitched.</param>
        /// <returns>
        /// The lens model based on the size of a representative image.
        /// </returns>
        public LensModel GetLensModel([NotNull] PictureProvider pictureProvider)
        {
            // Fails fast on a null provider before the representative size is requested.
            Core.Checks.CheckNotNull(pictureProvider);

            // One representative size stands for every picture the provider supplies.
            return this.GetLensModel(pictureProvider.GetRepresentativeSize());
        }

        /// <summary>
        /// Gets the lens model based on the specified image size.
        /// </summary>
        /// <param name="imageSize">The image size.</param>
        /// <returns>
        /// The lens model based on the specified image size.
        /// </returns>
        public LensModel GetLensModel(IntegerSize imageSize)
        {
            // Passes FocalLength.Empty so that the subclass decides the focal length.
            return this.GetLensModel(imageSize, FocalLength.Empty);
        }

        /// <summary>
        /// Gets the focal length-based <see cref="CameraMatrix"/> of the target image based on the specified focal
        /// length.
        /// </summary>
        /// <param name="focalLength">The focal length of the target image.</param>
        /// <returns>
        /// The focal length-based <see cref="CameraMatrix"/> of the target image based on the specified focal length.
        /// </returns>
        public CameraMatrix GetCameraMatrixTarget(FocalLength focalLength)
        {
            // Uses no principal point offset and a scale of 1.0.
            return this.GetCameraMatrixTarget(focalLength, FloatingPoint.Zero, 1.0);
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
        public abstract CameraMatrix GetCameraMatrixTarget(
            FocalLength focalLength, FloatingPoint principalPointOffset, double scale);

        /// <summary>
        /// Creates a copy of the current object.
        /// </summary>
        /// <returns>
        /// Creates another <see cref="MosaicOptions"/> which is a copy of <c>this</c> instance.
        /// </returns>
        /// <seealso cref="ICloneable"/>
        public object Clone()
        {
            // FromType builds a fresh object of the same concrete type as this one, which lets the
            // subclass CopyTo cast its argument.
            var result = FromType(this.Type);
            // The base settings go through their setters, so BitDepth is validated again on the
            // copy.
            result.BitDepth = this.BitDepth;
            result.CanvasSize = this.CanvasSize;
            // Subclass settings are copied last, after the base settings are already in place.
            this.CopyTo(result);

            return result;
        }

        /// <summary>
        /// Creates and returns a <see cref="MosaicOptions"/> generated from the specified XML element.
        /// </summary>
        /// <param name="element">The XML element containing the XML representation of a <see cref="MosaicOptions"/>
        /// object.</param>
        /// <returns>
        /// A <see cref="MosaicOptions"/> created from the specified XML element.
        /// </returns>
        public static MosaicOptions FromXml([NotNull] XElement element)
        {
            Core.Checks.CheckNotNull(element);

            // The type attribute is read first because it decides which subclass is created. If
            // the attribute is missing, .Value is called on null and throws
            // NullReferenceException. A name that ToEnum cannot map fails before any other setting
            // is read.
            var mosaicOptions = FromType(element.Attribute(XmlNameAttributeType).Value.ToEnum<MosaicOptionsType>());
            // Assigning through the setter means a saved file holding Bits8 or a depth above
            // Bits24 is rejected while loading.
            mosaicOptions.BitDepth =
                element.Attribute(XmlNameAttributeBitDepth).Value.ToEnum<BitDepth>();
            // This reads the same shape ToXml writes: a CanvasSize wrapper element with an inner
            // element that is also named CanvasSize. If either level is missing, a
            // NullReferenceException is thrown.
            mosaicOptions.CanvasSize = CanvasSize.FromXml(element.Element(XmlNameCanvasSize).Element(XmlNameCanvasSize));
            // Subclass settings are read from the same element after the base settings are set.
            mosaicOptions.FromXmlInternal(element);

            return mosaicOptions;
        }

        /// <summary>
        /// Calculates the <see cref="LensModel"/> of the source image based on the specified image size and <see cref="FocalLength"/>.
        /// </summary>
        /// <param name="imageSize">The image size.</param>
        /// <param name="focalLength">The reference focal length.</param>
        /// <returns>
        /// The <see cref="LensModel"/> of the source image based on the specified image size and <see cref="FocalLength"/>.
        /// </returns>
        public abstract LensModel GetLensModel(IntegerSize imageSize, FocalLength focalLength);

        /// <summary>
        /// Gets the <see cref="ProjectionInfo"/> of the target image.
        /// </summary>
        /// <returns>
        /// The <see cref="ProjectionInfo"/> of the target image.
        /// </returns>
        public abstract ProjectionInfo GetProjectionInfoTarget();

        /// <summary>
        /// Gets the <see cref="Rotation"/> used for projecting the target image.
        /// </summary>
        /// <returns>
        /// The <see cref="Rotation"/> used for projecting the target image.
        /// </returns>
        public abstract Rotation GetRotation();

        /// <summary>
        /// Gets the <see cref="CalneDor.Stitching.TransformInfo"/> that reflects how the images are combined.
        /// </summary>
        /// <returns>
        /// The <see cref="CalneDor.Stitching.TransformInfo"/> that reflects how the images are combined.
        /// </returns>
        public abstract TransformInfo GetTransformInfo();

        /// <summary>
        /// Creates an XML element that represents the current <see cref="MosaicOptions"/> object.
        /// </summary>
        /// <returns>
        /// An <see cref="XElement"/> that represents the current <see cref="MosaicOptions"/> object.
        /// </returns>
        public XElement ToXml()
        {
            // The attribute and element names written here must stay in step with the names
            // FromXml reads.
            var element = new XElement(XmlName);

            element.Add(
                new XAttribute(XmlNameAttributeType, this.Type.ToString()),
                new XAttribute(XmlNameAttributeBitDepth, this.BitDepth.ToString()),
                new XElement(XmlNameCanvasSize, this.CanvasSize.ToXml()));

            // The subclass appends its own attributes and child elements to this same element.
            ToXmlInternal(element);

            return element;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies the contents of this <see cref="MosaicOptions"/> object to another <see cref="MosaicOptions"/>.
        /// </summary>
        /// <param name="other">The other.</param>
        protected abstract void CopyTo(MosaicOptions other);

        /// <summary>
        /// Sets up the contents of the current <see cref="MosaicOptions"/> based on the specified XML element containing its XML
        /// representation.
        /// </summary>
        /// <param name="element">The XML element containing the XML representation of a <see cref="MosaicOptions"/> object.</param>
        protected abstract void FromXmlInternal([NotNull] XElement element);

        /// <summary>
        /// Creates an XML element that represents the current <see cref="MosaicOptions"/> object.
        /// </summary>
        /// <param name="element">The element.</param>
        protected abstract void ToXmlInternal(XElement element);
        #endregion
    }
}
