/*
 * Turns the polylines on a chosen AutoCAD layer into buildings on a generated layer and stores the
 * group's settings as extended data. The constructor copies name, height and color from the
 * RensavikBuildsGroup into the controls. Load fills the layer list, and the Create button or a
 * double-click validates input and calls CreateBuildings. CreateBuildings rebuilds the generated
 * layer, updates the group, saves the extended data and closes the form. OK only saves the
 * extended data. The group object m_cBuildings is the state shared by all of these:
 * CreateBuildings writes to it and SaveXData reads it.
 */
namespace Virtual
{
	using System;
	using System.Drawing;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Colors;
	using Autodesk.Land;
	using Autodesk.Land.DatabaseServices;
    using Autodesk.AutoCAD.Interop;
    using Autodesk.AutoCAD.Interop.Common;
    using Autodesk.AutoCAD.ApplicationServices;

	public partial class RensavikBuildLayerDlg :  System.Windows.Forms.Form
	{
		
		/// <summary>
		/// The caller's group, changed in place by CreateBuildings (ObjectId, LayerName, LayerRef,
		/// Height, Color), so the caller sees the new values after the dialog closes.
		/// </summary>
		private RensavikBuildsGroup m_cBuildings = null;
		private RensavikBuildingMng m_cBuildingMng = new RensavikBuildingMng();
        private RensavikLayerMngr m_cLayerMng = new RensavikLayerMngr();
	
		private System.ComponentModel.IContainer components;
        private ListView m_cLVLayers;
		private System.Windows.Forms.ColumnHeader m_cColName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button m_cBtnOk;
		private System.Windows.Forms.Label m_lblTitolo;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox m_cTxtName;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		public System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button m_cBtnCreate;
        private System.Windows.Forms.NumericUpDown m_cNumHeight;
        private Label label6;
        private PictureBox m_btnBuildColor;
        private LinkLabel m_cLinkColor;
        private GroupBox groupBox1;
        private ColorDialog m_ColorDlg;

		public RensavikBuildLayerDlg(RensavikBuildsGroup cBuildings)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_cBuildings = cBuildings;
			
			m_cTxtName.Text = cBuildings.Name;
			// NumericUpDown.Value throws ArgumentOutOfRangeException outside Minimum..Maximum,
			// which the designer sets to 0.1 (decimal scale 1) and 1000, so the group's height
			// must lie in that range.
			m_cNumHeight.Value = cBuildings.Height;
			if (!String.IsNullOrEmpty(cBuildings.Color))
			{
				// White is passed as the second argument; when Color is empty the swatch keeps the
				// designer's white background.
				m_btnBuildColor.BackColor = RensavikCommon.GetColorFromString(cBuildings.Color, System.Drawing.Color.White);
			}
		}

		/// <summary>
		/// Casts Owner to RensavikSceneMngDlg, so any owner of this form must be of that type.
		/// </summary>
		private void RensavikBuildingDlg_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			//
			// mette in primo piano la finestra di AutoCAD
			if ( Owner != null )
			{
				((RensavikSceneMngDlg)Owner).FormBuildingsClosed();
				((RensavikSceneMngDlg)Owner).Opacity = 100;
			}

