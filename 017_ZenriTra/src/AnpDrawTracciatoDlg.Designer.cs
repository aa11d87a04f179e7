using System.ComponentModel;
using System.Windows.Forms;
using Properties = ZenriTra.Properties;

namespace ZenriTra
{
    partial class AnpDrawTracciatoDlg
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private IContainer components = null;

        private NumericUpDown m_NumRaggio;

        private Label label7;

        private LinkLabel m_cLblSelPoint;

        private Button m_cBtnSelPoint;

        private Label label3;

        private GroupBox groupBox1;

        private ComboBox m_cmbModelli;

        private Label label4;

        private Label m_lblTitolo;

        private NumericUpDown m_numIntQuota;

        private Label label5;

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_NumRaggio = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.m_cLblSelPoint = new System.Windows.Forms.LinkLabel();
            this.m_cBtnSelPoint = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_cmbModelli = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_numIntQuota = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumRaggio)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numIntQuota)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnCancel
            // 
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpDrawTracciatoDlg));
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_NumRaggio
            // 
            resources.ApplyResources(this.m_NumRaggio, "m_NumRaggio");
            this.m_NumRaggio.DecimalPlaces = 2;
            this.m_NumRaggio.ForeColor = System.Drawing.Color.Black;
            this.m_NumRaggio.InterceptArrowKeys = false;
            this.m_NumRaggio.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_NumRaggio.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_NumRaggio.Name = "m_NumRaggio";
            this.m_NumRaggio.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // m_cLblSelPoint
            // 
            resources.ApplyResources(this.m_cLblSelPoint, "m_cLblSelPoint");
            this.m_cLblSelPoint.DisabledLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_cLblSelPoint.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_cLblSelPoint.Name = "m_cLblSelPoint";
            this.m_cLblSelPoint.TabStop = true;
            this.m_cLblSelPoint.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLblSelPoint_LinkClicked);
            // 
            // m_cBtnSelPoint
            // 
            resources.ApplyResources(this.m_cBtnSelPoint, "m_cBtnSelPoint");
            this.m_cBtnSelPoint.Name = "m_cBtnSelPoint";
            this.m_cBtnSelPoint.UseVisualStyleBackColor = true;
            this.m_cBtnSelPoint.Click += new System.EventHandler(this.m_cBtnSelPoint_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.m_cBtnSelPoint);
            this.groupBox1.Controls.Add(this.m_cLblSelPoint);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_cmbModelli
            // 
            resources.ApplyResources(this.m_cmbModelli, "m_cmbModelli");
            this.m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModelli.FormattingEnabled = true;
            this.m_cmbModelli.Name = "m_cmbModelli";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_numIntQuota
            // 
            resources.ApplyResources(this.m_numIntQuota, "m_numIntQuota");
            this.m_numIntQuota.DecimalPlaces = 2;
            this.m_numIntQuota.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_numIntQuota.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            this.m_numIntQuota.Name = "m_numIntQuota";
            this.m_numIntQuota.Value = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // AnpDrawTracciatoDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_numIntQuota);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(this.m_cmbModelli);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_NumRaggio);
            this.Controls.Add(this.label7);
            this.Name = "AnpDrawTracciatoDlg";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.AnpDrawTracciato_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_NumRaggio)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numIntQuota)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
