using System.Drawing;
using System.Windows.Forms;

namespace InterTAF
{
    /// <summary>
    /// Contenuto della paletta InterTAF in AutoCAD: i comandi del programma.
    /// </summary>
    public class ItfPaletteMainUc : ItfBaseUc
    {
        private LinkLabel m_linkMain;
        private LinkLabel m_linkFiduciali;
        private LinkLabel m_linkMisurate;
        private LinkLabel m_linkMonografie;

        public ItfPaletteMainUc()
        {
            m_linkMain = NewLink("m_linkMain", "InterTAF", 12);
            m_linkFiduciali = NewLink("m_linkFiduciali", "Carica Punti Fiduciali", 40);
            m_linkMisurate = NewLink("m_linkMisurate", "Carica Mutue Distanze", 68);
            m_linkMonografie = NewLink("m_linkMonografie", "Monografie", 96);
            m_linkMain.LinkClicked += (s, e) => Program.CmdPalette();
            m_linkFiduciali.LinkClicked += (s, e) => Program.CmdLoadFiducials();
            m_linkMisurate.LinkClicked += (s, e) => Program.CmdLoadMis();
            m_linkMonografie.LinkClicked += (s, e) => Program.CmdLoadMonograf();
        }

        private LinkLabel NewLink(string csName, string csText, int nTop)
        {
            LinkLabel cLink = new LinkLabel { Name = csName, Text = csText, Location = new Point(12, nTop), AutoSize = true };
            Controls.Add(cLink);
            return cLink;
        }

        /// <summary>
        /// Riporta i comandi allo stato iniziale (abilitati).
        /// </summary>
        public void InizializeControl()
        {
            foreach (Control cControl in Controls)
                cControl.Enabled = true;
        }
    }
}
