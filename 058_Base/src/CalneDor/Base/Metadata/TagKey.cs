using System;

namespace CalneDor.Base.Metadata
{
    /// <summary>
    /// Defines metadata tag keys.
    /// </summary>
    public enum TagKey
    {
        /// <summary>
        /// Undefined (empty) tag.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Identifier.
        /// </summary>
        Id = 1,

        /// <summary>
        /// Directory path hash.
        /// </summary>
        DirectoryHash = 2,

        /// <summary>
        /// Filename hash.
        /// </summary>
        FilenameHash = 3,

        /// <summary>
        /// Content hash.
        /// </summary>
        ContentHash = 4,

        /// <summary>
        /// Volume.
        /// </summary>
        VolumeName = 5,

        /// <summary>
        /// Serial number.
        /// </summary>
        VolumeSerialNumber = 6,

        /// <summary>
        /// Path.
        /// </summary>
        Path = 7,

        /// <summary>
        /// Filename.
        /// </summary>
        Filename = 8,

        /// <summary>
        /// Extension.
        /// </summary>
        Extension = 9,

        /// <summary>
        /// Last write moment.
        /// </summary>
        LastWrite = 10,

        /// <summary>
        /// Size in bytes.
        /// </summary>
        FileSize = 11,

        /// <summary>
        /// Image format.
        /// </summary>
        ImageFormat = 12,

        /// <summary>
        /// Zero-based indes.
        /// </summary>
        ImageIndex = 13,

        /// <summary>
        /// Image thumbnail.
        /// </summary>
        Thumbnail = 14,

        /// <summary>
        /// Thumbnail width.
        /// </summary>
        ThumbnailWidth = 15,

        /// <summary>
        /// Thumbnail height.
        /// </summary>
        ThumbnailHeight = 16,

        /// <summary>
        /// Show if the file can be archived.
        /// </summary>
        IsArchive = 17,

        /// <summary>
        /// Image bit depth.
        /// </summary>
        ImageBitDepth = 18,

        /// <summary>
        /// Image color space.
        /// </summary>
        ImageColorSpace = 19,

        /// <summary>
        /// Counter.
        /// </summary>
        Counter = 20,

        /// <summary>
        /// Today's date and time.
        /// </summary>
        DateTimeToday = 21,

        /// <summary>
        /// Exposure value (in APEX).
        /// </summary>
        ExposureValue = 22,

        /// <summary>
        /// Copy count.
        /// </summary>
        CopyCount = 23,

        /// <summary>
        /// Image count in the source file.
        /// </summary>
        ImageCount = 24,

        /// <summary>
        /// Zero-based page index.
        /// </summary>
        PageIndex = 25,

        /// <summary>
        /// Page count.
        /// </summary>
        PageCount = 26,

        /// <summary>
        /// Custom text (usually document/image title).
        /// </summary>
        CustomTextTitle = 27,

        /// <summary>
        /// Custom text (usually copyright).
        /// </summary>
        CustomTextCopyright = 28,

        /// <summary>
        /// The strength of anti-aliasing (0 - no anti-aliasing, 1 - full anti-aliasing).
        /// </summary>
        AntiAliasStrength = 29,

        /// <summary>
        /// In Exif - the aperture area (f/2, f/2.8 etc.) at which the photo was taken (in APEX).
        /// </summary>
        ApertureValue = 30,

        /// <summary>
        /// Exposure increment for moving up 1 EV (in steps).
        /// </summary>
        BaselineExposure = 31,

        /// <summary>
        /// The noise level of the photo of uniform luminance (in steps).
        /// </summary>
        BaselineNoise = 32,

        /// <summary>
        /// The sharpness rate of the camera/lens combination in standard conditions (in steps).
        /// </summary>
        BaselineSharpness = 33,

        /// <summary>
        /// Battery level (in EV or percentage or custom ASCII string).
        /// </summary>
        BatteryLevel = 34,

        /// <summary>
        /// DNG-specific. Scaling factor between "normal" and "best quality" modes.
        /// </summary>
        BestQualityScale = 35,

        /// <summary>
        /// Camera body serial number.
        /// </summary>
        BodySerialNumber = 36,

        /// <summary>
        /// Brightness value (in APEX).
        /// </summary>
        BrightnessValue = 37,

        /// <summary>
        /// Illuminant used in the first set of color calibration tags.
        /// </summary>
        CalibrationIlluminant1 = 38,

        /// <summary>
        /// Illuminant used in the second set of color calibration tags.
        /// </summary>
        CalibrationIlluminant2 = 39,

        /// <summary>
        /// Camera owner.
        /// </summary>
        CameraOwnerName = 40,

        /// <summary>
        /// Camera serial number.
        /// </summary>
        CameraSerialNumber = 41,

        /// <summary>
        /// Noise reduction blur filter radius.
        /// </summary>
        ChromaBlurRadius = 42,

        /// <summary>
        /// The scene-referred XYZ representation of colorimetric reference color.
        /// </summary>
        ColorimetricReference = 43,

        /// <summary>
        /// Color space.
        /// </summary>
        ColorSpace = 44,

