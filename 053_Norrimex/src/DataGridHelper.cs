using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Norrimex
{
    /// <summary>
    /// Accesso alle righe e alle celle di una DataGrid WPF (riga selezionata, cella per indici).
    /// </summary>
    internal static class DataGridHelper
    {
        /// <summary>La riga selezionata, o null se nessuna riga è selezionata.</summary>
        public static DataGridRow GetSelectedRow(DataGrid grid)
        {
            if (grid.SelectedItem == null)
                return null;
            return (DataGridRow)grid.ItemContainerGenerator.ContainerFromItem(grid.SelectedItem);
        }

        /// <summary>La riga all'indice dato, generata se è fuori dalla parte visibile.</summary>
        public static DataGridRow GetRow(DataGrid grid, int nIndex)
        {
            DataGridRow row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(nIndex);
            if (row == null && nIndex >= 0 && nIndex < grid.Items.Count)
            {
                grid.UpdateLayout();
                grid.ScrollIntoView(grid.Items[nIndex]);
                row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(nIndex);
            }
            return row;
        }

        /// <summary>La cella alla riga e colonna date, o null se la riga non esiste.</summary>
        public static DataGridCell GetCell(DataGrid grid, int nRow, int nColumn)
        {
            DataGridRow row = GetRow(grid, nRow);
            if (row == null)
                return null;
            DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(row);
            if (presenter == null)
            {
                grid.ScrollIntoView(row, grid.Columns[nColumn]);
                presenter = GetVisualChild<DataGridCellsPresenter>(row);
            }
            if (presenter == null)
                return null;
            DataGridCell cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(nColumn);
            if (cell == null)
            {
                grid.ScrollIntoView(row, grid.Columns[nColumn]);
                cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(nColumn);
            }
            return cell;
        }

        private static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            int nCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < nCount; i++)
            {
                Visual child = (Visual)VisualTreeHelper.GetChild(parent, i);
                T found = child as T ?? GetVisualChild<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
