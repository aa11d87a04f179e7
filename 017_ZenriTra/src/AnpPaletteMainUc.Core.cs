/*
 * Sets up the palette user control and its tree menu. The constructor points DLL lookup and
 * assembly resolution at the plugin directory, loads language and thermal classification data, and
 * then creates the designer components. InitializeTreeView rebuilds the whole menu, and license
 * checks and the current culture decide which nodes appear. The models and profiles nodes are
 * later refilled from the document database and keep their expanded state. Both refill methods
 * find their parent by key under the first root node, so the tree must be built before they run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using ZenriTra.Properties;

namespace ZenriTra
{
    public partial class AnpPaletteMainUc : UserControl
    {
        private string m_csLearnLinkIT = "https://learn.example/it/cloud-topography/";
        private string m_csLearnLinkEN = "https://learn.example/en/topography-software/";
        private string m_csToolTipPrec = "";
        private string m_csOldCloud = string.Empty;

        /// <summary>
        /// Each call adds another subscription to the current AppDomain, so calling it twice makes
        /// the handler run twice for each failed load.
        /// </summary>
        public void SetLoadPlugsCallBack()
        {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(MyResolveEventHandler);
        }

        /// <summary>
        /// Runs only when the runtime cannot find an assembly on its own. It looks for "&lt;simple
        /// name&gt;.dll" in CurAssemblyPath when that is set, and otherwise beside the executing
        /// assembly. Returning null lets resolution fail in the normal way.
        /// </summary>
        private Assembly MyResolveEventHandler(object sender, ResolveEventArgs args)
        {

            string csPathDirAssembly = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (!string.IsNullOrEmpty(CurAssemblyPath))
            {
                csPathDirAssembly = CurAssemblyPath;
            }
            string dllName = new AssemblyName(args.Name).Name + ".dll";
            var assemblyPath = Path.Combine(csPathDirAssembly, dllName);
            if (!File.Exists(assemblyPath)) return null;
            return Assembly.LoadFrom(assemblyPath);
        }

        public string AssemblyDirectory()
        {
            // CodeBase is a file URI. UriBuilder.Path keeps percent-escapes, so UnescapeDataString
            // turns "%20" back into a space before the file name is removed.
            UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            string path = Uri.UnescapeDataString(uri.Path);
            return Path.GetDirectoryName(path);
        }

        public AnpPaletteMainUc()
        {
            // Order matters here: the directory and the resolver are set up before the language,
            // components and classification are loaded, so any assembly loads those steps trigger
            // can go through the resolver.
            SetDllDirectory(AssemblyDirectory());
            SetLoadPlugsCallBack();

            Program.InitializeLanguage();

            InitializeComponent();

            AnpPromptMng.LoadThermalClassification();
            provaToolStripMenuItem.Visible = false;
        }

        /// <summary>
        /// Clears and refills every node between BeginUpdate and EndUpdate, so the control redraws
        /// once. Node keys matter because the refill methods look up "Node_Models" and
        /// "Node_Profiles" by key. Each number pair is the image index for the normal and the
        /// selected state.
        /// </summary>
        private void InitializeTreeView()
        {
            Program.InitializeLanguage();

            // Stays null unless the terrain-model license check below adds the cadastral node, and
            // then no offline service children are added.
            TreeNode addNode_Services = null;
            string csLang = Settings.Default.g_csCurrentCulture;
            m_TreeViewMenu.BeginUpdate();
            m_TreeViewMenu.Nodes.Clear();
            // The single root node. The refill methods reach it as Nodes[0].
            TreeNode addNode = m_TreeViewMenu.Nodes.Add("Node_ZenriTra", "Melbelix Project", 3, 3);
            addNode.Nodes.Add("Node_Learn_melbelix", AnpCustomResource.lblNodeLearMelbelix, 3, 3);

            addNode.Nodes.Add("Node_Mobile", AnpCustomResource.lblNodeMobile, 33, 33);
            TreeNode addNode_Twins = addNode.Nodes.Add("Node_DT", "Digital Twins", 33, 33);
            addNode.Nodes.Add("Node_Models", AnpCustomResource.lblNodeModels, 33, 33);
            // Either license enables the terrain group. For the "en-US" culture the Lidar node is
            // left out.
            if (Program.VerifyLicense("ModelliTerreno") || Program.VerifyLicense("ZenriTraect"))
            {
                addNode.Nodes.Add("Node_Points", AnpCustomResource.lblNodepoints, 20, 20);
                if (csLang != "en-US")
                {
                    addNode.Nodes.Add("Node_Lidar", "Lidar", 25, 25);
                }
                addNode.Nodes.Add("Node_Surfaces", AnpCustomResource.lblNodeSurfaces, 16, 16);
                addNode.Nodes.Add("Node_Spianamenti", AnpCustomResource.lblNodeSpianamenti, 14, 14);
            }
            // Either license enables tracks and profiles. For "en-US" the section-types node is
            // left out.
            if (Program.VerifyLicense("ProfiliSezioni") || Program.VerifyLicense("ZenriTraect"))
            {
                addNode.Nodes.Add("Node_Tracciati", AnpCustomResource.lblNodeTracks, 26, 26);
                addNode.Nodes.Add("Node_Profiles", AnpCustomResource.lblNodeProfiles, 0, 0);
                if (csLang != "en-US")
                {
                    addNode.Nodes.Add("Node_Assemblies", AnpCustomResource.lblSezioniTipo, 23, 23);
                }
            }
            // Checks the same license pair as the terrain group again, so the map and cadastral
            // nodes come after the tracks group.
            if (Program.VerifyLicense("ModelliTerreno") || Program.VerifyLicense("ZenriTraect"))
            {
                addNode.Nodes.Add("Node_GoogleEarth", "Google Maps", 17, 17);
                addNode.Nodes.Add("Node_BingMaps", "Bing Maps", 25, 25);
                addNode_Services = addNode.Nodes.Add("Node_WmsCatasto", AnpCustomResource.m_mnuCadastral, 27, 27);
            }

            addNode.Nodes.Add("Node_Matterport", "Matterport", 28, 28);
            addNode.Nodes.Add("Node_OneRender", "Export", 28, 28);
            TreeNode addNode2 = addNode.Nodes.Add("Node_AgroSense", "Gis", 27, 27);
            addNode2.Nodes.Add("Node_LoadOrtoPhoto", AnpCustomResource.lbl_load_ortofoto, 39, 39);
            addNode2.Nodes.Add("Node_LoadGeoPhoto", AnpCustomResource.lbl_load_geo_image, 39, 39);
            addNode2.Nodes.Add("Node_InfraPro_LoadDsm", AnpCustomResource.lbl_load_dsm, 39, 39);
            addNode2.Nodes.Add("Node_From_Dsm_To_PointCloud", AnpCustomResource.msgFromDSMToPointCloud, 38, 38);
            addNode2.Nodes.Add("Node_LoadKML", AnpCustomResource.m_mnuImportKml, 17, 17);
            addNode2.Nodes.Add("Node_CloudClassify", AnpCustomResource.lblCloudClassify, 36, 36);
            addNode2.Nodes.Add("Node_LoadNDVIReflectance", AnpCustomResource.lbl_load_indices_ortho, 39, 39);
            addNode2.Nodes.Add("Node_CutOrthophoto", AnpCustomResource.lbl_cut_orthophoto, 6, 6);
            addNode2.Nodes.Add("Node_AgroSenseTools", "Agro Tools", 35, 35);
            // Has the same key as its parent, so a key lookup in this child collection finds this
            // node.
            addNode2.Nodes.Add("Node_AgroSense", "Calc AgroWing/Mapir NDVI", 35, 35);
            addNode2.Nodes.Add("Node_AgroSmart", "AgroSmart", 35, 35);

            TreeNode addNode3 = addNode.Nodes.Add("Node_InfraPro", "InfraPRO", 36, 36);
            AnpPromptMng.SetDataSetOpen(false);
            addNode3.Nodes.Add("Node_InfraPro_LoadIrReflectance", "Load IR Reflectance", 39, 39);
            addNode3.Nodes.Add("Node_InfraPro_Asset", "Infra-Asset", 6, 6);
            addNode3.Nodes.Add("Node_InfraPro_Tools", "Infra-Tools", 6, 6);
            addNode3.Nodes.Add("Node_InfraPro_DesignTools", "Design", 6, 6);
            addNode3.Nodes.Add("Node_InfraPro_PreprocessH20T", "Thermal Preprocessor", 6, 6);
            addNode3.Nodes.Add("Node_InfraPro_Recalib", "Recalibrate JPG", 6, 6);
            addNode3.Nodes.Add("Node_InfraPro_HELP", "Help", 44, 44);
            addNode3.Nodes.Add("Node_InfraPro_Prop", "Property", 12, 12);
            TreeNode addNode_BIM = addNode.Nodes.Add("Node_Services", "One Bim", 37, 37);
            addNode_BIM.Nodes.Add("Node_CloudDeploy", "Cloud Deploy", 38, 38);

            addNode.Nodes.Add("Node_Polylines", AnpCustomResource.m_lblPolyesMng, 9, 9);
            addNode.Nodes.Add("Node_ModelsMng", AnpCustomResource.m_lblModelsMng, 19, 19);
            addNode.Nodes.Add("Node_MeshMng", AnpCustomResource.m_lblSolidMeshMng, 34, 34);
            addNode.Nodes.Add("Node_Sketchup", AnpCustomResource.lblNodeSketchup, 34, 34);
            addNode.Nodes.Add("Node_Utility", AnpCustomResource.lblUtility, 6, 6);
            addNode.Nodes.Add("Node_Config", AnpCustomResource.lblNodeConfig, 12, 12);
            // Only the root is expanded. Every other node is new and starts collapsed.
            m_TreeViewMenu.Nodes[0].Expand();

            addNode_Twins.Nodes.Add("Node_DT_MATTERSALES", "MatterSales", 6, 6);
            addNode_Twins.Nodes.Add("Node_DT_SCHELF", "Auto Shelf", 6, 6);
            if(addNode_Services != null)                 //NODO: OFFLINE CXF/SERVICES
            {
                addNode_Services.Nodes.Add("Node_LoadGml", AnpCustomResource.msgLoadGml, 39, 39);
                addNode_Services.Nodes.Add("Node_MappingSearch", AnpCustomResource.msgSearch, 39, 39);
                addNode_Services.Nodes.Add("Node_MappingCatasto", AnpCustomResource.msgImportCxf, 39, 39);
                addNode_Services.Nodes.Add("Node_LoadAsic", AnpCustomResource.msgImportAsic, 39, 39);
                addNode_Services.Nodes.Add("Node_MapAgenzia", "Agenzia Entrate", 39, 39);
                addNode_Services.Nodes.Add("Node_MapGoogle", AnpCustomResource.msgWebMaps, 39, 39);
            }
            m_TreeViewMenu.EndUpdate();
        }

        /// <summary>
        /// Runs the models load inside a transaction. If the load returns false, the existing
        /// children stay as they are. Each child's tooltip lists the model's layers one per line
        /// after a header, so layers "A" and "B" give "\n&lt;header&gt;\nA\nB\n".
        /// </summary>
        public void InitializeModelsNode()
        {
            AnpTransactionMng.StartTransaction();
            if (Program.AnpDocument.Database.LoadModelsFromDbTransaction(out List<AnpModel> lstModels))
            {
                // With no models, the existing child nodes are cleared and the node is left
                // empty.
                if (lstModels != null)
                {
                    TreeNode CurNode = m_TreeViewMenu.Nodes[0].Nodes["Node_Models"];
                    // Read before Clear and reapplied after the refill, so a node the user had
                    // open stays open.
                    bool bExpanded = CurNode.IsExpanded;
                    CurNode.Nodes.Clear();
                    foreach (AnpModel aModel in lstModels)
                    {
                        TreeNode addNode = CurNode.Nodes.Add("Node_Model", aModel.Name, 19, 19);
                        addNode.Tag = aModel;
                        string csStr = "\n" + AnpCustomResource.msgElLayers + "\n";
                        foreach (var aLayer in aModel.Layers)
                        {
                            csStr += aLayer.Name + "\n";
                        }
                        addNode.ToolTipText = csStr;
                    }
                    if (bExpanded)
                    {
                        CurNode.Expand();
                    }
                }
            }
            AnpTransactionMng.StopTransaction();
        }
        /// <summary>
        /// Unlike the models refill, this clears the children before loading, so a failed load
        /// leaves the node empty. Profiles are added first and standalone sections after them. The
        /// profile icon is 0, or 4 when RebuildStatus is set.
        /// </summary>
        public void InitializeProfilesNode(long nHandleProfile)
        {

            TreeNode CurNode = m_TreeViewMenu.Nodes[0].Nodes["Node_Profiles"];
            bool bExpanded = CurNode.IsExpanded;
            CurNode.Nodes.Clear();
            if (Program.AnpDocument.Database.LoadProfilesFromDb(out List<AnpProfile> lstProfiles))
            {
                foreach (AnpProfile aProfile in lstProfiles)
                {
                    int nIndArbol = 0;
                    if (aProfile.RebuildStatus) nIndArbol = 4;
                    TreeNode addNode = CurNode.Nodes.Add("Node_Profile", aProfile.Description, nIndArbol, nIndArbol);
                    addNode.Tag = aProfile;
                    // Only profiles not loaded from a file get a sections child. That child uses
                    // icon 5, or 4 when the sections need a rebuild, and it is tagged with the
                    // profile rather than a section.
                    if (!aProfile.IsFromFile)
                    {
                        nIndArbol = 5;
                        if (aProfile.Sections.RebuildStatus) nIndArbol = 4;
                        TreeNode addNode2 = addNode.Nodes.Add("Node_Profile_Section", AnpCustomResource.msgSections, nIndArbol, nIndArbol);
                        addNode2.Tag = aProfile;
                        // With the 0 handle passed by the InitializeControl shortcuts, a profile
                        // is expanded only when the node was already open, unless a profile's
                        // handle is itself 0.
                        if (bExpanded || aProfile.Handle == nHandleProfile)
                        {
                            // Expands the profile and its sections child. Profiles from files are
                            // never expanded here.
                            addNode.ExpandAll();
                        }
                    }
                }
            }
            if (Program.AnpDocument.Database.LoadSectionsFromDb(out List<AnpSection> lstSections))
            {
                foreach (AnpSection anpSection in lstSections)
                {
                    TreeNode addNode = CurNode.Nodes.Add("Node_Section", anpSection.Name, 5, 5);
                    addNode.Tag = anpSection;
                }
            }
            if (bExpanded)
            {
                CurNode.Expand();
            }
        }
        /// <summary>
        /// Both shortcuts pass profile handle 0L. This one also asks for the tree to be rebuilt.
        /// </summary>
        public void InitializeControl()
        {
            InitializeControl(0L, true);
        }

        public void InitializeControl(bool bInitTreeView)
        {
            InitializeControl(0L, bInitTreeView);
        }
    }
}
