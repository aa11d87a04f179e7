using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core;

namespace CalneDor.Base
{
    /// <summary>
    /// Check routines.
    /// </summary>
    public static class Checks
    {
        #region Check devices

        /// <summary>
        /// Checks GPU double float type support.
        /// </summary>
        /// <exception cref="InvalidOperationException">Double is not supported.</exception>
        public static void CheckGpuDoublePrecision()
        {
            // This always throws, so any caller reaching it stops with InvalidOperationException.
            throw new InvalidOperationException(CalneDorResources.ExceptionMessage_NotSupportedDouble);
        }

        #endregion
        #region Check parameters

        /// <summary>
        /// Checks point.
        /// </summary>
        /// <param name="point">The specified point.</param>
        public static void CheckPoint(FloatingPoint point)
        {
            Core.Checks.CheckDouble(point.X);
            Core.Checks.CheckDouble(point.Y);
        }

        /// <summary>
        /// Checks size.
        /// </summary>
        /// <param name="param">The specified size.</param>
        /// <param name="minimumSize">Minimum width and height.</param>
        /// <param name="maximumSize">Maximum width and height.</param>
        public static void CheckSize(IntegerSize param, int minimumSize = 0, int maximumSize = int.MaxValue)
        {
            Core.Checks.CheckBounds(param.Width, minimumSize, maximumSize, false);
            Core.Checks.CheckBounds(param.Height, minimumSize, maximumSize, false);
        }

        /// <summary>
        /// Checks size.
        /// </summary>
        /// <param name="param">The specified size.</param>
        /// <param name="minimumSize">Minimum width and height.</param>
        /// <param name="maximumSize">Maximum width and height.</param>
        public static void CheckSize(FloatingSize param, double minimumSize = 0, double maximumSize = double.MaxValue)
        {
            Core.Checks.CheckDouble(param.Width, minimumSize, maximumSize, false);
            Core.Checks.CheckDouble(param.Height, minimumSize, maximumSize, false);
        }

        /// <summary>
        /// Checks size component.
        /// </summary>
        /// <param name="param">The specified size.</param>
        public static void CheckSize(System.Drawing.Size param)
        {
            Core.Checks.CheckTrue(param.Width >= 0);
            Core.Checks.CheckTrue(param.Height >= 0);
        }

        /// <summary>
        /// Checks size component.
        /// </summary>
        /// <param name="param">The specified size.</param>
        public static void CheckSize(SizeF param)
        {
            Core.Checks.CheckTrue(param.Width >= 0);
            Core.Checks.CheckTrue(param.Height >= 0);
        }

        /// <summary>
        /// Checks size component.
        /// </summary>
        /// <param name="param">The specified size.</param>
        public static void CheckSize(System.Windows.Size param)
        {
            Core.Checks.CheckTrue(param.Width >= 0);
            Core.Checks.CheckTrue(param.Height >= 0);
        }

        /// <summary>
        /// Checks color.
        /// </summary>
        /// <param name="color">The color.</param>
        public static void CheckColor(Color8 color)
        {
            // Channels are shorts, so values outside the byte range 0..255 can be stored and must
            // be rejected here.
            Core.Checks.CheckBounds(color.Channel1, (short)0, (short)255, false);
            Core.Checks.CheckBounds(color.Channel2, (short)0, (short)255, false);
            Core.Checks.CheckBounds(color.Channel3, (short)0, (short)255, false);
        }

        /// <summary>
        /// Checks color.
        /// </summary>
        /// <param name="color">The color.</param>
        public static void CheckColor(Color16 color)
        {
            Core.Checks.CheckBounds(color.Component1, 0, 65535, false);
            Core.Checks.CheckBounds(color.Component2, 0, 65535, false);
            Core.Checks.CheckBounds(color.Component3, 0, 65535, false);
        }

        /// <summary>
        /// Checks color.
        /// </summary>
        /// <param name="color">The color.</param>
        public static void CheckColor(Color32 color)
        {
            // Floating colours are expected normalised to 0..1 per channel.
            Core.Checks.CheckBounds(color.Channel1, 0f, 1f, false);
            Core.Checks.CheckBounds(color.Channel2, 0f, 1f, false);
            Core.Checks.CheckBounds(color.Channel3, 0f, 1f, false);
        }

