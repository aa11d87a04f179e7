/*
 * Edits a latitude/longitude pair in one of two views, chosen by the decimal radio button: decimal
 * degrees in two NumericUpDown controls, or degrees-minutes-seconds text in two text boxes. The
 * numeric controls hold the values that the Latitudine and Longitudine properties read. Switching
 * views and pressing OK both parse the text back into those controls through AnpConvertAngle. The
 * GPS button fills both views from Program.GpsMng, and every close sends a cancel command and
 * re-enables a button on the tracker palette.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

#endregion

namespace ReMap
{
    public class AnLatLongDlg : AnBaseDlg
    {
        private Label label1;
        private Label label2;
        private NumericUpDown m_numLatitude;
        private NumericUpDown m_numLongitude;
        private RadioButton m_rbDecimal;
        private RadioButton m_rbGesimal;
        private TextBox m_txtLatitude;
        private TextBox m_txtLongitude;
        private Button m_btnGpsImport;
        private ToolTip toolTip1;
        private Button m_btnAnnulla;
        private Button m_btnOk;
        private IContainer components = null;

        #region CostructorDestructor

        /// <summary>
        /// The values go straight into the numeric controls, so a value outside their
        /// Minimum/Maximum makes NumericUpDown throw; the DMS text is filled later, when the view
        /// is switched.
        /// </summary>
        public AnLatLongDlg(double dLat, double dLong)
        {
            InitializeComponent();
            m_numLatitude.Value = (decimal)dLat;
            m_numLongitude.Value = (decimal)dLong;
        }

        /// <summary>
        /// In view mode OK is hidden and GPS import is disabled, so the dialog can only be closed.
        /// </summary>
        public AnLatLongDlg(bool bIsView)
        {
            InitializeComponent();
            if (bIsView)
            {
                m_btnAnnulla.Text = "Chiudi";
                m_btnOk.Visible = false;
                m_btnGpsImport.Enabled = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion


        public double Latitudine
        {
            get => (double)m_numLatitude.Value;

            // Setting this also rewrites the DMS text, so both views agree whichever one is
            // visible.
            set
            {
                m_numLatitude.Value = (decimal)value;
                m_txtLatitude.Text = AnpConvertAngle.DegToDms((double)m_numLatitude.Value);
            }
        }

        public double Longitudine
        {
            get => (double)m_numLongitude.Value;

            set
            {
                m_numLongitude.Value = (decimal)value;
                m_txtLongitude.Text = AnpConvertAngle.DegToDms((double)m_numLongitude.Value);
            }
        }

        /// <summary>
        /// This also runs when the other radio button is checked, because that unchecks this one,
        /// so it handles both directions.
        /// </summary>
        private void m_rbDecimal_CheckedChanged(object sender, EventArgs e)
        {
            m_txtLatitude.Visible = !m_rbDecimal.Checked;
            m_txtLongitude.Visible = !m_rbDecimal.Checked;

            m_numLatitude.Visible = m_rbDecimal.Checked;
            m_numLongitude.Visible = m_rbDecimal.Checked;

            // Entering decimal mode parses the DMS text into the numeric controls; leaving it
            // formats the numeric values as DMS text.
            if (m_rbDecimal.Checked)
            {
                m_numLatitude.Value = (decimal)AnpConvertAngle.DmsToDeg(m_txtLatitude.Text);
                m_numLongitude.Value = (decimal)AnpConvertAngle.DmsToDeg(m_txtLongitude.Text);
            }
            else
            {
                m_txtLatitude.Text = AnpConvertAngle.DegToDms((double)m_numLatitude.Value);
                m_txtLongitude.Text = AnpConvertAngle.DegToDms((double)m_numLongitude.Value);
            }
        }

        private void m_rbGesimal_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // In DMS mode only the text boxes may have been edited, so they are parsed into the
            // numeric controls that the properties read.
            if (!m_rbDecimal.Checked)
            {
                m_numLatitude.Value = (decimal)AnpConvertAngle.DmsToDeg(m_txtLatitude.Text);
                m_numLongitude.Value = (decimal)AnpConvertAngle.DmsToDeg(m_txtLongitude.Text);
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void m_btnGpsImport_Click(object sender, EventArgs e)
        {
            Program.GpsMng.StartGpsBabel();

            // This blocks the UI thread for one second between starting GpsBabel and reading the
            // coordinates.
            Thread.Sleep(1000);

            double dLatitude = 0;
            double dLongitude = 0;
            Program.GpsMng.GetCoordinate(ref dLatitude, ref dLongitude);

            // A zero in either coordinate counts as a failure, so a fix such as (0, 12.5) is
            // rejected and the fields stay unchanged.
            if ((dLatitude != 0) && (dLongitude != 0))
            {
                MessageBox.Show(AnpCustomResource.msgCoordImportSuccess);
            }
            else
            {
                MessageBox.Show(AnpCustomResource.msgImportCoordError);
                return;
            }

            // Both views are written, so the display matches whichever mode is active.
            m_numLatitude.Value = (decimal)dLatitude;
            m_numLongitude.Value = (decimal)dLongitude;

            m_txtLatitude.Text = AnpConvertAngle.DegToDms((double)m_numLatitude.Value);
            m_txtLongitude.Text = AnpConvertAngle.DegToDms((double)m_numLongitude.Value);
        }

        /// <summary>
        /// This button is also the form's CancelButton with DialogResult.Cancel, so Esc closes the
        /// dialog the same way.
        /// </summary>
        private void m_btnAnnulla_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// This runs on every close, whether through OK, Annulla or Esc.
        /// </summary>
        private void AnLatLongDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            AnpPromptMng.SendToAcadCommand("_cancel ");
            Program.m_cTrackerPalette.EnableBottonCoord();
        }

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnLatLongDlg));
            label1 = new Label();
            label2 = new Label();
            m_numLatitude = new NumericUpDown();
            m_numLongitude = new NumericUpDown();
            m_rbDecimal = new RadioButton();
            m_rbGesimal = new RadioButton();
            m_txtLatitude = new TextBox();
            m_txtLongitude = new TextBox();
            m_btnGpsImport = new Button();
            toolTip1 = new ToolTip(components);
            m_btnAnnulla = new Button();
            m_btnOk = new Button();
            ((ISupportInitialize)m_numLatitude).BeginInit();
            ((ISupportInitialize)m_numLongitude).BeginInit();
            SuspendLayout();
            //
            // label1
            //
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            //
            // label2
            //
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            //
            // m_numLatitude
            //
            m_numLatitude.DecimalPlaces = 10;
            resources.ApplyResources(m_numLatitude, "m_numLatitude");
            m_numLatitude.Minimum = new decimal(new int[] { 100, 0, 0, int.MinValue });
            m_numLatitude.Name = "m_numLatitude";
            //
            // m_numLongitude
            //
            m_numLongitude.DecimalPlaces = 10;
            resources.ApplyResources(m_numLongitude, "m_numLongitude");
            m_numLongitude.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
            m_numLongitude.Minimum = new decimal(new int[] { 200, 0, 0, int.MinValue });
            m_numLongitude.Name = "m_numLongitude";
            //
            // m_rbDecimal
            //
            resources.ApplyResources(m_rbDecimal, "m_rbDecimal");
            m_rbDecimal.Checked = true;
            m_rbDecimal.Name = "m_rbDecimal";
            m_rbDecimal.TabStop = true;
            m_rbDecimal.Tag = "ReMap";
            m_rbDecimal.UseVisualStyleBackColor = true;
            m_rbDecimal.CheckedChanged += m_rbDecimal_CheckedChanged;
            //
            // m_rbGesimal
            //
            resources.ApplyResources(m_rbGesimal, "m_rbGesimal");
            m_rbGesimal.Name = "m_rbGesimal";
            m_rbGesimal.Tag = "ReMap";
            m_rbGesimal.UseVisualStyleBackColor = true;
            m_rbGesimal.CheckedChanged += m_rbGesimal_CheckedChanged;
            //
            // m_txtLatitude
            //
            resources.ApplyResources(m_txtLatitude, "m_txtLatitude");
            m_txtLatitude.Name = "m_txtLatitude";
            //
            // m_txtLongitude
            //
            resources.ApplyResources(m_txtLongitude, "m_txtLongitude");
            m_txtLongitude.Name = "m_txtLongitude";
            //
            // m_btnGpsImport
            //
            resources.ApplyResources(m_btnGpsImport, "m_btnGpsImport");
            m_btnGpsImport.Name = "m_btnGpsImport";
            m_btnGpsImport.Tag = "";
            toolTip1.SetToolTip(m_btnGpsImport, resources.GetString("m_btnGpsImport.ToolTip"));
            m_btnGpsImport.UseVisualStyleBackColor = true;
            m_btnGpsImport.Click += m_btnGpsImport_Click;
            //
            // toolTip1
            //
            toolTip1.BackColor = Color.FromArgb(241, 245, 247);
            toolTip1.IsBalloon = true;
            toolTip1.ShowAlways = true;
            //
            // m_btnAnnulla
            //
            m_btnAnnulla.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(m_btnAnnulla, "m_btnAnnulla");
            m_btnAnnulla.Name = "m_btnAnnulla";
            m_btnAnnulla.UseVisualStyleBackColor = true;
            m_btnAnnulla.Click += m_btnAnnulla_Click;
            //
            // m_btnOk
            //
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += m_btnOk_Click;
            //
            // AnLatLongDlg
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            CancelButton = m_btnAnnulla;
            Controls.Add(m_btnOk);
            Controls.Add(m_btnAnnulla);
            Controls.Add(m_btnGpsImport);
            Controls.Add(m_txtLongitude);
            Controls.Add(m_txtLatitude);
            Controls.Add(m_rbGesimal);
            Controls.Add(m_rbDecimal);
            Controls.Add(m_numLongitude);
            Controls.Add(m_numLatitude);
            Controls.Add(label2);
            Controls.Add(label1);
            Name = "AnLatLongDlg";
            FormClosed += AnLatLongDlg_FormClosed;
            ((ISupportInitialize)m_numLatitude).EndInit();
            ((ISupportInitialize)m_numLongitude).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
} // end of namespace
