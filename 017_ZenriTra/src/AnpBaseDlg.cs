using System.Windows.Forms;

namespace ZenriTra
{
    // Classe base dei dialoghi di ZenriTra
    public class AnpBaseDlg : Form
    {
        public AnpBaseDlg()
        {
        }
    }
}
