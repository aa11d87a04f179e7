using System.Windows.Forms;

namespace ZenriTra
{
    // Scheda "Info" della palette
    public partial class AnpPaletteHelpUc : UserControl
    {
        public AnpPaletteHelpUc()
        {
            InitializeComponent();
        }
    }
}
