/*
 * Asks for an area that must stay below a maximum given by the caller and, when a check box is
 * ticked, for one item from a list also given by the caller. The constructor fills the label and
 * the combo, Window_Loaded focuses the area box, and OK validates the input before closing with
 * DialogResult true. After that the caller reads AreaSel, IsCreaPoints and StationSel.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Norrimex
{
	/// <summary>
	/// Logica di interazione con AnFrazAreaDlg.xaml
	/// </summary>
	public partial class AnFrazAreaDlg : Window
	{
		private double m_dAreaSel = 0.0;
		public double AreaSel
		{
			get { return m_dAreaSel; }
			set { m_dAreaSel = value; }
		}

		private bool m_bCreaPoints = false;
		public bool IsCreaPoints
		{
			get { return m_bCreaPoints; }
			set { m_bCreaPoints = value; }
		}
		
		private AnData m_cStationSel = null;
		public AnData StationSel
		{
			get { return m_cStationSel; }
			set { m_cStationSel = value; }
		}
		
		private double m_dAreaMax = 0.0;

		public AnFrazAreaDlg(double dAreaMax, List<AnData> cStationsList)
		{
			InitializeComponent();

			m_dAreaMax = dAreaMax;

			m_lblAreaMax.Content = "Area Massima Particella: " + m_dAreaMax.ToString("f2") + " mq";

			m_cmbStations.DisplayMemberPath = "Name";
			m_cmbStations.ItemsSource = cStationsList;
			// With an empty list the combo stays at index -1, so OK refuses to close while the
			// check box is ticked.
			if (m_cmbStations.Items.Count > 0)
				m_cmbStations.SelectedIndex = 0;
			
		}
		
		private void m_btnCancel_Click(object sender, RoutedEventArgs e)
		{
            this.DialogResult = false;
			Close();
		}

		private void m_ckElabPianoQ_Checked(object sender, RoutedEventArgs e)
		{
			m_cmbStations.IsEnabled = m_ckElabPianoQ.IsChecked.Value;
		}
		
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			m_txtArea.Focus();
			m_txtArea.SelectAll();
		}

		private void m_btnOk_Click(object sender, RoutedEventArgs e)
		{
			m_dAreaSel = AnUtility.ConvertToDouble(m_txtArea.Text);
			// A value equal to the maximum is also rejected: with a maximum of 120.50, entering
			// 120.5 fails and 120.49 passes. On failure the dialog stays open.
			if (m_dAreaSel >= m_dAreaMax)
			{
				Program.MessageBox("Attenzione valore Area inserito non può essere superiore a " + m_dAreaMax.ToString("f2"));
				return;
			}
			m_bCreaPoints = m_ckElabPianoQ.IsChecked.Value;
			if (m_bCreaPoints == true)
			{
				if (m_cmbStations.SelectedIndex == -1)
				{
					Program.MessageBox("Attenzione nessuna Stazione selezionata.");
					return;
				}
				// StationSel is assigned only when the box is ticked; otherwise it keeps its
				// earlier value, which is null for a new dialog.
				m_cStationSel = m_cmbStations.SelectedItem as AnData;
			}
            this.DialogResult = true;
			Close();
		}
	}
}
