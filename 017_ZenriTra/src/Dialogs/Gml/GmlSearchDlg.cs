using System.Windows.Forms;

namespace ZenriTra.Dialogs.Gml
{
    // Ricerca catastale (dialogo non modale tenuto da Program)
    public partial class GmlSearchDlg : Form
    {
        public GmlSearchDlg()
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
