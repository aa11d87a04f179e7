/*
 * Lets the user pick one GPS station as the baseline and shows the remaining stations in a grid.
 * The grid is bound to the collection passed in by the caller, which the dialog empties and
 * refills each time the baseline changes. A private list keeps every station in combo order, so
 * index-based filtering works. Known points can be imported into both lists, and selected grid
 * rows can be saved back as known points.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using Microsoft.Win32;
using System.Collections.ObjectModel;

namespace Norrimex
{
    /// <summary>
    /// Interaction logic for AnPointsGPSDlg.xaml
    /// </summary>
    public partial class AnPointsGPSDlg : Window
    {
        /// <summary>
        /// Holds every station, including the baseline, in the same order as the combo items; the
        /// selection handler relies on combo index i matching entry i here.
        /// </summary>
        List<AnGlobalStationGPS> m_cPointsAllList;
        ObservableCollection<AnGlobalStationGPS> m_cPointsList;

        /// <summary>
        /// Station chosen in the combo and exposed as Baseline; it stays in m_cPointsAllList.
        /// </summary>
        AnGlobalStationGPS cStazione;

        public ObservableCollection<AnGlobalStationGPS> PointsList
        {
            get { return m_cPointsList; }
        }

        public AnGlobalStationGPS Baseline
        {
            get { return cStazione; }
        }

        public AnPointsGPSDlg( ObservableCollection<AnGlobalStationGPS> cPointsList )
        {
            InitializeComponent();

            // Keeps the caller's collection itself rather than a copy, so the later Clear and Add
            // calls are visible to the caller and through PointsList.
            m_cPointsList = cPointsList;
            m_dgPointsGps.ItemsSource = m_cPointsList;

            m_cPointsAllList = new List<AnGlobalStationGPS>();
            // Snapshot taken before any filtering, so the full set survives when the grid
            // collection is cleared.
            m_cPointsAllList.AddRange(m_cPointsList);

            m_cmbNames.DisplayMemberPath = "Name";
            m_cmbNames.ItemsSource = m_cPointsAllList;
            // Selecting the first entry makes it the initial baseline once SelectionChanged runs.
            m_cmbNames.SelectedIndex = 0;
        }

        private void m_cmbNames_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nIndex = m_cmbNames.SelectedIndex;
 

            // An index of -1 means nothing is selected, so the grid is left as it was.
            if (nIndex < 0)
                return;

            cStazione = m_cmbNames.SelectedItem as AnGlobalStationGPS;

            // Rebuilds the grid from the full list, skipping only the selected index; with
            // stations A, B, C and index 1 selected, the grid shows A and C.
            m_cPointsList.Clear();

            for (int i = 0; i < m_cPointsAllList.Count; i++)
            {
                if (i != nIndex)
                    m_cPointsList.Add(m_cPointsAllList[i]);
            }
             
        }
	
        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            int nIndex =  m_cmbNames.SelectedIndex;
            // OK is refused until a baseline has been chosen.
            if (nIndex < 0)
            {
                Program.MessageBox("Attenzione nessuna BaseLine selezionata.");
                return;
            }

            this.DialogResult = true;
            this.Close();
        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void m_btn_Click(object sender, RoutedEventArgs e)
        {
            AnData cData;
            ObservableCollection<AnData> pathRowsList;

            // Code table used to translate a point's comment into a code value.
            AnCodiciMng.LoadCodici(AnCommon.GestCodiciFilePath, out pathRowsList);

  
            List<AnPuntoNoto> cPlist =  AnMenuController.GestionePuntiNoti(true);

            AnGlobalStationGPS cNew;
            foreach (AnPuntoNoto cP in cPlist)
            {
                cNew =  new AnGlobalStationGPS(cP.Name);
                cNew.Commento = cP.Commento;
                // When the comment matches an entry in the code table, it is replaced with that
                // entry's value; otherwise the original comment is kept.
                bool t = AnCodiciMng.GetCode( pathRowsList, cNew.Commento, out cData );
                if( t )
                    cNew.Commento = cData.Value.ToString(); 

                cNew.Latitudine = cP.Latitudine;
                cNew.Longitudine = cP.Longitudine;
                cNew.Altitudine = cP.Quota;
                m_cPointsAllList.Add(cNew);
                // New stations go to both lists so they appear in the grid and can be chosen as
                // baseline.
                m_cPointsList.Add(cNew);
            }

            m_dgPointsGps.ItemsSource = m_cPointsList;
            // The combo is refreshed explicitly because its source is a plain List, which raises
            // no change notifications.
            m_cmbNames.Items.Refresh();
        }

        private void m_btnAccodalib_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void m_btnSavePnts_Click(object sender, RoutedEventArgs e)
        {
            if (m_dgPointsGps.SelectedItems.Count == 0)
            {
                Program.MessageBox("Attenzione nessun Punto selezionato.");
                return;
            }

            List<AnPuntoNoto> cP = new List<AnPuntoNoto>();

                // Converts each selected grid row to a known point, mapping Altitudine to Quota.
                for (int i = 0, c = m_dgPointsGps.SelectedItems.Count; i < c; i++)
                {
                    AnGlobalStationGPS pP = m_dgPointsGps.SelectedItems[i] as AnGlobalStationGPS;
                    AnPuntoNoto pNew = new AnPuntoNoto();
                    pNew.Name = pP.Name;
                    pNew.Commento = pP.Commento;
                    pNew.Latitudine = pP.Latitudine;
                    pNew.Longitudine = pP.Longitudine;
                    pNew.Quota = pP.Altitudine;
  
                    cP.Add(pNew);
                }

                // Adds the converted points to the known-points file.
                AnPuntiNotiMng.AddPuntiNoti(AnCommon.PuntiNotiFilePath, cP);

                Program.MessageBox("Punti Gps selezionati salvati con successo.");
        }
	}
}
