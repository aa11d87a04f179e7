using System.Globalization;
using System.Windows.Data;

namespace CalneDor.Controls.Wpf
{
    /// <summary>
    ///     Converter to <see langword="string" /> to another <see langword="string" /> and vice versa.
    /// </summary>
    [ValueConversion(typeof(string), typeof(string))]
    public class SpecialStringConverter : IValueConverter
    {
        #region Default values

        /// <summary>
        ///     This represents an empty string in the GUI.
        /// </summary>
        private const string DefaultEmptyValue = "";

        /// <summary>
        ///     This represents a null string in the GUI.
        /// </summary>
        private const string DefaultNullValue = "-";

        #endregion Default values

        #region CustomValueSource

        private string _customValueSource;

        /// <summary>
        ///     Custom value that should be converted. If null, this converter is disabled.
        /// </summary>
        public string CustomValueSource
        {
            get => _customValueSource;
            set => _customValueSource = value;
        }

        #endregion CustomValueSource

        #region CustomValueTarget

        private string _customValueTarget;

        /// <summary>
        ///     Custom value to which should be CustomValueSource converted.
        /// </summary>
        public string CustomValueTarget
        {
            get => _customValueTarget;
            set => _customValueTarget = value;
        }

        #endregion CustomValueTarget

        #region EmptyValue

        private string _emptyValue = DefaultEmptyValue;

        /// <summary>
        ///     Gets or sets this.EmptyValue value that should be used instead of <see cref="string.Empty" />.
        /// </summary>
        /// <value>The empty value.</value>
        public string EmptyValue
        {
            get => _emptyValue;
            set => _emptyValue = value;
        }

        #endregion EmptyValue

        #region NullValue

        private string _nullValue = DefaultNullValue;

        /// <summary>
        ///     Gets or sets this.NullValue value that should be used instead of <see langword="null" />.
        /// </summary>
        /// <value>The null value.</value>
        public string NullValue
        {
            get => _nullValue;
            set => _nullValue = value;
        }

        #endregion NullValue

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
            // A non-string value throws on the cast.
            string stringValue = (string) value;

            // This runs before the custom check, so a null CustomValueSource never matches and the
            // mapping stays disabled.
            if (stringValue == null)
            {
                return NullValue;
            }

            // An empty string maps to EmptyValue, whatever CustomValueSource is.
            if (stringValue.Length == 0)
            {
                return EmptyValue;
            }

            if (stringValue == CustomValueSource)
            {
                return CustomValueTarget;
            }

            return stringValue;
        }

        /// <summary>
        ///     Converts back string to another string.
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
            string stringValue = (string) value;

            // Checked in this order. NullValue wins over EmptyValue and the custom target when
            // they are equal.
            if (stringValue == NullValue)
            {
                return null;
            }

            if (stringValue == EmptyValue)
            {
                return string.Empty;
            }

            if (stringValue == CustomValueTarget)
            {
                return CustomValueSource;
            }

            return stringValue;
        }
    }
}