        /// <summary>
        /// Image comment.
        /// </summary>
        Comment = 45,

        /// <summary>
        /// Contrast setting used by the camera at the time of shooting.
        /// </summary>
        Contrast = 46,

        /// <summary>
        /// Copyright.
        /// </summary>
        Copyright = 47,

        /// <summary>
        /// Image creator.
        /// </summary>
        Creator = 48,

        /// <summary>
        /// Processing used by the camera.
        /// </summary>
        CustomRendered = 49,

        /// <summary>
        /// Datetime when the image was stored as digital data.
        /// </summary>
        DateTimeDigitized = 50,

        /// <summary>
        /// datetime when underlying data was last changed.
        /// </summary>
        DateTimeModified = 51,

        /// <summary>
        /// Datetime when the original image data was generated.
        /// </summary>
        DateTimeOriginal = 52,

        /// <summary>
        /// Datetime of the previous version.
        /// </summary>
        DateTimePreview = 53,

        /// <summary>
        /// Image description (could contain printable description of image content).
        /// </summary>
        Description = 54,

        /// <summary>
        /// Digital zooming setting by the camera at the moment of shooting.
        /// </summary>
        DigitalZoomRatio = 55,

        /// <summary>
        /// Document name.
        /// </summary>
        DocumentName = 56,

        /// <summary>
        /// Version of Exif standard supported.
        /// </summary>
        ExifVersion = 57,

        /// <summary>
        /// Exposure bias (in APEX).
        /// </summary>
        ExposureBiasValue = 58,

        /// <summary>
        /// The estimated exposure index that was chosen at the time the image was taken.
        /// </summary>
        ExposureIndex = 59,

        /// <summary>
        /// Exposure mode set by the camera at the time of shooting.
        /// </summary>
        ExposureMode = 60,

        /// <summary>
        /// Exposure time (in seconds).
        /// </summary>
        ExposureTime = 61,

        /// <summary>
        /// Program set by the camera at the time of shooting.
        /// </summary>
        ExposureProgram = 62,

        /// <summary>
        /// Flash mode.
        /// </summary>
        Flash = 63,

        /// <summary>
        /// The amount of flash energy (BCPS) used at the time of shooting.
        /// </summary>
        FlashEnergy = 64,

        /// <summary>
        /// The flashPix format version supported by an FPXR file.
        /// </summary>
        FlashpixVersion = 65,

        /// <summary>
        /// The actual f-number(F-stop) of lens when the image was taken.
        /// </summary>
        FNumber = 66,

        /// <summary>
        /// The actual focal length of the lens, in mm.
        /// </summary>
        FocalLength = 67,

        /// <summary>
        /// Stores an equivalent 35 mm film focal length.
        /// </summary>
        FocalLengthIn35MmFilm = 68,

        /// <summary>
        /// Unit for measuring FocalPlaneXResolution and FocalPlaneYResolution.
        /// </summary>
        FocalPlaneResolutionUnit = 69,

        /// <summary>
        /// Number of pixels per FocalPlaneResolutionUnit (X-direction).
        /// </summary>
        FocalPlaneXResolution = 70,

        /// <summary>
        /// Number of pixels per FocalPlaneResolutionUnit (Y-direction).
        /// </summary>
        FocalPlaneYResolution = 71,

        /// <summary>
        /// Degree of overall image gain adjustment.
        /// </summary>
        GainControl = 72,

        /// <summary>
        /// The computer and/or operating system.
        /// </summary>
        HostComputer = 73,

        /// <summary>
        /// GUID of original Raw file.
        /// </summary>
        ImageId = 74,

        /// <summary>
        /// Image height.
        /// </summary>
        ImageHeight = 75,

        /// <summary>
        /// Record of what has been done to the image.
        /// </summary>
        ImageHistory = 76,

        /// <summary>
        /// Image number recorded when the photo was taken.
        /// </summary>
        ImageNumber = 77,

        /// <summary>
        /// An identifier assigned uniquely to each image.
        /// </summary>
        ImageUniqueId = 78,

        /// <summary>
        /// Image width.
        /// </summary>
        ImageWidth = 79,

        /// <summary>
        /// ISO speed setting used by the camera at the time of shooting.
        /// </summary>
        Iso = 80,

        /// <summary>
        /// Exposure index of the camera's imaging system.
        /// </summary>
        IsoSpeed = 81,

        /// <summary>
        /// The ISO Speed Latitude value zzz of the camera and input device.
        /// </summary>
        IsoSpeedLatitudeyyy = 82,

        /// <summary>
        /// The ISO Speed Latitude value yyy of the camera and input device.
        /// </summary>
        IsoSpeedLatitudezzz = 83,

        /// <summary>
        /// Lens manufacturer.
        /// </summary>
        LensMake = 84,

        /// <summary>
        /// Lens model name and version.
        /// </summary>
        LensModel = 85,

        /// <summary>
        /// Lens ID number.
        /// </summary>
        LensSerialNumber = 86,

        /// <summary>
        /// Light source (white balance).
        /// </summary>
        LightSource = 87,

