using System.Windows.Forms;

namespace ZenriTra.Dialogs
{
    // Strumenti di esportazione render (dialogo non modale tenuto da Program)
    public partial class CAnRenderToolsDlg : Form
    {
        public CAnRenderToolsDlg()
        {
        }
    }
}