			// AutoCAD gets the focus back whether or not there is an owner.
			RensavikUtil.AcSetFocus();
		}

		private void RensavikBuildingDlg_Load(object sender, System.EventArgs e)
		{
			RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();
			List<RensavikLayer> cLayers;
			cLayerMngr.GetLayers( out cLayers );

			// A group that already has a reference layer shows only that layer, preselected, and
			// the list is disabled so the source cannot change; if that layer no longer exists the
			// list stays empty and disabled.
			if ( !String.IsNullOrEmpty(m_cBuildings.LayerRef) )
			{
				foreach( RensavikLayer cLayer in cLayers )
				{
					if ( cLayer.Name == m_cBuildings.LayerRef )
					{
						ListViewItem cItem = new ListViewItem( cLayer.Name );
						cItem.Tag = cLayer;
						m_cLVLayers.Items.Add( cItem );
						cItem.Selected = true;
						break;
					}
				}
				m_cLVLayers.Enabled = false;
			}
			else
			{
				string csRensavik;
				foreach( RensavikLayer cLayer in cLayers )
				{
					// A new group lists only the layers for which GetXData returns false for the
					// "VIRTUAL" application.
					if ( !Program.LandDocument.Database.GetXData(cLayer.ObjectId, "VIRTUAL", out csRensavik))
					{
						ListViewItem cItem = new ListViewItem( cLayer.Name );
						cItem.Tag = cLayer;
						m_cLVLayers.Items.Add( cItem );
					}
				}
			}
			
			return;
		}

		/// <summary>
		/// Does the same as the Create button, but also requires a target surface to be defined.
		/// </summary>
		private void m_cLVLayers_DoubleClick(object sender, System.EventArgs e)
		{
			if ( m_cLVLayers.SelectedItems.Count == 0)
			{
				MessageBox.Show(RensavikCustomResource.msgLayerRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			if ( m_cTxtName.Text == "")
			{
				MessageBox.Show(RensavikCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);		
				return;
			}

			//
			// Verifica che sia definita la superfice di riferimento Target
			//
			if ( !Program.LandDocument.Database.IsTargetSurfaceDefine )
			{
				MessageBox.Show(RensavikCustomResource.msgSurfaceNotDefine, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}			

			//
			// Crea i building dalla polilinee contenute nel layer passato
			//
			ListViewItem cItem = m_cLVLayers.SelectedItems[0];
			RensavikLayer cLayer = cItem.Tag as RensavikLayer;
			// Encodes the swatch as "R G B" in decimal, e.g. (255,128,0) becomes "255 128 0";
			// SaveXData writes the same format under BUILDINGSC.
			string csColorA = m_btnBuildColor.BackColor.R.ToString() + " " +
							  m_btnBuildColor.BackColor.G.ToString() + " " +
							  m_btnBuildColor.BackColor.B.ToString();

			CreateBuildings( cLayer.Name, m_cTxtName.Text, m_cNumHeight.Value, csColorA);
				
		}

		private void m_cBtnOk_Click(object sender, System.EventArgs e)
		{
			SaveAndExit();
		}

		/// <summary>
		/// With no selected layer, or a group whose ObjectId is still null (it is set only by
		/// CreateBuildings), the dialog closes with Cancel and saves nothing. An empty name keeps
		/// the dialog open.
		/// </summary>
		void SaveAndExit()
		{
			if ( m_cLVLayers.SelectedItems.Count == 0)
			{
				this.DialogResult = DialogResult.Cancel;
				this.Close();
				return;
			}
			ObjectId objId = m_cBuildings.ObjectId;
			if ( objId == ObjectId.Null )
			{
				this.DialogResult = DialogResult.Cancel;
				this.Close();
				return;
			}
			if ( m_cTxtName.Text == "")
			{
				MessageBox.Show(RensavikCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			SaveXData();
			Program.UCScenaPanel.InizializeControl();
			this.DialogResult = DialogResult.OK;
			this.Close();

		}

		/// <summary>
		/// Writes five keys under "VIRTUAL" on the group's ObjectId, which CreateBuildings sets to
		/// the generated layer. The caller must make sure that ObjectId is not null.
		/// </summary>
		void SaveXData()
		{
			ObjectId objId      = m_cBuildings.ObjectId;
			string csColorA     = m_btnBuildColor.BackColor.R.ToString() + " " +
								  m_btnBuildColor.BackColor.G.ToString() + " " +
							      m_btnBuildColor.BackColor.B.ToString();
			Program.LandDocument.Database.SetXData(objId, "VIRTUAL", "BUILDINGS", m_cTxtName.Text);
			Program.LandDocument.Database.SetXData(objId, "VIRTUAL", "BUILDINGSLN", m_cBuildings.LayerName);
			Program.LandDocument.Database.SetXData(objId, "VIRTUAL", "BUILDINGSLR", m_cBuildings.LayerRef);
			// The height is stored with its fractional part, so a value of 3.75 is stored as "3.75".
			Program.LandDocument.Database.SetXData(objId, "VIRTUAL", "BUILDINGSH", m_cNumHeight.Value.ToString());
			Program.LandDocument.Database.SetXData(objId, "VIRTUAL", "BUILDINGSC", csColorA);
		}

		private void m_cBtnCreate_Click(object sender, System.EventArgs e)
		{
			if (m_cLVLayers.SelectedItems.Count == 0)
			{
				MessageBox.Show(RensavikCustomResource.msgLayerRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			if (m_cTxtName.Text == "")
			{
				MessageBox.Show(RensavikCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);		
				return;
			}

			//
			// Crea i building dalla polilinee contenute nel layer passato
			//
			ListViewItem cItem = m_cLVLayers.SelectedItems[0];
			RensavikLayer cLayer = cItem.Tag as RensavikLayer;
			string csColorA = m_btnBuildColor.BackColor.R.ToString() + " " +
							  m_btnBuildColor.BackColor.G.ToString() + " " +
							  m_btnBuildColor.BackColor.B.ToString();
			CreateBuildings(cLayer.Name, m_cTxtName.Text, m_cNumHeight.Value, csColorA);
		
		}

		/// <summary>
		/// On the first run (LayerName empty) the target layer is named from "RENSAVIK-BLD-" plus
		/// the upper-cased building name, and the chosen layer is the source. Later runs reuse the
		/// stored LayerName and replace csLayerName with the stored LayerRef.
		/// </summary>
		void CreateBuildings(string csLayerName, string csBuildingsName, decimal nHeight, string csColor)
		{
			//
			// Riutilizza o crea il layer
			//
			RensavikLayerMngr cLayerMng = new RensavikLayerMngr();
			string	csLayerGenName;
			if ( String.IsNullOrEmpty(m_cBuildings.LayerName) )
			{
				csLayerGenName = cLayerMng.GetNewLayerName("RENSAVIK-BLD-", csBuildingsName.ToUpper());
			}
			else
			{
				csLayerGenName = m_cBuildings.LayerName;
			}
			if ( !String.IsNullOrEmpty(m_cBuildings.LayerName) )
			{
				csLayerName = m_cBuildings.LayerRef;
			}

			ObjectId	cMapLayerId = ObjectId.Null;
			Autodesk.AutoCAD.Colors.Color cAcadColor = RensavikCommon.GetAcadColor(m_btnBuildColor.BackColor);
			// If the layer cannot be created, the method returns before anything is cleared or
			// saved.
			if (!cLayerMng.Create(csLayerGenName, true, cAcadColor, false, out cMapLayerId))
			{
				MessageBox.Show(RensavikCustomResource.msgLayerNotCreate + " " + csLayerGenName);
				return;
			}
			// Clearing removes the buildings of a previous run, so rebuilding does not duplicate
			// them. A failure is reported, but the build continues.
			if ( !cLayerMng.Clear(csLayerGenName) )
			{
				MessageBox.Show(RensavikCustomResource.msgLayerEntNotRemove + " " + csLayerGenName);
			}

			ObjectId[] objIdArray;
			RensavikLayerMngr cMgr = new RensavikLayerMngr();
			// Collects both POLYLINE and LWPOLYLINE entities from the source layer. If this call
			// returns false, the group is not updated, but the regen, save and close below still
			// run.
			bool lRet = cMgr.GetEntIdArrayFromLayer( csLayerName, "POLYLINE,LWPOLYLINE", out objIdArray );
			if ( lRet )
			{
				if ( objIdArray.Length == 0 )
				{
					// Returns without saving or closing, and the generated layer stays created and
					// cleared.
					MessageBox.Show(RensavikCustomResource.msgNoPolilyneLayer);
					return;
				}
				foreach ( ObjectId objId in objIdArray )
				{		
					// Each polyline yields one building with the same height and color.
					m_cBuildingMng.CreateFromObjectId(objId, csLayerGenName, nHeight, csColor);
				}
				// The group's identity and source layer are fixed only by the first successful
				// run; later runs change only the height and color.
				if ( String.IsNullOrEmpty(m_cBuildings.LayerName) )
				{
					m_cBuildings.ObjectId  = cMapLayerId;
					m_cBuildings.LayerName = csLayerGenName;
					m_cBuildings.LayerRef  = csLayerName;
					m_cLVLayers.Enabled    = false;
				}
				m_cBuildings.Height    = m_cNumHeight.Value;
				m_cBuildings.Color     = csColor;
			}

			// refresh opengl
			RensavikPromptMng.Regen();
			RensavikUtil.AcSetFocus();
			// Saved after the group has been updated, so the extended data matches the new layer
			// name, reference, height and color.
			SaveXData();
			Program.UCScenaPanel.InizializeControl();
			Close();
		}
        private void m_cLinkColor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Cancelling the color dialog leaves the swatch color unchanged.
            if (m_ColorDlg.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }
            m_btnBuildColor.BackColor = m_ColorDlg.Color;
        }
	}
}
