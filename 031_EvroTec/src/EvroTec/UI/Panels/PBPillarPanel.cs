/*
 * Drives a palette panel that creates pillars in the active AutoCAD drawing. Initialize builds a
 * levels control and an actions control inside their host panels and ties level updates to
 * UpdateUI, which refreshes the levels control and refills the block-style combo from the drawing.
 * Add-from-polyline and insert-from-block first make sure the current layer is a BIM level, and
 * then run their commands through Bim.ExecuteInDocumentContext. Importing a block style from a DWG
 * refreshes the combo and preselects the new style. A document switch rebinds the actions control
 * and refreshes the whole panel.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;

using Microsoft.Win32;

using EvroTec;
using EvroTec.Core.BIM.Commands;
using EvroTec.Core.Commands.View;
using EvroTec.Properties;
using EvroTec.Support.Manager;
using EvroTec.UI;
using EvroTec.UI.UserControlsUI;

using AnApplicationView = Autodesk.AutoCAD.ApplicationServices;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

using static EvroTec.Core.BIM.Commands.PillarBlockCommands;

namespace EvroTec.UI.Panels
{
    public class PBPillarPanel : BIMPanelBase
    {
        /// <summary>
        /// The same key serves as PanelKey and as the ParentPaletteName given to the actions
        /// control.
        /// </summary>
        public const string Key = "pillar";

        public override string PanelKey => Key;

        private PBUCLevels pbUserControlLevels1;
        private PBUCActions pbUserControlActions1;

        public override string Caption => Resource.cmdPillar;

    /// <summary>
    /// UpdateUI wraps the combo refill between BeginUpdateUI and EndUpdateUI of this manager.
    /// </summary>
    private readonly AnUpdateUIMngr _updateUIMngr = new AnUpdateUIMngr();

        public PBPillarPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The child controls are created here, not in the constructor, so they stay null until
        /// Initialize runs; UpdateUI and OnDocumentChanged guard against that.
        /// </summary>
        public override void Initialize()
        {
            pbUserControlLevels1 = new PBUCLevels
            {
                CanAddLevel = true,
                InfoText = "",
                Dock = DockStyle.Fill
            };
            pnlLevels.Controls.Add(pbUserControlLevels1);
            // When the levels control raises its update event, the whole panel refreshes, so the
            // combo and levels stay in step.
            pbUserControlLevels1.OnUpdateUserControlLevels += UpdateUI;

            pbUserControlActions1 = new PBUCActions
            {
                Dock = DockStyle.Fill
            };
            // The palette name is set before the first UpdateUIControl call so that the first
            // refresh already carries this panel's key.
            pbUserControlActions1.ParentPaletteName = Key;
            pnlActions.Controls.Add(pbUserControlActions1);
            pbUserControlActions1.UpdateUIControl();

            ApplyLocalizedStrings();
            UpdateUI();
        }

        public override void UpdateUI()
        {
            pbUserControlLevels1?.UpdateUIControl();

            // The finally block ensures EndUpdateUI is paired with BeginUpdateUI even when listing
            // the blocks throws.
            _updateUIMngr.BeginUpdateUI();
            try
            {
                RefreshBlockPillarCombo();
            }
            finally
            {
                _updateUIMngr.EndUpdateUI();
            }
        }

        protected override void OnRefreshLocalization()
        {
            ApplyLocalizedStrings();
            // The resize handler is invoked directly so the canvas width is recomputed after the
            // localized texts change.
            panelOuter_Resize(this, EventArgs.Empty);
        }

        protected override void OnDocumentChanged(object sender, Document doc)
        {
            // A document can change before Initialize has created the actions control, hence the
            // null check.
            if (pbUserControlActions1 != null)
            {
                pbUserControlActions1.ParentPaletteName = Key;
                pbUserControlActions1.UpdateUIControl();
            }
            UpdateUI();
        }

        private void ApplyLocalizedStrings()
        {
            lblTitle.Text = ResCtrls.strPillarTitle;
            toolTipPillarPanel.SetToolTip(btn3D, Resource.str2D_3D_switch);
            toolTipPillarPanel.SetToolTip(PBPillarSec, Resource.strPillarFromSection);
            toolTipPillarPanel.SetToolTip(PBBtnAddPillarStyle, Resource.strPillarAddStyle);
            toolTipPillarPanel.SetToolTip(PBBtnAddPillar, Resource.strPillarAddFromPoly);
            toolTipPillarPanel.SetToolTip(PBBtnInsertPillar, Resource.strPillarInsertFromBlock);
        }

        // ----------------------------------------------------------------------

        private void PBBtnAddPillar_Click(object sender, EventArgs e)
        {
            AddPillar(true);
        }

        /// <summary>
        /// showTips only sets the visibility of the PLINE tip link; the sole caller passes true.
        /// </summary>
        private void AddPillar(bool showTips)
        {
            // Stops when there is no Bim host or no active document; the pattern both tests for
            // null and binds doc.
            if (Bim?.ActiveDocument is not { } doc) return;

            AnpPromptMng.ClearActiveCommand();
            Utils.SetFocusToDwgView();
            LnkLblTip.Visible = showTips;

            // Level rule: if the current layer is not BIM and some BIM level exists, the user is
            // told to pick one and nothing is added. If no BIM level exists, one is created and
            // made current, and the UI is refreshed so it appears in the levels control. Failed
            // creation aborts.
            if (!AnLevelMngr.IsBIM(AnLevelMngr.CurrentLayer()))
            {
                if (AnLevelMngr.HaveAtLeastABIMLevel())
                {
                    MessageBox.Show("Sono già disponibili livelli BIM, selezionane uno oppure creane uno nuovo!");
                    return;
                }
                else
                {
                    if (!AnLevelMngr.CreateNewBIMLevelAndSetCurrent())
                        return;
                    else
                        UpdateUI();
                }

            }

            // The MDI active document stays locked and focused for the whole pillar-add command.
            Document pbDoc = AcadApp.DocumentManager.MdiActiveDocument;
            using (DocumentLock doclock = pbDoc.LockDocument())
            {
                pbDoc.Window.Focus();
                Bim.ExecuteInDocumentContext((acadDoc) =>
                {
                    var parameters = new PillarAddParams();
                    PillarCommands.ExecutePillarAdd(pbDoc, parameters);
                });
            }

        }

        /// <summary>
        /// Hides the tip, cancels any running command, and queues the PLINE command so the user can
        /// draw the outline a pillar is built from. The flags activate the document without echoing
        /// the command.
        /// </summary>
        private void LnkLblTip_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LnkLblTip.Visible = false;
            if (AnpPromptMng.IsACommandActive())
                AnpPromptMng.ClearActiveCommand();

            AcadApp.DocumentManager.MdiActiveDocument?.SendStringToExecute(
                "_.PLINE" + "\n", true, false, false);
            Utils.SetFocusToDwgView();
        }

        /// <summary>
        /// Any running command is cancelled and focus moved to the prompt before the 2D/3D view is
        /// toggled.
        /// </summary>
        private void btn3D_Click(object sender, EventArgs e)
        {
            try
            {
                if (AnpPromptMng.IsACommandActive())
                    AnpPromptMng.ClearActiveCommand();

                AnpPromptMng.GoFocus();

                BimViewToggleCommand.BimViewToggle();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Select dwg of new block for pillar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PBBtnAddPillarStyle_Click(object sender, EventArgs e)
        {
            if (AnpPromptMng.IsACommandActive())
                AnpPromptMng.ClearActiveCommand();

            var pbDoc = AcadApp.DocumentManager.MdiActiveDocument;
            if (pbDoc == null) return;
            using (var docLock = pbDoc.LockDocument())
            {
                pbDoc.Window.Focus();

                Bim.ExecuteInDocumentContext((acadDoc) =>
                {
                    Database db = acadDoc.Database;
                    Editor ed = acadDoc.Editor;

                    // A null resource message falls back to an empty prompt string.
                    string filt = Resource.msgTemplateBlock ?? "";
                    PromptOpenFileOptions opt = new PromptOpenFileOptions(filt)
                    {
                        Filter = "File AutoCAD (*.dwg)|*.dwg",
                        InitialDirectory = AnDirectoryMngr.ModelResourceDirectory()
                    };
                    PromptFileNameResult fres = ed.GetFileNameForOpen(opt);

                    // Cancelling the file dialog leaves the drawing and the combo untouched.
                    if (fres.Status != PromptStatus.OK)
                        return;

                    ImportResult result = PillarBlockCommands.ExecutePillarBlockImport(
                        db, fres.StringResult);

                    // The combo must be refilled before the selection step below, or the imported
                    // name could not be found in it. For example, an import reporting blocks A
                    // then B selects B if the refresh listed it.
                    UpdateUI();

                    // Nothing is preselected when the import reports no blocks; otherwise the
                    // newest one is preselected only if the refresh listed it.
                    if (!result.ImportedBlocks.Any())
                        return;
                    string lastImported = result.ImportedBlocks.Last().BlockName;
                    if (cmbPillarBlockStyles.Items.Contains(lastImported))
                        cmbPillarBlockStyles.SelectedItem = lastImported;

                });

            }

        }

        /// <summary>
        /// Fills the ComboBox with block pillar styles
        /// </summary>
        private void RefreshBlockPillarCombo()
        {
            // Without an active document there is nothing to list, so the combo keeps its current
            // items.
            Document doc = AcadApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Database db = doc.Database;
            if (doc == null) return;

            // A call from a non-UI thread re-invokes this method on the combo's thread and
            // returns; the marshalled call repeats the document check.
            if (cmbPillarBlockStyles.InvokeRequired)
            {
                cmbPillarBlockStyles.Invoke(new Action(RefreshBlockPillarCombo));
                return;
            }


            // The selection is captured before Clear so it can survive the refill. With "P1"
            // selected: a new list [P0, P1] reselects P1, a list [P0] falls back to index 0, and
            // an empty list leaves no selection.
            string currentSelection = cmbPillarBlockStyles.SelectedItem as string;
            cmbPillarBlockStyles.Items.Clear();

            // The listing reads the block table inside this transaction, which is committed once
            // the names are copied.
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var blocks = PillarBlockCommands.ExecutePillarBlockList(db, tr);

                foreach (var b in blocks)
                {
                    cmbPillarBlockStyles.Items.Add(b.BlockName);
                }
                tr.Commit();
            }

            if (currentSelection != null && cmbPillarBlockStyles.Items.Contains(currentSelection))
                cmbPillarBlockStyles.SelectedItem = currentSelection;
            else if (cmbPillarBlockStyles.Items.Count > 0)
                cmbPillarBlockStyles.SelectedIndex = 0;

            // With no styles listed, the combo is disabled, leaving the insert handler with a null
            // selection.
            cmbPillarBlockStyles.Enabled = cmbPillarBlockStyles.Items.Count > 0;
        }

        /// <summary>
        /// Insert new pillar from block
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PBBtnInsertPillar_Click(object sender, EventArgs e)
        {

            if (AnpPromptMng.IsACommandActive())
                AnpPromptMng.ClearActiveCommand();

            if (!AnLevelMngr.IsBIM(AnLevelMngr.CurrentLayer()))
            {
                if (AnLevelMngr.HaveAtLeastABIMLevel())
                {
                    MessageBox.Show(ResCtrls.strSelectBIMLevel);
                    return;
                }
                else
                {
                    if (!AnLevelMngr.CreateNewBIMLevelAndSetCurrent())
                        return;
                    else
                        UpdateUI();
                }
            }

            // Inside the document context, an empty selection returns silently. Otherwise only the
            // block name comes from the combo; base offset, top offset and material are copied
            // from PillarInsertParams.FromCurrentStyle.
            Bim.ExecuteInDocumentContext((acadDoc) =>
            {
                var style = cmbPillarBlockStyles.SelectedItem as string;
                if (string.IsNullOrEmpty(style)) return;

                PillarInsertParams currParams = PillarInsertParams.FromCurrentStyle();
                var parameters = new PillarInsertParams
                {
                    BlockName = style,
                    BaseOffset = currParams.BaseOffset,
                    TopOffset = currParams.TopOffset,
                    MaterialName = currParams.MaterialName
                };

                PillarBlockCommands.ExecutePillarBlockInsert(acadDoc, parameters);
            });
        }

        private void PBPillarSec_Click(object sender, EventArgs e)
        {
            // The loft runs in pillar mode under a document lock. UpdateUI follows only after the
            // lock is released.
            AnpPromptMng.GoFocus();

            // Lock del documento
            Document doc = AcadApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            using (DocumentLock docLock = doc.LockDocument())
            {
                var ptDoc = new PillarLoftCommand();
                ptDoc.PillarLoftEX(PillarLoftCommand.TypeLoftPillarOrRoof._TypeLoftPillar);
            }

            UpdateUI();

        }

        private void panelOuter_Resize(object sender, EventArgs e)
        {
            // The canvas is never narrower than 339 (184 + 155) and widens with the outer panel: a
            // client width of 250 gives 339, and 500 gives 500.
            panelCanvas.Width = Math.Max(184 + 155, panelOuter.ClientSize.Width);
        }

        // ----------------------------------------------------------------------

        protected override void Dispose(bool disposing)
        {
            // Disposing components also disposes the tooltip, which is registered in that
            // container.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        // ======================================================================

        #region Designer

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Designer layout: sizes, texts and positions come from the resource file, and layout is
        /// suspended while the controls are nested into panelOuter, panelCanvas and grp_pillar.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PBPillarPanel));
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlLevels = new System.Windows.Forms.Panel();
            this.PBBtnAddPillar = new System.Windows.Forms.Button();
            this.PBPillarSec = new System.Windows.Forms.Button();
            this.PBBtnInsertPillar = new System.Windows.Forms.Button();
            this.PBBtnAddPillarStyle = new System.Windows.Forms.Button();
            this.cmbPillarBlockStyles = new System.Windows.Forms.ComboBox();
            this.PBLblPillarStyles = new System.Windows.Forms.Label();
            this.pnlActions = new System.Windows.Forms.Panel();
            this.LnkLblTip = new System.Windows.Forms.LinkLabel();
            this.panelOuter = new System.Windows.Forms.Panel();
            this.panelCanvas = new System.Windows.Forms.Panel();
            this.btn3D = new System.Windows.Forms.Button();
            this.grp_pillar = new System.Windows.Forms.GroupBox();
            this.toolTipPillarPanel = new System.Windows.Forms.ToolTip(this.components);
            this.panelOuter.SuspendLayout();
            this.panelCanvas.SuspendLayout();
            this.grp_pillar.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(80)))), ((int)(((byte)(150)))));
            this.lblTitle.Name = "lblTitle";
            // 
            // pnlLevels
            // 
            resources.ApplyResources(this.pnlLevels, "pnlLevels");
            this.pnlLevels.Name = "pnlLevels";
            // 
            // PBBtnAddPillar
            // 
            this.PBBtnAddPillar.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.PBBtnAddPillar, "PBBtnAddPillar");
            this.PBBtnAddPillar.ForeColor = System.Drawing.Color.White;
            this.PBBtnAddPillar.Image = global::EvroTec.Properties.Resource.Pillar_add;
            this.PBBtnAddPillar.Name = "PBBtnAddPillar";
            this.PBBtnAddPillar.UseVisualStyleBackColor = false;
            this.PBBtnAddPillar.Click += new System.EventHandler(this.PBBtnAddPillar_Click);
            // 
            // PBPillarSec
            // 
            this.PBPillarSec.AutoEllipsis = true;
            this.PBPillarSec.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.PBPillarSec, "PBPillarSec");
            this.PBPillarSec.ForeColor = System.Drawing.Color.White;
            this.PBPillarSec.Image = global::EvroTec.Properties.Resource.Pillar_by_section1;
            this.PBPillarSec.Name = "PBPillarSec";
            this.PBPillarSec.UseVisualStyleBackColor = false;
            this.PBPillarSec.Click += new System.EventHandler(this.PBPillarSec_Click);
            // 
            // PBBtnInsertPillar
            // 
            this.PBBtnInsertPillar.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.PBBtnInsertPillar, "PBBtnInsertPillar");
            this.PBBtnInsertPillar.ForeColor = System.Drawing.Color.White;
            this.PBBtnInsertPillar.Image = global::EvroTec.Properties.Resource.Pillar_insert;
            this.PBBtnInsertPillar.Name = "PBBtnInsertPillar";
            this.PBBtnInsertPillar.UseVisualStyleBackColor = false;
            this.PBBtnInsertPillar.Click += new System.EventHandler(this.PBBtnInsertPillar_Click);
            // 
            // PBBtnAddPillarStyle
            // 
            this.PBBtnAddPillarStyle.AutoEllipsis = true;
            this.PBBtnAddPillarStyle.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.PBBtnAddPillarStyle, "PBBtnAddPillarStyle");
            this.PBBtnAddPillarStyle.ForeColor = System.Drawing.Color.White;
            this.PBBtnAddPillarStyle.Image = global::EvroTec.Properties.Resource.Pillar2;
            this.PBBtnAddPillarStyle.Name = "PBBtnAddPillarStyle";
            this.PBBtnAddPillarStyle.UseVisualStyleBackColor = false;
            this.PBBtnAddPillarStyle.Click += new System.EventHandler(this.PBBtnAddPillarStyle_Click);
            // 
            // cmbPillarBlockStyles
            // 
            this.cmbPillarBlockStyles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbPillarBlockStyles, "cmbPillarBlockStyles");
            this.cmbPillarBlockStyles.FormattingEnabled = true;
            this.cmbPillarBlockStyles.Name = "cmbPillarBlockStyles";
            // 
            // PBLblPillarStyles
            // 
            resources.ApplyResources(this.PBLblPillarStyles, "PBLblPillarStyles");
            this.PBLblPillarStyles.Name = "PBLblPillarStyles";
            // 
            // pnlActions
            // 
            resources.ApplyResources(this.pnlActions, "pnlActions");
            this.pnlActions.Name = "pnlActions";
            // 
            // LnkLblTip
            // 
            this.LnkLblTip.ActiveLinkColor = System.Drawing.Color.SteelBlue;
            resources.ApplyResources(this.LnkLblTip, "LnkLblTip");
            this.LnkLblTip.LinkColor = System.Drawing.Color.SteelBlue;
            this.LnkLblTip.Name = "LnkLblTip";
            this.LnkLblTip.TabStop = true;
            this.LnkLblTip.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkLblTip_LinkClicked);
            // 
            // panelOuter
            // 
            resources.ApplyResources(this.panelOuter, "panelOuter");
            this.panelOuter.BackColor = System.Drawing.Color.Transparent;
            this.panelOuter.Controls.Add(this.panelCanvas);
            this.panelOuter.Name = "panelOuter";
            this.panelOuter.Resize += new System.EventHandler(this.panelOuter_Resize);
            // 
            // panelCanvas
            // 
            this.panelCanvas.Controls.Add(this.btn3D);
            this.panelCanvas.Controls.Add(this.grp_pillar);
            this.panelCanvas.Controls.Add(this.lblTitle);
            this.panelCanvas.Controls.Add(this.pnlLevels);
            this.panelCanvas.Controls.Add(this.pnlActions);
            this.panelCanvas.Controls.Add(this.LnkLblTip);
            resources.ApplyResources(this.panelCanvas, "panelCanvas");
            this.panelCanvas.Name = "panelCanvas";
            // 
            // btn3D
            // 
            this.btn3D.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btn3D, "btn3D");
            this.btn3D.ForeColor = System.Drawing.Color.White;
            this.btn3D.Image = global::EvroTec.Properties.Resource._2D_3D;
            this.btn3D.Name = "btn3D";
            this.btn3D.UseVisualStyleBackColor = false;
            this.btn3D.Click += new System.EventHandler(this.btn3D_Click);
            // 
            // grp_pillar
            // 
            this.grp_pillar.Controls.Add(this.cmbPillarBlockStyles);
            this.grp_pillar.Controls.Add(this.PBPillarSec);
            this.grp_pillar.Controls.Add(this.PBBtnInsertPillar);
            this.grp_pillar.Controls.Add(this.PBBtnAddPillar);
            this.grp_pillar.Controls.Add(this.PBBtnAddPillarStyle);
            this.grp_pillar.Controls.Add(this.PBLblPillarStyles);
            resources.ApplyResources(this.grp_pillar, "grp_pillar");
            this.grp_pillar.Name = "grp_pillar";
            this.grp_pillar.TabStop = false;
            // 
            // PBPillarPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelOuter);
            this.MinimizeBox = false;
            this.Name = "PBPillarPanel";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.panelOuter.ResumeLayout(false);
            this.panelCanvas.ResumeLayout(false);
            this.grp_pillar.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private Label lblTitle;
        private Panel pnlLevels;
        private Panel pnlActions;
        private Button PBBtnAddPillar;
        private LinkLabel LnkLblTip;
        private Button PBBtnInsertPillar;
        private Button PBBtnAddPillarStyle;
        private ComboBox cmbPillarBlockStyles;
        private Label PBLblPillarStyles;
        private Button PBPillarSec;
        private Panel panelOuter;
        private Panel panelCanvas;
        private Button btn3D;
        private GroupBox grp_pillar;
        private ToolTip toolTipPillarPanel;

        #endregion Designer
    }
}
