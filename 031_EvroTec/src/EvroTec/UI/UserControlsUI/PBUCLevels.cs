/*
 * Shows the BIM levels in one combo, the secondary levels for the current level in another, and an
 * info label for the current level. UpdateUIControl rebuilds all three inside anUpdateUIMngr's
 * update window, and both SelectionChangeCommitted handlers return early while that window is
 * open. User actions (the add button, the level link, a level pick) call the level managers, reset
 * secondary visibility with ShowAll followed by IsolateLevel, rebuild the UI and invoke
 * OnUpdateUserControlLevels. The sub-level combo shows a localized none entry that is stored as
 * the "§NONE§" marker, and it is translated in both directions.
 */
using Autodesk.AutoCAD.EditorInput;
using EvroTec.Core.BIM.Model;
using EvroTec.Properties;
using EvroTec.Support.Manager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace EvroTec.UI.UserControlsUI;

public partial class PBUCLevels : UserControl, ILocalizableControl
{
    /// <summary>
    /// Invoked after adding a level, clicking the level link or switching levels, so a host can
    /// refresh its own views; it may be left null.
    /// </summary>
    public Action? OnUpdateUserControlLevels { get; set; }
    /// <summary>
    /// Marks a refresh done from code; the selection handlers check isUpdatingUI and ignore commits
    /// while it is set.
    /// </summary>
    AnUpdateUIMngr anUpdateUIMngr = new AnUpdateUIMngr();

    /// <summary>
    /// Kept so that RefreshLocalization can restore the add button's enabled state; CanAddLevel
    /// updates it together with the button.
    /// </summary>
    private bool _canAddLevel = true;

    public PBUCLevels()
    {
        InitializeComponent();

        // Called after InitializeComponent because the labels exist only from then on.
        ApplyLocalizedStrings();
    }

    // -------------------------
    // Localization
    // -------------------------

    private void ApplyLocalizedStrings()
    {
        PBLblInfo.Text = ResCtrls.strLevelInfo;
        PbLinkLevel.Text = ResCtrls.strLevel;
        PbLinkLevelBelow.Text = ResCtrls.strBelow;
    }

    public void RefreshLocalization()
    {
        ApplyLocalizedStrings();
        // Reapplies the stored button state and then rebuilds the lists and info label for the
        // current drawing.
        PBAddLevelButton.Enabled = _canAddLevel;
        UpdateUIControl();
    }

    // -------------------------
    // Public API
    // -------------------------

    public void SetLevelItems(IEnumerable<string> items)
    {
        // Clearing the items also drops the previous selection, so callers set SelectedLevel
        // afterwards if they need one.
        PBCmbLevel.Items.Clear();
        PBCmbLevel.Items.AddRange(items.Cast<object>().ToArray());
    }

    public void SetSubLevelItems(IEnumerable<string> items)
    {
        PBCmbSubLevel.Items.Clear();
        PBCmbSubLevel.Items.AddRange(items.Cast<object>().ToArray());
    }

    public string? SelectedLevel
    {
        get => PBCmbLevel.SelectedItem as string;
        set => PBCmbLevel.SelectedItem = value;
    }

    public string? SelectedSubLevel
    {
        get => PBCmbSubLevel.SelectedItem as string;
        set => PBCmbSubLevel.SelectedItem = value;
    }

    public string InfoText
    {
        get => PBLblInfoValue.Text;
        set
        {
            PBLblInfoValue.Text = value ?? string.Empty;
            // A null or empty value hides both info labels; any other text shows them.
            bool visible = !string.IsNullOrEmpty(value);
            PBLblInfo.Visible = visible;
            PBLblInfoValue.Visible = visible;
        }
    }

    public bool CanAddLevel
    {
        get => _canAddLevel;
        set
        {
            _canAddLevel = value;
            PBAddLevelButton.Enabled = value;
        }
    }

    public void UpdateUIControl()
    {
        // The end call sits in finally so the flag is cleared even if a manager call throws;
        // otherwise every later user commit would be ignored.
        anUpdateUIMngr.BeginUpdateUI();
        try
        {
            UpdatePBCmbLevel();
            UpdatePBCmbSubLevel();
            UpdatePBLblInfoValue();
        }
        finally
        {
            anUpdateUIMngr.EndUpdateUI();
        }
    }

    void UpdatePBCmbLevel()
    {
        // If LevelList fails, the combo keeps its previous items and selection.
        if (!AnLevelMngr.LevelList(out var levels))
            return;

        var levelNames = levels.Keys;
        PBCmbLevel.Items.Clear();
        PBCmbLevel.Items.AddRange(levelNames.ToArray());

        var currLevel = AnLevelMngr.CurrentLayer();
        // Only a BIM current layer is selected; any other layer leaves the level combo with no
        // selection.
        if (!string.IsNullOrEmpty(currLevel) && AnLevelMngr.IsBIM(currLevel))
            PBCmbLevel.SelectedItem = currLevel;
        else
            PBCmbLevel.SelectedItem = null;
    }

