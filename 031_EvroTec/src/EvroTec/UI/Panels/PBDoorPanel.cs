/*
 * Builds the door palette panel: a title, a 2D/3D toggle button and three slots that Initialize
 * fills with a levels control, an actions control and a door control. The door control receives
 * the panel's Bim object when it is created and again on every document change. Both the door
 * control and the levels control are refreshed on each UpdateUI call. Localized strings are
 * applied at initialization and on each localization refresh, and the minimum canvas width is
 * reapplied after a refresh.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using EvroTec.Core.Commands.View;
using EvroTec.Properties;
using EvroTec.Support;
using EvroTec.Support.Manager;
using EvroTec.UI.UserControlsUI;

namespace EvroTec.UI.Panels
{
    public class PBDoorPanel : BIMPanelBase
    {
        /// <summary>
        /// Each panel instance has its own bracket for UpdateUI passes.
        /// </summary>
        private readonly AnUpdateUIMngr _updateUIMngr = new AnUpdateUIMngr();

        /// <summary>
        /// Passed to the actions control as ParentPaletteName.
        /// </summary>
        public const string Key = "door";
        public override string PanelKey => Key;
        public override string Caption => Resource.cmdDoor;
        private PBUCLevels pbUserControlLevels1;
        private PBUCActions pbUserControlActions1;
        /// <summary>
        /// Null until Initialize; UpdateUI and OnDocumentChanged check it before use.
        /// </summary>
        private PBUCDoor pbUserControlDoor;

        private IContainer components;
        private Label lblTitle;
        private Button btn3D;
        private Panel pnlLevels;
        private Panel pnlActions;
        private Panel pnlDoor;
        private Panel panelOuter;
        private Panel panelCanvas;
        private ToolTip toolTipDoor;

        public PBDoorPanel()
        {
            InitializeComponent();
        }

        public override void Initialize()
        {
            // 1. Levels — fill the pnlLevels panel
            pbUserControlLevels1 = new PBUCLevels
            {
                CanAddLevel = true,
                InfoText = string.Empty,
                Dock = DockStyle.Fill
            };

            pnlLevels.Controls.Add(pbUserControlLevels1);
            pbUserControlLevels1.OnUpdateUserControlLevels += UpdateUI;

            // 2. Actions — fill the pnlActions panel
            pbUserControlActions1 = new PBUCActions
            {
                Dock = DockStyle.Fill
            };
            pbUserControlActions1.ParentPaletteName = PanelKey;
            pnlActions.Controls.Add(pbUserControlActions1);
            pbUserControlActions1.UpdateUIControl();

            // 3. Door — fill the pnlDoor panel
            pbUserControlDoor = new PBUCDoor
            {
                Dock = DockStyle.Fill
            };
            // Bim is assigned before the control is added, so it is already set when the control's
            // Load event can fire.
            pbUserControlDoor._bim = Bim;
            pbUserControlDoor.Load += pbUserControlDoor_Load;
            pnlDoor.Controls.Add(pbUserControlDoor);

            // The title and tooltip are set at startup as well as on each localization refresh.
            ApplyLocalizedStrings();
            UpdateUI();
        }

        /// <summary>
        /// Entry point chiamato ogni volta che lo stato dell'applicazione cambia.
        /// </summary>
        public override void UpdateUI()
        {
            // Sub-control khusus yang memiliki state sendiri tetap di-refresh.
            pbUserControlLevels1?.UpdateUIControl();
            // The door control is refreshed before the update bracket opens, like the levels
            // control.
            pbUserControlDoor?.UpdateUIControl();
            _updateUIMngr.BeginUpdateUI();
            try
            {
            }
            finally
            {
                // finally guarantees that EndUpdateUI follows BeginUpdateUI even when the
                // bracketed work throws.
                _updateUIMngr.EndUpdateUI();
            }
        }

        protected override void OnRefreshLocalization()
        {
            ApplyLocalizedStrings();
            // Reapplies the 339 minimum canvas width after the strings change.
            panelOuter_Resize(this, EventArgs.Empty);
        }

        protected override void OnDocumentChanged(object sender, Document doc)
        {
            // 1) allinea la chiave della palette al pannello corrente e ricarica le azioni
            if (pbUserControlActions1 != null)
            {
                pbUserControlActions1.ParentPaletteName = PanelKey;
                pbUserControlActions1.UpdateUIControl();
            }
            // 2) aggiorna anche lo stato generale del pannello
            if (pbUserControlDoor != null)
            {
                // Bim is handed over again on each document switch, so the door control holds
                // whatever Bim the base exposes after the switch.
                pbUserControlDoor._bim = Bim;
            }
            UpdateUI();
        }

        private void ApplyLocalizedStrings()
        {
            toolTipDoor.SetToolTip(btn3D, Resource.str2D_3D_switch);
            // The title text comes from ResCtrls, while the tooltip comes from Resource.
            lblTitle.Text = ResCtrls.strDoorTitle;
        }

        private void btn3D_Click(object sender, EventArgs e)
        {
            try
            {
                // A running command is cleared first; exceptions are caught and the click ends
                // silently.
                if (AnpPromptMng.IsACommandActive()) AnpPromptMng.ClearActiveCommand();

                AnpPromptMng.GoFocus();
                BimViewToggleCommand.BimViewToggle();
            }
            catch (Exception)
            {
            }
        }

        private void PBBtnCreateDoor_Click(object sender, EventArgs e)
        {
            // Clears any running command, then sends OPENING_ADD through Bim; when Bim is null
            // nothing is sent.
            if (AnpPromptMng.IsACommandActive()) AnpPromptMng.ClearActiveCommand();
            Bim?.SendCommand("OPENING_ADD");
        }

        private void pbUserControlDoor_Load(object sender, EventArgs e)
        {

        }

        private void panelOuter_Resize(object sender, EventArgs e)
        {
            // A client width of 200 gives 339, and a width of 420 gives 420.
            panelCanvas.Width = Math.Max(339, panelOuter.ClientSize.Width);
        }

        /// <summary>
        /// components owns toolTipDoor, so disposing it releases the tooltip before the base call
        /// disposes the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Children are added to panelCanvas while layout is suspended, and resource keys named
        /// after each control set its bounds and text.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PBDoorPanel));
            lblTitle = new Label();
            pnlLevels = new Panel();
            pnlDoor = new Panel();
            pnlActions = new Panel();
            btn3D = new Button();
            panelOuter = new Panel();
            panelCanvas = new Panel();
            toolTipDoor = new ToolTip(components);
            panelOuter.SuspendLayout();
            panelCanvas.SuspendLayout();
            SuspendLayout();
            // 
            // lblTitle
            // 
            resources.ApplyResources(lblTitle, "lblTitle");
            lblTitle.ForeColor = Color.FromArgb(32, 80, 150);
            lblTitle.Name = "lblTitle";
            // 
            // pnlLevels
            // 
            resources.ApplyResources(pnlLevels, "pnlLevels");
            pnlLevels.Name = "pnlLevels";
            // 
            // pnlDoor
            // 
            resources.ApplyResources(pnlDoor, "pnlDoor");
            pnlDoor.Name = "pnlDoor";
            // 
            // pnlActions
            // 
            resources.ApplyResources(pnlActions, "pnlActions");
            pnlActions.Name = "pnlActions";
            // 
            // btn3D
            // 
            btn3D.BackColor = Color.Transparent;
            resources.ApplyResources(btn3D, "btn3D");
            btn3D.ForeColor = Color.White;
            btn3D.Image = Resource._2D_3D;
            btn3D.Name = "btn3D";
            btn3D.UseVisualStyleBackColor = false;
            btn3D.Click += btn3D_Click;
            // 
            // panelOuter
            // 
            resources.ApplyResources(panelOuter, "panelOuter");
            panelOuter.BackColor = Color.Transparent;
            panelOuter.Controls.Add(panelCanvas);
            panelOuter.Name = "panelOuter";
            panelOuter.Resize += panelOuter_Resize;
            // 
            // panelCanvas
            // 
            panelCanvas.Controls.Add(lblTitle);
            panelCanvas.Controls.Add(pnlLevels);
            panelCanvas.Controls.Add(pnlDoor);
            panelCanvas.Controls.Add(pnlActions);
            panelCanvas.Controls.Add(btn3D);
            resources.ApplyResources(panelCanvas, "panelCanvas");
            panelCanvas.Name = "panelCanvas";
            // 
            // PBDoorPanel
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panelOuter);
            Name = "PBDoorPanel";
            panelOuter.ResumeLayout(false);
            panelCanvas.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
