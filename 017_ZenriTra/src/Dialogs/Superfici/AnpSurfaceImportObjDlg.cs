using System;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.Superfici
{
    /// <summary>
    /// Opzioni di importazione di un file OBJ: scala, inversione degli assi e centratura nel
    /// punto che si indica dopo.
    /// </summary>
    public partial class AnpSurfaceImportObjDlg : AnpBaseDlg
    {
        public AnpSurfaceImportObjDlg()
        {
            InitializeComponent();
        }

        public bool FlipZ { get { return m_chkFlipZ.Checked; } }
        public double Scale2 { get { return (double)m_numScale.Value; } }
        public bool CenterToZero { get { return m_chkCenterToZero.Checked; } }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
