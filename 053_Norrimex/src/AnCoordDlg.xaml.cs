/*
 * Lets the user pick one point as the station and shows all the other points in a grid. The
 * caller's collection is bound to the grid and changed in place. A snapshot of it, taken at
 * construction, feeds the combo box. Each change of selection clears the shared collection and
 * refills it with every snapshot point except the chosen one. After OK, the caller's collection
 * therefore holds the remaining points, and Stazione holds the chosen point.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Norrimex
{
    //****************************************************************
    //*
    //*
    //*
    //****************************************************************
    public partial class AnCoordDlg : System.Windows.Window
    {
        /// <summary>
        /// Snapshot taken once at construction and never changed afterwards, so combo indices map
        /// one-to-one onto it.
        /// </summary>
        private List<AnGlobalPoint> m_cPointsAllList;
        /// <summary>
        /// The caller's own collection, not a copy, so clearing and refilling it is visible outside
        /// the dialog.
        /// </summary>
        private ObservableCollection<AnGlobalPoint> m_cPointsList;
        private AnGlobalPoint cStazione;

        //*******************************************************
        //*
        //*******************************************************
        public ObservableCollection<AnGlobalPoint> PointsList
        {
            get { return m_cPointsList; }
        }

        //*******************************************************
        //*
        //*******************************************************
        public AnGlobalPoint Stazione
        {
            get { return cStazione; }
        }


        //*******************************************************
        //*
        //*******************************************************
        public AnCoordDlg(ObservableCollection<AnGlobalPoint> cPointsList)
        {
            InitializeComponent();

            m_cPointsList = cPointsList;
            m_dgCodici.ItemsSource = m_cPointsList;

            m_cPointsAllList = new List<AnGlobalPoint>();
            // The references are copied before any selection change clears m_cPointsList. Without
            // this snapshot, the first Clear would also empty the combo's source.
            m_cPointsAllList.AddRange(m_cPointsList);


            m_cmbNames.DisplayMemberPath = "Nome";
            m_cmbNames.ItemsSource = m_cPointsAllList;
            // When there is at least one point, this raises SelectionChanged, so the grid shows
            // the list without the first point from the start.
            m_cmbNames.SelectedIndex = 0;
        }

        //*******************************************************
        //*
        //*******************************************************
        private void m_cmbNames_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nSel = m_cmbNames.SelectedIndex;
            // The index is -1 when nothing is selected. In that case the grid and the station are
            // left unchanged.
            if (nSel < 0) return;

            // determina la stazione
            cStazione = m_cmbNames.SelectedItem as AnGlobalPoint;


            m_cPointsList.Clear();

            for (int i = 0; i < m_cPointsAllList.Count; i++)
            {
                // Points are excluded by index, which works because the combo items are exactly
                // m_cPointsAllList in the same order. For example, with points A, B, C, selecting
                // B (index 1) leaves A and C in the grid.
                if (i != nSel)
                {
                    m_cPointsList.Add(m_cPointsAllList[i]);
                }
            }
        }

        //*******************************************************
        //*
        //*******************************************************
        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;

            Close();
        }

        //*******************************************************
        //*
        //*******************************************************
        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            int nSel = m_cmbNames.SelectedIndex;
            // The dialog stays open without a DialogResult until a station is chosen.
            if (nSel < 0)
            {
                Program.MessageBox("Attenzione nessuna Stazione selezionata");

                return;
            }


            this.DialogResult = true;

            Close();
        }
    }
}
