/*
 * Edits an AnpCode in place. The constructor fills the fields from the code, and OK writes the
 * name and description back, then copies or deletes the drawing file through AnpCodesMng. The path
 * box shows only a file name, while its Tag holds the full path picked in this session, which lets
 * OK tell a new pick from the existing block.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZenriTra.Properties;

namespace ZenriTra {
    public class AnpCodePropDlg : AnpBaseDlg {
        private AnpCode m_cCode;
        private IContainer components;
        private Label label1;
        private TextBox m_txtGroupName;
        private Label label2;
        private TextBox m_txtCodeName;
        private Label label3;
        private TextBox m_txtDescription;
        private Label label4;
        private TextBox m_txtPathDwg;
        private Label m_lblTitolo;
        private OpenFileDialog openFileDialog1;

        public AnpCodePropDlg(AnpCode cCode) {
            InitializeComponent();
            m_txtGroupName.Text = cCode.Group;
            m_txtCodeName.Text = cCode.Name;
            m_txtDescription.Text = cCode.Description;
            m_txtPathDwg.Text = cCode.DwgBlockName;
            m_cCode = cCode;
        }

        void m_btnOk_Click(object sender, EventArgs e) {
            string csCodeName = m_txtCodeName.Text;
            string csDescription = m_txtDescription.Text;
            string csPathDwg = m_txtPathDwg.Text;
            if(string.IsNullOrEmpty(csCodeName)) {
                MessageBox.Show(AnpCustomResource.msgCodeNameRequered);
                return;
            }
            // Nothing is written to the caller's object until the name passes the check, so Cancel
            // leaves it unchanged.
            m_cCode.Name = csCodeName;
            m_cCode.Description = csDescription;
            // Tag is non-null only after a file was picked. SaveFileDwg then receives the current
            // block name by ref and may return a different one, which replaces it.
            string csOriDwgFile = m_txtPathDwg.Tag as string;
            if(csOriDwgFile != null) {
                //Eseguo copia file immagine a codici
                string csDwgBlockName = m_cCode.DwgBlockName;
                AnpCodesMng.SaveFileDwg(csOriDwgFile, ref csDwgBlockName);
                m_cCode.DwgBlockName = csDwgBlockName;
            }
            else if(string.IsNullOrEmpty(csPathDwg) && !string.IsNullOrEmpty(m_cCode.DwgBlockName)) {
                //elimino il blocco
                AnpCodesMng.DeleteFileDwg(m_cCode.DwgBlockName);
                // This is reached only when the delete button cleared the text and the code had a
                // block. Clearing the name keeps the code from pointing at the block just passed
                // to DeleteFileDwg.
                m_cCode.DwgBlockName = "";
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        void m_btnSelectFile_Click(object sender, EventArgs e) {
            if(openFileDialog1.ShowDialog(this) == DialogResult.Cancel) return;
            string csFilePath = openFileDialog1.FileName;
            // For example, picking C:\dwg\A1.dwg shows A1.dwg, while Tag keeps the full path for
            // the copy made on OK.
            m_txtPathDwg.Text = System.IO.Path.GetFileName(csFilePath);
            m_txtPathDwg.Tag = csFilePath;
        }

        private void m_btnDelImage_Click(object sender, EventArgs e) {
            m_txtPathDwg.Text = "";
            m_txtPathDwg.Tag = null;
        }

        protected override void Dispose(bool disposing) {
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpCodePropDlg));
            label1 = new Label();
            m_txtGroupName = new TextBox();
            label2 = new Label();
            m_txtCodeName = new TextBox();
            label3 = new Label();
            m_txtDescription = new TextBox();
            label4 = new Label();
            m_txtPathDwg = new TextBox();
            m_lblTitolo = new Label();
            openFileDialog1 = new OpenFileDialog();
            Button m_btnOk = new Button();
            Button m_btnCancel = new Button();
            Button m_btnSelectFile = new Button();
            Button m_btnDelImage = new Button();
            SuspendLayout();
            // m_btnOk
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new EventHandler(m_btnOk_Click);
            // m_btnCancel
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnCancel.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // m_btnSelectFile
            m_btnSelectFile.ForeColor = Color.FromArgb(77, 77, 77);
            resources.ApplyResources(m_btnSelectFile, "m_btnSelectFile");
            m_btnSelectFile.Name = "m_btnSelectFile";
            m_btnSelectFile.UseVisualStyleBackColor = true;
            m_btnSelectFile.Click += new EventHandler(m_btnSelectFile_Click);
            // m_btnDelImage
            m_btnDelImage.ForeColor = Color.FromArgb(77, 77, 77);
            resources.ApplyResources(m_btnDelImage, "m_btnDelImage");
            m_btnDelImage.Name = "m_btnDelImage";
            m_btnDelImage.UseVisualStyleBackColor = true;
            m_btnDelImage.Click += new EventHandler(m_btnDelImage_Click);
            // label1
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // m_txtGroupName
            m_txtGroupName.BackColor = Color.LightGray;
            resources.ApplyResources(m_txtGroupName, "m_txtGroupName");
            m_txtGroupName.Name = "m_txtGroupName";
            // label2
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // m_txtCodeName
            m_txtCodeName.BackColor = Color.White;
            resources.ApplyResources(m_txtCodeName, "m_txtCodeName");
            m_txtCodeName.Name = "m_txtCodeName";
            // label3
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // m_txtDescription
            m_txtDescription.BackColor = Color.White;
            resources.ApplyResources(m_txtDescription, "m_txtDescription");
            m_txtDescription.Name = "m_txtDescription";
            // label4
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // m_txtPathDwg
            m_txtPathDwg.BackColor = Color.LightGray;
            resources.ApplyResources(m_txtPathDwg, "m_txtPathDwg");
            m_txtPathDwg.Name = "m_txtPathDwg";
            // m_lblTitolo
            resources.ApplyResources(m_lblTitolo, "m_lblTitolo");
            m_lblTitolo.ForeColor = Color.DimGray;
            m_lblTitolo.Name = "m_lblTitolo";
            // openFileDialog1
            openFileDialog1.FileName = "openFileDialog1";
            resources.ApplyResources(openFileDialog1, "openFileDialog1");
            // AnpCodePropDlg
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_btnCancel;
            Controls.Add(m_btnDelImage);
            Controls.Add(m_lblTitolo);
            Controls.Add(m_btnSelectFile);
            Controls.Add(label4);
            Controls.Add(m_txtPathDwg);
            Controls.Add(label3);
            Controls.Add(m_txtDescription);
            Controls.Add(label2);
            Controls.Add(m_txtCodeName);
            Controls.Add(label1);
            Controls.Add(m_txtGroupName);
            Controls.Add(m_btnOk);
            Controls.Add(m_btnCancel);
            Name = "AnpCodePropDlg";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
