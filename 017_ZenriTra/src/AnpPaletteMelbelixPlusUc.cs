using System.Windows.Forms;

namespace ZenriTra
{
    // Scheda Melbelix Plus della palette
    public partial class AnpPaletteMelbelixPlusUc : UserControl
    {
        public AnpPaletteMelbelixPlusUc()
        {
        }
    }
}
