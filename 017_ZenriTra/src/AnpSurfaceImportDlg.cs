using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;
using ZenriTra.Properties;

namespace ZenriTra
{
	/// <summary>
	/// Import surface dialog
	/// </summary>
	public partial class AnpSurfaceImportDlg : ZenriTra.AnpBaseDlg
	{
		#region Private members
		////////////////////////////////
		//VARIABILI PRIVATE
		////////////////////////////////
		/*
		 * Colore della superficie.
		 */
		private short m_nColorSurface = 0;
		#endregion
		#region Public methods
		////////////////////////////////
		//METODI PUBBLICI
		////////////////////////////////
		public AnpSurfaceImportDlg(string csSurfaceName)
		{
			InitializeComponent();
			this.m_txtName.Text = csSurfaceName;
			// Colour index 1 matches the red preview box set in the designer, so the stored colour
			// and the preview agree until the user picks another.
			this.m_nColorSurface = (short)1;
		}
		#endregion
		#region Private in event methods
		////////////////////////////////
		//METODI PRIVATI
		////////////////////////////////
		/// <summary>
		/// Evento che inizializza il dialogo di importazione della superficie.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void AnpSurfaceInportDlg_Load(object sender, EventArgs e)
		{
			this.InitializeControls();
		}
		/// <summary>
		/// Inizializza tutti i controlli che riguardano i modelli.
		/// </summary>
		private void InitializeControls()
		{
			List<AnpModel> arrModels = null;

			if (Program.AnpDocument.Database.LoadModelsFromDb(out arrModels))
			{
				this.m_cmbModelli.DisplayMember = "Name";
				this.m_cmbModelli.Items.Clear();
				foreach (AnpModel cMod in arrModels)
				{
					this.m_cmbModelli.Items.Add(cMod);
				}
				// With no models the combo stays empty, and OK refuses to import until a model is
				// created.
				if (arrModels.Count > 0)
					this.m_cmbModelli.SelectedIndex = 0;
			}
		}
		/// <summary>
		/// Evento del pulsante OK per l'inserimento della superficie.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_btnOk_Click(object sender, EventArgs e)
		{
			////Controllo di correttezza sul nome inserito
			if (this.m_txtName.Text.Equals(""))
			{
				MessageBox.Show(AnpCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			if (!AnpUtil.IsCorrectName(this.m_txtName.Text))
			{
				MessageBox.Show(AnpCustomResource.msgNameIncorrect, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			AnpModel cModel = null;
			if (this.m_cmbModelli.SelectedItem != null)
			{
				cModel = this.m_cmbModelli.SelectedItem as AnpModel;
			}
			else
			{
				AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrorModelSel);
				return;
			}

			string csLayerName;
			List<AcadEntity> arrEntities;
			List<AnpSurface> arrSurfaces;

			Program.AnpDocument.Database.LoadSurfacesFromDb(out arrSurfaces);
			//Controllo se la superficie è già stata inserita.
			foreach (AnpSurface cSurf in arrSurfaces)
			{
				// Names are compared exactly, so a name differing only in letter case passes this
				// check.
				if (this.m_txtName.Text == cSurf.Name)
				{
					MessageBox.Show(AnpCustomResource.msgSurfaceExist, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}

			short color = this.m_nColorSurface;
			// The layer name joins the surfaces layer prefix with the upper-cased name, so
			// "Terrain" and "TERRAIN" map to the same layer; the existence check above compares
			// names case-sensitively.
			csLayerName = AnpCommon.LayerSuperfici + "_" + this.m_txtName.Text.ToUpper();

			// The wait cursor is reset right after the import call; if the import throws, the
			// cursor stays as the wait cursor.
			this.Cursor = Cursors.WaitCursor;

			arrEntities = new List<AcadEntity>();
			AnpSurfacesMng surfMan = new AnpSurfacesMng();
			// A returned handle of 0 means the import failed; arrEntities is filled by reference
			// with the entities created, which are grouped later in SaveData.
			long nModelHandle = surfMan.ImportSurfaceFromModel(csLayerName, (short)color, cModel, ref arrEntities);

			this.Cursor = Cursors.Arrow;

			if (nModelHandle == 0)
			{
				AnpPromptMng.WriteMessage("Error creating Model Surface ::132");
				return;
			}

			//Inserimento dei dati di importazione e caricamento della lista delle superfici con la nuova.
			this.SaveData(this.m_txtName.Text, csLayerName, arrEntities, color, nModelHandle);

			// Refresh GUI
			Program.MainPalette.InitializeControl();

			this.Close();
		}
		/// <summary>
		/// Evento che inserisce i dati di importazione negli XData.
		/// </summary>
		/// <param name="csSurfaceName"></param>
		/// <param name="csLayerName"></param>
		/// <param name="cEntitiesList"></param>
		/// <param name="nColorIndex"></param>
		/// <param name="nModelHandle"></param>
		private void SaveData(string csSurfaceName, string csLayerName, List<AcadEntity> cEntitiesList, short nColorIndex, long nModelHandle)
		{
			Random r = new Random();
			int prog = r.Next(10000000);

			Autodesk.AutoCAD.DatabaseServices.ObjectId gpObjId;
			Autodesk.AutoCAD.DatabaseServices.ObjectId blkId = Autodesk.AutoCAD.DatabaseServices.ObjectId.Null;
			long blkhandle;

			// The random suffix keeps block names distinct when the same surface name is imported
			// again after removal; it is drawn from 0 to 9,999,999, so two blocks can still
			// collide by chance.
			AnpBlockMng.CreateBlock("ANP_SUPERFICIE_" + csSurfaceName.ToUpper() + "_" + prog.ToString(), out blkId, out blkhandle);

			AcadGroup cGroup = AnpGroupMng.CreateGroup("ANP_SUPERFICIE_" + csSurfaceName, cEntitiesList);


			// The COM group exposes its ObjectID as a raw pointer value; wrapping it in a managed
			// ObjectId lets its database handle be stored as text below.
			gpObjId = new Autodesk.AutoCAD.DatabaseServices.ObjectId(new IntPtr(cGroup.ObjectID));

			///////////////////////////////////////////////////Inizio salvataggio dati in XData/////////////////////////////////////////////////////////
			Program.AnpDocument.Database.SetXData(blkId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_NAME", csSurfaceName);
			// The group is saved by handle rather than by ObjectId, because a handle stays valid
			// across drawing sessions while an ObjectId does not.
			string grId = gpObjId.Handle.Value.ToString();
			Program.AnpDocument.Database.SetXData(blkId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_GPID", grId);
			Program.AnpDocument.Database.SetXData(blkId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_MODEL", nModelHandle.ToString());
			Program.AnpDocument.Database.SetXData(blkId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORINDEX", nColorIndex.ToString());
			Program.AnpDocument.Database.SetXData(blkId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_LAYERNAME", csLayerName);
			Program.AnpDocument.Database.SetXData(blkId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_TYPE", AnpSurfaceType.TRIANGOLI.ToString());
			// The "1" flag marks this surface as imported from a model.
			Program.AnpDocument.Database.SetXData(blkId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ISINPORT", "1");
			///////////////////////////////////////////////////Fine salvataggio dati in XData/////////////////////////////////////////////////////////
		}
		/// <summary>
		/// Evento click sul link per selezionare il colore.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_LinkColorProj_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			SelectColor();
		}
		/// <summary>
		/// Evento che gestisce la selezione del colore.
		/// </summary>
		private void SelectColor()
		{
			Autodesk.AutoCAD.Windows.ColorDialog cDlg = new Autodesk.AutoCAD.Windows.ColorDialog();
			if(cDlg.ShowDialog() == DialogResult.OK)
			{
				// ColorIndex is the AutoCAD palette index; it is kept as a short because the
				// import and the XData both take the index, not an RGB value.
				this.m_nColorSurface = cDlg.Color.ColorIndex;
				this.m_btnColor.BackColor = AnpUtil.GetColor(cDlg.Color.ColorIndex);
			}
		}
		/// <summary>
		/// Evento del click sul pulsante di creazione del nuovo modello.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_btnModelNew_Click(object sender, EventArgs e)
		{
			string csModelName = null;
			List<AnpModel> arrModels;

			// csModelName is filled by reference with the new model's name, so it can be selected
			// after the reload below.
			if (!Program.MainPalette.CreateModel(ref csModelName))
				return;

			if (Program.AnpDocument.Database.LoadModelsFromDb(out arrModels))
			{
				this.m_cmbModelli.DisplayMember = "Name";
				this.m_cmbModelli.Items.Clear();
				foreach (AnpModel cMod in arrModels)
				{
					// The list is rebuilt from the database so it matches the stored models, and
					// only the newly created model is selected.
					int i = this.m_cmbModelli.Items.Add(cMod);
					if (csModelName == cMod.Name)
						this.m_cmbModelli.SelectedIndex = i;
				}
			}
		}
		#endregion
	}
}
