/*
 * Hosts a window that connects one shared static OneRayContext to its left, right and center
 * panels, loads plugins from the assembly's directory and lists pane commands in a ListBox. The
 * constructor registers the context as the global instance and points native library lookup at the
 * Platforms subfolder. It then builds the UI and calls OneInitInterface, which creates the render
 * view, loads plugins and fills the command list. Selecting a list entry marks it current and asks
 * the context to show its pane. Menu handlers open files, clear the scene or swap the center panel
 * to a hosted map control.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using OneGeomLib;
using OneRayControl;
using OneRayPlug;

namespace ObroZo.VelsabexMeshTools
{
    public partial class VelsabexMeshTools : Window
    {
        /// <summary>
        /// Static so that the OneRay view can store its renderer through VelsabexMeshTools.Context
        /// while this window is still being constructed.
        /// </summary>
        public static OneRayContext Context = new OneRayContext();

        OneRay m_cOneRayPane;

        /// <summary>
        /// Command name of the pane that OneInitInterface opens on the left at startup.
        /// </summary>
        private string m_csOpenPanel;
        /// <summary>
        /// Backing list for the command ListBox; it is created in OneInitInterface, so
        /// OperationList is null before that runs.
        /// </summary>
        private List<OneRayCommander> m_cOperationList;

        public string OpenPanel
        {
            get => m_csOpenPanel;
            set => m_csOpenPanel = value;
        }

        /// <summary>
        /// Turns the executing assembly's CodeBase URI into a local folder: UriBuilder yields the
        /// path part, UnescapeDataString turns sequences such as %20 back into spaces, and
        /// GetDirectoryName drops the file name.
        /// </summary>
        public string AssemblyDirectory()
        {
            UriBuilder fileUri = new UriBuilder( System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            return Path.GetDirectoryName(Uri.UnescapeDataString(fileUri.Path));
        }

        public VelsabexMeshTools()
        {
            // The context is published globally and given DoClose first, so code reached through
            // it can close this window.
            OneRayContext.mInstance = Context;
            OneRayContext.mInstance.mClose = DoClose;
            string cAssemblyDir = AssemblyDirectory();
            // The native search path is set before InitializeComponent and OneInitInterface, so it
            // is already in place when they create the render control and load plugins.
            OneRayContext.SetDllDirectory(cAssemblyDir + "\\Platforms");
            Context.SetLoadPlugsCallBack();
            InitializeComponent();
            // Runs after InitializeComponent because it uses the named panels and the m_cOperList
            // ListBox.
            OneInitInterface(cAssemblyDir);
        }

        /* Esegui comando da stringa */
        public OneStatus ExecCommand(string csOpenOnCommand, int nSide)
        {
            // A null or empty command returns Error and changes no pane.
            if (string.IsNullOrEmpty(csOpenOnCommand))
            {
                return OneStatus.Error;
            }
            // Only 0 selects the left side; every other value, 1 included, shows the pane in the
            // center.
            OneRayContext.PluginSide eSide = OneRayContext.PluginSide.Center;
            if (nSide == 0) eSide = OneRayContext.PluginSide.Left;
            OneStatus nSts = Context.ShowPane(csOpenOnCommand, eSide);
            // Views are refreshed whatever ShowPane returned, and its status is passed back
            // unchanged.
            Context.UpdateAllViews(null,0,0);
            return nSts;
        }

        private void OneInitInterface(string csPathAssembly)
        {

            // Order matters: SetupContext creates the render view and assigns the panels before
            // plugins load, and the list is created before LoadCommanderStock adds to it.
            SetupContext();
            Context.Plugins = new Dictionary<string, IOneRayPlugin>();
            // A failed load only shows a message box; startup goes on with whatever plugins were
            // registered.
            if (Context.LoadAllPlugin(csPathAssembly, "") != OneStatus.Success)
            {
                System.Windows.MessageBox.Show("Error loading Plugins from " + csPathAssembly);
            }
            m_cOperationList = new List<OneRayCommander>();
            LoadCommanderStock();
            Context.ShowPane(OpenPanel, OneRayContext.PluginSide.Left);
        }

        public List<OneRayCommander> OperationList
        {
            get => m_cOperationList;
            set => m_cOperationList = value;
        }

        public void AddOperation( string csCommand,string csLabel)
        {
            // Every added operation gets the scene-tree icons and the left side, whatever the
            // command.
            OneRayCommander cCmd = OneRayCommander.CreateOperation(
                csCommand,
                csLabel,
                "images/imgSceneTree.png", "images/imgSceneTreeGray.png",
                false, OneRayContext.PluginSide.Left);
            OperationList.Add(cCmd);
            // Refreshing the items is what makes the ListBox pick up the appended item,
            // because a List raises no change notifications.
            m_cOperList.ItemsSource = OperationList;
            m_cOperList.Items.Refresh();
        }
 
        private OneStatus  LoadCommanderStock()
        {
            // Registers five fixed commands in display order, each with a normal and a gray icon
            // and the left side, binds the ListBox to the list and returns Success
            // unconditionally.
            OneRayCommander cCmd = null;
            cCmd = OneRayCommander.CreateOperation("MAPGIS_TOOLS_MANAGE", "GIS Manage",
                    "images/imgSceneTree.png","images/imgSceneTreeGray.png",false, OneRayContext.PluginSide.Left);
            OperationList.Add(cCmd);
            cCmd = OneRayCommander.CreateOperation("MAPGIS_TOOLS_CONTOUR", "Contour",
                "images/imgCube.png", "images/imgCubeGray.png", false, OneRayContext.PluginSide.Left);
            OperationList.Add(cCmd);
            cCmd = OneRayCommander.CreateOperation("ONERAY_MAT_PANE", "Materiali",
                    "images/imgScene.png", "images/imgSceneGray.png", false, OneRayContext.PluginSide.Left);
            OperationList.Add(cCmd);
            cCmd = OneRayCommander.CreateOperation("ONERAY_RENDER_PANE", "Rendering",
                    "images/imgRendering.png", "images/imgRenderingGray.png", false, OneRayContext.PluginSide.Left);
            OperationList.Add(cCmd);
            cCmd = OneRayCommander.CreateOperation("ONERAY_TOOLS_PANE", "Tools",
                    "images/imgTools.png", "images/imgToolsGrayed.png", false, OneRayContext.PluginSide.Left);
            OperationList.Add(cCmd);
            m_cOperList.ItemsSource = OperationList;
            return OneStatus.Success;
        }
        private void DoClose()
        {
            this.Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }

        // Event handler for File -> New menu click
        private void MenuNew_Click(object sender, RoutedEventArgs e)
        {

        }

        // Event handler for File -> Open menu click
        private void MenuOpen_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "OneRayShot project (*.red)|*.red|File OneRay (*.one)|*.one|File STL (*.stl)|*.stl|File Obj (*.obj)|*.obj|Tutti i file (*.*)|*.*";
            Nullable<bool> result = dlg.ShowDialog();
            if (result == true)
            {
                // The file goes to the renderer stored in Context.OneRay; a non-success status is
                // reported with the file name, and a cancelled dialog does nothing.
                if (Context.OneRay.LoadFile(dlg.FileName) != OneStatus.Success)
                {
                     System.Windows.MessageBox.Show("Error loading " + dlg.FileName);
                }
            }
        }

        // Event handler for File -> Save As menu click
        private void MenuSaveAs_Click(object sender, RoutedEventArgs e)
        {
            // The map view is shown first, so Context.Document is the map control before the
            // MAPGIS_TOOLS_MANAGE pane opens on the left (side 0).
            ShowMapGIS();
            ExecCommand("MAPGIS_TOOLS_MANAGE", 0);
        }

        // Event handler for File -> Exit menu click
        private void MenuExit_Click(object sender, RoutedEventArgs e)
        {
            DoClose();
        }

        // Event handler for panel button click: select
        private void m_cOperationList_SelectionChanged(object sender,SelectionChangedEventArgs e)
        {
            // Clearing the selection also fires this handler with no item, and that case is
            // ignored.
            if (m_cOperList.SelectedItem == null) return;
            OneRayCommander cCmd =(OneRayCommander)m_cOperList.SelectedItem;
            // Every entry is reset first so that only the selected one is current; Items.Refresh
            // afterwards redraws all entries with their new IsCurrent values.
            foreach (OneRayCommander cOne in m_cOperList.Items)
            {
                cOne.IsCurrent = false;
            }
            cCmd.IsCurrent = true;
            Context.ShowPane(cCmd.CMD, cCmd.Side);
            m_cOperList.Items.Refresh();
        }

        #region "Subroutines"

        /// <summary>
        /// Its constructor also stores its renderer in Context.OneRay, which the Open and Clear
        /// handlers use.
        /// </summary>
        private void CreateOneRay()
        {
            m_cOneRayPane = new OneRay();
            m_cPnlCenter.Content = m_cOneRayPane;
            Context.m_cCenterPane = m_cPnlCenter;
        }

        /// <summary>
        /// Created on first use and then reused, so returning to the map shows the same control.
        /// </summary>
        System.Windows.Forms.Integration.WindowsFormsHost m_cFormHostGIS;
        MapWinControl.UserControl1 m_cMapControl;
        private void CreateMapGis()
        {
            if (m_cFormHostGIS == null)
            {
                m_cMapControl = new MapWinControl.UserControl1();
                m_cFormHostGIS = new System.Windows.Forms.Integration.WindowsFormsHost();
                m_cFormHostGIS.Child = m_cMapControl;
            }
        }
        /// <summary>
        /// Swaps the center content to the map host and makes its MapControl the context Document;
        /// the OneRay view stays in m_cOneRayPane but is no longer shown.
        /// </summary>
        private void ShowMapGIS()
        {
            if (m_cFormHostGIS == null)
            {
                CreateMapGis();
            }
            m_cPnlCenter.Content = m_cFormHostGIS;
            Context.m_cCenterPane = m_cPnlCenter;
            Context.Document = m_cMapControl.MapControl;
            m_cDockMenu.Background = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#FFFAFAFA");
        }


        private void SetupContext()
        {
            CreateOneRay();
            Context.m_cLeftPane = m_cPnlLeft;
            Context.m_cRightPane = m_cPnlRight;
        }

        #endregion

         private void MenuItem_ClearClick(object sender,RoutedEventArgs e)
        {
           // Empties the scene of the renderer registered by the OneRay view, then regenerates it
           // so the view shows the result.
           OneRayWrap cOneRay = Context.OneRay;
           cOneRay.ClearScene();
           cOneRay.Regen();
        }
    }
}
