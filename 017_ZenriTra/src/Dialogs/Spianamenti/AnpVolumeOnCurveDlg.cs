/*
 * Computes and records fill volumes for polylines grouped under a named category. A closed
 * polyline is used as a border. Polylines from every layer whose extents fall strictly inside the
 * border's extents are handed with it to AnpCurLivMngr, which computes the volume and then draws,
 * saves and labels the result. The category combo always ends with a "New..." entry that prompts
 * for a new name, and every action first rejects an empty category or "New...". Other buttons
 * total a category, build a report, relocate polylines, run the border logic for every polyline on
 * one layer, or delete one or all categories.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Windows;

using ZenriTra;
using ZenriTra.PaletteSet;

namespace ZenriTra.Dialogs.Spianamenti
{
	public class AnpVolumeOnCurveDlg : Form
	{
		#region Constructor
		/// <summary>
		/// Categories come from AnpCurLivMngr.LoadCats. If that fails, the combo holds only the
		/// "New..." entry, which is always appended last.
		/// </summary>
		public AnpVolumeOnCurveDlg()
		{
			InitializeComponent();

            //Carico le categorie
            AnpCurLivMngr pMngr = new AnpCurLivMngr();
            List<string> catList;
            if (pMngr.LoadCats(out catList))
            {
                //Carico le categorie nella combobox
                foreach (string cat in catList)
                {
                    m_cmbCategories.Items.Add(cat);
                }
            }
            m_cmbCategories.Items.Add("New...");
        }
        #endregion

        #region Functions
        /// <summary>
        /// Steps run in a fixed order: validate the border, filter candidate curves, set the
        /// border, tag the children, compute the volume, and only for a non-zero volume draw,
        /// update the label, save and label. An invalid border stops with a warning before anything
        /// is added to the manager.
        /// </summary>
        private void AnProcessPoly(List<ObjectId> cObjIdArrayTmp, string csCategory, Entity cEntityBorder)
        {
            ObjectId idBorder = cEntityBorder.ObjectId;

            //Verifico quanti punti della polyline
            List<Point3d> ptArray = AnpPolylineMng.GetPoints3DFromPolyline(cEntityBorder.ObjectId);
            if (ptArray.Count < 2)
            {
                AnpCommon.AnpMessageWarning("Invalid polyline!");
                return;
            }

            AnpCurLivMngr anpCurLivMngr = new AnpCurLivMngr();
            int ptCount = ptArray.Count;
            Point3d pt0 = ptArray[0];
            Point3d ptEnd = ptArray[ptCount-1];
            // Closure is judged by the first and last vertex only. With a first point at (0,0,0)
            // and a last at (0,0.0005,0) the gap is 0.0005, so the border counts as closed; a gap
            // of 0.002 triggers the warning.
            if (ptEnd.DistanceTo(pt0)>0.001)
            {
                AnpCommon.AnpMessageWarning("Please, select a closed polyline");
                return;
            }

            Extents3d extBorder = new Extents3d();
            anpCurLivMngr.GetPolyExtend(cEntityBorder, ref extBorder);

            foreach (ObjectId objId in cObjIdArrayTmp)
            {
                // The candidate list is built from every polyline in the drawing, so it also
                // contains the border itself.
                if (objId == idBorder)
                    continue;

                DBObject pObj = null;
                AnpPromptMng.GetEntityById(objId, out pObj);
                
                Curve curve = pObj as Curve;
                if (curve == null)
                    continue;

                //Verifico se è dentro il poligono
                Extents3d extCurve = curve.GeometricExtents;
                if (extCurve.MinPoint.X <= extBorder.MinPoint.X)
                    continue;
                if (extCurve.MinPoint.Y <= extBorder.MinPoint.Y)
                    continue;
                if (extCurve.MaxPoint.X >= extBorder.MaxPoint.X)
                    continue;
                if (extCurve.MaxPoint.Y >= extBorder.MaxPoint.Y)
                    continue;

                anpCurLivMngr.Add(curve);
            }

            // The border is set only after all child curves have been added, and before the
            // children are tagged and the volume is computed.
            anpCurLivMngr.SetBorder(cEntityBorder as Curve);

            anpCurLivMngr.AssignXDataToChild(csCategory);

            // Volume is rounded to one decimal. A raw 0.04 becomes 0.0 and returns here: nothing
            // is drawn, the label keeps its old text and the border gets no data, although
            // AssignXDataToChild has already run.
            double vol = Math.Round(anpCurLivMngr.Volume(),1);
            if (vol == 0)
                return;

            anpCurLivMngr.Draw(6);

            anpCurLivMngr.DrawBorder(2);

            m_lblVolumeTot.Text = "Volume:" + Convert.ToString(vol);

            //Salvo
            anpCurLivMngr.AssignXData(csCategory, vol);

            //Creo il label 
            anpCurLivMngr.DrawLabel(csCategory, vol);
        }

		#endregion
		#region Events
		/// <summary>
		/// The category is checked first so the drawing prompt never starts without a valid name.
		/// </summary>
		private void m_btnCalcVolume_Click(object sender, EventArgs e)
		{
            string csCategory = m_cmbCategories.Text;
            if (string.IsNullOrWhiteSpace(csCategory) || csCategory=="New...")
            {
                AnpCommon.AnpMessageWarning("Please, select a category");
                return;
            }

            // The dialog is hidden while the user picks in the drawing and shown again after. A
            // non-zero result from SelectEntity ends the handler without processing.
            this.Hide();
            Entity ent = null;
            int nRes = AnpPromptMng.SelectEntity(out ent,
                "LWPOLYLINE,POLYLINE",
                ZenriTra.Properties.AnpCustomResource.msgSelPolyCont,"");
            this.Show();
            if (nRes != 0)
                return;

            List<ObjectId> objIdArrayTmp = new List<ObjectId>();

            //Popolo la lista di tutte le linee
            List<AnpLayer> layerArray;
            AnpLayerMng.GetAllLayers(out layerArray);
            foreach (AnpLayer layer in layerArray)
            {
                Autodesk.AutoCAD.DatabaseServices.ObjectId[] curveIdArray;
                AnpLayerMng.GetEntIdArrayFromLayer(layer.Name, "LWPOLYLINE,POLYLINE", out curveIdArray);

                objIdArrayTmp.AddRange(curveIdArray);
            }

            AnProcessPoly(objIdArrayTmp, csCategory, ent);
		}
		#endregion

        /// <summary>
        /// Picking "New..." asks for a name and uppercases it. On cancel, "New..." stays selected,
        /// so the action buttons reject it until another entry is chosen. The name is added only to
        /// the combo; nothing in this handler stores it.
        /// </summary>
        private void m_cmbCategories_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_cmbCategories.Text == "New...")
            {
                AnpGetStringDlg dlg = new AnpGetStringDlg();
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;

                string newCat=dlg.GetValue();
                newCat=newCat.ToUpper();

                //Sostituisco o aggiungo
                int idx=m_cmbCategories.FindStringExact(newCat);
                // FindStringExact matches the first item whose whole text equals the name, ignoring
                // case. A name that already exists selects that item instead of adding.
                if (idx >= 0)
                {
                    //Lo seleziono
                    m_cmbCategories.SelectedIndex=idx;
                    // Setting SelectedIndex raises this handler again, but the text is no longer
                    // "New...", so the nested call does nothing.
                    return;
                }
                //New...
                idx = m_cmbCategories.FindString("New...");
                // The sentinel is removed and re-added after the new name so that "New..." stays
                // the last item.
                m_cmbCategories.Items.RemoveAt(idx);

                //Nuova categoria
                idx = m_cmbCategories.Items.Add(newCat);
                
                //Aggiungo di nuovo New...
                m_cmbCategories.Items.Add("New...");

                //Lo seleziono
                m_cmbCategories.SelectedIndex = idx;
            }
        }

        /// <summary>
        /// Asks the manager for the total of the chosen category. A false return shows a warning
        /// and leaves the label unchanged; otherwise the label shows the total rounded to one
        /// decimal.
        /// </summary>
        private void m_btnVolTotale_Click(object sender, EventArgs e)
        {
            string csCategory = m_cmbCategories.Text;
            if (string.IsNullOrWhiteSpace(csCategory) || csCategory == "New...")
            {
                AnpCommon.AnpMessageWarning("Please, select a category");
                return;
            }

            double volTot=0;
            AnpCurLivMngr pMngr=new AnpCurLivMngr();
            if (!pMngr.ProcessVolumeFromCategory(csCategory, out volTot))
            {
                AnpCommon.AnpMessageWarning("Error on Volume Calc");
                return;
            }

            double vol = Math.Round(volTot, 1);
            m_lblVolumeTot.Text = "Total Volume:" + Convert.ToString(vol);
        }

        private void m_btnCreateReport_Click(object sender, EventArgs e)
        {
            AnpCurLivMngr pMngr = new AnpCurLivMngr();
            if (!pMngr.CreateReport())
            {
                AnpCommon.AnpMessageWarning("Error on creating report");
                return;
            }
        }

        private void m_btnRelocate_Click(object sender, EventArgs e)
        {
            AnpCurLivMngr pMngr = new AnpCurLivMngr();
            // The count returned by RelocatePoly is only reported to the user.
            int numFixed=pMngr.RelocatePoly();

            AnpCommon.AnpMessageWarning("Relocated " + Convert.ToString(numFixed) + " entities");
        }

        /// <summary>
        /// The picked polyline serves only to find its layer. Every polyline on that layer is then
        /// processed as a border against candidates from all layers, so a border lying inside
        /// another border's extents also counts as that border's child.
        /// </summary>
        private void m_btnProcessFromLayer_Click(object sender, EventArgs e)
        {
            string csCategory = m_cmbCategories.Text;
            if (string.IsNullOrWhiteSpace(csCategory) || csCategory == "New...")
            {
                AnpCommon.AnpMessageWarning("Please, select a category");
                return;
            }

            this.Hide();
            Entity borderEntity = null;
            int nRes = AnpPromptMng.SelectEntity(out borderEntity,
                "LWPOLYLINE,POLYLINE",
                ZenriTra.Properties.AnpCustomResource.msgSelPolyCont, "");
            this.Show();
            if (nRes != 0)
                return;

            string sLayerName;
            AnpLayerMng.GetLayerByEntity(borderEntity.ObjectId, out sLayerName);

            ObjectId[] idArray;
            AnpLayerMng.GetEntIdArrayFromLayer(sLayerName, "LWPOLYLINE,POLYLINE", out idArray);

            List<ObjectId> objIdArrayTmp = new List<ObjectId>();

            //Popolo la lista di tutte le linee
            List<AnpLayer> layerArray;
            AnpLayerMng.GetAllLayers(out layerArray);
            foreach (AnpLayer layer in layerArray)
            {
                Autodesk.AutoCAD.DatabaseServices.ObjectId[] curveIdArray;
                AnpLayerMng.GetEntIdArrayFromLayer(layer.Name, "LWPOLYLINE,POLYLINE", out curveIdArray);

                objIdArrayTmp.AddRange(curveIdArray);
            }

            // Each border on the layer goes through the full AnProcessPoly path. The volume label
            // therefore ends up showing the last border with a non-zero volume.
            foreach (ObjectId idBorder in idArray)
            {
                DBObject obj;
                AnpPromptMng.GetEntityById(idBorder, out obj);

                AnProcessPoly(objIdArrayTmp, csCategory, obj as Entity);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            string csCategory = m_cmbCategories.Text;
            if (string.IsNullOrWhiteSpace(csCategory) || csCategory == "New...")
            {
                AnpCommon.AnpMessageWarning("Please, select a category");
                return;
            }

            DialogResult result = MessageBox.Show("Are you sure to delete the cat:" + csCategory + " ?",
                   "",
                   MessageBoxButtons.YesNo,
                   MessageBoxIcon.Warning);
            if (result == DialogResult.No)
                return;

            // With a DropDownList combo the text always matches the selected item, so removing
            // SelectedIndex removes the category that was checked above.
            int idx = m_cmbCategories.SelectedIndex;
            m_cmbCategories.Items.RemoveAt(idx);

            //Lo rimuovo da XML 
            AnpCurLivMngr anpCurLivMngr = new AnpCurLivMngr();
            anpCurLivMngr.RemoveCat(csCategory);
        }

        /// <summary>
        /// Asks for confirmation, then removes every category from the manager. The combo is reset
        /// to just "New...", entities on the AN_VOLUME_TEXT layer are cleared first, and then that
        /// layer is deleted.
        /// </summary>
        private void m_lblCategoria_DoubleClick(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show("Are you sure to delete all categories?",
                  "",
                  MessageBoxButtons.YesNo,
                  MessageBoxIcon.Warning);
            if (result == DialogResult.No)
                return;

            AnpCurLivMngr anpCurLivMngr = new AnpCurLivMngr();
            anpCurLivMngr.RemoveAllCat();

            //Elimino tutto dalla combo
            m_cmbCategories.Items.Clear();
            m_cmbCategories.Items.Add("New...");

            AnpLayerMng.Clear("AN_VOLUME_TEXT", true);
            AnpLayerMng.DeleteLayer("AN_VOLUME_TEXT");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The combo uses DropDownList style, so its text is always an existing item or empty. The
        /// Del button is wired to button1_Click and the category label's DoubleClick to the
        /// delete-all handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_cmbCategories = new System.Windows.Forms.ComboBox();
            this.m_lblCategoria = new System.Windows.Forms.Label();
            this.m_btnCalcVolume = new System.Windows.Forms.Button();
            this.m_lblVolumeTot = new System.Windows.Forms.Label();
            this.m_btnVolTotale = new System.Windows.Forms.Button();
            this.m_btnCreateReport = new System.Windows.Forms.Button();
            this.m_btnRelocate = new System.Windows.Forms.Button();
            this.m_btnProcessFromLayer = new System.Windows.Forms.Button();
            this.m_cBtnDeleteCat = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_cmbCategories
            // 
            this.m_cmbCategories.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbCategories.FormattingEnabled = true;
            this.m_cmbCategories.Location = new System.Drawing.Point(115, 26);
            this.m_cmbCategories.Name = "m_cmbCategories";
            this.m_cmbCategories.Size = new System.Drawing.Size(266, 21);
            this.m_cmbCategories.TabIndex = 200;
            this.m_cmbCategories.SelectedIndexChanged += new System.EventHandler(this.m_cmbCategories_SelectedIndexChanged);
            // 
            // m_lblCategoria
            // 
            this.m_lblCategoria.AutoSize = true;
            this.m_lblCategoria.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_lblCategoria.Location = new System.Drawing.Point(41, 29);
            this.m_lblCategoria.Name = "m_lblCategoria";
            this.m_lblCategoria.Size = new System.Drawing.Size(52, 13);
            this.m_lblCategoria.TabIndex = 199;
            this.m_lblCategoria.Text = "Category:";
            this.m_lblCategoria.DoubleClick += new System.EventHandler(this.m_lblCategoria_DoubleClick);
            // 
            // m_btnCalcVolume
            // 
            this.m_btnCalcVolume.Location = new System.Drawing.Point(115, 64);
            this.m_btnCalcVolume.Name = "m_btnCalcVolume";
            this.m_btnCalcVolume.Size = new System.Drawing.Size(151, 23);
            this.m_btnCalcVolume.TabIndex = 201;
            this.m_btnCalcVolume.Text = "Select Polyline...";
            this.m_btnCalcVolume.UseVisualStyleBackColor = true;
            this.m_btnCalcVolume.Click += new System.EventHandler(this.m_btnCalcVolume_Click);
            // 
            // m_lblVolumeTot
            // 
            this.m_lblVolumeTot.AutoSize = true;
            this.m_lblVolumeTot.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_lblVolumeTot.Location = new System.Drawing.Point(112, 110);
            this.m_lblVolumeTot.Name = "m_lblVolumeTot";
            this.m_lblVolumeTot.Size = new System.Drawing.Size(45, 13);
            this.m_lblVolumeTot.TabIndex = 202;
            this.m_lblVolumeTot.Text = "Volume:";
            // 
            // m_btnVolTotale
            // 
            this.m_btnVolTotale.Location = new System.Drawing.Point(115, 126);
            this.m_btnVolTotale.Name = "m_btnVolTotale";
            this.m_btnVolTotale.Size = new System.Drawing.Size(151, 23);
            this.m_btnVolTotale.TabIndex = 203;
            this.m_btnVolTotale.Text = "Calc Total Volume...";
            this.m_btnVolTotale.UseVisualStyleBackColor = true;
            this.m_btnVolTotale.Click += new System.EventHandler(this.m_btnVolTotale_Click);
            // 
            // m_btnCreateReport
            // 
            this.m_btnCreateReport.Location = new System.Drawing.Point(115, 164);
            this.m_btnCreateReport.Name = "m_btnCreateReport";
            this.m_btnCreateReport.Size = new System.Drawing.Size(151, 23);
            this.m_btnCreateReport.TabIndex = 204;
            this.m_btnCreateReport.Text = "Create Report";
            this.m_btnCreateReport.UseVisualStyleBackColor = true;
            this.m_btnCreateReport.Click += new System.EventHandler(this.m_btnCreateReport_Click);
            // 
            // m_btnRelocate
            // 
            this.m_btnRelocate.Location = new System.Drawing.Point(303, 126);
            this.m_btnRelocate.Name = "m_btnRelocate";
            this.m_btnRelocate.Size = new System.Drawing.Size(127, 23);
            this.m_btnRelocate.TabIndex = 205;
            this.m_btnRelocate.Text = "Relocate Open Poly";
            this.m_btnRelocate.UseVisualStyleBackColor = true;
            this.m_btnRelocate.Click += new System.EventHandler(this.m_btnRelocate_Click);
            // 
            // m_btnProcessFromLayer
            // 
            this.m_btnProcessFromLayer.Location = new System.Drawing.Point(303, 164);
            this.m_btnProcessFromLayer.Name = "m_btnProcessFromLayer";
            this.m_btnProcessFromLayer.Size = new System.Drawing.Size(127, 23);
            this.m_btnProcessFromLayer.TabIndex = 206;
            this.m_btnProcessFromLayer.Text = "Process from Layer";
            this.m_btnProcessFromLayer.UseVisualStyleBackColor = true;
            this.m_btnProcessFromLayer.Click += new System.EventHandler(this.m_btnProcessFromLayer_Click);
            // 
            // m_cBtnDeleteCat
            // 
            this.m_cBtnDeleteCat.Location = new System.Drawing.Point(387, 26);
            this.m_cBtnDeleteCat.Name = "m_cBtnDeleteCat";
            this.m_cBtnDeleteCat.Size = new System.Drawing.Size(43, 23);
            this.m_cBtnDeleteCat.TabIndex = 207;
            this.m_cBtnDeleteCat.Text = "Del";
            this.m_cBtnDeleteCat.UseVisualStyleBackColor = true;
            this.m_cBtnDeleteCat.Click += new System.EventHandler(this.button1_Click);
            // 
            // AnpVolumeOnCurveDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(445, 215);
            this.Controls.Add(this.m_cBtnDeleteCat);
            this.Controls.Add(this.m_btnProcessFromLayer);
            this.Controls.Add(this.m_btnRelocate);
            this.Controls.Add(this.m_btnCreateReport);
            this.Controls.Add(this.m_btnVolTotale);
            this.Controls.Add(this.m_lblVolumeTot);
            this.Controls.Add(this.m_btnCalcVolume);
            this.Controls.Add(this.m_cmbCategories);
            this.Controls.Add(this.m_lblCategoria);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpVolumeOnCurveDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Analist - Volume on Curves v1.7";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Designer fields; each control here is created in InitializeComponent and added to
        /// Controls there.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox m_cmbCategories;
        private System.Windows.Forms.Label m_lblCategoria;
        private System.Windows.Forms.Button m_btnCalcVolume;
        private System.Windows.Forms.Label m_lblVolumeTot;
        private System.Windows.Forms.Button m_btnVolTotale;
        private System.Windows.Forms.Button m_btnCreateReport;
        private System.Windows.Forms.Button m_btnRelocate;
        private System.Windows.Forms.Button m_btnProcessFromLayer;
        private System.Windows.Forms.Button m_cBtnDeleteCat;
        #endregion
	}

}
