/*
 * Edits one station in a WPF dialog: its name, comment, instrument height and its list of measured
 * points. A saved setting, read once into m_bIsDislivello, picks which of two grids is shown, and
 * the grid handlers branch on that flag to work on the visible one. That grid binds directly to
 * m_cStation.PointsList, so row edits, cut, paste, insert, rename and graphic point picking change
 * the station's list at once. Name, comment and height are written back only when OK passes its
 * checks. Cut and copy put text lines on the clipboard, and paste rebuilds points from lines of
 * six '|'-separated fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AnJobs;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Controls;
using System.Data;
using DataGridCell = System.Windows.Controls.DataGridCell;
using DataGridRow = System.Windows.Controls.DataGridRow;
using SelectedCellsChangedEventArgs = System.Windows.Controls.SelectedCellsChangedEventArgs;

namespace Norrimex
{
    /// <summary>
    /// Logica di interazione per AnStationCelDlg.xaml
    /// </summary>
    public partial class AnStationCelDlg : Window
    {
        AnGlobalStation m_cStation;
        bool m_bIsDislivello;

        /// <summary>
        /// Takes the station by reference and keeps that reference in m_cStation; the points list
        /// is bound to a grid before the window shows.
        /// </summary>
        public AnStationCelDlg(ref AnGlobalStation cStation)
        {
            InitializeComponent();
            m_cStation = cStation;
            InitializeControls();
        }

        //Inizializzazione dei controls della Form
        void InitializeControls()
        {
            // Without a station the controls stay empty and m_bIsDislivello keeps its default
            // false.
            if (m_cStation == null)
                return;

            m_txtNomeStazione.Text = m_cStation.Name;
            m_txtCommStazione.Text = m_cStation.Commento;
            m_txthStrum.Text = m_cStation.HStrum.ToString();
            // The mode flag is read only here; every later handler uses this copy, so a settings
            // change while the dialog is open does not affect it.
            m_bIsDislivello = Properties.Settings.Default.IsDislivello;
            if (m_bIsDislivello)
            {
                m_dgPointsDisl.Visibility = Visibility.Visible;
                m_dgPointsIncl.Visibility = Visibility.Collapsed;
                // Clearing ItemsSource before assigning the list makes the grid rebind even if it
                // already held the same collection.
                m_dgPointsDisl.ItemsSource = null;
                m_dgPointsDisl.ItemsSource = m_cStation.PointsList;
            }
            else
            {
                m_dgPointsDisl.Visibility = Visibility.Collapsed;
                m_dgPointsIncl.Visibility = Visibility.Visible;
                m_dgPointsIncl.ItemsSource = null;
                m_dgPointsIncl.ItemsSource = m_cStation.PointsList;
            }
        }

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_bIsDislivello)
            {
                m_dgPointsDisl.Focus();
                // Selects row 0 and focuses its first cell so typing can start at once; skipped
                // when the list is empty.
                if (m_cStation.PointsList.Count > 0)
                {
                    m_dgPointsDisl.SelectedIndex = 0;
                    DataGridCell cell = DataGridHelper.GetCell(m_dgPointsDisl, 0, 0);
                    cell.Focus();
                }
            }
            else
            {
                m_dgPointsIncl.Focus();
                if (m_cStation.PointsList.Count > 0)
                {
                    m_dgPointsIncl.SelectedIndex = 0;
                    DataGridCell cell = DataGridHelper.GetCell(m_dgPointsIncl, 0, 0);
                    cell.Focus();
                }
            }
        }

        void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = e.Source as MenuItem;
            if (null == item)
                return;

            // Commands are chosen by the menu item's header text, so a changed header stops its
            // command; unknown headers do nothing.
            switch (item.Header.ToString())
            {
                case "Taglia":
                    CutRows();
                    return;

                case "Copia":
                    CopyRows();
                    return;

                case "Incolla":
                    PasteRows();
                    return;
            }
        }

        private void m_dgPoints_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            if (m_bIsDislivello)
            {
                int iColumnCount = m_dgPointsDisl.Columns.IndexOf(m_dgPointsDisl.CurrentColumn);

                DataGridRow dataGridRow = DataGridHelper.GetSelectedRow(m_dgPointsDisl);
                if (dataGridRow == null)
                    return;

                int iRowIndex = dataGridRow.GetIndex();

                // A row index equal to PointsList.Count is the row after the last point; when the
                // last column of that row gets selected, focus moves back to its first cell.
                if (iRowIndex == m_cStation.PointsList.Count && iColumnCount == m_dgPointsDisl.Columns.Count - 1)
                {
                    DataGridCell cell = DataGridHelper.GetCell(m_dgPointsDisl, iRowIndex, 0);
                    cell.Focus();
                }
            }
            else
            {
                int iColumnCount = m_dgPointsIncl.Columns.IndexOf(m_dgPointsIncl.CurrentColumn);

                DataGridRow dataGridRow = DataGridHelper.GetSelectedRow(m_dgPointsIncl);
                if (dataGridRow == null)
                    return;

                int iRowIndex = dataGridRow.GetIndex();

                if (iRowIndex == m_cStation.PointsList.Count && iColumnCount == m_dgPointsIncl.Columns.Count - 1)
                {
                    DataGridCell cell = DataGridHelper.GetCell(m_dgPointsIncl, iRowIndex, 0);
                    cell.Focus();
                }
            }
        }

        private void m_dgPoints_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (m_bIsDislivello)
            {
                int iRowIndex = m_dgPointsDisl.SelectedIndex;
                if (iRowIndex == -1)
                    return;

                UIElement uie = e.OriginalSource as UIElement;
                // Enter moves focus to the next element instead of the grid's default Enter
                // handling; marking the event handled suppresses that default.
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    int iColumnCount = m_dgPointsDisl.Columns.IndexOf(m_dgPointsDisl.CurrentColumn);

                    DataGridRow dataGridRow = DataGridHelper.GetSelectedRow(m_dgPointsDisl);
                    int index = dataGridRow.GetIndex();

                    // On the last column of the last point the event is left unhandled, so the
                    // grid applies its own Enter behaviour there.
                    if (index == m_cStation.PointsList.Count - 1 && iColumnCount == m_dgPointsDisl.Columns.Count - 1)
                        return;

                    e.Handled = true;
                    uie.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
            else
            {
                int iRowIndex = m_dgPointsIncl.SelectedIndex;
                if (iRowIndex == -1)
                    return;

                UIElement uie = e.OriginalSource as UIElement;
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    int iColumnCount = m_dgPointsIncl.Columns.IndexOf(m_dgPointsIncl.CurrentColumn);

                    DataGridRow dataGridRow = DataGridHelper.GetSelectedRow(m_dgPointsIncl);
                    int index = dataGridRow.GetIndex();

                    if (index == m_cStation.PointsList.Count - 1 && iColumnCount == m_dgPointsIncl.Columns.Count - 1)
                        return;

                    e.Handled = true;
                    uie.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        private void TheDataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (m_bIsDislivello)
            {
                int iRowIndex = m_dgPointsDisl.SelectedIndex;
                if (iRowIndex == -1)
                    return;

                // Insert adds a blank point above the selected row; nothing happens without a
                // selection.
                if (e.Key == Key.Insert)
                {
                    AddNewRow("");
                }
            }
            else
            {
                int iRowIndex = m_dgPointsIncl.SelectedIndex;
                if (iRowIndex == -1)
                    return;

                if (e.Key == Key.Insert)
                {
                    AddNewRow("");
                }
            }
        }

        //Inserimento nuova riga nella griglia
        void AddNewRow(string csName)
        {
            int iRowIndex;
            if (m_bIsDislivello)
            {
                if (m_dgPointsDisl.SelectedItems.Count == 0)
                    return;

                iRowIndex = m_dgPointsDisl.SelectedIndex;
                // Inserting at SelectedIndex pushes the selected point down: with row 2 selected,
                // the new point becomes row 2 and the old one row 3.
                m_cStation.PointsList.Insert(iRowIndex, new AnGlobalPoint(csName, ""));
            }
            else
            {
                if (m_dgPointsIncl.SelectedItems.Count == 0)
                    return;

                iRowIndex = m_dgPointsIncl.SelectedIndex;
                m_cStation.PointsList.Insert(iRowIndex, new AnGlobalPoint(csName, ""));
            }
        }

        //Taglio righe griglia
        void CutRows()
        {
            string csSelection = "";
            if (m_bIsDislivello)
            {
                if (m_dgPointsDisl.SelectedItems.Count == 0)
                    return;

                // The count is taken first and index 0 is read each time, because removing an item
                // from the bound list also drops it from SelectedItems, so the selection shrinks
                // as the loop runs.
                int selectedCount = m_dgPointsDisl.SelectedItems.Count;
                for (int i = 0; i < selectedCount; i++)
                {
                    AnGlobalPoint itemToRemove = m_dgPointsDisl.SelectedItems[0] as AnGlobalPoint;
                    if (itemToRemove != null)
                    {
                        m_cStation.PointsList.Remove(itemToRemove);
                        // Each removed point adds one line of its ToString text; PasteRows later
                        // accepts only lines that split into six '|' fields.
                        csSelection += itemToRemove.ToString() + "\n";
                    }
                }
            }
            else
            {
                if (m_dgPointsIncl.SelectedItems.Count == 0)
                    return;

                int selectedCount = m_dgPointsIncl.SelectedItems.Count;
                for (int i = 0; i < selectedCount; i++)
                {
                    AnGlobalPoint itemToRemove = m_dgPointsIncl.SelectedItems[0] as AnGlobalPoint;
                    if (itemToRemove != null)
                    {
                        m_cStation.PointsList.Remove(itemToRemove);
                        csSelection += itemToRemove.ToString() + "\n";
                    }
                }
            }

            DataObject data = new DataObject();
            data.SetData(csSelection);
            // Passing true keeps the data on the clipboard after the application exits.
            Clipboard.SetDataObject(data, true);
        }

        //Copia righe griglia
        void CopyRows()
        {
            string csSelection = "";
            if (m_bIsDislivello)
            {
                if (m_dgPointsDisl.SelectedItems.Count == 0)
                    return;

                int selectedCount = m_dgPointsDisl.SelectedItems.Count;
                for (int i = 0; i < selectedCount; i++)
                {
                    // Unlike CutRows, nothing is removed here, so the selection stays stable and
                    // items are read by index.
                    AnGlobalPoint itemToCopy = m_dgPointsDisl.SelectedItems[i] as AnGlobalPoint;
                    if (itemToCopy != null)
                        csSelection += itemToCopy.ToString() + "\n";
                }
            }
            else
            {
                if (m_dgPointsIncl.SelectedItems.Count == 0)
                    return;

                int selectedCount = m_dgPointsIncl.SelectedItems.Count;
                for (int i = 0; i < selectedCount; i++)
                {
                    AnGlobalPoint itemToCopy = m_dgPointsIncl.SelectedItems[i] as AnGlobalPoint;
                    if (itemToCopy != null)
                        csSelection += itemToCopy.ToString() + "\n";
                }
            }

            DataObject data = new DataObject();
            data.SetData(csSelection);
            Clipboard.SetDataObject(data, true);
        }

        //Incolla righe griglia
        void PasteRows()
        {
            DataObject iDataObject = Clipboard.GetDataObject() as DataObject;
            if (iDataObject == null)
                return;

            int iRowIndex = m_bIsDislivello ? m_dgPointsDisl.SelectedIndex : m_dgPointsIncl.SelectedIndex;
            // Paste needs a selected row to insert at; without one the clipboard content is
            // ignored.
            if (iRowIndex < 0)
                return;

            if (iDataObject.GetDataPresent(DataFormats.Text))
            {
                string csData = iDataObject.GetData(DataFormats.Text).ToString();
                // Lines are split on "\n" alone; empty lines, such as the one after the final
                // newline written by cut or copy, are skipped.
                string[] csRows = csData.Split(new string[] { "\n" }, StringSplitOptions.None);
                foreach (string csRow in csRows)
                {
                    if (string.IsNullOrEmpty(csRow))
                        continue;

                    string[] csPoint = csRow.Split('|');
                    // Lines without exactly six fields are skipped silently; the fields are a
                    // name, a second string and four numbers converted with
                    // AnUtility.ConvertToDouble.
                    if (csPoint.Length != 6)
                        continue;

                    AnGlobalPoint point = new AnGlobalPoint(csPoint[0], csPoint[1], AnUtility.ConvertToDouble(csPoint[2]), AnUtility.ConvertToDouble(csPoint[3]), AnUtility.ConvertToDouble(csPoint[4]), AnUtility.ConvertToDouble(csPoint[5]));
                    // iRowIndex advances after each insert so pasted rows keep clipboard order:
                    // pasting A then B with row 2 selected gives A at 2, B at 3 and the old row 2
                    // at 4. An index at or past the list end appends instead.
                    if (iRowIndex >= m_cStation.PointsList.Count)
                        m_cStation.PointsList.Add(new AnGlobalPoint(point));
                    else
                        m_cStation.PointsList.Insert(iRowIndex++, new AnGlobalPoint(point));
                }
            }
        }

        //Salvataggio dei dati della stazione
        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            string csName = m_txtNomeStazione.Text;
            string csComment = m_txtCommStazione.Text;
            // The height is parsed now but stored only after all checks pass, like the name and
            // comment.
            double dHStrum = AnUtility.ConvertToDouble(m_txthStrum.Text);

            // Checks run in order and the first failure shows a message and leaves the dialog
            // open: station name, at least one point, every point named, then unique point names.
            if (string.IsNullOrEmpty(csName))
            {
                Program.MessageBox("Attenzione il campo Nome Stazione è obbligatorio.", false);
                return;
            }
            if (m_cStation.PointsList.Count == 0)
            {
                Program.MessageBox("Attenzione inserire almeno un punto.", false);
                return;
            }
            for (int i = 0; i < m_cStation.PointsList.Count; i++)
            {
                AnGlobalPoint point = m_cStation.PointsList[i];
                if (string.IsNullOrEmpty(point.Nome))
                {
                    // The row number shown is 1-based, i.e. i + 1.
                    Program.MessageBox("Attenzione Nome punto alla riga " + (i + 1).ToString() + " non inserito.", false);
                    return;
                }
            }
            for (int i = 0; i < m_cStation.PointsList.Count; i++)
            {
                for (int j = 0; j < m_cStation.PointsList.Count; j++)
                {
                    if (i != j)
                    {
                        // Names compare case-insensitively via ToUpper, so "p1" and "P1" clash;
                        // every ordered pair is checked and the message shows the clashing name in
                        // upper case.
                        if (m_cStation.PointsList[i].Nome.ToUpper() == m_cStation.PointsList[j].Nome.ToUpper())
                        {
                            Program.MessageBox("Attenzione punto " + m_cStation.PointsList[j].Nome.ToUpper() + " ridefinito.", false);
                            return;
                        }
                    }
                }
            }

            for (int i = 0; i < m_cStation.PointsList.Count; i++)
            {
                AnGlobalPoint point = m_cStation.PointsList[i];
                // Each point recomputes its derived values before saving, with the method chosen
                // by m_bIsDislivello, and is written back by index into PointsList.
                if (m_bIsDislivello)
                    point.CalcInfoIncl();
                else
                    point.CalcInfoDislivello();
                m_cStation.PointsList[i] = point;
            }

            // Only here do the station's own fields change; points edited through the grid were
            // already changed in PointsList, and Cancel does not undo those edits.
            m_cStation.Name = csName;
            m_cStation.Commento = csComment;
            m_cStation.HStrum = dHStrum;
            DialogResult = true;
            Close();
        }

        //Uscita dalla form senza salvataggio dei dati
        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        //Inserimento punti nella griglia
        private void m_btnAddPoints_Click(object sender, RoutedEventArgs e)
        {
            //Selezione punti grafici
            AnPoint3d cPoint;
            // Keeps prompting for graphic points while SelectPoint returns 0; each pick is
            // measured into this station, identified by its current saved name.
            while(Program.PromptMng.SelectPoint("Selezionare un punto:", false, null, out cPoint) == 0)
            {
                string csError = "";
                Program.EngineMng.MeasureCEL(m_cStation.Name, ref csError, "", cPoint.X, cPoint.Y, cPoint.Z, 0, true);
            }

            ObservableCollection<AnGlobalPoint> pointsList;
            // The engine returns a new collection for the station, which replaces PointsList; the
            // grid is pointed at that new instance and refreshed, since it would otherwise still
            // show the old list.
            Program.EngineMng.GetStationPoints(m_cStation.Name, out pointsList);
            m_cStation.PointsList = pointsList;
            if (m_bIsDislivello)
            {
                m_dgPointsDisl.ItemsSource = m_cStation.PointsList;

                m_dgPointsDisl.Items.Refresh();
            }
            else
            {
                m_dgPointsIncl.ItemsSource = m_cStation.PointsList;

                m_dgPointsIncl.Items.Refresh();
            }
        }

        //Associazione dei nomi alle stazioni e ai punti misurati
        void m_btnRinomina_Click(object sender, RoutedEventArgs e)
        {
            if (m_bIsDislivello)
            {
                if (m_dgPointsDisl.SelectedItems.Count == 0)
                {
                    Program.MessageBox("Attenzione nessun punto selezionato", false);
                    return;
                }

                string csPrefix = m_txtNomeStazione.Text;
                // The suggested starting name comes from the engine, using the station name typed
                // in the box, which may differ from the saved one.
                string csNewName = Program.EngineMng.GetNextPointName(csPrefix);
                AnRenamePointsDlg dlg = new AnRenamePointsDlg(csNewName, false);
                if (!Program.ShowDialog(dlg))
                    return;

                // Selected points are numbered consecutively from the dialog's PointName, in the
                // order SelectedItems lists them: starting at 10 with three points selected gives
                // "10", "11" and "12".
                int iPointName = dlg.PointName;
                int count = m_dgPointsDisl.SelectedItems.Count;
                for (int i = 0; i < count; i++)
                {
                    AnGlobalPoint point = m_dgPointsDisl.SelectedItems[i] as AnGlobalPoint;
                    point.Nome = iPointName.ToString();
                    ++iPointName;
                }

                // Rebinding the same list and calling Items.Refresh redraws the rows so the new
                // names appear.
                m_dgPointsDisl.ItemsSource = m_cStation.PointsList;

                m_dgPointsDisl.Items.Refresh();
            }
            else
            {
                if (m_dgPointsIncl.SelectedItems.Count == 0)
                {
                    Program.MessageBox("Attenzione nessun punto selezionato", false);
                    return;
                }

                string csPrefix = m_txtNomeStazione.Text;
                string csNewName = Program.EngineMng.GetNextPointName(csPrefix);
                AnRenamePointsDlg dlg = new AnRenamePointsDlg(csNewName, false);
                if (!Program.ShowDialog(dlg))
                    return;

                int iPointName = dlg.PointName;
                int count = m_dgPointsIncl.SelectedItems.Count;
                for (int i = 0; i < count; i++)
                {
                    AnGlobalPoint point = m_dgPointsIncl.SelectedItems[i] as AnGlobalPoint;
                    point.Nome = iPointName.ToString();
                    ++iPointName;
                }

                m_dgPointsIncl.ItemsSource = m_cStation.PointsList;

                m_dgPointsIncl.Items.Refresh();
            }
        }
    }
}
