/*
 * Provides a road-maker palette panel for AutoCAD that holds level, wall-property and action user
 * controls, a wall-style combo and a point-cloud command combo. Initialize builds the child
 * controls, fills both combos and picks a default style whose name starts with "elem". UpdateUI
 * refreshes the children and refills the style combo between BeginUpdateUI and EndUpdateUI on
 * _updateUIMngr. Both combo handlers return early while that flag is set, so refills done in code
 * never start commands or drawing. The wall buttons first make sure a BIM level is current, then
 * lock the active document and run the wall command through Bim.ExecuteInDocumentContext.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Melbelix.PointCloudAlign;
using EvroTec.Core;
using EvroTec.Core.Commands;
using EvroTec.Core.Commands.View;
using EvroTec.Core.Styles;
using EvroTec.Properties;
using EvroTec.Support.Manager;
using EvroTec.UI.UserControlsUI;

namespace EvroTec.UI.Panels;

public class PBRoadMaker : BIMPanelBase
{
    /// <summary>
    /// Serves as PanelKey and is also passed to the actions control as ParentPaletteName, so both
    /// use the same identifier.
    /// </summary>
    public const string Key = "road maker";

    public override string PanelKey => Key;
    public override string Caption => Resource.cmdRoadMaker;

    private readonly AnUpdateUIMngr _updateUIMngr = new();
    private readonly Dictionary<string, string> _actionKeyByCaption = new(StringComparer.OrdinalIgnoreCase);

    public PBRoadMaker()
    {
        InitializeComponent();
    }

    public override void Initialize()
    {
        pbControlLevels1 = new PBUCLevels { CanAddLevel = true, InfoText = "" };
        pnlLevels.Controls.Add(pbControlLevels1);
        // When the level control reports an update, this panel's UpdateUI runs, so the style list
        // follows level changes.
        pbControlLevels1.OnUpdateUserControlLevels += UpdateUI;

        pbUserControlWallProperties1 = new PBUCWallProperties();
        pnlWallProperties.Controls.Add(pbUserControlWallProperties1);

        pbUserControlActions1 = new PBUCActions { ParentPaletteName = Key };
        pnlActions.Controls.Add(pbUserControlActions1);
        pbUserControlActions1.UpdateUIControl();

        ApplyLocalizedStrings();
        UpdateUI();
        InitCommands();

        // Default style: with no styles nothing changes; otherwise the first name starting with
        // "elem" in any case is applied. For example, ["Base", "ElemRoad"] gives "ElemRoad". When
        // no name matches, a message is shown and the current style stays as it is.
        var styles = StyleManager.GetStyleNames();
        if (styles.Count == 0)
            return;

        var first = styles.FirstOrDefault(s => s.StartsWith("elem", StringComparison.OrdinalIgnoreCase));
        if (string.IsNullOrEmpty(first))
        {
            MessageBox.Show(Resource.msgInvalidElemStyle);
            return;
        }

        AnStyleMngr.WallSetStyle(first);
        // Refreshes again so the combo shows the style that was just applied.
        UpdateUI();
    }

    public override void UpdateUI()
    {
        pbControlLevels1?.UpdateUIControl();
        pbUserControlWallProperties1?.UpdateUIControl();

        _updateUIMngr.BeginUpdateUI();
        // The finally keeps BeginUpdateUI and EndUpdateUI paired even if the refill throws.
        try
        {
            ComboUpdateWallStyleList();
        }
        finally
        {
            _updateUIMngr.EndUpdateUI();
        }
    }

    private void ComboUpdateWallStyleList()
    {
        // Without Bim the combo keeps its old items.
        if (Bim == null)
            return;

        // Clearing and reselecting can raise SelectedIndexChanged; UpdateUI wraps this call in the
        // update bracket, so that handler returns without drawing.
        cmbWallStyle.Items.Clear();
        var names = StyleManager.GetStyleNames();
        if (names.Count == 0)
            return;

        cmbWallStyle.Items.AddRange(names.ToArray());
        cmbWallStyle.SelectedItem = WallCurrentStyle.StyleName;
    }

    private void InitCommands()
    {
        // The previous command is remembered by its Tag so the same entry can be selected again
        // after the items are built.
        var prevTag = (PBCmbCommands.SelectedItem as EvroTecCommands)?.Tag;
        _updateUIMngr.BeginUpdateUI();
        try
        {
            // Items are added only when the combo is empty, so repeated calls do not duplicate
            // entries.
            if (PBCmbCommands.Items.Count == 0)
            {
                AddCommandItems();
                if (prevTag != null)
                    PBCmbCommands.SelectedItem =
                        PBCmbCommands.Items.OfType<EvroTecCommands>().FirstOrDefault(c => Equals(c.Tag, prevTag));
            }
        }
        finally
        {
            _updateUIMngr.EndUpdateUI();
        }
    }

    private void AddCommandItems()
    {
        // Tags 101–104 are the codes PBCmbCommands_SelectedIndexChanged dispatches on; the two
        // lists must stay in step.
        PBCmbCommands.Items.Add(new EvroTecCommands(Resource.cmdLoadCloud, 101));
        PBCmbCommands.Items.Add(new EvroTecCommands(Resource.cmdAlignClouds, 102));
        PBCmbCommands.Items.Add(new EvroTecCommands(Resource.cmdCalibrateCloud, 103));
        PBCmbCommands.Items.Add(new EvroTecCommands(Resource.cmdClearCrops, 104));
    }

    protected override void OnRefreshLocalization()
    {
        ApplyLocalizedStrings();
        // Reuses the resize handler so the canvas width is recomputed after the texts change.
        panelOuter_Resize(this, EventArgs.Empty);
    }

    protected override void OnDocumentChanged(object sender, Autodesk.AutoCAD.ApplicationServices.Document doc)
    {
        if (pbUserControlActions1 != null)
        {
            pbUserControlActions1.ParentPaletteName = Key;
            pbUserControlActions1.UpdateUIControl();
        }

        UpdateUI();
    }

    private void ApplyLocalizedStrings()
    {
    }

    private void panelOuter_Resize(object sender, EventArgs e)
    {
        // Keeps the canvas at least 339 pixels wide. For example, an outer width of 250 gives 339
        // and an outer width of 400 gives 400.
        panelCanvas.Width = Math.Max(339, panelOuter.ClientSize.Width);
    }

    private void btn3D_Click(object sender, EventArgs e)
    {
        try
        {
            // Any running command is cleared first, so the view toggle starts from an idle command
            // line.
            if (AnpPromptMng.IsACommandActive())
                AnpPromptMng.ClearActiveCommand();

            BimViewToggleCommand.BimViewToggle();
            AnpPromptMng.GoFocus();
        }
        catch (Exception)
        {
        }
    }



    /// <summary>
    /// Needs an open transaction from the caller. The layer table is opened for read and upgraded
    /// only when a record must be added; a new layer is created and made the current layer.
    /// </summary>
    private static void CheckForLayer(Database db, Transaction tr, string layerName)
    {
        var LayerTbl = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
        LayerTableRecord ltr;
        if (LayerTbl.Has(layerName))
        {
            ltr = (LayerTableRecord)tr.GetObject(LayerTbl[layerName], OpenMode.ForRead);
            if (ltr.IsFrozen || ltr.IsOff || ltr.IsLocked)
            {
                // The record was opened for read, so it must be upgraded before its state flags
                // can be written.
                ltr.UpgradeOpen();
                ltr.IsFrozen = false;
                ltr.IsOff = false;
                ltr.IsLocked = false;
                return;
            }
        }
        else
        {
            LayerTbl.UpgradeOpen();
            ltr = new LayerTableRecord();
            ltr.Name = layerName;
            LayerTbl.Add(ltr);
            // Registers the new record with the transaction so that committing it saves the layer.
            tr.AddNewlyCreatedDBObject(ltr, true);
        }

        db.Clayer = ltr.ObjectId;
    }

    private void PBCmbCommands_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Ignores selection changes made by code during a refill.
        if (_updateUIMngr.isUpdatingUI()) return;
        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
        if (doc == null) return;
        var ed = doc.Editor;
        if (PBCmbCommands.SelectedItem != null)
            using (doc.LockDocument())
            {
                AnpPromptMng.GoFocus();

                var idx = (int)((EvroTecCommands)PBCmbCommands.SelectedItem).Tag;
                if (idx == 100)
                    return;

                if (idx == 101)
                {
                    using (var t = doc.Database.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            // The layer is committed in its own transaction before the attach is
                            // queued. SendStringToExecute runs only after this handler returns. On
                            // failure the transaction is aborted, a message is written and the
                            // attach is not sent.
                            CheckForLayer(doc.Database, t, "ANP_CLOUD");
                            t.Commit();
                        }
                        catch (Exception ex)
                        {
                            t.Abort();
                            ed.WriteMessage("\n  ⚠ _POINTCLOUDATTACH failure: " + ex.Message);
                            return;
                        }
                    }

                    // The trailing space acts as Enter. The flags mean: do not activate the
                    // document, do not wrap up an inactive document, do not echo the command.
                    doc.SendStringToExecute("_POINTCLOUDATTACH ", false, false, false);
                }
                else if (idx == 102)
                {
                    PointCloudAlignWorkflow.Command();
                }
                else if (idx == 103)
                {
                    PointCloudAlignWorkflow.CommandCalibrate();
                }
                else if (idx == 104)
                {
                    PointCloudCropTools.ClearAllCropsCommand();
                }
            }
    }


    private void lblCommand_Click(object sender, EventArgs e)
    {
        // Runs the currently selected command again. Picking the same entry a second time raises
        // no SelectedIndexChanged, so the label gives a way to repeat it. The handler does not use
        // the null arguments.
        PBCmbCommands_SelectedIndexChanged(null, null);
    }

    private void lblWallStyle_Click(object sender, EventArgs e)
    {
        ViewStyleProperties();
        UpdateUI();
    }

    /// <summary>
    ///     Visualizza le proprietà dello stile elemento
    /// </summary>
    public void ViewStyleProperties()
    {
        // When the dialog is not confirmed, nothing changes.
        var dlg = new Gui.Wizard.PBWallStyleDialog();
        if (dlg.ShowDialog() != DialogResult.OK)
            return;

        cmbWallStyle.Items.Clear();
        UpdateUI();
        // Set outside the update bracket, so when the index changes,
        // cmbWallStyle_SelectedIndexChanged runs, which applies the style and starts drawing.
        cmbWallStyle.SelectedItem = dlg.CurWallStyle.StyleName;
    }


    private void PDMeasureButton_Click(object sender, EventArgs e)
    {
        try
        {
            if (AnpPromptMng.IsACommandActive())
                AnpPromptMng.ClearActiveCommand();
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                // Each newline acts as Enter, so the measure command starts and the "_D" option is
                // chosen. The first flag activates the document.
                doc.SendStringToExecute("_MEASUREGEOM\n_D\n", true, false, false);
            }
        }
        catch
        {
        }
    }


    private void cmbWallStyle_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_updateUIMngr.isUpdatingUI()) return;


        // A style picked by the user is applied first, so the curved-wall draw that follows uses
        // it.
        ChangeWallStyleFromSelection();

        DrawWall();
    }

    /// <summary>
    ///     Aggiorna lo stile elemento in base alla selezione dell'utente.
    /// </summary>
    private void ChangeWallStyleFromSelection()
    {
        if (cmbWallStyle.SelectedItem == null) return;


        AnStyleMngr.WallSetStyle((string)cmbWallStyle.SelectedItem);
    }


    /// <summary>
    ///     Imposta il livello corrente se non è valido
    /// </summary>
    private bool CheckForActiveBIMLayer()
    {
        // Returns false when there is no active document. It also returns false when the current
        // layer is not BIM but a BIM level exists, after asking the user to pick one. When no BIM
        // level exists, it creates one and refreshes the panel.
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
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Editor
                    .WriteMessage("Failed create Road Level");
            }
            else
            {
                UpdateUI();
            }
        }

        return true;
    }


    private void DrawWall()
    {
        if (!CheckForActiveBIMLayer()) return;
        if (pbUserControlWallProperties1 == null) return;

        pbUserControlWallProperties1.GetWallBuildParam();

        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
        using (doc.LockDocument())
        {
            // Moves focus to the drawing window so the prompts of the draw command receive input
            // there.
            doc.Window.Focus();

            // The curved draw takes its parameters from the current style through
            // WallCurveAddParams.FromCurrentStyle.
            Bim.ExecuteInDocumentContext(d =>
                WallSplineCommands.ExecuteWallSplineDraw(d, WallCurveAddParams.FromCurrentStyle()));
        }
    }

    private void PBButElemAdd_Click(object sender, EventArgs e)
    {
        try
        {
            AnpPromptMng.GoFocus();
            DrawWall();
        }
        catch (Exception)
        {
        }
    }


    private void btnWallCurved_Click(object sender, EventArgs e)
    {
        try
        {
            AnpPromptMng.GoFocus();
            DrawWall();
        }
        catch (Exception)
        {
        }
    }

    private void btnWallLin_Click(object sender, EventArgs e)
    {
        if (!CheckForActiveBIMLayer()) return;
        if (pbUserControlWallProperties1 == null) return;

        // The straight-wall draw uses the parameters read from the wall-property control, captured
        // before the document is locked.
        var wallCreateParam = pbUserControlWallProperties1.GetWallBuildParam();

        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
        using (doc.LockDocument())
        {
            doc.Window.Focus();

            Bim.ExecuteInDocumentContext(d => WallCommands.ExecuteWallDraw(d, wallCreateParam));
        }
    }

    #region Designer

    private PBUCLevels pbControlLevels1;
    private PBUCActions pbUserControlActions1;
    private PBUCWallProperties pbUserControlWallProperties1;

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Panel panelOuter;
    private System.Windows.Forms.Panel panelCanvas;
    private System.Windows.Forms.Button btn3D;
    private System.Windows.Forms.Label lblTitle;
    private System.Windows.Forms.Panel pnlActions;
    private System.Windows.Forms.Panel pnlLevels;
    private System.Windows.Forms.Label lblCommand;
    private System.Windows.Forms.ComboBox PBCmbCommands;
    private System.Windows.Forms.ComboBox cmbWallStyle;
    private System.Windows.Forms.Label lblWallStyle;
    private System.Windows.Forms.Button PDMeasureButton;
    private System.Windows.Forms.Panel pnlWallProperties;
    private System.Windows.Forms.Button btnWallLin;
    private System.Windows.Forms.Button btnWallCurved;

    /// <summary>
    ///     Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        // Disposes the designer components container only on explicit disposal, then lets the base
        // class release its own resources.
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    ///     Required method for Designer support - do not modify
    ///     the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(PBRoadMaker));
        panelOuter = new System.Windows.Forms.Panel();
        panelCanvas = new System.Windows.Forms.Panel();
        btnWallCurved = new System.Windows.Forms.Button();
        btnWallLin = new System.Windows.Forms.Button();
        pnlWallProperties = new System.Windows.Forms.Panel();
        cmbWallStyle = new System.Windows.Forms.ComboBox();
        lblWallStyle = new System.Windows.Forms.Label();
        PDMeasureButton = new System.Windows.Forms.Button();
        PBCmbCommands = new System.Windows.Forms.ComboBox();
        lblCommand = new System.Windows.Forms.Label();
        pnlLevels = new System.Windows.Forms.Panel();
        pnlActions = new System.Windows.Forms.Panel();
        lblTitle = new System.Windows.Forms.Label();
        btn3D = new System.Windows.Forms.Button();
        panelOuter.SuspendLayout();
        panelCanvas.SuspendLayout();
        SuspendLayout();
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
        panelCanvas.Controls.Add(btnWallCurved);
        panelCanvas.Controls.Add(btnWallLin);
        panelCanvas.Controls.Add(pnlWallProperties);
        panelCanvas.Controls.Add(cmbWallStyle);
        panelCanvas.Controls.Add(lblWallStyle);
        panelCanvas.Controls.Add(PDMeasureButton);
        panelCanvas.Controls.Add(PBCmbCommands);
        panelCanvas.Controls.Add(lblCommand);
        panelCanvas.Controls.Add(pnlLevels);
        panelCanvas.Controls.Add(pnlActions);
        panelCanvas.Controls.Add(lblTitle);
        panelCanvas.Controls.Add(btn3D);
        resources.ApplyResources(panelCanvas, "panelCanvas");
        panelCanvas.Name = "panelCanvas";
        // 
        // btnWallCurved
        // 
        btnWallCurved.Image = Resource.Wall_Curve;
        resources.ApplyResources(btnWallCurved, "btnWallCurved");
        btnWallCurved.Name = "btnWallCurved";
        btnWallCurved.UseVisualStyleBackColor = true;
        btnWallCurved.Click += btnWallCurved_Click;
        // 
        // btnWallLin
        // 
        btnWallLin.Image = Resource.Wall;
        resources.ApplyResources(btnWallLin, "btnWallLin");
        btnWallLin.Name = "btnWallLin";
        btnWallLin.UseVisualStyleBackColor = true;
        btnWallLin.Click += btnWallLin_Click;
        // 
        // pnlWallProperties
        // 
        resources.ApplyResources(pnlWallProperties, "pnlWallProperties");
        pnlWallProperties.Name = "pnlWallProperties";
        // 
        // cmbWallStyle
        // 
        cmbWallStyle.DropDownStyle = ComboBoxStyle.DropDownList;
        resources.ApplyResources(cmbWallStyle, "cmbWallStyle");
        cmbWallStyle.FormattingEnabled = true;
        cmbWallStyle.Name = "cmbWallStyle";
        cmbWallStyle.SelectedIndexChanged += cmbWallStyle_SelectedIndexChanged;
        // 
        // lblWallStyle
        // 
        lblWallStyle.Cursor = Cursors.Hand;
        resources.ApplyResources(lblWallStyle, "lblWallStyle");
        lblWallStyle.ForeColor = Color.SteelBlue;
        lblWallStyle.Name = "lblWallStyle";
        lblWallStyle.Click += lblWallStyle_Click;
        // 
        // PDMeasureButton
        // 
        resources.ApplyResources(PDMeasureButton, "PDMeasureButton");
        PDMeasureButton.Name = "PDMeasureButton";
        PDMeasureButton.UseVisualStyleBackColor = true;
        PDMeasureButton.Click += PDMeasureButton_Click;
        // 
        // PBCmbCommands
        // 
        PBCmbCommands.DropDownStyle = ComboBoxStyle.DropDownList;
        resources.ApplyResources(PBCmbCommands, "PBCmbCommands");
        PBCmbCommands.FormattingEnabled = true;
        PBCmbCommands.Name = "PBCmbCommands";
        PBCmbCommands.SelectedIndexChanged += PBCmbCommands_SelectedIndexChanged;
        // 
        // lblCommand
        // 
        lblCommand.Cursor = Cursors.Hand;
        resources.ApplyResources(lblCommand, "lblCommand");
        lblCommand.ForeColor = Color.SteelBlue;
        lblCommand.Name = "lblCommand";
        lblCommand.Click += lblCommand_Click;
        // 
        // pnlLevels
        // 
        resources.ApplyResources(pnlLevels, "pnlLevels");
        pnlLevels.Name = "pnlLevels";
        // 
        // pnlActions
        // 
        resources.ApplyResources(pnlActions, "pnlActions");
        pnlActions.Name = "pnlActions";
        // 
        // lblTitle
        // 
        resources.ApplyResources(lblTitle, "lblTitle");
        lblTitle.ForeColor = Color.FromArgb(32, 80, 150);
        lblTitle.Name = "lblTitle";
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
        // $this
        // 
        resources.ApplyResources(this, "$this");
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(panelOuter);
        Name = "PBRoadMaker";
        panelOuter.ResumeLayout(false);
        panelCanvas.ResumeLayout(false);
        ResumeLayout(false);
    }

    #endregion
}
