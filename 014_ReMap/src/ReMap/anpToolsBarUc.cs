/*
 * A strip of picture buttons: three open palette tabs through Program's command methods, and three
 * send command strings to the AutoCAD command line, where the trailing space acts like pressing
 * Enter.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Interop.Common;
using ZenriTra;

namespace ReMap
{
    public partial class AnpToolsBarUc : UserControl
    {
        public AnpToolsBarUc()
        {
            InitializeComponent();
        }

        private void m_btnMelbelixFor_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendToAcadCommand("_norrimex ");
        }

        private void m_btnReMap_Click(object sender, EventArgs e)
        {
            Program.CmdPalette();
        }

        private void m_btnMasterMap_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendToAcadCommand("_mastermap ");
        }

        private void m_btnHelp_Click(object sender, EventArgs e)
        {
            Program.CmdInfo();
        }

        /// <summary>
        /// This handler is wired to the tracker button and opens the tracker tab through
        /// CmdTracker.
        /// </summary>
        private void m_btnInfo_Click(object sender, EventArgs e)
        {
            Program.CmdTracker();
        }

        private void m_btnAnpPalette_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendToAcadCommand("anppalette ");
        }
    }
}
