/*
 * Edits the name and thickness of the current wall style and offers to duplicate it. The
 * constructor loads the style named by WallCurrentStyle.StyleName from StyleManager, and OnShown
 * copies it into the controls. OK runs ModifyWallStyle, which refuses a non-positive thickness,
 * builds a new WallStyle that keeps the old priority and colours, sends it to
 * AnStyleMngr.UpdateStyle under the old name, then reloads and redisplays. Duplicate opens a
 * second dialog with a suggested name and, on OK, reloads the current style.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace EvroTec.Gui.Wizard
{
    /// <summary>
    /// Form di modifica dello stile parete corrente (nome e spessore),
    /// con possibilità di duplicarlo.
    /// </summary>
    public class PBWallStyleDialog : Form
    {
        /// <summary>
        /// Public so callers can read the style after the dialog closes; it is replaced after each
        /// update or duplicate.
        /// </summary>
        public EvroTec.Core.Styles.WallStyle CurWallStyle;

        //===========================================================================
        // COSTRUTTORE
        //===========================================================================
        public PBWallStyleDialog()
        {
            InitializeComponent();
            // Only loads the style; the controls are filled later, in OnShown.
            CurWallStyle = EvroTec.Core.Styles.StyleManager.Get(
                EvroTec.Core.Commands.WallCurrentStyle.StyleName);
           
        }

        //===========================================================================
        // EVENTI FORM
        //===========================================================================
        protected override void OnShown(EventArgs e)
        {
            // Controls are filled before base.OnShown raises the Shown event, so handlers of that
            // event see the loaded values.
            SetItems();
            base.OnShown(e);
        }

        private void SetItems()
        {
            if (CurWallStyle != null)
            {
                PBTxtBxNameStyleValue.Text = CurWallStyle.StyleName;
                // The NumericUpDown setter throws if the thickness lies outside the control's
                // Minimum (0.05) to Maximum range.
                PBTxtBxThiknsValue.Value = (decimal)CurWallStyle.Thickness;
            }
        }

        private void PBOKButton_Click(System.Object? sender, EventArgs e)
        {
            // The OK button has no DialogResult of its own, so closing depends on this: None keeps
            // the form open after a rejected thickness.
            if( ModifyWallStyle())
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.DialogResult = DialogResult.None;
            }
           
        }

        private void PBDuplicateButton_Click(object? sender, EventArgs e)
        {
            // The suggestion is the current-style name plus "_new", e.g. "Base" becomes
            // "Base_new".
            var dlg = new PBWallStyleDuplicateDialog(SuggestNewName(), CurWallStyle);
            var result = dlg.ShowDialog();

            if (result == DialogResult.OK)
            {
                // Reloads by the current-style name as it stands after the duplicate dialog, then
                // refreshes the controls.
                CurWallStyle = EvroTec.Core.Styles.StyleManager.Get(
                    EvroTec.Core.Commands.WallCurrentStyle.StyleName);
                SetItems();
            }
        }
        
        #region--------------Inserimento parametri stile parete-----------------

        private string SuggestNewName() => EvroTec.Core.Commands.WallCurrentStyle.StyleName + "_new";

        #endregion--------------Inserimento parametri stile parete-----------------
        
        
        private void PBButtonCancel_Click(object? sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        ///     Modifica dello stile della parete del parametro corrente
        /// </summary>
        /// <returns></returns>
        private bool ModifyWallStyle() 
        {
            string nameStyle = PBTxtBxNameStyleValue.Text;
            double thicknss  = (double)PBTxtBxThiknsValue.Value; 
            
            // The control's minimum of 0.05 already keeps this positive; the check is a second
            // guard with an error box.
            if ( thicknss <= 0 )
            {
                MessageBox.Show( Properties.Resource.msgSetPositiveValue, 
                                 Properties.Resource.msgError, 
                                 MessageBoxButtons.OK,MessageBoxIcon.Error);
               return false;
            }
            
            // Nuovo nome
            if ( nameStyle != CurWallStyle.StyleName && EvroTec.Core.Styles.StyleManager.GetStyleNames().Contains(nameStyle) )
            {
                DialogResult =  DialogResult.Cancel;
            }
            //=====================================================================
            // aggiorna stile corrente
            EvroTec.Core.Styles.WallStyle newWallStyle = new EvroTec.Core.Styles.WallStyle(
                nameStyle, thicknss, CurWallStyle.Priority, CurWallStyle.ColorIndex, CurWallStyle.DxfColor);
            // The old name is the key of the style being replaced; priority, colour index and DXF
            // colour pass over unchanged.
            Support.Manager.AnStyleMngr.UpdateStyle(CurWallStyle.StyleName, newWallStyle);
            CurWallStyle = EvroTec.Core.Styles.StyleManager.Get(CurWallStyle.StyleName); // questo corrente
            // Redisplays whatever was reloaded, so the boxes show the stored values rather than
            // the typed ones.
            SetItems();
            return true;
        }
        
        #region ---------------Modifica dei valori dello stile-------------------
        
        /// <summary>
        /// click sul Textbox Nome dello stile
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PBTxtBxNameStyleValue_Enter(object? sender, EventArgs e)
        {
            //---------Seleziona tutto il testo incluso lo 0 quando premo sul textbox
            BeginInvoke(new Action(() =>  
            PBTxtBxNameStyleValue.Select(0, PBTxtBxNameStyleValue.Text.Length)));
        }
        
        /// <summary>
        /// click sul Textbox modifica del valore dello spessore
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PBTxtBxThiknsValue_Enter(object? sender, EventArgs e)
        {
            //---------Seleziona tutto il testo incluso lo 0 quando premo sul textbox
            BeginInvoke(new Action(() =>  
            PBTxtBxThiknsValue.Select(0, PBTxtBxThiknsValue.Text.Length)));
        }
         #endregion ---------------Modifica dei valori dello stile-------------------

        #region ---------------------------Designer----------------------

        private System.ComponentModel.IContainer components;
        private GroupBox PBWallStylegroupBox;
        private TableLayoutPanel tableLayoutPanel1;
        private Button PBOKButton;
        private Button PBDuplicateButton;
        private Label PBLblNameStyle;
        private Label PBLblThikness;
        private TextBox PBTxtBxNameStyleValue;
        private Button PBButtonAnnulla;
        private NumericUpDown PBTxtBxThiknsValue;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The thickness box starts at 0.05, allows nothing lower and steps by 0.05 (mantissa 5,
        /// scale 2) with two decimals. The OK button gets only a Click handler and no DialogResult,
        /// so closing is decided in PBOKButton_Click.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PBWallStyleDialog));
            PBWallStylegroupBox = new GroupBox();
            PBButtonAnnulla = new Button();
            PBOKButton = new Button();
            PBDuplicateButton = new Button();
            tableLayoutPanel1 = new TableLayoutPanel();
            PBLblNameStyle = new Label();
            PBLblThikness = new Label();
            PBTxtBxNameStyleValue = new TextBox();
            PBTxtBxThiknsValue = new NumericUpDown();
            PBWallStylegroupBox.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)PBTxtBxThiknsValue).BeginInit();
            SuspendLayout();
            // 
            // PBWallStylegroupBox
            // 
            resources.ApplyResources(PBWallStylegroupBox, "PBWallStylegroupBox");
            PBWallStylegroupBox.Controls.Add(PBButtonAnnulla);
            PBWallStylegroupBox.Controls.Add(PBOKButton);
            PBWallStylegroupBox.Controls.Add(PBDuplicateButton);
            PBWallStylegroupBox.Controls.Add(tableLayoutPanel1);
            PBWallStylegroupBox.Name = "PBWallStylegroupBox";
            PBWallStylegroupBox.TabStop = false;
            // 
            // PBButtonAnnulla
            // 
            resources.ApplyResources(PBButtonAnnulla, "PBButtonAnnulla");
            PBButtonAnnulla.Name = "PBButtonAnnulla";
            PBButtonAnnulla.UseVisualStyleBackColor = true;
            PBButtonAnnulla.Click += PBButtonCancel_Click;
            // 
            // PBOKButton
            // 
            resources.ApplyResources(PBOKButton, "PBOKButton");
            PBOKButton.Name = "PBOKButton";
            PBOKButton.UseVisualStyleBackColor = true;
            PBOKButton.Click += PBOKButton_Click;
            // 
            // PBDuplicateButton
            // 
            resources.ApplyResources(PBDuplicateButton, "PBDuplicateButton");
            PBDuplicateButton.Name = "PBDuplicateButton";
            PBDuplicateButton.UseVisualStyleBackColor = true;
            PBDuplicateButton.Click += PBDuplicateButton_Click;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(PBLblNameStyle, 0, 0);
            tableLayoutPanel1.Controls.Add(PBLblThikness, 0, 1);
            tableLayoutPanel1.Controls.Add(PBTxtBxNameStyleValue, 1, 0);
            tableLayoutPanel1.Controls.Add(PBTxtBxThiknsValue, 1, 1);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // PBLblNameStyle
            // 
            resources.ApplyResources(PBLblNameStyle, "PBLblNameStyle");
            PBLblNameStyle.Name = "PBLblNameStyle";
            // 
            // PBLblThikness
            // 
            resources.ApplyResources(PBLblThikness, "PBLblThikness");
            PBLblThikness.Name = "PBLblThikness";
            // 
            // PBTxtBxNameStyleValue
            // 
            resources.ApplyResources(PBTxtBxNameStyleValue, "PBTxtBxNameStyleValue");
            PBTxtBxNameStyleValue.Name = "PBTxtBxNameStyleValue";
            PBTxtBxNameStyleValue.Enter += PBTxtBxNameStyleValue_Enter;
            // 
            // PBTxtBxThiknsValue
            // 
            resources.ApplyResources(PBTxtBxThiknsValue, "PBTxtBxThiknsValue");
            PBTxtBxThiknsValue.DecimalPlaces = 2;
            PBTxtBxThiknsValue.Increment = new decimal(new int[] { 5, 0, 0, 131072 });
            PBTxtBxThiknsValue.Minimum = new decimal(new int[] { 5, 0, 0, 131072 });
            PBTxtBxThiknsValue.Name = "PBTxtBxThiknsValue";
            PBTxtBxThiknsValue.Value = new decimal(new int[] { 5, 0, 0, 131072 });
            PBTxtBxThiknsValue.Enter += PBTxtBxThiknsValue_Enter;
            // 
            // PBWallStyleDialog
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(PBWallStylegroupBox);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PBWallStyleDialog";
            PBWallStylegroupBox.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)PBTxtBxThiknsValue).EndInit();
            ResumeLayout(false);
        }

        #endregion ---------------------------Designer----------------------
        
    }
}
