using System;
using System.Drawing;
using System.Windows.Forms;

namespace ReMap
{
    /// <summary>
    /// Finestra di avanzamento: titolo, sottotitolo, barra principale e barra secondaria, pulsante Annulla.
    /// </summary>
    public class AnProgressBar : Form
    {
        private Label m_cLblTitle = new Label();
        private Label m_cLblSubTitle = new Label();
        private ProgressBar m_ProgrBarPrinc = new ProgressBar();
        private ProgressBar m_ProgrBarSub = new ProgressBar();
        private Button m_btnCancel = new Button();

        // Vero se l'operazione è stata annullata dall'utente.
        private bool m_bCancelExecute;

        public bool CancelExecute
        {
            get { return m_bCancelExecute; }
        }

        public AnProgressBar(string csTitleText, string csSubTitleText, bool bCancelBtn, int maxValue1, int maxValue2)
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 130);
            m_cLblTitle.SetBounds(10, 8, 340, 18);
            m_ProgrBarPrinc.SetBounds(10, 28, 340, 16);
            m_cLblSubTitle.SetBounds(10, 50, 340, 18);
            m_ProgrBarSub.SetBounds(10, 70, 340, 16);
            m_btnCancel.SetBounds(275, 96, 75, 24);
            m_btnCancel.Text = "Annulla";
            m_btnCancel.Click += m_btnCancel_Click;
            Controls.AddRange(new Control[] { m_cLblTitle, m_ProgrBarPrinc, m_cLblSubTitle, m_ProgrBarSub, m_btnCancel });

            m_cLblTitle.Text = csTitleText;
            m_cLblSubTitle.Text = csSubTitleText;
            m_ProgrBarPrinc.Maximum = maxValue1;
            m_ProgrBarSub.Maximum = maxValue2;
            m_btnCancel.Visible = bCancelBtn;
            // Con massimo principale 0 resta solo la barra secondaria.
            if (maxValue1 == 0) m_ProgrBarPrinc.Visible = false;
        }

        public void InizializeProgressBar(string csSubTitleText, int maxValue)
        {
            Application.DoEvents();
            m_cLblSubTitle.Text = csSubTitleText;
            m_ProgrBarSub.Maximum = maxValue;
            Application.DoEvents();
        }

        public void SetProgressBarValue(int nValue)
        {
            Application.DoEvents();
            // Oltre il massimo la barra resta dov'è.
            if (nValue <= m_ProgrBarSub.Maximum && nValue >= m_ProgrBarSub.Minimum)
                m_ProgrBarSub.Value = nValue;
            Application.DoEvents();
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Sei sicuro di interrompere l'operazione?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                m_bCancelExecute = true;
                Close();
            }
        }
    }
}
