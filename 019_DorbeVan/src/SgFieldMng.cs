using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DorbeVan
{
    /// <summary>
    /// Nuovo campo / modifica campo di una categoria: label, type, length and the visible, writable and
    /// mandatory flags, written into the given field on OK. The label becomes part of the column name, so it
    /// takes only letters and digits and must differ from the other fields' labels.
    /// </summary>
    public class SgFieldMng : SgBaseDlg
    {
        private readonly List<SgField> m_cFldList;
        private readonly SgField m_cField;
        private TextBox m_cTxtLabel = new TextBox();
        private ComboBox m_cCmbType = new ComboBox();
        private NumericUpDown m_cNumLength = new NumericUpDown();
        private CheckBox m_cChkVisible = new CheckBox();
        private CheckBox m_cChkWriteable = new CheckBox();
        private CheckBox m_cChkObb = new CheckBox();
        private Button m_cBtnOK = new Button();
        private Button m_cBtnCancel = new Button();

        public string CsErrorStatus { get; private set; }

        public SgFieldMng(List<SgField> cFldList, SgField cField)
        {
            m_cFldList = cFldList ?? new List<SgField>();
            m_cField = cField;
            this.SuspendLayout();
            AddRow("Etichetta", m_cTxtLabel, 12);
            m_cTxtLabel.Name = "m_cTxtLabel";
            m_cTxtLabel.Text = cField.CsLabel;
            m_cTxtLabel.KeyPress += (s, e) => e.Handled = SgValidation.ValidateOnlyText(e.KeyChar) || e.KeyChar == '_';
            AddRow("Tipo", m_cCmbType, 40);
            m_cCmbType.Name = "m_cCmbType";
            m_cCmbType.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (SgField.eType t in Enum.GetValues(typeof(SgField.eType))) m_cCmbType.Items.Add(t);
            m_cCmbType.SelectedItem = cField.EType;
            AddRow("Lunghezza", m_cNumLength, 68);
            m_cNumLength.Name = "m_cNumLength";
            m_cNumLength.Maximum = 5000;
            m_cNumLength.Value = Math.Min(5000, Math.Max(0, cField.NMaxLength));
            m_cChkVisible.Text = "Visibile";
            m_cChkVisible.Checked = cField.BVisible;
            m_cChkVisible.Location = new Point(12, 98);
            m_cChkWriteable.Text = "Scrivibile";
            m_cChkWriteable.Checked = cField.BWriteable;
            m_cChkWriteable.Location = new Point(110, 98);
            m_cChkObb.Text = "Obbligatorio";
            m_cChkObb.Checked = cField.BIsObb;
            m_cChkObb.Location = new Point(210, 98);
            m_cBtnOK.Name = "m_cBtnOK";
            m_cBtnOK.Text = "OK";
            m_cBtnOK.Location = new Point(150, 132);
            m_cBtnOK.Click += m_cBtnOK_Click;
            m_cBtnCancel.Text = "Annulla";
            m_cBtnCancel.Location = new Point(231, 132);
            m_cBtnCancel.DialogResult = DialogResult.Cancel;
            this.Controls.AddRange(new Control[] { m_cChkVisible, m_cChkWriteable, m_cChkObb, m_cBtnOK, m_cBtnCancel });
            this.AcceptButton = m_cBtnOK;
            this.CancelButton = m_cBtnCancel;
            this.ClientSize = new Size(320, 168);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Campo";
            this.ResumeLayout(false);
        }

        private void AddRow(string csLabel, Control cControl, int nTop)
        {
            this.Controls.Add(new Label { Text = csLabel, Location = new Point(12, nTop + 3), AutoSize = true });
            cControl.Location = new Point(100, nTop);
            cControl.Size = new Size(200, 20);
            this.Controls.Add(cControl);
        }

        private void m_cBtnOK_Click(object sender, EventArgs e)
        {
            string csLabel = m_cTxtLabel.Text.Trim();
            if (csLabel.Length == 0 || csLabel.Any(c => SgValidation.ValidateOnlyText(c) || c == '_'))
                CsErrorStatus = "Etichetta non valida: solo lettere e cifre.";
            else if (m_cFldList.Any(f => f != m_cField && string.Equals(f.CsLabel, csLabel, StringComparison.OrdinalIgnoreCase)))
                CsErrorStatus = "Esiste già un campo " + csLabel + ".";
            else if (m_cCmbType.SelectedItem == null)
                CsErrorStatus = "Scegliere il tipo del campo.";
            else
            {
                CsErrorStatus = string.Empty;
                m_cField.CsLabel = csLabel;
                m_cField.CsField = csLabel;
                m_cField.EType = (SgField.eType)m_cCmbType.SelectedItem;
                m_cField.NMaxLength = (int)m_cNumLength.Value;
                m_cField.BVisible = m_cChkVisible.Checked;
                m_cField.BWriteable = m_cChkWriteable.Checked;
                m_cField.BIsObb = m_cChkObb.Checked;
                this.DialogResult = DialogResult.OK;
                this.Close();
                return;
            }
            MessageBox.Show(CsErrorStatus);
        }
    }
}
