/*
 * Shows a borderless, topmost progress window with a title, a sub-title, a main bar, a sub bar and
 * an optional cancel button. The caller creates it, shows it, and pushes updates through the
 * setter methods while it works. It polls CancelExecute to learn whether the user confirmed
 * cancellation. The Application.DoEvents calls around each update process pending window messages,
 * so the form can repaint and react to the cancel click between updates.
 */
using System;
using System.Windows.Forms;


namespace DorbeVan
{
    public partial class SgProgressBar : Form
    {
        private bool m_bCancelExecute;// vero se la generazione è stata cancellata

        /// <summary>
        /// Becomes true only after the user answers Yes in the cancel dialog, so callers poll it
        /// between steps to stop their work.
        /// </summary>
        public bool CancelExecute
        {
            get { return m_bCancelExecute; }
        }
        public SgProgressBar()
        {
            InitializeComponent();
            m_bCancelExecute = false;
        }
        /// <summary>
        /// A maxValue1 of zero hides the main bar, so (…, 0, 10) shows only a sub bar of 10 steps.
        /// </summary>
        public SgProgressBar(string csTitleText, string csSubTitleText, bool bCancelBtn, int maxValue1, int maxValue2)
        {
            InitializeComponent();
            m_cLblTitle.Text = csTitleText;
            m_cLblSubTitle.Text = csSubTitleText;
            m_ProgrBarPrinc.Maximum = maxValue1;
            m_ProgrBarSub.Maximum = maxValue2;
            m_bCancelExecute = false;
            m_btnCancel.Visible = bCancelBtn;
            if (maxValue1 == 0)
            {
                m_ProgrBarPrinc.Visible = false;
            }
        }

        /// <summary>
        /// Starts a new sub-phase by changing the sub label and maximum; the bar's current Value is
        /// not reset here.
        /// </summary>
        public void InizializeProgressBar(string csSubTitleText, int maxValue)
        {
            Application.DoEvents();
            m_cLblSubTitle.Text = csSubTitleText;
            m_ProgrBarSub.Maximum = maxValue;
            Application.DoEvents();
        }
        public int GetProgressBarValue()
        {
            return m_ProgrBarSub.Value;
        }
        /// <summary>
        /// Values above Maximum are ignored: with Maximum 5, passing 6 leaves the bar unchanged.
        /// Values below Minimum reach ProgressBar, which throws ArgumentOutOfRangeException.
        /// </summary>
        public void SetProgressBarValue(int nValue)
        {
            Application.DoEvents();
            if (nValue <= m_ProgrBarSub.Maximum)
            {
                m_ProgrBarSub.Value = nValue;
            }
            Application.DoEvents();
        }
        public void SetProgressBarMaxValue()
        {
            m_ProgrBarSub.Value = m_ProgrBarSub.Maximum;
        }

        public void SetProgressBarPrincValue(int nValue)
        {
            Application.DoEvents();
            if (nValue <= m_ProgrBarPrinc.Maximum)
            {
                m_ProgrBarPrinc.Value = nValue;
            }
            Application.DoEvents();
        }

        public void SetSubTitle(string csText)
        {
            m_cLblSubTitle.Text = csText;
        }

        public void SetTitle(string csText)
        {
            m_cLblTitle.Text = csText;
        }

        /// <summary>
        /// The flag is set before Close so the caller still reads it as true after the window has
        /// gone; answering No leaves everything running.
        /// </summary>
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Sei sicuro di interrompere l'operazione?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                m_bCancelExecute = true;
                this.Close();
            }
        }

        /// <summary>
        /// Load clears the flag again, so a form shown a second time starts uncancelled.
        /// </summary>
        private void AnpProgressBar_Load(object sender, EventArgs e)
        {
            Application.DoEvents();
            m_bCancelExecute = false;
        }

        private void AnpProgressBar_FormClosed(object sender, FormClosedEventArgs e)
        {
            Application.DoEvents();
        }

        private void AnpProgressBar_FormClosing(object sender, FormClosingEventArgs e)
        {
            Application.DoEvents();
        }
    }
}
