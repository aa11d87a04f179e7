/*
 * A dialog that edits the saved elevation setting: the constructor loads it, and OK stores and
 * persists it.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.Matterport
{
    public partial class CAnMtParamsDlg : Form
    {
        
        public CAnMtParamsDlg()
        {
            InitializeComponent();
            // The stored value must lie within the control's designer range of 0 to 1000, or
            // assigning Value throws.
            m_numH.Value = System.Convert.ToDecimal(Settings.Default.g_dMtpElev);
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            double dElev = System.Convert.ToDouble(m_numH.Value);
            Settings.Default.g_dMtpElev = dElev;
            Settings.Default.Save();
            // BtnOK has no DialogResult set in the designer, so it is set here before closing.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
