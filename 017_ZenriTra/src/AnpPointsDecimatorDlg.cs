/*
 * Modal dialog that gathers the inputs for point decimation: a data file path, a file format and a
 * minimum distance. The caller reads the public FilePath and DistMin after ShowDialog returns OK.
 * DistMin is written only by the OK handler, so after Cancel it does not hold the spinner's value.
 * Picking a format also writes a shared application setting and turns on or off the button that
 * opens the user-format dialog.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace ZenriTra
{
    public class AnpPointsDecimatorDlg : AnpBaseDlg
    {
        public double DistMin;
        /// <summary>
        /// Starts empty and is set only by the file picker, and the OK handler refuses to close
        /// while it is still empty.
        /// </summary>
        public string FilePath = "";
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown m_numDistMin;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button m_btnSelUserFormat;
        private System.Windows.Forms.Button m_btnSelFile;
        private ComboBox m_cmbFormatFile;
        private Label label4;
        private System.ComponentModel.IContainer components;

        public AnpPointsDecimatorDlg()
        {
            InitializeComponent();
        }

        private void m_btnSelUserFormat_Click(object sender, EventArgs e)
        {
            // Open Format Dlg
            AnpPointsUserFormatDlg cPointsUserFormatDlg = new ZenriTra.AnpPointsUserFormatDlg();
            cPointsUserFormatDlg.ShowDialog(this);
        }

        private void m_btnSelFile_Click(object sender, EventArgs e)
        {
            var dlg = new OpenFileDialog
            {
                Filter = "File Dati (*.txt, *.dat, *.xyz, *.csv)|*.txt;*.dat;*.xyz;*.csv"
            };

            var dr = dlg.ShowDialog(this);

            // Cancelling the picker keeps whatever path was chosen earlier, so a second Browse
            // that is cancelled does not clear the first choice.
            if (dr == DialogResult.Cancel) return;

            this.FilePath = dlg.FileName;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(FilePath))
            {
                System.Windows.Forms.MessageBox.Show(Properties.AnpCustomResource.msgFileNotSelect);
                return;
            }

            if (string.IsNullOrEmpty(m_cmbFormatFile.Text))
            {
                System.Windows.Forms.MessageBox.Show(Properties.AnpCustomResource.msgFileFormatNotSel);
                return;
            }

            // Copied only after both checks pass, so DistMin reflects the spinner only on an
            // accepted dialog. For example, a spinner value of 2.5 becomes the double 2.5.
            DistMin = (double)m_numDistMin.Value;

            DialogResult = DialogResult.OK;
            this.Close();
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void m_cmbFormatFile_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the ASC choice is persisted with Save, and it disables the user-format button.
            // Any other choice clears the setting in memory without saving it and re-enables the
            // button, so a user format can be defined.
            if (m_cmbFormatFile.Text == "ASC")
            {
                Settings.Default.g_csFormatoFile = "ASC";
                //Save the setting changes to the file
                Settings.Default.Save();
                m_btnSelUserFormat.Enabled = false;
            }
            else
            {
                Settings.Default.g_csFormatoFile = "";
                m_btnSelUserFormat.Enabled = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.Windows.Forms.Label m_lblTitolo;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpPointsDecimatorDlg));
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.m_numDistMin = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_btnSelUserFormat = new System.Windows.Forms.Button();
            this.m_btnSelFile = new System.Windows.Forms.Button();
            this.m_cmbFormatFile = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            m_lblTitolo = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_numDistMin)).BeginInit();
            this.SuspendLayout();
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(m_lblTitolo, "m_lblTitolo");
            m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_btnOk
            // 
            resources.ApplyResources(this.m_btnOk, "m_btnOk");
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // m_numDistMin
            // 
            this.m_numDistMin.DecimalPlaces = 1;
            this.m_numDistMin.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.m_numDistMin, "m_numDistMin");
            this.m_numDistMin.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_numDistMin.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.m_numDistMin.Name = "m_numDistMin";
            this.m_numDistMin.Value = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.DimGray;
            this.label3.Name = "label3";
            // 
            // m_btnSelUserFormat
            // 
            resources.ApplyResources(this.m_btnSelUserFormat, "m_btnSelUserFormat");
            this.m_btnSelUserFormat.Name = "m_btnSelUserFormat";
            this.m_btnSelUserFormat.UseVisualStyleBackColor = true;
            this.m_btnSelUserFormat.Click += new System.EventHandler(this.m_btnSelUserFormat_Click);
            // 
            // m_btnSelFile
            // 
            resources.ApplyResources(this.m_btnSelFile, "m_btnSelFile");
            this.m_btnSelFile.Name = "m_btnSelFile";
            this.m_btnSelFile.UseVisualStyleBackColor = true;
            this.m_btnSelFile.Click += new System.EventHandler(this.m_btnSelFile_Click);
            // 
            // m_cmbFormatFile
            // 
            this.m_cmbFormatFile.DisplayMember = "PNEZ";
            this.m_cmbFormatFile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbFormatFile.FormattingEnabled = true;
            this.m_cmbFormatFile.Items.AddRange(new object[] {
            resources.GetString("m_cmbFormatFile.Items"),
            resources.GetString("m_cmbFormatFile.Items1")});
            resources.ApplyResources(this.m_cmbFormatFile, "m_cmbFormatFile");
            this.m_cmbFormatFile.Name = "m_cmbFormatFile";
            this.m_cmbFormatFile.SelectedIndexChanged += new System.EventHandler(this.m_cmbFormatFile_SelectedIndexChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.DimGray;
            this.label4.Name = "label4";
            // 
            // AnpPointsDecimatorDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label4);
            this.Controls.Add(this.m_cmbFormatFile);
            this.Controls.Add(this.m_btnSelFile);
            this.Controls.Add(this.m_btnSelUserFormat);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_numDistMin);
            this.Controls.Add(this.label1);
            this.Controls.Add(m_lblTitolo);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.Name = "AnpPointsDecimatorDlg";
            ((System.ComponentModel.ISupportInitialize)(this.m_numDistMin)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
