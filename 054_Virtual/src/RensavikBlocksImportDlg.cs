/*
 * Shows a modal dialog that imports a 3D block into the blocks archive under
 * RensavikCommon.BlocksFolderPath. The user enters a name, picks a category and chooses a required
 * 3ds file, with an optional dwg and preview image. The browse buttons share one open-file dialog
 * and only fill read-only text boxes. On OK the inputs are checked in a fixed order, then
 * ImportBlock copies the files into a new "$3DS$_" folder. On success it stores BlockName and
 * BlockFolder for the caller to read once the dialog returns DialogResult.OK.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace Virtual
{
    public class RensavikBlocksImportDlg : System.Windows.Forms.Form
    {
        #region Dichiarazioni
        /// <summary>
        /// Holds designer components; Dispose releases it only when disposing and the container was
        /// created.
        /// </summary>
        private System.ComponentModel.IContainer components;
        #endregion
        #region Dichiarazioni controlli
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.TextBox m_TxtName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox m_txtFileDwg;
        private System.Windows.Forms.TextBox m_txtImgPreview;
        private System.Windows.Forms.TextBox m_txtFile3ds;
        private System.Windows.Forms.Label m_lblCategoria;
        /// <summary>
        /// Set to DropDownList, so the only values are the resource-loaded items, and the selected
        /// item's text becomes a folder name on disk.
        /// </summary>
        private System.Windows.Forms.ComboBox m_cmbCategorie;
        /// <summary>
        /// Shared by the three browse buttons, which is why each click handler sets its own Filter
        /// before showing it.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog m_cOpenFileDialog;
        #endregion

        #region Dispose
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RensavikBlocksImportDlg));
            this.panel5 = new System.Windows.Forms.Panel();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_TxtName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.m_txtFileDwg = new System.Windows.Forms.TextBox();
            this.m_txtImgPreview = new System.Windows.Forms.TextBox();
            this.m_txtFile3ds = new System.Windows.Forms.TextBox();
            this.m_lblCategoria = new System.Windows.Forms.Label();
            this.m_cmbCategorie = new System.Windows.Forms.ComboBox();
            this.m_cOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            System.Windows.Forms.Button m_btnOk;
            System.Windows.Forms.Button m_btnCancel;
            System.Windows.Forms.Button m_btnSelect3ds;
            System.Windows.Forms.Button m_btnSelectDwg;
            System.Windows.Forms.Button m_btnSelectPreview;
            m_btnOk = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            m_btnSelect3ds = new System.Windows.Forms.Button();
            m_btnSelectDwg = new System.Windows.Forms.Button();
            m_btnSelectPreview = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_btnSelect3ds
            // 
            m_btnSelect3ds.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            resources.ApplyResources(m_btnSelect3ds, "m_btnSelect3ds");
            m_btnSelect3ds.Name = "m_btnSelect3ds";
            m_btnSelect3ds.UseVisualStyleBackColor = true;
            m_btnSelect3ds.Click += new System.EventHandler(this.m_btnSelect3ds_Click);
            // 
            // m_btnSelectDwg
            // 
            m_btnSelectDwg.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            resources.ApplyResources(m_btnSelectDwg, "m_btnSelectDwg");
            m_btnSelectDwg.Name = "m_btnSelectDwg";
            m_btnSelectDwg.UseVisualStyleBackColor = true;
            m_btnSelectDwg.Click += new System.EventHandler(this.m_btnSelectDwg_Click);
            // 
            // m_btnSelectPreview
            // 
            m_btnSelectPreview.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            resources.ApplyResources(m_btnSelectPreview, "m_btnSelectPreview");
            m_btnSelectPreview.Name = "m_btnSelectPreview";
            m_btnSelectPreview.UseVisualStyleBackColor = true;
            m_btnSelectPreview.Click += new System.EventHandler(this.m_btnSelectPreview_Click);
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_TxtName
            // 
            this.m_TxtName.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.m_TxtName, "m_TxtName");
            this.m_TxtName.Name = "m_TxtName";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // m_txtFileDwg
            // 
            this.m_txtFileDwg.BackColor = System.Drawing.Color.WhiteSmoke;
            this.m_txtFileDwg.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.m_txtFileDwg, "m_txtFileDwg");
            this.m_txtFileDwg.Name = "m_txtFileDwg";
            this.m_txtFileDwg.ReadOnly = true;
            // 
            // m_txtImgPreview
            // 
            this.m_txtImgPreview.BackColor = System.Drawing.Color.WhiteSmoke;
            this.m_txtImgPreview.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.m_txtImgPreview, "m_txtImgPreview");
            this.m_txtImgPreview.Name = "m_txtImgPreview";
            this.m_txtImgPreview.ReadOnly = true;
            // 
            // m_txtFile3ds
            // 
            this.m_txtFile3ds.BackColor = System.Drawing.Color.WhiteSmoke;
            this.m_txtFile3ds.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.m_txtFile3ds, "m_txtFile3ds");
            this.m_txtFile3ds.Name = "m_txtFile3ds";
            this.m_txtFile3ds.ReadOnly = true;
            // 
            // m_lblCategoria
            // 
            resources.ApplyResources(this.m_lblCategoria, "m_lblCategoria");
            this.m_lblCategoria.ForeColor = System.Drawing.Color.Black;
            this.m_lblCategoria.Name = "m_lblCategoria";
            // 
            // m_cmbCategorie
            // 
            this.m_cmbCategorie.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbCategorie.FormattingEnabled = true;
            this.m_cmbCategorie.Items.AddRange(new object[] {
            resources.GetString("m_cmbCategorie.Items"),
            resources.GetString("m_cmbCategorie.Items1"),
            resources.GetString("m_cmbCategorie.Items2"),
            resources.GetString("m_cmbCategorie.Items3"),
            resources.GetString("m_cmbCategorie.Items4"),
            resources.GetString("m_cmbCategorie.Items5"),
            resources.GetString("m_cmbCategorie.Items6"),
            resources.GetString("m_cmbCategorie.Items7")});
            resources.ApplyResources(this.m_cmbCategorie, "m_cmbCategorie");
            this.m_cmbCategorie.Name = "m_cmbCategorie";
            // 
            // m_cOpenFileDialog
            // 
            this.m_cOpenFileDialog.FileName = "openFileDialog1";
            // 
            // RensavikBlocksImportDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_cmbCategorie);
            this.Controls.Add(this.m_lblCategoria);
            this.Controls.Add(m_btnSelectPreview);
            this.Controls.Add(m_btnSelectDwg);
            this.Controls.Add(m_btnSelect3ds);
            this.Controls.Add(this.m_txtFile3ds);
            this.Controls.Add(this.m_txtImgPreview);
            this.Controls.Add(this.m_txtFileDwg);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_TxtName);
            this.Controls.Add(this.label1);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.m_lblTitolo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RensavikBlocksImportDlg";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Filled by ImportBlock only after a successful import.
        /// </summary>
        private string m_csBlockName;
        /// <summary>
        /// Holds just the category folder's own name, not a full path.
        /// </summary>
        private string m_csBlockFolder;

        public string BlockName
        {
            set { m_csBlockName = value; }
            get { return m_csBlockName; }
        }

        public string BlockFolder
        {
            set { m_csBlockFolder = value; }
            get { return m_csBlockFolder; }
        }

        public RensavikBlocksImportDlg()
        {
            InitializeComponent();
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            //nome blocco
            string csName = m_TxtName.Text;
            // Only empty text is rejected; a name of spaces passes and is used as a folder and
            // file name as is.
            if (string.IsNullOrEmpty(csName))
            {
                MessageBox.Show(RensavikCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            
            //categoria blocco
            if (m_cmbCategorie.SelectedIndex == -1)
            {
                MessageBox.Show(RensavikCustomResource.msgCategoryRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            
            // Safe to dereference because the index check above guarantees an item is selected.
            string csCategory = m_cmbCategorie.SelectedItem.ToString();
	
            //blocco gia' esiste?
            bool bFound = this.VerifyBlockExist(csName, csCategory);
            // The duplicate check runs before the 3ds check, so an existing name is reported even
            // when no file was chosen.
            if (bFound)
            {
                MessageBox.Show(RensavikCustomResource.msgBlockNameExist, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            
            //file 3ds
            string csFile3ds = m_txtFile3ds.Text;
            if (string.IsNullOrEmpty(csFile3ds))
            {
                MessageBox.Show(RensavikCustomResource.msgFile3dsRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            
            // The dwg and preview paths may be empty; ImportBlock then finds no such file and
            // skips or substitutes them.
            string csFileDwg = m_txtFileDwg.Text;
            string csImgPreview = m_txtImgPreview.Text;

            //importa blocco
            bool bOk = this.ImportBlock(csName, csCategory, csFile3ds, csFileDwg, csImgPreview);
            // On failure the dialog stays open so the user can change the inputs and retry.
            if (!bOk) return;
            
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
	
        //----controllo se blocco e' gia' stato importato---------------------------
        //nel caso restituisce true
        private bool VerifyBlockExist(string csName, string csCategory)
        {	
            // The folder name is built from the block name. For example, name "Sedia" in category
            // "Arredi" is looked for as BlocksFolderPath\Arredi\$3DS$_Sedia.
            csName = "$3DS$_" + csName;
            string csDir = RensavikCommon.BlocksFolderPath;
            csDir = csDir + "\\" + csCategory;

            // A category with no folder yet cannot contain the block.
            if (!Directory.Exists(csDir)) return false;

            string[] vSubDir = Directory.GetDirectories(csDir);
            foreach (string csSubDir in vSubDir)
            {
                string cs = Path.GetFileName(csSubDir);
                // Matching ignores case, so "$3DS$_sedia" counts as a duplicate of "$3DS$_Sedia".
                if (cs.ToUpper() == csName.ToUpper()) return true;
            }

            return false;
        }

        //---- importazione blocco--------------------------
        private bool ImportBlock(string csName, string csCategory, string csFile3ds, string csFileDwg, string csImgPreview)
        {
            // Any I/O exception is shown to the user and reported as false. Files and folders
            // created before the exception stay on disk.
            try
            {
			    //cartella in archivio
			    string csDir = RensavikCommon.BlocksFolderPath;
			    csDir = csDir + "\\" + csCategory;
			    if (!Directory.Exists(csDir)) Directory.CreateDirectory(csDir);

                //crea cartella blocco
                string csBlockDir = csDir + "\\$3DS$_" + csName;
                // Has no effect if the folder already exists, but the file copies below do not
                // overwrite, so an existing target file throws.
                Directory.CreateDirectory(csBlockDir);

                //crea file 3ds del blocco
                string csFileTo = csBlockDir + "\\" + csName + ".1.3DS";
                // Without a readable 3ds source the import returns false without a message.
                // Example: "Sedia" becomes "$3DS$_Sedia\Sedia.1.3DS".
                if (File.Exists(csFile3ds))
                    File.Copy(csFile3ds, csFileTo);
                else
                    return false;
                
                //cerca e copia eventuali immagini nella cartella del 3ds
                string csFilesDir = Path.GetDirectoryName(csFile3ds);
                // Copies image files found next to the 3ds file, such as textures it may
                // reference, into the block folder.
                string[] vExt = { "*.JPG", "*.JPEG", "*.BMP", "*.PNG", "*.GIF", "*.TIF" };
                foreach (string csExt in vExt)
                {
                    string[] vFiles = Directory.GetFiles(csFilesDir, csExt);
                    foreach (string csFileFrom in vFiles)
                    {
                        // Each image copy is isolated so one failing file, for example one already
                        // present, does not abort the import.
                        try
                        {
                            string cs = Path.GetFileName(csFileFrom);
                            File.Copy(csFileFrom, csBlockDir + "\\" + cs);
                        }
                        catch { }
                    }
                }

                //crea file dwg del blocco
                csFileTo = csBlockDir + "\\" + csName + ".1.DWG";
                // Without a chosen dwg, the common empty block file is copied in its place; if
                // that is also missing, the block gets no dwg.
                if (File.Exists(csFileDwg))
                    File.Copy(csFileDwg, csFileTo);
                else if (File.Exists(RensavikCommon.BlockEmptyPathName))
                    File.Copy(RensavikCommon.BlockEmptyPathName, csFileTo);
                
                //crea file immagine
                csFileTo = csBlockDir + "\\" + csName + ".preview.jpg";
                // The preview always gets a ".jpg" name whatever format was selected; the file
                // content is copied unchanged.
                if (File.Exists(csImgPreview))
                    File.Copy(csImgPreview, csFileTo);

                m_csBlockName = csName;
                // Takes the last segment of the category path, so "...\Arredi" gives "Arredi".
                string csCategoryFolder = Path.GetFileName(csDir);
                m_csBlockFolder = csCategoryFolder;

                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
        }
	
        private void m_btnSelect3ds_Click(object sender, EventArgs e)
        {
            // Makes the file dialog reject names of files that do not exist, so the text box only
            // receives existing paths.
            m_cOpenFileDialog.CheckFileExists = true;
            m_cOpenFileDialog.Filter = "3ds files (*.3ds)|*.3ds";

            if (m_cOpenFileDialog.ShowDialog() == DialogResult.OK)
                m_txtFile3ds.Text = m_cOpenFileDialog.FileName;
        }

        private void m_btnSelectDwg_Click(object sender, EventArgs e)
        {
            m_cOpenFileDialog.CheckFileExists = true;
            m_cOpenFileDialog.Filter = "Dwg files (*.dwg)|*.dwg";

            if (m_cOpenFileDialog.ShowDialog() == DialogResult.OK)
                m_txtFileDwg.Text = m_cOpenFileDialog.FileName;
        }

        private void m_btnSelectPreview_Click(object sender, EventArgs e)
        {
            m_cOpenFileDialog.CheckFileExists = true;
            m_cOpenFileDialog.Filter = "Image format|*.bmp;*.jpg;*.png;*.tif";
            
            if (m_cOpenFileDialog.ShowDialog() == DialogResult.OK)
                m_txtImgPreview.Text = m_cOpenFileDialog.FileName;
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            // Same result as the DialogResult set on the Cancel button in the designer.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
