/*
 * A WinForms palette panel that hosts the wall and space tools for the active AutoCAD document.
 * Initialize places three child user controls (levels, wall properties, actions) into placeholder
 * panels. UpdateUI then refreshes them and reloads the wall style combo inside a
 * BeginUpdateUI/EndUpdateUI bracket, so the combo handler can ignore programmatic changes. The
 * wall drawing buttons check for an active BIM layer, read build parameters from the wall
 * properties control, lock the active document and dispatch the command through
 * Bim.ExecuteInDocumentContext. Document switches and localization refreshes re-run the labels and
 * UI updates.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.Commands;
using EvroTec.Core.Commands.View;
using EvroTec.Core.Styles;
using EvroTec.Core.System;
using EvroTec.Gui.Wizard;
using EvroTec.Modules.Compute;
using EvroTec.Properties;
using EvroTec.Support.Manager;
using EvroTec.UI;
using EvroTec.UI.UserControlsUI;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

#endregion

namespace EvroTec.UI.Panels
{
    /// <summary>
    /// Parete in UserControl: stessa narrativa dei pannelli storici (toolbar in palette).
    /// </summary>
    public class PBWallPanel : BIMPanelBase
    {
        /// <summary>
        /// Returned as PanelKey and also handed to the actions control as its ParentPaletteName, so
        /// both identify this panel by the same string.
        /// </summary>
        public const string Key = "wall";
        private PBUCLevels pbControlLevels1;
        private PBUCActions pbUserControlActions1;
        private PBUCWallProperties pbUserControlWallProperties1;

        private System.ComponentModel.IContainer components;
        private Label lblTitle;
        private ComboBox cmbWallStyle;
        private Label lblWallStyle;
        private GroupBox grpWall;
        private Button PDMeasureButton;
        private TableLayoutPanel tblActions;
        private ComboBox PBCmbBoxActions;
        private Label lblActions;
        private Panel pnlActions;
        private Panel pnlWallProperties;
        private Panel pnlLevels;
        private Button btn3D;
        private Button btnWallCurved;
        private Button btnVariableSectionWall;
        private Button btnWallLin;
        private ToolTip ctrlToolTip;
        private Panel panelOuter;
        private Panel panelCanvas;
        private Button btnSpace;
        private Button btnSpaceRemove;
        private Button btnSpaceEdit;
        private GroupBox grpSpace;
        private Button btnWallEdit;

        public override string PanelKey => Key;

        public override string Caption => Resource.cmdWall;

        /// <summary>
        /// Brackets programmatic refreshes, so cmbWallStyle_SelectionChangeCommitted can return
        /// early instead of restyling and drawing while the list is being rebuilt.
        /// </summary>
        private readonly AnUpdateUIMngr _updateUIMngr = new();
        /// <summary>
        /// Case-insensitive, so a caption such as "Wall" finds an entry stored as "wall";
        /// SelectPanelFromComboActions reads it to turn a combo caption into a panel key.
        /// </summary>
        private readonly Dictionary<string, string> _actionKeyByCaption =
            new(StringComparer.OrdinalIgnoreCase);

        public PBWallPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Child controls are built here, not in the constructor. Each is added to its placeholder
        /// panel before being refreshed, and the final UpdateUI runs after the localized strings
        /// are applied.
        /// </summary>
        public override void Initialize()
        {
            pbControlLevels1 = new PBUCLevels { CanAddLevel = true, InfoText = "" };
            pnlLevels.Controls.Add(pbControlLevels1);
            // Any change reported by the levels control re-runs the whole UpdateUI, which also
            // reloads the wall properties and the style list.
            pbControlLevels1.OnUpdateUserControlLevels += UpdateUI;

            pbUserControlWallProperties1 = new PBUCWallProperties();
            pnlWallProperties.Controls.Add(pbUserControlWallProperties1);

            pbUserControlActions1 = new PBUCActions
            {
                ParentPaletteName = Key
            };
            pnlActions.Controls.Add(pbUserControlActions1);
            pbUserControlActions1.UpdateUIControl();

            ApplyLocalizedStrings();
            UpdateUI();
        }

        /// <summary>
        /// The null-conditional calls let this run before Initialize has created the child controls
        /// without throwing.
        /// </summary>
        public override void UpdateUI()
        {
            pbControlLevels1?.UpdateUIControl();
            pbUserControlWallProperties1?.UpdateUIControl();

            // The finally block ends the update bracket even when loading the style names throws,
            // so user selections are not left being ignored.
            _updateUIMngr.BeginUpdateUI();
            try
            {
                ComboUpdateWallStyleList();
            }
            finally
            {
                _updateUIMngr.EndUpdateUI();
            }
        }

        protected override void OnRefreshLocalization()
        {
            ApplyLocalizedStrings();
            // Re-applies the minimum canvas width after the labels change.
            panelOuter_Resize(this, EventArgs.Empty);
        }

        protected override void OnDocumentChanged(object sender, Document doc)
        {
            // The actions control is null until Initialize runs. Otherwise it is rebound to Key
            // and refreshed for the newly active document.
            if (pbUserControlActions1 != null)
            {
                pbUserControlActions1.ParentPaletteName = Key;
                pbUserControlActions1.UpdateUIControl();
            }

            UpdateUI();
        }

        private void ApplyLocalizedStrings()
        {
            lblTitle.Text = ResCtrls.strWallTitle;
            lblWallStyle.Text = ResCtrls.strWallStyle;

            ctrlToolTip.SetToolTip(btnWallLin, ResCtrls.strWall);
            ctrlToolTip.SetToolTip(btnWallCurved, ResCtrls.strWallByEntity);
            ctrlToolTip.SetToolTip(btnVariableSectionWall, ResCtrls.strWallVar);
            ctrlToolTip.SetToolTip(btnSpace, ResCtrls.strSpace);
            ctrlToolTip.SetToolTip(btnSpaceEdit, ResCtrls.strSpaceEdit);
            ctrlToolTip.SetToolTip(btnSpaceRemove, ResCtrls.stdSpaceRemove);
            ctrlToolTip.SetToolTip(btn3D, Resource.str2D_3D_switch);

        }

        /// <summary>
        /// A user commit both sets the chosen style and immediately starts drawing a wall with it.
        /// Refreshes inside the update bracket do neither.
        /// </summary>
        private void cmbWallStyle_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (_updateUIMngr.isUpdatingUI())
                return;
            ChangeWallStyleFromSelection();
            DrawWall();
        }

        private void ChangeWallStyleFromSelection()
        {
            // With no selection, for example after an empty style list, no style is set.
            if (cmbWallStyle.SelectedItem == null)
                return;

            AnStyleMngr.WallSetStyle((string)cmbWallStyle.SelectedItem);
        }

        /// <summary>
        /// Does nothing without Bim, which leaves the old items in place. Otherwise the list is
        /// cleared and refilled; if the current style name is not among the names, nothing ends up
        /// selected.
        /// </summary>
        private void ComboUpdateWallStyleList()
        {
            if (Bim == null)
                return;
            cmbWallStyle.Items.Clear();
            var styles = StyleManager.GetStyleNames();
            if (styles.Count > 0)
            {
                cmbWallStyle.Items.AddRange(styles.ToArray());

                cmbWallStyle.SelectedItem = WallCurrentStyle.StyleName;
            }
        }

        private void btnGrid_Click(object sender, EventArgs e)
        {
            // Sends the grid command through Bim and does nothing when Bim is null.
            Bim?.SendCommand("_GRID_ADD");
        }

        private void btn3D_Click(object sender, EventArgs e)
        {
            // Any running command is cleared first so the view toggle does not start inside it.
            // Exceptions are caught and discarded without a message.
            try
            {
                if (AnpPromptMng.IsACommandActive())
                    AnpPromptMng.ClearActiveCommand();
                BimViewToggleCommand.BimViewToggle();
                AnpPromptMng.GoFocus();
            }
            catch (System.Exception)
            {
            }
        }

        private void btnDraw_Click(object sender, EventArgs e)
        {
            try
            {
                AnpPromptMng.GoFocus();
                DrawWall();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Checks if the current layer is a BIM layer; if not, prompts the user and optionally creates a new BIM level.
        /// </summary>
        /// <returns>True if the operation can proceed; false if the user should stop.</returns>
        private bool CheckForActiveBIMLayer()
        {
            // Outcomes: no document gives false; a BIM current layer gives true; a non-BIM layer
            // while BIM levels exist shows a message and gives false; with no BIM levels, a new
            // level is created and made current, then the UI is refreshed and true is returned, or
            // false if creation fails.
            if (Bim?.ActiveDocument == null)
                return false;

            if (!AnLevelMngr.IsBIM(AnLevelMngr.CurrentLayer()))
            {
                if (AnLevelMngr.HaveAtLeastABIMLevel())
                {
                    MessageBox.Show(ResCtrls.strSelectBIMLevel);
                    return false;
                }

                if (!AnLevelMngr.CreateNewBIMLevelAndSetCurrent())
                    return false;

                // Refreshes the panel so the levels control shows the newly created level.
                UpdateUI();
            }

            return true;
        }


        private void DrawWall()
        {
            // Both guards run before any parameters are read or the document is locked.
            if (!CheckForActiveBIMLayer())
                return;

            if (pbUserControlWallProperties1 is null)
                return;

            // Cattura i parametri direttamente dal post DTO
            WallAddParams wallCreateParam = pbUserControlWallProperties1.GetWallBuildParam();

            // Documento explicit: nessun riferimento a MdiActiveDocument nel dispatch
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // The using declaration holds the lock until the method returns, so it covers the
            // dispatch below. Focusing the document window sends the following input to the
            // drawing.
            using var docLock = doc.LockDocument();
            doc.Window.Focus();

            Bim.ExecuteInDocumentContext(d =>
                WallCommands.ExecuteWallDraw(d, wallCreateParam));
        }

        /// <summary>
        /// Only on OK is the list cleared and reloaded, after which the dialog's style is selected.
        /// </summary>
        public void ViewStyleProperties()
        {
            var dlg = new PBWallStyleDialog();
            if (dlg.ShowDialog() != DialogResult.OK)
                return;

            cmbWallStyle.Items.Clear();
            UpdateUI();
            // This only changes what the combo shows. WallSetStyle is not called, and
            // SelectionChangeCommitted does not fire for programmatic selection.
            cmbWallStyle.SelectedItem = dlg.CurWallStyle.StyleName;
        }

        private void PDMeasureButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (AnpPromptMng.IsACommandActive())
                    AnpPromptMng.ClearActiveCommand();

                Document doc = Application.DocumentManager.MdiActiveDocument;
                using var lockDoc = doc.LockDocument();
                // Starts MEASUREGEOM and answers its option prompt with _D for distance; each
                // newline acts as Enter.
                doc.SendStringToExecute("_MEASUREGEOM\n_D\n", true, false, false);
            }
            catch
            {
            }
        }

        private void lblWallStyle_Click(object sender, EventArgs e)
        {
            // UpdateUI runs here even when the dialog was cancelled.
            ViewStyleProperties();
            UpdateUI();
        }

        private void lblActions_Click(object sender, EventArgs e)
        {
            SelectPanelFromComboActions();
        }

        /// <summary>
        /// Activates the panel whose key matches the selected caption. A missing combo, a missing
        /// palette manager, an empty caption or an unknown caption each return without doing
        /// anything.
        /// </summary>
        private void SelectPanelFromComboActions()
        {
            if (PBCmbBoxActions == null)
                return;

            var pm = BimBootstrapper.PaletteManager;
            if (pm == null)
                return;

            try
            {
                // A null selection becomes an empty string and stops at the check below.
                string caption = Convert.ToString(PBCmbBoxActions.SelectedItem) ?? string.Empty;
                if (string.IsNullOrEmpty(caption) || !_actionKeyByCaption.TryGetValue(caption, out string panelKey))
                    return;

                pm.ActivateByKey(panelKey);
            }
            catch (System.Exception)
            {
            }
        }

        private void ResetConstraintOfWall()
        {
            // Does nothing before Initialize has created the properties control.
            pbUserControlWallProperties1?.ResetUpperConstraint();

        }

        /// <summary>
        /// Same guards and locking as DrawWall, but it reads the curve parameters and focuses
        /// through AnpPromptMng rather than the document window.
        /// </summary>
        private void btnWallCurved_Click(object sender, EventArgs e)
        {
            try
            {
                if (!CheckForActiveBIMLayer()) return;

                if (pbUserControlWallProperties1 is null)
                    return;

                WallCurveAddParams wallCurveCreateParam = pbUserControlWallProperties1.GetWallCurveBuildParam();

            AnpPromptMng.GoFocus();

                Document doc = Application.DocumentManager.MdiActiveDocument;
                using var docLock = doc.LockDocument();

                Bim.ExecuteInDocumentContext(d =>
                    WallCurveCommands.ExecuteWallCurveAdd(d, wallCurveCreateParam));
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Identical to the curved wall handler except that it dispatches ExecuteWallPolyAdd.
        /// </summary>
        private void btnVariableSectionWall_Click(object sender, EventArgs e)
        {
            try
            {
                if (!CheckForActiveBIMLayer()) return;

                if (pbUserControlWallProperties1 is null)
                    return;

                WallCurveAddParams wallCurveCreateParam = pbUserControlWallProperties1.GetWallCurveBuildParam();

                AnpPromptMng.GoFocus();

                Document doc = Application.DocumentManager.MdiActiveDocument;
                using var docLock = doc.LockDocument();

                Bim.ExecuteInDocumentContext(d =>
                    WallCurveCommands.ExecuteWallPolyAdd(d, wallCurveCreateParam));
            }
            catch (System.Exception)
            {
            }
        }


        private void panelOuter_Resize(object sender, EventArgs e)
        {
            // Keeps the canvas at least 339 px wide. For example, a client width of 250 gives 339,
            // and 400 gives 400.
            panelCanvas.Width = Math.Max(339, panelOuter.ClientSize.Width);
        }

        /// <summary>
        /// Requires an active BIM layer and the properties control before dispatching the space add
        /// command. Unlike the wall buttons, it takes no document lock here.
        /// </summary>
        private void btnSpace_Click(object sender, EventArgs e)
        {
            try
            {
                if (!CheckForActiveBIMLayer()) return;

                if (pbUserControlWallProperties1 is null)
                    return;

                WallCurveAddParams wallCreateParam = pbUserControlWallProperties1.GetWallCurveBuildParam();
                AnpPromptMng.GoFocus();

                Document doc = Application.DocumentManager.MdiActiveDocument;
                Bim.ExecuteInDocumentContext(d =>
                    VanoCommandsV2.ExecuteVanoAddV2(d));
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Same guards as btnSpace_Click, then dispatches the space edit command.
        /// </summary>
        private void btnSpaceEdit_Click(object sender, EventArgs e)
        {
            try
            {
                if (!CheckForActiveBIMLayer()) return;

                if (pbUserControlWallProperties1 is null)
                    return;

                WallCurveAddParams wallCreateParam = pbUserControlWallProperties1.GetWallCurveBuildParam();
                AnpPromptMng.GoFocus();

                Document doc = Application.DocumentManager.MdiActiveDocument;
                Bim.ExecuteInDocumentContext(d =>
                    VanoCommands.CmdVanoEdit());
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Same guards as btnSpace_Click, then dispatches the space remove command.
        /// </summary>
        private void btnSpaceRemove_Click(object sender, EventArgs e)
        {
            try
            {
                if (!CheckForActiveBIMLayer()) return;

                if (pbUserControlWallProperties1 is null)
                    return;

                WallCurveAddParams wallCreateParam = pbUserControlWallProperties1.GetWallCurveBuildParam();
                AnpPromptMng.GoFocus();

                Document doc = Application.DocumentManager.MdiActiveDocument;
                Bim.ExecuteInDocumentContext(d =>
                    VanoCommands.CmdVanoRemove());
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Needs only an active BIM layer, not the properties control. It clears any running
        /// command and dispatches only when an MDI document exists.
        /// </summary>
        private void btnWallEdit_Click(object sender, EventArgs e)
        {
            try
            {
                if (!CheckForActiveBIMLayer()) return;

                if (AnpPromptMng.IsACommandActive())
                    AnpPromptMng.ClearActiveCommand();

                AnpPromptMng.GoFocus();

                if (Application.DocumentManager.MdiActiveDocument != null)
                    Bim.ExecuteInDocumentContext(d =>
                        WallCommands.ExecuteWallEditEX(d));
            }
            catch (System.Exception)
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip. The child controls are disposed through the Controls
            // collection by the base disposal.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while the tree is built: panelOuter holds panelCanvas, which holds
        /// the group boxes and the three placeholder panels that Initialize fills later.
        /// ApplyResources sets the sizes, positions and texts from the resource file.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(PBWallPanel));
            btn3D = new Button();
            lblTitle = new Label();
            pnlLevels = new Panel();
            pnlWallProperties = new Panel();
            pnlActions = new Panel();
            grpWall = new GroupBox();
            btnWallEdit = new Button();
            cmbWallStyle = new ComboBox();
            lblWallStyle = new Label();
            PDMeasureButton = new Button();
            btnWallLin = new Button();
            btnVariableSectionWall = new Button();
            btnWallCurved = new Button();
            btnSpaceRemove = new Button();
            btnSpaceEdit = new Button();
            btnSpace = new Button();
            ctrlToolTip = new ToolTip(components);
            panelOuter = new Panel();
            panelCanvas = new Panel();
            grpSpace = new GroupBox();
            grpWall.SuspendLayout();
            panelOuter.SuspendLayout();
            panelCanvas.SuspendLayout();
            grpSpace.SuspendLayout();
            SuspendLayout();

            // btn3D
            btn3D.BackColor = Color.Transparent;
            resources.ApplyResources(btn3D, "btn3D");
            btn3D.ForeColor = Color.White;
            btn3D.Image = Resource._2D_3D;
            btn3D.Name = "btn3D";
            btn3D.UseVisualStyleBackColor = false;
            btn3D.Click += btn3D_Click;

            // lblTitle
            resources.ApplyResources(lblTitle, "lblTitle");
            lblTitle.ForeColor = Color.FromArgb(32, 80, 150);
            lblTitle.Name = "lblTitle";

            // pnlLevels
            resources.ApplyResources(pnlLevels, "pnlLevels");
            pnlLevels.Name = "pnlLevels";

            // pnlWallProperties
            resources.ApplyResources(pnlWallProperties, "pnlWallProperties");
            pnlWallProperties.Name = "pnlWallProperties";

            // pnlActions
            resources.ApplyResources(pnlActions, "pnlActions");
            pnlActions.Name = "pnlActions";

            // grpWall
            grpWall.Controls.Add(btnWallEdit);
            grpWall.Controls.Add(cmbWallStyle);
            grpWall.Controls.Add(lblWallStyle);
            grpWall.Controls.Add(PDMeasureButton);
            grpWall.Controls.Add(btnWallLin);
            grpWall.Controls.Add(btnVariableSectionWall);
            grpWall.Controls.Add(btnWallCurved);
            resources.ApplyResources(grpWall, "grpWall");
            grpWall.Name = "grpWall";
            grpWall.TabStop = false;

            // btnWallEdit
            btnWallEdit.Image = Resource.Wall_Edit1;
            resources.ApplyResources(btnWallEdit, "btnWallEdit");
            btnWallEdit.Name = "btnWallEdit";
            btnWallEdit.UseVisualStyleBackColor = true;
            btnWallEdit.Click += btnWallEdit_Click;

            // cmbWallStyle
            cmbWallStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(cmbWallStyle, "cmbWallStyle");
            cmbWallStyle.FormattingEnabled = true;
            cmbWallStyle.Name = "cmbWallStyle";
            cmbWallStyle.SelectionChangeCommitted += cmbWallStyle_SelectionChangeCommitted;

            // lblWallStyle
            lblWallStyle.Cursor = Cursors.Hand;
            resources.ApplyResources(lblWallStyle, "lblWallStyle");
            lblWallStyle.ForeColor = Color.SteelBlue;
            lblWallStyle.Name = "lblWallStyle";
            lblWallStyle.Click += lblWallStyle_Click;

            // PDMeasureButton
            resources.ApplyResources(PDMeasureButton, "PDMeasureButton");
            PDMeasureButton.Name = "PDMeasureButton";
            PDMeasureButton.UseVisualStyleBackColor = true;
            PDMeasureButton.Click += PDMeasureButton_Click;

            // btnWallLin
            btnWallLin.Image = Resource.Wall;
            resources.ApplyResources(btnWallLin, "btnWallLin");
            btnWallLin.Name = "btnWallLin";
            btnWallLin.UseVisualStyleBackColor = true;
            btnWallLin.Click += btnDraw_Click;

            // btnVariableSectionWall
            btnVariableSectionWall.Image = Resource.Wall_Section_Variable;
            resources.ApplyResources(btnVariableSectionWall, "btnVariableSectionWall");
            btnVariableSectionWall.Name = "btnVariableSectionWall";
            btnVariableSectionWall.UseVisualStyleBackColor = true;
            btnVariableSectionWall.Click += btnVariableSectionWall_Click;

            // btnWallCurved
            btnWallCurved.Image = Resource.Wall_Curve;
            resources.ApplyResources(btnWallCurved, "btnWallCurved");
            btnWallCurved.Name = "btnWallCurved";
            btnWallCurved.UseVisualStyleBackColor = true;
            btnWallCurved.Click += btnWallCurved_Click;

            // btnSpaceRemove
            btnSpaceRemove.Image = Resource.Space_delete;
            resources.ApplyResources(btnSpaceRemove, "btnSpaceRemove");
            btnSpaceRemove.Name = "btnSpaceRemove";
            btnSpaceRemove.UseVisualStyleBackColor = true;
            btnSpaceRemove.Click += btnSpaceRemove_Click;

            // btnSpaceEdit
            btnSpaceEdit.Image = Resource.Space_Edit;
            resources.ApplyResources(btnSpaceEdit, "btnSpaceEdit");
            btnSpaceEdit.Name = "btnSpaceEdit";
            btnSpaceEdit.UseVisualStyleBackColor = true;
            btnSpaceEdit.Click += btnSpaceEdit_Click;

            // btnSpace
            btnSpace.Image = Resource.Space;
            resources.ApplyResources(btnSpace, "btnSpace");
            btnSpace.Name = "btnSpace";
            btnSpace.UseVisualStyleBackColor = true;
            btnSpace.Click += btnSpace_Click;

            // panelOuter
            resources.ApplyResources(panelOuter, "panelOuter");
            panelOuter.BackColor = Color.Transparent;
            panelOuter.Controls.Add(panelCanvas);
            panelOuter.Name = "panelOuter";
            panelOuter.Resize += panelOuter_Resize;

            // panelCanvas
            panelCanvas.Controls.Add(btn3D);
            panelCanvas.Controls.Add(grpSpace);
            panelCanvas.Controls.Add(lblTitle);
            panelCanvas.Controls.Add(pnlActions);
            panelCanvas.Controls.Add(grpWall);
            panelCanvas.Controls.Add(pnlWallProperties);
            panelCanvas.Controls.Add(pnlLevels);
            resources.ApplyResources(panelCanvas, "panelCanvas");
            panelCanvas.Name = "panelCanvas";

            // grpSpace
            grpSpace.Controls.Add(btnSpace);
            grpSpace.Controls.Add(btnSpaceEdit);
            grpSpace.Controls.Add(btnSpaceRemove);
            resources.ApplyResources(grpSpace, "grpSpace");
            grpSpace.Name = "grpSpace";
            grpSpace.TabStop = false;

            // PBWallPanel
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panelOuter);
            Name = "PBWallPanel";
            grpWall.ResumeLayout(false);
            panelOuter.ResumeLayout(false);
            panelCanvas.ResumeLayout(false);
            grpSpace.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