    void UpdatePBCmbSubLevel()
    {
        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
        if (doc == null) return;

        // Loads the secondary mapping for the active drawing's database before GetMappedSecondary
        // reads it.
        SecondaryLevelManager.EnsureLoaded(doc.Database);

        if (!AnLevelMngr.LevelList(out var levels))
            return;

        // Cleared only after LevelList succeeds; if the current layer is not BIM, the combo is
        // then left empty.
        PBCmbSubLevel.Items.Clear();

        var currLevel = AnLevelMngr.CurrentLayer();
        if (string.IsNullOrEmpty(currLevel) || !AnLevelMngr.IsBIM(currLevel))
            return;

        var mapped = SecondaryLevelManager.GetMappedSecondary(currLevel);

        // The none entry always goes first, so it can be selected when the stored mapping is the
        // "§NONE§" marker.
        string noneText = Resource.cmbElementNone ?? "";
        PBCmbSubLevel.Items.Add(noneText);

        // Candidates are every BIM level except the current one and any level whose name equals
        // the none text. For example, with levels L0, L1 and L2 and current L1, the items are
        // none, L0 and L2.
        foreach (var name in LevelManager.All.Keys)
        {
            if (name.Equals(currLevel)) continue;
            if (name.Equals(noneText)) continue;
            if (!AnLevelMngr.IsBIM(name)) continue;

            PBCmbSubLevel.Items.Add(name);
        }

        // The marker maps back to the display text; any other mapped name is selected by value.
        if (string.Equals(mapped, "§NONE§"))
            PBCmbSubLevel.SelectedItem = noneText;
        else
            PBCmbSubLevel.SelectedItem = mapped;
    }

    void UpdatePBLblInfoValue()
    {
        var currLevel = AnLevelMngr.CurrentLayer();

        if (!string.IsNullOrEmpty(currLevel) && AnLevelMngr.IsBIM(currLevel))
        {
            LevelManager.Get(currLevel);

            PBLblInfoValue.Text = AnLevelMngr.CreateInfoString(currLevel);

            PBLblInfoValue.Visible = true;
            PBLblInfo.Visible = true;
        }
        else
        {
            PBLblInfoValue.Visible = false;
            PBLblInfo.Visible = false;
        }
    }

    // -------------------------
    // Events requested from parent
    // -------------------------

    public event EventHandler? AddLevelRequested;
    public event EventHandler? LinkLevelClicked;
    public event EventHandler? LinkLevelBelowClicked;
    public event EventHandler<LevelSelectedEventArgs>? LevelSelectionChanged;
    public event EventHandler<LevelSelectedEventArgs>? SubLevelSelectionChanged;

    private void PBAddLevelButton_Click(object? sender, EventArgs e)
    {
        // Clears a running command before the new level is created and made current.
        if (AnpPromptMng.IsACommandActive())
            AnpPromptMng.ClearActiveCommand();

        AnLevelMngr.CreateNewBIMLevelAndSetCurrent();

        // Reset current secondary
        AnSecondaryLevelMngr.ShowAll();
        // ShowAll runs first so that isolation starts from everything shown, not from the previous
        // level's state.
        AnSecondaryLevelMngr.IsolateLevel(AnLevelMngr.CurrentLayer());

        UpdateUIControl();
        OnUpdateUserControlLevels?.Invoke();
    }

    private void PbLinkLevel_Click(object? sender, EventArgs e)
    {
        // If UpdateLayerIfExist returns false, nothing is refreshed and no callback fires.
        if (!AnLevelMngr.UpdateLayerIfExist()) return;

        UpdateUIControl();
        OnUpdateUserControlLevels?.Invoke();
    }

    private void PbLinkLevelBelow_Click(object? sender, EventArgs e)
    {
    }

    public class LevelSelectedEventArgs : EventArgs
    {
        public string SelectedValue { get; }
        public LevelSelectedEventArgs(string value) => SelectedValue = value;
    }

    private void PBCmbLevel_SelectionChangeCommitted(object sender, EventArgs e)
    {
        if (anUpdateUIMngr.isUpdatingUI()) return;
        if (PBCmbLevel.SelectedItem == null) return;

        var levelName = (string)PBCmbLevel.SelectedItem;

        // A frozen level is unfrozen before it is switched on.
        if (AnLevelMngr.IsFrozen(levelName))
        {
            AnLevelMngr.SetUnsetFrozeBimLevel(levelName, false);
        }

        AnLevelMngr.SwitchOnLevel(levelName);

        // Reset current secondary
        AnSecondaryLevelMngr.ShowAll();
        AnSecondaryLevelMngr.IsolateLevel(AnLevelMngr.CurrentLayer());

        // Rebuilding also refills the sub-level combo for the newly current level.
        UpdateUIControl();
        OnUpdateUserControlLevels?.Invoke();
    }

    private void PBCmbSubLevel_SelectionChangeCommitted(object? sender, EventArgs e)
    {
        if (anUpdateUIMngr.isUpdatingUI()) return;
        if (PBCmbSubLevel.SelectedItem == null) return;

        var selected = (string)PBCmbSubLevel.SelectedItem;
        // The display text for none is stored as the "§NONE§" marker, which is the inverse of the
        // mapping in UpdatePBCmbSubLevel.
        if (selected == (Resource.cmbElementNone ?? ""))
            selected = "§NONE§";

        AnSecondaryLevelMngr.LevelSetSecondary(selected);

        // Only visibility is refreshed here; the combos are not rebuilt and
        // OnUpdateUserControlLevels is not invoked.
        AnSecondaryLevelMngr.ShowAll();
        AnSecondaryLevelMngr.IsolateLevel(AnLevelMngr.CurrentLayer());
    }
}
