/*
 * A dialog for an X step, a Y step and a cross length. OK parses the three boxes and closes with
 * DialogResult true only when both steps are positive; otherwise it shows a message and stays
 * open. LenCroci is not range-checked.
 */
using System.Windows;
using System.Windows.Controls;
using Norrimex.Properties;
using Norrimex.LanguageRes;


namespace Norrimex
{
	/// <summary>
	/// Interaction logic for AnParametraturaDlg.xaml
	/// </summary>
	public partial class AnParametraturaDlg : Window
	{
		public double PassoX { get; set; }

		public double PassoY { get; set; }

		public double LenCroci { get; set; }

		public AnParametraturaDlg()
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
			PassoX = AnUtility.ConvertToDouble(m_txtPassoX.Text);
			PassoY = AnUtility.ConvertToDouble(m_txtPassoY.Text);
			LenCroci = AnUtility.ConvertToDouble(m_txtLenCroci.Text);
			if(PassoX <= 0 || PassoY <= 0)
			{
				Program.MessageBox(LanguageRes.Language.msgInvalidParam);
				return;
			}

			DialogResult = true;
			Close();
		}

	}
}