        /// <summary>
        /// Checks color.
        /// </summary>
        /// <param name="color">The color.</param>
        public static void CheckColor(Color64 color)
        {
            Core.Checks.CheckBounds(color.Channel1, 0d, 1d, false);
            Core.Checks.CheckBounds(color.Channel2, 0d, 1d, false);
            Core.Checks.CheckBounds(color.Channel3, 0d, 1d, false);
        }

        /// <summary>
        /// Checks correctness of GPU input.
        /// </summary>
        /// <param name="deviceId">Device ID.</param>
        /// <param name="pictures">The pictures.</param>
        public static void CheckGpuInput(int deviceId, params Picture[] pictures)
        {
            CheckGpuInput(true, deviceId, pictures);
        }

        /// <summary>
        /// Checks correctness of GPU input.
        /// </summary>
        /// <param name="checkLocation">Specifies whether the location should be checked.</param>
        /// <param name="deviceId">Device ID.</param>
        /// <param name="pictures">The pictures.</param>
        public static void CheckGpuInput(bool checkLocation, int deviceId, params Picture[] pictures)
        {
            Core.Checks.CheckTrue(deviceId >= 0);

            // Pictures must be a non-empty collection so that the All checks below mean something.
            Core.Checks.CheckCollection(pictures, true);

            if (checkLocation)
            {
                // Placement is checked only when asked; the device id must match in either case.
                Core.Checks.CheckTrue(pictures.All(_ => _.Location == PictureLocation.Gpu));
            }

            // Every picture must belong to the same device as deviceId.
            Core.Checks.CheckTrue(pictures.All(_ => _.DeviceId == deviceId));
        }

        #endregion
        #region Check pictures

        /// <summary>
        /// Checks correctness of picture domain.
        /// </summary>
        /// <param name="picture">Checked picture.</param>
        /// <param name="domain">Expected picture domain.</param>
        public static void CheckPicture(Picture picture, PictureDomain domain)
        {
            // Undefined for colour space and bit depth means that property is not checked.
            CheckPicture(picture, domain, ColorSpace.Undefined, BitDepth.Undefined);
        }

        /// <summary>
        /// Checks correctness of picture color space.
        /// </summary>
        /// <param name="picture">Checked picture.</param>
        /// <param name="colorSpace">Expected picture color space.</param>
        public static void CheckPicture(Picture picture, ColorSpace colorSpace)
        {
            CheckPicture(picture, colorSpace, BitDepth.Undefined);
        }

        /// <summary>
        /// Checks correctness of picture planes.
        /// </summary>
        /// <param name="picture">Checked picture.</param>
        /// <param name="planes">Expected number of planes.</param>
        public static void CheckPicture(Picture picture, int planes)
        {
            CheckPicture(picture, planes, BitDepth.Undefined);
        }

        /// <summary>
        /// Checks correctness of picture bit depth.
        /// </summary>
        /// <param name="picture">Checked picture.</param>
        /// <param name="bitDepth">Expected picture bit depth.</param>
        public static void CheckPicture(Picture picture, BitDepth bitDepth)
        {
            CheckPicture(picture, ColorSpace.Undefined, bitDepth);
        }

        /// <summary>
        /// Checks correctness of picture color space.
        /// </summary>
        /// <param name="picture">Checked picture.</param>
        /// <param name="colorSpace">Expected picture color space.</param>
        /// <param name="bitDepth">Expected bit depth.</param>
        public static void CheckPicture(Picture picture, ColorSpace colorSpace, BitDepth bitDepth)
        {
            CheckPicture(picture, PictureDomain.Undefined, colorSpace, bitDepth);
        }

        /// <summary>
        /// Checks correctness of picture planes.
        /// </summary>
        /// <param name="picture">Checked picture.</param>
        /// <param name="planes">Expected number of planes.</param>
        /// <param name="bitDepth">Expected bit depth.</param>
        public static void CheckPicture(Picture picture, int planes, BitDepth bitDepth)
        {
            CheckPicture(picture, PictureDomain.Undefined, planes, bitDepth);
        }

