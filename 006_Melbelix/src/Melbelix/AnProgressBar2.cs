using System.Drawing;
using System.Windows.Forms;

namespace Melbelix
{
    /// <summary>
    /// Finestra d'attesa con titolo e messaggio, per le ricerche che non hanno un avanzamento misurabile.
    /// </summary>
    public class AnProgressBar2 : Form
    {
        public AnProgressBar2(string csTitle, string csMessage)
        {
            Text = csTitle;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 70);
            Label cLbl = new Label();
            cLbl.Text = csMessage;
            cLbl.SetBounds(10, 10, 340, 20);
            ProgressBar cBar = new ProgressBar();
            cBar.Style = ProgressBarStyle.Marquee;
            cBar.SetBounds(10, 38, 340, 18);
            Controls.Add(cLbl);
            Controls.Add(cBar);
        }
    }
}
