/*
 * Converts between pixel sizes, print lengths and resolutions, using meters as the common unit for
 * lengths and dots per meter for resolutions. ToPrintSize and ToPixelSize map the resolution unit
 * to the matching length unit and then call ConvertPrintSize, so both depend on its unit table.
 * ConvertPixelSize works the same way, with absolute pixels as the common unit and the original
 * size as the reference for percent and relative values. ToIsotropicSize scales a size toward a
 * target while keeping its aspect ratio.
 */
using System;
using CalneDor.Core;
using CalneDor.Licensing;
using Checks = CalneDor.Core.Checks;

namespace CalneDor.Base.Pictures
{
    public static class Conversions
    {
        /// <summary>
        /// The type initializer runs the license check once, before the first static method call.
        /// Reading the public constants alone does not trigger it, because the compiler inlines
        /// constants.
        /// </summary>
        static Conversions()
        {
            CalneDor.Licensing.Checks.CheckLicense(ProductFeatures.BasicImaging);
        }

        /// <summary>
        /// Converts both sizes to floating sizes, scales them with the overload below and rounds
        /// the result. For example, 333x100 fitted inside 100x100 with a factor of about 0.3003
        /// gives about 100x30.03 before Round.
        /// </summary>
        public static IntegerSize ToIsotropicSize(IntegerSize sourceSize, IntegerSize targetSize, bool upscale, bool fromOutside)
        {
            var result = ToIsotropicSize((FloatingSize)sourceSize, (FloatingSize)targetSize, upscale, fromOutside);
            return (IntegerSize)result.Round();
        }

        public static FloatingSize ToIsotropicSize(FloatingSize sourceSize, FloatingSize targetSize, bool upscale,
            bool fromOutside)
        {
            // With upscale false, a source that already fits inside the target in both dimensions
            // is returned unchanged. If even one side is too large, the code goes on to scaling.
            if (!upscale)
            {
                if (sourceSize.Width <= targetSize.Width)
                    if (sourceSize.Height <= targetSize.Height)
                        return sourceSize;
            }
            var expandedSource = new FloatingSize(sourceSize.Width, sourceSize.Height);
            // k and l are the factors that would make the width alone, or the height alone, match
            // the target exactly.
            var k = targetSize.Width / expandedSource.Width;
            var l = targetSize.Height / expandedSource.Height;
            // fromOutside takes the larger factor, so the result covers the target; otherwise it
            // takes the smaller factor, so the result fits inside it. For 400x200 into 100x100, k
            // is 0.25 and l is 0.5, giving 200x100 from outside and 100x50 from inside.
            var max = fromOutside ? System.Math.Max(k, l) : System.Math.Min(k, l);
            return new FloatingSize(expandedSource.Width * max, expandedSource.Height * max);
        }

        /// <summary>
        /// ToPrintSize and ToPixelSize enforce only the lower limit of 1 on resolution;
        /// ConvertPrintResolution accepts any positive value.
        /// </summary>
        public const double MinimumResolution = 1;
        public const double MaximumResolution = 8000;

        public const double DefaultResolution = 96;
        public const ResolutionUnit DefaultResolutionUnit = ResolutionUnit.DotsPerInch;

        /// <summary>
        /// Length of one unit in meters, the common unit for length and resolution conversions.
        /// Inch100 is a hundredth of an inch, 0.0254 divided by 100.
        /// </summary>
        private const double MetersPerInch = 0.0254;
        private const double MetersPerCentimeter = 0.01;
        private const double MetersPerMillimeter = 0.001;
        private const double MetersPerMicrometer = 0.000001;
        private const double MetersPerInch100 = 0.000254;

        /// <summary>
        /// Dividing pixels by resolution gives a length in the resolution's own unit, which is then
        /// converted to printUnit. For example, 300 pixels at 150 DotsPerInch give 2 inches, which
        /// become 0.0508 meters and then 5.08 centimeters.
        /// </summary>
        public static double ToPrintSize(int pixelSize, double resolution, ResolutionUnit resolutionUnit, PrintUnit printUnit)
        {
            Checks.CheckBounds(pixelSize, 0, int.MaxValue);
            Checks.CheckDouble(resolution);
            Checks.CheckBounds(resolution, 1, double.MaxValue);
            Checks.CheckNotEqual(printUnit, PrintUnit.Undefined);
            var result = pixelSize/resolution;
            // A resolution unit outside the five listed cases leaves this Undefined, and
            // ConvertPrintSize then rejects it in its unit checks.
            var sourcePrintUnit = PrintUnit.Undefined;
            switch (resolutionUnit)
            {
                case ResolutionUnit.DotsPerInch:
                    sourcePrintUnit = PrintUnit.Inch;
                    break;
                case ResolutionUnit.DotsPerCentimeter:
                    sourcePrintUnit = PrintUnit.Centimeter;
                    break;
                case ResolutionUnit.DotsPerMillimeter:
                    sourcePrintUnit = PrintUnit.Millimeter;
                    break;
                case ResolutionUnit.DotsPerMicrometer:
                    sourcePrintUnit = PrintUnit.Micrometer;
                    break;
                case ResolutionUnit.DotsPerMeter:
                    sourcePrintUnit = PrintUnit.Meter;
                    break;
            }
            return ConvertPrintSize(result, sourcePrintUnit, printUnit);
        }

