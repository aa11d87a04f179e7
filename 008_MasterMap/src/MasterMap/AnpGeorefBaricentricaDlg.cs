/*
 * Shows pairs of source and target points used to georeference a block, lets the user pick more
 * pairs in the drawing, choose which pairs count, delete pairs, and recompute the transform. Each
 * row of the point list keeps its AnpPairPoints in the item's Tag, and the row checkbox is the
 * live "use this pair" flag; every handler reads pairs back through the Tag. Georeferenza copies
 * the checkboxes into the pairs, hands all pairs and the block id to
 * AnGeorefImageMng.Georeferenza, and SetGrigliaResult shows per-point residuals, mean distance,
 * angle and scale. Cancel writes each pair's state into XData before closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace MasterMap
{
    public partial class AnpGeorefBaricentricaDlg : AnBaseDlg
    {
        /// <summary>
        /// Block that receives the transform; passed unchanged to AnGeorefImageMng.Georeferenza on
        /// every recompute.
        /// </summary>
        private ObjectId m_cBlockId;
        /// <summary>
        /// Point list, sorted ascending by name as text, so "10" comes before "2".
        /// </summary>
        private ListView m_cLVPoints;
        private ColumnHeader m_cColNomeEntita;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader1;
        /// <summary>
        /// Residual report, cleared and rebuilt on every SetGrigliaResult call.
        /// </summary>
        private ListView m_lvReport;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader6;
        private ColumnHeader columnHeader7;
        private ColumnHeader columnHeader8;
        private ColumnHeader columnHeader9;
        private ColumnHeader columnHeader10;
        private TextBox m_txtScala;
        private Label label3;
        private TextBox m_txtScartoMedio;
        private Label label2;
        private TextBox m_txtAngolo;
        private Label label1;
        private GroupBox groupBox1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem m_mnuDelPoint;
        private Button m_btnGetPoints;
        private Button m_btnReset;
        private Button m_btnGeoref;
        private IContainer components = null;

        /// <summary>
        /// Every pair is listed, but only checked pairs feed the first report, alongside the angle
        /// and scale supplied by the caller; nothing is recomputed here.
        /// </summary>
        public AnpGeorefBaricentricaDlg(ObjectId cBlockId, List<AnpPairPoints> cPairPoints, double dRotoAngolo, double dRotoScala)
        {
            InitializeComponent();

            m_cBlockId = cBlockId;

            List<AnpPoint> cPointsFromList = new List<AnpPoint>();
            List<AnpPoint> cPointsToList = new List<AnpPoint>();
            foreach (AnpPairPoints cPrsPoint in cPairPoints)
            {
                AddPairPointToGriglia(cPrsPoint);
                if (cPrsPoint.Checked)
                {
                    cPointsFromList.Add(cPrsPoint.PointFrom);
                    cPointsToList.Add(cPrsPoint.PointTo);
                }
            }
            SetGrigliaResult(cPointsFromList, cPointsToList, dRotoAngolo, dRotoScala);
        }

        /// <summary>
        /// Asks for pairs one at a time until SelectPairPoint returns false, with the buttons
        /// disabled meanwhile; bPrimo is true only on the first request. New pairs appear in the
        /// list but not in the report until Georeferenza runs.
        /// </summary>
        private void m_btnGetPoints_Click(object sender, EventArgs e)
        {
            EnableBotton(false);

            short nPointColor = Properties.Settings.Default.m_nColorIndexPoint;
            short nPointColorRil = Properties.Settings.Default.m_nColorIndexPointRil;

            AnGeorefImageMng.CreateLayers();

            // Names start after the current row count. With rows "1", "2", "4" the first candidate
            // is 4, already taken, so GetPointName returns "5"; the next loop gives 5, now taken,
            // so "6".
            int nIndex = m_cLVPoints.Items.Count;
            bool bPrimo = true;
            while (true)
            {
                nIndex++;
                string csName = GetPointName(nIndex);

                AnpPairPoints cPairPoint;
                bool bOk = AnGeorefImageMng.SelectPairPoint(csName, bPrimo, out cPairPoint);
                if (!bOk) { break; }
                bPrimo = false;
                AddPairPointToGriglia(cPairPoint);
            }
            EnableBotton(true);
        }

        private void EnableBotton(bool bEnabled)
        {
            m_btnGeoref.Enabled = bEnabled;
            m_btnReset.Enabled = bEnabled;
            m_btnGetPoints.Enabled = bEnabled;
        }

        /// <summary>
        /// Returns the first integer at or above nIndex whose text is not yet a row name.
        /// </summary>
        private string GetPointName(int nIndex)
        {
            while (true)
            {
                if (!ExistName(nIndex.ToString())) break;
                nIndex++;
            }
            return nIndex.ToString();
        }

        private bool ExistName(string csName)
        {
            foreach (ListViewItem cItem in m_cLVPoints.Items)
            {
                AnpPairPoints cPairPoint = cItem.Tag as AnpPairPoints;
                if (cPairPoint.Name == csName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The grid shows PointLocal of the source point but Point of the target point, with "n3"
        /// formatting (three decimals and the culture's group separators). The Tag is set so that
        /// later handlers can recover the pair.
        /// </summary>
        private void AddPairPointToGriglia(AnpPairPoints cPairPnt)
        {
            Point3d cPointFrom = cPairPnt.PointFrom.PointLocal;
            Point3d cPointTo = cPairPnt.PointTo.Point;
            ListViewItem cItem = m_cLVPoints.Items.Add(cPairPnt.Name);
            cItem.Checked = cPairPnt.Checked;
            cItem.SubItems.Add(cPointFrom.X.ToString("n3"));
            cItem.SubItems.Add(cPointFrom.Y.ToString("n3"));
            cItem.SubItems.Add(cPointTo.X.ToString("n3"));
            cItem.SubItems.Add(cPointTo.Y.ToString("n3"));
            cItem.Tag = cPairPnt;
        }

        /// <summary>
        /// This also runs on Escape, because the form's CancelButton is this button. For each row
        /// it stores the checkbox in the pair, then writes XData to the source entity (name, local
        /// coordinates, checked flag) and the target name to the target entity.
        /// </summary>
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            // Memorizzo i punti
            for (int i = 0; i < m_cLVPoints.Items.Count; i++)
            {
                AnpPairPoints cPairPoint = m_cLVPoints.Items[i].Tag as AnpPairPoints;
                cPairPoint.Checked = m_cLVPoints.Items[i].Checked;
                AnpPoint cPointEx = cPairPoint.PointFrom;
                AnpPoint cPointRil = cPairPoint.PointTo;
                // Coordinates are joined as "X;Y;Z" with the current culture's default double
                // format.
                string csPointFrom = cPointEx.PointLocal.X + ";" + cPointEx.PointLocal.Y + ";" + cPointEx.PointLocal.Z;
                Program.AnpDocument.Database.SetXData(cPointEx.ObjectId, AnCommon.AppXDataName, "ANP_ESTRATTO_POINTFROM", cPointEx.Name);
                Program.AnpDocument.Database.SetXData(cPointEx.ObjectId, AnCommon.AppXDataName, "ANP_ESTRATTO_POINTFROM_OLD", csPointFrom);
                // The checked state is stored as the text "1" or "0".
                if (cPairPoint.Checked) Program.AnpDocument.Database.SetXData(cPointEx.ObjectId, AnCommon.AppXDataName, "ANP_ESTRATTO_POINTFROM_CHECKED", "1");
                else Program.AnpDocument.Database.SetXData(cPointEx.ObjectId, AnCommon.AppXDataName, "ANP_ESTRATTO_POINTFROM_CHECKED", "0");
                Program.AnpDocument.Database.SetXData(cPointRil.ObjectId, AnCommon.AppXDataName, "ANP_ESTRATTO_POINTTO", cPointRil.Name);
            }
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// The regen comes first. All pairs are passed, checked or not, each with Checked updated
        /// from its row; the manager returns the point lists to report plus the angle and scale.
        /// </summary>
        private void Georeferenza()
        {
            AnpPromptMng.Regen();

            List<AnpPairPoints> cPairPoints = new List<AnpPairPoints>();
            for (int i = 0; i < m_cLVPoints.Items.Count; i++)
            {
                AnpPairPoints cPairPoint = m_cLVPoints.Items[i].Tag as AnpPairPoints;
                cPairPoint.Checked = m_cLVPoints.Items[i].Checked;
                cPairPoints.Add(cPairPoint);
            }

            List<AnpPoint> cPointsFromList;
            List<AnpPoint> cPointsToList;
            double dAngle, dScale;
            AnGeorefImageMng.Georeferenza(cPairPoints, m_cBlockId, out cPointsFromList, out cPointsToList, out dAngle, out dScale);
            SetGrigliaResult(cPointsFromList, cPointsToList, dAngle, dScale);
        }

        /// <summary>
        /// For each index i, the delta is source minus target in X and Y, and the distance is the
        /// planar length of that delta; row values are rounded to three decimals. The target list
        /// must hold at least as many points as the source list.
        /// </summary>
        private void SetGrigliaResult(List<AnpPoint> cPointsFromList, List<AnpPoint> cPointsToList, double dAngolo, double dScala)
        {
            m_lvReport.Items.Clear();

            double fScartoTotaleZ = 0;
            double fScartoTotaleXY = 0;
            for (int i = 0; i < cPointsFromList.Count; i++)
            {
                AnpPoint cPointFrom = cPointsFromList[i];
                AnpPoint cPointTo = cPointsToList[i];

                string csName = cPointFrom.Name;
                double fCoordEXFrom = cPointFrom.Point.X;
                double fCoordEYFrom = cPointFrom.Point.Y;

                double fDeltaX = fCoordEXFrom - cPointTo.Point.X;
                double fDeltaY = fCoordEYFrom - cPointTo.Point.Y;
                double fDistance = Math.Sqrt(fDeltaX * fDeltaX + fDeltaY * fDeltaY);
                fScartoTotaleXY += fDistance;

                ListViewItem cItem = m_lvReport.Items.Add(csName);
                cItem.SubItems.Add(Math.Round(fCoordEXFrom, 3).ToString());
                cItem.SubItems.Add(Math.Round(fCoordEYFrom, 3).ToString());
                cItem.SubItems.Add(Math.Round(fDeltaX, 3).ToString());
                cItem.SubItems.Add(Math.Round(fDeltaY, 3).ToString());
                cItem.SubItems.Add(Math.Round(fDistance, 3).ToString());

                double fDz = cPointFrom.Point.Z - cPointTo.Point.Z;
                fScartoTotaleZ += fDz;
            }

            // Mean of the XY distances, left at 0 for an empty list so there is no division by
            // zero; distances 0.3 and 0.5 give 0.4.
            double dScartoMedio = 0;
            if (cPointsFromList.Count > 0)
                dScartoMedio = fScartoTotaleXY / cPointsFromList.Count;

            // The angle is shown as an absolute value, so its sign is lost; the scale keeps eight
            // decimals.
            m_txtAngolo.Text = Math.Round(Math.Abs(dAngolo), 3).ToString();
            m_txtScartoMedio.Text = Math.Round(dScartoMedio, 3).ToString();
            m_txtScala.Text = Math.Round(dScala, 8).ToString();
        }

        /// <summary>
        /// Unchecks every row, then recomputes, so Georeferenza receives every pair with Checked
        /// false.
        /// </summary>
        private void m_btnReset_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < m_cLVPoints.Items.Count; i++)
            {
                ListViewItem cItem = m_cLVPoints.Items[i];
                cItem.Checked = false;
            }
            Georeferenza();
        }

        /// <summary>
        /// Acts only on the first selected row and only after a Yes. The row is removed and both
        /// drawing points are deleted, but the report is not recomputed.
        /// </summary>
        private void DeletePoint()
        {
            if (m_cLVPoints.SelectedItems.Count == 0) return;
            if (MessageBox.Show(AnpCustomResource.msgSureDelObjectSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No) return;

            ListViewItem cItemSel = m_cLVPoints.SelectedItems[0];
            AnpPairPoints cPairPoint = cItemSel.Tag as AnpPairPoints;
            cItemSel.Remove();
            cPairPoint.PointFrom.DeleteAnpPoint();
            cPairPoint.PointTo.DeleteAnpPoint();

            AnpPromptMng.Regen();
        }

        private void m_mnuDelPoint_Click(object sender, EventArgs e)
        {
            DeletePoint();
        }

        private void AnpGeorefBaricentricaDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void m_btnGeoref_Click(object sender, EventArgs e)
        {
            Georeferenza();
        }

        #region ============================= windows code =============================

        /// <summary>
        /// Releases the designer container, which owns the context menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The cancel button is a local variable, not a field; it is reachable afterwards only
        /// through CancelButton and the Click handler wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Button m_btnCancel;
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpGeorefBaricentricaDlg));
            this.m_cLVPoints = new System.Windows.Forms.ListView();
            this.m_cColNomeEntita = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.columnHeader2 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.columnHeader3 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.columnHeader4 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.columnHeader1 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_mnuDelPoint = new System.Windows.Forms.ToolStripMenuItem();
            this.m_lvReport = new System.Windows.Forms.ListView();
            this.columnHeader5 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.columnHeader6 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.columnHeader7 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.columnHeader8 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.columnHeader9 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.columnHeader10 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.m_txtScala = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_txtScartoMedio = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_txtAngolo = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_btnGetPoints = new System.Windows.Forms.Button();
            this.m_btnReset = new System.Windows.Forms.Button();
            this.m_btnGeoref = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            this.contextMenuStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_cLVPoints
            // 
            this.m_cLVPoints.BackColor = System.Drawing.Color.Gainsboro;
            this.m_cLVPoints.CheckBoxes = true;
            this.m_cLVPoints.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_cColNomeEntita,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader1});
            this.m_cLVPoints.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.m_cLVPoints, "m_cLVPoints");
            this.m_cLVPoints.ForeColor = System.Drawing.Color.DimGray;
            this.m_cLVPoints.FullRowSelect = true;
            this.m_cLVPoints.GridLines = true;
            this.m_cLVPoints.HideSelection = false;
            this.m_cLVPoints.Name = "m_cLVPoints";
            this.m_cLVPoints.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_cLVPoints.UseCompatibleStateImageBehavior = false;
            this.m_cLVPoints.View = System.Windows.Forms.View.Details;
            // 
            // m_cColNomeEntita
            // 
            resources.ApplyResources(this.m_cColNomeEntita, "m_cColNomeEntita");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuDelPoint});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // m_mnuDelPoint
            // 
            this.m_mnuDelPoint.Name = "m_mnuDelPoint";
            resources.ApplyResources(this.m_mnuDelPoint, "m_mnuDelPoint");
            this.m_mnuDelPoint.Click += new System.EventHandler(this.m_mnuDelPoint_Click);
            // 
            // m_lvReport
            // 
            this.m_lvReport.BackColor = System.Drawing.Color.Gainsboro;
            this.m_lvReport.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader7,
            this.columnHeader8,
            this.columnHeader9,
            this.columnHeader10});
            this.m_lvReport.FullRowSelect = true;
            this.m_lvReport.GridLines = true;
            resources.ApplyResources(this.m_lvReport, "m_lvReport");
            this.m_lvReport.MultiSelect = false;
            this.m_lvReport.Name = "m_lvReport";
            this.m_lvReport.UseCompatibleStateImageBehavior = false;
            this.m_lvReport.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader5
            // 
            resources.ApplyResources(this.columnHeader5, "columnHeader5");
            // 
            // columnHeader6
            // 
            resources.ApplyResources(this.columnHeader6, "columnHeader6");
            // 
            // columnHeader7
            // 
            resources.ApplyResources(this.columnHeader7, "columnHeader7");
            // 
            // columnHeader8
            // 
            resources.ApplyResources(this.columnHeader8, "columnHeader8");
            // 
            // columnHeader9
            // 
            resources.ApplyResources(this.columnHeader9, "columnHeader9");
            // 
            // columnHeader10
            // 
            resources.ApplyResources(this.columnHeader10, "columnHeader10");
            // 
            // m_txtScala
            // 
            this.m_txtScala.BackColor = System.Drawing.Color.Gainsboro;
            this.m_txtScala.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.m_txtScala, "m_txtScala");
            this.m_txtScala.Name = "m_txtScala";
            this.m_txtScala.ReadOnly = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // m_txtScartoMedio
            // 
            this.m_txtScartoMedio.BackColor = System.Drawing.Color.Gainsboro;
            this.m_txtScartoMedio.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.m_txtScartoMedio, "m_txtScartoMedio");
            this.m_txtScartoMedio.Name = "m_txtScartoMedio";
            this.m_txtScartoMedio.ReadOnly = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // m_txtAngolo
            // 
            this.m_txtAngolo.BackColor = System.Drawing.Color.Gainsboro;
            this.m_txtAngolo.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.m_txtAngolo, "m_txtAngolo");
            this.m_txtAngolo.Name = "m_txtAngolo";
            this.m_txtAngolo.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.White;
            this.groupBox1.Controls.Add(this.m_lvReport);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.m_txtAngolo);
            this.groupBox1.Controls.Add(this.m_txtScala);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.m_txtScartoMedio);
            this.groupBox1.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_btnGetPoints
            // 
            resources.ApplyResources(this.m_btnGetPoints, "m_btnGetPoints");
            this.m_btnGetPoints.Name = "m_btnGetPoints";
            this.m_btnGetPoints.UseVisualStyleBackColor = true;
            this.m_btnGetPoints.Click += new System.EventHandler(this.m_btnGetPoints_Click);
            // 
            // m_btnReset
            // 
            resources.ApplyResources(this.m_btnReset, "m_btnReset");
            this.m_btnReset.Name = "m_btnReset";
            this.m_btnReset.UseVisualStyleBackColor = true;
            this.m_btnReset.Click += new System.EventHandler(this.m_btnReset_Click);
            // 
            // m_btnGeoref
            // 
            resources.ApplyResources(this.m_btnGeoref, "m_btnGeoref");
            this.m_btnGeoref.Name = "m_btnGeoref";
            this.m_btnGeoref.UseVisualStyleBackColor = true;
            this.m_btnGeoref.Click += new System.EventHandler(this.m_btnGeoref_Click);
            // 
            // AnpGeorefBaricentricaDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_btnGeoref);
            this.Controls.Add(this.m_btnReset);
            this.Controls.Add(this.m_btnGetPoints);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_cLVPoints);
            this.Name = "AnpGeorefBaricentricaDlg";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AnpGeorefBaricentricaDlg_FormClosed);
            this.contextMenuStrip1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
