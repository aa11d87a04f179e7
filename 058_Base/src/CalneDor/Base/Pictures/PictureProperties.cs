using System;
using CalneDor.Base.ColorManagement;
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using CalneDor.Core.Presets;

namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Describes a picture.
    /// </summary>
    /// <remarks>
    /// Allows to construct both spatial and tiled pictures using the specified properties
    /// </remarks>
    /// <seealso cref="PictureData"/>
    /// <seealso cref="SpatialPicture"/>
    /// <seealso cref="TiledPicture"/>
    public abstract class PictureProperties : PresetData
    {
        /// <summary>
        /// Represents the default <see cref="BitDepth"/> that is used to describe each picture channel.
        /// </summary>
        public const BitDepth DefaultBitDepth = BitDepth.Bpp8;

        /// <summary>
        /// Represents the default <see cref="ColorSpace"/>. This value belongs to <see cref="ColorSpace.Rgb"/> context color space.
        /// </summary>
        public const ColorSpace DefaultColorSpace = ColorSpace.Rgb;

        /// <summary>
        /// Represents the default <see cref="PictureLocation"/>.
        /// </summary>
        public const PictureLocation DefaultLocation = PictureLocation.Memory;

        /// <summary>
        /// Represents the default <see cref="Planes"/>.
        /// </summary>
        public const Int32 DefaultPlanes = 3;

        /// <summary>
        /// Represents the default <see cref="Width"/> and <see cref="Height"/> of spatial picture.
        /// </summary>
        public const Int32 DefaultSize = 256;

        #region Preset properties

        /// <summary>
        /// These keys name the preset entries, so renaming one makes presets saved under the old
        /// name unreadable.
        /// </summary>
        private const string bitDepthProperty = "BitDepth";
        private const string cachePathProperty = "CachePath";
        private const string colorSpaceProperty = "ColorSpace";
        private const string deviceIdProperty = "DeviceId";
        private const string heightProperty = "Height";
        private const string locationProperty = "Location";
        private const string planesProperty = "Planes";
        private const string resolutionProperty = "Resolution";
        private const string widthProperty = "Width";

        #endregion

        private BitDepth bitDepth;
        private String cachePath;
        private ColorSpace colorSpace;
        private Int32 deviceId;
        private Int32 height;
        private PictureLocation location;
        private Int32 planes;
        private Double resolution;
        private Int32 width;

        /// <summary>
        /// When overridden, gets the picture domain.
        /// </summary>
        public abstract PictureDomain Domain { get; }

        /// <summary>
        /// Gets the number of color channels in the image.
        /// </summary>
        /// <remarks>
        /// For a non-gradient picture the actual number of planes equals to the value of the <see cref="Planes"/> property, for a vector gradient — its double value.
        /// </remarks>
        public virtual Int32 ActualPlanes
        {
            get { return Planes; }
        }

        /// <summary>
        /// Gets or sets the number of bits used to describe a single color channel.
        /// </summary>
        public BitDepth BitDepth
        {
            get { return bitDepth; }
            set
            {
                Checks.CheckNotEqual(value, BitDepth.Undefined);
                bitDepth = value;
            }
        }

        /// <summary>
        /// Gets or sets a path to the directory where tiles should be cached.
        /// </summary>
        /// <remarks>
        /// A <see langword="null"/> value is stored as an empty string.
        /// </remarks>
        public String CachePath
        {
            get { return cachePath; }
            set
            {
                // Empty and null skip path validation, and null is stored as an empty string, so
                // the getter never returns null.
                if (!String.IsNullOrEmpty(value)) Checks.CheckPath(value);
                cachePath = value ?? String.Empty;
            }
        }

        /// <summary>
        /// Gets the color space of the picture.
        /// </summary>
        public ColorSpace ColorSpace
        {
            get { return colorSpace; }
            protected set
            {
                Checks.CheckNotEqual(value, ColorSpace.Undefined);
                colorSpace = value;
            }
        }

        /// <summary>
        /// Gets or sets the id of the device where picture data is located.
        /// </summary>
        public Int32 DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }

        /// <summary>
        /// Gets or sets the height of the picture.
        /// </summary>
        public Int32 Height
        {
            get { return height; }
            set
            {
                Checks.CheckTrue(value > 0);
                height = value;
            }
        }

        /// <summary>
        /// Gets or sets the location of the picture.
        /// </summary>
        public PictureLocation Location
        {
            get { return location; }
            set { location = value; }
        }

        /// <summary>
        /// Gets the number of color channels in the image.
        /// </summary>
        /// <remarks>
        /// For a vector gradient picture the actual number of planes equals to its double value, see <see cref="ActualPlanes"/>.
        /// </remarks>
        public Int32 Planes
        {
            get { return planes; }
            protected set
            {
                Checks.CheckTrue(value > 0);
                planes = value;
            }
        }

        /// <summary>
        /// Gets or sets the resolution of the picture in pixels per inch.
        /// </summary>
        public Double Resolution
        {
            get { return resolution; }
            set
            {
                Checks.CheckResolution(value);
                resolution = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the picture.
        /// </summary>
        public Int32 Width
        {
            get { return width; }
            set
            {
                Checks.CheckTrue(value > 0);
                width = value;
            }
        }

        /// <summary>
        /// Gets an integer size that represents the size of spatial picture.
        /// </summary>
        public IntegerSize Size
        {
            get { return new IntegerSize(Width, Height); }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="PictureProperties"/> derived class.
        /// </summary>
        /// <param name="properties">Initial picture properties values.</param>
        protected PictureProperties(PictureProperties properties = null)
        {
            // A null argument leaves the fields unset here, relying on the preset base to fill
            // defaults; otherwise the source's whole current preset is copied.
            if (properties != null) SetPreset(properties.CurrentPreset);
        }

        /// <summary>
        /// Converts these picture properties to the specified picture domain.
        /// </summary>
        /// <param name="targetDomain">The target picture domain.</param>
        /// <returns>
        /// Picture properties object for the specified domain that have similar preset to this properties.
        /// </returns>
        /// <exception cref="System.ApplicationException"><paramref name="targetDomain"/> is not supported.</exception>
        public PictureProperties Convert(PictureDomain targetDomain)
        {
            // For the same domain the result is a clone, so the caller never gets this instance
            // back.
            if (targetDomain == Domain) return (PictureProperties)Clone();

            // Any domain converts to spatial directly; the other targets go through spatial
            // properties first.
            if (targetDomain == PictureDomain.Spatial) return ToSpatialProperties();

            // The cast is valid because a spatial Domain is reported by SpatialPictureProperties.
            var properties = Domain == PictureDomain.Spatial ? (SpatialPictureProperties)this : ToSpatialProperties();

            if (targetDomain == PictureDomain.Gradient) return GradientPictureProperties.FromSpatial(properties);
            if (targetDomain == PictureDomain.Tiled) return TiledPictureProperties.FromSpatial(properties);

            // Reached only for a target domain other than spatial, gradient or tiled.
            throw new System.ApplicationException(String.Format(Errors.PictureDomainIsNotSupported, targetDomain));
        }

        /// <summary>
        /// Computes the actual GPU processing information.
        /// </summary>
        /// <param name="processingOptions">
        /// The initial processing options.
        /// If they are not defined, then preferred, i.e. default, processing options are created.
        /// This includes <see cref="DeviceId"/> where this data is located.
        /// </param>
        /// <param name="processingInfo">
        /// When this method returns, contains processing information for the GPU device returned by the <see cref="GpuProvider"/>.
        /// </param>
        /// <seealso cref="Location"/>
        /// <seealso cref="ProcessingModes"/>
        /// <seealso cref="ProcessingOptions"/>
        /// <seealso cref="GpuProcessingInfo"/>
        public void GetProcessingInfo(ref ProcessingOptions processingOptions, out GpuProcessingInfo processingInfo)
        {
            // When GPU options are created here, they ask for GPU input and output and a locked
            // device, bound to this picture's device.
            var gpuLocation = Location == PictureLocation.Gpu;

            if (processingOptions == null)
            {
                processingOptions = gpuLocation
                    ? new ProcessingOptions(ProcessingModes.Gpu)
                        {
                            ProcessingModes = ProcessingModes.GpuInput | ProcessingModes.GpuOutput,
                            ShouldLockDevice = true,
                            DeviceId = DeviceId
                        }
                    : new ProcessingOptions(ProcessingModes.Host);
            }
            else if (gpuLocation && processingOptions.DeviceId == -1 && DeviceId != -1) processingOptions.DeviceId = DeviceId;

            // When both ids are set they must match, so the data cannot be processed on a device
            // other than the one holding it.
            if (DeviceId != -1 && processingOptions.DeviceId != -1) Checks.CheckEqual(DeviceId, processingOptions.DeviceId);

            processingInfo = GpuProvider.GetProcessingInfo(processingOptions, gpuLocation);

            if (processingInfo.UseGpu)
            {
                // The chosen device must suit the requested modes; an unassigned option id then
                // takes the chosen device's id.
                Checks.CheckTrue(GpuProvider.IsCompatibleGpuType(processingOptions.ProcessingModes, processingInfo.Device.Type));

                if (processingOptions.DeviceId == -1) processingOptions.DeviceId = processingInfo.Device.Id;
            }
        }

        /// <summary>
        /// Determines whether these picture properties are compatible with the specified ones according to the specified comparison options.
        /// </summary>
        /// <param name="properties">The input picture properties.</param>
        /// <param name="comparisons">The comparison options. The default value is the equality of <see cref="BitDepth"/>, <see cref="ColorSpace"/>, <see cref="Height"/>, <see cref="Location"/>, <see cref="Planes"/> and <see cref="Width"/>.</param>
        /// <returns>
        /// <see langword="true"/> if pictures with these and specified properties correspond to the comparison options; otherwise, <see langword="false"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="properties"/> is <see langword="null"/>.</exception>
        /// <seealso cref="PictureComparisons"/>
        public Boolean IsCompatibleWith(PictureProperties properties, PictureComparisons comparisons = PictureComparisons.All)
        {
            Checks.CheckNotNull(properties);
            // The same instance is always compatible, whatever the comparison flags are.
            if (ReferenceEquals(this, properties)) return true;

            if ((comparisons & PictureComparisons.BitDepth) == PictureComparisons.BitDepth
                && BitDepth != properties.BitDepth) return false;

            if ((comparisons & PictureComparisons.ColorSpace) == PictureComparisons.ColorSpace
                && ColorSpace != properties.ColorSpace) return false;

            if ((comparisons & PictureComparisons.Height) == PictureComparisons.Height
                && Height != properties.Height) return false;

            if ((comparisons & PictureComparisons.Location) == PictureComparisons.Location)
            {
                if (Location != properties.Location) return false;
                // For GPU pictures, a shared location also needs the same device, so two GPU
                // pictures on different cards are not compatible.
                if (Location == PictureLocation.Gpu && DeviceId != properties.DeviceId) return false;
            }

            if ((comparisons & PictureComparisons.Planes) == PictureComparisons.Planes
                && Planes != properties.Planes) return false;

            if ((comparisons & PictureComparisons.Width) == PictureComparisons.Width
                && Width != properties.Width) return false;

            return true;
        }

        /// <summary>
        /// Specifies <see cref="ColorSpace"/> and sets <see cref="Planes"/> according to it.
        /// </summary>
        /// <param name="colorSpace">A value of the <see cref="ColorSpace"/> that belongs to <see cref="ColorSpace.Context"/> color space.</param>
        public void SetColorSpace(ColorSpace colorSpace)
        {
            // Planes follows from the color space's component count, so the two stay consistent;
            // SetPlanes instead marks the space Custom.
            Checks.CheckTrue(ColorSpaceTransform.IsContextColorSpace(colorSpace));
            ColorSpace = colorSpace;
            Planes = (Int32)ColorSpaceTransform.GetColorComponents(colorSpace);
        }

        /// <summary>
        /// Sets the <see cref="Planes"/> and assigns <see cref="ColorSpace.Custom"/> to <see cref="ColorSpace"/>.
        /// </summary>
        /// <param name="planes">The number of color channels.</param>
        public void SetPlanes(Int32 planes)
        {
            Checks.CheckTrue(planes > 0);
            // Any explicit plane count marks the color space Custom, because it may match no named
            // space.
            ColorSpace = ColorSpace.Custom;
            Planes = planes;
        }

        /// <summary>
        /// Returns similar properties for a spatial picture domain.
        /// </summary>
        /// <returns>
        /// Create <see cref="SpatialPictureProperties"/> object that has similar preset to these properties.
        /// </returns>
        public virtual SpatialPictureProperties ToSpatialProperties()
        {
            // The copy goes through the preset, so only preset properties are carried over.
            var properties = new SpatialPictureProperties();
            properties.SetPreset(CurrentPreset);
            return properties;
        }

        /// <summary>
        /// Returns new picture properties with the <see cref="DeviceId"/> value and GPU location.
        /// </summary>
        /// <param name="device">The device where picture should be located.</param>
        /// <returns><see cref="PictureProperties"/> object that duplicates these properties for the specified GPU device.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="device"/> is <see langword="null"/>.</exception>
        /// <seealso cref="Location"/>
        public PictureProperties WithGpu(GpuDevice device)
        {
            Checks.CheckNotNull(device);
            return WithGpu(device.Id);
        }

        /// <summary>
        /// Returns new picture properties with the specified <see cref="DeviceId"/> value and GPU location.
        /// </summary>
        /// <param name="deviceId">Id of the device where picture should be located.</param>
        /// <returns><see cref="PictureProperties"/> object that duplicates these properties for the GPU device with the specified id.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="deviceId"/> is invalid.</exception>
        /// <seealso cref="GpuDevice.Id"/>
        /// <seealso cref="Location"/>
        public PictureProperties WithGpu(Int32 deviceId)
        {
            // -1 means "no device", so it is rejected for a GPU location.
            Checks.CheckFalse(deviceId == -1);
            // The clone receives the new device and location; this instance is left unchanged.
            var properties = (PictureProperties)Clone();
            properties.DeviceId = deviceId;
            properties.Location = PictureLocation.Gpu;

            return properties;
        }

        /// <summary>
        /// When overridden, gets all important picture properties.
        /// </summary>
        /// <param name="properties">A key-value pairs that represent a preset containing all important picture properties.</param>
        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            // Enums are stored by name and numbers through ToXmlString; SetPresetProperties parses
            // them back with the matching readers.
            properties.Add(bitDepthProperty, bitDepth.ToString());
            properties.Add(cachePathProperty, cachePath);
            properties.Add(colorSpaceProperty, colorSpace.ToString());
            properties.Add(deviceIdProperty, deviceId.ToXmlString());
            properties.Add(heightProperty, height.ToXmlString());
            properties.Add(locationProperty, location.ToString());
            properties.Add(planesProperty, planes.ToXmlString());
            properties.Add(resolutionProperty, resolution.ToXmlString());
            properties.Add(widthProperty, width.ToXmlString());
        }

        /// <summary>
        /// When overridden, gets all default picture properties.
        /// </summary>
        /// <param name="properties">A key-value pairs that represent a preset containing all default picture properties.</param>
        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(bitDepthProperty, DefaultBitDepth.ToString());
            properties.Add(cachePathProperty, String.Empty);
            properties.Add(colorSpaceProperty, DefaultColorSpace.ToString());
            // -1 marks no device assigned, and 96 pixels per inch is the default resolution.
            properties.Add(deviceIdProperty, (-1).ToXmlString());
            properties.Add(heightProperty, DefaultSize.ToXmlString());
            properties.Add(locationProperty, DefaultLocation.ToString());
            properties.Add(planesProperty, DefaultPlanes.ToXmlString());
            properties.Add(resolutionProperty, 96d.ToXmlString());
            properties.Add(widthProperty, DefaultSize.ToXmlString());
        }

        /// <summary>
        /// When overridden, sets picture properties from the specified data.
        /// </summary>
        /// <param name="properties">A key-value pairs that represent a preset containing all picture properties.</param>
        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            // Every base key is read unconditionally, unlike the optional keys in the derived
            // classes; the property setters validate each value.
            BitDepth = properties.GetValue(bitDepthProperty).ToEnum<BitDepth>();
            CachePath = properties.GetValue(cachePathProperty);
            ColorSpace = properties.GetValue(colorSpaceProperty).ToEnum<ColorSpace>();
            DeviceId = properties.GetValue(deviceIdProperty).ToInt32();
            Height = properties.GetValue(heightProperty).ToInt32();
            Location = properties.GetValue(locationProperty).ToEnum<PictureLocation>();
            Planes = properties.GetValue(planesProperty).ToInt32();
            Resolution = properties.GetValue(resolutionProperty).ToDouble();
            Width = properties.GetValue(widthProperty).ToInt32();
        }
    }
}
