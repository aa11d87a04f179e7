/*
 * Holds the calibration of one lens: camera matrix, field of view, distortion, projection and
 * sensor size. The constructors and the property setters are the only ways these private fields
 * get set, and each of them checks its value, so a profile holds no part that those checks reject.
 * A profile is built either from a focal length, a projection type and a pixel sensor size, or
 * from ready-made parts. It round-trips through XML: ToXml writes a versioned element and Save
 * writes it to a file. Load reads a file and passes its root to FromXml, which accepts only the
 * same version. CreateLensModel turns the stored parts into a LensModel.
 */
using Cudafy;
using Checks = CalneDor.Core.Checks;
using CalneDor.Base;
using CalneDor.Base.Math;
using CalneDor.Core;
using System;
using System.Xml;
using System.Xml.Linq;

namespace CalneDor.Stitching
{
    public sealed class LensProfile
    {
        #region Constants
        public const FovType DefaultFovType = FovType.Diagonal;

        public const SizeUnit DefaultSizeUnit = SizeUnit.Pixel;

        public const string FileExtension = ".lens";

        public const int Version = 2;

        public const string XmlName = "LensProfile";
        #endregion //Constants

        #region Fields
        private CameraMatrix cameraMatrix;

        private Fov fov;

        private LensDistortion lensDistortion;

        private Projection projection;

        private SensorSize sensorSize;
        #endregion //Fields

        #region XmlNames
        private const string XmlVersion = "version";
        private const string XmlCameraMatrix = "CameraMatrix";
        private const string XmlFov = "Fov";
        private const string XmlLensDistortion = "LensDistortion";
        private const string XmlProjection = "Projection";
        private const string XmlSensorSize = "SensorSize";
        #endregion //XmlNames

        #region Properties

        public CameraMatrix CameraMatrix
        {
            get { return cameraMatrix; }
            // Each setter applies the same check that the five-part constructor applies to that
            // part, so a value rejected there is rejected here too.
            set
            {
                Checks.CheckNotNull(value);
                Checks.CheckTrue(value.IsValid);
                cameraMatrix = value;
            }
        }

        public Fov Fov
        {
            get { return fov; }
            set
            {
                Checks.CheckFalse(value.IsEmpty);
                fov = value;
            }
        }

        public LensDistortion LensDistortion
        {
            get { return lensDistortion; }
            set
            {
                Checks.CheckTrue(value.IsValid(0));
                lensDistortion = value;
            }
        }

        public Projection Projection
        {
            get { return projection; }
            set
            {
                Checks.CheckNotNull(value);
                projection = value;
            }
        }

        public SensorSize SensorSize
        {
            get { return sensorSize; }
            set
            {
                Checks.CheckFalse(value.IsEmpty);
                sensorSize = value;
            }
        }

        #endregion //Properties

        #region Constructors

        /// <summary>
        /// Builds a profile in pixel units with no distortion. For example, focal length 1000 and
        /// sensor 1920 by 1080 give a principal point at (960, 540) and a sensor size of 1920 by
        /// 1080 pixels. The FOV is not passed in; it is derived from the projection as a diagonal
        /// FOV.
        /// </summary>
        public LensProfile(double focalLengthValue, ProjectionType projectionType, FloatingSize sensorSizeValue)
        {
            Checks.CheckTrue(FocalLength.IsValidValue(focalLengthValue, false));
            // Rejects both the enum's default value and ProjectionType.Empty.
            Checks.CheckNotEqualAll(projectionType, default(ProjectionType), ProjectionType.Empty);
            Checks.CheckTrue(sensorSizeValue.IsPositive);

            FocalLength focalLength = new FocalLength(focalLengthValue, DefaultSizeUnit);
            cameraMatrix = new CameraMatrix(focalLength, new FloatingPoint(sensorSizeValue.Width / 2, sensorSizeValue.Height / 2), 1);
            sensorSize = new SensorSize(sensorSizeValue, SizeUnit.Pixel);
            projection = StandardProjection.FromType(projectionType);
            // This has to come after projection and sensorSize are assigned, because it reads both
            // of them.
            fov = projection.GetFov(focalLength, sensorSize, DefaultFovType);
            lensDistortion = EmptyLensDistortion.Instance;
        }

