using System.Windows.Forms;

namespace InterTAF
{
    /// <summary>
    /// Base dei pannelli di InterTAF.
    /// </summary>
    public class ItfBaseUc : UserControl
    {
        public ItfBaseUc()
        {
            BackColor = System.Drawing.Color.White;
        }
    }
}
