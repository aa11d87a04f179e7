using System.Windows;

namespace Norrimex
{
	/// <summary>
	/// Scelte dell'esportazione del libretto verso Google Earth: contorni, entità degli altri layer e stile.
	/// </summary>
	public partial class AnExportGEDlg : Window
	{
		public bool IsExportContourn { get; set; } = true;

		public bool IsExportOtherEnt { get; set; } = true;

		/// <summary>
		/// Nome dello stile passato al plugin (vuoto = nessuno).
		/// </summary>
		public string StyleName { get; set; } = "";

		public AnExportGEDlg()
		{
			InitializeComponent();
		}

		private void m_btnCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}

		private void m_btnOk_Click(object sender, RoutedEventArgs e)
		{
			IsExportContourn = m_chkContorni.IsChecked == true;
			IsExportOtherEnt = m_chkOtherEnt.IsChecked == true;
			StyleName = m_txtStyle.Text.Trim();

			DialogResult = true;
			Close();
		}
	}
}
