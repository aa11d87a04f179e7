/*
 * A menu control whose buttons act on the dialog held in m_cParent: one closes it, and the others
 * switch it to the station view or the point view. m_cParent must be set before the station and
 * point buttons are used.
 */
using System.Windows;
using System.Windows.Controls;


namespace Norrimex.Class.View
{
	/// <summary>
	/// Interaction logic for AnGestErroriMnuUc.xaml
	/// </summary>
	public partial class AnGestErroriMnuUc : UserControl
	{
		public AnGestErroriDlg m_cParent = null;

		public AnGestErroriMnuUc()
		{
			InitializeComponent();
		}

		private void m_btnClose_Click(object sender, RoutedEventArgs e)
		{
			if (this.m_cParent != null)
				this.m_cParent.Close();
		}

		private void m_btnStatios_Click(object sender, RoutedEventArgs e)
		{
			// true selects the station view and false the point view.
			m_cParent.SetStationVisibility(true);
		}

		private void m_btnPoints_Click(object sender, RoutedEventArgs e)
		{
			m_cParent.SetStationVisibility(false);
		}
	}
}
