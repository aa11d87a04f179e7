using System;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.Superfici
{
    /// <summary>
    /// Punto sulla superficie: mostra la quota trovata e chiede l'offset in quota, il layer e se
    /// scrivere la quota. Lo stesso dialogo è riaperto per ogni punto.
    /// </summary>
    public partial class AnpSurfacePointOnSurfaceDlg : AnpBaseDlg
    {
        public AnpSurfacePointOnSurfaceDlg()
        {
            InitializeComponent();
        }

        public double ValueZ
        {
            set { m_txtZ.Text = value.ToString("f3"); }
        }

        public double Offset
        {
            get { return (double)m_numOffset.Value; }
            set { m_numOffset.Value = Math.Max(m_numOffset.Minimum, Math.Min(m_numOffset.Maximum, (decimal)value)); }
        }

        public string CurLayer
        {
            get { return m_txtLayer.Text; }
            set { m_txtLayer.Text = value; }
        }

        public bool DrawText
        {
            get { return m_chkDrawText.Checked; }
            set { m_chkDrawText.Checked = value; }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
