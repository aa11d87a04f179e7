using System.Windows.Forms;

namespace ZenriTra
{
    // Scheda "Melbelix Cloud" della palette
    public partial class AnpPaletteCloudUc : UserControl
    {
        public AnpPaletteCloudUc()
        {
            InitializeComponent();
        }
    }
}