        /// <summary>
        /// Converts printSize into the length unit of the resolution and multiplies by the
        /// resolution, returning a pixel count that is not rounded. For example, 5.08 centimeters
        /// at 150 DotsPerInch become 2 inches and then 300 pixels.
        /// </summary>
        public static double ToPixelSize(double printSize, double resolution,
            ResolutionUnit resolutionUnit, PrintUnit printUnit)
        {
            Checks.CheckDouble(printSize);
            Checks.CheckBounds(printSize, 0, double.MaxValue);
            Checks.CheckDouble(resolution);
            Checks.CheckBounds(resolution, 1, double.MaxValue);
            Checks.CheckNotEqual(printUnit, PrintUnit.Undefined);
            // As in ToPrintSize, an unlisted resolution unit stays Undefined and fails the unit
            // check in ConvertPrintSize.
            var targetPrintUnit = PrintUnit.Undefined;
            switch (resolutionUnit)
            {
                case ResolutionUnit.DotsPerInch:
                    targetPrintUnit = PrintUnit.Inch;
                    break;
                case ResolutionUnit.DotsPerCentimeter:
                    targetPrintUnit = PrintUnit.Centimeter;
                    break;
                case ResolutionUnit.DotsPerMillimeter:
                    targetPrintUnit = PrintUnit.Millimeter;
                    break;
                case ResolutionUnit.DotsPerMicrometer:
                    targetPrintUnit = PrintUnit.Micrometer;
                    break;
                case ResolutionUnit.DotsPerMeter:
                    targetPrintUnit = PrintUnit.Meter;
                    break;
            }
            printSize = ConvertPrintSize(printSize, printUnit, targetPrintUnit);
            return printSize*resolution;
        }

        /// <summary>
        /// Converts through absolute pixels: Percent is a share of originalSize in hundredths, and
        /// Relative is a fraction of it. With originalSize 800, 25 Percent becomes 200 pixels and
        /// then 0.25 Relative. Requiring originalSize to be at least 1 keeps the second step from
        /// dividing by zero.
        /// </summary>
        public static double ConvertPixelSize(double pixelSize, PixelUnit sourceUnit, PixelUnit targetUnit, int originalSize)
        {
            Checks.CheckDouble(pixelSize);
            Checks.CheckTrue(pixelSize >= 0);
            Checks.CheckNotEqual(sourceUnit, PixelUnit.Undefined);
            Checks.CheckNotEqual(targetUnit, PixelUnit.Undefined);
            Checks.CheckTrue(originalSize >= 1);
            var canonicalSource = 0D;
            switch (sourceUnit)
            {
                case PixelUnit.Pixel:
                    canonicalSource = pixelSize;
                    break;
                case PixelUnit.Percent:
                    canonicalSource = pixelSize*originalSize/100;
                    break;
                case PixelUnit.Relative:
                    canonicalSource = pixelSize*originalSize;
                    break;
                // Any other source unit throws ApplicationException, with a message from the
                // resource table formatted with that unit.
                default:
                    throw new ApplicationException(string.Format(ResourceStrings.GetString(28426), sourceUnit));
            }
            var result = 0D;
            switch (targetUnit)
            {
                case PixelUnit.Pixel:
                    result = canonicalSource;
                    break;
                case PixelUnit.Percent:
                    result = canonicalSource*100/originalSize;
                    break;
                case PixelUnit.Relative:
                    result = canonicalSource/originalSize;
                    break;
                default:
                    throw new ApplicationException(string.Format(ResourceStrings.GetString(26834), targetUnit));
            }
            return result;
        }

