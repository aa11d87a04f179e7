/*
 * Shows the scene items of Program.LandDocument in a tree and lets the user open, create and
 * delete them inside AutoCAD. On Load a fixed skeleton of category nodes is built.
 * InizializeControl rebuilds that skeleton and fills each category from
 * Program.LandDocument.Database, storing each loaded object in its child node's Tag. Node Name
 * strings are the shared key: the fill code, the right-click menu and the double-click dispatcher
 * all choose behaviour by comparing them, so a Name changed in one place must change in all three.
 * Create handlers pick a free default name and open an editing dialog. Delete handlers confirm,
 * clear the item's layer, blank its VIRTUAL extended data and remove the node.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace Virtual
{
	/// <summary>
	/// The root order built by InitializeTreeView is fixed, and InizializeControl reaches
	/// categories only by position, for example Nodes[2 - m_nIndex].Nodes[1].Nodes[0] for building
	/// groups. Inserting or reordering a node in the skeleton therefore shifts every such index.
	/// </summary>
	public class RensavikScenePanel : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Offset subtracted from root positions. It stays 0 when the corridor-layers root is added
		/// under Civil 3D and is set to 1 otherwise. So the Scene root is Nodes[2 - m_nIndex] (root
		/// 2 with corridors, root 1 without) and the Cameras root is Nodes[3 - m_nIndex].
		/// </summary>
		private int m_nIndex;
		/// <summary>
		/// Layer manager shared by the plant-group and forest delete handlers; the other delete
		/// handlers create a local RensavikLayerMngr instead.
		/// </summary>
		private RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Tree whose node Name values drive all menu and double-click dispatch, and whose node Tag
		/// values hold the loaded scene objects.
		/// </summary>
		private System.Windows.Forms.TreeView m_treeViewR3d;
		/// <summary>
		/// Icons are addressed by index in every Nodes.Add call; for example 8 is plants_16.bmp and
		/// 11 is r3d_camera.bmp, as keyed in InitializeComponent.
		/// </summary>
		private System.Windows.Forms.ImageList m_imglistTree;
		/// <summary>
		/// Not attached to the tree's ContextMenuStrip property; m_tvScena_MouseUp shows it by hand
		/// after SetMenuTreePropeties has left at most one item visible.
		/// </summary>
		private System.Windows.Forms.ContextMenuStrip m_MenuTree;
		private System.Windows.Forms.ToolStripMenuItem m_MnuCreaGpPiante;
		private System.Windows.Forms.ToolStripMenuItem m_MnuCreaPercPiante;
		private System.Windows.Forms.ToolStripMenuItem m_MnuCreaForesta;
		private System.Windows.Forms.ToolStripMenuItem m_MnuCreaGpBuild;
		private System.Windows.Forms.ToolStripMenuItem m_MnuCreaLyBuild;
		private System.Windows.Forms.ToolStripMenuItem m_MnuCreaGpBlock;
		private System.Windows.Forms.ToolStripMenuItem m_MnuCreaPathBlock;
		private System.Windows.Forms.ToolStripMenuItem m_MnuCreaStipes;
		private System.Windows.Forms.ToolStripMenuItem m_MnuCreaStripPed;
		private System.Windows.Forms.ToolStripMenuItem m_MnuElGpPlants;
		private System.Windows.Forms.ToolStripMenuItem m_MnuElPathPlants;
		private System.Windows.Forms.ToolStripMenuItem m_MnuElForest ;
		private System.Windows.Forms.ToolStripMenuItem m_MnuElGpBuild;
		private System.Windows.Forms.ToolStripMenuItem m_MnuElLyBuild;
		private System.Windows.Forms.ToolStripMenuItem m_MnuElGpBlocks;
		private System.Windows.Forms.ToolStripMenuItem m_MnuElPathBlocks;
		private System.Windows.Forms.ToolStripMenuItem m_MnuElStripes;
		private System.Windows.Forms.ToolStripMenuItem m_MnuElStripesPed;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.ToolStripMenuItem m_MnuCreaCamera;
		private System.Windows.Forms.ToolStripMenuItem m_MnuElCamera;
		   


		/// <summary>
		/// Only builds the designer controls. The tree skeleton is made on Load, and the database
		/// content appears only when InizializeControl is called.
		/// </summary>
		public RensavikScenePanel()
		{
            // This call is required by the Windows Form Designer.
			InitializeComponent();

        }

        private void RensavikScenePanel_Load(object sender, EventArgs e)
        {
            // Replaces the nodes the designer loaded from resources with the skeleton once the
            // control is loaded.
            InitializeTreeView();

        }
        ////
        //// Initialize the tree view
        ////
        private void InitializeTreeView()
        {
            // Clearing first lets this method run again from InizializeControl without duplicating
            // roots.
            this.m_treeViewR3d.Nodes.Clear();
            TreeNode node;
            // Each Add returns the new node, so node is reused as a cursor: here it becomes the
            // Surfaces root, and the next line adds a child under it.
            node = m_treeViewR3d.Nodes.Add("NodeSurfacesRoot",RensavikCustomResource.lblmnuSurfaces, 2, 2);
            // node now points at the NodeSurfaces child, so the next two lines go through
            // node.Parent to add siblings. The resulting order under the Surfaces root is
            // NodeSurfaces 0, NodeSurfaceTarget 1, NodeOthSurface 2, which InizializeControl
            // relies on.
            node = node.Nodes.Add("NodeSurfaces",RensavikCustomResource.lblmnuSelSurface, 15, 15);
            node = node.Parent.Nodes.Add("NodeSurfaceTarget",RensavikCustomResource.lblmnuSurfTarget, 2, 2);
            node = node.Parent.Nodes.Add("NodeOthSurface",RensavikCustomResource.lblmnuOthSurface, 2, 2);
            // The corridor-layers root exists only under Civil 3D, at root position 1. Without it
            // every later root moves up one, and m_nIndex = 1 records that shift.
            if (Program.LandDocument.IsCivil3DApplication)
            {
                node = m_treeViewR3d.Nodes.Add("NodeLyCorridors", RensavikCustomResource.lblmnuLyCorr, 5, 5);
            }
            else
            {
                m_nIndex = 1;
            }
            // Scene children are added in this order: Plants 0, Buildings 1, Blocks 2, Stripes 3,
            // Sky 4. node0 to node3 are kept so their own category children can be added below.
            node = m_treeViewR3d.Nodes.Add("NodeScene",RensavikCustomResource.lblmnuScene, 6, 6);
            TreeNode node0 = node.Nodes.Add("NodePlants",RensavikCustomResource.lblmnuPlants, 8, 8);
            TreeNode node1 = node.Nodes.Add("NodeBuildings",RensavikCustomResource.lblmnuBuild, 4, 4);
            TreeNode node2 = node.Nodes.Add("NodeBlocks",RensavikCustomResource.lblmnuBlocks, 9, 9);
            TreeNode node3 = node.Nodes.Add("NodeStripesRoot",RensavikCustomResource.lblmnuStripes, 7, 7);
            node = node.Nodes.Add("NodeSky", RensavikCustomResource.lblmnuSky, 14, 14);

            // Roots after Scene are Cameras, Utility, Config and Navigate. For example, Cameras is
            // root 3 with corridors and root 2 without.
            node = m_treeViewR3d.Nodes.Add("NodeCameras", RensavikCustomResource.lblmnuCameras, 11, 11);
            node = m_treeViewR3d.Nodes.Add("NodeUtility", RensavikCustomResource.lblmnuUtility, 16, 16);
            node = m_treeViewR3d.Nodes.Add("NodeConfig",RensavikCustomResource.lblmnuConfig, 12, 12);
            node = m_treeViewR3d.Nodes.Add("NodeNavigate",RensavikCustomResource.lblmnuNavigate, 13, 13);

            m_treeViewR3d.ExpandAll();
            // Third-level category nodes. Their Names (NodeGrPlants, NodeForest and the rest) are
            // the ones SetMenuTreePropeties maps to Create items. Their positions (0, 1, 2 under
            // Plants; 0, 1 under Buildings, Blocks and Stripes) match the indexes
            // InizializeControl uses.
            node0.Nodes.Add("NodeGrPlants", RensavikCustomResource.lblmnuPlantsGroup, 8, 8);
            node0.Nodes.Add("NodePathPlants",RensavikCustomResource.lblmnuPlantsPath, 8, 8);
            node0.Nodes.Add("NodeForest",RensavikCustomResource.lblmnuForest, 8, 8);
            node1.Nodes.Add("NodeGrBuilds",RensavikCustomResource.lblmnuBuildGroup, 4, 4);
            node1.Nodes.Add("NodeLyBuilds",RensavikCustomResource.lblmnuBuildLy, 4, 4);
            node2.Nodes.Add("NodeGrBlocks",RensavikCustomResource.lblmnuBlocksGroup, 9, 9);
            node2.Nodes.Add("NodePathBlocks",RensavikCustomResource.lblmnuBlocksPath, 9, 9);
            node3.Nodes.Add("NodeStripes",RensavikCustomResource.lblmnuStripes, 7, 7);
            node3.Nodes.Add("NodeStripesPed",RensavikCustomResource.lblmnuStripesPed, 7, 7);
        }
        ////
        //// Inizializzazione Controllo
        ////
        public void InizializeControl()
        {
            // Rebuilding the skeleton first means every category starts empty. A loader that
            // returns false therefore leaves its category with no children rather than stale ones,
            // and the Clear calls below act on freshly built nodes.
            InitializeTreeView();
            TreeNode node, node0;

            RensavikSurface cTargetGround;
            // Only when this loader succeeds is Database.TargetSurface read and shown as the
            // single child of NodeSurfaceTarget, position 1 of the Surfaces root.
            if (Program.LandDocument.Database.LoadSurfacesFromDb())
            {
                cTargetGround = Program.LandDocument.Database.TargetSurface;
                node0 = m_treeViewR3d.Nodes[0].Nodes[1];
                node0.Nodes.Clear();
                node = node0.Nodes.Add("NodeSurfaceTargetChild", cTargetGround.Name, 2, 2);
                // Tag holds the loaded object itself. m_tvScena_DoubleClick and the delete
                // handlers cast it back by type, and the Name given here decides which cast and
                // dialog apply.
                node.Tag = cTargetGround;
            }

            List<RensavikSurface> surfaceList;
            if (Program.LandDocument.Database.LoadOtherSurfacesFromDb(out surfaceList))
            {
                // Other surfaces go under NodeOthSurface, position 2 of the Surfaces root, one
                // NodeOthSurfacesChild per list entry.
                node0 = m_treeViewR3d.Nodes[0].Nodes[2];
                node0.Nodes.Clear();
                foreach (RensavikSurface surface in surfaceList)
                {
                    //Per treeview
                    node = node0.Nodes.Add("NodeOthSurfacesChild", surface.Name, 2, 2);
                    //Per memorizzazione
                    node.Tag = surface;

                }
            }
            List<RensavikCorridorSurface> surfaceList2 = null;
            // Corridor surfaces are loaded only under Civil 3D. The loader's bool result is not
            // checked; a non-null list is what lets the nodes be built.
            if (Program.LandDocument.IsCivil3DApplication)
            {
                Program.LandDocument.Database.LoadCorridorSurfacesNoFace3DFromDb(out surfaceList2);
                if (surfaceList2 != null)
                {
                    // Root 1 is the corridor-layers root, which InitializeTreeView adds under the
                    // same Civil 3D condition.
                    node0 = this.m_treeViewR3d.Nodes[1];
                    node0.Nodes.Clear();
                    string sAppo;
                    foreach (RensavikCorridorSurface surface2 in surfaceList2)
                    {
                        //Per treeview - rimuovo il suffisso
                        sAppo = surface2.Name;
                        // The displayed text drops the first 14 characters of names longer than
                        // 13. A 20-character name shows its last 6 characters, and names of 13
                        // characters or fewer are shown whole. The Tag still holds the full
                        // object.
                        if (sAppo.Length > 13)
                        {
                            sAppo = sAppo.Substring(14, sAppo.Length - 14);
                        }
                        //Per treeview
                        node = node0.Nodes.Add("NodeCorrLayersChild", sAppo, 5, 5);
                        //Per memorizzazione
                        node.Tag = surface2;

                    }
                }
            }
            List<RensavikTreeItem> cRegionsGroupsFreeList;
            if (Program.LandDocument.Database.LoadRegionsFreeFromDb(out cRegionsGroupsFreeList))
            {
                // Path is Scene root, then Plants (0), then plant groups (0). Nodes[2 - m_nIndex]
                // is root 2 with corridors and root 1 without.
                node0 = this.m_treeViewR3d.Nodes[2 - m_nIndex].Nodes[0].Nodes[0];
                node0.Nodes.Clear();
                foreach (RensavikTreeItem cRegionItem in cRegionsGroupsFreeList)
                {
                    //Per treeview
                    node = node0.Nodes.Add("NodeGpPlantsChild", cRegionItem.Name, 8, 8);
                    //Per memorizzazione
                    node.Tag = cRegionItem;

                }
            }

            List<RensavikPathTree> cPathsPlantsList;
            if (Program.LandDocument.Database.LoadPlantsPathsFromDb(out cPathsPlantsList))
            {
                // Path is Scene, then Plants (0), then plant paths (1).
                node0 = this.m_treeViewR3d.Nodes[2 - m_nIndex].Nodes[0].Nodes[1];
                node0.Nodes.Clear();
                foreach (RensavikPathTree cPathTree in cPathsPlantsList)
                {
                    //Per treeview
                    node = node0.Nodes.Add("NodePathPlantsChild", cPathTree.Name, 8, 8);
                    //Per memorizzazione
                    node.Tag = cPathTree;

                }
            }
            List<RensavikRegion> cRegionsList;
            if (Program.LandDocument.Database.LoadRegionsFromDb(out cRegionsList))
            {
                // Path is Scene, then Plants (0), then forests (2); each RensavikRegion becomes a
                // NodeForestChild node.
                node0 = this.m_treeViewR3d.Nodes[2 - m_nIndex].Nodes[0].Nodes[2];
                node0.Nodes.Clear();
                foreach (RensavikRegion cRegion in cRegionsList)
                {
                    //Per treeview
                    node = node0.Nodes.Add("NodeForestChild", cRegion.Name, 8, 8);
                    //Per memorizzazione
                    node.Tag = cRegion;

                }
            }
            List<RensavikBuildsGroup> cBuildingGroupList;
            if (Program.LandDocument.Database.LoadBuildingsGroupsFromDb(out cBuildingGroupList))
            {
                // Path is Scene, then Buildings (1), then building groups (0).
                node0 = this.m_treeViewR3d.Nodes[2 - m_nIndex].Nodes[1].Nodes[0];
                node0.Nodes.Clear();
                foreach (RensavikBuildsGroup cBuild in cBuildingGroupList)
                {
                    //Per treeview
                    node = node0.Nodes.Add("NodeBuildGroupChild", cBuild.Name, 4, 4);
                    //Per memorizzazione
                    node.Tag = cBuild;

                }
            }

            // cBuildingGroupList is reused for building layers; the out parameter replaces the
            // earlier list, and the nodes go under Buildings position 1 with a different Name.
            if (Program.LandDocument.Database.LoadBuildingsLayersFromDb(out cBuildingGroupList))
            {
                node0 = this.m_treeViewR3d.Nodes[2-m_nIndex].Nodes[1].Nodes[1];
                node0.Nodes.Clear();
                foreach (RensavikBuildsGroup cBuild in cBuildingGroupList)
                {
                    //Per treeview
                    node = node0.Nodes.Add("NodeBuildLayerChild",  cBuild.Name, 4, 4);
                    //Per memorizzazione
                    node.Tag = cBuild;

                }
            }
            List<RensavikBlocksGroup> cBlocksGroupList;
            if (Program.LandDocument.Database.LoadBlocksGroupFromDb(out cBlocksGroupList))
            {
                // Path is Scene, then Blocks (2), then block groups (0).
                node0 = this.m_treeViewR3d.Nodes[2-m_nIndex].Nodes[2].Nodes[0];
                node0.Nodes.Clear();
                foreach (RensavikBlocksGroup cBlock in cBlocksGroupList)
                {
                    //Per treeview
                    node = node0.Nodes.Add("NodeBlockGroupChild", cBlock.Name, 9, 9);
                    //Per memorizzazione
                    node.Tag = cBlock;

                }
            }

            // Block paths reuse the RensavikBlocksGroup type and the same list variable, under
            // Blocks position 1. Only the node Name NodeBlockPathChild keeps them apart from block
            // groups in the menu and double-click code.
            if (Program.LandDocument.Database.LoadBlocksPathFromDb(out cBlocksGroupList))
            {
                node0 = this.m_treeViewR3d.Nodes[2-m_nIndex].Nodes[2].Nodes[1];
                node0.Nodes.Clear();
                foreach (RensavikBlocksGroup cBlock in cBlocksGroupList)
                {
                    //Per treeview
                    node = node0.Nodes.Add("NodeBlockPathChild", cBlock.Name, 9, 9);
                    //Per memorizzazione
                    node.Tag = cBlock;

                }
            }

            List<RensavikStrip> cStripsList;
            if (Program.LandDocument.Database.LoadStripesFromDb(out cStripsList))
            {
                // Path is Scene, then the Stripes root (3), then stripes (0).
                node0 = this.m_treeViewR3d.Nodes[2-m_nIndex].Nodes[3].Nodes[0];
                node0.Nodes.Clear();
                foreach (RensavikStrip cStrip in cStripsList)
                {
                    //Per treeview
                    node = node0.Nodes.Add("NodeStripesChild", cStrip.Name, 7, 7);
                    //Per memorizzazione
                    node.Tag = cStrip;

                }
            }
            // Stripes from LoadPedStripesFromDb share the RensavikStrip type and list variable
            // with ordinary stripes and go under position 1 of the Stripes root.
            if (Program.LandDocument.Database.LoadPedStripesFromDb(out cStripsList))
            {
                node0 = this.m_treeViewR3d.Nodes[2-m_nIndex].Nodes[3].Nodes[1];
                node0.Nodes.Clear();
                foreach (RensavikStrip cStrip in cStripsList)
                {
                    //Per treeview
                    node = node0.Nodes.Add("NodeStripesPedChild", cStrip.Name, 7, 7);
                    //Per memorizzazione
                    node.Tag = cStrip;

                }
            }
            List<RensavikCamera> cCamerasList;
            if (Program.LandDocument.Database.LoadCamerasFromDb(out cCamerasList))
            {
                // Cameras are direct children of the Cameras root, Nodes[3 - m_nIndex], with no
                // category level in between.
                node0 = this.m_treeViewR3d.Nodes[3-m_nIndex];
                node0.Nodes.Clear();
                foreach (RensavikCamera cCamera in cCamerasList)
                {
                    //Per treeview
                    node = node0.Nodes.Add("NodeCameraChild", cCamera.Name, 11, 11);
                    //Per memorizzazione
                    node.Tag = cCamera;

                }
            }

            // Menu captions are reapplied from RensavikCustomResource on every initialization,
            // replacing the captions the designer set from resources.
            m_MnuCreaCamera.Text = RensavikCustomResource.m_MnuCreaCamera;
            m_MnuCreaForesta.Text = RensavikCustomResource.m_MnuCreaForesta;
            m_MnuCreaGpBlock.Text = RensavikCustomResource.m_MnuCreaGpBlock;
            m_MnuCreaGpBuild.Text = RensavikCustomResource.m_MnuCreaGpBuild;
            m_MnuCreaGpPiante.Text= RensavikCustomResource.m_MnuCreaGpPiante;

            m_MnuCreaLyBuild.Text = RensavikCustomResource.m_MnuCreaLyBuild;
            m_MnuCreaPathBlock.Text = RensavikCustomResource.m_MnuCreaPathBlock;
            m_MnuCreaPercPiante.Text = RensavikCustomResource.m_MnuCreaPercPiante;
            m_MnuCreaStipes.Text = RensavikCustomResource.m_MnuCreaStipes;
            m_MnuCreaStripPed.Text = RensavikCustomResource.m_MnuCreaStripPed;
            m_MnuElCamera.Text = RensavikCustomResource.m_MnuElCamera;
            m_MnuElForest.Text = RensavikCustomResource.m_MnuElForest;
            m_MnuElGpBlocks.Text = RensavikCustomResource.m_MnuElGpBlocks;
            m_MnuElGpBuild.Text = RensavikCustomResource.m_MnuElGpBuild;
            m_MnuElGpPlants.Text = RensavikCustomResource.m_MnuElGpPlants;
            m_MnuElLyBuild.Text= RensavikCustomResource.m_MnuElLyBuild;
            m_MnuElPathBlocks.Text= RensavikCustomResource.m_MnuElPathBlocks;
            m_MnuElPathPlants.Text = RensavikCustomResource.m_MnuElPathPlants;
            m_MnuElStripes.Text = RensavikCustomResource.m_MnuElStripes;
            m_MnuElStripesPed.Text = RensavikCustomResource.m_MnuElStripesPed;
        }

        ////
        //// Azzera nodi
        ////
        public void ClearAll()
        {
            // Removes the skeleton too. Right-click and double-click then find no node to act on
            // until InizializeControl or InitializeTreeView rebuilds it.
            m_treeViewR3d.Nodes.Clear();
        }

		#region Gestione mouse del treeview

		private void m_tvScena_Click(object sender, System.EventArgs e)
		{
			TreeNode cSelNode = m_treeViewR3d.SelectedNode;
			if (cSelNode == null) return;
		}

		private void m_tvScena_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Selection moves to the node under the pointer for every mouse button. The menu
			// handlers, which read SelectedNode, therefore act on the node that was right-clicked.
			// Releasing over empty space sets the selection to null and exits.
			m_treeViewR3d.SelectedNode = m_treeViewR3d.GetNodeAt(e.X, e.Y);
			if (m_treeViewR3d.SelectedNode == null) return;
			if(e.Button == MouseButtons.Right)
			{
				TreeNode cSelNode = m_treeViewR3d.SelectedNode;
				// A false return means the node's Name has no menu entry, so no menu is shown.
				if(!SetMenuTreePropeties(cSelNode))
					return;
				// e.Location is in tree-view client coordinates, which matches the control passed
				// to Show.
				m_MenuTree.Show(m_treeViewR3d, e.Location);           
			}
		}

		/// <summary>
		/// Hides all twenty menu items, then shows only the one matching the node's Name. Category
		/// nodes get their Create item, filled child nodes their Delete item, and NodeCameras and
		/// NodeCameraChild the camera items. Returns false for any other Name, leaving every item
		/// hidden.
		/// </summary>
		private bool SetMenuTreePropeties(TreeNode cSelNode)
		{
			// Resetting every item first keeps items from an earlier right-click off this menu.
			m_MnuCreaGpPiante.Visible = false;
			m_MnuCreaPercPiante.Visible = false; 
			m_MnuCreaForesta.Visible = false;
			m_MnuCreaGpBuild.Visible = false; 
			m_MnuCreaLyBuild .Visible = false;
			m_MnuCreaGpBlock .Visible = false; 
			m_MnuCreaPathBlock .Visible = false;
			m_MnuCreaStipes .Visible = false; 
			m_MnuCreaStripPed .Visible = false;

			m_MnuElGpPlants .Visible = false; 
			m_MnuElPathPlants.Visible = false;
			m_MnuElForest  .Visible = false; 
			m_MnuElGpBuild .Visible = false; 
			m_MnuElLyBuild.Visible = false;
			m_MnuElGpBlocks.Visible = false; 
			m_MnuElPathBlocks.Visible = false; 
			m_MnuElStripes .Visible = false; 
			m_MnuElStripesPed .Visible = false;
			m_MnuElCamera.Visible = false;
            m_MnuCreaCamera.Visible = false;

			switch(cSelNode.Name)
			{
				case "NodeGrPlants":
					m_MnuCreaGpPiante.Visible = true;
					break;
				case "NodePathPlants":
					m_MnuCreaPercPiante.Visible = true;
					break;
				case "NodeForest":
					m_MnuCreaForesta.Visible = true;
					break;
				case "NodeGrBuilds":
					m_MnuCreaGpBuild.Visible = true;
					break;
				case "NodeLyBuilds":
					m_MnuCreaLyBuild.Visible = true;
					break;
				case "NodeGrBlocks":
					m_MnuCreaGpBlock.Visible = true;
					break;
				case "NodePathBlocks":
					m_MnuCreaPathBlock.Visible = true;
					break;
				case "NodeStripes":
					m_MnuCreaStipes.Visible = true;
					break;
				case "NodeStripesPed":
					m_MnuCreaStripPed.Visible = true;
					break;
				case "NodeGpPlantsChild":
					m_MnuElGpPlants .Visible = true;
					break;
				case "NodePathPlantsChild":
					m_MnuElPathPlants.Visible = true;
					break;
				case "NodeForestChild":
					m_MnuElForest.Visible = true;
					break;
				case "NodeBuildGroupChild":
					m_MnuElGpBuild .Visible = true;
					break;
				case "NodeBuildLayerChild":
					m_MnuElLyBuild.Visible = true;
					break;
				case "NodeBlockGroupChild":
					m_MnuElGpBlocks.Visible = true;
					break;
				case "NodeBlockPathChild":
					m_MnuElPathBlocks.Visible = true;
					break;
				case "NodeStripesChild":
					m_MnuElStripes.Visible = true;
					break;
				case "NodeStripesPedChild":
					m_MnuElStripesPed.Visible = true;
					break;
                case "NodeCameras":
                    m_MnuCreaCamera.Visible = true;
                    break;
                case "NodeCameraChild":
                    m_MnuElCamera.Visible = true;
                    break;
				// Names not listed here, such as roots, NodeSky, surface children and corridor
				// children, get no menu.
				default :
					return false;
			}
			return true;
		}

		/// <summary>
		/// Chooses the first free name lblForest+N, starting at N = Count + 1, because the do-while
		/// increments before each check. For example, with forests named lblForest1 and lblForest3,
		/// Count is 2; candidate 3 is taken, so the result is lblForest4.
		/// </summary>
		private void m_MnuCreaForesta_Click(object sender, System.EventArgs e)
		{

			List<RensavikRegion> cRegionsList;
			// A failed load aborts before the name is computed or any dialog opens.
			if(!Program.LandDocument.Database.LoadRegionsFromDb(out cRegionsList))
				return;
			int nCont = cRegionsList.Count ;
            do{
				nCont +=1;
			}while(ExistPlantsForest(RensavikCustomResource.lblForest+nCont.ToString(),cRegionsList));
				

			RensavikRegion cRegion = new RensavikRegion ();
			cRegion.Name = RensavikCustomResource.lblForest + nCont.ToString();
			// This handler adds no tree node; the dialog receives the new, unsaved region by ref.
			RensavikPlantsForestDlg dlg = new RensavikPlantsForestDlg(ref cRegion);
			dlg.ShowDialog (this);
		}

		/// <summary>
		/// Same naming scheme as forest creation, over the list from LoadRegionsFreeFromDb with the
		/// lblPlantsGroup prefix.
		/// </summary>
		private void m_MnuCreaGpPiante_Click(object sender, System.EventArgs e)
		{

			List<RensavikTreeItem> cRegionsGroupsList;// Prendon tutte le piante libere
			if(!Program.LandDocument.Database.LoadRegionsFreeFromDb(out cRegionsGroupsList))
				return;
			int nCont = cRegionsGroupsList.Count ;
            do
            {
				nCont +=1;
			}while(ExistPlantsGroup(RensavikCustomResource.lblPlantsGroup+nCont.ToString(),cRegionsGroupsList));
				

			RensavikTreeItem cRegion = new RensavikTreeItem();
			cRegion.Name = RensavikCustomResource.lblPlantsGroup + nCont.ToString();
			RensavikPlantsGroupDlg dlg = new RensavikPlantsGroupDlg(ref cRegion);
			dlg.ShowDialog (this);
            // This is the only create handler in the panel that calls RensavikUtil.AcSetFocus
            // after its dialog closes.
            RensavikUtil.AcSetFocus();
		}
		/// <summary>
		/// Same naming scheme over plant paths, with the lblPlantsPath prefix.
		/// </summary>
		private void m_MnuCreaPercPiante_Click(object sender, System.EventArgs e)
		{

			List<RensavikPathTree> cPathsPlantsList;
			if(!Program.LandDocument.Database.LoadPlantsPathsFromDb(out cPathsPlantsList))
				return;
			int nCont = cPathsPlantsList.Count ;
            do{
				nCont +=1;
			}while(ExistPlantsPath(RensavikCustomResource.lblPlantsPath+nCont.ToString(),cPathsPlantsList));
				

			RensavikPathTree cPathTree = new RensavikPathTree();
			cPathTree.Name = RensavikCustomResource.lblPlantsPath+ nCont.ToString();
			RensavikPlantsPathDlg dlg = new RensavikPlantsPathDlg(ref cPathTree );
			dlg.ShowDialog (this);
		}

		/// <summary>
		/// Block paths use ExistBlockGroups for the clash check because they load as
		/// RensavikBlocksGroup lists.
		/// </summary>
		private void m_MnuCreaPathBlock_Click(object sender, System.EventArgs e)
		{

			List<RensavikBlocksGroup> cPathList;
			if(!Program.LandDocument.Database.LoadBlocksPathFromDb(out cPathList))
				return;
			int nCont = cPathList.Count ;
            do
            {
				nCont +=1;
			}while(ExistBlockGroups(RensavikCustomResource.lblBlocksPath+nCont.ToString(),cPathList));

			string sAppo = RensavikCustomResource.lblBlocksPath + nCont.ToString();
			RensavikBlocksGroup cGroup = new RensavikBlocksGroup();
			cGroup.Name = sAppo;
			RensavikBlocksPathDlg dlg = new RensavikBlocksPathDlg(ref cGroup);
			dlg.ShowDialog (this);
		}
		/// <summary>
		/// Same naming scheme as block paths, over the block-group list with the lblBlocksGroup
		/// prefix.
		/// </summary>
		private void m_MnuCreaGpBlock_Click(object sender, System.EventArgs e)
		{
			List<RensavikBlocksGroup> cGroupList;
			if(!Program.LandDocument.Database.LoadBlocksGroupFromDb(out cGroupList))
				return;
			int nCont = cGroupList.Count ;
            do
            {
				nCont +=1;
			}while(ExistBlockGroups(RensavikCustomResource.lblBlocksGroup+nCont.ToString(),cGroupList));

			string sAppo = RensavikCustomResource.lblBlocksGroup + nCont.ToString();
			RensavikBlocksGroup cGroup = new RensavikBlocksGroup();
			cGroup.Name = sAppo;
			RensavikBlocksGroupDlg dlg = new RensavikBlocksGroupDlg(ref cGroup);
			dlg.ShowDialog (this);
		}

		/// <summary>
		/// Building dialogs receive the group without ref, unlike most dialogs opened from this
		/// panel.
		/// </summary>
		private void m_MnuCreaGpBuild_Click(object sender, System.EventArgs e)
		{
			List<RensavikBuildsGroup> cGroupList;
			if(!Program.LandDocument.Database.LoadBuildingsGroupsFromDb(out cGroupList))
				return;
			int nCont = cGroupList.Count ;
            do
            {
				nCont +=1;
			}while(ExistBuildingsGroups(RensavikCustomResource.lblBuildingsGroup+nCont.ToString(),cGroupList));

			string sAppo = RensavikCustomResource.lblBuildingsGroup + nCont.ToString();
			RensavikBuildsGroup cGroup = new RensavikBuildsGroup();
			cGroup.Name = sAppo;
			RensavikBuildGroupDlg dlg = new RensavikBuildGroupDlg(cGroup);
			dlg.ShowDialog(this);
		}
		private void m_MnuCreaLyBuild_Click(object sender, System.EventArgs e)
		{
			List<RensavikBuildsGroup> cGroupList;
			if(!Program.LandDocument.Database.LoadBuildingsLayersFromDb(out cGroupList))
				return;
			int nCont = cGroupList.Count ;
            do{
				nCont +=1;
			}while(ExistBuildingsGroups("Buildings Layer"+nCont.ToString(),cGroupList));

			// The prefix is the literal text Buildings Layer, not a RensavikCustomResource label.
			// With two existing layers whose names don't clash, the result is Buildings Layer3.
			string sAppo = "Buildings Layer" + nCont.ToString();
			RensavikBuildsGroup cGroup = new RensavikBuildsGroup();
			cGroup.Name = sAppo;
			RensavikBuildLayerDlg dlg = new RensavikBuildLayerDlg(cGroup);
			dlg.ShowDialog(this);
		}

		private void m_MnuCreaStipes_Click(object sender, System.EventArgs e)
		{
			List<RensavikStrip> cStripsList;
			if(!Program.LandDocument.Database.LoadStripesFromDb(out cStripsList))
				return;
            // The unique name comes from RensavikCommon.GetNewName, which is given only the existing
            // stripe names.
            ArrayList listAppo = new ArrayList();
			foreach(RensavikStrip cStrip in cStripsList)
			{
				listAppo.Add(cStrip.Name);
			}
			string sAppo = RensavikCommon.GetNewName(RensavikCustomResource.lblStripes,listAppo);
			RensavikStrip cStrip1 = new RensavikStrip();
			cStrip1.Name=sAppo;
			RensavikStripDlg dlg = new RensavikStripDlg(ref cStrip1);
			dlg.ShowDialog(this);
		}

		private void m_MnuCreaStripPed_Click(object sender, System.EventArgs e)
		{
			List<RensavikStrip> cStripsList;
			if(!Program.LandDocument.Database.LoadPedStripesFromDb(out cStripsList))
				return;
            ArrayList listAppo = new ArrayList();
			foreach(RensavikStrip cStrip in cStripsList)
			{
				listAppo.Add(cStrip.Name);
			}
			// Same GetNewName approach, with the lblStripesPed prefix, over the existing names of
			// this stripe kind only.
			string sAppo = RensavikCommon.GetNewName(RensavikCustomResource.lblStripesPed,listAppo);
			RensavikStrip cStrip1 = new RensavikStrip();
			cStrip1.Name = sAppo;
			// Defaults set before the dialog opens: a decimal dash length of 0.60 and a width of
			// 3.
			cStrip1.LenghtDash=0.60m;
			cStrip1.Width=3;
			RensavikStripesPedDlg dlg = new RensavikStripesPedDlg (ref cStrip1);
			dlg.ShowDialog(this);
		}

		/// <summary>
		/// Linear scan with ordinal, case-sensitive string equality. An empty list returns false,
		/// so the first candidate name is accepted.
		/// </summary>
		private bool ExistPlantsGroup(string csName,List<RensavikTreeItem> cPlantsGroupList) 
		{
			foreach(RensavikTreeItem cPlants in cPlantsGroupList)
			{
				if(cPlants.Name == csName) return true;
			}
			return false;
		}
		private bool ExistPlantsPath(string csName,List<RensavikPathTree> cPlantsGroupList) 
		{
			foreach(RensavikPathTree cPlants in cPlantsGroupList)
			{
				if(cPlants.Name == csName) return true;
			}
			return false;
		}
		private bool ExistPlantsForest(string csName,List<RensavikRegion> cPlantsGroupList) 
		{
			foreach(RensavikRegion cPlants in cPlantsGroupList)
			{
				if(cPlants.Name == csName) return true;
			}
			return false;
		}

		/// <summary>
		/// Also used for block paths, because both kinds load as RensavikBlocksGroup lists.
		/// </summary>
		private bool ExistBlockGroups(string csName,List<RensavikBlocksGroup> cGroupList)
		{
			int nSize = cGroupList.Count;
			foreach(RensavikBlocksGroup cGroup in cGroupList)
			{
				if(cGroup.Name == csName) return true;
			}
			return false;
		}
		/// <summary>
		/// Shared by building groups and building layers, which both load as RensavikBuildsGroup
		/// lists.
		/// </summary>
		private bool ExistBuildingsGroups(string csName,List<RensavikBuildsGroup> cGroupList) 
		{
			int nSize = cGroupList.Count;
			foreach(RensavikBuildsGroup cGroup in cGroupList)
			{
				if(cGroup.Name == csName) return true;
			}
			return false;
		}

		/// <summary>
		/// Dispatches on the selected node's Name. Filled child nodes open an editing dialog on
		/// their Tag object, and category nodes run the same create handler as their menu item.
		/// NodeSurfaces, NodeNavigate, NodeConfig, NodeSky and NodeUtility run program commands or
		/// dialogs; names with no case do nothing.
		/// </summary>
		private void m_tvScena_DoubleClick(object sender, System.EventArgs e)
		{
			TreeNode cSelNode = m_treeViewR3d.SelectedNode;
			if (cSelNode == null) return;
			switch (cSelNode.Name)
			{
				// The wait cursor covers only the Program.CmdSurfaces call and is set back to
				// Arrow once it returns.
				case"NodeSurfaces":
					this.Cursor = Cursors.WaitCursor;
					Program.CmdSurfaces();
					this.Cursor = Cursors.Arrow;
					break;
                case "NodeCameraChild":
                    {
                        // A Tag that is null or of another type yields null through as, and the
                        // handler returns without opening a dialog.
                        RensavikCamera cCamera = cSelNode.Tag as RensavikCamera;
                        if (cCamera == null) return;
                        RensavikCameraDlg dlg = new RensavikCameraDlg(cCamera);
					    dlg.ShowDialog(this);
					break;
                    }
				case"NodeNavigate":
					this.Cursor = Cursors.WaitCursor;
					Program.CmdNavigate ();
					this.Cursor = Cursors.Arrow;
					break;
				case"NodeConfig":
					Program.CmdConfiguration ();
					break;
				case"NodeSurfaceTargetChild":
				{
					RensavikSurface cSurface = cSelNode.Tag as RensavikSurface;
					RensavikSurfaceTargetDlg dlg = new RensavikSurfaceTargetDlg(ref cSurface);
					dlg.ShowDialog(this);
					this.Cursor = Cursors.Arrow;
					break;
				}
				case"NodeOthSurfacesChild":
				{
					RensavikSurface cSurface = cSelNode.Tag as RensavikSurface;
					if (cSurface == null) return;
					RensavikSurfaceDlg dlg = new RensavikSurfaceDlg(ref cSurface);
					dlg.ShowDialog(this);
					break;
				}
				case"NodeCorrLayersChild":
				{
					RensavikCorridorSurface cSurface = cSelNode.Tag as RensavikCorridorSurface;
					if (cSurface == null) return;
					RensavikCorrLayerDlg dlg = new RensavikCorrLayerDlg (ref cSurface);
					dlg.ShowDialog(this);
					break;
				}
				case"NodeForestChild":
				{
					RensavikRegion cRegion = cSelNode.Tag as RensavikRegion;
					if (cRegion == null) return;
					RensavikPlantsForestDlg dlg = new RensavikPlantsForestDlg(ref cRegion);
					dlg.ShowDialog(this);
					break;
				}
				case"NodeGpPlantsChild":
				{
					RensavikTreeItem cRegionsGroups = cSelNode.Tag as RensavikTreeItem;
					if (cRegionsGroups == null) return;
					RensavikPlantsGroupDlg dlg = new RensavikPlantsGroupDlg(ref cRegionsGroups);
					dlg.ShowDialog(this);
					break;
				}
				case"NodePathPlantsChild":
				{
					RensavikPathTree cPathTree = cSelNode.Tag as RensavikPathTree;
					if (cPathTree == null) return;
					RensavikPlantsPathDlg dlg = new RensavikPlantsPathDlg(ref cPathTree);
					dlg.ShowDialog(this);
					break;
				}
				case"NodeBuildGroupChild":
				{
					RensavikBuildsGroup cGroup = cSelNode.Tag as RensavikBuildsGroup;
					if(cGroup==null) return;
					RensavikBuildGroupDlg dlg = new RensavikBuildGroupDlg(cGroup);
					dlg.ShowDialog(this);
					break;
				}
				case"NodeBuildLayerChild":
				{
					RensavikBuildsGroup cGroup = cSelNode.Tag as RensavikBuildsGroup;
					if(cGroup==null) return;
					RensavikBuildLayerDlg dlg = new RensavikBuildLayerDlg(cGroup);
					dlg.ShowDialog (this);
					break;
				}
				case"NodeBlockGroupChild":
				{
					RensavikBlocksGroup cGroup = cSelNode.Tag as RensavikBlocksGroup;
					if(cGroup==null) return;
					RensavikBlocksGroupDlg dlg = new RensavikBlocksGroupDlg(ref cGroup);
					// Block groups open modelessly with Show, so this handler returns while the
					// dialog stays open. Every other dialog here uses ShowDialog.
					dlg.Show(this);
					break;
				}
				case"NodeBlockPathChild":
				{
					RensavikBlocksGroup cGroup = cSelNode.Tag as RensavikBlocksGroup;
					if(cGroup== null) return;
					RensavikBlocksPathDlg dlg = new RensavikBlocksPathDlg(ref cGroup);
					dlg.ShowDialog(this);
					break;
				}
				case"NodeStripesChild":
				{
					RensavikStrip cStrip = cSelNode.Tag as RensavikStrip;
					if (cStrip == null) return;
					RensavikStripDlg dlg = new RensavikStripDlg(ref cStrip);
					dlg.ShowDialog(this);
					break;
				}
				case"NodeStripesPedChild":
				{
					RensavikStrip cStrip = cSelNode.Tag as RensavikStrip;
					if (cStrip == null) return;
					RensavikStripesPedDlg dlg=new RensavikStripesPedDlg(ref cStrip);
					dlg.ShowDialog(this);
					break;
				}
				// The Sky and Utility dialogs open only while Program.LandDocument is not flagged
				// as destroyed.
				case"NodeSky":
					if (!Program.LandDocument.DocumentDestroyed)
					{
						RensavikSkyDlg dlg = new RensavikSkyDlg();
						dlg.ShowDialog(this);
					}
					break;
				case"NodeUtility":
					if (!Program.LandDocument.DocumentDestroyed)
					{
						RensavikUtilityDlg dlg = new RensavikUtilityDlg();
						dlg.ShowDialog(this);
					}
					break;
				// Category nodes reuse the menu handlers. Passing null sender and args works
				// because none of those handlers reads either argument.
				case"NodeGrPlants":
					m_MnuCreaGpPiante_Click(null,null);
					break;
				case"NodePathPlants":
					m_MnuCreaPercPiante_Click(null,null);
					break;
				case"NodeForest":
					m_MnuCreaForesta_Click(null,null);
					break;
				case"NodeGrBuilds":
					m_MnuCreaGpBuild_Click(null,null);
					break;
				case"NodeLyBuilds":
					m_MnuCreaLyBuild_Click(null,null);
					break;
				case"NodeGrBlocks":
					m_MnuCreaGpBlock_Click(null,null);
					break;
				case"NodePathBlocks":
					m_MnuCreaPathBlock_Click(null,null);
					break;
				case"NodeStripes":
					m_MnuCreaStipes_Click(null,null);
					break;
				case"NodeStripesPed":
					m_MnuCreaStripPed_Click(null,null);
					break;
				case"NodeCameras":
					m_MnuCreaCamera_Click(null,null);
					break;
			}
		}
		/// <summary>
		/// Asks for confirmation before reading the Tag, so a node with a missing or wrong-type Tag
		/// stays in the tree even after the user agrees. When the layer id is valid and not erased,
		/// cLayerMngr.Clear is called with the layer name and the REGIONFREE entry under
		/// application VIRTUAL is set to an empty string. The node is removed whether or not that
		/// branch ran.
		/// </summary>
		private void m_MnuElGpPlants_Click(object sender, System.EventArgs e)
		{
			TreeNode cSelNode = m_treeViewR3d.SelectedNode;
			if (cSelNode == null) return;
			if(MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel,"",MessageBoxButtons.YesNo,MessageBoxIcon.Warning)== DialogResult.No)
				return;
			RensavikTreeItem cRegionsGroups = cSelNode.Tag as RensavikTreeItem;
			if(cRegionsGroups==null) return;
			if (cRegionsGroups.LayerId.IsValid && !cRegionsGroups.LayerId.IsErased )
			{
				string sLyName = cRegionsGroups.LayerName;
				cLayerMngr.Clear(sLyName);
				Program.LandDocument.Database.SetXData(cRegionsGroups.LayerId,"VIRTUAL", "REGIONFREE","");
			}
			cSelNode.Remove();
			m_treeViewR3d.Refresh();
		}

		/// <summary>
		/// Besides the layer, the base entity from GetEntityId has its TREEPATHPID entry blanked,
		/// but only when it is valid and not erased. A local manager shadows the cLayerMngr field
		/// here.
		/// </summary>
		private void m_MnuElPathPlants_Click(object sender, System.EventArgs e)
		{
			TreeNode cSelNode = m_treeViewR3d.SelectedNode;
			if (cSelNode == null) return;
			if(MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel,"",MessageBoxButtons.YesNo,MessageBoxIcon.Warning)== DialogResult.No)
				return;
			RensavikPathTree cPathTree = cSelNode.Tag as RensavikPathTree;
			if(cPathTree==null) return;
			if (cPathTree.LayerId.IsValid && !cPathTree.LayerId.IsErased )
			{
				string sLyName = cPathTree.LayerName;
				RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();
				cLayerMngr.Clear(sLyName);
				Program.LandDocument.Database.SetXData(cPathTree.LayerId, "VIRTUAL", "TREEPATH","");
			}
            ObjectId BaseId = cPathTree.GetEntityId();
			if (BaseId.IsValid)
			{
				if (!cPathTree.GetEntityId().IsErased)
				{
                    Program.LandDocument.Database.SetXData(cPathTree.GetEntityId(), "VIRTUAL", "TREEPATHPID", "");
				}
			}
			cSelNode.Remove();
			m_treeViewR3d.Refresh();
		}
		/// <summary>
		/// Same steps as plant-path deletion, with REGION blanked on the layer and REGIONPID on the
		/// base entity. This handler uses the shared cLayerMngr field.
		/// </summary>
		private void m_MnuElForest_Click(object sender, System.EventArgs e)
		{
			TreeNode cSelNode = m_treeViewR3d.SelectedNode;
			if (cSelNode == null) return;
			if(MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel,"",MessageBoxButtons.YesNo,MessageBoxIcon.Warning)== DialogResult.No)
				return;
			RensavikRegion cRegion = cSelNode.Tag as RensavikRegion;
			if(cRegion==null) return;
			if (cRegion.LayerId.IsValid && !cRegion.LayerId.IsErased )
			{
				string sLyName = cRegion.LayerName;
				cLayerMngr.Clear(sLyName);
				Program.LandDocument.Database.SetXData(cRegion.LayerId, "VIRTUAL", "REGION","");
			}
            ObjectId BaseId = cRegion.GetEntityId();
			if (BaseId.IsValid)
			{
				if (!cRegion.GetEntityId().IsErased)
				{
                    Program.LandDocument.Database.SetXData(cRegion.GetEntityId(), "VIRTUAL", "REGIONPID", "");
				}
			}
			cSelNode.Remove();
			m_treeViewR3d.Refresh();
		}

		/// <summary>
		/// The validity test is on the group's ObjectId, which also receives the BUILDINGSG blank,
		/// while the layer is cleared by LayerName. The polyline sweep afterwards runs
		/// unconditionally: every polyline found on LayerRef loses its PLBUILDINGS entry.
		/// </summary>
		private void m_MnuElGpBuild_Click(object sender, System.EventArgs e)
		{
			TreeNode cSelNode = m_treeViewR3d.SelectedNode;
			if (cSelNode == null) return;
			if(MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel,"",MessageBoxButtons.YesNo,MessageBoxIcon.Warning)== DialogResult.No)
				return;
			RensavikBuildsGroup cGroup = cSelNode.Tag as RensavikBuildsGroup;
			if(cGroup == null) return;
			string sLyName = cGroup.LayerName;
			RensavikLayerMngr cLayerMngr =new RensavikLayerMngr ();
			if (cGroup.ObjectId.IsValid && !cGroup.ObjectId.IsErased )
			{
				cLayerMngr.Clear(sLyName);
				Program.LandDocument.Database.SetXData(cGroup.ObjectId, "VIRTUAL", "BUILDINGSG","");
			}
            ObjectId[] lineIds;
			// The type filter is a comma-separated list of AutoCAD entity type names, so both
			// POLYLINE and LWPOLYLINE entities are collected.
			cLayerMngr.GetEntIdArrayFromLayer(cGroup.LayerRef, "POLYLINE,LWPOLYLINE", out lineIds);
            foreach (ObjectId lineId in lineIds)
            {
                Program.LandDocument.Database.SetXData(lineId,"VIRTUAL", "PLBUILDINGS","");
            }
			cSelNode.Remove();
			m_treeViewR3d.Refresh();
		}
		/// <summary>
		/// Same as building-group deletion, except that the entry blanked on ObjectId is BUILDINGS
		/// instead of BUILDINGSG. Polylines on LayerRef get the same PLBUILDINGS blank.
		/// </summary>
		private void m_MnuElLyBuild_Click(object sender, System.EventArgs e)
		{
			TreeNode cSelNode = m_treeViewR3d.SelectedNode;
			if (cSelNode == null) return;
			if(MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel,"",MessageBoxButtons.YesNo,MessageBoxIcon.Warning)== DialogResult.No)
				return;
			RensavikBuildsGroup cGroup = cSelNode.Tag as RensavikBuildsGroup;
			if(cGroup == null) return;
			string sLyName = cGroup.LayerName;
			RensavikLayerMngr cLayerMngr =new RensavikLayerMngr ();
			if (cGroup.ObjectId.IsValid && !cGroup.ObjectId.IsErased )
			{
				cLayerMngr.Clear(sLyName);
				Program.LandDocument.Database.SetXData(cGroup.ObjectId, "VIRTUAL", "BUILDINGS","");
			}
            ObjectId[] lineIds;
			cLayerMngr.GetEntIdArrayFromLayer(cGroup.LayerRef, "POLYLINE,LWPOLYLINE", out lineIds);
            foreach (ObjectId lineId in lineIds)
            {
                Program.LandDocument.Database.SetXData(lineId, "VIRTUAL", "PLBUILDINGS","");
            }
			cSelNode.Remove();
			m_treeViewR3d.Refresh();
		}
		/// <summary>
		/// Block groups blank only BLOCKGROUP on the layer id; there is no base-entity step.
		/// </summary>
		private void m_MnuElGpBlocks_Click(object sender, System.EventArgs e)
		{
			TreeNode cSelNode = m_treeViewR3d.SelectedNode;
			if (cSelNode == null) return;
			if(MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel,"",MessageBoxButtons.YesNo,MessageBoxIcon.Warning)== DialogResult.No)
				return;
			RensavikBlocksGroup cBlock = cSelNode.Tag as RensavikBlocksGroup;
			if(cBlock==null) return;
			if (cBlock.LayerId.IsValid && !cBlock.LayerId.IsErased )
			{
				string sLyName = cBlock.LayerName;
				RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();
				cLayerMngr.Clear(sLyName);
				Program.LandDocument.Database.SetXData(cBlock.LayerId, "VIRTUAL", "BLOCKGROUP","");
			}
			cSelNode.Remove();
			m_treeViewR3d.Refresh();
		}
		/// <summary>
		/// Block paths also blank BLOCKPATHPID on PolyId when that polyline is valid and not
		/// erased.
		/// </summary>
		private void m_MnuElPathBlocks_Click(object sender, System.EventArgs e)
		{
			TreeNode cSelNode = m_treeViewR3d.SelectedNode;
			if (cSelNode == null) return;
			if(MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel,"",MessageBoxButtons.YesNo,MessageBoxIcon.Warning)== DialogResult.No)
				return;
			RensavikBlocksGroup cBlock = cSelNode.Tag as RensavikBlocksGroup;
			if(cBlock==null) return;
			if (cBlock.LayerId.IsValid && !cBlock.LayerId.IsErased )
			{
				string sLyName = cBlock.LayerName;
				RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();
				cLayerMngr.Clear(sLyName);
				Program.LandDocument.Database.SetXData(cBlock.LayerId, "VIRTUAL", "BLOCKPATH","");
			}
			if (cBlock.PolyId.IsValid && !cBlock.PolyId.IsErased )
			{
				Program.LandDocument.Database.SetXData(cBlock.PolyId,"VIRTUAL", "BLOCKPATHPID","");
			}
			cSelNode.Remove();
			m_treeViewR3d.Refresh();
		}
		/// <summary>
		/// Each id from GetPolylinesId for the STRIPESPID key is checked on its own, so erased or
		/// invalid ids are skipped while the rest are blanked.
		/// </summary>
		private void m_MnuElStripes_Click(object sender, System.EventArgs e)
		{
			TreeNode cSelNode = m_treeViewR3d.SelectedNode;
			if (cSelNode == null) return;
			if(MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel,"",MessageBoxButtons.YesNo,MessageBoxIcon.Warning)== DialogResult.No)
				return;
			RensavikStrip cStrip = cSelNode.Tag as RensavikStrip;
			if(cStrip == null) return;
			string sLyName = cStrip.LayerName;
			if(cStrip.LayerId.IsValid && !cStrip.LayerId.IsErased)
			{
				RensavikLayerMngr cLayerMngr =new RensavikLayerMngr();
				cLayerMngr.Clear(sLyName);
				Program.LandDocument.Database.SetXData(cStrip.LayerId, "VIRTUAL", "STRIPES","");
			}
            foreach (ObjectId id in cStrip.GetPolylinesId("STRIPESPID"))
            {
                if (id.IsValid && !id.IsErased)
                {
                    Program.LandDocument.Database.SetXData(id,"VIRTUAL", "STRIPESPID","");
                }
            }
			cSelNode.Remove();
			m_treeViewR3d.Refresh();
		}
		/// <summary>
		/// Same as stripe deletion, with STRIPESPED blanked on the layer and STRIPESPEDPID on each
		/// polyline.
		/// </summary>
		private void m_MnuElStripesPed_Click(object sender, System.EventArgs e)
		{
			TreeNode cSelNode = m_treeViewR3d.SelectedNode;
			if (cSelNode == null) return;
			if(MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel,"",MessageBoxButtons.YesNo,MessageBoxIcon.Warning)== DialogResult.No)
				return;
			RensavikStrip cStrip = cSelNode.Tag as RensavikStrip;
			if(cStrip == null) return;
			string sLyName = cStrip.LayerName;
			if(cStrip.LayerId.IsValid && !cStrip.LayerId.IsErased)
			{
				RensavikLayerMngr cLayerMngr =new RensavikLayerMngr();
				cLayerMngr.Clear(sLyName);
				Program.LandDocument.Database.SetXData(cStrip.LayerId, "VIRTUAL", "STRIPESPED","");
			}
            foreach (ObjectId id in cStrip.GetPolylinesId("STRIPESPEDPID"))
            {
                if (id.IsValid && !id.IsErased)
                {
                    Program.LandDocument.Database.SetXData(id,"VIRTUAL", "STRIPESPEDPID","");
                }
            }
			cSelNode.Remove();
			m_treeViewR3d.Refresh();
		}

		/// <summary>
		/// The name comes from RensavikCommon.GetNewName with the fixed prefix Camera over the
		/// existing camera names. A failed load returns before any dialog opens.
		/// </summary>
		private void m_MnuCreaCamera_Click(object sender, System.EventArgs e)
		{
			string sAppo = "Camera1";
            List<RensavikCamera> rightlistAppo;
			if(!Program.LandDocument.Database.LoadCamerasFromDb(out rightlistAppo))
				return;
            ArrayList listAppo = new ArrayList();
			foreach(RensavikCamera cCamera in rightlistAppo)
			{
				listAppo.Add(cCamera.Name);
			}
			sAppo = RensavikCommon.GetNewName("Camera",listAppo);
			// Apro la dialog
			RensavikCameraDlg dlg = new RensavikCameraDlg();
			// For creation the dialog gets only a name, through its parameterless constructor;
			// editing from a double-click passes the RensavikCamera object instead.
			dlg.CameraName = sAppo ;
			dlg.ShowDialog(this);
		}

		private void m_MnuElCamera_Click(object sender, System.EventArgs e)
		{
			TreeNode cSelNode = m_treeViewR3d.SelectedNode;
			if (cSelNode == null) return;
			if(MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel,"",MessageBoxButtons.YesNo,MessageBoxIcon.Warning)== DialogResult.No)
				return;
			RensavikCamera cCamera = cSelNode.Tag as RensavikCamera;
			if(cCamera == null) return;
			// Cameras have no layer or XData step here: only DeletePolyLine is called before the
			// node is removed.
			cCamera.DeletePolyLine();
			cSelNode.Remove();
			m_treeViewR3d.Refresh();
		}

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components owns the image list and context menu created with it in
			// InitializeComponent, so disposing it releases them.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// The six nodes loaded here from resources are replaced by InitializeTreeView on Load. All
		/// twenty menu items get click handlers and resource captions, and InizializeControl later
		/// overwrites those captions.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RensavikScenePanel));
			this.m_treeViewR3d = new System.Windows.Forms.TreeView();
			this.m_imglistTree = new System.Windows.Forms.ImageList(this.components);
			this.m_MenuTree = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_MnuCreaGpPiante = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuCreaPercPiante = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuCreaForesta = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuCreaGpBuild = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuCreaLyBuild = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuCreaGpBlock = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuCreaPathBlock = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuCreaStipes = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuCreaStripPed = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuElGpPlants = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuElPathPlants = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuElForest = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuElGpBuild = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuElLyBuild = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuElGpBlocks = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuElPathBlocks = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuElStripes = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuElStripesPed = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuCreaCamera = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuElCamera = new System.Windows.Forms.ToolStripMenuItem();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.m_MenuTree.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// m_treeViewR3d
			// 
			resources.ApplyResources(this.m_treeViewR3d, "m_treeViewR3d");
			this.m_treeViewR3d.BackColor = System.Drawing.Color.White;
			this.m_treeViewR3d.HideSelection = false;
			this.m_treeViewR3d.ImageList = this.m_imglistTree;
			this.m_treeViewR3d.Name = "m_treeViewR3d";
			this.m_treeViewR3d.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("m_treeViewR3d.Nodes"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("m_treeViewR3d.Nodes1"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("m_treeViewR3d.Nodes2"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("m_treeViewR3d.Nodes3"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("m_treeViewR3d.Nodes4"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("m_treeViewR3d.Nodes5")))});
			this.m_treeViewR3d.DoubleClick += new System.EventHandler(this.m_tvScena_DoubleClick);
			this.m_treeViewR3d.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_tvScena_MouseUp);
			this.m_treeViewR3d.Click += new System.EventHandler(this.m_tvScena_Click);
			// 
			// m_imglistTree
			// 
			this.m_imglistTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imglistTree.ImageStream")));
			this.m_imglistTree.TransparentColor = System.Drawing.Color.Transparent;
			this.m_imglistTree.Images.SetKeyName(0, "16-arrow-right_16x16.png");
			this.m_imglistTree.Images.SetKeyName(1, "building_16x16.png");
			this.m_imglistTree.Images.SetKeyName(2, "r3d_surfaces.bmp");
			this.m_imglistTree.Images.SetKeyName(3, "block_16.BMP");
			this.m_imglistTree.Images.SetKeyName(4, "buildings_16.BMP");
			this.m_imglistTree.Images.SetKeyName(5, "corrLayers2_16.bmp");
			this.m_imglistTree.Images.SetKeyName(6, "scene2_16.bmp");
			this.m_imglistTree.Images.SetKeyName(7, "stripes3_16x16.bmp");
			this.m_imglistTree.Images.SetKeyName(8, "plants_16.bmp");
			this.m_imglistTree.Images.SetKeyName(9, "blocks16x16.BMP");
			this.m_imglistTree.Images.SetKeyName(10, "corrLayers3_16.bmp");
			this.m_imglistTree.Images.SetKeyName(11, "r3d_camera.bmp");
			this.m_imglistTree.Images.SetKeyName(12, "r3d_config.bmp");
			this.m_imglistTree.Images.SetKeyName(13, "scene16x16.BMP");
			this.m_imglistTree.Images.SetKeyName(14, "sky16x16.bmp");
			this.m_imglistTree.Images.SetKeyName(15, "winprops.png");
			this.m_imglistTree.Images.SetKeyName(16, "utilities_16x16.png");
			// 
			// m_MenuTree
			// 
			this.m_MenuTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MnuCreaGpPiante,
            this.m_MnuCreaPercPiante,
            this.m_MnuCreaForesta,
            this.m_MnuCreaGpBuild,
            this.m_MnuCreaLyBuild,
            this.m_MnuCreaGpBlock,
            this.m_MnuCreaPathBlock,
            this.m_MnuCreaStipes,
            this.m_MnuCreaStripPed,
            this.m_MnuElGpPlants,
            this.m_MnuElPathPlants,
            this.m_MnuElForest,
            this.m_MnuElGpBuild,
            this.m_MnuElLyBuild,
            this.m_MnuElGpBlocks,
            this.m_MnuElPathBlocks,
            this.m_MnuElStripes,
            this.m_MnuElStripesPed,
            this.m_MnuCreaCamera,
            this.m_MnuElCamera});
			this.m_MenuTree.Name = "m_MenuForest";
			resources.ApplyResources(this.m_MenuTree, "m_MenuTree");
			// 
			// m_MnuCreaGpPiante
			// 
			this.m_MnuCreaGpPiante.Name = "m_MnuCreaGpPiante";
			resources.ApplyResources(this.m_MnuCreaGpPiante, "m_MnuCreaGpPiante");
			this.m_MnuCreaGpPiante.Click += new System.EventHandler(this.m_MnuCreaGpPiante_Click);
			// 
			// m_MnuCreaPercPiante
			// 
			this.m_MnuCreaPercPiante.Name = "m_MnuCreaPercPiante";
			resources.ApplyResources(this.m_MnuCreaPercPiante, "m_MnuCreaPercPiante");
			this.m_MnuCreaPercPiante.Click += new System.EventHandler(this.m_MnuCreaPercPiante_Click);
			// 
			// m_MnuCreaForesta
			// 
			this.m_MnuCreaForesta.Name = "m_MnuCreaForesta";
			resources.ApplyResources(this.m_MnuCreaForesta, "m_MnuCreaForesta");
			this.m_MnuCreaForesta.Click += new System.EventHandler(this.m_MnuCreaForesta_Click);
			// 
			// m_MnuCreaGpBuild
			// 
			this.m_MnuCreaGpBuild.Name = "m_MnuCreaGpBuild";
			resources.ApplyResources(this.m_MnuCreaGpBuild, "m_MnuCreaGpBuild");
			this.m_MnuCreaGpBuild.Click += new System.EventHandler(this.m_MnuCreaGpBuild_Click);
			// 
			// m_MnuCreaLyBuild
			// 
			this.m_MnuCreaLyBuild.Name = "m_MnuCreaLyBuild";
			resources.ApplyResources(this.m_MnuCreaLyBuild, "m_MnuCreaLyBuild");
			this.m_MnuCreaLyBuild.Click += new System.EventHandler(this.m_MnuCreaLyBuild_Click);
			// 
			// m_MnuCreaGpBlock
			// 
			this.m_MnuCreaGpBlock.Name = "m_MnuCreaGpBlock";
			resources.ApplyResources(this.m_MnuCreaGpBlock, "m_MnuCreaGpBlock");
			this.m_MnuCreaGpBlock.Click += new System.EventHandler(this.m_MnuCreaGpBlock_Click);
			// 
			// m_MnuCreaPathBlock
			// 
			this.m_MnuCreaPathBlock.Name = "m_MnuCreaPathBlock";
			resources.ApplyResources(this.m_MnuCreaPathBlock, "m_MnuCreaPathBlock");
			this.m_MnuCreaPathBlock.Click += new System.EventHandler(this.m_MnuCreaPathBlock_Click);
			// 
			// m_MnuCreaStipes
			// 
			this.m_MnuCreaStipes.Name = "m_MnuCreaStipes";
			resources.ApplyResources(this.m_MnuCreaStipes, "m_MnuCreaStipes");
			this.m_MnuCreaStipes.Click += new System.EventHandler(this.m_MnuCreaStipes_Click);
			// 
			// m_MnuCreaStripPed
			// 
			this.m_MnuCreaStripPed.Name = "m_MnuCreaStripPed";
			resources.ApplyResources(this.m_MnuCreaStripPed, "m_MnuCreaStripPed");
			this.m_MnuCreaStripPed.Click += new System.EventHandler(this.m_MnuCreaStripPed_Click);
			// 
			// m_MnuElGpPlants
			// 
			this.m_MnuElGpPlants.Name = "m_MnuElGpPlants";
			resources.ApplyResources(this.m_MnuElGpPlants, "m_MnuElGpPlants");
			this.m_MnuElGpPlants.Click += new System.EventHandler(this.m_MnuElGpPlants_Click);
			// 
			// m_MnuElPathPlants
			// 
			this.m_MnuElPathPlants.Name = "m_MnuElPathPlants";
			resources.ApplyResources(this.m_MnuElPathPlants, "m_MnuElPathPlants");
			this.m_MnuElPathPlants.Click += new System.EventHandler(this.m_MnuElPathPlants_Click);
			// 
			// m_MnuElForest
			// 
			this.m_MnuElForest.Name = "m_MnuElForest";
			resources.ApplyResources(this.m_MnuElForest, "m_MnuElForest");
			this.m_MnuElForest.Click += new System.EventHandler(this.m_MnuElForest_Click);
			// 
			// m_MnuElGpBuild
			// 
			this.m_MnuElGpBuild.Name = "m_MnuElGpBuild";
			resources.ApplyResources(this.m_MnuElGpBuild, "m_MnuElGpBuild");
			this.m_MnuElGpBuild.Click += new System.EventHandler(this.m_MnuElGpBuild_Click);
			// 
			// m_MnuElLyBuild
			// 
			this.m_MnuElLyBuild.Name = "m_MnuElLyBuild";
			resources.ApplyResources(this.m_MnuElLyBuild, "m_MnuElLyBuild");
			this.m_MnuElLyBuild.Click += new System.EventHandler(this.m_MnuElLyBuild_Click);
			// 
			// m_MnuElGpBlocks
			// 
			this.m_MnuElGpBlocks.Name = "m_MnuElGpBlocks";
			resources.ApplyResources(this.m_MnuElGpBlocks, "m_MnuElGpBlocks");
			this.m_MnuElGpBlocks.Click += new System.EventHandler(this.m_MnuElGpBlocks_Click);
			// 
			// m_MnuElPathBlocks
			// 
			this.m_MnuElPathBlocks.Name = "m_MnuElPathBlocks";
			resources.ApplyResources(this.m_MnuElPathBlocks, "m_MnuElPathBlocks");
			this.m_MnuElPathBlocks.Click += new System.EventHandler(this.m_MnuElPathBlocks_Click);
			// 
			// m_MnuElStripes
			// 
			this.m_MnuElStripes.Name = "m_MnuElStripes";
			resources.ApplyResources(this.m_MnuElStripes, "m_MnuElStripes");
			this.m_MnuElStripes.Click += new System.EventHandler(this.m_MnuElStripes_Click);
			// 
			// m_MnuElStripesPed
			// 
			this.m_MnuElStripesPed.Name = "m_MnuElStripesPed";
			resources.ApplyResources(this.m_MnuElStripesPed, "m_MnuElStripesPed");
			this.m_MnuElStripesPed.Click += new System.EventHandler(this.m_MnuElStripesPed_Click);
			// 
			// m_MnuCreaCamera
			// 
			this.m_MnuCreaCamera.Name = "m_MnuCreaCamera";
			resources.ApplyResources(this.m_MnuCreaCamera, "m_MnuCreaCamera");
			this.m_MnuCreaCamera.Click += new System.EventHandler(this.m_MnuCreaCamera_Click);
			// 
			// m_MnuElCamera
			// 
			this.m_MnuElCamera.Name = "m_MnuElCamera";
			resources.ApplyResources(this.m_MnuElCamera, "m_MnuElCamera");
			this.m_MnuElCamera.Click += new System.EventHandler(this.m_MnuElCamera_Click);
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// RensavikScenePanel
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.m_treeViewR3d);
			this.Name = "RensavikScenePanel";
			this.Load += new System.EventHandler(this.RensavikScenePanel_Load);
			this.m_MenuTree.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
    }
}
