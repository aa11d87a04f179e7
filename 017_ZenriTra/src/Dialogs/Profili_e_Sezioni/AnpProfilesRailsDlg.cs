/*
 * Shows a modal menu of four rail actions. Each button closes the dialog with OK and records the
 * chosen action in RailResult, which the caller reads once the dialog returns. The three numeric
 * fields are loaded from application settings when the dialog is built. Only the buttons that use
 * those fields write them back, and they save the settings store only when a value differs.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.Profili_e_Sezioni
{
    public class AnpProfilesRailsDlg : Form
    {
        /// <summary>
        /// Holds the action the user chose; eNone stays set when the dialog closes without any of
        /// the four buttons being pressed.
        /// </summary>
        public enum RailRes
        {
            eNone,
            eImportDxf,
            eExtractSections,
            eDrawProfileFromPoly,
            eProfileOnRail
        }

        private IContainer components;

        private Button BtnImportDxf;

        private Button BtnExtracSections;

        private Button BtnProfileFromPoly;

        private Button button1;

        private NumericUpDown m_NumSX;

        private Label label1;

        private Label label2;

        private NumericUpDown m_NumSY;

        private NumericUpDown m_NumHMin;

        public RailRes RailResult;

        public AnpProfilesRailsDlg()
        {
            InitializeComponent();
            RailResult = RailRes.eNone;
            // The settings are doubles, while NumericUpDown holds decimals. A stored value outside
            // the control's Minimum to Maximum range (left at the defaults of 0 to 100) makes this
            // assignment throw.
            m_NumSX.Value = (decimal)Settings.Default.g_SpanSecX;
            m_NumSY.Value = (decimal)Settings.Default.g_SpanSecY;
            m_NumHMin.Value = (decimal)Settings.Default.g_RailHMinZ;
        }

        private void BtnImportDxf_Click(object sender, EventArgs e)
        {
            RailResult = RailRes.eImportDxf;
            double spanX = (double)m_NumSX.Value;
            double spanY = (double)m_NumSY.Value;
            // Tracks whether either span differs, so Save is skipped when nothing changed; both
            // settings are assigned anyway, which does nothing when the values are equal.
            bool changed = false;
            if (Settings.Default.g_SpanSecX != spanX)
            {
                changed = true;
            }
            Settings.Default.g_SpanSecX = spanX;
            if (Settings.Default.g_SpanSecY != spanY)
            {
                changed = true;
            }
            Settings.Default.g_SpanSecY = spanY;
            if (changed)
            {
                ((SettingsBase)Settings.Default).Save();
            }
        }

        private void BtnExtracSections_Click(object sender, EventArgs e)
        {
            RailResult = RailRes.eExtractSections;
        }

        private void BtnProfileFromPoly_Click(object sender, EventArgs e)
        {
            RailResult = RailRes.eDrawProfileFromPoly;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            RailResult = RailRes.eProfileOnRail;
            // Only the Interference action uses the minimum height, so only this handler stores it
            // back into the settings.
            double hMin = (double)m_NumHMin.Value;
            bool changed = false;
            if (Settings.Default.g_RailHMinZ != hMin)
            {
                changed = true;
            }
            Settings.Default.g_RailHMinZ = hMin;
            if (changed)
            {
                ((SettingsBase)Settings.Default).Save();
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

        private void InitializeComponent()
        {
            BtnImportDxf = new Button();
            BtnExtracSections = new Button();
            BtnProfileFromPoly = new Button();
            button1 = new Button();
            m_NumSX = new NumericUpDown();
            label1 = new Label();
            label2 = new Label();
            m_NumSY = new NumericUpDown();
            m_NumHMin = new NumericUpDown();
            ((ISupportInitialize)m_NumSX).BeginInit();
            ((ISupportInitialize)m_NumSY).BeginInit();
            ((ISupportInitialize)m_NumHMin).BeginInit();
            SuspendLayout();
            BtnImportDxf.DialogResult = DialogResult.OK;
            BtnImportDxf.Location = new Point(43, 173);
            BtnImportDxf.Name = "BtnImportDxf";
            BtnImportDxf.Size = new Size(146, 23);
            BtnImportDxf.TabIndex = 0;
            BtnImportDxf.Text = "Import Dxf Sections";
            BtnImportDxf.UseVisualStyleBackColor = true;
            BtnImportDxf.Click += BtnImportDxf_Click;
            BtnExtracSections.DialogResult = DialogResult.OK;
            BtnExtracSections.Location = new Point(43, 135);
            BtnExtracSections.Name = "BtnExtracSections";
            BtnExtracSections.Size = new Size(146, 23);
            BtnExtracSections.TabIndex = 1;
            BtnExtracSections.Text = "Extract Sections from Axis";
            BtnExtracSections.UseVisualStyleBackColor = true;
            BtnExtracSections.Click += BtnExtracSections_Click;
            BtnProfileFromPoly.DialogResult = DialogResult.OK;
            BtnProfileFromPoly.Location = new Point(43, 95);
            BtnProfileFromPoly.Name = "BtnProfileFromPoly";
            BtnProfileFromPoly.Size = new Size(146, 23);
            BtnProfileFromPoly.TabIndex = 2;
            BtnProfileFromPoly.Text = "Draw Profile from Poly";
            BtnProfileFromPoly.UseVisualStyleBackColor = true;
            BtnProfileFromPoly.Click += BtnProfileFromPoly_Click;
            button1.DialogResult = DialogResult.OK;
            button1.Location = new Point(43, 56);
            button1.Name = "button1";
            button1.Size = new Size(81, 23);
            button1.TabIndex = 3;
            button1.Text = "Interference";
            button1.UseVisualStyleBackColor = true;
            button1.Click += button1_Click;
            m_NumSX.DecimalPlaces = 1;
            m_NumSX.Location = new Point(43, 216);
            m_NumSX.Name = "m_NumSX";
            m_NumSX.RightToLeft = RightToLeft.No;
            m_NumSX.Size = new Size(52, 20);
            m_NumSX.TabIndex = 148;
            m_NumSX.Value = new decimal(new int[4] { 10, 0, 0, 0 });
            label1.AutoSize = true;
            label1.Location = new Point(40, 199);
            label1.Name = "label1";
            label1.Size = new Size(24, 13);
            label1.TabIndex = 149;
            label1.Text = "SX:";
            label2.AutoSize = true;
            label2.Location = new Point(134, 199);
            label2.Name = "label2";
            label2.Size = new Size(24, 13);
            label2.TabIndex = 151;
            label2.Text = "SY:";
            m_NumSY.DecimalPlaces = 1;
            m_NumSY.Location = new Point(137, 216);
            m_NumSY.Name = "m_NumSY";
            m_NumSY.RightToLeft = RightToLeft.No;
            m_NumSY.Size = new Size(52, 20);
            m_NumSY.TabIndex = 150;
            m_NumSY.Value = new decimal(new int[4] { 10, 0, 0, 0 });
            m_NumHMin.DecimalPlaces = 3;
            m_NumHMin.Location = new Point(135, 59);
            m_NumHMin.Name = "m_NumHMin";
            m_NumHMin.RightToLeft = RightToLeft.No;
            m_NumHMin.Size = new Size(54, 20);
            m_NumHMin.TabIndex = 152;
            m_NumHMin.Value = new decimal(new int[4] { 475, 0, 0, 131072 });
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(230, 280);
            Controls.Add(m_NumHMin);
            Controls.Add(label2);
            Controls.Add(m_NumSY);
            Controls.Add(label1);
            Controls.Add(m_NumSX);
            Controls.Add(button1);
            Controls.Add(BtnProfileFromPoly);
            Controls.Add(BtnExtracSections);
            Controls.Add(BtnImportDxf);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AnpProfilesRailsDlg";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Analist - Rails";
            ((ISupportInitialize)m_NumSX).EndInit();
            ((ISupportInitialize)m_NumSY).EndInit();
            ((ISupportInitialize)m_NumHMin).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
