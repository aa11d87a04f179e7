/*
 * Shows which parts of a customization section's menu group are marked modified and lets the user
 * mark more, but never clear any. The constructor pairs 18 checkboxes with menu group item kinds,
 * resets every box and then loads the current flags. Three more boxes (header, workspaces, MNR
 * rebuild) read section-level flags directly. Checkbox_OnChange re-checks any box the user
 * unchecks. OK then sets each flag that is checked but not yet set, and Cancel closes without
 * changes.
 */
using System;
using System.Windows.Forms;

namespace Autodesk.AutoCAD.Customization
{
  public partial class ModifiedPackagePart : Form
  {
    /// <summary>
    /// Pairs a checkbox with the item kind whose modified flag it shows, so loading and applying
    /// can share one loop.
    /// </summary>
    struct MenuGroupModFlag
    {
      internal CheckBox           Toggle;
      internal MenuGroup.ItemsCollection     Item;
    }

    /// <summary>
    /// Section passed to the constructor. It may be null, in which case no state is loaded and OK
    /// changes nothing.
    /// </summary>
    private CustomizationSection  _cs;

    //--------------------------------------------------------------------------

    private MenuGroupModFlag[]    _itemslist;

    public ModifiedPackagePart(CustomizationSection cs)
    {
      InitializeComponent();
      // Must run after InitializeComponent, which creates the checkboxes it references, and before
      // the two calls that loop over _itemslist.
      BuildToggleList();
      ClearCheckBoxes();
      this._cs = cs;
      // Header, workspace and MNR flags live on the section itself rather than being looked up by
      // item kind, so they are set outside the _itemslist loop.
      if (cs != null && cs.MenuGroup != null)
        LoadPackagePartStatus(cs.MenuGroup);
    }

    //--------------------------------------------------------------------------

    private void BuildToggleList()
    {
      // Header, workspace and MNR boxes are left out on purpose. Each is handled by its own lines
      // in the load and apply methods.
      _itemslist = new MenuGroupModFlag[] {
      new MenuGroupModFlag() { Toggle = accelerator_checkbox, Item = MenuGroup.ItemsCollection.Accelerators }
      , new MenuGroupModFlag() { Toggle = panelSet_checkbox, Item = MenuGroup.ItemsCollection.BrowserPanelSets }
      , new MenuGroupModFlag() { Toggle = toolPanel_checkbox, Item = MenuGroup.ItemsCollection.BrowserToolPanels }
      , new MenuGroupModFlag() { Toggle = digitizerButtons_checkbox, Item = MenuGroup.ItemsCollection.DigitizerButtons }
      , new MenuGroupModFlag() { Toggle = doubleClick_checkbox, Item = MenuGroup.ItemsCollection.DoubleClickAction }
      , new MenuGroupModFlag() { Toggle = imageMenu_checkbox, Item = MenuGroup.ItemsCollection.ImageMenus }
      , new MenuGroupModFlag() { Toggle = macro_checkbox, Item = MenuGroup.ItemsCollection.Macros }
      , new MenuGroupModFlag() { Toggle = mouseButton_checkbox, Item = MenuGroup.ItemsCollection.MouseButtons }
      , new MenuGroupModFlag() { Toggle = quickProperties_checkbox, Item = MenuGroup.ItemsCollection.QuickProperties }
      , new MenuGroupModFlag() { Toggle = rolloverTooltips_checkbox, Item = MenuGroup.ItemsCollection.RolloverTooltips }
      , new MenuGroupModFlag() { Toggle = popMenu_checkbox, Item = MenuGroup.ItemsCollection.PopMenus }
      , new MenuGroupModFlag() { Toggle = ribbon_checkbox, Item = MenuGroup.ItemsCollection.Ribbons }
      , new MenuGroupModFlag() { Toggle = screenMenu_checkbox, Item = MenuGroup.ItemsCollection.ScreenMenus }
      , new MenuGroupModFlag() { Toggle = tabletMenu_checkbox, Item = MenuGroup.ItemsCollection.TabletMenus }
      , new MenuGroupModFlag() { Toggle = override_checkbox, Item = MenuGroup.ItemsCollection.Temporaryoverrides }
      , new MenuGroupModFlag() { Toggle = toolbar_checkbox, Item = MenuGroup.ItemsCollection.Toolbars }
      , new MenuGroupModFlag() { Toggle = qat_checkbox, Item = MenuGroup.ItemsCollection.QuickAccessToolBars }
      , new MenuGroupModFlag() { Toggle = lspFiles_checkbox, Item = MenuGroup.ItemsCollection.AutoLoadLSPfiles }
        };
    }

    //--------------------------------------------------------------------------

    private void LoadPackagePartStatus(MenuGroup menuGroup)
    {
      this.header_checkbox.Checked = menuGroup.CustomizationSection.HeaderSectionIsModified;
      this.workspace_checkbox.Checked = menuGroup.CustomizationSection.WorkspacesAreModified;
      this.mnr_checkbox.Checked = menuGroup.CustomizationSection.MNRRebuildRequired;
      foreach (MenuGroupModFlag flag in _itemslist)
      {
        flag.Toggle.Checked = menuGroup.IsModified(flag.Item);
      }
    }

    //--------------------------------------------------------------------------

    private void ClearCheckBoxes()
    {
      this.header_checkbox.Checked = false;
      this.workspace_checkbox.Checked = false;
      this.mnr_checkbox.Checked = false;
      foreach (MenuGroupModFlag flag in _itemslist)
      {
        flag.Toggle.Checked = false;
      }
    }

    //--------------------------------------------------------------------------

    private void OKButton_Click(object sender, EventArgs e)
    {
      // A null section or menu group skips all changes, but the form still closes.
      if (this._cs != null && this._cs.MenuGroup != null)
      {
        MenuGroup mg = this._cs.MenuGroup;
        if (this.header_checkbox.Checked &&
          !mg.CustomizationSection.HeaderSectionIsModified)
          mg.CustomizationSection.SetHeaderSectionIsModified();

        if (this.workspace_checkbox.Checked &&
          !mg.CustomizationSection.WorkspacesAreModified)
          mg.CustomizationSection.SetWorkspacesAreModified();

        if (this.mnr_checkbox.Checked &&
          !mg.CustomizationSection.MNRRebuildRequired)
          mg.CustomizationSection.SetMNRRebuildRequired();

        foreach (MenuGroupModFlag flag in _itemslist)
        {
          // An unchecked box never calls a clearing method, so a flag that is already set stays
          // set. The IsModified test skips setter calls for flags that are already set.
          if (flag.Toggle.Checked && !mg.IsModified(flag.Item))
            mg.SetModifiedItems(flag.Item);
        }
      }

      // Both buttons also carry a DialogResult, so the caller can tell OK from Cancel after Close.
      Close();
    }

    //--------------------------------------------------------------------------

    private void CancelButton_Click(object sender, EventArgs e)
    {
      Close();
    }

    private void Checkbox_OnChange(object sender, EventArgs e)
    {
      CheckBox cb = sender as CheckBox;
      // Setting a box to false from code also raises this event. An already-unchecked box raises
      // nothing, which is why ClearCheckBoxes leaves the fresh boxes unchecked.
      if (cb != null && cb.Checked == false)
      {
        cb.Checked = true;
      }
    }
  }
}