        /// <summary>
        /// Checks correctness of picture domain.
        /// </summary>
        /// <param name="picture">Checked picture.</param>
        /// <param name="domain">Expected picture domain.</param>
        /// <param name="colorSpace">Expected picture color space.</param>
        /// <param name="bitDepth">Expected bit depth.</param>
        public static void CheckPicture(Picture picture, PictureDomain domain, ColorSpace colorSpace, BitDepth bitDepth)
        {
            // Basic null and state checks run first so the property reads below work on a valid
            // picture.
            CheckPicture(picture);

            if (domain != PictureDomain.Undefined)
            {
                Core.Checks.CheckEqual(picture.Domain, domain);
            }

            if (colorSpace != ColorSpace.Undefined)
            {
                Core.Checks.CheckEqual(picture.ColorSpace, colorSpace);
            }

            if (bitDepth != BitDepth.Undefined)
            {
                Core.Checks.CheckEqual(picture.BitDepth, bitDepth);
            }
        }

        /// <summary>
        /// Checks correctness of picture domain.
        /// </summary>
        /// <param name="picture">Checked picture.</param>
        /// <param name="domain">Expected picture domain.</param>
        /// <param name="planes">Expected number of planes.</param>
        /// <param name="bitDepth">Expected bit depth.</param>
        public static void CheckPicture(Picture picture, PictureDomain domain, int planes, BitDepth bitDepth)
        {
            CheckPicture(picture);

            // Unlike colour space and bit depth, the plane count is always compared, so it must be
            // a real positive value.
            Core.Checks.CheckTrue(planes > 0);

            if (domain != PictureDomain.Undefined)
            {
                Core.Checks.CheckEqual(picture.Domain, domain);
            }

            Core.Checks.CheckEqual(picture.Planes, planes);

            if (bitDepth != BitDepth.Undefined)
            {
                Core.Checks.CheckEqual(picture.BitDepth, bitDepth);
            }
        }

        /// <summary>
        /// Checks picture.
        /// </summary>
        /// <param name="picture">Checked picture.</param>
        /// <param name="checkNotCached">Checks whether the picture is not cached.</param>
        public static void CheckPicture(Picture picture, bool checkNotCached = true)
        {
            Core.Checks.CheckNotNull(picture);

            // With checkNotCached the picture must not be cached; otherwise only disposal is
            // checked.
            if (checkNotCached)
            {
                Core.Checks.CheckFalse(picture.IsCached);
            }
            else
            {
                Core.Checks.CheckFalse(picture.IsDisposed);
            }
        }

        /// <summary>
        /// Checks correctness of picture planes.
        /// </summary>
        /// <param name="planes">The planes.</param>
        /// <param name="supportedPlanes">The supported number of planes.</param>
        public static void CheckPlanes(int planes, params int[] supportedPlanes)
        {
            // An empty list of supported planes is rejected rather than failing every value.
            Core.Checks.CheckCollection(supportedPlanes);

            if (supportedPlanes.Any(_ => _ == planes))
            {
                return;
            }

            throw new ArgumentException(string.Format(CalneDorResources.ExceptionMessage_UnsupportedPlanes, planes));
        }

        /// <summary>
        /// Checks correctness of color space.
        /// </summary>
        /// <param name="colorSpace">The color space.</param>
        /// <param name="supportedColorSpaces">The supported color spaces.</param>
        public static void CheckColorSpace(ColorSpace colorSpace, params ColorSpace[] supportedColorSpaces)
        {
            Core.Checks.CheckCollection(supportedColorSpaces);

            if (supportedColorSpaces.Any(_ => _ == colorSpace))
            {
                return;
            }

            throw new ArgumentException(string.Format(CalneDorResources.ExceptionMessage_UnsupportedColorSpace, colorSpace));
        }

        /// <summary>
        /// Checks correctness of bit depth.
        /// </summary>
        /// <param name="bitDepth">Bit depth.</param>
        /// <param name="supportedBitDepths">Supported bit depths.</param>
        public static void CheckBitDepth(BitDepth bitDepth, params BitDepth[] supportedBitDepths)
        {
            Core.Checks.CheckCollection(supportedBitDepths);

            if (supportedBitDepths.Any(_ => _ == bitDepth))
            {
                return;
            }

            throw new ArgumentException(string.Format(CalneDorResources.ExceptionMessage_UnsupportedBitDepth, bitDepth));
        }