        /// <summary>
        /// The maximum digital pixel value guaranteed not to be clipped in the raw image.
        /// </summary>
        LinearResponseLimit = 88,

        /// <summary>
        /// Camera manufacturer.
        /// </summary>
        Make = 89,

        /// <summary>
        /// Indicates whether a particular maker makernote is safe or unsafe to copy.
        /// </summary>
        MakerNoteSafety = 90,

        /// <summary>
        /// Minimum f-number of the lens (in APEX).
        /// </summary>
        MaxApertureValue = 91,

        /// <summary>
        /// The metering mode of the camera at the time of shooting.
        /// </summary>
        MeteringMode = 92,

        /// <summary>
        /// Camera model name and version.
        /// </summary>
        Model = 93,

        /// <summary>
        /// Indicates that noise reduction has been applied.
        /// </summary>
        NoiseReductionApplied = 94,

        /// <summary>
        /// Image orientation.
        /// </summary>
        Orientation = 95,

        /// <summary>
        /// The name of the original raw file, if the file was converted to DNG from another raw format.
        /// </summary>
        OriginalRawFileName = 96,

        /// <summary>
        /// The color space in which the rendered DNG preview is stored.
        /// </summary>
        PreviewColorSpace = 97,

        /// <summary>
        /// An MD5 digest of the preview settings.
        /// </summary>
        PreviewSettingsDigest = 98,

        /// <summary>
        /// Software or firmware used to generate the digital cameraensor modes.
        /// </summary>
        ProcessingSoftware = 99,

        /// <summary>
        /// Specifies how the implied color profile should be handled when you import a DNG file.
        /// </summary>
        ProfileEmbedPolicy = 100,

        /// <summary>
        /// User rating.
        /// </summary>
        Rating = 101,

        /// <summary>
        /// User rating percentage.
        /// </summary>
        RatingPercent = 102,

        /// <summary>
        /// Exposure Index value chosen by the camera as most appropriate for the raw image data before any adjustments.
        /// </summary>
        RecommendedExposureIndex = 103,

        /// <summary>
        /// Related audio file.
        /// </summary>
        RelatedSoundFile = 104,

        /// <summary>
        /// Unit for measuring XResolution and YResolution.
        /// </summary>
        ResolutionUnit = 105,

        /// <summary>
        /// Saturation setting used by the camera at the time of shooting.
        /// </summary>
        Saturation = 106,

        /// <summary>
        /// Indicates the type of scene that was shot.
        /// </summary>
        SceneCaptureType = 107,

        /// <summary>
        /// Security classification assigned to the image.
        /// </summary>
        SecurityClassification = 108,

        /// <summary>
        /// Indicator of whether the shutter was triggered automatically.
        /// </summary>
        SelfTimerMode = 109,

        /// <summary>
        /// Image sensor type on the camera or input device.
        /// </summary>
        SensingMethod = 110,

        /// <summary>
        /// The image sensitivity type on the camera or input device.
        /// </summary>
        SensitivityType = 111,

        /// <summary>
        /// DNG-specific. A tone control that affects only dark regions in the image.
        /// </summary>
        ShadowScale = 112,

        /// <summary>
        /// Sharpness setting used by the camera at the time of shooting.
        /// </summary>
        Sharpness = 113,

        /// <summary>
        /// Shutter speed (in APEX).
        /// </summary>
        ShutterSpeedValue = 114,

        /// <summary>
        /// Software.
        /// </summary>
        Software = 115,

        /// <summary>
        /// The spectral sensitivity of each channel of the camera used.
        /// </summary>
        SpectralSensitivity = 116,

        /// <summary>
        /// The standard output sensitivity value of the camera or input device.
        /// </summary>
        StandardOutputSensitivity = 117,

        /// <summary>
        /// Distance to the subject, in meters.
        /// </summary>
        SubjectDistance = 118,

        /// <summary>
        /// Distance to the subject (macro, close, distant etc.).
        /// </summary>
        SubjectDistanceRange = 119,

        /// <summary>
        /// Fractions of seconds for the tag.
        /// </summary>
        SubSecTime = 120,

        /// <summary>
        /// Fractions of seconds for the &lt;Exif IFD&gt; tag.
        /// </summary>
        SubSecTimeOriginal = 121,

        /// <summary>
        /// Fractions of seconds for the &lt;tag906A&gt; tag.
        /// </summary>
        SubSecTimeDigitized = 122,

        /// <summary>
        ///  Color space of the target printer.
        /// </summary>
        TargetPrinter = 123,

        /// <summary>
        /// Current time zone representation (i.e. "+05:00" for Aden; "-04:00" for Bogota).
        /// </summary>
        TimeZoneOffset = 124,

        /// <summary>
        /// White balance mode set by the camera at the time of shooting.
        /// </summary>
        WhiteBalance = 125,

        /// <summary>
        /// Camera make and model name.
        /// </summary>
        UniqueCameraModel = 126,

        /// <summary>
        /// Returns image resolution in width direction.
        /// </summary>
        XResolution = 127,

        /// <summary>
        /// Returns image resolution in height direction.
        /// </summary>
        YResolution = 128,
    }
}
