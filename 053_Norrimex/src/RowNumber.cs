using System;
using System.Windows.Controls;
using System.Windows.Data;
namespace Norrimex
{
    /// <summary>
    /// Gives the 1-based row number of values[0] in the DataGrid values[1], padded to two digits:
    /// index 4 gives "05", index 99 gives "100".
    /// </summary>
    public class RowNumber : IMultiValueConverter
    {
        public object Convert(object[] values,
            Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object item = values[0];
            System.Windows.Controls.DataGrid dataGrid = values[1] as System.Windows.Controls.DataGrid;
            // A second value that is not a DataGrid (still unset while the grid loads) shows no number.
            if (dataGrid == null) return string.Empty;
            // An item not in Items gives IndexOf -1, so "00".
            return (dataGrid.Items.IndexOf(item) + 1).ToString().PadLeft(2, '0');
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
}
