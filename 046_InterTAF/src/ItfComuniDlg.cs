using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace InterTAF
{
    /// <summary>
    /// Ricerca del codice di un comune per nome: la scelta è in ComuneSel.
    /// </summary>
    public class ItfComuniDlg : Form
    {
        private TextBox m_txtName;
        private ListBox m_lstComuni;
        private Button m_btnOk;
        private Button m_btnCancel;
        private List<ItfComuni> m_cComuni;

        public ItfComuni ComuneSel
        {
            get { return m_lstComuni.SelectedItem as ItfComuni; }
        }

        public ItfComuniDlg()
        {
            Text = "Codice Comune";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 300);

            m_txtName = new TextBox { Name = "m_txtName", Location = new Point(12, 12), Size = new Size(296, 20) };
            m_lstComuni = new ListBox { Name = "m_lstComuni", Location = new Point(12, 40), Size = new Size(296, 210), DisplayMember = "Name" };
            m_btnOk = new Button { Name = "m_btnOk", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(152, 262), Size = new Size(75, 25) };
            m_btnCancel = new Button { Name = "m_btnCancel", Text = "Annulla", DialogResult = DialogResult.Cancel, Location = new Point(233, 262), Size = new Size(75, 25) };
            Controls.AddRange(new Control[] { m_txtName, m_lstComuni, m_btnOk, m_btnCancel });
            AcceptButton = m_btnOk;
            CancelButton = m_btnCancel;

            new ItfDbManagement().GetComuni("", out m_cComuni);
            m_txtName.TextChanged += (s, e) => FillList();
            FillList();
        }

        private void FillList()
        {
            string csName = m_txtName.Text.Trim().ToUpper();
            m_lstComuni.DataSource = m_cComuni.Where(c => c.Name.ToUpper().StartsWith(csName)).ToList();
        }
    }
}
