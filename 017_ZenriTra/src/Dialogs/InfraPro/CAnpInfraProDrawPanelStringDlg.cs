using System.Windows.Forms;

namespace ZenriTra.Dialogs.InfraPro
{
    // Disegno delle stringhe di pannelli InfraPRO (dialogo non modale tenuto da Program)
    public partial class CAnpInfraProDrawPanelStringDlg : Form
    {
        public CAnpInfraProDrawPanelStringDlg()
        {
        }
    }
}
