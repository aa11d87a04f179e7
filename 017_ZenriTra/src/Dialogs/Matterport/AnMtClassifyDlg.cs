/*
 * Lets the user pick one value per tag category and returns the chosen pairs as a string. The
 * constructor loads the categories into MtMngr, builds three grid columns and fills one row per
 * category, preselecting values parsed from an incoming "TAG,VAL;TAG,VAL" string. Adding, editing
 * and removing rows go through MtMngr as well as the grid, so both stay in step. On OK, checked
 * rows that have a value are joined into OutPut in the same format. An optional height field
 * appears only after SetH, and its button can read a height from a point picked in the drawing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Geometry;
using System.IO;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.ApplicationServices;

using ZenriTra.Class.Matterport;

namespace ZenriTra.Dialogs.Matterport
{
	public partial class AnMtClassifyDlg : Form
	{
		private ObjectId			cCloudId;
		private string				m_csFileName;
		private string				FileRid;
        /// <summary>
        /// Stays empty until OK succeeds, then holds the "TAG,VAL;TAG,VAL" pairs built in
        /// btnOk_Click.
        /// </summary>
        public  string              OutPut			= string.Empty;
		private int					FactorSimply	= 1000;
		private AnMtClassifyMngr	MtMngr			= new AnMtClassifyMngr();

		public AnMtClassifyDlg(string csVal)
		{
			InitializeComponent();
			
			// H Geom
			HGeom.Visible = false;
			// The height controls stay hidden unless a caller shows them through SetH.
			HLabel.Visible = false;
			BtnGetH.Visible = false;
			FactorSimply = 1000;

			// Must run before PopulateGrid, which builds one row per entry in MtMngr.Items.
			MtMngr.Init();

			// Populate gridView
			InitGrid();
			// InitGrid has to come first, because PopulateGrid casts cell 1 to a combo box cell,
			// which exists only once the VAL column is added.
			PopulateGrid(csVal);

			// These handlers are attached after the grid is filled, so events raised while
			// populating do not reach them.
			cDataGridView.DataError += new DataGridViewDataErrorEventHandler(CDataGridView_DataError);
			cDataGridView.CellClick += new DataGridViewCellEventHandler(CDataGridView_CellClick);
		}

		/// <summary>
		/// Clicking a row header (column -1, any real row) opens AnMtTagDlg on that category. On OK
		/// it renames the row, updates the manager and rebuilds the value list.
		/// </summary>
		private void CDataGridView_CellClick(object sender, DataGridViewCellEventArgs e) 
		{
			int c = e.ColumnIndex;
			int r = e.RowIndex;

			if (c == -1 && r != -1) 
			{
				// TAG
				string 		CDataTag	= cDataGridView[0, r].ToString();
				List<string> CTags		= new List<string>();
				// The item is looked up by the row's tag name, so grid sorting does not matter.
				// This relies on tag names being unique.
				AnMtClassifyObj CItem = MtMngr.Items.First(i => i.Name == (string)cDataGridView[0, r].Value);

				// Open dlg
				var op    = new AnMtTagDlg();
				op.TagList			= CItem.Value;
				op.DataTag			= CItem.Name;
				op.Create();

				if (op.ShowDialog() != DialogResult.OK) {
					return;
				}

				// Do Update
				DataGridViewRow newRow = cDataGridView.Rows[r];
				newRow.Cells[0].Value  = op.DataTag;

				AnMtClassifyObj item = new AnMtClassifyObj();
				item.Name = op.DataTag;
	
				foreach (string s in op.TagList) {
					item.Value.Add(s);
				}
				MtMngr.Update(item);

				// Combobox
				DataGridViewComboBoxCell comboCell	= new DataGridViewComboBoxCell();
				
				// A fresh combo cell has no value, so any value chosen earlier for this row is
				// cleared.
				newRow.Cells[1] = comboCell;
				comboCell.Items.Clear();
				foreach (string s in op.TagList) {
					comboCell.Items.Add(s);
				}

				// complete
				cDataGridView.EndEdit();
				cDataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
			}
		}

		/// <summary>
		/// Every data error shows its context; only a ConstraintException is absorbed, by marking
		/// the row and cell with error text.
		/// </summary>
		private void CDataGridView_DataError(object sender, DataGridViewDataErrorEventArgs anError){
			
			MessageBox.Show("Error happened " + anError.Context.ToString());
			if (anError.Context == DataGridViewDataErrorContexts.Commit){
				MessageBox.Show("Commit error");
			}
			if (anError.Context == DataGridViewDataErrorContexts.CurrentCellChange){
				MessageBox.Show("Cell change");
			}
			if (anError.Context == DataGridViewDataErrorContexts.Parsing){
				MessageBox.Show("parsing error");
			}
			if (anError.Context == DataGridViewDataErrorContexts.LeaveControl){
				MessageBox.Show("leave control error");
			}

			if ((anError.Exception) is ConstraintException)
			{
				DataGridView view = (DataGridView)sender;
				view.Rows[anError.RowIndex].ErrorText = "an error";
				view.Rows[anError.RowIndex].Cells[anError.ColumnIndex].ErrorText = "an error";
				anError.ThrowException = false;
			}
		}

		/// <summary>
		/// Example: "A,x;B,y;C;D,1,2" gives {A:x, B:y}; parts that do not split into exactly two
		/// fields are skipped. A tag repeated in the string makes Dictionary.Add throw.
		/// </summary>
		private void PopulateGrid(string csDataTAG)
		{
			Dictionary<string, string> dataObjList	= new Dictionary<string, string>();

			// Load csDataTAG DATA
			if (!string.IsNullOrEmpty(csDataTAG)) {

				string[] vals	= csDataTAG.Split(new string[] { ";" }, StringSplitOptions.None);
				foreach (string s in vals) {

					string[] d	  = s.Split(new string[] { "," }, StringSplitOptions.None);
				    if (d != null && d.Count() == 2) {
						dataObjList.Add(d[0], d[1]);
					}
				}
			}

			// Populate gridview
			int iRow = 0;
			foreach (AnMtClassifyObj item in MtMngr.Items) {

				DataGridViewRow newRow = new DataGridViewRow();
				cDataGridView.Rows.Add(newRow);
				// iRow matches the new row's index only because the grid starts with no rows and
				// rows are added in order.
				cDataGridView[0, iRow].Value = item.Name;

				DataGridViewComboBoxCell comboCell	= newRow.Cells[1] as DataGridViewComboBoxCell;
				
                foreach (string s in item.Value) {
					comboCell.Items.Add(s);
                }

				if (dataObjList.ContainsKey(item.Name)) {

					string csVal;
					if (dataObjList.TryGetValue(item.Name, out csVal)) {

						// A row named in the input gets its value preselected and its SET box
						// checked; other rows stay empty and unchecked.
						comboCell.Value = csVal;
						cDataGridView[2, iRow].Value = true;
					}
                }

				iRow ++;
            }
		}

		private void InitGrid() {

			// Other methods address cells by position: 0 is TAG, 1 is VAL and 2 is SET. Since
			// users cannot add rows, Rows.Count counts only real categories.
			cDataGridView.AutoGenerateColumns	= false;
			cDataGridView.AllowUserToAddRows	= false;
			cDataGridView.AllowUserToResizeRows = false;

			// TAG
			var columnTAG = new DataGridViewTextBoxColumn() {
				Name			= "TAG",
				HeaderText		= "TAG",
				DataPropertyName= "TAG",
				Width			= 50,
				ReadOnly		= true
			};

			columnTAG.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
			cDataGridView.Columns.Add(columnTAG);

			// VALUE
			DataGridViewComboBoxColumn comboBoxColumn = new DataGridViewComboBoxColumn();
			comboBoxColumn.DataPropertyName		= "VAL";
			comboBoxColumn.HeaderText			= "VAL";
			comboBoxColumn.Width				= 100;
			comboBoxColumn.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
			cDataGridView.Columns.Add(comboBoxColumn);

			// Checkbox
			var columnCheck = new DataGridViewCheckBoxColumn {
				Name				= "SET",
				HeaderText			= "SET",
				Width				= 50,
				ReadOnly			= false,
				DataPropertyName	= "SET",
				FillWeight			= 10,
			};

			columnCheck.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
			cDataGridView.Columns.Add(columnCheck);
		}

		/// <summary>
		/// A new category from AnMtTagDlg is added to the grid and to MtMngr, then saved. If the
		/// save fails, only a message is written and the row remains.
		/// </summary>
		private void btnClassify_Click(object sender, EventArgs e) {

			var op			= new AnMtTagDlg();
			op.Create();

			if (op.ShowDialog() != DialogResult.OK) {
				return;
			}

			AnMtClassifyObj item = new AnMtClassifyObj();

			// Add to GRID
			DataGridViewRow newRow		= new DataGridViewRow();
			int row						= cDataGridView.Rows.Add(newRow);
			cDataGridView[0, row].Value = op.DataTag;
			item.Name					= op.DataTag;

			// Combobox
			DataGridViewComboBoxCell comboCell	= newRow.Cells[1] as DataGridViewComboBoxCell;

			foreach (string s in op.TagList) {
				comboCell.Items.Add(s);
				item.Value.Add(s);
            }
			MtMngr.Items.Add(item);

			// Bufer
			cDataGridView.EndEdit();
			cDataGridView.EditMode = DataGridViewEditMode.EditOnEnter;

			// Save file
			if (!MtMngr.DoSave()) {

				AnpPromptMng.WriteMessage("\nFailed save categories.");
			}
		}

		private void btnMinusTag_Click(object sender, EventArgs e) {

			DataGridViewRow aRow = cDataGridView.CurrentRow;

			if (aRow == null) {
				MessageBox.Show("Please, select row to delete");
				return;
			}

			if (MessageBox.Show("Are you shure to delete the row?", string.Empty, MessageBoxButtons.OKCancel) != DialogResult.OK)
			{
				return;
			}

			// The grid row is removed even if the manager could not remove the item.
			if (!MtMngr.RemoveItem((string)aRow.Cells[0].Value)) {

				AnpPromptMng.WriteMessage("\nFailed RemoveItem.");
			}

			cDataGridView.Rows.Remove(aRow);
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// DialogResult None cancels the OK that the designer sets on btnOk, so the dialog
			// stays open.
			if (cDataGridView.Rows.Count == 0) {

				MessageBox.Show("There are no TAGS");
				this.DialogResult = DialogResult.None;
				return;
            }

			string csTAG			= string.Empty;
			string csVal			= string.Empty;

			foreach (DataGridViewRow newRow in cDataGridView.Rows) {

				object value = newRow.Cells[2].Value;

				// A row counts only if SET is checked, TAG is not null and VAL is not empty.
				// Example: A=x checked, B unchecked, C=z checked gives "A,x;C,z".
				if (value is null || !(bool)value)
				{
					// NOT SELECTED
					continue;
				}

				value = newRow.Cells[0].Value;
				if (value is null)
				{
					continue;
				}

				csTAG = (string)value;

				value = newRow.Cells[1].Value;
				if (value is null || string.IsNullOrEmpty((string)value))
				{
					continue;
				}

				csVal = (string)value;

				// dictionary
				if (string.IsNullOrEmpty(OutPut)) {

					OutPut = csTAG + "," + csVal;

                } else {

					OutPut = string.Format("{0};{1},{2}", OutPut, csTAG, csVal);
				}
            }

			this.DialogResult = DialogResult.OK;
		}

		internal double GetH() {

			return Convert.ToDouble(HGeom.Value);
		}

		internal void SetH(double dH) {

			// Maximum is raised first so that setting a value above the old maximum does not
			// throw.
			HGeom.Maximum = Math.Max(HGeom.Maximum, Convert.ToDecimal(dH));
			HGeom.Value = Convert.ToDecimal(dH);

			HGeom.Visible = true;
			HLabel.Visible = true;
			BtnGetH.Visible = true;
		}

		/// <summary>
		/// Hides the dialog while a point is picked. When shown modally it is hidden through the
		/// editor, otherwise by Hide and Show.
		/// </summary>
		private void BtnGetH_Click(object sender, EventArgs e)
		{
			// Hide
			var ui = Modal ? Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor.StartUserInteraction(this) : null;
			if (ui == null) {
				Hide();
			}

			// Get min H
			Point3d pkElemRes;
			AnpPromptMng.SelectPoint(out pkElemRes, Properties.AnpCustomResource.msgSelect);
			// Only a positive Z updates the height; a point at or below zero leaves the field
			// unchanged.
			if (pkElemRes.Z > 0) {
				SetH(pkElemRes.Z);
			}

			// show
			if (ui != null) {
				ui.Dispose();
			} else {
				Show();
			}
		}
	}
}
