using System.Windows.Forms;

namespace ZenriTra.Dialogs.Gml
{
    // Ricerca catastale (dialogo non modale tenuto da Program)
    public partial class GmlSearchDlg : Form
    {
        public GmlSearchDlg()
        {
        }
    }
}
