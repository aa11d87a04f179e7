using System;
using System.Windows.Forms;

namespace ZenriTra
{
    /// <summary>
    /// Superficie da nuvola di punti: distanza massima di ricerca dei punti della nuvola, passo
    /// della griglia in X e Y e triangolazione dei punti proiettati; i valori li legge il chiamante.
    /// </summary>
    public partial class AnpSurfacePlaneOnCloud : AnpBaseDlg
    {
        public AnpSurfacePlaneOnCloud()
        {
            InitializeComponent();
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_cDistMin.Value <= 0 || m_NumSampleX.Value <= 0 || m_NumSampleY.Value <= 0)
            {
                AnpCommon.AnpMessageWarning("Values must be greater than zero");
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
