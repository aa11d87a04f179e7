using System.Globalization;
using System.Windows.Data;

namespace CalneDor.Controls.Wpf
{
    /// <summary>
    ///     Converter to convert <see langword="bool" /> to string and vice versa.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(string))]
    public class BooleanToStringConverter : IValueConverter
    {
        #region Default values

        private const string DefaultFalseValue = "false";
        private const string DefaultTrueValue = "true";

        #endregion

        /// <summary>
        ///     Converter parameters for <see langword="false" /> label.
        /// </summary>
        public string FalseValue { get; set; } = DefaultFalseValue;

        /// <summary>
        ///     Converter parameters for <see langword="true" /> label.
        /// </summary>
        public string TrueValue { get; set; } = DefaultTrueValue;

        /// <summary>
        ///     Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        ///     A converted value. If the method returns <see langword="null" />, the valid null value is used.
        /// </returns>
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Null maps to FalseValue. A non-null value that is not a bool throws on the cast.
            if (value != null && (bool) value)
            {
                return TrueValue;
            }

            return FalseValue;
        }

        /// <summary>
        ///     Converts back string to bool.
        /// </summary>
        /// <param name="value">The string to convert back.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        ///     A converted value. If the method returns <see langword="null" />, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }

            string strValue = (string) value;
            // Any string other than TrueValue maps to false, compared ordinally and
            // case-sensitively.
            return strValue == TrueValue;
        }
    }
}
