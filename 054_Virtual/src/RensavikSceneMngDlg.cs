/*
 * Shows one of seven user-control pages at a time inside a single main panel, each chosen by its
 * own link. Every link handler hides all pages, shows its own and calls LoadFrame with this dialog
 * so the page can refill itself. The constructor subscribes to two Program.LandDocument events and
 * FormClosing removes them, so those two places must stay paired. Child forms opened from the
 * pages report back through the public Form…Closed methods, which forward to the matching page.
 * The view link loads the scene file and closes the dialog only when that load succeeds.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Virtual;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using AcadMgd = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Virtual
{
	public class RensavikSceneMngDlg : Form
	{

		#region | Class Variables and Properties |
		private IContainer components = null;
		private LinkLabel m_cLinkTerreno;
		private LinkLabel m_cLinkForeste;
		private LinkLabel m_cLinkViewScene;
		private Panel m_cPnlMain;
		private Panel panel1;
		private Panel panel2;
		private Panel panel5;
		private Panel panel3;
		private Panel panel7;
		private Panel panel8;
		private Panel panel9;
		private Panel panel10;
		private PictureBox m_cPtcScenaMng;
		private Label m_lblTitolo;
		private Button m_BtnClose;
		private Panel m_pnlBuild;
		private LinkLabel m_cLinkBuildings;
		private Label label3;
		private Panel panel11;
		private Panel m_pnlStripes;
		private LinkLabel m_cLinkStrips;
		private Panel m_pnlCorridor;
		private LinkLabel m_cLinkCorrLayers;
		private Panel m_pnlBlocks;
		private LinkLabel m_cLink3dObjects;
		private Panel m_pnlSky;
		private LinkLabel m_cLinkSky;
		private Panel m_pnlPlants;
		private RensavikSurfacesUC m_cPnlTerreno;
		/// <summary>
		/// Read from the document's target surface when the field initializers run, before the
		/// constructor body, then handed by ref to the surface page so that page can replace the
		/// reference held here.
		/// </summary>
		private RensavikSurface m_cSurfaceDef = Program.LandDocument.Database.TargetSurface;
		/// <summary>
		/// The other six pages can be built by field initializers; the surface page cannot, because
		/// C# field initializers may not read another instance field such as m_cSurfaceDef.
		/// </summary>
		private RensavikPlantsUC m_cPnlForeste = new RensavikPlantsUC();
		private RensavikBuildingsUC m_cPnlBuildings = new RensavikBuildingsUC();
		private RensavikStripesUC m_cPnlStripes = new RensavikStripesUC();
		private RensavikCorrLayersUC m_cPnlCorrLayers = new RensavikCorrLayersUC();
		private RensavikBlocksUC m_cPnlBlocks = new RensavikBlocksUC();
		private RensavikSkyUc m_cPnlSky = new RensavikSkyUc();

		#endregion

		# region | Constructor and Dispose |
		public RensavikSceneMngDlg()
		{
			this.InitializeComponent();
            m_cPnlTerreno = new RensavikSurfacesUC(ref m_cSurfaceDef);
			// Every page is placed at (0,0) in m_cPnlMain and starts hidden, so the pages lie on
			// top of one another and Visible alone decides which one shows.
			m_cPnlMain.Controls.Add(m_cPnlTerreno);
			m_cPnlTerreno.Location = new Point(0, 0);
			m_cPnlTerreno.Visible = false;

			m_cPnlMain.Controls.Add(m_cPnlForeste);
			m_cPnlForeste.Location = new Point(0, 0);
			m_cPnlForeste.Visible = false;

			m_cPnlMain.Controls.Add(m_cPnlBuildings);
			m_cPnlBuildings.Location = new Point(0, 0);
			m_cPnlBuildings.Visible = false;
			
			m_cPnlMain.Controls.Add(m_cPnlStripes);
			m_cPnlStripes.Location = new Point(0, 0);
			m_cPnlStripes.Visible = false;
			
			m_cPnlMain.Controls.Add(m_cPnlCorrLayers);
			m_cPnlCorrLayers.Location = new Point(0, 0);
			m_cPnlCorrLayers.Visible = false;

			m_cPnlMain.Controls.Add(m_cPnlBlocks);
			m_cPnlBlocks.Location = new Point(0, 0);
			m_cPnlBlocks.Visible = false;
			
			m_cPnlMain.Controls.Add(m_cPnlSky);
			m_cPnlSky.Location = new Point(0, 0);
			m_cPnlSky.Visible = false;

			// Outside Civil 3D the stripes and corridor links are hidden and the four remaining
			// link panels move up to close the gap, keeping a 34-pixel step: 86, 120, 154, 188.
			if (!Program.LandDocument.IsCivil3DApplication)
			{
				m_pnlStripes.Visible = false;
				m_pnlCorridor.Visible = false;

				m_pnlPlants.Location = new Point(16, 86);
                m_pnlBuild.Location = new Point(16, 120);
                m_pnlBlocks.Location = new Point(16, 154);
				m_pnlSky.Location = new Point(16, 188);
			}
			// Added here and removed in FormClosing; removal works with a fresh delegate because
			// delegates compare equal when target and method match.
			Program.LandDocument.formSurfacesClosedEvent += new formSurfacesClosedEventHandler(onFormSurfacesClosedAction);
			Program.LandDocument.documentDestroyedEvent += new documentDestroyedEventHandler(OnDocumentDestroyedAction);
		}
		protected override void Dispose(bool disposing)
		{
			if( disposing && components != null)
				components.Dispose();
			
			base.Dispose(disposing);
		}
		#endregion	

		#region Methods
			/// <summary>
			/// Called first by every page handler, so after any click exactly one page is visible.
			/// </summary>
			void HideControls()
			{
				m_cPnlTerreno.Visible   = false;
				m_cPnlForeste.Visible   = false;
				m_cPnlBuildings.Visible = false;
				m_cPnlStripes.Visible   = false;
				m_cPnlCorrLayers.Visible= false;
				m_cPnlBlocks.Visible    = false;
				m_cPnlSky.Visible		= false;
			}
			/// <summary>
			/// The seven link handlers share one pattern: hide all pages, show one, then
			/// LoadFrame(this) so the page reads current data each time it is shown.
			/// </summary>
			private void m_cLinkTerreno_LinkClicked(object sender,LinkLabelLinkClickedEventArgs e)
			{
				HideControls();
				m_cPnlTerreno.Visible = true;
				m_cPnlTerreno.LoadFrame(this);
			}
			private void m_cLinkForeste_LinkClicked(object sender,LinkLabelLinkClickedEventArgs e)
			{
				HideControls();
				m_cPnlForeste.Visible = true; 
				m_cPnlForeste.LoadFrame(this);
			}
			private void m_cLinkBuildings_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
			{
				HideControls();
				m_cPnlBuildings.Visible = true;
				m_cPnlBuildings.LoadFrame(this);
			}
			private void m_cLinkStrips_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
			{
				HideControls();
				m_cPnlStripes.Visible = true;
				m_cPnlStripes.LoadFrame(this);
			}
			private void m_cLinkCorrLayers_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
			{
				HideControls();
				m_cPnlCorrLayers.Visible = true;
				m_cPnlCorrLayers.LoadFrame(this);
			}
			private void m_cLink3dObjects_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
			{
				HideControls();
				m_cPnlBlocks.Visible = true;
				m_cPnlBlocks.LoadFrame(this);
			}
			private void m_cLinkSky_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
			{
				HideControls();
				m_cPnlSky.Visible = true;
				m_cPnlSky.LoadFrame(this);
			}
			public void FormSurfacesClosed()
			{
			}
			public void FormCorrSurfacesClosed()
			{
			}
			/// <summary>
			/// Restores the dialog's opacity and calls LoadFrame on the blocks page again after its
			/// child form closes.
			/// </summary>
			public void FormBlocksClosed()
			{
				Opacity = 100.0;
				m_cPnlBlocks.LoadFrame(this);
			}
			/// <summary>
			/// Forwards the closed form's name so the plants page can tell which of its child forms
			/// ended.
			/// </summary>
			public void FormForestClosed(string csFormName)
			{
				m_cPnlForeste.FormChildClosed(csFormName);
			}
			public void FormBuildingsClosed()
			{
				m_cPnlBuildings.FormChildClosed();
			}
			public void FormStripesClosed()
			{
				m_cPnlStripes.FormChildClosed();
			}

		#endregion

		#region Private Events
		/// <summary>
		/// The surface page is shown first on load, just as if its link had been clicked.
		/// </summary>
		private void RensavikSceneMngDlg_Load(object sender, EventArgs e)
		{
			HideControls();
			m_cPnlTerreno.Visible = true;
		 	m_cPnlTerreno.LoadFrame(this);
		}
		private void m_cLinkViewScene_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			//metto il cursore di attesa, che sara' ripristinato a fine scena
			Cursor = Cursors.WaitCursor;
			// Runs synchronously on the UI thread between the wait and arrow cursors; a false
			// result leaves the dialog open.
			bool lRes = Program.LandDocument.LoadVirtualFile(false);
			//riporto il cursore alla normalita'
			Cursor = Cursors.Arrow; 
            if (lRes)
			{
				this.Close();
			}
		}
		/// <summary>
		/// Runs on every close path: close button, successful view link or title bar. It re-enables
		/// the main panel and detaches both document handlers.
		/// </summary>
		private void RensavikSceneMngDlg_FormClosing(object sender, FormClosingEventArgs e)
		{
			Program.EnableMainPanel();
			Program.LandDocument.formSurfacesClosedEvent -= new formSurfacesClosedEventHandler(onFormSurfacesClosedAction);
			Program.LandDocument.documentDestroyedEvent -= new documentDestroyedEventHandler(OnDocumentDestroyedAction);
			RensavikUtil.AcSetFocus();
		}
		private void m_BtnClose_Click(object sender, EventArgs e)
		{
			// Focus is also set in FormClosing, so on this path it is set twice.
			Close();
			RensavikUtil.AcSetFocus();
		}
		/// <summary>
		/// Public and taking one object so it fits the surfaces-closed event; it reloads surfaces
		/// from the database before refreshing the surface and corridor-layer pages that show them.
		/// </summary>
		public void onFormSurfacesClosedAction(object source)
		{
			Program.DisableMainPanel();
			Program.LandDocument.Database.LoadSurfacesFromDb();

			if (m_cPnlTerreno != null)
				m_cPnlTerreno.LoadFrame(this);

			if (m_cPnlCorrLayers != null)
				m_cPnlCorrLayers.LoadFrame(this);

			Opacity = 100.0;
		}
		private void OnDocumentDestroyedAction(object cObj)
		{
			// Re-runs the handler of whichever page is visible, checked in fixed order, with null
			// arguments that the handlers never read, so that page reloads its frame; if none is
			// visible nothing happens.
			if (m_cPnlTerreno.Visible)
				m_cLinkTerreno_LinkClicked(null, null);
			else if (m_cPnlForeste.Visible)
				m_cLinkForeste_LinkClicked(null, null);
			else if (m_cPnlBuildings.Visible)
				m_cLinkBuildings_LinkClicked(null, null);
			else if (m_cPnlStripes.Visible)
				m_cLinkStrips_LinkClicked(null, null);
			else if (m_cPnlCorrLayers.Visible)
				m_cLinkCorrLayers_LinkClicked(null, null);
			else if (m_cPnlBlocks.Visible)
				m_cLink3dObjects_LinkClicked(null, null);
			else if (m_cPnlSky.Visible)
				m_cLinkSky_LinkClicked(null, null);
		}


		#endregion

		#region /* Codice di VS */
		#region Codice generato da Progettazione Windows Form

		/// <summary>
		/// Metodo necessario per il supporto della finestra di progettazione. Non modificare
		/// il contenuto del metodo con l'editor di codice.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RensavikSceneMngDlg));
			this.m_cLinkTerreno = new System.Windows.Forms.LinkLabel();
			this.m_cLinkForeste = new System.Windows.Forms.LinkLabel();
			this.m_cLinkViewScene = new System.Windows.Forms.LinkLabel();
			this.m_cPnlMain = new System.Windows.Forms.Panel();
			this.panel11 = new System.Windows.Forms.Panel();
			this.label3 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.m_cPtcScenaMng = new System.Windows.Forms.PictureBox();
			this.m_lblTitolo = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.m_pnlSky = new System.Windows.Forms.Panel();
			this.m_cLinkSky = new System.Windows.Forms.LinkLabel();
			this.m_pnlBlocks = new System.Windows.Forms.Panel();
			this.m_cLink3dObjects = new System.Windows.Forms.LinkLabel();
			this.m_pnlCorridor = new System.Windows.Forms.Panel();
			this.m_cLinkCorrLayers = new System.Windows.Forms.LinkLabel();
			this.m_pnlStripes = new System.Windows.Forms.Panel();
			this.m_cLinkStrips = new System.Windows.Forms.LinkLabel();
			this.m_pnlBuild = new System.Windows.Forms.Panel();
			this.m_cLinkBuildings = new System.Windows.Forms.LinkLabel();
			this.panel5 = new System.Windows.Forms.Panel();
			this.m_pnlPlants = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel7 = new System.Windows.Forms.Panel();
			this.panel8 = new System.Windows.Forms.Panel();
			this.panel9 = new System.Windows.Forms.Panel();
			this.panel10 = new System.Windows.Forms.Panel();
			this.m_BtnClose = new System.Windows.Forms.Button();
			this.m_cPnlMain.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_cPtcScenaMng)).BeginInit();
			this.panel2.SuspendLayout();
			this.m_pnlSky.SuspendLayout();
			this.m_pnlBlocks.SuspendLayout();
			this.m_pnlCorridor.SuspendLayout();
			this.m_pnlStripes.SuspendLayout();
			this.m_pnlBuild.SuspendLayout();
			this.panel5.SuspendLayout();
			this.m_pnlPlants.SuspendLayout();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_cLinkTerreno
			// 
			this.m_cLinkTerreno.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(65)))), ((int)(((byte)(65)))));
			this.m_cLinkTerreno.DisabledLinkColor = System.Drawing.Color.DimGray;
			resources.ApplyResources(this.m_cLinkTerreno, "m_cLinkTerreno");
			this.m_cLinkTerreno.ForeColor = System.Drawing.Color.White;
			this.m_cLinkTerreno.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.m_cLinkTerreno.Name = "m_cLinkTerreno";
			this.m_cLinkTerreno.TabStop = true;
			this.m_cLinkTerreno.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLinkTerreno_LinkClicked);
			// 
			// m_cLinkForeste
			// 
			this.m_cLinkForeste.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(65)))), ((int)(((byte)(65)))));
			this.m_cLinkForeste.DisabledLinkColor = System.Drawing.Color.DimGray;
			resources.ApplyResources(this.m_cLinkForeste, "m_cLinkForeste");
			this.m_cLinkForeste.ForeColor = System.Drawing.Color.White;
			this.m_cLinkForeste.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.m_cLinkForeste.Name = "m_cLinkForeste";
			this.m_cLinkForeste.TabStop = true;
			this.m_cLinkForeste.VisitedLinkColor = System.Drawing.Color.Gray;
			this.m_cLinkForeste.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLinkForeste_LinkClicked);
			// 
			// m_cLinkViewScene
			// 
			this.m_cLinkViewScene.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(65)))), ((int)(((byte)(65)))));
			this.m_cLinkViewScene.DisabledLinkColor = System.Drawing.Color.DimGray;
			resources.ApplyResources(this.m_cLinkViewScene, "m_cLinkViewScene");
			this.m_cLinkViewScene.ForeColor = System.Drawing.Color.White;
			this.m_cLinkViewScene.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.m_cLinkViewScene.Name = "m_cLinkViewScene";
			this.m_cLinkViewScene.TabStop = true;
			this.m_cLinkViewScene.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLinkViewScene_LinkClicked);
			// 
			// m_cPnlMain
			// 
			this.m_cPnlMain.Controls.Add(this.panel11);
			this.m_cPnlMain.Controls.Add(this.label3);
			resources.ApplyResources(this.m_cPnlMain, "m_cPnlMain");
			this.m_cPnlMain.Name = "m_cPnlMain";
			// 
			// panel11
			// 
			this.panel11.BackColor = System.Drawing.Color.Gainsboro;
			resources.ApplyResources(this.panel11, "panel11");
			this.panel11.Name = "panel11";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.label3.ForeColor = System.Drawing.Color.DimGray;
			this.label3.Name = "label3";
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.Controls.Add(this.m_cPtcScenaMng);
			this.panel1.Controls.Add(this.m_lblTitolo);
			this.panel1.Name = "panel1";
			// 
			// m_cPtcScenaMng
			// 
			this.m_cPtcScenaMng.BackColor = System.Drawing.Color.Transparent;
			this.m_cPtcScenaMng.Cursor = System.Windows.Forms.Cursors.Arrow;
			resources.ApplyResources(this.m_cPtcScenaMng, "m_cPtcScenaMng");
			this.m_cPtcScenaMng.Name = "m_cPtcScenaMng";
			this.m_cPtcScenaMng.TabStop = false;
			// 
			// m_lblTitolo
			// 
			resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
			this.m_lblTitolo.ForeColor = System.Drawing.Color.Black;
			this.m_lblTitolo.Name = "m_lblTitolo";
			// 
			// panel2
			// 
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.BackColor = System.Drawing.Color.White;
			this.panel2.Controls.Add(this.m_pnlSky);
			this.panel2.Controls.Add(this.m_pnlBlocks);
			this.panel2.Controls.Add(this.m_pnlCorridor);
			this.panel2.Controls.Add(this.m_pnlStripes);
			this.panel2.Controls.Add(this.m_pnlBuild);
			this.panel2.Controls.Add(this.panel5);
			this.panel2.Controls.Add(this.m_pnlPlants);
			this.panel2.Controls.Add(this.panel3);
			this.panel2.Name = "panel2";
			// 
			// m_pnlSky
			// 
			this.m_pnlSky.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
			this.m_pnlSky.Controls.Add(this.m_cLinkSky);
			resources.ApplyResources(this.m_pnlSky, "m_pnlSky");
			this.m_pnlSky.Name = "m_pnlSky";
			// 
			// m_cLinkSky
			// 
			this.m_cLinkSky.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(65)))), ((int)(((byte)(65)))));
			this.m_cLinkSky.DisabledLinkColor = System.Drawing.Color.DimGray;
			resources.ApplyResources(this.m_cLinkSky, "m_cLinkSky");
			this.m_cLinkSky.ForeColor = System.Drawing.Color.White;
			this.m_cLinkSky.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.m_cLinkSky.Name = "m_cLinkSky";
			this.m_cLinkSky.TabStop = true;
			this.m_cLinkSky.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLinkSky_LinkClicked);
			// 
			// m_pnlBlocks
			// 
			this.m_pnlBlocks.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
			this.m_pnlBlocks.Controls.Add(this.m_cLink3dObjects);
			resources.ApplyResources(this.m_pnlBlocks, "m_pnlBlocks");
			this.m_pnlBlocks.Name = "m_pnlBlocks";
			// 
			// m_cLink3dObjects
			// 
			this.m_cLink3dObjects.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(65)))), ((int)(((byte)(65)))));
			this.m_cLink3dObjects.DisabledLinkColor = System.Drawing.Color.DimGray;
			resources.ApplyResources(this.m_cLink3dObjects, "m_cLink3dObjects");
			this.m_cLink3dObjects.ForeColor = System.Drawing.Color.White;
			this.m_cLink3dObjects.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.m_cLink3dObjects.Name = "m_cLink3dObjects";
			this.m_cLink3dObjects.TabStop = true;
			this.m_cLink3dObjects.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLink3dObjects_LinkClicked);
			// 
			// m_pnlCorridor
			// 
			this.m_pnlCorridor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
			this.m_pnlCorridor.Controls.Add(this.m_cLinkCorrLayers);
			resources.ApplyResources(this.m_pnlCorridor, "m_pnlCorridor");
			this.m_pnlCorridor.Name = "m_pnlCorridor";
			// 
			// m_cLinkCorrLayers
			// 
			this.m_cLinkCorrLayers.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(65)))), ((int)(((byte)(65)))));
			this.m_cLinkCorrLayers.DisabledLinkColor = System.Drawing.Color.DimGray;
			resources.ApplyResources(this.m_cLinkCorrLayers, "m_cLinkCorrLayers");
			this.m_cLinkCorrLayers.ForeColor = System.Drawing.Color.White;
			this.m_cLinkCorrLayers.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.m_cLinkCorrLayers.Name = "m_cLinkCorrLayers";
			this.m_cLinkCorrLayers.TabStop = true;
			this.m_cLinkCorrLayers.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLinkCorrLayers_LinkClicked);
			// 
			// m_pnlStripes
			// 
			this.m_pnlStripes.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
			this.m_pnlStripes.Controls.Add(this.m_cLinkStrips);
			resources.ApplyResources(this.m_pnlStripes, "m_pnlStripes");
			this.m_pnlStripes.Name = "m_pnlStripes";
			// 
			// m_cLinkStrips
			// 
			this.m_cLinkStrips.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(65)))), ((int)(((byte)(65)))));
			this.m_cLinkStrips.DisabledLinkColor = System.Drawing.Color.DimGray;
			resources.ApplyResources(this.m_cLinkStrips, "m_cLinkStrips");
			this.m_cLinkStrips.ForeColor = System.Drawing.Color.White;
			this.m_cLinkStrips.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.m_cLinkStrips.Name = "m_cLinkStrips";
			this.m_cLinkStrips.TabStop = true;
			this.m_cLinkStrips.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLinkStrips_LinkClicked);
			// 
			// m_pnlBuild
			// 
			this.m_pnlBuild.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
			this.m_pnlBuild.Controls.Add(this.m_cLinkBuildings);
			resources.ApplyResources(this.m_pnlBuild, "m_pnlBuild");
			this.m_pnlBuild.Name = "m_pnlBuild";
			// 
			// m_cLinkBuildings
			// 
			this.m_cLinkBuildings.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(65)))), ((int)(((byte)(65)))));
			this.m_cLinkBuildings.DisabledLinkColor = System.Drawing.Color.DimGray;
			resources.ApplyResources(this.m_cLinkBuildings, "m_cLinkBuildings");
			this.m_cLinkBuildings.ForeColor = System.Drawing.Color.White;
			this.m_cLinkBuildings.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.m_cLinkBuildings.Name = "m_cLinkBuildings";
			this.m_cLinkBuildings.TabStop = true;
			this.m_cLinkBuildings.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLinkBuildings_LinkClicked);
			// 
			// panel5
			// 
			this.panel5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
			this.panel5.Controls.Add(this.m_cLinkViewScene);
			resources.ApplyResources(this.panel5, "panel5");
			this.panel5.Name = "panel5";
			// 
			// m_pnlPlants
			// 
			this.m_pnlPlants.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
			this.m_pnlPlants.Controls.Add(this.m_cLinkForeste);
			resources.ApplyResources(this.m_pnlPlants, "m_pnlPlants");
			this.m_pnlPlants.Name = "m_pnlPlants";
			// 
			// panel3
			// 
			this.panel3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
			this.panel3.Controls.Add(this.m_cLinkTerreno);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
			// 
			// panel7
			// 
			resources.ApplyResources(this.panel7, "panel7");
			this.panel7.BackColor = System.Drawing.Color.LightSteelBlue;
			this.panel7.Name = "panel7";
			// 
			// panel8
			// 
			resources.ApplyResources(this.panel8, "panel8");
			this.panel8.BackColor = System.Drawing.Color.LightSteelBlue;
			this.panel8.Name = "panel8";
			// 
			// panel9
			// 
			resources.ApplyResources(this.panel9, "panel9");
			this.panel9.BackColor = System.Drawing.Color.LightSteelBlue;
			this.panel9.Name = "panel9";
			// 
			// panel10
			// 
			resources.ApplyResources(this.panel10, "panel10");
			this.panel10.BackColor = System.Drawing.Color.LightSteelBlue;
			this.panel10.Name = "panel10";
			// 
			// m_BtnClose
			// 
			resources.ApplyResources(this.m_BtnClose, "m_BtnClose");
			this.m_BtnClose.Name = "m_BtnClose";
			this.m_BtnClose.UseVisualStyleBackColor = true;
			this.m_BtnClose.Click += new System.EventHandler(this.m_BtnClose_Click);
			// 
			// RensavikSceneMngDlg
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.m_BtnClose);
			this.Controls.Add(this.panel10);
			this.Controls.Add(this.panel9);
			this.Controls.Add(this.panel8);
			this.Controls.Add(this.panel7);
			this.Controls.Add(this.m_cPnlMain);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RensavikSceneMngDlg";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.RensavikSceneMngDlg_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RensavikSceneMngDlg_FormClosing);
			this.m_cPnlMain.ResumeLayout(false);
			this.m_cPnlMain.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_cPtcScenaMng)).EndInit();
			this.panel2.ResumeLayout(false);
			this.m_pnlSky.ResumeLayout(false);
			this.m_pnlBlocks.ResumeLayout(false);
			this.m_pnlCorridor.ResumeLayout(false);
			this.m_pnlStripes.ResumeLayout(false);
			this.m_pnlBuild.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.m_pnlPlants.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
		#endregion
	}
}
