/*
 * Lets the user choose the upper constraint for new walls. The choices are the current level, the
 * levels after it in base-elevation order, or None. The resulting height is shown in the offset
 * box. UpdateUIControl rebuilds the combo's data source and keeps the previous choice only while
 * it is still listed and was made on the same current level (activeLevel). It fills the offset
 * from GetElevationFromCurrentToSelected, and the offset stays editable only when None is chosen.
 * The selection handler records activeLevel and recomputes the offset. GetWallCurveBuildParam and
 * GetWallBuildParam turn this state into a wall height, using the current level's height when the
 * box reads zero.
 */
using EvroTec.Core.BIM.Model;
using EvroTec.Core.Commands;
using EvroTec.Properties;
using EvroTec.Support.Manager;
using System;
using System.Linq;
using System.Windows.Forms;

namespace EvroTec.UI.UserControlsUI;

public partial class PBUCWallProperties : UserControl, ILocalizableControl
{
    public PBUCWallProperties()
    {
        InitializeComponent();

        ApplyLocalizedStrings();
    }

    // -------------------------
    // Localization
    // -------------------------
    private void ApplyLocalizedStrings()
    {
        PBLblUpperConstraint.Text = ResCtrls.strUpperConstraint;
        PBLblUpperOffset.Text = ResCtrls.strUpperOffset;
    }

    public void RefreshLocalization()
    {
        ApplyLocalizedStrings();

        // Remember whether the "None" sentinel was selected before rebuilding
        // the ComboBox DataSource (UpdateUIControl always appends None
        // last, so a None selection always lives at the last index).
        int prevCount = PBCmbUpperConstraint.Items.Count;
        bool wasNoneSelected = prevCount > 0 && PBCmbUpperConstraint.SelectedIndex == prevCount - 1;
        // Captured before the rebuild, because UpdateUIControl overwrites Value with the computed
        // elevation.
        decimal userOffset = PBNmrUpperOffset.Value;

        UpdateUIControl();

        // UpdateUIControl rebuilds the DataSource. If None was selected before,
        // restore that selection, re-enable the offset controls and put back
        // the user's offset, clamped to the control's range.
        int newCount = PBCmbUpperConstraint.Items.Count;
        if (!wasNoneSelected || newCount == 0) return;

        anUpdateUIMngr.BeginUpdateUI();
        try
        {
            PBCmbUpperConstraint.SelectedIndex = newCount - 1;
            PBLblUpperOffset.Enabled = true;
            PBNmrUpperOffset.Enabled = true;
            // NumericUpDown.Value throws outside Minimum..Maximum, so the saved offset is clamped
            // first.
            PBNmrUpperOffset.Value = Math.Clamp(
                userOffset,
                PBNmrUpperOffset.Minimum,
                PBNmrUpperOffset.Maximum);
        }
        finally
        {
            anUpdateUIMngr.EndUpdateUI();
        }
    }

