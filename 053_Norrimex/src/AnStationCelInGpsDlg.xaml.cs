/*
 * Asks for a station name and an orientation point, both required, and exposes them read-only once
 * OK is pressed.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Norrimex
{
	/// <summary>
	/// Interaction logic for AnStationCelInGpsDlg.xaml
	/// </summary>
	public partial class AnStationCelInGpsDlg : Window
	{
		string m_csNomeStazione;
		string m_csPuntoOrient;

		public string NomeStazione
		{
			get
			{
				return m_csNomeStazione;
			}
		}

		public string PuntoOrient
		{
			get
			{
				return m_csPuntoOrient;
			}
		}

		public AnStationCelInGpsDlg()
		{
			InitializeComponent();
		}

		private void m_btnOk_Click(object sender, RoutedEventArgs e)
		{
			// The name is stored before it is checked, so after a refused OK NomeStazione still
			// holds what was typed; only an empty box is refused, and a name made only of spaces
			// passes.
			m_csNomeStazione = m_txtNome.Text;
			if ( String.IsNullOrEmpty(m_csNomeStazione) )
			{
				Program.MessageBox("Attenzione il campo Nome Stazione è obbligatorio.");
				return;
			}

			// Reached only when the name is present.
			m_csPuntoOrient = m_txtPuntoOrient.Text;
			if (String.IsNullOrEmpty(m_csPuntoOrient))
			{
				Program.MessageBox("Attenzione il campo Punto di Orientamento è obbligatorio.");
				return;
			}
			
			DialogResult = true;
			Close();
		}

		private void m_btnCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}
	}
}
