/*
 * Lets the user tick GPS stations in a grid bound to the caller's list. On OK, the ticked stations
 * are copied into a new StationsSeList and the checkbox state is read into DelBasiGps; the dialog
 * refuses to close when no station is ticked.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Norrimex
{
	/// <summary>
	/// Interaction logic for AnStationsSelDlg.xaml
	/// </summary>
	public partial class AnStaionsSelDlg : Window
	{
		List<AnGlobalStationGPS> m_cStationsList;
		List<AnGlobalStationGPS> m_cStationsSeList;

		public List<AnGlobalStationGPS> StationsSeList
		{
			get
			{
				return m_cStationsSeList;
			}
			set
			{
				m_cStationsSeList = value;
			}
		}


		public bool DelBasiGps
		{
			get
			{
				return m_bDelBasiGps;
			}
			set
			{
				m_bDelBasiGps = value;
			}
		}
		/// <summary>
		/// Stays true unless OK is pressed or the caller sets it.
		/// </summary>
		bool m_bDelBasiGps = true;

		public AnStaionsSelDlg(List<AnGlobalStationGPS> cStationsList)
		{
			InitializeComponent();

			m_cStationsList = cStationsList;			

			m_dgStations.ItemsSource = m_cStationsList;
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}

		private void m_btnOk_Click(object sender, RoutedEventArgs e)
		{
			m_cStationsSeList = new List<AnGlobalStationGPS>();
			bool bSel = false;
			foreach (AnGlobalStationGPS cStation in m_cStationsList)
			{
				if (cStation.IsSelected)
				{
					bSel = true;
					m_cStationsSeList.Add(cStation);
				}
			}

			// The checkbox is read before the selection check, so even a refused OK updates
			// DelBasiGps; the cast expects IsChecked to be true or false, not null.
			m_bDelBasiGps = (bool)m_ckDelBasi.IsChecked;

			if ( !bSel )
			{
				Program.MessageBox("Attenzione selezionare almeno una Stazione.");
				return;
			}

			DialogResult = true;
			Close();
		}
	}
}