        #endregion
        #region Core checks

        // Inside the CalneDor.Base namespaces "Checks" names this class, so the general checks of
        // CalneDor.Core.Checks that the code calls through it are passed on from here.

        public static void CheckTrue(bool condition) { Core.Checks.CheckTrue(condition); }
        public static void CheckFalse(bool condition) { Core.Checks.CheckFalse(condition); }
        public static void CheckNotNull(object value) { Core.Checks.CheckNotNull(value); }
        public static void CheckEqual<T>(T value, T expected) { Core.Checks.CheckEqual(value, expected); }
        public static void CheckNotEqual<T>(T value, T unexpected) { Core.Checks.CheckNotEqual(value, unexpected); }
        public static void CheckEqualAny<T>(T value, params T[] candidates) { Core.Checks.CheckEqualAny(value, candidates); }
        public static void CheckNotEqualAll<T>(T value, params T[] values) { Core.Checks.CheckNotEqualAll(value, values); }
        public static void CheckEqualType(object value, object other, bool allowNull = false) { Core.Checks.CheckEqualType(value, other, allowNull); }
        public static void CheckBounds(int value, int minimum, int maximum, bool exclusive = false) { Core.Checks.CheckBounds(value, minimum, maximum, exclusive); }
        public static void CheckBounds(long value, long minimum, long maximum, bool exclusive = false) { Core.Checks.CheckBounds(value, minimum, maximum, exclusive); }
        public static void CheckBounds(double value, double minimum, double maximum, bool exclusive = false) { Core.Checks.CheckBounds(value, minimum, maximum, exclusive); }
        public static void CheckBounds<T>(T value, T minimum, T maximum, bool exclusive = false) where T : IComparable<T> { Core.Checks.CheckBounds(value, minimum, maximum, exclusive); }
        public static void CheckDouble(double value) { Core.Checks.CheckDouble(value); }
        public static void CheckDouble(double value, double minimum, double maximum, bool exclusive = false) { Core.Checks.CheckDouble(value, minimum, maximum, exclusive); }
        public static void CheckSingle(float value) { Core.Checks.CheckSingle(value); }
        public static void CheckSingle(float value, float minimum, float maximum, bool exclusive = false) { Core.Checks.CheckSingle(value, minimum, maximum, exclusive); }
        public static void CheckCollection(System.Collections.IEnumerable collection, bool checkItems = false) { Core.Checks.CheckCollection(collection, checkItems); }
        public static void CheckArray(Array array, int length, bool checkItems = false) { Core.Checks.CheckArray(array, length, checkItems); }
        public static void CheckType(object value, Type type, bool allowNull = false) { Core.Checks.CheckType(value, type, allowNull); }
        public static void CheckType(Type value, Type type, bool allowNull = false) { Core.Checks.CheckType(value, type, allowNull); }
        public static void CheckString(string value) { Core.Checks.CheckString(value); }
        public static void CheckPath(string path) { Core.Checks.CheckPath(path); }
        public static void CheckFileExists(string path) { Core.Checks.CheckFileExists(path); }
        public static void CheckDirectoryExists(string path) { Core.Checks.CheckDirectoryExists(path); }
        public static void CheckFilename(string filename) { Core.Checks.CheckFilename(filename); }
        public static void CheckExtension(string extension) { Core.Checks.CheckExtension(extension); }
        public static bool CheckExtensionSafe(string extension) { return Core.Checks.CheckExtensionSafe(extension); }
        public static void CheckLicense(int trialPeriod) { Licensing.Checks.CheckLicense(trialPeriod); }

        #endregion
        #region Check metadata

        /// <summary>
        /// Checks correctness of a resolution.
        /// </summary>
        /// <param name="resolution">Resolution.</param>
        public static void CheckResolution(double resolution)
        {
            // Resolution must lie between 1 and 8000.
            Core.Checks.CheckDouble(resolution, 1, 8000, false);
        }

        #endregion
    }
}