        /// <summary>
        /// Multiplies by the source unit's meters-per-unit factor, then divides by the target
        /// unit's factor. For example, 2 Inch gives 0.0508 meters, which is 200 Inch100 or 50.8
        /// Millimeter.
        /// </summary>
        public static double ConvertPrintSize(double printSize, PrintUnit sourceUnit, PrintUnit targetUnit)
        {
            Checks.CheckDouble(printSize);
            Checks.CheckTrue(printSize >= 0);
            Checks.CheckNotEqual(sourceUnit, PrintUnit.Undefined);
            Checks.CheckNotEqual(targetUnit, PrintUnit.Undefined);
            var canonicalSource = 0D;
            switch (sourceUnit)
            {
                case PrintUnit.Inch:
                    canonicalSource = printSize*MetersPerInch;
                    break;
                case PrintUnit.Centimeter:
                    canonicalSource = printSize*MetersPerCentimeter;
                    break;
                case PrintUnit.Millimeter:
                    canonicalSource = printSize*MetersPerMillimeter;
                    break;
                case PrintUnit.Micrometer:
                    canonicalSource = printSize*MetersPerMicrometer;
                    break;
                case PrintUnit.Meter:
                    canonicalSource = printSize;
                    break;
                case PrintUnit.Inch100:
                    canonicalSource = printSize*MetersPerInch100;
                    break;
                default:
                    throw new ApplicationException(string.Format(ResourceStrings.GetString(26874), sourceUnit));
            }
            var result = 0D;
            switch (targetUnit)
            {
                case PrintUnit.Inch:
                    result = canonicalSource/MetersPerInch;
                    break;
                case PrintUnit.Centimeter:
                    result = canonicalSource/MetersPerCentimeter;
                    break;
                case PrintUnit.Millimeter:
                    result = canonicalSource/MetersPerMillimeter;
                    break;
                case PrintUnit.Micrometer:
                    result = canonicalSource/MetersPerMicrometer;
                    break;
                case PrintUnit.Meter:
                    result = canonicalSource;
                    break;
                case PrintUnit.Inch100:
                    result = canonicalSource/MetersPerInch100;
                    break;
                // An unlisted target unit throws ApplicationException, with a resource message
                // formatted with the unit.
                default:
                    throw new ApplicationException(string.Format(ResourceStrings.GetString(26754), targetUnit));
            }
            return result;
        }

        /// <summary>
        /// Resolutions are dots per length, so the factors are applied the other way round from
        /// ConvertPrintSize: dividing by meters per unit gives dots per meter, and multiplying
        /// gives the target unit. For example, 96 DotsPerInch is about 3779.5 DotsPerMeter, or
        /// about 37.8 DotsPerCentimeter.
        /// </summary>
        public static double ConvertPrintResolution(double printResolution, ResolutionUnit sourceUnit, ResolutionUnit targetUnit)
        {
            Checks.CheckDouble(printResolution);
            // A lower bound of double.Epsilon rejects zero and negative resolutions but lets
            // through any positive value, including values below 1 that ToPrintSize refuses.
            Checks.CheckBounds(printResolution, double.Epsilon, double.MaxValue);
            var canonicalSource = 0D;
            switch (sourceUnit)
            {
                case ResolutionUnit.DotsPerInch:
                    canonicalSource = printResolution/MetersPerInch;
                    break;
                case ResolutionUnit.DotsPerCentimeter:
                    canonicalSource = printResolution/MetersPerCentimeter;
                    break;
                case ResolutionUnit.DotsPerMillimeter:
                    canonicalSource = printResolution/MetersPerMillimeter;
                    break;
                case ResolutionUnit.DotsPerMicrometer:
                    canonicalSource = printResolution/MetersPerMicrometer;
                    break;
                case ResolutionUnit.DotsPerMeter:
                    canonicalSource = printResolution;
                    break;
                default:
                    throw new ApplicationException(string.Format(ResourceStrings.GetString(26794), sourceUnit));
            }
            var result = 0D;
            switch (targetUnit)
            {
                case ResolutionUnit.DotsPerInch:
                    result = canonicalSource*MetersPerInch;
                    break;
                case ResolutionUnit.DotsPerCentimeter:
                    result = canonicalSource*MetersPerCentimeter;
                    break;
                case ResolutionUnit.DotsPerMillimeter:
                    result = canonicalSource*MetersPerMillimeter;
                    break;
                case ResolutionUnit.DotsPerMicrometer:
                    result = canonicalSource*MetersPerMicrometer;
                    break;
                case ResolutionUnit.DotsPerMeter:
                    result = canonicalSource;
                    break;
                // There is no Undefined check up front, so any value outside the five listed units
                // reaches a default branch and throws ApplicationException.
                default:
                    throw new ApplicationException(string.Format(ResourceStrings.GetString(26744), targetUnit));
            }
            return result;
        }
    }
}
