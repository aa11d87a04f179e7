using System.Collections.Generic;
using System.Windows;

namespace Norrimex
{
    /// <summary>
    /// classe di AnDocfaSupUtileDlg: i vani InDocfa con la loro superficie; per ciascuno si segna
    /// se l'altezza è inferiore a 2.30, e con OK il segno è scritto sulla polilinea del vano (il
    /// calcolo dei dati metrici lo legge da lì).
    /// </summary>
    public partial class AnDocfaSupUtileDlg : Window
    {
        List<AnInDocfaPolyline> m_cVani;

        public AnDocfaSupUtileDlg(List<AnInDocfaPolyline> cVani)
        {
            InitializeComponent();
            m_cVani = cVani;
            m_dgVani.ItemsSource = m_cVani;
        }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            m_dgVani.CommitEdit();
            foreach (AnInDocfaPolyline cVano in m_cVani)
                Program.Database.SetXData(cVano.PolyId, AnCommon.AppXDataName, AnInDocfaMng.TAG_POLYHINF, cVano.IsHInf230 ? "1" : "0");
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
