using System;
using System.Windows.Forms;

namespace Virtual
{
    /// <summary>
    /// Pannello Informazioni della palette: prodotto, manuale utente e sito.
    /// </summary>
    public class RensavikHelpPanel : UserControl
    {
        public RensavikHelpPanel()
        {
            InitializeComponent();
        }

        private void m_cLinkManual_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Program.CmdInfo();
        }

        private void m_cLinkSite_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(RensavikCommon.DownloadFilesUrl);
        }

        private void InitializeComponent()
        {
            FlowLayoutPanel cPanel = new FlowLayoutPanel();
            cPanel.Dock = DockStyle.Fill;
            cPanel.FlowDirection = FlowDirection.TopDown;
            cPanel.Padding = new Padding(8);
            cPanel.BackColor = System.Drawing.Color.White;
            Label cLblProduct = new Label();
            cLblProduct.Text = "Real3D";
            cLblProduct.AutoSize = true;
            cLblProduct.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
            LinkLabel cLinkManual = new LinkLabel();
            cLinkManual.Text = "Manuale Real3D";
            cLinkManual.AutoSize = true;
            cLinkManual.LinkClicked += new LinkLabelLinkClickedEventHandler(m_cLinkManual_LinkClicked);
            LinkLabel cLinkSite = new LinkLabel();
            cLinkSite.Text = RensavikCommon.DownloadFilesUrl;
            cLinkSite.AutoSize = true;
            cLinkSite.LinkClicked += new LinkLabelLinkClickedEventHandler(m_cLinkSite_LinkClicked);
            cPanel.Controls.Add(cLblProduct);
            cPanel.Controls.Add(cLinkManual);
            cPanel.Controls.Add(cLinkSite);
            this.Controls.Add(cPanel);
            this.Name = "RensavikHelpPanel";
            this.Size = new System.Drawing.Size(210, 462);
        }
    }
}
