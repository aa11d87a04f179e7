/*
 * Lets the user review and edit a list of known points in a grid, load more points from a file,
 * save them, and attach, view or clear a PDF monograph for each point. The dialog binds the
 * caller's own collection, so every added point and every change to a row reaches the caller
 * whether the dialog ends with OK or Cancel. OK closes the dialog only when at least one point is
 * selected and every selected point has nonzero latitude and longitude.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;

namespace Norrimex
{
	/// <summary>
	/// Interaction logic for AnPuntiNotiDlg.xaml
	/// </summary>
	public partial class AnPuntiNotiDlg : Window
	{
		ObservableCollection<AnPuntoNoto> m_cPuntiNotiList;

		public ObservableCollection<AnPuntoNoto> PuntiNoti
		{
			get
			{
				return m_cPuntiNotiList;
			}

			set
			{
				m_cPuntiNotiList = value;
			}
		}

		public AnPuntiNotiDlg(ObservableCollection<AnPuntoNoto> cPuntiNotiList, bool bSel)
		{
			InitializeComponent();
			// Column 0 is made visible only when bSel is true; otherwise its visibility is left as
			// it was.
			if( bSel ) m_dgCodici.Columns[0].Visibility = Visibility.Visible;

			m_cPuntiNotiList = cPuntiNotiList;

			m_dgCodici.ItemsSource = m_cPuntiNotiList;
		}

		private void m_btnCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}


		private void m_btnOk_Click(object sender, RoutedEventArgs e)
		{
			bool bOk = false;
			foreach (AnPuntoNoto cPuntoNoto in m_cPuntiNotiList)
			{
				if( cPuntoNoto.IsSelected )
				{
					// Zero counts as missing: a selected point with latitude 45.1 and longitude 0
					// stops the dialog here, before the no-selection check is reached.
					if( cPuntoNoto.Latitudine == 0 || cPuntoNoto.Longitudine == 0 )
					{
						Program.MessageBox("Attenzione inserire Latitudine e Longitudine per i Punti selezionati.");
						return;
					}
				}
				if( cPuntoNoto.IsSelected ) bOk = true;
			}

			if (!bOk)
			{
				Program.MessageBox("Attenzione nessun punto selezionato.");
				return;
			}

			DialogResult = true;
			Close();
		}

		void OnHyperlinkClick(object sender, RoutedEventArgs e)
		{
			// The hyperlink's DataContext is the point of the grid row it sits in, so the chosen
			// PDF is attached to that row.
			AnPuntoNoto cPuntoNoto = ((Hyperlink)e.OriginalSource).DataContext as AnPuntoNoto;

			OpenFileDialog cOpenFile = new OpenFileDialog();
			cOpenFile.Filter = "Monografia Pdf (*.pdf)|*.pdf";
			if (cOpenFile.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
			{
				return;
			}

			string csOutF = "";
			// The manager receives the picked path and returns through csOutF the value that is
			// stored as the point's Monografia.
			AnPuntiNotiMng.SaveFileMonografia(cOpenFile.FileName, ref csOutF);
			cPuntoNoto.Monografia = csOutF;

			m_dgCodici.Items.Refresh();
		}

		private void m_btnLoadFile_Click(object sender, RoutedEventArgs e)
		{
			Microsoft.Win32.OpenFileDialog cFileDlg = new Microsoft.Win32.OpenFileDialog();
			cFileDlg.Filter = "Txt files|*.txt|Dat files|*.dat|Csv files|*.csv|All files|*.*";
			if (cFileDlg.ShowDialog() != true)
			{
				return;
			}
			
			string csInF = cFileDlg.FileName;
			ObservableCollection<AnPuntoNoto> cPuntiNoti;
			AnPuntiNotiMng.LoadPuntiNoti(csInF, out cPuntiNoti);

			foreach (AnPuntoNoto cPuntoNoto in cPuntiNoti)
			{
				// Loaded points are appended to the current list instead of replacing it, so a
				// file loaded twice adds its points twice.
				m_cPuntiNotiList.Add(cPuntoNoto);
			}
			m_dgCodici.Items.Refresh();
		}

		private void m_btnSaveFile_Click(object sender, RoutedEventArgs e)
		{
			if (m_cPuntiNotiList.Count == 0)
			{
				Program.MessageBox("Attenzione nessun punto trovato.");
				return;
			}
			
			Microsoft.Win32.SaveFileDialog cFileDlg = new Microsoft.Win32.SaveFileDialog();
			cFileDlg.Filter = "Dat files|*.dat|All files|*.*";
            cFileDlg.FileName = "punti_noti";
			if (cFileDlg.ShowDialog() != true)
			{
				return;
			}

			string csInF = cFileDlg.FileName;
			AnPuntiNotiMng.SavePuntiNoti(csInF, m_cPuntiNotiList);			
		}

		private void m_btnViewMono_Click(object sender, RoutedEventArgs e)
		{
			if (m_dgCodici.SelectedItems.Count == 0)
			{
				Program.MessageBox("Attenzione nessuna riga selezionata", false);
				return;
			}

			// Only the first selected row is viewed, even when several rows are selected.
			AnPuntoNoto cPuntoNoto = m_dgCodici.SelectedItems[0] as AnPuntoNoto;
			AnPuntiNotiMng.ViewMonografia(cPuntoNoto);
		}

		private void m_btnDelMono_Click(object sender, RoutedEventArgs e)
		{
			if (m_dgCodici.SelectedItems.Count == 0)
			{
				Program.MessageBox("Attenzione nessuna riga selezionata", false);
				return;
			}

			if (!Program.MessageBox("Sicuro di eliminare le monografie per i punti selezionati?", true))
			{
				return;
			}

			for ( int nI = 0; nI < m_dgCodici.SelectedItems.Count; nI++)
			{
				AnPuntoNoto cPuntoNoto = m_dgCodici.SelectedItems[nI] as AnPuntoNoto;
				// Each selected row's Monografia is set back to the text "Seleziona", and the
				// refresh below redraws the rows with the new value.
				cPuntoNoto.Monografia = "Seleziona";				
			}

			m_dgCodici.Items.Refresh();
		}
	}
}
