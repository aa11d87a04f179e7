/*
 * A dockable BIM panel for floors, ceilings and ramps. Initialize builds the levels and actions
 * user controls into their placeholder panels and refreshes them. Each button click first calls
 * AnpPromptMng.GoFocus. The add handlers then run LayerCheck so that a BIM level is current, and
 * finally hand the floor, ceiling or ramp command to Bim.ExecuteInDocumentContext or to
 * RampCommands. Most handlers wrap their work in a try whose catch is empty, so a thrown exception
 * ends the click with no message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Commands;
using EvroTec.Core.BIM.Logic;
using EvroTec.Core.Commands.View;
using EvroTec.Support.Manager;
using EvroTec.UI.UserControlsUI;
using EvroTec.Properties;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.UI.Panels;

public partial class PBFloorPanel : BIMPanelBase
{
    // ==================== Palette identity =============================

    public const string Key = "floor";
    /// <summary>
    /// The same "floor" constant is given to the actions control as ParentPaletteName, both in
    /// Initialize and on every document change.
    /// </summary>
    public override string PanelKey => Key;
  
    public override string Caption => Resource.cmdFloorPanel;
       
    /// <summary>
    /// These controls are created in Initialize, not in the constructor, so they stay null until
    /// Initialize runs.
    /// </summary>
    private PBUCLevels pbControlLevels1;
    private PBUCActions pbUserControlActions1;
    private readonly AnUpdateUIMngr _updateUIMngr = new();

    /// <summary>
    /// Only the designer controls exist after construction; the level and action user controls are
    /// added later by Initialize.
    /// </summary>
    public PBFloorPanel()
    {
        InitializeComponent();
    }

    // ==================== Initialization ===============================

    public override void Initialize()
    {
        pbControlLevels1 = new PBUCLevels
        {
            CanAddLevel = true,
            InfoText = "",
            Dock = DockStyle.Fill
        };
        pnlLevels.Controls.Add(pbControlLevels1);
        // Any change reported by the levels control re-runs UpdateUI, which refreshes that same
        // control.
        pbControlLevels1.OnUpdateUserControlLevels += UpdateUI;

        pbUserControlActions1 = new PBUCActions
        {
            Dock = DockStyle.Fill
        };
        // The palette name is set before the first UpdateUIControl call, the same order that
        // OnDocumentChanged keeps.
        pbUserControlActions1.ParentPaletteName = Key;
        pnlActions.Controls.Add(pbUserControlActions1);
        pbUserControlActions1.UpdateUIControl();

        // Strings are applied after both children are added, and UpdateUI comes last so the levels
        // list is filled once everything is in place.
        ApplyLocalizedStrings();
        UpdateUI();
    }
    // ==================== Localized strings ============================

    private void ApplyLocalizedStrings()
    {
        // Tooltips are set in code rather than in the designer, so OnRefreshLocalization can
        // reapply them when the language changes.
        lblTitle.Text = ResCtrls.strFloorTitle;

        toolTipFloor.SetToolTip(btn3D, Resource.str2D_3D_switch);

        toolTipFloor.SetToolTip(btnAddFloor, Resource.strAddFloorTip);
        toolTipFloor.SetToolTip(PBBtnModifyFloor, Resource.strEditFloorTip);
        toolTipFloor.SetToolTip(PBBtnFloorRest, Resource.strRestFloorTip);

        toolTipFloor.SetToolTip(btnAddCeiling, Resource.strAddCeilTip);
        toolTipFloor.SetToolTip(btnModifyCel, Resource.strEditCeilTip);
        toolTipFloor.SetToolTip(PBBtnCeilLast, Resource.strRestCeilTip);

        toolTipFloor.SetToolTip(PBButRampAdd, Resource.strAddRampTip);
        toolTipFloor.SetToolTip(PBButRampEdit, Resource.strEditRampTip);
        toolTipFloor.SetToolTip(PBButRampRest, Resource.strRestRampTip);
        toolTipFloor.SetToolTip(PBButSideAdd, Resource.strAddSideTip);
    }

    // ==================== Refresh contract =============================

    public override void UpdateUI()
    {
        // The null-conditional makes a call before Initialize do nothing.
        pbControlLevels1?.UpdateUIControl();
    }

    // ==================== Vtable overrides =============================

    protected override void OnRefreshLocalization() { ApplyLocalizedStrings(); panelOuter_Resize(this, EventArgs.Empty); }

    /// <summary>
    /// On a document switch, the actions control is refreshed first (when it exists) and then the
    /// levels control.
    /// </summary>
    protected override void OnDocumentChanged(object sender, Document doc)
    {
        if (pbUserControlActions1 != null)
        {
            pbUserControlActions1.ParentPaletteName = Key;
            pbUserControlActions1.UpdateUIControl();
        }
        UpdateUI();
    }

    #region ///////////   ///////////////////////////////////////////////////


    /// <summary>
    /// Returns true only when the current layer is a BIM level, creating one when none exists. Any
    /// exception gives false.
    /// </summary>
    private bool LayerCheck(Document doc)
    {
        try
        {
            if (!AnLevelMngr.IsBIM(AnLevelMngr.CurrentLayer()))
            {
                // If BIM levels exist but none is current, the user is asked to select one, and no
                // level is created.
                if (AnLevelMngr.HaveAtLeastABIMLevel())
                {
                    System.Windows.Forms.MessageBox.Show(ResCtrls.strSelectBIMLevel);
                    return false;
                }

                if (!AnLevelMngr.CreateNewBIMLevelAndSetCurrent())
                {
                    doc.Editor.WriteMessage("\n" + Resource.msgErrorOnCreatingBimLayer);
                    return false;
                }

                // The levels list is refreshed here so the newly created level shows before the
                // re-check.
                UpdateUI();

                // This re-check catches a creation that reported success while the current layer
                // is still not BIM.
                if (!AnLevelMngr.IsBIM(AnLevelMngr.CurrentLayer()))
                {
                    doc.Editor.WriteMessage("\n" + Resource.msgErrorOnCreatingBimLayer);
                    return false;
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            return false;
        }
    }
    #endregion

    #region //////////////////      //////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// The only difference from PBBtnLastOperation_Click is the false argument to FloorAddEX.
    /// </summary>
    private void btnAddFloor_Click(object sender, EventArgs e)
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        try
        {
            AnpPromptMng.GoFocus();
            if (!LayerCheck(doc))
                return;
            Bim.ExecuteInDocumentContext(docInner =>
            {
                FloorCommands.FloorAddEX(false);
            });
        }
        catch (Exception ex)
        { }
    }
    private void btnAddCeiling_Click(object sender, EventArgs e)
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        try
        {
            AnpPromptMng.GoFocus();
            if (!LayerCheck(doc))
                return;
            // The tip link is visible only while the ceiling command call runs; the finally block
            // hides it again even after an early return or an exception.
            LnkLblTip.Visible = true;
            Bim.ExecuteInDocumentContext(docInner =>
            {
                CeilingCommands.CeilingAddEX(false);
            });
        }
        catch (Exception)
        { }
        finally
        {
            LnkLblTip.Visible = false;
        }
    }
    private void btn3D_Click(object sender, EventArgs e)
    {
        try
        {
            // Any running command is cleared before the view toggle is issued.
            if (AnpPromptMng.IsACommandActive())
            {
                AnpPromptMng.ClearActiveCommand();
            }
            AnpPromptMng.GoFocus();
            BimViewToggleCommand.BimViewToggle();
        }
        catch
        { }
    }

    /// <summary>
    /// The edit handlers skip LayerCheck and have no try/catch, so an exception propagates out of
    /// the click.
    /// </summary>
    private void PBBtnModifyFloor_Click(object sender, EventArgs e)
    {
        AnpPromptMng.GoFocus();
        Bim.ExecuteInDocumentContext(docInner =>
        {
            FloorCommands.FloorEditEX();
        });
    }

    private void PBlinkLabelTipValue_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
    {
        AnpPromptMng.GoFocus();
        var doc = Application.DocumentManager.MdiActiveDocument;
        // The "_." prefix requests the built-in English PLINE command. The flags activate the
        // document without wrapping up an inactive document or echoing the command.
        doc?.SendStringToExecute("_.PLINE\n", true, false, false);
        Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();

    }

    /// <summary>
    /// The designer wires PBBtnFloorRest to this handler; it differs from btnAddFloor_Click only by
    /// passing true to FloorAddEX.
    /// </summary>
    private void PBBtnLastOperation_Click(object sender, EventArgs e)
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        try
        {
            AnpPromptMng.GoFocus();
            if (!LayerCheck(doc))
                return;
            Bim.ExecuteInDocumentContext(docInner =>
            {
                FloorCommands.FloorAddEX(true);
            });
        }
        catch (Exception)
        { }
    }
    private void btnModifyCel_Click(object sender, EventArgs e)
    {
        AnpPromptMng.GoFocus();
        Bim.ExecuteInDocumentContext(docInner =>
        {
            CeilingCommands.CeilingEditEX();
        });
    }

    /// <summary>
    /// This is the ceiling counterpart of PBBtnLastOperation_Click, passing true to CeilingAddEX.
    /// </summary>
    private void PBBtnCeilLast_Click(object sender, EventArgs e)
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        try
        {
            AnpPromptMng.GoFocus();
            if (!LayerCheck(doc))
                return;
            Bim.ExecuteInDocumentContext(docInner =>
            {
                CeilingCommands.CeilingAddEX(true);
            });
        }
        catch (Exception)
        { }
    }

    /// <summary>
    /// Ramp creation gets the active document directly and does not run LayerCheck.
    /// </summary>
    private void PBButRampAdd_Click(object sender, EventArgs e)
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        try
        {
            AnpPromptMng.GoFocus();
            RampCommands.ExecuteRampAdd(Application.DocumentManager.MdiActiveDocument);
        }
        catch (Exception ex)
        {}
    }

    private void PBButRampEdit_Click(object sender, EventArgs e)
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        try
        {
            AnpPromptMng.GoFocus();
            // A new RampCommands instance is created on each click.
            var rampCommands = new RampCommands();
            rampCommands.RampEdit();
        }
        catch (Exception ex)
        { }
    }

    /// <summary>
    /// Builds a ramp from the single open, untagged curve on the current layer. Closed curves are
    /// collected but play no part in the decision.
    /// </summary>
    private void PBButRampRest_Click(object sender, EventArgs e)
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        var db = doc?.Database;

        if (db == null)
        {
            return;
        }

        try
        {
            var curLayer = AnLevelMngr.CurrentLayer();


            var curves = BimSelectionFilter.GetUntaggedCurves(db, curLayer);
            var curvesOpen = new List<UntaggedEntityInfo>();
            var curvesClosed = new List<UntaggedEntityInfo>();

            foreach (var curve in curves)
            {
                if (curve.IsClosed)
                    curvesClosed.Add(curve);
                else
                    curvesOpen.Add(curve);
            }

            // With 0 or 2 or more open curves, the message is written and nothing is created; only
            // exactly 1 open curve lets the method continue.
            if (curvesOpen.Count == 0 || curvesOpen.Count > 1)
            {
                doc.Editor.WriteMessage("\n" + Resource.msgOpenPolyRequested);
                return;
            }

            // Curves are read from the layer that was current before this check. If LayerCheck
            // creates a new level, the curve found earlier is still used.
            if (!LayerCheck(doc))
                return;

            AnpPromptMng.GoFocus();
            RampCommands.ExecuteRampAdd(doc, curvesOpen[0].Id);

        }
        catch (Exception ex)
        { }
    }

    /// <summary>
    /// This handler has no try/catch, unlike the other add handlers.
    /// </summary>
    private void PBButSideAdd_Click(object sender, EventArgs e)
    {
        AnpPromptMng.GoFocus();
        RampWallCommands.ExecuteRampWallAdd(Application.DocumentManager.MdiActiveDocument);
    }

    #endregion

    private void panelOuter_Resize(object sender, EventArgs e)
    {
        // The canvas is never narrower than 339: a client width of 250 gives 339, and 500 gives
        // 500. OnRefreshLocalization also calls this method.
        panelCanvas.Width = Math.Max(339, panelOuter.ClientSize.Width);
    }
}
