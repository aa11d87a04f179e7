/*
 * Lets the user edit a profile's points in a grid and redraw the profile from them. The grid is
 * bound directly to the point list passed in, so adding, inserting or deleting rows changes the
 * caller's list; after each change the points are renumbered from 1 and the grid is rebound.
 * Drawing first checks whether any point has a projection elevation. If one does, missing
 * elevations are filled in by linear interpolation along X. The points are then passed to
 * AnpProfileMng and the drawing is regenerated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    public class AnpProfileModProgrDlg : AnpBaseDlg

    {
        /// <summary>
        /// Profile being edited; its PlotPoint is the insertion point for drawing, and the object
        /// itself goes to the profile manager.
        /// </summary>
        AnpProfile m_cProfile = null;
        /// <summary>
        /// Same list object the caller passed, not a copy: the grid binds to it, and every add,
        /// insert, delete, rename and interpolated elevation lands in the caller's list.
        /// </summary>
        List<AnpPoint> m_cPointsProfile = null;

        private IContainer components = null;
        private DataGridView m_dgProgressive;
        private Label m_lblTitolo;
        private LinkLabel m_linkModifyPoint;
        private LinkLabel m_linkDelPoint;
        private LinkLabel m_linkAddPoint;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn Column3;
        private DataGridViewTextBoxColumn Column4;

        public AnpProfileModProgrDlg(AnpProfile cProfile, List<AnpPoint> cPointsProfile)
        {
            InitializeComponent();

            m_cProfile = cProfile;
            m_cPointsProfile = cPointsProfile;

            // Only the four designer columns, mapped by DataPropertyName to Name, X, Z and
            // QuotaProj, are shown; no extra columns are generated from AnpPoint properties.
            m_dgProgressive.AutoGenerateColumns = false;
        }

        private void AnpProfileModProgrDlg_Load(object sender, EventArgs e)

        {
            InitGriglia();

        }

        /// <summary>
        /// Rebinds the grid to the point list; when the list is empty the grid is left with no data
        /// source.
        /// </summary>
        private void InitGriglia()

        {
            // Clearing the source first makes the grid rebuild its rows, because the list object
            // it would be given again is the same one.
            this.m_dgProgressive.DataSource = null;

            if (m_cPointsProfile.Count > 0)
            {
                this.m_dgProgressive.DataSource = m_cPointsProfile;
            }

            m_dgProgressive.Refresh();
        }

        /// <summary>
        /// Draws without closing, then rebinds so interpolated elevations written by DrawProfile
        /// appear in the grid.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)

        {
            this.DrawProfile();
            InitGriglia();
        }

        /// <summary>
        /// Same drawing as the OK button, but closes the dialog afterwards.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            DrawProfile();

            this.Close();
        }

        /// <summary>
        /// Disegna il profilo in base alla lista dei punti
        /// </summary>
        private void DrawProfile()

        {
            // True as soon as one point has a projection elevation other than 0; then
            // interpolation runs and the flag is passed on to the drawing call.
            Boolean bConQuoteProiezione = false;

            foreach (AnpPoint cPointProfile in m_cPointsProfile)
            {
                if (cPointProfile.QuotaProj != 0)
                {
                    bConQuoteProiezione = true;
                    break;
                }
            }

            // Si calcolano in automatico le quote dei punti di proiezione
            if (bConQuoteProiezione == true)
            {
                CalculateQuoteProj();
            }

            // Funzione per disegnare il profilo
            AnpProfileMng cProfileMng = new AnpProfileMng();

            // PlotPoint is passed both as the start point and inside the profile object itself.
            Point3d iniPoint = m_cProfile.PlotPoint;
            cProfileMng.DrawProfileFromPoly3d(m_cProfile,

                                              iniPoint,
                                              m_cPointsProfile,
                                              bConQuoteProiezione,
                                              false, false, Point3d.Origin);

            AnpPromptMng.Regen();

        }

        /// <summary>
        /// Calcola le quote di proiezione in automatico per i punti che hanno quota uguale a 0
        /// </summary>
        private void CalculateQuoteProj()

        {
            // Walks the list in spans between consecutive anchor points, those whose elevation
            // rounded to 3 decimals is not 0. It overwrites the points strictly between each pair.
            // Points before the first anchor or after the last one are not changed.
            int iAppPosPointWithQuote = -1;
            int iAppPosPoint = -1;
            AnpPoint cAppPoint;
            double dAppCota;

            Boolean bThereIsPoint = false;
            Boolean bThereIsPointWithQuote = false;

            while (true)
            {
                bThereIsPoint = false;

                for (int iIndex = (iAppPosPointWithQuote + 1); iIndex < m_cPointsProfile.Count; iIndex++)
                {
                    cAppPoint = m_cPointsProfile[iIndex];

                    // An elevation such as 0.0004 rounds to 0, so it counts as missing and can be
                    // overwritten by interpolation.
                    dAppCota = Math.Round(cAppPoint.QuotaProj, 3);
                    if (dAppCota == 0)
                    {
                        continue;
                    }

                    // Punto con quota
                    if (bThereIsPointWithQuote == false)
                    {
                        if (cAppPoint.QuotaProj != 0)
                        {
                            bThereIsPointWithQuote = true;
                            iAppPosPointWithQuote = iIndex;
                            continue;
                        }
                    }

                    // Punto di appoggio
                    else if (bThereIsPoint == false)
                    {
                        if (cAppPoint.QuotaProj != 0)
                        {
                            bThereIsPoint = false;
                            iAppPosPoint = iIndex;
                            break;
                        }
                    }
                }

                // Ends when no first anchor was ever found, or when no further anchor follows the
                // current one.
                if ((iAppPosPointWithQuote == -1) || (iAppPosPoint == -1))
                {
                    break;
                }

                // Affo del calcolo delle quote di proiezione
                double dQuota = m_cPointsProfile[iAppPosPoint].QuotaProj - m_cPointsProfile[iAppPosPointWithQuote].QuotaProj;
                double dDistance = m_cPointsProfile[iAppPosPoint].X - m_cPointsProfile[iAppPosPointWithQuote].X;
                // Slope along X. Example: anchors at X=0 with 5 and X=20 with 9 give 4/20=0.2, so
                // a point at X=10 receives 5+10*0.2=7.
                double dAngolo = dQuota / dDistance;

                for (int iIndex = (iAppPosPointWithQuote + 1); iIndex < iAppPosPoint; iIndex++)
                {
                    AnpPoint cPointToModify = m_cPointsProfile[iIndex];

                    dDistance = cPointToModify.X - m_cPointsProfile[iAppPosPointWithQuote].X;
                    cPointToModify.QuotaProj = m_cPointsProfile[iAppPosPointWithQuote].QuotaProj + (dDistance * dAngolo);

                    // Writing the element back keeps the change even if AnpPoint is a value type.
                    m_cPointsProfile[iIndex] = cPointToModify;
                }

                // Memorizzazione per il prossimo calcolo
                iAppPosPointWithQuote = iAppPosPoint;
                iAppPosPoint = -1;
            }
        }

        private void m_linkAddPoint_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)

        {
            // Z inizializzata a 0
            Point3d cMinPoint = Point3d.Origin;
            // A new point copies the last point's coordinates, or the origin when the list is
            // empty.
            int iIndexLastPoint = m_cPointsProfile.Count - 1;
            if (iIndexLastPoint >= 0)
            {
                cMinPoint = m_cPointsProfile[iIndexLastPoint].Point;
            }

            // The name given here is replaced by RinumPoints right after.
            m_cPointsProfile.Add(new AnpPoint((++iIndexLastPoint).ToString(), cMinPoint, AnpPointType.PROFILEPOINT));
            this.RinumPoints();
            this.InitGriglia();
        }

        private void m_linkDelPoint_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)

        {
            if (this.m_dgProgressive.SelectedRows.Count == 0)
            {
                return;
            }

            // Messaggio di conferma
            if (MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgSureDelPointsSel,
                                "",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            int iCount = this.m_dgProgressive.SelectedRows.Count;

            // Bound items are gathered before anything is removed, so the list changes only after
            // all selected rows have been read.
            List<AnpPoint> cLst = new List<AnpPoint>();

            for (int iIndex = 0; iIndex < iCount; iIndex++)
            {
                AnpPoint cRowSel = this.m_dgProgressive.SelectedRows[iIndex].DataBoundItem as AnpPoint;
                cLst.Add(cRowSel);
            }

            foreach (AnpPoint cRowSel in cLst)
            {
                m_cPointsProfile.Remove(cRowSel);
            }

            RinumPoints();
            this.InitGriglia();
        }

        private void m_linkModifyPoint_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)

        {
            if (this.m_dgProgressive.SelectedRows.Count == 0)
            {
                return;
            }

            // Despite its name, this handler inserts a new point before the first selected row
            // instead of editing it.
            int iIndex = this.m_dgProgressive.SelectedRows[0].Index;

            // Z inizializzata a 0
            Point3d cMinPoint = Point3d.Origin;
            if (iIndex > 0)
            {
                // The new point copies the selected point's coordinates; at row 0 it starts at the
                // origin.
                cMinPoint = m_cPointsProfile[iIndex].Point;
            }

            // After insertion the new point occupies iIndex, so reselecting that row after
            // rebinding selects it.
            m_cPointsProfile.Insert(iIndex, new AnpPoint(iIndex.ToString(), cMinPoint, AnpPointType.PROFILEPOINT));

            this.RinumPoints();
            this.InitGriglia();

            // Riseleziona nuova riga
            this.m_dgProgressive.Rows[iIndex].Selected = true;
        }

        /// <summary>
        /// Names every point by its 1-based position, so names stay in sequence after adds, inserts
        /// and deletes.
        /// </summary>
        private void RinumPoints()

        {
            for (int iIndex = 0; iIndex < m_cPointsProfile.Count; iIndex++)
            {
                AnpPoint cPointAppo = m_cPointsProfile[iIndex];
                cPointAppo.Name = (iIndex + 1).ToString();

                m_cPointsProfile[iIndex] = cPointAppo;
            }
        }

        /// <summary>
        /// Having this handler attached stops the grid from showing its default error dialog when a
        /// cell value cannot be parsed or committed.
        /// </summary>
        private void m_dgProgressive_DataError(object sender, DataGridViewDataErrorEventArgs anError)
        {
             anError.Cancel = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The Name column is read-only, and X, Z and QuotaProj are
        /// right-aligned with three decimals. Only OK and the second button are wired to drawing;
        /// Cancel carries DialogResult.Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            Button m_btnOk;
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpProfileModProgrDlg));
            Button m_btnCancel;
            Button button1;
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            this.m_dgProgressive = new DataGridView();
            this.Column1 = new DataGridViewTextBoxColumn();
            this.Column2 = new DataGridViewTextBoxColumn();
            this.Column3 = new DataGridViewTextBoxColumn();
            this.Column4 = new DataGridViewTextBoxColumn();
            this.m_lblTitolo = new Label();
            this.m_linkModifyPoint = new LinkLabel();
            this.m_linkDelPoint = new LinkLabel();
            this.m_linkAddPoint = new LinkLabel();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            m_btnOk = new Button();
            m_btnCancel = new Button();
            button1 = new Button();
            ((ISupportInitialize)(this.m_dgProgressive)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnCancel.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            resources.ApplyResources(button1, "button1");
            button1.ForeColor = Color.FromArgb(77, 77, 77);
            button1.Name = "button1";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(this.button1_Click);
            // 
            // m_dgProgressive
            // 
            this.m_dgProgressive.BackgroundColor = Color.White;
            this.m_dgProgressive.BorderStyle = BorderStyle.Fixed3D;
            this.m_dgProgressive.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Sunken;
            this.m_dgProgressive.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dgProgressive.Columns.AddRange(new DataGridViewColumn[] {
                this.Column1,
                this.Column2,
                this.Column3,
                this.Column4});
            resources.ApplyResources(this.m_dgProgressive, "m_dgProgressive");
            this.m_dgProgressive.Name = "m_dgProgressive";
            this.m_dgProgressive.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Sunken;
            this.m_dgProgressive.ShowCellErrors = false;
            this.m_dgProgressive.ShowRowErrors = false;
            this.m_dgProgressive.DataError += new DataGridViewDataErrorEventHandler(this.m_dgProgressive_DataError);
            // 
            // Column1
            // 
            this.Column1.DataPropertyName = "Name";
            this.Column1.FillWeight = 90F;
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            // 
            // Column2
            // 
            this.Column2.DataPropertyName = "X";
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle1.Format = "N3";
            this.Column2.DefaultCellStyle = dataGridViewCellStyle1;
            this.Column2.FillWeight = 110F;
            resources.ApplyResources(this.Column2, "Column2");
            this.Column2.Name = "Column2";
            this.Column2.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Column3
            // 
            this.Column3.DataPropertyName = "Z";
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle2.Format = "N3";
            this.Column3.DefaultCellStyle = dataGridViewCellStyle2;
            this.Column3.FillWeight = 110F;
            resources.ApplyResources(this.Column3, "Column3");
            this.Column3.Name = "Column3";
            this.Column3.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Column4
            // 
            this.Column4.DataPropertyName = "QuotaProj";
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle3.Format = "N3";
            dataGridViewCellStyle3.NullValue = null;
            this.Column4.DefaultCellStyle = dataGridViewCellStyle3;
            this.Column4.FillWeight = 110F;
            resources.ApplyResources(this.Column4, "Column4");
            this.Column4.Name = "Column4";
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_linkModifyPoint
            // 
            resources.ApplyResources(this.m_linkModifyPoint, "m_linkModifyPoint");
            this.m_linkModifyPoint.LinkColor = Color.FromArgb(39, 91, 177);
            this.m_linkModifyPoint.Name = "m_linkModifyPoint";
            this.m_linkModifyPoint.TabStop = true;
            this.m_linkModifyPoint.LinkClicked += new LinkLabelLinkClickedEventHandler(this.m_linkModifyPoint_LinkClicked);
            // 
            // m_linkDelPoint
            // 
            resources.ApplyResources(this.m_linkDelPoint, "m_linkDelPoint");
            this.m_linkDelPoint.LinkColor = Color.FromArgb(39, 91, 177);
            this.m_linkDelPoint.Name = "m_linkDelPoint";
            this.m_linkDelPoint.TabStop = true;
            this.m_linkDelPoint.LinkClicked += new LinkLabelLinkClickedEventHandler(this.m_linkDelPoint_LinkClicked);
            // 
            // m_linkAddPoint
            // 
            resources.ApplyResources(this.m_linkAddPoint, "m_linkAddPoint");
            this.m_linkAddPoint.LinkColor = Color.FromArgb(39, 91, 177);
            this.m_linkAddPoint.Name = "m_linkAddPoint";
            this.m_linkAddPoint.TabStop = true;
            this.m_linkAddPoint.LinkClicked += new LinkLabelLinkClickedEventHandler(this.m_linkAddPoint_LinkClicked);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "Name";
            this.dataGridViewTextBoxColumn1.FillWeight = 110F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "X";
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle4.Format = "N3";
            this.dataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewTextBoxColumn2.FillWeight = 160F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.DataPropertyName = "Z";
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle5.Format = "N3";
            this.dataGridViewTextBoxColumn3.DefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridViewTextBoxColumn3.FillWeight = 160F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // AnpProfileModProgrDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_linkModifyPoint);
            this.Controls.Add(this.m_linkDelPoint);
            this.Controls.Add(this.m_linkAddPoint);
            this.Controls.Add(button1);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_dgProgressive);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpProfileModProgrDlg";
            this.Load += new EventHandler(this.AnpProfileModProgrDlg_Load);
            ((ISupportInitialize)(this.m_dgProgressive)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

}
