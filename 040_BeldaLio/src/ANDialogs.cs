using System;
using System.Drawing;
using System.Windows.Forms;

namespace BeldaLio
{
    /// <summary>
    /// Base of the editor's small dialogs: a column of labelled fields with OK and Annulla.
    /// </summary>
    public class ANDialogBase : Form
    {
        private int m_nY = 12;
        protected Button m_btnOk;
        protected Button m_btnCancel;

        public ANDialogBase(string csTitle)
        {
            this.Text = csTitle;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(340, 60);
            m_btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Size = new Size(75, 23) };
            m_btnCancel = new Button { Text = "Annulla", DialogResult = DialogResult.Cancel, Size = new Size(75, 23) };
            m_btnOk.Click += delegate { OnOk(); };
            this.AcceptButton = m_btnOk;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
        }

        protected T AddField<T>(string csLabel, T cControl) where T : Control
        {
            if (csLabel != null)
                this.Controls.Add(new Label { Text = csLabel, Location = new Point(12, m_nY + 3), Size = new Size(110, 20) });
            cControl.Location = new Point(csLabel != null ? 128 : 12, m_nY);
            cControl.Width = csLabel != null ? 200 : 316;
            this.Controls.Add(cControl);
            m_nY += 28;
            this.ClientSize = new Size(340, m_nY + 40);
            m_btnOk.Location = new Point(172, m_nY + 6);
            m_btnCancel.Location = new Point(253, m_nY + 6);
            return cControl;
        }

        /// <summary>
        /// Runs when OK is pressed, before the dialog closes.
        /// </summary>
        protected virtual void OnOk() { }
    }

    /// <summary>
    /// Asks one line of text.
    /// </summary>
    public class ANInputBoxDlg : ANDialogBase
    {
        private TextBox m_txtValue;

        public ANInputBoxDlg(string csPrompt, string csValue) : base("ANWord")
        {
            m_txtValue = AddField(csPrompt, new TextBox { Text = csValue });
        }

        /// <summary>
        /// Shows the box with csValue; on OK csValue gets the text and true is returned.
        /// </summary>
        public static bool ShowInputBox(string csPrompt, ref string csValue)
        {
            using (ANInputBoxDlg cDlg = new ANInputBoxDlg(csPrompt, csValue))
            {
                if (cDlg.ShowDialog() != DialogResult.OK)
                    return false;
                csValue = cDlg.m_txtValue.Text;
                return true;
            }
        }
    }

    /// <summary>
    /// Inserts a hypertext link (text and address) at the input position of txMain.
    /// </summary>
    public class ANHyperlinkDlg : ANDialogBase
    {
        public TXTextControl.TextControl txMain;
        private TextBox m_txtText;
        private TextBox m_txtTarget;

        public ANHyperlinkDlg() : base("Collegamento ipertestuale")
        {
            m_txtText = AddField("Testo:", new TextBox());
            m_txtTarget = AddField("Indirizzo:", new TextBox { Text = "http://" });
        }

        protected override void OnLoad(EventArgs e)
        {
            if (txMain != null && txMain.Selection.Length > 0)
                m_txtText.Text = txMain.Selection.Text;
            base.OnLoad(e);
        }

        protected override void OnOk()
        {
            string csText = m_txtText.Text.Length > 0 ? m_txtText.Text : m_txtTarget.Text;
            txMain.HypertextLinks.Add(new TXTextControl.HypertextLink(csText, m_txtTarget.Text));
        }
    }

    /// <summary>
    /// Inserts a table of the given rows and columns at the input position of tx.
    /// </summary>
    public class ANInsertTableDlg : ANDialogBase
    {
        public TXTextControl.TextControl tx;
        private NumericUpDown m_nudRows;
        private NumericUpDown m_nudCols;

        public ANInsertTableDlg() : base("Inserisci tabella")
        {
            m_nudRows = AddField("Righe:", new NumericUpDown { Minimum = 1, Maximum = 500, Value = 2 });
            m_nudCols = AddField("Colonne:", new NumericUpDown { Minimum = 1, Maximum = 30, Value = 3 });
        }

        protected override void OnOk()
        {
            if (!tx.Tables.Add((int)m_nudRows.Value, (int)m_nudCols.Value, 0))
                MessageBox.Show("Impossibile inserire una tabella in questa posizione.", "ANWord");
        }
    }

    /// <summary>
    /// Inserts a page break, a new section on a new page, or a line break at the input position of tx.
    /// </summary>
    public class ANInsertBreakDlg : ANDialogBase
    {
        public TXTextControl.TextControl tx;
        private RadioButton m_rbPage;
        private RadioButton m_rbSection;
        private RadioButton m_rbLine;

        public ANInsertBreakDlg() : base("Interruzione")
        {
            m_rbPage = AddField(null, new RadioButton { Text = "Interruzione di pagina", Checked = true });
            m_rbSection = AddField(null, new RadioButton { Text = "Interruzione di sezione (pagina successiva)" });
            m_rbLine = AddField(null, new RadioButton { Text = "Interruzione di riga" });
        }

        protected override void OnOk()
        {
            if (m_rbPage.Checked)
                tx.Selection.Text = "\f";
            else if (m_rbSection.Checked)
                tx.Sections.Add(TXTextControl.SectionBreakKind.BeginOnNewPage, tx.Selection.Start);
            else
                tx.Selection.Text = "\n";
        }
    }

    /// <summary>
    /// HTML export options of FileHandler1.
    /// </summary>
    public class ANHTMLOptionsDlg : ANDialogBase
    {
        public FileHandler FileHandler1;
        private CheckBox m_chkOpen;

        public ANHTMLOptionsDlg() : base("Opzioni HTML")
        {
            m_chkOpen = AddField(null, new CheckBox { Text = "Apri il file HTML dopo l'esportazione" });
        }

        protected override void OnLoad(EventArgs e)
        {
            m_chkOpen.Checked = FileHandler1.HtmlOpenAfterExport;
            base.OnLoad(e);
        }

        protected override void OnOk()
        {
            FileHandler1.HtmlOpenAfterExport = m_chkOpen.Checked;
        }
    }

    /// <summary>
    /// PDF export options of FileHandler1.
    /// </summary>
    public class ANPDFOptionsDlg : ANDialogBase
    {
        public FileHandler FileHandler1;
        private CheckBox m_chkOpen;

        public ANPDFOptionsDlg() : base("Opzioni PDF")
        {
            m_chkOpen = AddField(null, new CheckBox { Text = "Apri il file PDF dopo l'esportazione" });
        }

        protected override void OnLoad(EventArgs e)
        {
            m_chkOpen.Checked = FileHandler1.PdfOpenAfterExport;
            base.OnLoad(e);
        }

        protected override void OnOk()
        {
            FileHandler1.PdfOpenAfterExport = m_chkOpen.Checked;
        }
    }
}
