/*
 * Shows a fixed dialog where the user picks one point-cloud conversion or import operation. Each
 * button handler stores a numeric code in Action, and the caller reads it once the dialog returns.
 * Every button except btnClose has DialogResult.OK, so a click also ends a modal ShowDialog.
 * btnClose returns Cancel and leaves Action untouched, which is 0 by default.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ZenriTra.Dialogs
{
    public class AnpCloudIoOutDlg : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Button button1;
        private Button button2;
        private Button btnClose;
        private Button button3;
        private Button button4;
        private Button btnSimplyA;
        private Button btnLoadRcp;
        private Button btnLASe57;
        private NumericUpDown m_numDistSimp;
        private Label label1;
        private GroupBox m_grpMainMenu;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Button btnDestructuree57;
        private Button btnLoadPrje57;
        private Button btnAsc2Cloud;
        private Button btnLasPot;
        private Button PBSlamImport;

        /// <summary>
        /// Holds the code of the clicked button, from 1 to 12, one code per handler.
        /// </summary>
        public int Action { get; set; }
        /// <summary>
        /// Only btnSimplyA_Click sets this, so callers should read it only when Action is 5.
        /// </summary>
        public double CurValue { get; set; }

        public AnpCloudIoOutDlg()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Action = 1;
            Close();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Action = 2;
            Close();
        }

        private void button3_Click(object sender, EventArgs e)
        {
            Action = 3;
            Close();
        }

        private void button4_Click(object sender, EventArgs e)
        {
            Action = 4;
            Close();
        }

        private void btnSimplyA_Click(object sender, EventArgs e)
        {
            Action = 5;
            // The spinner's decimal becomes a double. The designer default is 0.03, the minimum is
            // 0.001 and the step is 0.05.
            CurValue = Convert.ToDouble(m_numDistSimp.Value);
            Close();
        }

        private void btnLoadRcp_Click(object sender, EventArgs e)
        {
            Action = 6;
            Close();
        }

        private void btnLASe57_Click(object sender, EventArgs e)
        {
            Action = 7;
            Close();
        }

        private void btnDestructuree57_Click(object sender, EventArgs e)
        {
            Action = 8;
            Close();
        }

        private void btnLoadPrje57_Click(object sender, EventArgs e)
        {
            Action = 9;
            Close();
        }

        private void btnAsc2Cloud_Click(object sender, EventArgs e)
        {
            Action = 10;
            Close();
        }

        private void btnLasPot_Click(object sender, EventArgs e)
        {
            // There is no Close call here, but the button's DialogResult.OK still closes a modal
            // dialog with Action set to 11.
            Action = 11;
        }

        private void AnpCloudIoOutDlg_Load(object sender, EventArgs e)
        {
        }

        private void PBSlamImport_Click(object sender, EventArgs e)
        {
            // As with btnLasPot, the OK DialogResult alone closes the dialog, leaving Action set
            // to 12.
            Action = 12;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpCloudIoOutDlg));

            button1 = new Button();
            button2 = new Button();
            btnClose = new Button();
            button3 = new Button();
            button4 = new Button();
            btnSimplyA = new Button();
            btnLoadRcp = new Button();
            btnLASe57 = new Button();
            m_numDistSimp = new NumericUpDown();
            label1 = new Label();
            m_grpMainMenu = new GroupBox();
            btnLasPot = new Button();
            btnAsc2Cloud = new Button();
            groupBox1 = new GroupBox();
            groupBox2 = new GroupBox();
            btnLoadPrje57 = new Button();
            btnDestructuree57 = new Button();
            PBSlamImport = new Button();

            ((System.ComponentModel.ISupportInitialize)m_numDistSimp).BeginInit();
            m_grpMainMenu.SuspendLayout();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            SuspendLayout();

            // button1
            button1.Image = Properties.AnpCustomResource.las_2_rcp;
            resources.ApplyResources(button1, "button1");
            button1.Name = "button1";
            button1.DialogResult = DialogResult.OK;
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(button1_Click);

            // button2
            button2.Image = Properties.AnpCustomResource.e57_2_las;
            resources.ApplyResources(button2, "button2");
            button2.Name = "button2";
            button2.DialogResult = DialogResult.OK;
            button2.UseVisualStyleBackColor = true;
            button2.Click += new EventHandler(button2_Click);

            // btnClose
            btnClose.Image = Properties.AnpCustomResource.annulla_321;
            resources.ApplyResources(btnClose, "btnClose");
            btnClose.Name = "btnClose";
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.UseVisualStyleBackColor = true;

            // button3
            button3.Image = Properties.AnpCustomResource.xyz_2_las;
            resources.ApplyResources(button3, "button3");
            button3.Name = "button3";
            button3.DialogResult = DialogResult.OK;
            button3.UseVisualStyleBackColor = true;
            button3.Click += new EventHandler(button3_Click);

            // button4
            button4.Image = Properties.AnpCustomResource.xyz_2_rcp;
            resources.ApplyResources(button4, "button4");
            button4.Name = "button4";
            button4.DialogResult = DialogResult.OK;
            button4.UseVisualStyleBackColor = true;
            button4.Click += new EventHandler(button4_Click);

            // btnSimplyA
            btnSimplyA.Image = Properties.AnpCustomResource.e57_2_e57S;
            resources.ApplyResources(btnSimplyA, "btnSimplyA");
            btnSimplyA.Name = "btnSimplyA";
            btnSimplyA.DialogResult = DialogResult.OK;
            btnSimplyA.UseVisualStyleBackColor = true;
            btnSimplyA.Click += new EventHandler(btnSimplyA_Click);

            // btnLoadRcp
            resources.ApplyResources(btnLoadRcp, "btnLoadRcp");
            btnLoadRcp.Name = "btnLoadRcp";
            btnLoadRcp.DialogResult = DialogResult.OK;
            btnLoadRcp.UseVisualStyleBackColor = true;
            btnLoadRcp.Click += new EventHandler(btnLoadRcp_Click);

            // btnLASe57
            btnLASe57.Image = Properties.AnpCustomResource.las_2_e57;
            resources.ApplyResources(btnLASe57, "btnLASe57");
            btnLASe57.Name = "btnLASe57";
            btnLASe57.DialogResult = DialogResult.OK;
            btnLASe57.UseVisualStyleBackColor = true;
            btnLASe57.Click += new EventHandler(btnLASe57_Click);

            // m_numDistSimp
            m_numDistSimp.DecimalPlaces = 3;
            resources.ApplyResources(m_numDistSimp, "m_numDistSimp");
            m_numDistSimp.Increment = new decimal(new int[] { 5, 0, 0, 131072 });
            m_numDistSimp.Minimum = new decimal(new int[] { 1, 0, 0, 196608 });
            m_numDistSimp.Name = "m_numDistSimp";
            m_numDistSimp.Value = new decimal(new int[] { 3, 0, 0, 131072 });

            // label1
            resources.ApplyResources(label1, "label1");
            label1.ForeColor = Color.DimGray;
            label1.Name = "label1";

            // m_grpMainMenu
            m_grpMainMenu.Controls.Add(btnLasPot);
            m_grpMainMenu.Controls.Add(btnAsc2Cloud);
            m_grpMainMenu.Controls.Add(button1);
            m_grpMainMenu.Controls.Add(button4);
            resources.ApplyResources(m_grpMainMenu, "m_grpMainMenu");
            m_grpMainMenu.Name = "m_grpMainMenu";
            m_grpMainMenu.TabStop = false;

            // btnLasPot
            btnLasPot.DialogResult = DialogResult.OK;
            resources.ApplyResources(btnLasPot, "btnLasPot");
            btnLasPot.Name = "btnLasPot";
            btnLasPot.UseVisualStyleBackColor = true;
            btnLasPot.Click += new EventHandler(btnLasPot_Click);

            // btnAsc2Cloud
            btnAsc2Cloud.Image = Properties.AnpCustomResource.asc_2_rcp;
            btnAsc2Cloud.DialogResult = DialogResult.OK;
            resources.ApplyResources(btnAsc2Cloud, "btnAsc2Cloud");
            btnAsc2Cloud.Name = "btnAsc2Cloud";
            btnAsc2Cloud.UseVisualStyleBackColor = true;
            btnAsc2Cloud.Click += new EventHandler(btnAsc2Cloud_Click);

            // groupBox1
            groupBox1.Controls.Add(button3);
            groupBox1.Controls.Add(button2);
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;

            // groupBox2
            groupBox2.Controls.Add(btnLoadPrje57);
            groupBox2.Controls.Add(btnDestructuree57);
            groupBox2.Controls.Add(btnLASe57);
            groupBox2.Controls.Add(btnSimplyA);
            groupBox2.Controls.Add(m_numDistSimp);
            groupBox2.Controls.Add(label1);
            resources.ApplyResources(groupBox2, "groupBox2");
            groupBox2.Name = "groupBox2";
            groupBox2.TabStop = false;

            // btnLoadPrje57
            btnLoadPrje57.DialogResult = DialogResult.OK;
            resources.ApplyResources(btnLoadPrje57, "btnLoadPrje57");
            btnLoadPrje57.Image = Properties.AnpCustomResource.contorni_321;
            btnLoadPrje57.Name = "btnLoadPrje57";
            btnLoadPrje57.UseVisualStyleBackColor = true;
            btnLoadPrje57.Click += new EventHandler(btnLoadPrje57_Click);

            // btnDestructuree57
            btnDestructuree57.DialogResult = DialogResult.OK;
            resources.ApplyResources(btnDestructuree57, "btnDestructuree57");
            btnDestructuree57.Image = Properties.AnpCustomResource.ICO_Nuvola_47x47;
            btnDestructuree57.Name = "btnDestructuree57";
            btnDestructuree57.UseVisualStyleBackColor = true;
            btnDestructuree57.Click += new EventHandler(btnDestructuree57_Click);

            // PBSlamImport
            PBSlamImport.DialogResult = DialogResult.OK;
            resources.ApplyResources(PBSlamImport, "PBSlamImport");
            PBSlamImport.Name = "PBSlamImport";
            PBSlamImport.UseVisualStyleBackColor = true;
            PBSlamImport.Click += new EventHandler(PBSlamImport_Click);

            // Form
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(PBSlamImport);
            Controls.Add(groupBox2);
            Controls.Add(groupBox1);
            Controls.Add(m_grpMainMenu);
            Controls.Add(btnLoadRcp);
            Controls.Add(btnClose);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AnpCloudIoOutDlg";
            ShowIcon = false;
            Load += new EventHandler(AnpCloudIoOutDlg_Load);
            ((System.ComponentModel.ISupportInitialize)m_numDistSimp).EndInit();
            m_grpMainMenu.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ResumeLayout(false);
        }
    }
}
