using System;
using System.Windows;
using System.Windows.Data;

namespace CalneDor.Controls.Wpf
{
    /// <summary>
    /// Provides a method of converting zoom levels and fields of view.
    /// </summary>
    public sealed class ZoomConverter : IValueConverter
    {
        /// <summary>
        /// The minimum zoom level.
        /// </summary>
        public const double MinimumZoom = 0.00000000000000;

        /// <summary>
        /// The maximum zoom level.
        /// </summary>
        public const double MaximumZoom = 1.00000000000000;

        /// <summary>
        /// The default zoom level.
        /// </summary>
        public const double DefaultZoom = 0.48275862068965514;

        /// <summary>
        /// The minimum field of view in degrees.
        /// </summary>
        public const double MinimumFieldOfView = 15;

        /// <summary>
        /// The maximum field of view in degrees.
        /// </summary>
        public const double MaximumFieldOfView = 160;

        /// <summary>
        /// The default field of view in degrees.
        /// </summary>
        public const double DefaultFieldOfView = 90;

        /// <summary>
        /// Converts a zoom level or field of view to the correct field of view or zoom level.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns <see langword="null" />, the valid <c>null</c> value is used.</returns>
        /// <exception cref="NotSupportedException">The <paramref name="targetType"/> parameter is not <see cref="double"/>.</exception>
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Linear and inverted: zoom 0 gives 160, zoom 1 gives 15, and 70/145 gives 90. Values
            // outside [0, 1] are not clamped, and a value that is not a boxed double throws
            // InvalidCastException.
            if (targetType == typeof(Double))
                return MinimumFieldOfView + (MaximumFieldOfView - MinimumFieldOfView) * (1.0 - (Double)value);
            throw new NotSupportedException($"Unsupported target type. (Given: {targetType}, Expected: {typeof(Double)})");
        }

        /// <summary>
        /// Converts a zoom level or field of view to the correct field of view or zoom level.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns <see langword="null" />, the valid <c>null</c> value is used.</returns>
        /// <exception cref="NotSupportedException">The <paramref name="targetType"/> parameter is not <see cref="double"/>.</exception>
        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType == typeof(Double))
                return 1.0 - (((Double)value - MinimumFieldOfView) / (MaximumFieldOfView - MinimumFieldOfView));
            throw new NotSupportedException($"Unsupported target type. (Given: {targetType}, Expected: {typeof(Double)})");
        }
    }
}
