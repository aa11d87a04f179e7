using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Norrimex.Class
{
  /// <summary>
  /// Converter che serializza/parsa un singolo <see cref="double"/> da e verso
  /// <see cref="string"/> con formato di default a 3 cifre decimali (invariant
  /// culture); il parametro del converter puo' indicare un altro formato.
  /// <para>
  /// In <see cref="ConvertBack"/> normalizza la virgola
  /// italiana in punto, rimuove gli spazi iniziali e finali, e lascia che
  /// <see cref="double.TryParse(string, NumberStyles, IFormatProvider, out double)"/> con
  /// <see cref="NumberStyles.Float"/> gestisca l'eventuale sintassi
  /// scientifica (es. <c>1.23E-4</c>).
  /// </para>
  /// </summary>
  /// <remarks>
  /// Se la stringa non e' un double valido, la conversion back solleva
  /// <see cref="FormatException"/>.
  /// </remarks>
  public sealed class CoordTextConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Null or any non-double shows as empty text. With the default f3 format, 12.3456 gives
      // "12.346".
      if (!(value is double d))
        return string.Empty;

      string fmt = parameter as string;
      if (string.IsNullOrEmpty(fmt))
        fmt = "f3";

      return d.ToString(fmt, CultureInfo.InvariantCulture);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Every comma becomes a point, so grouped text such as "1,234.5" fails to parse.
      string s = ((value as string) ?? string.Empty).Trim().Replace(',', '.');
      // On .NET Core and later, overflowing text like "1e400" parses to infinity, and "NaN" parses
      // too, so both are rejected here.
      if (s.Length == 0
          || !double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double r)
          || double.IsNaN(r)
          || double.IsInfinity(r))
        throw new FormatException("Valore numerico non valido");
      return r;
    }
  }
}
