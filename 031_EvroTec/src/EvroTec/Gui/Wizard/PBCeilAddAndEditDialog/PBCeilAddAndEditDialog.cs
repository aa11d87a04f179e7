/*
 * Modal WinForms dialog that is used both to add and to edit a ceiling's thickness and upper
 * offset. The caller passes a DTO: its values seed the two numeric fields, and its opType chooses
 * the title and is carried into the result. When OK is pressed, the field values are packed into a
 * new DTO and checked by the nested validator. A valid DTO is stored in result and closes the
 * dialog with OK. An invalid one shows the validator's message and leaves the dialog open. Only
 * thickness is checked: it must be greater than zero.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using EvroTec.Support.Manager;

namespace EvroTec.Gui.Wizard.PBCeilAddAndEditDialog
{
    public partial class PBCeilAddAndEditDialog : Form
    {
        // -- PROPERTIES ------------------------------------------------------
        private PBCeilAddAndEditDialogDTO current;
        /// <summary>
        /// Null until OK accepts valid input, so a cancelled dialog leaves it null.
        /// </summary>
        public PBCeilAddAndEditDialogDTO result { get; private set; }
        /// <summary>
        /// Brackets the programmatic field writes in UpdateUI between BeginUpdateUI and
        /// EndUpdateUI; the finally there ensures EndUpdateUI runs even if a write throws.
        /// </summary>
        private AnUpdateUIMngr updateUIMngr = new AnUpdateUIMngr();
        // --------------------------------------------------------------------
        #region STATIC REGION

        #endregion //STATIC REGION
        #region PUBLIC REGION
        public PBCeilAddAndEditDialog(PBCeilAddAndEditDialogDTO current)
        {
            InitializeComponent();
            this.current = current; // Set current object
            // Set form's title bar
            switch (current.opType)
            {
                case PBCeilAddAndEditTypeOP.OP_TYPE_ADD: this.Text = Properties.Resource.strNameDialogForCeilAdd; break;
                // Any opType other than OP_TYPE_ADD, edit included, gets the edit title.
                default: this.Text = Properties.Resource.strNameDialogForCeilEdit; break;
            }
            UpdateUI(); // Update UI               
        }
        private void UpdateUI()
        {
            updateUIMngr.BeginUpdateUI();
            try
            {
                // NumericUpDown.Value throws when given a value outside Minimum..Maximum, and the
                // decimal cast throws for NaN or infinity, so such DTO values make the constructor
                // fail.
                nmrThickness.Value = (decimal)current.thickness;
                nmrUpperOffset.Value = (decimal)current.upperOffset;
            }
            finally { updateUIMngr.EndUpdateUI(); }
        }
        private void OKbutton_Click(object sender, EventArgs e) 
        {
            // Assembly candidate
            var candidateDTO = new PBCeilAddAndEditDialogDTO
                ((double)nmrThickness.Value,(double)nmrUpperOffset.Value,current.opType);
            // Validate candidate
            string? valMessage;
            var isValid = PBCeilAddAndEditDialogDTO.PBCeilAddAndEditDialogValidator.Validate(candidateDTO, out valMessage);
            if (!isValid)
            {
                // Invalid candidate
                if (valMessage != null) MessageBox.Show(string.Join(Environment.NewLine, valMessage), 
                    Properties.Resource.msgError, 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Warning, 
                    MessageBoxDefaultButton.Button1);
                // OKbutton has DialogResult OK set in the designer, which would close the form
                // after this handler; resetting it to None keeps the dialog open so the user can
                // correct the input.
                this.DialogResult = DialogResult.None;
                return;//Exit
            }
            // valid candidate
            this.result = candidateDTO;
            // Set explicitly so that the result stored just above comes with OK for ShowDialog.
            this.DialogResult = DialogResult.OK;            
            this.Close();            
        }
        private void nmrThickness_Enter(object sender, EventArgs e)
        {
            // BeginInvoke delays the select-all until the focus change has finished, so a mouse
            // click that moves the caret does not clear the selection.
            this.BeginInvoke(new Action(() =>
            {
                nmrThickness.Select(0, nmrThickness.Text.Length);
            }));
        }
        private void nmrUpperOffset_Enter(object sender, EventArgs e)
        {
            // Same delayed select-all for the upper offset field.
            this.BeginInvoke(new Action(() =>
            {
                nmrUpperOffset.Select(0, nmrUpperOffset.Text.Length);
            }));
        }
        #endregion //PUBLIC REGION
        #region HELPER REGION

        #endregion // HELPER REGION
        // -- TARGETS ---------------------------------------------------------
        #region TARGETS REGION

        #endregion //TARGETS REGION
        // --------------------------------------------------------------------
        #region OVERRIDE REGION
        #region Dispose overrides
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
        #endregion
        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox grpAddAndEdit;
        private System.Windows.Forms.Button OKbutton;
        private System.Windows.Forms.Button CancelButton;
        /// <summary>
        /// Designer layout: text, position and size come from the form's resource file through
        /// ApplyResources, and the OK and Cancel buttons carry fixed DialogResult values.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PBCeilAddAndEditDialog));
            this.grpAddAndEdit = new System.Windows.Forms.GroupBox();
            this.nmrThickness = new System.Windows.Forms.NumericUpDown();
            this.lblThickness = new System.Windows.Forms.Label();
            this.nmrUpperOffset = new System.Windows.Forms.NumericUpDown();
            this.lblUpperOffset = new System.Windows.Forms.Label();
            this.OKbutton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.grpAddAndEdit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nmrThickness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmrUpperOffset)).BeginInit();
            this.SuspendLayout();
            // 
            // grpAddAndEdit
            // 
            this.grpAddAndEdit.Controls.Add(this.nmrThickness);
            this.grpAddAndEdit.Controls.Add(this.lblThickness);
            this.grpAddAndEdit.Controls.Add(this.nmrUpperOffset);
            this.grpAddAndEdit.Controls.Add(this.lblUpperOffset);
            resources.ApplyResources(this.grpAddAndEdit, "grpAddAndEdit");
            this.grpAddAndEdit.Name = "grpAddAndEdit";
            this.grpAddAndEdit.TabStop = false;
            // 
            // nmrThickness
            // 
            resources.ApplyResources(this.nmrThickness, "nmrThickness");
            this.nmrThickness.DecimalPlaces = 2;
            this.nmrThickness.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.nmrThickness.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.nmrThickness.Name = "nmrThickness";
            this.nmrThickness.Enter += new System.EventHandler(this.nmrThickness_Enter);
            // 
            // lblThickness
            // 
            resources.ApplyResources(this.lblThickness, "lblThickness");
            this.lblThickness.Name = "lblThickness";
            // 
            // nmrUpperOffset
            // 
            resources.ApplyResources(this.nmrUpperOffset, "nmrUpperOffset");
            this.nmrUpperOffset.DecimalPlaces = 2;
            this.nmrUpperOffset.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.nmrUpperOffset.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.nmrUpperOffset.Name = "nmrUpperOffset";
            this.nmrUpperOffset.Enter += new System.EventHandler(this.nmrUpperOffset_Enter);
            // 
            // lblUpperOffset
            // 
            resources.ApplyResources(this.lblUpperOffset, "lblUpperOffset");
            this.lblUpperOffset.Name = "lblUpperOffset";
            // 
            // OKbutton
            // 
            this.OKbutton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.OKbutton, "OKbutton");
            this.OKbutton.Name = "OKbutton";
            this.OKbutton.UseVisualStyleBackColor = true;
            this.OKbutton.Click += new System.EventHandler(this.OKbutton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.CancelButton, "CancelButton");
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.UseVisualStyleBackColor = true;
            // 
            // PBCeilAddAndEditDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.OKbutton);
            this.Controls.Add(this.grpAddAndEdit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PBCeilAddAndEditDialog";
            this.grpAddAndEdit.ResumeLayout(false);
            this.grpAddAndEdit.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nmrThickness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmrUpperOffset)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
        private System.Windows.Forms.Label lblUpperOffset;
        private System.Windows.Forms.NumericUpDown nmrUpperOffset;
        private System.Windows.Forms.Label lblThickness;
        private System.Windows.Forms.NumericUpDown nmrThickness;
        #endregion //OVERRIDE REGION  
    }
    // ------------------------------------------------------------------------
    #region DTO
    // --------------------------
    // DTO   
    // --------------------------
    // ------------------------------------------------------------------------
    public record PBCeilAddAndEditDialogDTO(double thickness, double upperOffset, PBCeilAddAndEditTypeOP opType)
    {
        #region Validator
        // --------------
        // DTOValidator
        // --------------
        public static class PBCeilAddAndEditDialogValidator
        {
            public static bool Validate(PBCeilAddAndEditDialogDTO candidateDTO, out string? error)
            {
                // For example, thickness 0 or -0.5 sets the resource message and returns false,
                // while any upperOffset passes.
                error = null; // assume Valid
                // Validate: thickness
                if (candidateDTO.thickness <= 0) error = Properties.Resource.strErrCeilAddAndEditValue;
                // Return True if valid, otherwise False
                return (error == null);
            }
        }
        #endregion Validator
    }
    #endregion
}
