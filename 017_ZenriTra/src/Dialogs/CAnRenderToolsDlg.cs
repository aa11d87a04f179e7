using System.Windows.Forms;

namespace ZenriTra.Dialogs
{
    // Strumenti di esportazione render (dialogo non modale tenuto da Program)
    public partial class CAnRenderToolsDlg : Form
    {
        public CAnRenderToolsDlg()
        {
        }

        // Dimensione fissa della barra strumenti, come CAnpInfraProDesignTools.SetSize.
        public void SetSize()
        {
            this.Width = 150;
            this.Height = 330;
        }
    }
}
