// Stand-in for Autodesk.AutoCAD.Customization.CustomizationSection and MenuGroup (AutoCAD's CUI
// library): a customization package with one menu group and the "modified" flags of its parts.
// A flag can be raised and read; nothing here writes a CUIx file.
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Customization
{
    public class CustomizationSection
    {
        public CustomizationSection()
        {
            MenuGroup = new MenuGroup(this);
        }

        public MenuGroup MenuGroup { get; }

        public bool HeaderSectionIsModified { get; private set; }
        public bool WorkspacesAreModified { get; private set; }
        public bool MNRRebuildRequired { get; private set; }

        public void SetHeaderSectionIsModified() => HeaderSectionIsModified = true;
        public void SetWorkspacesAreModified() => WorkspacesAreModified = true;
        public void SetMNRRebuildRequired() => MNRRebuildRequired = true;
    }

    public class MenuGroup
    {
        /// <summary>The parts of a menu group that can be marked modified.</summary>
        public enum ItemsCollection
        {
            Accelerators,
            BrowserPanelSets,
            BrowserToolPanels,
            DigitizerButtons,
            DoubleClickAction,
            ImageMenus,
            Macros,
            MouseButtons,
            QuickProperties,
            RolloverTooltips,
            PopMenus,
            Ribbons,
            ScreenMenus,
            TabletMenus,
            Temporaryoverrides,
            Toolbars,
            QuickAccessToolBars,
            AutoLoadLSPfiles,
        }

        private readonly HashSet<ItemsCollection> _modified = new HashSet<ItemsCollection>();

        internal MenuGroup(CustomizationSection section)
        {
            CustomizationSection = section;
        }

        public CustomizationSection CustomizationSection { get; }

        public bool IsModified(ItemsCollection item) => _modified.Contains(item);

        public void SetModifiedItems(ItemsCollection item) => _modified.Add(item);
    }
}
