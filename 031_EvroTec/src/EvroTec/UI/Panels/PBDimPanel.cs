/*
 * Builds the dimension palette panel. It has a fixed layout of buttons for automatic dimensioning,
 * sections, the 2D/3D view switch and four prospect commands, plus a levels control and an actions
 * control that Initialize inserts at run time. Each click handler moves focus to the command
 * prompt and then runs one command object. The dimension and section handlers first require an
 * active AutoCAD document and hold its lock while the command runs. UpdateUI, OnDocumentChanged
 * and OnRefreshLocalization are the hooks the panel base uses to refresh the view. The hosted
 * controls exist only after Initialize, so the refresh paths check them for null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MelteRex.Commands;
using MelteRex.Core.BIM.Section;
using Autodesk.AutoCAD.ApplicationServices;
using EvroTec.Core.Commands.View;
using EvroTec.Properties;
using EvroTec.Support;
using EvroTec.Support.Manager;
using EvroTec.UI.UserControlsUI;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.UI.Panels
{
    public class PBDimPanel : BIMPanelBase
    {
        /// <summary>
        /// Brackets each UpdateUI pass with BeginUpdateUI/EndUpdateUI; each panel instance creates
        /// its own, so this bracket is not shared with other panels.
        /// </summary>
        private readonly AnUpdateUIMngr _updateUIMngr = new AnUpdateUIMngr();

        /// <summary>
        /// Palette key for this panel; PanelKey returns it, and Initialize and OnDocumentChanged
        /// pass it to the actions control as ParentPaletteName.
        /// </summary>
        public const string Key = "dim";
        public override string PanelKey => Key;
        public override string Caption => Resource.cmdDim;
        /// <summary>
        /// Both hosted controls are created in Initialize and stay null until then.
        /// </summary>
        private PBUCLevels pbUserControlLevels1;
        private PBUCActions pbUserControlActions1;

        /// <summary>
        /// Owns the tooltip created in InitializeComponent, so the tooltip is released with the
        /// panel.
        /// </summary>
        private IContainer components;
        private Button PBAutoDim;
        private Button PBAutoDim3D;
        private Button PBSec;
        private Button PBSec3D;
        private Panel pnlActions;
        private Button btn3D;
        private Label lblTitle;
        private Panel pnlLevels;
        private Panel panelOuter;
        private Panel panelCanvas;
        private GroupBox grp_dim;
        private GroupBox grp_section;
        private ToolTip toolTipDim;
        private GroupBox Prospect;
        private Button PBProspVrt;
        private Button PBProspTag;
        private Button PBProspCross;
        private Button PBProspOrz;

        public PBDimPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each call adds new levels and actions controls and another UpdateUI subscription to the
        /// level change event.
        /// </summary>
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
            // A change raised by the levels control re-runs the whole panel refresh.
            pbUserControlLevels1.OnUpdateUserControlLevels += UpdateUI;

            // 2. Actions — fill the pnlActions panel
            pbUserControlActions1 = new PBUCActions
            {
                Dock = DockStyle.Fill
            };
            // The palette name is set before UpdateUIControl so the first refresh of the actions
            // control already sees this panel's key.
            pbUserControlActions1.ParentPaletteName = PanelKey;
            pnlActions.Controls.Add(pbUserControlActions1);
            pbUserControlActions1.UpdateUIControl();

            // Runs one refresh now that the levels control exists.
            UpdateUI();
        }

        /// <summary>
        /// Reassigns the tooltips and reapplies the canvas width rule directly, without waiting for
        /// a resize event.
        /// </summary>
        protected override void OnRefreshLocalization()
        {
            ApplyLocalizedStrings();
            panelOuter_Resize(this, EventArgs.Empty);
        }

        private void ApplyLocalizedStrings()
        {
            // These Resource strings replace the tooltips InitializeComponent read from the form
            // resources, including those of the four prospect buttons.
            toolTipDim.SetToolTip(PBAutoDim, Resource.strAutoDim);
            toolTipDim.SetToolTip(PBAutoDim3D, Resource.strAutoDim3D);
            toolTipDim.SetToolTip(PBSec, Resource.strSection);
            toolTipDim.SetToolTip(PBSec3D, Resource.strSection3D);
            toolTipDim.SetToolTip(btn3D, Resource.str2D_3D_switch);
            toolTipDim.SetToolTip(PBProspTag, Resource.strProspTag);
            toolTipDim.SetToolTip(PBProspCross, Resource.strProspCross);
            toolTipDim.SetToolTip(PBProspVrt, Resource.strProspVrt);
            toolTipDim.SetToolTip(PBProspOrz, Resource.strProspOrz);
        }

        /// <summary>
        /// Entry point chiamato ogni volta che lo stato dell'applicazione cambia.
        /// </summary>
        public override void UpdateUI()
        {
            // Sub-control khusus yang memiliki state sendiri tetap di-refresh.
            pbUserControlLevels1?.UpdateUIControl();
            // EndUpdateUI sits in finally, so every BeginUpdateUI is matched even if the work in
            // between throws.
            _updateUIMngr.BeginUpdateUI();
            try
            {
            }
            finally
            {
                _updateUIMngr.EndUpdateUI();
            }
        }

        protected override void OnDocumentChanged(object sender, Document doc)
        {
            // 1) allinea la chiave della palette al pannello corrente e ricarica le azioni
            if (pbUserControlActions1 != null)
            {
                // PanelKey is reassigned on every document switch; before Initialize the actions
                // control is null and only UpdateUI runs.
                pbUserControlActions1.ParentPaletteName = PanelKey;
                pbUserControlActions1.UpdateUIControl();
            }
            // 2) aggiorna anche lo stato generale del pannello
            UpdateUI();
        }

        private void PBAutoDim_Click(object sender, EventArgs e)
        {
            // Focus moves before the document check, so it moves even when no document is open.
            AnpPromptMng.GoFocus();
            // Commands started from a panel button run outside the command context, so the active
            // document is locked for their edits; with no document open the click does nothing.
            if (AcadApp.DocumentManager.MdiActiveDocument == null) return;
            using (AcadApp.DocumentManager.MdiActiveDocument.LockDocument())
            {
                var cmdDim = new DimBimCommand();
                cmdDim.CmdDimBim();
            }
        }

        /// <summary>
        /// Uses the same document check and lock as PBAutoDim_Click but runs the 3D dimensioning
        /// command.
        /// </summary>
        private void PBAutoDim3D_Click(object sender, EventArgs e)
        {
            AnpPromptMng.GoFocus();
            if (AcadApp.DocumentManager.MdiActiveDocument == null) return;
            using (AcadApp.DocumentManager.MdiActiveDocument.LockDocument())
            {
                var cmdDim = new DimBimCommand();
                cmdDim.CmdDimBim3D();
            }
        }

        /// <summary>
        /// Section commands use the same document check and lock, and each click creates a new
        /// SectionCommands instance.
        /// </summary>
        private void PBSec_Click(object sender, EventArgs e)
        {
            AnpPromptMng.GoFocus();
            if (AcadApp.DocumentManager.MdiActiveDocument == null) return;
            using (AcadApp.DocumentManager.MdiActiveDocument.LockDocument())
            {
                var cmdSec = new SectionCommands();
                cmdSec.CmdSecAdd();
            }
        }

        private void PBSec3D_Click(object sender, EventArgs e)
        {
            AnpPromptMng.GoFocus();
            if (AcadApp.DocumentManager.MdiActiveDocument == null) return;
            using (AcadApp.DocumentManager.MdiActiveDocument.LockDocument())
            {
                var cmdSec = new SectionCommands();
                cmdSec.CmdSec3D();
            }
        }

        private void btn3D_Click(object sender, EventArgs e)
        {
            try
            {
                // Any running command is cleared before the view toggle; an exception from
                // clearing, focusing or toggling is caught and the click ends silently.
                if (AnpPromptMng.IsACommandActive()) AnpPromptMng.ClearActiveCommand();

                AnpPromptMng.GoFocus();
                BimViewToggleCommand.BimViewToggle();
            }
            catch (Exception)
            {
            }
        }

        private void panelOuter_Resize(object sender, EventArgs e)
        {
            // Canvas width never drops below 339: a client width of 250 gives 339, and a width of
            // 500 gives 500.
            panelCanvas.Width = Math.Max(339, panelOuter.ClientSize.Width);
        }

        /// <summary>
        /// The prospect handlers take focus and run their command directly, with no active-document
        /// check and no document lock.
        /// </summary>
        private void PBProspTag_Click(object sender, EventArgs e)
        {
            AnpPromptMng.GoFocus();
            var prsp = new EvroTec.Core.BIM.Commands.ProspHelper();
            prsp.EvrotecPrsp();
        }

        private void PBProspCross_Click(object sender, EventArgs e)
        {
            AnpPromptMng.GoFocus();
            var prsp = new EvroTec.Core.BIM.Commands.ProspHelper();
            prsp.EvrotecCrs();
        }

        private void PBProspVrt_Click(object sender, EventArgs e)
        {
            AnpPromptMng.GoFocus();
            var prsp = new EvroTec.Core.BIM.Commands.ProspHelper();
            prsp.EvrotecVrt();
        }

        private void PBProspOrz_Click(object sender, EventArgs e)
        {
            AnpPromptMng.GoFocus();
            var prsp = new EvroTec.Core.BIM.Commands.ProspHelper();
            prsp.EvrotecOrz();
        }

        /// <summary>
        /// Disposing components releases the tooltip; the base call then disposes the child
        /// controls.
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
        /// Layout of each container is suspended while children are added and resumed at the end
        /// without forcing a layout pass. Positions, sizes and texts come from the form resources
        /// keyed by control name, and "$this" applies to the panel itself.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PBDimPanel));
            PBAutoDim = new Button();
            PBAutoDim3D = new Button();
            PBSec = new Button();
            PBSec3D = new Button();
            pnlActions = new Panel();
            btn3D = new Button();
            pnlLevels = new Panel();
            lblTitle = new Label();
            panelOuter = new Panel();
            panelCanvas = new Panel();
            Prospect = new GroupBox();
            PBProspOrz = new Button();
            PBProspVrt = new Button();
            PBProspTag = new Button();
            PBProspCross = new Button();
            grp_section = new GroupBox();
            grp_dim = new GroupBox();
            toolTipDim = new ToolTip(components);
            panelOuter.SuspendLayout();
            panelCanvas.SuspendLayout();
            Prospect.SuspendLayout();
            grp_section.SuspendLayout();
            grp_dim.SuspendLayout();
            SuspendLayout();
            // 
            // PBAutoDim
            // 
            PBAutoDim.BackColor = Color.Transparent;
            resources.ApplyResources(PBAutoDim, "PBAutoDim");
            PBAutoDim.ForeColor = Color.White;
            PBAutoDim.Image = Resource.Dim;
            PBAutoDim.Name = "PBAutoDim";
            PBAutoDim.UseVisualStyleBackColor = false;
            PBAutoDim.Click += PBAutoDim_Click;
            // 
            // PBAutoDim3D
            // 
            PBAutoDim3D.BackColor = Color.Transparent;
            resources.ApplyResources(PBAutoDim3D, "PBAutoDim3D");
            PBAutoDim3D.ForeColor = Color.White;
            PBAutoDim3D.Image = Resource.Dim_3D;
            PBAutoDim3D.Name = "PBAutoDim3D";
            PBAutoDim3D.UseVisualStyleBackColor = false;
            PBAutoDim3D.Click += PBAutoDim3D_Click;
            // 
            // PBSec
            // 
            PBSec.BackColor = Color.Transparent;
            resources.ApplyResources(PBSec, "PBSec");
            PBSec.ForeColor = Color.White;
            PBSec.Image = Resource.Section;
            PBSec.Name = "PBSec";
            PBSec.UseVisualStyleBackColor = false;
            PBSec.Click += PBSec_Click;
            // 
            // PBSec3D
            // 
            PBSec3D.BackColor = Color.Transparent;
            resources.ApplyResources(PBSec3D, "PBSec3D");
            PBSec3D.ForeColor = Color.White;
            PBSec3D.Image = Resource.Section_3D;
            PBSec3D.Name = "PBSec3D";
            PBSec3D.UseVisualStyleBackColor = false;
            PBSec3D.Click += PBSec3D_Click;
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
            // pnlLevels
            // 
            resources.ApplyResources(pnlLevels, "pnlLevels");
            pnlLevels.Name = "pnlLevels";
            // 
            // lblTitle
            // 
            resources.ApplyResources(lblTitle, "lblTitle");
            lblTitle.ForeColor = Color.FromArgb(32, 80, 150);
            lblTitle.Name = "lblTitle";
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
            panelCanvas.Controls.Add(Prospect);
            panelCanvas.Controls.Add(grp_section);
            panelCanvas.Controls.Add(grp_dim);
            panelCanvas.Controls.Add(pnlActions);
            panelCanvas.Controls.Add(btn3D);
            panelCanvas.Controls.Add(pnlLevels);
            panelCanvas.Controls.Add(lblTitle);
            resources.ApplyResources(panelCanvas, "panelCanvas");
            panelCanvas.Name = "panelCanvas";
            // 
            // Prospect
            // 
            Prospect.Controls.Add(PBProspOrz);
            Prospect.Controls.Add(PBProspVrt);
            Prospect.Controls.Add(PBProspTag);
            Prospect.Controls.Add(PBProspCross);
            resources.ApplyResources(Prospect, "Prospect");
            Prospect.Name = "Prospect";
            Prospect.TabStop = false;
            // 
            // PBProspOrz
            // 
            PBProspOrz.BackColor = Color.Transparent;
            resources.ApplyResources(PBProspOrz, "PBProspOrz");
            PBProspOrz.ForeColor = Color.White;
            PBProspOrz.Image = Resource.Horizontal_Alignment;
            PBProspOrz.Name = "PBProspOrz";
            toolTipDim.SetToolTip(PBProspOrz, resources.GetString("PBProspOrz.ToolTip"));
            PBProspOrz.UseVisualStyleBackColor = false;
            PBProspOrz.Click += PBProspOrz_Click;
            // 
            // PBProspVrt
            // 
            PBProspVrt.BackColor = Color.Transparent;
            resources.ApplyResources(PBProspVrt, "PBProspVrt");
            PBProspVrt.ForeColor = Color.White;
            PBProspVrt.Image = Resource.Vertical_Alignment;
            PBProspVrt.Name = "PBProspVrt";
            toolTipDim.SetToolTip(PBProspVrt, resources.GetString("PBProspVrt.ToolTip"));
            PBProspVrt.UseVisualStyleBackColor = false;
            PBProspVrt.Click += PBProspVrt_Click;
            // 
            // PBProspTag
            // 
            PBProspTag.BackColor = Color.Transparent;
            resources.ApplyResources(PBProspTag, "PBProspTag");
            PBProspTag.ForeColor = Color.White;
            PBProspTag.Image = Resource.Poly_Tag;
            PBProspTag.Name = "PBProspTag";
            PBProspTag.Tag = "Tag ";
            toolTipDim.SetToolTip(PBProspTag, resources.GetString("PBProspTag.ToolTip"));
            PBProspTag.UseVisualStyleBackColor = false;
            PBProspTag.Click += PBProspTag_Click;
            // 
            // PBProspCross
            // 
            PBProspCross.BackColor = Color.Transparent;
            resources.ApplyResources(PBProspCross, "PBProspCross");
            PBProspCross.ForeColor = Color.White;
            PBProspCross.Image = Resource.Cross_Alignment;
            PBProspCross.Name = "PBProspCross";
            toolTipDim.SetToolTip(PBProspCross, resources.GetString("PBProspCross.ToolTip"));
            PBProspCross.UseVisualStyleBackColor = false;
            PBProspCross.Click += PBProspCross_Click;
            // 
            // grp_section
            // 
            grp_section.Controls.Add(PBSec);
            grp_section.Controls.Add(PBSec3D);
            resources.ApplyResources(grp_section, "grp_section");
            grp_section.Name = "grp_section";
            grp_section.TabStop = false;
            // 
            // grp_dim
            // 
            grp_dim.Controls.Add(PBAutoDim3D);
            grp_dim.Controls.Add(PBAutoDim);
            resources.ApplyResources(grp_dim, "grp_dim");
            grp_dim.Name = "grp_dim";
            grp_dim.TabStop = false;
            // 
            // PBDimPanel
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panelOuter);
            Name = "PBDimPanel";
            panelOuter.ResumeLayout(false);
            panelCanvas.ResumeLayout(false);
            Prospect.ResumeLayout(false);
            grp_section.ResumeLayout(false);
            grp_dim.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
