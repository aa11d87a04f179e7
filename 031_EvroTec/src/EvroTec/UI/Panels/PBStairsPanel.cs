/*
 * Provides the stair and landing tools of a BIM palette panel in AutoCAD. Initialize places the
 * levels and actions user controls into their placeholder panels and refreshes the panel, and each
 * button moves focus to the drawing before handing work to StairCommands. Both stair creation
 * paths first make sure the current layer is a BIM level, creating one when allowed and refreshing
 * the panel afterwards. The tip link, which only InsertStairs can show, starts a PLINE command,
 * and the last-operation button builds a stair from the single open untagged curve on the current
 * layer. A document switch rebinds and refreshes the actions control, and a localization change
 * reapplies tooltips and the canvas width.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.ApplicationServices;
using EvroTec.Core.BIM.Commands;
using EvroTec.Core.Commands.View;
using EvroTec.Core.BIM.Logic;
using EvroTec.Support.Manager;
using EvroTec.UI.UserControlsUI;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.PlottingServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.UI.Panels;

public partial class PBStairsPanel : BIMPanelBase
{
    public const string Key = "stairs";
    public override string PanelKey => Key;
    public override string Caption => Properties.Resource.cmdStairs;

    /// <summary>
    /// Brackets the control changes in UpdateUI through BeginUpdateUI and EndUpdateUI.
    /// </summary>
    private readonly AnUpdateUIMngr _updateUIMngr = new();

    public PBStairsPanel()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The two user-control fields stay null until this runs, which is why UpdateUI and
    /// OnDocumentChanged check them for null.
    /// </summary>
    public override void Initialize()
    {
        /* Livelli */
        pbUserControlLevels1 = new PBUCLevels()
        {
            CanAddLevel = true,
            InfoText = "",
            Dock = DockStyle.Top
        };

        pnlLevels.Controls.Add((pbUserControlLevels1));

        // Level changes made inside the levels control trigger a full refresh of this panel.
        pbUserControlLevels1.OnUpdateUserControlLevels += UpdateUI;
        /* Actions */
        pbUserControlActions1 = new PBUCActions()
        {
            Dock = DockStyle.Top
        };
        // The palette key is set before UpdateUIControl so the actions control refreshes against
        // "stairs".
        pbUserControlActions1.ParentPaletteName = PanelKey;
        pnlActions.Controls.Add(pbUserControlActions1);
        pbUserControlActions1.UpdateUIControl();
        ApplyLocalizedStrings();
        UpdateUI();
    }

    public override void UpdateUI()
    {
        // The levels control refreshes outside the Begin/End bracket, and every refresh hides the
        // tip link.
        pbUserControlLevels1?.UpdateUIControl();
        _updateUIMngr.BeginUpdateUI();
        try
        {
            LnkLblTip.Visible = false;
        }
        finally
        {
            // The finally block makes EndUpdateUI run even if a change inside the bracket throws.
            _updateUIMngr.EndUpdateUI();
        }
    }

    
    protected override void OnDocumentChanged(object sender, Document doc)
    {
        if (pbUserControlActions1 != null)
        {
            pbUserControlActions1.ParentPaletteName = PanelKey;
            pbUserControlActions1.UpdateUIControl();
        }

        UpdateUI();
    }

    protected override void OnRefreshLocalization()
    {
        ApplyLocalizedStrings();
        // Re-runs the width rule so the canvas matches the outer panel's current client width.
        panelOuter_Resize(this, EventArgs.Empty);
    }
    
    private void ApplyLocalizedStrings()
    {
        toolTipStairPanel.SetToolTip(PBBtnEditStair, Properties.Resource.strEditStair);
        toolTipStairPanel.SetToolTip(PBBtnLastOperation, Properties.Resource.strStairResto);
        toolTipStairPanel.SetToolTip(PBBtnInsertStairs, Properties.Resource.strInsertStair);
        toolTipStairPanel.SetToolTip(PBBtnEditLanding, Properties.Resource.strEditLanding);
        toolTipStairPanel.SetToolTip(PBBtnLanding, Properties.Resource.strLandingAdd);
        toolTipStairPanel.SetToolTip(PBBtn3D, Properties.Resource.str2D_3D_switch);
    }

    private void PBBtn3D_Click(object sender, EventArgs e)
    {
        try
        {
            // Any running command is cancelled before the view toggle, and exceptions from the
            // toggle are discarded.
            if (AnpPromptMng.IsACommandActive())
            {
                AnpPromptMng.ClearActiveCommand();
            }
            AnpPromptMng.GoFocus(); 
            BimViewToggleCommand.BimViewToggle(); 
        }
        catch (Exception){}
    }
    private void PBBtnInsertStairs_Click(object sender, EventArgs e)
    {
        InsertStairs(true);
    }

    private void InsertStairs(bool showTips)
    {
        if (Bim?.ActiveDocument == null)
            return;

        AnpPromptMng.ClearActiveCommand();
        Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();

        LnkLblTip.Visible = showTips;

        // There are three outcomes: a BIM current layer proceeds; a non-BIM layer while some BIM
        // level exists shows a message and stops; with no BIM level at all, one is created and
        // made current, stopping if that fails.
        if (!AnLevelMngr.IsBIM(AnLevelMngr.CurrentLayer()))
        {
            if (AnLevelMngr.HaveAtLeastABIMLevel())
            {
                MessageBox.Show(
                    "Sono già disponibili livelli BIM, selezionane uno oppure creane uno nuovo!");
                return;
            }

            if (!AnLevelMngr.CreateNewBIMLevelAndSetCurrent())
                return;

            UpdateUI();
        }
        var doc = Application.DocumentManager.MdiActiveDocument;

        // Modifying the drawing from a palette requires a document lock, which is released when
        // the using block ends.
        using (doc.LockDocument())
        {
            try
            {
                doc.Window.Focus();

                Bim.ExecuteInDocumentContext(d =>
                {
                    var stairCommands = new StairCommands();
                    stairCommands.StairLAdd();

                });
            }
            catch (Exception)
            {
            }
        }
    }

    private void LnkLblTip_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
    {
        LnkLblTip.Visible = false;
        if (AnpPromptMng.IsACommandActive())
        {
            AnpPromptMng.ClearActiveCommand();
        }

        // The trailing newline submits PLINE, and the flags activate the document without echoing
        // the command.
        Application.DocumentManager.MdiActiveDocument?.SendStringToExecute("_.PLINE\n", true, false, false);
        Utils.SetFocusToDwgView();
    }

    private void PBBtnLastOperation_Click(object sender, EventArgs e)
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        if (doc?.Database == null)
            return;
        var db = doc.Database;

        var balconyLayer = AnLevelMngr.CurrentLayer();

        // Only curves on the current layer are collected, then split into open and closed lists.
        var activeLayerCurves = BimSelectionFilter.GetUntaggedCurves(db, balconyLayer);

        var openCurves = new System.Collections.Generic.List<UntaggedEntityInfo>();
        var closedCurves = new System.Collections.Generic.List<UntaggedEntityInfo>();

        foreach (var c in activeLayerCurves)
        {
            if (c.IsClosed)
                closedCurves.Add(c);
            else
                openCurves.Add(c);
        }

        // Exactly one open curve is required: with zero or two open curves, a message is printed
        // and nothing is created.
        if (openCurves.Count == 0 || openCurves.Count > 1)
        {
            doc.Editor.WriteMessage("\n" + Properties.Resource.msgOpenPolyRequested);
            return;
        }

        // Unlike InsertStairs, a non-BIM current layer here always leads to a new BIM level, even
        // when other BIM levels exist.
        if (!AnLevelMngr.IsBIM(balconyLayer))
        {
            if (!AnLevelMngr.CreateNewBIMLevelAndSetCurrent())
            {
                doc.Editor.WriteMessage("\n" + Properties.Resource.msgErrorOnCreatingBimLayer);
                return;
            }

            UpdateUI();
        }

        AnpPromptMng.GoFocus();

        try
        {
            new StairCommands().DoCreateStair(openCurves[0].Id);
        }
        catch (Exception)
        {
        }
    }

    private void PBBtnEditStair_Click(object sender, EventArgs e)
    {
        AnpPromptMng.GoFocus();
        StairCommands command = new StairCommands();
        command.StairLEdit();
    }

    private void PBBtnLanding_Click(object sender, EventArgs e)
    {

        AnpPromptMng.GoFocus();
        StairCommands command = new StairCommands();
        command.LandingAdd();
    }

    private void PBBtnEditLanding_Click(object sender, EventArgs e)
    {
        AnpPromptMng.GoFocus();
        StairCommands command = new StairCommands();
        command.LandingEdit();
    }
    /// <summary>
    /// With an outer client width of 250 the canvas stays 339 wide, and with 500 it becomes 500.
    /// </summary>
    private const int PanelMinWidth = 339;
    private void panelOuter_Resize(object sender, EventArgs e)
    {
        // Fit horizontal area, never narrower than the minimum width
        panelCanvas.Width = Math.Max(PanelMinWidth, panelOuter.ClientSize.Width);
    }
}
