/*
 * Edits one AnpSpianamento as a Windows Forms dialog: the constructor copies its name, model, base
 * elevation, flags and angle rows into the controls, and the handlers let the user pick a boundary
 * polyline, read an elevation off the chosen model and add, edit or drop rows. Each list row keeps
 * its AnpProgrAngle in Tag, and that Tag, not the row text, is what later gets saved. OK checks
 * the inputs, then CreaSpianamento writes the control values back into the same object, creates a
 * block when needed, runs AnpTerrainMng.Spianamento, stores the rows as XData and refreshes the
 * main palette.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using ZenriTra.Class.AnpBase;
using System.Windows.Forms;
using System;
using System.Collections.Generic;

namespace ZenriTra
{
	public partial class AnpSpianAngVblDlg : AnpBaseDlg
	{

		#region ----< Variabili di classe >----
		/// <summary>
		/// The object being edited; the constructor swaps in the caller's instance, so every field
		/// written here is visible to the caller, even when the dialog ends with Cancel.
		/// </summary>
		private AnpSpianamento m_cSpianamento = new AnpSpianamento();
		/// <summary>
		/// Length of the polyline, measured without elevation; recomputed by the insert handler and
		/// by SelectPolyline.
		/// </summary>
		private double m_dPolyLength;

		/// <summary>
		/// When false, CreaSpianamento always creates a new block; when true, it reuses the stored
		/// ObjectId unless that id is erased or invalid.
		/// </summary>
		private bool m_bModify;
		private List<AnpModel> m_cModelsList;
		#endregion ----< Variabili di classe >----


		#region ----< Costruttori >----
		public AnpSpianAngVblDlg(AnpSpianamento cSpianamento, bool bModify)
		{
			InitializeComponent();

			m_txtName.Text = cSpianamento.Name;
			m_cSpianamento = cSpianamento;
			m_bModify = bModify;

			// -----< Carica i modelli 3D esistenti >-----
			if (Program.AnpDocument.Database.LoadModelsFromDb(out m_cModelsList))
			{
				m_cmbModelli.DisplayMember = "Name";
				m_cmbModelli.Items.Clear();

				// -----< Riempie la combobox dei modelli e seleziona quello attuale >-----
				foreach (AnpModel cModel in m_cModelsList)
				{
					m_cmbModelli.Items.Add(cModel);
					// Selects the model whose Handle matches the stored one; if none matches, the
					// check below falls back to the first model.
					if (cModel.Handle == m_cSpianamento.ModelHandle)
						m_cmbModelli.SelectedItem = cModel;
				}

				if (m_cModelsList.Count > 0 && m_cmbModelli.SelectedIndex == -1)
					m_cmbModelli.SelectedIndex = 0;
			}

			m_numQuotaBase.Value = (decimal)m_cSpianamento.QuotaBase;
			m_ckSpianOrizz.Checked = m_cSpianamento.SpianamentoOrizz;
			m_ckDrawSurfExt.Checked = m_cSpianamento.CreateSurfExtern;

			//  Inserisce le progressive e gli angoli associati
			foreach (AnpProgrAngle cAng in cSpianamento.AnglesList)
			{
				// The first column shows the range as start and end with two decimals, for example
				// "0.00 - 50.00"; the sub-items hold AngleSup and then AngleInf.
				ListViewItem cItem = m_cLVProgrAngle.Items.Add( cAng.ProgStart.ToString("f2") + " - " + cAng.ProgEnd.ToString("f2"));
				cItem.Tag = cAng;
				cItem.SubItems.Add(cAng.AngleSup.ToString());
				cItem.SubItems.Add(cAng.AngleInf.ToString());
			}
		}
		#endregion ----</ Costruttori >----

		private void m_btnInsRow_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
            // A polyline must be chosen first, since the length check below reads it.
            if(m_cSpianamento.PolyId == ObjectId.Null)
			{
				MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgPolyContNotSel);
				return;
			}

			// get Polylunghezza
			List<Point3d> lstPoints = AnpPolylineMng.GetPoints3DFromPolyline(m_cSpianamento.PolyId);
			m_dPolyLength = AnpPolylineMng.GetPolylineLengthNoElevation(lstPoints);

			//determina la progressiva massima
			double dProgMax = 0;
			// New rows continue from the largest ProgEnd in the list, not from the last row's end.
			foreach (ListViewItem cItem in m_cLVProgrAngle.Items)
			{
				AnpProgrAngle cProg = cItem.Tag as AnpProgrAngle;
				if (cProg.ProgEnd > dProgMax)
					dProgMax = cProg.ProgEnd;
			}
			//se abbiamo già raggiunto la sua lunghezza totale non inseriamo nuove progressive
			if (Math.Abs(dProgMax - m_dPolyLength) <= 0.02)
			{
				MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgNoInsertNewRow);
				return;
			}
			AnpSelSpianAngleDlg dlg = new AnpSelSpianAngleDlg(dProgMax, m_dPolyLength,false);
			if(dlg.ShowDialog(this) == DialogResult.Cancel)
				return;
			AnpProgrAngle nuovoProg = dlg.ProgrAngles;

			ListViewItem cItem2 = m_cLVProgrAngle.Items.Add(nuovoProg.ProgStart.ToString("f2") + " - " + nuovoProg.ProgEnd.ToString("f2"));
			cItem2.Tag = nuovoProg;
			cItem2.SubItems.Add(nuovoProg.AngleSup.ToString());
			cItem2.SubItems.Add(nuovoProg.AngleInf.ToString());
		}

		private void m_btnDelRow_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (m_cLVProgrAngle.Items.Count == 0)
				return;
			// Always removes the last row, whatever row is selected.
			ListViewItem cItem = m_cLVProgrAngle.Items[m_cLVProgrAngle.Items.Count - 1];
			m_cLVProgrAngle.Items.Remove(cItem);
		}

	

		private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
		{
			SelectPolyline();
		}

		private void m_cLblSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			SelectPolyline();
		}


		private void SelectPolyline()
		{
			Entity cEnt;
			int nRes;
			// A result of 1 prints a message and prompts again; a result of 2 leaves without
			// touching PolyId; any other result goes on.
			while (true)
			{
				nRes = AnpPromptMng.SelectEntity(out cEnt, "LWPOLYLINE,POLYLINE", ZenriTra.Properties.AnpCustomResource.msgSelPolyline3D, "");
				if (nRes != 1)
					break;

				Program.AnpDocument.ActiveEditor.WriteMessage(ZenriTra.Properties.AnpCustomResource.msgFoundZero);
			}

			if (nRes == 2)
				return;

			// get Polyline length
			List<Point3d> lstPoints3DPoly = AnpPolylineMng.GetPoints3DFromPolyline(cEnt.ObjectId);
			m_dPolyLength = AnpPolylineMng.GetPolylineLengthNoElevation(lstPoints3DPoly);

			if (lstPoints3DPoly[0] == lstPoints3DPoly[lstPoints3DPoly.Count - 1])
				lstPoints3DPoly.RemoveAt(lstPoints3DPoly.Count - 1);

			// Only the entity's id is stored; the points are read again from it when the rows are
			// saved.
			m_cSpianamento.PolyId = cEnt.ObjectId;
		}

		private void m_btnOK_Click(object sender, EventArgs e)
		{
			// Checks run in this order and stop at the first failure, so a later check may assume
			// that the earlier ones passed.
			if (m_txtName.Text == "")
			{
				MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			if (m_cmbModelli.SelectedItem == null)
			{
				MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgErrorModelSel);
				return;
			}
			if (!AnpUtil.IsCorrectName(m_txtName.Text))
			{
				MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgNameIncorrect, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			// -----< Check lista angoli > -----
			if (m_cLVProgrAngle.Items.Count == 0)
			{
				MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgNoAngleSel);
				return;
			}


			if (!CreaSpianamento()) return;

			// The dialog closes with OK only after CreaSpianamento has succeeded.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void m_btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void m_btnGetQuota_Click(object sender, EventArgs e)
		{
			CatturaQuota();
		}

		private void m_linkGetQuota_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			CatturaQuota();
		}

		private void CatturaQuota()
		{
			if (m_cmbModelli.SelectedItem == null)
			{
				MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgErrorModelSel);
				return;
			}

			List<AnpEntity> lstFaces3D;
			AnpModelMng.GetFaces3DFromModel(m_cmbModelli.SelectedItem as AnpModel, out lstFaces3D);

			Point3d ptPoint;
			// Any positive result from the point prompt leaves the elevation unchanged.
			if (AnpPromptMng.SelectPoint(out ptPoint, ZenriTra.Properties.AnpCustomResource.msgSelPoint) > 0)
				return;

			double dQuota = AnpFacesMng.FindElevation(lstFaces3D, ptPoint);
			// -9999 is the value that FindElevation returns for no elevation, and the field then
			// keeps its old value.
			if (dQuota == -9999)
				return;

			// The designer limits this control to between -100000 and 100000, and a value outside
			// that range throws when assigned.
			m_numQuotaBase.Value = (decimal)dQuota;
		}

		private bool CreaSpianamento()
		{
			// -----< Punti della polilinea di contorno >-----
			List<Point3d> lstPoints = AnpPolylineMng.GetPoints3DFromPolyline(m_cSpianamento.PolyId);
			if (lstPoints.Count == 0)
				return false;

			// When the first and last points are equal, the closing duplicate is dropped before
			// the points are passed on.
			if (lstPoints[0] == lstPoints[lstPoints.Count - 1])
				lstPoints.RemoveAt(lstPoints.Count - 1);

			// -----< Campionamento >-----
			string sName = m_txtName.Text;
			// The sampling step is fixed at 10 and does not come from any control.
			double dCamp = 10; 

			AnpModel cModel = m_cmbModelli.SelectedItem as AnpModel;
			m_cSpianamento.Name = sName;
			m_cSpianamento.Campionamento = dCamp;
			m_cSpianamento.ModelHandle = cModel.Handle;
			m_cSpianamento.SpianamentoOrizz = m_ckSpianOrizz.Checked;
			m_cSpianamento.QuotaBase = (double)m_numQuotaBase.Value;
			m_cSpianamento.IsInverse = false;
			m_cSpianamento.CreateSurfExtern = m_ckDrawSurfExt.Checked;

			// The fields above are already written when this question is asked, so answering No
			// keeps them changed in the object but creates nothing.
			if (m_ckSpianOrizz.Checked && m_cSpianamento.QuotaBase == 0)
				if (MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgQuotaBaseZero, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
					return false;

			List<AnpProgrAngle> lstAngles = new List<AnpProgrAngle>();
			// Rows are collected in list order, which is not sorted by progressive.
			foreach (ListViewItem cItem in m_cLVProgrAngle.Items)
			{
				AnpProgrAngle cAng = cItem.Tag as AnpProgrAngle;
				lstAngles.Add(cAng);
			}

			// A block is needed when creating, or when the stored block is gone.
			if (!m_bModify || m_cSpianamento.ObjectId.IsErased || !m_cSpianamento.ObjectId.IsValid)
			{
				// -----< Creazione Block >-----
				int nID = new Random().Next(10000000);
				ObjectId cBlockId = ObjectId.Null;
				long idBlock;

				// The block name adds the upper-cased name and a random number below 10000000, for
				// example "ANP_SBANCAMENTO_AREA1_42".
				AnpBlockMng.CreateBlock("ANP_SBANCAMENTO_" + m_cSpianamento.Name.ToUpper() + "_" + nID.ToString(),
										out cBlockId, out idBlock);
				m_cSpianamento.ObjectId = cBlockId;
			}

			AnpTerrainMng cTerrainMng = new();
			cTerrainMng.Spianamento(m_cSpianamento, lstPoints, cModel, lstAngles);

			// -----< Aggiunta XDATA >-----
			Program.AnpDocument.Database.SetXData(m_cSpianamento.ObjectId, AnpCommon.AppXDataName,
						  "ANP_SBANCAMENTO_ISMULTIANGLES", "1");

			string sAnglesList = "";
			foreach (AnpProgrAngle cAng in lstAngles)
			{
				// Each row is written as inf;sup;end;start followed by "@", so AngleInf 30,
				// AngleSup 45 and range 0 to 50 become "30;45;50;0@"; this order differs from the
				// columns, which show sup first.
				string sAngles = string.Format("{0};{1};{2};{3}", cAng.AngleInf, cAng.AngleSup, cAng.ProgEnd, cAng.ProgStart);
				sAnglesList += sAngles + "@";
			}
			Program.AnpDocument.Database.SetXData(m_cSpianamento.ObjectId, AnpCommon.AppXDataName,
				"ANP_SBANCAMENTO_PROGRANGLES", sAnglesList);


			// Refreshes the main palette so that it shows the saved result.
			Program.MainPalette.InitializeControl();
			return true;
		}

		private void m_cLVProgrAngle_DoubleClick(object sender, EventArgs e)
		{
			if (m_cLVProgrAngle.SelectedItems.Count == 0)
				return;

			ListViewItem cItem = m_cLVProgrAngle.SelectedItems[0];
            AnpSelSpianAngleDlg dlg = new AnpSelSpianAngleDlg(cItem.Tag as AnpProgrAngle);
			if(dlg.ShowDialog(this)==DialogResult.Cancel)
				return;
            AnpProgrAngle nuovoProg = dlg.ProgrAngles;

			// Only the two angle columns are rewritten here; the range text in the first column
			// stays as it was, while the Tag now holds the returned object.
			cItem.Tag = nuovoProg;
			cItem.SubItems[1].Text = nuovoProg.AngleSup.ToString();
			cItem.SubItems[2].Text = nuovoProg.AngleInf.ToString();
		}
	}
}