    public void UpdateUIControl()
    {
        anUpdateUIMngr.BeginUpdateUI();
        try
        {
            var levelNames = AnLevelMngr.GetLevelListNamesSortedByBaseElevation(true);

            string currLevelName = AnLevelMngr.CurrentLayer();
            // A choice survives a refresh only on the level where it was made. For example, if L2
            // was picked while on L1 and the user then switches to L0, the selection is cleared
            // and defaults to L0.
            if (!string.Equals(currLevelName, activeLevel))
            {
                activeLevel = string.Empty;
                PBCmbUpperConstraint.SelectedItem = null;
            }
            // Read after the possible reset, so this can be null here.
            string currSelectedUpperConstraintLevl = (string)PBCmbUpperConstraint.SelectedItem!;

            // With no level list or a non-BIM current layer, the combo is unbound and the offset
            // box is disabled.
            if (levelNames == null || string.IsNullOrEmpty(currLevelName) || !AnLevelMngr.IsBIM(currLevelName))
            {
                PBCmbUpperConstraint.DataSource   = null;
                PBCmbUpperConstraint.SelectedItem = null;
                PBNmrUpperOffset.Enabled = false;
                return;
            }

            PBNmrUpperOffset.Enabled = true;
            // The current level must appear in levelNames, because IndexOf returning -1 would make
            // GetRange throw. For example, [L0, L1, L2, L3] with current L1 gives [L1, L2, L3],
            // and None is then appended last.
            int currentLevelIndex = levelNames.IndexOf(currLevelName);
            var upperLevels       = levelNames.GetRange(currentLevelIndex, levelNames.Count - currentLevelIndex);
            upperLevels.Add(Resource.cmbElementNone ?? "" );

            PBCmbUpperConstraint.DataSource = new BindingSource(upperLevels, null);

            // A previous choice that is no longer listed falls back to the current level itself.
            if (string.IsNullOrEmpty(currSelectedUpperConstraintLevl) || !upperLevels.Contains(currSelectedUpperConstraintLevl))
                currSelectedUpperConstraintLevl = AnLevelMngr.CurrentLayer();

            PBCmbUpperConstraint.SelectedItem = currSelectedUpperConstraintLevl;

            var currentLevel = LevelManager.Get(currLevelName);
            // Shows the height that the chosen constraint implies; see
            // GetElevationFromCurrentToSelected.
            PBNmrUpperOffset.Value = (decimal)GetElevationFromCurrentToSelected(currLevelName, currSelectedUpperConstraintLevl!);

            bool noneIsSelected = Equals(PBCmbUpperConstraint.SelectedItem, Resource.cmbElementNone ?? "");
            PBLblUpperOffset.Enabled = noneIsSelected;
            PBNmrUpperOffset.Enabled = noneIsSelected;
        }
        finally
        {
            anUpdateUIMngr.EndUpdateUI();
        }
    }

    /// <summary>
    /// Starts from the current style. When an upper constraint is selected and the current layer is
    /// BIM, it builds new params with the same style name and justification. WallHeight comes from
    /// the offset box, or from the current level's LevelHeight when the box reads 0. Otherwise the
    /// style params are returned unchanged.
    /// </summary>
    public WallCurveAddParams GetWallCurveBuildParam()
    {
        var wallStyle = WallCurveAddParams.FromCurrentStyle();

        WallCurveAddParams? wallAddStyle = null;
        string currSelectedUpperConstraintLevl = (string)PBCmbUpperConstraint.SelectedItem!;
        string currLevelName = AnLevelMngr.CurrentLayer();
        if (!string.IsNullOrEmpty(currSelectedUpperConstraintLevl) &&
            !string.IsNullOrEmpty(currLevelName) &&
            AnLevelMngr.IsBIM(currLevelName))
        {
            wallAddStyle = new WallCurveAddParams{
                StyleName = wallStyle.StyleName,
                WallHeight = PBNmrUpperOffset.Value == 0 ? LevelManager.Get(currLevelName).LevelHeight : (double)PBNmrUpperOffset.Value,
                JustificationOffset = wallStyle.JustificationOffset };
        }
        else
            return wallStyle;

        return wallAddStyle;
    }

    /// <summary>
    /// Same rules as GetWallCurveBuildParam but for WallAddParams, so a change to one usually needs
    /// the same change in the other.
    /// </summary>
    public WallAddParams GetWallBuildParam()
    {
        var wallStyle = WallAddParams.FromCurrentStyle();

        WallAddParams? wallBuildParam = null;
        string currSelectedUpperConstraintLevl = (string)PBCmbUpperConstraint.SelectedItem!;
        string currLevelName = AnLevelMngr.CurrentLayer();
        if (!string.IsNullOrEmpty(currSelectedUpperConstraintLevl) &&
            !string.IsNullOrEmpty(currLevelName) &&
            AnLevelMngr.IsBIM(currLevelName))
        {
            wallBuildParam = new WallAddParams
            {
                StyleName = wallStyle.StyleName,
                WallHeight = PBNmrUpperOffset.Value == 0
                    ? LevelManager.Get(currLevelName).LevelHeight
                    : (double)PBNmrUpperOffset.Value,
                JustificationOffset = wallStyle.JustificationOffset
            };
        }
        else
            return wallStyle;
        return wallBuildParam;
    }

