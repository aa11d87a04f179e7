using System;
using System.Windows.Forms;

namespace ZenriTra.Dialogs
{
    // Strumenti di esportazione render (dialogo non modale tenuto da Program)
    public partial class CAnRenderToolsDlg : Form
    {
        private Button m_btnOneRender;
        private Button m_btnExportXml;
        private Button m_btnExportDwg;
        private Button m_btnOneRay;
        private Button m_buttonCancel;

        public CAnRenderToolsDlg()
        {
            InitializeComponent();
        }

        // Dimensione fissa della barra strumenti, come CAnpInfraProDesignTools.SetSize.
        public void SetSize()
        {
            this.Width = 150;
            this.Height = 330;
        }

        // Le esportazioni di AnpOnreRenderExportMng: OneRender (ONERAY), XML e DWG per OneRender, OBJ per 1Ray-RT
        private void m_btnOneRender_Click(object sender, EventArgs e)
        {
            AnpOnreRenderExportMng.ExportForOneRender();
        }

        private void m_btnExportXml_Click(object sender, EventArgs e)
        {
            AnpOnreRenderExportMng.ExportOneRenderXmlFile();
        }

        private void m_btnExportDwg_Click(object sender, EventArgs e)
        {
            AnpOnreRenderExportMng.ExportOneRenderDwgFile();
        }

        private void m_btnOneRay_Click(object sender, EventArgs e)
        {
            AnpOnreRenderExportMng.ExportForOneRayRT();
        }

        private void m_buttonCancel_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        private void InitializeComponent()
        {
            m_btnOneRender = new Button();
            m_btnExportXml = new Button();
            m_btnExportDwg = new Button();
            m_btnOneRay = new Button();
            m_buttonCancel = new Button();
            SuspendLayout();

            Button[] aButtons = { m_btnOneRender, m_btnExportXml, m_btnExportDwg, m_btnOneRay, m_buttonCancel };
            string[] aNames = { "m_btnOneRender", "m_btnExportXml", "m_btnExportDwg", "m_btnOneRay", "m_buttonCancel" };
            string[] aTexts = { "OneRender", "XML OneRender", "DWG OneRender", "1Ray-RT", "Close" };
            for (int i = 0; i < aButtons.Length; i++)
            {
                aButtons[i].Location = new System.Drawing.Point(12, 12 + i * 34);
                aButtons[i].Size = new System.Drawing.Size(110, 28);
                aButtons[i].Name = aNames[i];
                aButtons[i].Text = aTexts[i];
                Controls.Add(aButtons[i]);
            }
            m_btnOneRender.Click += new EventHandler(m_btnOneRender_Click);
            m_btnExportXml.Click += new EventHandler(m_btnExportXml_Click);
            m_btnExportDwg.Click += new EventHandler(m_btnExportDwg_Click);
            m_btnOneRay.Click += new EventHandler(m_btnOneRay_Click);
            m_buttonCancel.Click += new EventHandler(m_buttonCancel_Click);

            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "CAnRenderToolsDlg";
            Text = "Render";
            ResumeLayout(false);
        }
    }
}
