using System;
using System.IO;
using System.Windows.Forms;

namespace Virtual
{
    /// <summary>
    /// Utilita': ricerca dei modelli sul sito e scaricamento di un modello (zip) nella libreria
    /// dei blocchi.
    /// </summary>
    public class RensavikUtilityDlg : Form
    {
        private TextBox m_cTxtUrl;

        public RensavikUtilityDlg()
        {
            InitializeComponent();
            m_cTxtUrl.Text = RensavikCommon.DownloadFilesUrl;
        }

        private void m_cLinkSearch_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(RensavikCommon.WebBrowserUrl);
        }

        private void m_btnDownload_Click(object sender, EventArgs e)
        {
            string csUrl = m_cTxtUrl.Text.Trim();
            if (csUrl == "")
            {
                MessageBox.Show(RensavikCustomResource.lblDownload3, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            this.Cursor = Cursors.WaitCursor;
            RensavikDownloadMng cDownloadMng = new RensavikDownloadMng(Path.GetFileName(csUrl), this);
            cDownloadMng.DownloadZipFile(csUrl, RensavikCommon.BlocksFolderPath);
            this.Cursor = Cursors.Arrow;
        }

        private void InitializeComponent()
        {
            RensavikDlgLayout.SetupDialog(this, RensavikCustomResource.lblmnuUtility, 420, 120);
            TableLayoutPanel cGrid = RensavikDlgLayout.CreateGrid(this);
            m_cTxtUrl = RensavikDlgLayout.AddRow(cGrid, "URL", new TextBox());
            Button cBtnDownload = RensavikDlgLayout.AddRow(cGrid, "", new Button());
            cBtnDownload.Text = RensavikCustomResource.lblDownload;
            cBtnDownload.Click += new EventHandler(m_btnDownload_Click);
            LinkLabel cLinkSearch = RensavikDlgLayout.AddRow(cGrid, "", new LinkLabel());
            cLinkSearch.Text = RensavikCommon.WebBrowserUrl;
            cLinkSearch.LinkClicked += new LinkLabelLinkClickedEventHandler(m_cLinkSearch_LinkClicked);
            RensavikDlgLayout.AddButtons(this, delegate { Close(); });
        }
    }
}
