/*
 * A modal dialog that records which surface operation the user picked and the numbers it needs,
 * then closes so the caller can read them. Each action button handler stores a code in Action,
 * copies its matching NumericUpDown value into CurValue, CurValue1/CurValue2 or StepProjector,
 * sets DialogResult to OK and closes. Properties that an action does not set keep their earlier
 * values. Help buttons pass a fixed help address to AnpCommon.GoToUrl and leave the dialog open.
 */
namespace ZenriTra.Dialogs.Superfici {
    using System;
    using System.Windows.Forms;
    using ZenriTra.Properties;

    public class AnpSurfaceToolsDlg : Form {
        private System.ComponentModel.IContainer components;
        private Button btnReshape;
        private Button btnSmooth;
        private NumericUpDown m_numDistSimp;
        private Button btnHelpReshape;
        private Button bthHelpSmooth;
        // contorna
        private Button btnContour;
        private NumericUpDown numericUpDown1;
        private NumericUpDown numericUpDown2;
        private Label label1;
        private Label label2;
        private Button m_btnCancel;
        private Button button1;
        private Button btnExportSurface;
        private Button msgCount;
        private Button btnProject;
        private NumericUpDown numProj;
        private Button button2;
        private Button btnLbl3Help;
        private Button btnImportSurface;

        // ------------------ PUBLIC PROPERTIES ------------------ //
        public double StepProjector { get; private set; }

        /// <summary>
        /// 0 = nessuna azione, 1 = Reshape, 2 = Smooth, 3 = Contorna, 5 = Export, 7 = Proietta, 8 = Import
        /// </summary>
        public int Action { get; set; }
        public int CurValue { get; set; }
        public double CurValue1 { get; set; }
        public double CurValue2 { get; set; }

        public AnpSurfaceToolsDlg() {
            // Must run first: the button fields are null until InitializeComponent creates them,
            // and the texts set below replace those that ApplyResources gave.
            InitializeComponent();

            // Assegna testo ai pulsanti Action Reshape e Smooth
            btnReshape.Text = AnpCustomResource.m_mnuSurfReshape;
            btnSmooth.Text = AnpCustomResource.m_mnuSurfSmooth;
        }

