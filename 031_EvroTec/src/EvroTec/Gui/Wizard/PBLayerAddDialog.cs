/*
 * A modal dialog that collects a level name, a base elevation and a floor-to-floor height, and can
 * optionally pick another existing level to clone. The constructor seeds the public properties
 * from the given LevelData and fills the clone combo with every level from AnLevelMngr except the
 * one being named. OnShown then copies those properties into the controls, so callers must set
 * OnlyManageLevel or any property before showing the dialog. OKbutton_Click validates the inputs
 * and writes them back. Callers read the properties once the dialog returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using EvroTec.Core.BIM.Model;
using EvroTec.Properties;
using EvroTec.Support.Manager;

namespace EvroTec.Gui.Wizard
{
    public class PBLayerAddDialog : Form
    {
        private System.ComponentModel.IContainer components = null;

        public PBLayerAddDialog(string levelName, LevelData levelData, bool bEdit = false)
        {
            InitializeComponent();

            LevelName = levelName;
            BaseHeight = levelData.BaseElevation;
            FloorToFloorHeight = levelData.LevelHeight;

            // If the level list cannot be read, the combo stays empty and the visibility setup
            // below is skipped.
            if (!AnLevelMngr.LevelList(out var levelList))
                return;

            // Builds a separate dictionary, so removing the current level affects only this local
            // copy.
            var available = new Dictionary<string, LevelData>(levelList);

            if (available.ContainsKey(levelName))
                available.Remove(levelName);

            // Matches the combo to the checkbox's initial state; PBCkClone_CheckedChanged keeps
            // them in step afterwards.
            PBCmbLevel.Visible = PBCkClone.Checked;

            PBCmbLevel.Items.AddRange(available.Keys.ToArray());
            
            // With exactly one candidate it is preselected, so checking the clone box needs no
            // further choice.
            if (available.Count == 1)
                PBCmbLevel.SelectedIndex = 0;
            
            if (available.Count == 0)
                PBCkClone.Visible = false;
        }
        /// <summary>
        /// Nome del livello impostato tramite la form.
        /// </summary>
        public string LevelName { get; set; } = string.Empty;
        /// <summary>
        /// Quota di base impostata tramite la form.
        /// </summary>
        public double BaseHeight { get; set; } = LevelManager.DefaultBaseElevation;
        /// <summary>
        /// Altezza di interpiano impostata tramite la form.
        /// </summary>
        public double FloorToFloorHeight { get; set; } = LevelManager.DefaultLevelHeight;
        /// <summary>
        /// Indica se il nuovo piano deve essere generato clonando un piano esistente.
        /// </summary>
        public bool CloneLevel { get; private set; }
        /// <summary>
        /// Indica se la finestra deve essere utilizzata esclusivamente per la gestione dei livelli,
        /// rendendo di sola lettura i campi non pertinenti.
        /// </summary>
        public bool OnlyManageLevel { get; set; }
        /// <summary>
        /// Nome del livello selezionato come sorgente per la clonazione.
        /// </summary>
        public string LevelToClone { get; private set; }
        /// <summary>
        /// OKbutton carries DialogResult.OK, so the form would close after this handler; each
        /// failed check sets DialogResult to None to keep it open. CloneLevel, LevelToClone and
        /// LevelName are assigned before the later checks run, while BaseHeight and
        /// FloorToFloorHeight change only when every check passes.
        /// </summary>
        private void OKbutton_Click(object sender, EventArgs e)
        {
            CloneLevel = PBCkClone.Checked;

            if (CloneLevel)
            {
                if (PBCmbLevel.SelectedIndex < 0)
                {
                    MessageBox.Show(Resource.msgLevelClone, Resource.msgError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    PBCmbLevel.Focus();
                    DialogResult = DialogResult.None;

                    return;
                }

                // With the DropDownList style, Text is the key of the selected level.
                LevelToClone = PBCmbLevel.Text;
            }

            LevelName = PBTxtBxLevel.Text;

            if (string.IsNullOrEmpty(LevelName))
            {
                MessageBox.Show(Resource.msgInsertValidLevel, Resource.msgError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                PBTxtBxLevel.Focus();
                DialogResult = DialogResult.None;

                return;
            }

            double baseLevel = (double)PBNmrUpDwnQuotaBase.Value;
            double levelHeight = (double)PBNmrUpDwnInterpiano.Value;

            // Only the height must be positive; the base elevation may be zero or negative within
            // the control's range.
            if (levelHeight <= 0)
            {
                MessageBox.Show(Resource.msgSetPositiveValue, Resource.msgError, MessageBoxButtons.OK, MessageBoxIcon.Error);

                PBNmrUpDwnInterpiano.Focus();
                DialogResult = DialogResult.None;

                return;
            }
            
            BaseHeight = baseLevel;
            FloorToFloorHeight = levelHeight;
        }

        /// <summary>
        /// Read-only state is applied before the values and focus are restored, and both happen
        /// before the Shown event is raised.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            SetItemsReadWrite();
            RepopulateItems();
            base.OnShown(e);
        }
        
        private void SetItemsReadWrite()
        { 
            PBTxtBxLevel.ReadOnly = OnlyManageLevel;
        }

        private void RepopulateItems()
        {
            // An empty name leaves whatever text the designer resources gave the box.
            if (LevelName != string.Empty)
            {
                PBTxtBxLevel.Text = LevelName;
            }
            
            // Focus goes to the name box normally, or to the height box when the dialog only
            // manages levels and the name is read-only.
            if (PBTxtBxLevel.CanFocus && !OnlyManageLevel)
            {
                PBTxtBxLevel.Focus();
            }
            
            if (PBNmrUpDwnInterpiano.CanFocus && OnlyManageLevel)
            {
                PBNmrUpDwnInterpiano.Focus();
            }

            // NumericUpDown.Value throws ArgumentOutOfRangeException if the property lies outside
            // the control's Minimum and Maximum.
            PBNmrUpDwnQuotaBase.Value = (decimal)BaseHeight;
            PBNmrUpDwnInterpiano.Value = (decimal)FloorToFloorHeight;
        }
        private void Annullabutton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void PBCkClone_CheckedChanged(object sender, EventArgs e)
        {
            PBCmbLevel.Visible = PBCkClone.Checked;
        }

        private void PBNmrUpDwnQuotaBase_Enter(object sender, EventArgs e)
        {
            // BeginInvoke defers the selection until the focus change has finished, so the whole
            // text ends up selected and ready to be overwritten.
            this.BeginInvoke((System.Action)(() =>
            {
                PBNmrUpDwnQuotaBase.Select(0, PBNmrUpDwnQuotaBase.Text.Length);
            }));
        }

        private void PBNmrUpDwnInterpiano_Enter(object sender, EventArgs e)
        {
            this.BeginInvoke((System.Action)(() =>
            {
                PBNmrUpDwnInterpiano.Select(0, PBNmrUpDwnInterpiano.Text.Length);
            }));
        }

        private void PBTxtBxLevel_Enter(object sender, EventArgs e)
        {
            this.BeginInvoke((System.Action)(() =>
            {
                PBTxtBxLevel.Select(0, PBTxtBxLevel.Text.Length);
            }));
        }

        /// <summary>
        /// Releases the designer's component container along with the form.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PBLayerAddDialog));
            Annullabutton = new System.Windows.Forms.Button();
            OKbutton = new System.Windows.Forms.Button();
            lblLevel = new System.Windows.Forms.Label();
            groupLayerAdd = new System.Windows.Forms.GroupBox();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            PBLblAltezzaInterpiano = new System.Windows.Forms.Label();
            PBTxtBxLevel = new System.Windows.Forms.TextBox();
            PBLblQuotaBase = new System.Windows.Forms.Label();
            PBNmrUpDwnInterpiano = new System.Windows.Forms.NumericUpDown();
            PBNmrUpDwnQuotaBase = new System.Windows.Forms.NumericUpDown();
            PBCkClone = new System.Windows.Forms.CheckBox();
            PBCmbLevel = new System.Windows.Forms.ComboBox();
            groupLayerAdd.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)PBNmrUpDwnInterpiano).BeginInit();
            ((System.ComponentModel.ISupportInitialize)PBNmrUpDwnQuotaBase).BeginInit();
            SuspendLayout();
            // 
            // Annullabutton
            // 
            Annullabutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(Annullabutton, "Annullabutton");
            Annullabutton.Name = "Annullabutton";
            Annullabutton.UseVisualStyleBackColor = true;
            Annullabutton.Click += Annullabutton_Click;
            // 
            // OKbutton
            // 
            OKbutton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(OKbutton, "OKbutton");
            OKbutton.Name = "OKbutton";
            OKbutton.UseVisualStyleBackColor = true;
            OKbutton.Click += OKbutton_Click;
            // 
            // lblLevel
            // 
            resources.ApplyResources(lblLevel, "lblLevel");
            lblLevel.Name = "lblLevel";
            // 
            // groupLayerAdd
            // 
            groupLayerAdd.Controls.Add(tableLayoutPanel1);
            resources.ApplyResources(groupLayerAdd, "groupLayerAdd");
            groupLayerAdd.Name = "groupLayerAdd";
            groupLayerAdd.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(lblLevel, 0, 0);
            tableLayoutPanel1.Controls.Add(PBLblAltezzaInterpiano, 0, 2);
            tableLayoutPanel1.Controls.Add(PBTxtBxLevel, 1, 0);
            tableLayoutPanel1.Controls.Add(PBLblQuotaBase, 0, 1);
            tableLayoutPanel1.Controls.Add(PBNmrUpDwnInterpiano, 1, 2);
            tableLayoutPanel1.Controls.Add(PBNmrUpDwnQuotaBase, 1, 1);
            tableLayoutPanel1.Controls.Add(PBCkClone, 0, 3);
            tableLayoutPanel1.Controls.Add(PBCmbLevel, 1, 3);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // PBLblAltezzaInterpiano
            // 
            resources.ApplyResources(PBLblAltezzaInterpiano, "PBLblAltezzaInterpiano");
            PBLblAltezzaInterpiano.Name = "PBLblAltezzaInterpiano";
            // 
            // PBTxtBxLevel
            // 
            resources.ApplyResources(PBTxtBxLevel, "PBTxtBxLevel");
            PBTxtBxLevel.Name = "PBTxtBxLevel";
            PBTxtBxLevel.Enter += PBTxtBxLevel_Enter;
            // 
            // PBLblQuotaBase
            // 
            resources.ApplyResources(PBLblQuotaBase, "PBLblQuotaBase");
            PBLblQuotaBase.Name = "PBLblQuotaBase";
            // 
            // PBNmrUpDwnInterpiano
            // 
            resources.ApplyResources(PBNmrUpDwnInterpiano, "PBNmrUpDwnInterpiano");
            PBNmrUpDwnInterpiano.DecimalPlaces = 2;
            PBNmrUpDwnInterpiano.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            PBNmrUpDwnInterpiano.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            PBNmrUpDwnInterpiano.Name = "PBNmrUpDwnInterpiano";
            PBNmrUpDwnInterpiano.Enter += PBNmrUpDwnInterpiano_Enter;
            // 
            // PBNmrUpDwnQuotaBase
            // 
            resources.ApplyResources(PBNmrUpDwnQuotaBase, "PBNmrUpDwnQuotaBase");
            PBNmrUpDwnQuotaBase.DecimalPlaces = 2;
            PBNmrUpDwnQuotaBase.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            PBNmrUpDwnQuotaBase.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            PBNmrUpDwnQuotaBase.Minimum = new decimal(new int[] { 1000, 0, 0, int.MinValue });
            PBNmrUpDwnQuotaBase.Name = "PBNmrUpDwnQuotaBase";
            PBNmrUpDwnQuotaBase.Enter += PBNmrUpDwnQuotaBase_Enter;
            // 
            // PBCkClone
            // 
            resources.ApplyResources(PBCkClone, "PBCkClone");
            PBCkClone.Name = "PBCkClone";
            PBCkClone.UseVisualStyleBackColor = true;
            PBCkClone.CheckedChanged += PBCkClone_CheckedChanged;
            // 
            // PBCmbLevel
            // 
            resources.ApplyResources(PBCmbLevel, "PBCmbLevel");
            PBCmbLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            PBCmbLevel.FormattingEnabled = true;
            PBCmbLevel.Name = "PBCmbLevel";
            // 
            // PBLayerAddDialog
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(groupLayerAdd);
            Controls.Add(Annullabutton);
            Controls.Add(OKbutton);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PBLayerAddDialog";
            groupLayerAdd.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)PBNmrUpDwnInterpiano).EndInit();
            ((System.ComponentModel.ISupportInitialize)PBNmrUpDwnQuotaBase).EndInit();
            ResumeLayout(false);
        }

        private System.Windows.Forms.Button Annullabutton;
        private System.Windows.Forms.Button OKbutton;
        private System.Windows.Forms.Label lblLevel;
        private System.Windows.Forms.GroupBox groupLayerAdd;
        private System.Windows.Forms.TextBox PBTxtBxLevel;
        private System.Windows.Forms.Label PBLblAltezzaInterpiano;
        private System.Windows.Forms.Label PBLblQuotaBase;
        private System.Windows.Forms.NumericUpDown PBNmrUpDwnInterpiano;
        private System.Windows.Forms.NumericUpDown PBNmrUpDwnQuotaBase;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.CheckBox PBCkClone;
        private System.Windows.Forms.ComboBox PBCmbLevel;
    }
}
