using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DorbeVan
{
    /// <summary>
    /// Nuova tipologia / modifica tipologia di una categoria: name, description, the picture and the block
    /// drawing (DWG) it is drawn with, written into the given typology on OK; the files are read into its data.
    /// </summary>
    public class SgTipologyMngDlg : SgBaseDlg
    {
        private readonly List<SgTipology> m_cTipList;
        private readonly SgTipology m_cTipology;
        private TextBox m_cTxtName = new TextBox();
        private TextBox m_cTxtDescr = new TextBox();
        private TextBox m_cTxtImage = new TextBox();
        private TextBox m_cTxtBlock = new TextBox();
        private Button m_cBtnOK = new Button();
        private Button m_cBtnCancel = new Button();

        public string CsErrorStatus { get; private set; }

        public SgTipologyMngDlg(List<SgTipology> cTipList, SgTipology cTipology)
        {
            m_cTipList = cTipList ?? new List<SgTipology>();
            m_cTipology = cTipology;
            this.SuspendLayout();
            AddRow("Nome", m_cTxtName, 12, null);
            m_cTxtName.Name = "m_cTxtName";
            m_cTxtName.Text = cTipology.Name;
            AddRow("Descrizione", m_cTxtDescr, 40, null);
            m_cTxtDescr.Name = "m_cTxtDescr";
            m_cTxtDescr.Text = cTipology.m_csDescr;
            AddRow("Immagine", m_cTxtImage, 68, "Immagini|*.png;*.jpg;*.jpeg;*.bmp;*.gif");
            m_cTxtImage.Name = "m_cTxtImage";
            m_cTxtImage.Text = cTipology.m_csPathImg;
            AddRow("Blocco", m_cTxtBlock, 96, "Disegni|*.dwg");
            m_cTxtBlock.Name = "m_cTxtBlock";
            m_cTxtBlock.Text = cTipology.m_csPathBlock;
            m_cBtnOK.Name = "m_cBtnOK";
            m_cBtnOK.Text = "OK";
            m_cBtnOK.Location = new Point(190, 132);
            m_cBtnOK.Click += m_cBtnOK_Click;
            m_cBtnCancel.Text = "Annulla";
            m_cBtnCancel.Location = new Point(271, 132);
            m_cBtnCancel.DialogResult = DialogResult.Cancel;
            this.Controls.AddRange(new Control[] { m_cBtnOK, m_cBtnCancel });
            this.AcceptButton = m_cBtnOK;
            this.CancelButton = m_cBtnCancel;
            this.ClientSize = new Size(360, 168);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Tipologia";
            this.ResumeLayout(false);
        }

        private void AddRow(string csLabel, TextBox cBox, int nTop, string csFilter)
        {
            this.Controls.Add(new Label { Text = csLabel, Location = new Point(12, nTop + 3), AutoSize = true });
            cBox.Location = new Point(100, nTop);
            cBox.Size = new Size(csFilter == null ? 246 : 214, 20);
            this.Controls.Add(cBox);
            if (csFilter == null) return;
            var cBtn = new Button { Text = "...", Location = new Point(318, nTop - 1), Size = new Size(28, 22) };
            cBtn.Click += (s, e) =>
            {
                var ofd = new OpenFileDialog { Filter = csFilter };
                if (ofd.ShowDialog() == DialogResult.OK) cBox.Text = ofd.FileName;
            };
            this.Controls.Add(cBtn);
        }

        private void m_cBtnOK_Click(object sender, EventArgs e)
        {
            string csName = m_cTxtName.Text.Trim();
            string csImage = m_cTxtImage.Text.Trim();
            string csBlock = m_cTxtBlock.Text.Trim();
            if (csName.Length == 0)
                CsErrorStatus = "Inserire il nome della tipologia.";
            else if (m_cTipList.Any(t => t != m_cTipology && string.Equals(t.Name, csName, StringComparison.OrdinalIgnoreCase)))
                CsErrorStatus = "Esiste già una tipologia " + csName + ".";
            else if (csImage.Length > 0 && !File.Exists(csImage))
                CsErrorStatus = csImage + " non esiste.";
            else if (csBlock.Length > 0 && !File.Exists(csBlock))
                CsErrorStatus = csBlock + " non esiste.";
            else
            {
                CsErrorStatus = string.Empty;
                m_cTipology.Name = csName;
                m_cTipology.m_csDescr = m_cTxtDescr.Text;
                m_cTipology.m_csPathImg = csImage;
                m_cTipology.m_csPathBlock = csBlock;
                if (csImage.Length > 0) m_cTipology.ImageData = File.ReadAllBytes(csImage);
                if (csBlock.Length > 0) m_cTipology.CBlockData = File.ReadAllBytes(csBlock);
                this.DialogResult = DialogResult.OK;
                this.Close();
                return;
            }
            MessageBox.Show(CsErrorStatus);
        }
    }
}