    /// <summary>
    /// An empty selection makes the next UpdateUIControl fall back to the current level.
    /// </summary>
    public void ResetUpperConstraint() => PBCmbUpperConstraint.SelectedItem = null;

    /// <summary>
    /// Returns 0 when either name is empty or when neither level is BIM. Otherwise it returns the
    /// current level's LevelHeight, plus the TopElevation difference when the upper level is
    /// another level and not None. For example, current LevelHeight 3 and TopElevation 6 with upper
    /// TopElevation 12 gives 3 + (12 − 6) = 9, while the same level or None gives 3.
    /// </summary>
    private double GetElevationFromCurrentToSelected(string currentLevel, string upperLevel)
    {
        var res = 0.0;
        if (string.IsNullOrEmpty(currentLevel) || string.IsNullOrEmpty(upperLevel)) return res;

        if (!AnLevelMngr.IsBIM(currentLevel) && !AnLevelMngr.IsBIM(upperLevel)) return res;

        res = LevelManager.Get(currentLevel).LevelHeight;
        if (!string.Equals(currentLevel, upperLevel))
            if(!string.Equals(upperLevel, Resource.cmbElementNone ?? ""))
                res += LevelManager.Get(upperLevel).TopElevation - LevelManager.Get(currentLevel).TopElevation;

        return res;
    }

    AnUpdateUIMngr anUpdateUIMngr = new AnUpdateUIMngr();
    /// <summary>
    /// Current level for which the upper constraint was chosen; a different current level in UpdateUIControl resets
    /// the selection.
    /// </summary>
    string activeLevel = string.Empty;
    /// <summary>
    /// Runs only for commits made by the user, and is also skipped while a refresh from code is in
    /// progress.
    /// </summary>
    private void PBCmbUpperConstraint_SelectionChangeCommitted(object sender, EventArgs e)
    {
        if (anUpdateUIMngr.isUpdatingUI()) return;
        string currSelectedUpperConstraintLevl = (string)PBCmbUpperConstraint.SelectedItem!;
        if (string.IsNullOrEmpty(currSelectedUpperConstraintLevl)) return;

        string currLevelName = AnLevelMngr.CurrentLayer();
        // On a non-BIM current layer the choice is cleared and the offset controls are disabled.
        if (string.IsNullOrEmpty(currLevelName) ||
            !AnLevelMngr.IsBIM(currLevelName))
        {
            PBLblUpperOffset.Enabled = false;
            PBNmrUpperOffset.Enabled = false;
            PBCmbUpperConstraint.SelectedItem = null;
            return;
        }

        // Offset is editable only when "None" is the upper constraint —
        // in any other case the wall should track the selected level
        // rather than carry a user-typed offset.
        bool noneSelected = Equals(PBCmbUpperConstraint.SelectedItem, Resource.cmbElementNone ?? "");
        if (noneSelected)
        {
            PBLblUpperOffset.Enabled = true;
            PBNmrUpperOffset.Enabled = true;
        }
        else
        {
            PBLblUpperOffset.Enabled = false;
            PBNmrUpperOffset.Enabled = false;
        }
        // Records the level the choice was made on, so that UpdateUIControl keeps the choice until
        // the current level changes.
        activeLevel = currLevelName;

        var currentLevel = LevelManager.Get(currLevelName);
        // For None this equals the current level's LevelHeight, which the user may then edit.
        PBNmrUpperOffset.Value = (decimal)GetElevationFromCurrentToSelected(currLevelName, currSelectedUpperConstraintLevl);
    }

    /// <summary>
    /// Fía d eliminar la seleccion por defecto de parametro cuando se hace focus en el
    /// control númerico
    /// </summary>
    private void PBNmrUpperOffset_Enter(object sender, EventArgs e)
    {
        // Select is posted with BeginInvoke so that it runs after the Enter event has been
        // handled, selecting the whole text in the box.
        BeginInvoke(new Action(() => PBNmrUpperOffset.Select(0, PBNmrUpperOffset.Text.Length)));
    }
}
