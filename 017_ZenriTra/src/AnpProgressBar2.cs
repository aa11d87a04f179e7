using System.Windows.Forms;

namespace ZenriTra
{
    /// <summary>
    /// Finestra di attesa delle elaborazioni senza passi conteggiati: titolo, messaggio e barra
    /// continua. Il chiamante la mostra (Show o ShowModelessDialog) e la chiude a lavoro finito.
    /// </summary>
    public partial class AnpProgressBar2 : AnpBaseDlg
    {
        public AnpProgressBar2()
            : this("", "")
        {
        }

        public AnpProgressBar2(string csTitle, string csMessage)
        {
            InitializeComponent();
            this.Text = csTitle ?? "";
            m_lblMessage.Text = csMessage ?? "";
        }

        /// <summary>
        /// Messaggio mostrato sopra la barra.
        /// </summary>
        public string Message
        {
            get { return m_lblMessage.Text; }
            set { m_lblMessage.Text = value ?? ""; Application.DoEvents(); }
        }

        private void AnpProgressBar2_Shown(object sender, System.EventArgs e)
        {
            // La finestra viene ridisegnata subito, prima che il chiamante blocchi il thread
            Refresh();
        }
    }
}
