using System;
using System.Reflection;
using System.Windows.Forms;

namespace ZenriTra
{
    // Scheda "Info": versione del plug-in e collegamento al manuale (comando ANPGUIDA).
    public partial class AnpPaletteHelpUc : UserControl
    {
        private Label m_lblVersion;
        private LinkLabel m_linkManual;

        private void InitializeComponent()
        {
            m_lblVersion = new Label();
            m_linkManual = new LinkLabel();
            SuspendLayout();

            AssemblyName cName = Assembly.GetExecutingAssembly().GetName();
            m_lblVersion.AutoSize = true;
            m_lblVersion.Location = new System.Drawing.Point(12, 12);
            m_lblVersion.Name = "m_lblVersion";
            m_lblVersion.Text = "Melbelix Project " + cName.Version.ToString();

            m_linkManual.AutoSize = true;
            m_linkManual.Location = new System.Drawing.Point(12, 40);
            m_linkManual.Name = "m_linkManual";
            m_linkManual.Text = "Manuale";
            m_linkManual.LinkClicked += new LinkLabelLinkClickedEventHandler(m_linkManual_LinkClicked);

            Controls.Add(m_lblVersion);
            Controls.Add(m_linkManual);
            Name = "AnpPaletteHelpUc";
            Size = new System.Drawing.Size(235, 462);
            ResumeLayout(false);
            PerformLayout();
        }

        private void m_linkManual_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Program.CmdGuida();
        }
    }
}
