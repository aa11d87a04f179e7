/*
 * Builds one row of a query-filter editor from an SgField. The row has a label, a
 * comparison-operator combo, a value box, an AND/OR combo and an "ignore" checkbox. Create
 * configures the row by field type. String fields are limited to "=" and "<>" and may become
 * multiline. Every other type is treated as numeric, and the key filter restricts typing to a
 * number. Colour fields keep a read-only ARGB integer, which is chosen through a colour dialog and
 * turned back into a background colour on Load. Callers read CsValue and the public combos and
 * checkbox to assemble the condition.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Data.Sqlite;


namespace DorbeVan
{
    public partial class SgTextBoxUcSQL : UserControl
    {
        public static int nHEIGHT_IF_IMAGE = 70;
        public static int nSTANDARD_HEIGHT = 35;
        public static int nHEIGHT_MULTILINE = 85;
        public static int nMINLENGTH_TO_MULTILINE = 50;       
        
        private string m_csFieldName;// qui non deve essere cambiato (può avere anche DISTRETTO.NUM_DIST)
        private bool m_bIsNumeric;
        private int m_nID;
        private bool m_bIsColor;
        private bool m_bIsSpecial;
        /// <summary>
        /// Shared by every instance; each non-special control created takes the next value, so tab
        /// order follows creation order across all rows.
        /// </summary>
        public static int tab = 0;
        string m_csTableFieldName = "";

        public string CsTableFieldName
        {
            get { return m_csTableFieldName; }
            set {
            m_csTableFieldName = value;
        }
        }

        public string CsFieldName
        {
            get { return m_csFieldName; }
        }

        /// <summary>
        /// Prefers the combo text and falls back to the text box; because the combo's TextChanged
        /// copies into the text box, the two normally agree.
        /// </summary>
        public string CsValue
        {
            get { 
                string cs = m_cCmbValue.Text;
                if (string.IsNullOrEmpty(cs))
                {
                    cs = m_cTxtValue.Text;
                }
                return cs;
            }
        }

        public bool BIsNumeric
        {
            get { return m_bIsNumeric; }
        }

        public bool BIsColor
        {
            get { return m_bIsColor; }
        }

        public bool BIsSpecial
        {
            get { return m_bIsSpecial; }
        }

        /// <summary>
        /// Create returns false only for a null field, so that is the case that throws here.
        /// </summary>
        public SgTextBoxUcSQL(SgField cItem)
        {
            if (!this.Create(cItem))
            {
                throw new Exception("frmField not created");
            }
        }
        public bool Create(SgField cItem)
        {
            if (cItem == null)
            {
                return false;
            }
            InitializeComponent();

            // Index 0 is "AND".
            m_cCmbCongiunzione.SelectedIndex = 0;
           
            m_csFieldName = cItem.CsField;
            m_csTableFieldName = cItem.CsCompleteFieldName;

            String csLabel = SgUtil.LabelFormat(cItem.CsLabel);

            m_cLblLabel.Text = csLabel;
            if (cItem.EType == SgField.eType.FLD_COLOR)
            {
                m_bIsColor = true;
                m_cTxtValue.ReadOnly = true;
                m_cBtnColorPicker.Visible = true;
            }

            // remove negative
            if (cItem.NMaxLength < 0)
            {
                // This changes the caller's SgField itself, e.g. -30 becomes 30.
                cItem.NMaxLength = Math.Abs(cItem.NMaxLength);
            }

            if (cItem.CsValue != string.Empty)
            {
                m_cTxtValue.Text = cItem.CsValue;
            }

            if (cItem.EType == SgField.eType.FLD_STRING)
            {
                //Rimuovo gli operatori
                m_cCmbOperazione.Items.RemoveAt(0);
                // The first removal leaves ">", "=", "<>" and the second leaves "=", "<>", so
                // index 0 then selects "=".
                m_cCmbOperazione.Items.RemoveAt(0);

                m_cCmbOperazione.SelectedIndex = 0;
                m_cTxtValue.MaxLength = cItem.NMaxLength;

                // Uses the thresholds of SgTextBoxUc: the text box is made 10 px shorter than
                // nHEIGHT_MULTILINE and the row 10 px taller.
                if (cItem.NMaxLength > SgTextBoxUc.nMINLENGTH_TO_MULTILINE)
                {
                    m_cTxtValue.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
                    m_cTxtValue.Multiline = true;
                    m_cTxtValue.Height = SgTextBoxUc.nHEIGHT_MULTILINE - 10;
                    this.Height = SgTextBoxUc.nHEIGHT_MULTILINE + 10;
                }
                
            }
            else
            {
                // Every non-string type lands here, colour included; index 2 in the full list is
                // "=".
                m_cCmbOperazione.SelectedIndex = 2;
                m_cTxtValue.MaxLength = 20;
                m_bIsNumeric = true;
                m_cTxtValue.TextAlign = HorizontalAlignment.Left;

            }
            // BVisible hides only the label and text box; the operator, conjunction and ignore
            // controls stay visible.
            m_cTxtValue.Visible = cItem.BVisible;
            m_cLblLabel.Visible = cItem.BVisible;

            if (cItem.m_bIsSpecial)
            {
                m_bIsSpecial = true;
                // Special rows collapse to 1 px and get TabIndex 1000 without advancing the shared
                // counter.
                this.Height = 1;
                this.TabIndex = 1000;
            }
            else
            {
                this.TabIndex = tab = tab + 1;
            }
            return true;
        }

        private void m_cBtnColorPicker_Click(object sender, EventArgs e)
        {
            ColorDialog objDialog = new ColorDialog();
            DialogResult objResult = objDialog.ShowDialog();

            if (objResult != DialogResult.Cancel)
            {
               // Stores the colour as a signed decimal ARGB, e.g. opaque red 0xFFFF0000 becomes
               // "-65536".
               m_cTxtValue.Text = objDialog.Color.ToArgb().ToString();
               m_cTxtValue.BackColor = objDialog.Color;
            }

        }

        /// <summary>
        /// Restores the background from the stored ARGB text; text that Convert cannot parse
        /// throws, and the exception is swallowed, leaving the default colour.
        /// </summary>
        private void SgTextBoxUc_Load(object sender, EventArgs e)
        {
            if (m_bIsColor)
            {
                try
                {
                    if (!string.IsNullOrEmpty(m_cTxtValue.Text))
                    {
                        m_cTxtValue.BackColor = Color.FromArgb(Convert.ToInt32(m_cTxtValue.Text));
                    }
                }
                catch { }
            }
        }

        private void m_cTxtValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter is turned into a Tab keystroke so focus moves to the next control.
            if (e.KeyChar == (char)13)
            {
                SendKeys.Send("{TAB}");
            }

            if (!m_bIsNumeric)
                return;

            if (char.IsControl(e.KeyChar))
                return; //the key is one of the special keys (e.g. Backspace) so allow it

            char ch = e.KeyChar;

            // A minus is accepted only in an empty box, a dot only when none is present yet, and
            // digits always; e.g. typing "." into "1.5" is rejected, and every other key is
            // suppressed through Handled.
            if (ch.ToString() == "-" && ((TextBox)sender).Text == string.Empty)
            {
                return;
            }

            if (e.KeyChar.ToString() == "." && !((TextBox)sender).Text.Contains("."))
            {
                return;
            }
            if (char.IsNumber(e.KeyChar))
            {
                return;
            }

            e.Handled = true;           
        }

        private void m_cCmbValue_TextChanged(object sender, EventArgs e)
        {
            m_cTxtValue.Text = m_cCmbValue.Text;
        }

        private void m_cChkIgnore_CheckedChanged(object sender, EventArgs e)
        {
            // Orange marks a row the user excluded; unchecking sets white rather than the original
            // colour.
            if (m_cChkIgnore.Checked)
            {
                this.BackColor = Color.Orange;
            }
            else
            {
                this.BackColor = Color.White;
            }
        }

    }
}
