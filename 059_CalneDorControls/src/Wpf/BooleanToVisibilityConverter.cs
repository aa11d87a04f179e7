using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CalneDor.Controls.Wpf
{
    /// <summary>
    ///     Converter to convert <see langword="bool" /> to <see cref="Visibility" /> and vice versa.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BooleanToVisibilityConverter : IValueConverter
    {
        #region Default values

        private const bool DefaultCollapseWhenInvisible = false;
        private const bool DefaultInverse = false;

        #endregion

        private bool _collapseWhenInvisible;

        /// <summary>
        ///     Gets or sets whether to return <see cref="Visibility.Collapsed" /> instead of <see cref="Visibility.Hidden" /> for
        ///     <see langword="false" />.
        /// </summary>
        public bool CollapseWhenInvisible
        {
            get => _collapseWhenInvisible;
            set => _collapseWhenInvisible = value;
        }

        /// <summary>
        ///     Returns visibility for <see langword="false" />.
        /// </summary>
        public Visibility FalseVisibility =>
            CollapseWhenInvisible ? Visibility.Collapsed : Visibility.Hidden;

        private bool _inverse;

        /// <summary>
        ///     Gets or sets whether to inverse convert.
        /// </summary>
        public bool Inverse
        {
            get => _inverse;
            set => _inverse = value;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="BooleanToVisibilityConverter" /> class.
        /// </summary>
        public BooleanToVisibilityConverter()
            : this(DefaultCollapseWhenInvisible, DefaultInverse)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="BooleanToVisibilityConverter" /> class.
        /// </summary>
        public BooleanToVisibilityConverter(bool collapseWhenInvisible, bool inverse)
        {
            CollapseWhenInvisible = collapseWhenInvisible;
            Inverse = inverse;
        }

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
            if (value == null)
            {
                // Null is shown as visible.
                return Visibility.Visible;
            }

            // A non-bool value throws on the cast.
            bool visible = (bool) value;

            if (Inverse)
            {
                visible = !visible;
            }

            if (visible)
            {
                return Visibility.Visible;
            }

            // Hidden or Collapsed, depending on CollapseWhenInvisible.
            return FalseVisibility;
        }

        /// <summary>
        ///     Converts back <see cref="Visibility" /> to <see langword="bool" />.
        /// </summary>
        /// <param name="value">The <see cref="Visibility" /> to convert back.</param>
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
                return true;
            }

            // Both Hidden and Collapsed read back as false before inversion.
            bool visible = (Visibility) value == Visibility.Visible;

            if (Inverse)
            {
                visible = !visible;
            }

            return visible;
        }
    }
}
