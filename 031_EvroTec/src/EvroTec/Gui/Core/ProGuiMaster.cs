/*
 * Adds an EvroTec tab to the AutoCAD ribbon with one panel, titled from the rbnArchitecture
 * resource, which holds two large buttons with text and icons. One button runs WallCommand and the
 * other runs ProMeshCommand. The whole build is skipped when the ribbon already holds a tab with
 * EvroTecTabId.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;
using Autodesk.AutoCAD.Internal;

using EvroTec.Gui.Commands;
using EvroTec.Gui.Core;


namespace EvroTec.Gui.Core
{
    public partial class ProGuiMaster
    {
        /// <summary>
        /// Stays null when the method returns early because the tab already existed; it is set only
        /// when this call builds the tab.
        /// </summary>
        RibbonTab m_ProGuiTab;
        public const string EvroTecTabId = "DB865248-F9C4-4677-A2D6-1EBB101838C6";
        public void CreateRibbonEvroTec()
        {
            RibbonControl ribbonControl = ComponentManager.Ribbon;
            var tabExists = false;
            // Tabs are matched by the fixed Id, so repeated calls add no duplicate tab; changing
            // EvroTecTabId breaks this check for tabs made under the old value.
            foreach (RibbonTab tab in ribbonControl.Tabs)
            {
                if (tab.Id == EvroTecTabId)
                {
                    tabExists = true;
                    break;
                }
            }
            if (tabExists) return;//EvroTec Tab has been already created
            // Create new RibbonTab
            m_ProGuiTab = new RibbonTab();
            m_ProGuiTab.Title = "EvroTec";
            m_ProGuiTab.Id = EvroTecTabId;
            ribbonControl.Tabs.Add(m_ProGuiTab);
            // Create RibbonPanelSource
            RibbonPanelSource archPanelSource = new RibbonPanelSource();
            archPanelSource.Title = Properties.Resource.rbnArchitecture;
            RibbonPanel archPanel = new RibbonPanel();
            // A RibbonPanel shows the items of its Source, so buttons are added to archPanelSource
            // rather than to archPanel.
            archPanel.Source = archPanelSource;
            m_ProGuiTab.Panels.Add(archPanel);
            // Create Button BIMWall           
            var btnBIMWall = new RibbonButton();
            btnBIMWall.Text = "EvroTec";
            btnBIMWall.ShowText = true;
            btnBIMWall.Size = RibbonItemSize.Large;
            // Image is the small icon and LargeImage is the one drawn at RibbonItemSize.Large,
            // hence the 16 and 32 pixel file pairs.
            btnBIMWall.Image = GetIcon("evrotec_16.png");
            btnBIMWall.LargeImage = GetIcon("evrotec_32.png");
            // A click calls WallCommand.Execute, which toggles the palette through
            // BimBootstrapper.
            btnBIMWall.CommandHandler = new WallCommand();
            btnBIMWall.Orientation = System.Windows.Controls.Orientation.Vertical;
            archPanelSource.Items.Add(btnBIMWall);
            // Create Button ProMesh     
            var btnProMesh = new RibbonButton();
            btnProMesh.Text = Properties.Resource.cmdProMesh;
            btnProMesh.ShowText = true;
            btnProMesh.Size = RibbonItemSize.Large;
            btnProMesh.Image = GetIcon("promesh_cmd16.png");
            btnProMesh.LargeImage = GetIcon("promesh_cmd32.png");
            // Same layout as the first button, but text, icons and handler are for the ProMesh
            // command.
            btnProMesh.CommandHandler = new EvroTec.Commands.ProMeshCommand();
            btnProMesh.Orientation = System.Windows.Controls.Orientation.Vertical;
            archPanelSource.Items.Add(btnProMesh);
        }
    }
}
