/*
 * Hosts a levels control and an actions control inside a width-clamped canvas, and turns button
 * clicks into AutoCAD work on the active document. The nine navigation buttons go through SetView,
 * which sends a command-line -VIEW preset. The elevation buttons either take Z from a picked point
 * or build a PBReassignBase for the current BIM level. Other buttons start a measuring command or
 * toggle the BIM view. Each button handler cancels any active command before acting. The child
 * controls exist only after Initialize, so UpdateUI and OnDocumentChanged guard against their
 * being null.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.Commands.View;
using EvroTec.Gui.Wizard;
using EvroTec.Properties;
using EvroTec.Support.Manager;
using EvroTec.UI.UserControlsUI;
using System;
using System.Windows.Forms;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.UI.Panels
{
    public partial class PBPointCloudPanel : BIMPanelBase
    {
        /// <summary>
        /// These nine keys are read only by SetView's switch, each mapping to one view preset; note
        /// that m_btnNO sends NW and m_btnSO sends SW.
        /// </summary>
        private const string TOP = "TOP";
        private const string BOTTOM = "BOTTOM";
        private const string LEFT = "LEFT";
        private const string RIGHT = "RIGHT";
        private const string FRONT = "FRONT";
        private const string SW = "SW";
        private const string SE = "SE";
        private const string NE = "NE";
        private const string NW = "NW";
        /// <summary>
        /// Returned as PanelKey and also given to the actions control as its ParentPaletteName.
        /// </summary>
        public const string Key = "point cloud";
        private PBUCLevels pbControlLevels1;
        private PBUCActions pbUserControlActions1;
        public override string PanelKey => Key;

        public override string Caption => Resource.cmdPointCloud;
        private readonly AnUpdateUIMngr _updateUIMngr = new AnUpdateUIMngr();
        AnUpdateUIMngr updateUIMngr = new AnUpdateUIMngr();

        public PBPointCloudPanel()
        {
            // Builds only the designer controls; the levels and actions controls are added later
            // by Initialize.
            InitializeComponent();
        }
        /// <summary>
        /// Initializes the controls and UI elements of the Point Cloud panel.
        /// </summary>
        public override void Initialize()
        {
            // Create and docking levels control
            pbControlLevels1 = new PBUCLevels { CanAddLevel = true, InfoText = string.Empty, Dock = DockStyle.Fill };
            pnlLevels.Controls.Add(pbControlLevels1);
            // Changes raised by the levels control call back into UpdateUI so the control
            // refreshes itself.
            pbControlLevels1.OnUpdateUserControlLevels += UpdateUI;
            // Create and docking action control
            pbUserControlActions1 = new PBUCActions { Dock = DockStyle.Fill };
            // ParentPaletteName is assigned before the first UpdateUIControl call, the same order
            // OnDocumentChanged keeps.
            pbUserControlActions1.ParentPaletteName = Key;
            pnlActions.Controls.Add(pbUserControlActions1);
            pbUserControlActions1.UpdateUIControl();
            ApplyLocalizedStrings();
            UpdateUI();
        }
        /// <summary>
        /// Updates the user interface by refreshing the state or content of UI control.
        /// </summary>
        public override void UpdateUI()
        {
            // The null check covers calls that arrive before Initialize has created the levels
            // control.
            pbControlLevels1?.UpdateUIControl();
        }

        protected override void OnRefreshLocalization()
        {
            ApplyLocalizedStrings();
            // Re-applies the canvas width rule directly instead of waiting for a Resize event.
            panelOuter_Resize(this, EventArgs.Empty);
        }

        protected override void OnDocumentChanged(object sender, Document doc)
        {
            // The actions control is null until Initialize runs, so this refresh is skipped before
            // then.
            if (pbUserControlActions1 != null)
            {
                pbUserControlActions1.ParentPaletteName = Key;
                pbUserControlActions1.UpdateUIControl();
            }
            UpdateUI();
        }

        private void ApplyLocalizedStrings()
        {
            toolTipCloudPanel.SetToolTip(PBBtnResetElevation, Resource.strResetElevation);
            toolTipCloudPanel.SetToolTip(PBBtnAssingElevation, Resource.strAssingElevatio);
            toolTipCloudPanel.SetToolTip(btn3D, Resource.str2D_3D_switch);
        }
        private void SetView(string csValue)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            if (AnpPromptMng.IsACommandActive())
            {
                AnpPromptMng.ClearActiveCommand();
            }
            string view;
            // Unknown keys return without sending anything; for example NE produces "_-view _neiso
            // ", where the trailing space acts as Enter to finish the command.
            switch (csValue)
            {
                case TOP: view = "_top"; break;
                case BOTTOM: view = "_bottom"; break;
                case LEFT: view = "_left"; break;
                case RIGHT: view = "_right"; break;
                case FRONT: view = "_front"; break;
                case SW: view = "_swiso"; break;
                case SE: view = "_seiso"; break;
                case NE: view = "_neiso"; break;
                case NW: view = "_nwiso"; break;
                default: return;
            }
            doc.SendStringToExecute("_-view " + view + " ", true, false, false);
        }

        private void m_btnNO_Click(object sender, EventArgs e)
        {
            SetView(NW);
        }

        private void m_btnAlto_Click(object sender, EventArgs e)
        {
            SetView(TOP);
        }

        private void m_btnNE_Click(object sender, EventArgs e)
        {
            SetView(NE);
        }

        private void m_btnSin_Click(object sender, EventArgs e)
        {
            SetView(LEFT);
        }

        private void m_btnDex_Click(object sender, EventArgs e)
        {
            SetView(RIGHT);
        }

        private void m_btnSO_Click(object sender, EventArgs e)
        {
            SetView(SW);
        }

        private void m_btnBasso_Click(object sender, EventArgs e)
        {
            SetView(BOTTOM);
        }

        private void m_btnSE_Click(object sender, EventArgs e)
        {
            SetView(SE);
        }

        private void m_btnFronte_Click(object sender, EventArgs e)
        {
            SetView(FRONT);
        }

        private void PBPointCloudPanel_ControlAdded(object sender, ControlEventArgs e)
        {

        }

        private void PBBtnResetElevation_Click(object sender, EventArgs e)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            if (AnpPromptMng.IsACommandActive())
            {
                AnpPromptMng.ClearActiveCommand();
            }
            // If the current layer is not a BIM level, the user is asked to pick one when any
            // exists; otherwise a new BIM level is created, made current and the UI refreshed.
            string curLayer = AnLevelMngr.CurrentLayer();
            if (!AnLevelMngr.IsBIM(curLayer))
            {
                if (AnLevelMngr.HaveAtLeastABIMLevel())
                {
                    MessageBox.Show(ResCtrls.strSelectBIMLevel);
                    return;
                }
                if (!AnLevelMngr.CreateNewBIMLevelAndSetCurrent())
                    return;
                UpdateUI();
            }
            LevelData _levelData = AnLevelMngr.GetLevelDataForLevelName(curLayer);
            // Stops quietly when no level data exists for the layer name.
            if (null == _levelData)
                return;
            // Receives the layer name together with its level data.
            PBReassignBase _PBReassignBase = new PBReassignBase(curLayer, _levelData);
            if (_PBReassignBase.isInError)
                return;
        }

        private void PBBtnAssingElevation_Click(object sender, EventArgs e)
        {
            if (AnpPromptMng.IsACommandActive())
            {
                AnpPromptMng.ClearActiveCommand();
            }
            string curLayer = AnLevelMngr.CurrentLayer();
            // Same BIM-level check as the reset handler: show a message when a BIM level exists,
            // otherwise create and select a new one.
            if (!AnLevelMngr.IsBIM(curLayer))
            {
                if (AnLevelMngr.HaveAtLeastABIMLevel())
                {
                    MessageBox.Show(ResCtrls.strSelectBIMLevel);
                    return;
                }
                if (!AnLevelMngr.CreateNewBIMLevelAndSetCurrent())
                    return;
                UpdateUI();
            }
            Utils.SetFocusToDwgView();
            // 3DOSMODE is saved and temporarily set to 8 for the point pick, then restored on both
            // the cancel path and the success path.
            object oldOS = Application.GetSystemVariable("3DOSMODE");
            int newOS = 8;
            Application.SetSystemVariable("3DOSMODE", newOS);
            Point3d pt;
            if (!AnpPromptMng.SelectPoint(out pt, Resource.prmSelectPoint))
            {
                Application.SetSystemVariable("3DOSMODE", oldOS);
                return;
            }
            // CurrentLayer() is read again rather than reusing curLayer, so a level created just
            // above is the one that receives the Z value.
            AnLevelMngr.SetZOnLevel(AnLevelMngr.CurrentLayer(), pt.Z);
            Application.SetSystemVariable("3DOSMODE", oldOS);
            // N3 prints three decimals, e.g. a pick at Z 12.3456 writes "Z:12.346".
            Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage($"\nZ:{pt.Z:N3}");
        }

        private void PDMeasureButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (AnpPromptMng.IsACommandActive())
                {
                    AnpPromptMng.ClearActiveCommand();
                }
                Document doc = Application.DocumentManager.MdiActiveDocument;
                // The document is locked around the send; the string is the command name then
                // option D, each newline acting as Enter. Any exception is swallowed.
                using (doc.LockDocument())
                {
                    doc.SendStringToExecute(
                        "MISURAGEOM\nD\n", true, false, false);
                }
            }
            catch (System.Exception) { }
        }
        private void btn3D_Click(object sender, EventArgs e)
        {
            try
            {
                if (AnpPromptMng.IsACommandActive())
                {
                    AnpPromptMng.ClearActiveCommand();
                }
                // Focus is moved before the toggle command runs; failures are swallowed like in
                // the measure handler.
                AnpPromptMng.GoFocus();
                BimViewToggleCommand.BimViewToggle();
            }
            catch (System.Exception) { }
        }

        private void panelOuter_Resize(object sender, EventArgs e)
        {
            // The canvas is never narrower than 339 pixels: an outer width of 250 gives 339, while
            // 500 gives 500.
            panelCanvas.Width = Math.Max(339, panelOuter.ClientSize.Width);
        }
    }
}
