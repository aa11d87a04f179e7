/*
 * A NumericUpDown that hides its first child control, the spin buttons, leaving only the numeric
 * text entry.
 */
using System.Windows.Forms;

namespace ZenriTra
{
    public class NumericEditBox : System.Windows.Forms.NumericUpDown
    {
        #region Punti di accesso pubblici per questa classe

        // Costruttore
        public NumericEditBox()
        {
            this.Controls[0].Visible = false;
        }

        #endregion // Punti di accesso pubblici per questa classe
    }
}
