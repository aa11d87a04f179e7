/*
 * Collects the settings for importing points from a stored model and passes them to AnpPointsMng.
 * The constructor sets the group name and fixes which import path OK will take. Load fills the
 * model combo from the database and fills three layer combos from a single layer list. The
 * checkbox and combo handlers enable or disable the inputs that depend on them. OK validates the
 * group name and model, reads every control, runs one of two import methods under a wait cursor,
 * then closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZenriTra
{
    public class AnpPointsImpModelDlg : Form
    {
        /// <summary>
        /// Set once in the constructor; it chooses between ImportPointsFromModelText and
        /// ImportPointsFromModel when OK is pressed.
        /// </summary>
        private bool m_bImportFromText;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown m_numFontSize;
        private System.Windows.Forms.NumericUpDown m_NumScale;
        private System.Windows.Forms.CheckBox m_ckTesti;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtGroupName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.ComboBox m_cmbModelli;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox m_cmbNames;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox m_cmbCodes;
        private System.Windows.Forms.CheckBox m_ckIsLibAnalist;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.NumericUpDown m_numDistPoints;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox m_cmbPoints;
        private System.Windows.Forms.Label m_lblLayerPoints;

        public AnpPointsImpModelDlg(string csGroupName, bool bImportFromText)
        {
            this.InitializeComponent();
            this.m_txtGroupName.Text = csGroupName;
            this.m_bImportFromText = bImportFromText;
            // Only the non-text import relabels the points-layer caption; the text import keeps
            // the designer's caption.
            if (!bImportFromText)
            {
                this.m_lblLayerPoints.Text = "Layer Quote";
            }
        }

        private void AnpPointsImpModelDlg_Load(object sender, EventArgs e)
        {
            List<AnpModel> anpModels;
            List<AnpLayer> anpLayers;
            // If loading fails, the model combo gets no items, so OK stops at the missing-model
            // warning.
            if (Program.AnpDocument.Database.LoadModelsFromDb(out anpModels))
            {
                this.m_cmbModelli.DisplayMember = "Name";
                this.m_cmbModelli.Items.Clear();
                foreach (AnpModel anpModel in anpModels)
                {
                    this.m_cmbModelli.Items.Add((object)anpModel);
                }
                // Preselecting the first model lets OK pass validation without a user choice; an
                // empty list leaves nothing selected.
                if (anpModels.Count > 0)
                    this.m_cmbModelli.SelectedIndex = 0;
            }
            // The same AnpLayer objects go into all three combos, each showing Name; none is
            // preselected, so their Text stays empty until the user picks.
            AnpLayerMng.GetAllLayers(out anpLayers);
            this.m_cmbNames.DisplayMember = "Name";
            this.m_cmbNames.Items.Clear();
            this.m_cmbCodes.DisplayMember = "Name";
            this.m_cmbCodes.Items.Clear();
            this.m_cmbPoints.DisplayMember = "Name";
            this.m_cmbPoints.Items.Clear();
            foreach (AnpLayer anpLayer in anpLayers)
            {
                this.m_cmbNames.Items.Add((object)anpLayer);
                this.m_cmbCodes.Items.Add((object)anpLayer);
                this.m_cmbPoints.Items.Add((object)anpLayer);
            }
        }

        private void m_ckTesti_CheckedChanged(object sender, EventArgs e)
        {
            if (this.m_ckTesti.Checked)
            {
                this.m_numFontSize.Enabled = true;
                this.m_NumScale.Enabled = true;
            }
            else
            {
                this.m_numFontSize.Enabled = false;
                this.m_NumScale.Enabled = false;
            }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // The group name is checked before the model, so at most one warning shows per click
            // and nothing is imported.
            if (string.IsNullOrEmpty(this.m_txtGroupName.Text))
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgNameRequired);
                return;
            }
            if (this.m_cmbModelli.SelectedItem == null)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorModelSel);
                return;
            }
            AnpModel selectedItem = this.m_cmbModelli.SelectedItem as AnpModel;
            bool isDrawText = this.m_ckTesti.Checked;
            // NumericUpDown values are decimal and are converted to double; they are read even
            // when the controls are disabled.
            double drawFactorText = (double)this.m_numFontSize.Value;
            double drawRatio = (double)this.m_NumScale.Value;
            string csGroupName = this.m_txtGroupName.Text;
            // Derives the points layer name from the upper-cased group name, so a group named
            // "abc" gives LayerPunti + "_ABC".
            string anpLayerPointsName = AnpCommon.LayerPunti + "_" + this.m_txtGroupName.Text.ToUpper();
            // Terminal ids are always enabled and always start at 1; no control changes them.
            bool enTermId = true;
            short termIdStart = 1;
            // Text is the Name of the selected layer, or an empty string when nothing is selected,
            // for example after the lib checkbox cleared these combos.
            string name = this.m_cmbNames.Text;
            string quota = this.m_cmbCodes.Text;
            bool isLibAnalist = this.m_ckIsLibAnalist.Checked;
            string pointsLayer = this.m_cmbPoints.Text;
            double distModelPoint = (double)this.m_numDistPoints.Value;

            // Both branches pass the same values, except that isLibAnalist reaches only the
            // non-text import.
            if (this.m_bImportFromText)
            {
                this.Cursor = Cursors.WaitCursor;
                AnpPointsMng anpPointsMng = new AnpPointsMng();
                anpPointsMng.ImportPointsFromModelText(selectedItem, anpLayerPointsName, csGroupName, drawFactorText, drawRatio, isDrawText, enTermId, termIdStart, name, quota, pointsLayer, distModelPoint);
                this.Cursor = Cursors.Arrow;
            }
            else
            {
                this.Cursor = Cursors.WaitCursor;
                AnpPointsMng anpPointsMng = new AnpPointsMng();
                anpPointsMng.ImportPointsFromModel(selectedItem, anpLayerPointsName, csGroupName, drawFactorText, drawRatio, isDrawText, enTermId, termIdStart, name, quota, isLibAnalist, pointsLayer, distModelPoint);
                this.Cursor = Cursors.Arrow;
            }
            this.Close();
        }

        /// <summary>
        /// Checking the box clears and locks the name and code combos, so OK then passes empty
        /// strings for both.
        /// </summary>
        private void m_ckIsLibAnalist_CheckedChanged(object sender, EventArgs e)
        {
            if (this.m_ckIsLibAnalist.Checked)
            {
                this.m_cmbNames.SelectedIndex = -1;
                this.m_cmbCodes.SelectedIndex = -1;
                this.m_cmbNames.Enabled = false;
                this.m_cmbCodes.Enabled = false;
            }
            else
            {
                this.m_cmbNames.Enabled = true;
                this.m_cmbCodes.Enabled = true;
            }
        }

        /// <summary>
        /// The distance input is enabled only while a points layer is selected.
        /// </summary>
        private void m_cmbPoints_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.m_cmbPoints.SelectedIndex == -1)
            {
                this.m_numDistPoints.Enabled = false;
            }
            else
            {
                this.m_numDistPoints.Enabled = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The designer sets font size to 0–10 with default 1.0 and step 0.1, scale to 1–100000
        /// with default 1000 and step 500, and distance to 0–1000000 with three decimals and step
        /// 0.1; Cancel is the form's CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            Button m_btnOk;
            Button m_btnCancel;
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpPointsImpModelDlg));
            m_btnOk = new Button();
            m_btnCancel = new Button();
            groupBox1 = new GroupBox();
            label7 = new Label();
            label6 = new Label();
            m_numFontSize = new NumericUpDown();
            m_NumScale = new NumericUpDown();
            m_ckTesti = new CheckBox();
            label1 = new Label();
            m_txtGroupName = new TextBox();
            label3 = new Label();
            m_lblTitolo = new Label();
            m_cmbModelli = new ComboBox();
            label2 = new Label();
            m_cmbNames = new ComboBox();
            label4 = new Label();
            m_cmbCodes = new ComboBox();
            m_ckIsLibAnalist = new CheckBox();
            groupBox2 = new GroupBox();
            m_numDistPoints = new NumericUpDown();
            label8 = new Label();
            m_cmbPoints = new ComboBox();
            m_lblLayerPoints = new Label();
            groupBox1.SuspendLayout();
            ((ISupportInitialize)m_numFontSize).BeginInit();
            ((ISupportInitialize)m_NumScale).BeginInit();
            groupBox2.SuspendLayout();
            ((ISupportInitialize)m_numDistPoints).BeginInit();
            SuspendLayout();
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new EventHandler(m_btnOk_Click);
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnCancel.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            groupBox1.BackColor = Color.WhiteSmoke;
            groupBox1.Controls.Add(label7);
            groupBox1.Controls.Add(label6);
            groupBox1.Controls.Add(m_numFontSize);
            groupBox1.Controls.Add(m_NumScale);
            groupBox1.Controls.Add(m_ckTesti);
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            resources.ApplyResources(label7, "label7");
            label7.Name = "label7";
            resources.ApplyResources(label6, "label6");
            label6.Name = "label6";
            m_numFontSize.DecimalPlaces = 1;
            resources.ApplyResources(m_numFontSize, "m_numFontSize");
            m_numFontSize.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            m_numFontSize.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            m_numFontSize.Name = "m_numFontSize";
            m_numFontSize.Value = new decimal(new int[] { 10, 0, 0, 65536 });
            resources.ApplyResources(m_NumScale, "m_NumScale");
            m_NumScale.Increment = new decimal(new int[] { 500, 0, 0, 0 });
            m_NumScale.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            m_NumScale.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            m_NumScale.Name = "m_NumScale";
            m_NumScale.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            resources.ApplyResources(m_ckTesti, "m_ckTesti");
            m_ckTesti.Name = "m_ckTesti";
            m_ckTesti.UseVisualStyleBackColor = true;
            m_ckTesti.CheckedChanged += new EventHandler(m_ckTesti_CheckedChanged);
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            m_txtGroupName.BackColor = Color.White;
            resources.ApplyResources(m_txtGroupName, "m_txtGroupName");
            m_txtGroupName.Name = "m_txtGroupName";
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            resources.ApplyResources(m_lblTitolo, "m_lblTitolo");
            m_lblTitolo.ForeColor = Color.DimGray;
            m_lblTitolo.Name = "m_lblTitolo";
            m_cmbModelli.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cmbModelli.FormattingEnabled = true;
            resources.ApplyResources(m_cmbModelli, "m_cmbModelli");
            m_cmbModelli.Name = "m_cmbModelli";
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            m_cmbNames.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cmbNames.DropDownWidth = 320;
            m_cmbNames.FormattingEnabled = true;
            resources.ApplyResources(m_cmbNames, "m_cmbNames");
            m_cmbNames.Name = "m_cmbNames";
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            m_cmbCodes.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cmbCodes.DropDownWidth = 320;
            m_cmbCodes.FormattingEnabled = true;
            resources.ApplyResources(m_cmbCodes, "m_cmbCodes");
            m_cmbCodes.Name = "m_cmbCodes";
            resources.ApplyResources(m_ckIsLibAnalist, "m_ckIsLibAnalist");
            m_ckIsLibAnalist.Name = "m_ckIsLibAnalist";
            m_ckIsLibAnalist.UseVisualStyleBackColor = true;
            m_ckIsLibAnalist.CheckedChanged += new EventHandler(m_ckIsLibAnalist_CheckedChanged);
            groupBox2.Controls.Add(m_numDistPoints);
            groupBox2.Controls.Add(label8);
            groupBox2.Controls.Add(m_cmbPoints);
            groupBox2.Controls.Add(m_lblLayerPoints);
            groupBox2.Controls.Add(label2);
            groupBox2.Controls.Add(m_ckIsLibAnalist);
            groupBox2.Controls.Add(m_cmbNames);
            groupBox2.Controls.Add(m_cmbCodes);
            groupBox2.Controls.Add(label4);
            resources.ApplyResources(groupBox2, "groupBox2");
            groupBox2.Name = "groupBox2";
            groupBox2.TabStop = false;
            m_numDistPoints.DecimalPlaces = 3;
            resources.ApplyResources(m_numDistPoints, "m_numDistPoints");
            m_numDistPoints.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            m_numDistPoints.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            m_numDistPoints.Name = "m_numDistPoints";
            resources.ApplyResources(label8, "label8");
            label8.Name = "label8";
            m_cmbPoints.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cmbPoints.DropDownWidth = 320;
            m_cmbPoints.FormattingEnabled = true;
            resources.ApplyResources(m_cmbPoints, "m_cmbPoints");
            m_cmbPoints.Name = "m_cmbPoints";
            m_cmbPoints.SelectedIndexChanged += new EventHandler(m_cmbPoints_SelectedIndexChanged);
            resources.ApplyResources(m_lblLayerPoints, "m_lblLayerPoints");
            m_lblLayerPoints.Name = "m_lblLayerPoints";
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_btnCancel;
            Controls.Add(groupBox2);
            Controls.Add(m_cmbModelli);
            Controls.Add(groupBox1);
            Controls.Add(label1);
            Controls.Add(m_txtGroupName);
            Controls.Add(m_btnOk);
            Controls.Add(m_btnCancel);
            Controls.Add(label3);
            Controls.Add(m_lblTitolo);
            Name = "AnpPointsImpModelDlg";
            Load += new EventHandler(AnpPointsImpModelDlg_Load);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((ISupportInitialize)m_numFontSize).EndInit();
            ((ISupportInitialize)m_NumScale).EndInit();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ((ISupportInitialize)m_numDistPoints).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