        public LensProfile(CameraMatrix cameraMatrix, Fov fov, LensDistortion lensDistortion, Projection projection, SensorSize sensorSize)
        {
            Checks.CheckNotNull(cameraMatrix);
            Checks.CheckTrue(cameraMatrix.IsValid);
            Checks.CheckFalse(fov.IsEmpty);
            Checks.CheckNotNull(lensDistortion);
            Checks.CheckTrue(lensDistortion.IsValid(0));
            Checks.CheckNotNull(projection);
            Checks.CheckFalse(sensorSize.IsEmpty);

            this.cameraMatrix = cameraMatrix;
            this.fov = fov;
            this.lensDistortion = lensDistortion;
            this.projection = projection;
            this.sensorSize = sensorSize;
        }

        #endregion //Constructors

        #region Methods

        /// <summary>
        /// Only the camera matrix, distortion and projection go into the model; FOV and sensor size
        /// are not passed.
        /// </summary>
        public LensModel CreateLensModel()
        {
            return new LensModel(CameraMatrix, LensDistortion, Projection);
        }

        /// <summary>
        /// Reads the layout that ToXml writes: a version attribute, then for each part a wrapper
        /// element whose child of the same name goes to that part's FromXml. A version other than
        /// Version, for example 1 while Version is 2, throws InvalidOperationException before any
        /// part is read. The parts then pass through the checking constructor.
        /// </summary>
        public static LensProfile FromXml(XElement element)
        {
            Checks.CheckNotNull(element);

            int version = XmlConversions.ToInt32(element.Attribute(XmlVersion).Value);

            if (version != Version)
            {
                throw new InvalidOperationException(string.Format(ErrorMessages.ParametersIncorrect, version, Version));
            }

            CameraMatrix cameraMatrix = CameraMatrix.FromXml(element.Element(XmlCameraMatrix).Element(XmlCameraMatrix));
            Fov fov = Fov.FromXml(element.Element(XmlFov).Element(XmlFov));
            LensDistortion lensDistortion = LensDistortion.FromXml(element.Element(XmlLensDistortion).Element(XmlLensDistortion));
            Projection projection = Projection.FromXml(element.Element(XmlProjection).Element(XmlProjection));
            SensorSize sensorSize = SensorSize.FromXml(element.Element(XmlSensorSize).Element(XmlSensorSize));
            return new LensProfile(cameraMatrix, fov, lensDistortion, projection, sensorSize);
        }

        public static LensProfile Load(string path)
        {
            Checks.CheckFileExists(path);
            // DTD processing is prohibited and no XmlResolver is set, so a file with a DOCTYPE
            // throws instead of loading, and no external resources are fetched.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(path, settings))
            {
                return LensProfile.FromXml(XDocument.Load(reader).Root);
            }
        }

        public void Save(string path)
        {
            Checks.CheckPath(path);
            // The profile element becomes the document root, which is the element that Load passes
            // to FromXml.
            new XDocument(ToXml()).Save(path);
        }

        /// <summary>
        /// FromXml compares the version attribute against Version, and it expects each part wrapped
        /// in an element named for it.
        /// </summary>
        public XElement ToXml()
        {
            return new XElement(XmlName,
                new XAttribute(XmlVersion, Version),
                new XElement(XmlCameraMatrix, CameraMatrix.ToXml()),
                new XElement(XmlFov, Fov.ToXml()),
                new XElement(XmlLensDistortion, LensDistortion.ToXml()),
                new XElement(XmlProjection, Projection.ToXml()),
                new XElement(XmlSensorSize, SensorSize.ToXml()));
        }

        #endregion //Methods
    }
}