        private void btnReshape_Click(object sender, EventArgs e) {
            Action = 1; // Reshape
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void btnSmooth_Click(object sender, EventArgs e) {
            Action = 2; // Smooth
            DialogResult = DialogResult.OK;
            // m_numDistSimp shows no decimals and has a minimum of 1, so CurValue is at least 1;
            // the default 2 gives CurValue 2.
            CurValue = Convert.ToInt32(m_numDistSimp.Value);
            Close();
        }
        private void btnContour_Click(object sender, EventArgs e) {

            Action = 3; // Contorna
            // numericUpDown1 allows 0.01 to 1000 with two decimals, so the default 5 gives
            // CurValue1 5.0; numericUpDown2 starts at 1.
            CurValue1 = Convert.ToDouble(numericUpDown1.Value);
            CurValue2 = Convert.ToDouble(numericUpDown2.Value);

            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void btnHelpReshape_Click(object sender, EventArgs e)
        {
            AnpCommon.GoToUrl("http://blog.surfacehelp.example/reshape-surface/");
        }

        private void bthHelpSmooth_Click(object sender, EventArgs e)
        {
            AnpCommon.GoToUrl("http://blog.surfacehelp.example/smooth-surface/");
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Action = 4;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnExportSurface_Click(object sender, EventArgs e)
        {
            Action = 5; // Export
            DialogResult = DialogResult.OK;
            Close();
        }

        private void msgCount_Click(object sender, EventArgs e)
        {
            Action = 6;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnProject_Click(object sender, EventArgs e)
        {
            // StepProjector is read before closing; numProj allows 0.01 to 33 with two decimals,
            // so the default gives 1.0.
            StepProjector = Convert.ToDouble(numProj.Value);
            Action = 7; // Proietta
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Wired to btnLbl3Help's Click in InitializeComponent.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            ZenriTra.AnpCommon.GoToUrl("http://blog.surfacehelp.example/close-surface/");
        }

        private void button2_Click(object sender, EventArgs e)
        {
            AnpCommon.GoToUrl("http://blog.surfacehelp.example/project-surface/");
        }

        private void btnImportSurface_Click(object sender, EventArgs e) {
            Action = 8; // Import
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void Dispose(bool disposing) {
            // The null check matters because InitializeComponent creates no container for
            // components.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// BeginInit/EndInit on each NumericUpDown let Minimum, Maximum and Value be set together
        /// before they are checked. SuspendLayout holds layout until every control is added.
        /// m_btnCancel has no Click handler: its DialogResult of Cancel closes the modal form and
        /// leaves Action unchanged.
        /// </summary>
        private void InitializeComponent() {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSurfaceToolsDlg));
            btnReshape = new Button();
            btnSmooth = new Button();
            m_numDistSimp = new NumericUpDown();
            btnHelpReshape = new Button();
            bthHelpSmooth = new Button();
            btnContour = new Button();
            numericUpDown1 = new NumericUpDown();
            numericUpDown2 = new NumericUpDown();
            label1 = new Label();
            label2 = new Label();
            m_btnCancel = new Button();
            button1 = new Button();
            btnExportSurface = new Button();
            msgCount = new Button();
            btnProject = new Button();
            numProj = new NumericUpDown();
            button2 = new Button();
            btnLbl3Help = new Button();
            btnImportSurface = new Button();
            ((System.ComponentModel.ISupportInitialize)m_numDistSimp).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numProj).BeginInit();
            SuspendLayout();
            // btnReshape
            resources.ApplyResources(btnReshape, "btnReshape");
            btnReshape.Name = "btnReshape";
            btnReshape.UseVisualStyleBackColor = true;
            btnReshape.Click += new EventHandler(btnReshape_Click);
            // btnSmooth
            resources.ApplyResources(btnSmooth, "btnSmooth");
            btnSmooth.Name = "btnSmooth";
            btnSmooth.UseVisualStyleBackColor = true;
            btnSmooth.Click += new EventHandler(btnSmooth_Click);
            // m_numDistSimp
            resources.ApplyResources(m_numDistSimp, "m_numDistSimp");
            m_numDistSimp.Minimum = 1m;
            m_numDistSimp.Name = "m_numDistSimp";
            m_numDistSimp.Value = 2m;
            // btnHelpReshape
            resources.ApplyResources(btnHelpReshape, "btnHelpReshape");
            btnHelpReshape.Name = "btnHelpReshape";
            btnHelpReshape.UseVisualStyleBackColor = true;
            btnHelpReshape.Click += new EventHandler(btnHelpReshape_Click);
            // bthHelpSmooth
            resources.ApplyResources(bthHelpSmooth, "bthHelpSmooth");
            bthHelpSmooth.Name = "bthHelpSmooth";
            bthHelpSmooth.UseVisualStyleBackColor = true;
            bthHelpSmooth.Click += new EventHandler(bthHelpSmooth_Click);
            // btnContour
            resources.ApplyResources(btnContour, "btnContour");
            btnContour.Name = "btnContour";
            btnContour.UseVisualStyleBackColor = true;
            btnContour.Click += new EventHandler(btnContour_Click);
            // numericUpDown1
            resources.ApplyResources(numericUpDown1, "numericUpDown1");
            numericUpDown1.DecimalPlaces = 2;
            numericUpDown1.Maximum = 1000m;
            numericUpDown1.Minimum = 0.01m;
            numericUpDown1.Name = "numericUpDown1";
            numericUpDown1.Value = 5m;
            // numericUpDown2
            resources.ApplyResources(numericUpDown2, "numericUpDown2");
            numericUpDown2.Name = "numericUpDown2";
            numericUpDown2.Value = 1m;
            // label1
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // label2
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // m_btnCancel
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // button1
            resources.ApplyResources(button1, "button1");
            button1.Name = "button1";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(button1_Click);
            // btnExportSurface
            resources.ApplyResources(btnExportSurface, "btnExportSurface");
            btnExportSurface.Name = "btnExportSurface";
            btnExportSurface.UseVisualStyleBackColor = true;
            btnExportSurface.Click += new EventHandler(btnExportSurface_Click);
            // msgCount
            resources.ApplyResources(msgCount, "msgCount");
            msgCount.Name = "msgCount";
            msgCount.UseVisualStyleBackColor = true;
            msgCount.Click += new EventHandler(msgCount_Click);
            // btnProject
            resources.ApplyResources(btnProject, "btnProject");
            btnProject.Name = "btnProject";
            btnProject.UseVisualStyleBackColor = true;
            btnProject.Click += new EventHandler(btnProject_Click);
            // numProj
            resources.ApplyResources(numProj, "numProj");
            numProj.DecimalPlaces = 2;
            numProj.Maximum = 33m;
            numProj.Minimum = 0.01m;
            numProj.Name = "numProj";
            numProj.Value = 1m;
            // button2
            resources.ApplyResources(button2, "button2");
            button2.Name = "button2";
            button2.UseVisualStyleBackColor = true;
            button2.Click += new EventHandler(button2_Click);
            // btnLbl3Help
            resources.ApplyResources(btnLbl3Help, "btnLbl3Help");
            btnLbl3Help.Name = "btnLbl3Help";
            btnLbl3Help.UseVisualStyleBackColor = true;
            btnLbl3Help.Click += new EventHandler(button3_Click);
            // btnImportSurface
            resources.ApplyResources(btnImportSurface, "btnImportSurface");
            btnImportSurface.Name = "btnImportSurface";
            btnImportSurface.UseVisualStyleBackColor = true;
            btnImportSurface.Click += new EventHandler(btnImportSurface_Click);
            // AnpSurfaceToolsDlg
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.None;
            ControlBox = false;
            Controls.Add(btnImportSurface);
            Controls.Add(btnLbl3Help);
            Controls.Add(button2);
            Controls.Add(numProj);
            Controls.Add(btnProject);
            Controls.Add(msgCount);
            Controls.Add(btnExportSurface);
            Controls.Add(button1);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(numericUpDown2);
            Controls.Add(numericUpDown1);
            Controls.Add(btnContour);
            Controls.Add(bthHelpSmooth);
            Controls.Add(btnHelpReshape);
            Controls.Add(m_numDistSimp);
            Controls.Add(btnSmooth);
            Controls.Add(btnReshape);
            Controls.Add(m_btnCancel);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AnpSurfaceToolsDlg";
            ((System.ComponentModel.ISupportInitialize)m_numDistSimp).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown1).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown2).EndInit();
            ((System.ComponentModel.ISupportInitialize)numProj).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
