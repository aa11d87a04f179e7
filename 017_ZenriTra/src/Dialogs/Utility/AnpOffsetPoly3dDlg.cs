using System;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.Utility
{
    /// <summary>
    /// Parametri dell'offset di una polilinea 3D: scostamento in pianta e in quota (o quota
    /// costante), layer e colore della polilinea; il chiamante legge i controlli.
    /// </summary>
    public partial class AnpOffsetPoly3dDlg : AnpBaseDlg
    {
        public AnpOffsetPoly3dDlg()
        {
            InitializeComponent();
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
