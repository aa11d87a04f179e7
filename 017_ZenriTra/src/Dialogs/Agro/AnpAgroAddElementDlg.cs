/*
 * Collects input for a new element in one of two modes: a name mode that requires non-blank text,
 * and a fuse mode that hides the name field and turns the combo selection into a numeric code. The
 * caller reads ElementName and Fuso once the dialog returns OK; the second button closes it with
 * Cancel through the DialogResult set in the designer.
 */
using System;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.Agro
{
    public partial class AnpAgroAddElementDlg : Form
    {
        public string ElementName { get; set; }
        public Int32 Fuso { get; set; }
        public bool ShowFuso { get; set; }

        public AnpAgroAddElementDlg()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Controls exist only after InitializeComponent, so the prefill and the visibility changes
        /// must come after it; fuse mode also preselects index 2.
        /// </summary>
        public AnpAgroAddElementDlg(string csLastElementName, bool bShowFuso)
        {
            this.ShowFuso = bShowFuso;
            InitializeComponent();
            this.m_txtElementName.Text = csLastElementName;
            if (bShowFuso)
            {
                this.m_lblName.Visible = false;
                this.m_txtElementName.Visible = false;
                this.m_cmbUTM.SelectedIndex = 2;
            }
            else
            {
                this.m_lblFuso.Visible = false;
                this.m_cmbUTM.Visible = false;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // The name is checked only in name mode; in fuse mode the hidden box still supplies
            // ElementName with the prefilled text.
            if (!this.ShowFuso)
            {
                if (String.IsNullOrEmpty(this.m_txtElementName.Text.Trim()))
                {
                    MessageBox.Show("Element name is required.");
                    this.m_txtElementName.Focus();
                    return;
                }
            }
            this.ElementName = this.m_txtElementName.Text;
            if (this.ShowFuso)
            {
                // Index 0 and -1 (nothing selected) are both rejected.
                if (this.m_cmbUTM.SelectedIndex <= 0)
                {
                    MessageBox.Show("Fuse is required.");
                    this.m_cmbUTM.Focus();
                    return;
                }
                else
                {
                    // Index 1 keeps 32632, index 2 gives 32633 and index 3 gives 32634.
                    this.Fuso = 32632;
                    if (this.m_cmbUTM.SelectedIndex == 2)
                    {
                        this.Fuso = 32633;
                    }
                    else if (this.m_cmbUTM.SelectedIndex == 3)
                    {
                        this.Fuso = 32634;
                    }
                }
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
