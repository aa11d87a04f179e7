using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenriTra
{
    //Finestra di avanzamento delle elaborazioni lunghe: barra principale (passi) e barra secondaria (valori del passo)
    public class AnpProgressBar : Form
    {
        private Label m_lblSubTitle;
        private ProgressBar m_pbPrinc;
        private ProgressBar m_pbValue;
        private Button m_btnCancel;
        private bool m_bCancelExecute = false;

        public AnpProgressBar()
            : this("", "", false, 0, 0)
        {
        }

        public AnpProgressBar(string csTitle, string csSubTitle, bool bCancel = false, int nPrincMax = 0, int nMax = 0)
        {
            this.Text = csTitle;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(400, bCancel ? 120 : 90);

            m_lblSubTitle = new Label { Text = csSubTitle ?? "", Location = new Point(10, 8), Size = new Size(380, 18) };
            m_pbPrinc = new ProgressBar { Location = new Point(10, 30), Size = new Size(380, 18), Minimum = 0, Maximum = Math.Max(nPrincMax, 0), Visible = nPrincMax > 0 };
            m_pbValue = new ProgressBar { Location = new Point(10, 56), Size = new Size(380, 18), Minimum = 0, Maximum = Math.Max(nMax, 0) };
            m_btnCancel = new Button { Text = "Annulla", Location = new Point(315, 84), Size = new Size(75, 25), Visible = bCancel };
            m_btnCancel.Click += (s, e) => { m_bCancelExecute = true; };
            this.Controls.AddRange(new Control[] { m_lblSubTitle, m_pbPrinc, m_pbValue, m_btnCancel });
        }

        //L'utente ha chiesto di interrompere l'elaborazione
        public bool CancelExecute
        {
            get { return m_bCancelExecute; }
            set { m_bCancelExecute = value; }
        }

        //Nuovo passo: messaggio e massimo della barra secondaria
        public void InizializeProgressBar(string csMessage, int nMax)
        {
            SetSubTitle(csMessage);
            m_pbValue.Maximum = Math.Max(nMax, 0);
            m_pbValue.Value = 0;
        }

        public void SetSubTitle(string csMessage)
        {
            m_lblSubTitle.Text = csMessage ?? "";
        }

        //Passo della barra principale
        public void SetProgressBarPrincValue(int nValue)
        {
            m_pbPrinc.Value = Clamp(m_pbPrinc, nValue);
            RefreshProgressBar();
        }

        public void SetProgressBarValue(int nValue)
        {
            m_pbValue.Value = Clamp(m_pbValue, nValue);
        }

        public void SetProgressBarValue2(int nValue)
        {
            m_pbValue.Value = Clamp(m_pbValue, nValue);
            RefreshProgressBar();
        }

        public void SetProgressBarMaxValue()
        {
            m_pbValue.Value = m_pbValue.Maximum;
            RefreshProgressBar();
        }

        public int GetProgressBarMaxValue()
        {
            return m_pbValue.Maximum;
        }

        public void RefreshProgressBar()
        {
            if (this.Visible)
            {
                this.Refresh();
                Application.DoEvents();
            }
        }

        public void DoShow()
        {
            this.Show();
            RefreshProgressBar();
        }

        public void DoShow(IWin32Window owner)
        {
            this.Show(owner);
            RefreshProgressBar();
        }

        private static int Clamp(ProgressBar pb, int nValue)
        {
            return Math.Max(pb.Minimum, Math.Min(pb.Maximum, nValue));
        }
    }
}
