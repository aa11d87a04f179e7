using System.Drawing;
using System.Windows.Forms;

namespace InterTAF
{
    /// <summary>
    /// Finestra di attesa con titolo, messaggio e barra di avanzamento continua.
    /// </summary>
    public class ItfProgressBar2 : Form
    {
        private Label m_lblMessage;
        private ProgressBar m_cProgress;

        public ItfProgressBar2(string csTitle, string csMessage)
        {
            Text = csTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(320, 80);

            m_lblMessage = new Label { Name = "m_lblMessage", Text = csMessage, Location = new Point(12, 12), Size = new Size(296, 20) };
            m_cProgress = new ProgressBar { Name = "m_cProgress", Style = ProgressBarStyle.Marquee, Location = new Point(12, 40), Size = new Size(296, 20) };
            Controls.Add(m_lblMessage);
            Controls.Add(m_cProgress);
        }
    }
}
