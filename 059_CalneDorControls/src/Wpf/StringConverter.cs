using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace CalneDor.Controls.Wpf
{
    /// <summary>
    ///     Converter to convert one <see langword="string" /> to another <see langword="string" /> and vice versa.
    /// </summary>
    [ValueConversion(typeof(string), typeof(string))]
    public class StringConverter : IValueConverter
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

        #region CustomValues

        /// <summary>
        /// Pairs are matched by key in Convert and by value in ConvertBack. With duplicates, the
        /// first match wins in each direction.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> _customValues = new List<KeyValuePair<string, string>>();

        /// <summary>
        ///     List of string conversions.
        /// </summary>
        public IList<KeyValuePair<string, string>> CustomValues => _customValues;

        #endregion CustomValues

        #region EmptyValue

        private string _emptyValue = DefaultEmptyValue;

        /// <summary>
        ///     Gets or sets <see cref="EmptyValue" /> value that should be used instead of
        ///     <see cref="string.Empty" />.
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
        ///     Gets or sets <see cref="NullValue" /> value that should be used instead of <see langword="null" />.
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
            string stringValue = (string) value;

            // Null and empty strings are handled before any custom pair is looked up.
            if (stringValue == null)
            {
                return NullValue;
            }

            if (stringValue.Length == 0)
            {
                return EmptyValue;
            }

            KeyValuePair<string, string> stringPair = CustomValues.FirstOrDefault(pair => pair.Key == stringValue);
            // A miss yields the default pair, with a null key and value. The input is then
            // returned unchanged.
            if (stringPair.Equals(default(KeyValuePair<string, string>)))
            {
                return stringValue;
            }

            return stringPair.Value;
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

            // NullValue is checked first, then EmptyValue, then the custom values.
            if (stringValue == NullValue)
            {
                return null;
            }

            if (stringValue == EmptyValue)
            {
                return string.Empty;
            }

            KeyValuePair<string, string> stringPair = CustomValues.FirstOrDefault(pair => pair.Value == stringValue);
            // With no pair holding this value, the input is returned unchanged.
            if (stringPair.Equals(default(KeyValuePair<string, string>)))
            {
                return stringValue;
            }

            return stringPair.Key;
        }
    }
}
