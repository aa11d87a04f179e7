/*
 * Collects one text value in a modal form. Ok accepts only text with at least one non-whitespace
 * character and closes with DialogResult.OK, while Cancel closes with DialogResult.Cancel. The
 * caller then reads the trimmed text through GetValue.
 */
using ZenriTra.Properties;
using System;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.Spianamenti
{
    /// <summary>
    /// Generic modal dialog that input one value
    /// </summary>
    public partial class AnpGetStringDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// Build a new dialog box
        /// </summary>
        public AnpGetStringDlg()
        {
            InitializeComponent();
        }

        private void AnpGetStringDlg_Load(object sender, EventArgs e)
        {
            
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            string sValue = m_txtValue.Text;
            // Empty or whitespace-only text shows a warning and keeps the dialog open, so this
            // button never returns OK with blank text.
            if (string.IsNullOrEmpty(sValue) || string.IsNullOrWhiteSpace(sValue))
            {
                AnpCommon.AnpMessageWarning("Invalid value");
                return;
            }
            //*** return dialog result ok ***
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            //*** return dialog result cancel ***
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        public string GetValue()
        {
            // Reads the text box directly. For example, "  B12 " becomes "B12", and the text is
            // returned even after Cancel.
            return (m_txtValue.Text).Trim();
        }
    }
}
