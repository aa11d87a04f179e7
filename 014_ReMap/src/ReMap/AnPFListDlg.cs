/*
 * Lists PF points with their latitude and longitude in degrees-minutes-seconds and lets the user
 * mark one or two of them in the drawing. FillListViewPF fills the rows before showing, tagging
 * each with its PF. OK validates the selection and passes each point to SavePunto, which replaces
 * any earlier marker for that point number with a circle and a label carrying XData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;

namespace ReMap
{
    public class AnPFListDlg : AnBaseDlg
    {
        // ------------------------ constructors -----------------------

        #region constructors

        private IContainer components = null;
        private ListView m_cLVPuntiFiduciali;
        private ColumnHeader columnHeader1;
        private ColumnHeader m_cColLat;
        private ColumnHeader m_cColLong;

        public AnPFListDlg()
        {
            InitializeComponent();
        }
        #endregion

        // ------------------------ public functions -----------------------

        #region public functions

        public void FillListViewPF(List<PF> cPFListTot)
        {
            // Clearing first means a repeated call replaces the rows instead of appending.
            m_cLVPuntiFiduciali.Items.Clear();

            foreach (PF pf in cPFListTot)
            {
                var item = m_cLVPuntiFiduciali.Items.Add(pf.m_csPFName);
                item.Tag = pf;

                item.SubItems.Add(AnpConvertAngle.DegToDms(pf.m_dLat));
                item.SubItems.Add(AnpConvertAngle.DegToDms(pf.m_dLong));
            }
        }
        #endregion

        // -------------------------- event handler ------------------------

        #region event handler

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_cLVPuntiFiduciali.SelectedItems.Count == 0)
            {
                MessageBox.Show(AnpCustomResource.msgSelFidPoint);
                return;
            }
            var pf = m_cLVPuntiFiduciali.SelectedItems[0].Tag as PF;

            // A point is refused only when latitude and longitude are both exactly 0.0; for
            // example, 0.0 latitude with a non-zero longitude passes.
            if (pf.m_dLat == 0.0 && pf.m_dLong == 0.0)
            {
                MessageBox.Show(AnpCustomResource.msgAttPoint + " " + pf.m_csPFName + " " + AnpCustomResource.msgNotCorrect + ".");
                return;
            }

            // The first selected row becomes point 1 and a second becomes point 2; further
            // selected rows are ignored. Point 1 is drawn before point 2 is checked, so a refused
            // second point still leaves point 1's markers.
            SavePunto(pf, 1);

            if (m_cLVPuntiFiduciali.SelectedItems.Count > 1)
            {
                pf = m_cLVPuntiFiduciali.SelectedItems[1].Tag as PF;

                if (pf.m_dLat == 0.0 && pf.m_dLong == 0.0)
                {
                    MessageBox.Show(AnpCustomResource.msgAttPoint + " " + pf.m_csPFName + " " + AnpCustomResource.msgNotCorrect + ".");
                    return;
                }

                SavePunto(pf, 2);
            }

            DialogResult = DialogResult.OK;
            Close();
        }
        #endregion
        private void SavePunto(PF cPf1, int nPoint)
        {
            //prima cancello eventuali cerchietti e testi con questo nome
            ObjectId objId;
            // Removing the old circle and label first keeps one marker set per point number when
            // the dialog is used again.
            Program.GetCircleObj(nPoint, out objId);
            AnpPromptMng.DeleteEntity(objId);
            Program.GetTextObj(nPoint, out objId);
            AnpPromptMng.DeleteEntity(objId);

            SgLayerMng cLayerMng = new SgLayerMng();
            ObjectId objIdLayer;
            // The marker layer is created here before drawing on it.
            cLayerMng.Create(SgCommon.SgLayerCoords,true,null,out objIdLayer);
            // The label sits one unit up and right of the point: a local position of (10, 20) puts
            // it at (11, 21, 0).
            var cAcadText = SgPromptMng2.DrawText("PUNTO " + nPoint.ToString(), new Autodesk.AutoCAD.Geometry.Point3d(cPf1.m_cPositionLocal.X + 1, cPf1.m_cPositionLocal.Y + 1, 0), 1, SgCommon.SgLayerCoords);
            var cAcadCircle = SgPromptMng2.DrawCircle(cPf1.m_cPositionLocal, 1, SgCommon.SgLayerCoords, 1);
            // The circle's ObjectID is wrapped in an ObjectId for SetXData, while the text's
            // ObjectID is passed directly.
            var objIdCircle = new ObjectId(new IntPtr(cAcadCircle.ObjectID));
            Program.Document.Database.SetXData(cAcadText.ObjectID, SgCommon.AppXDataName, "SG_PUNTO", nPoint.ToString());
            Program.Document.Database.SetXData(objIdCircle, SgCommon.AppXDataName, "SG_PUNTO", nPoint.ToString());
            // Only the circle carries the coordinates. They are written with double.ToString under
            // the current culture.
            Program.Document.Database.SetXData(objIdCircle, SgCommon.AppXDataName, "SG_LATITUDINE", cPf1.m_dLat.ToString());
            Program.Document.Database.SetXData(objIdCircle, SgCommon.AppXDataName, "SG_LONGITUDINE", cPf1.m_dLong.ToString());
        }


        #region Codice generato da Progettazione struttura

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnPFListDlg));
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            this.m_cLVPuntiFiduciali = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_cColLat = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_cColLong = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            System.Windows.Forms.Label m_lblTitolo = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Button m_btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_cLVPuntiFiduciali
            // 
            this.m_cLVPuntiFiduciali.BackColor = System.Drawing.Color.White;
            this.m_cLVPuntiFiduciali.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.m_cColLat,
            this.m_cColLong});
            resources.ApplyResources(this.m_cLVPuntiFiduciali, "m_cLVPuntiFiduciali");
            this.m_cLVPuntiFiduciali.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.m_cLVPuntiFiduciali.FullRowSelect = true;
            this.m_cLVPuntiFiduciali.GridLines = true;
            this.m_cLVPuntiFiduciali.HideSelection = false;
            this.m_cLVPuntiFiduciali.Name = "m_cLVPuntiFiduciali";
            this.m_cLVPuntiFiduciali.UseCompatibleStateImageBehavior = false;
            this.m_cLVPuntiFiduciali.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // m_cColLat
            // 
            resources.ApplyResources(this.m_cColLat, "m_cColLat");
            // 
            // m_cColLong
            // 
            resources.ApplyResources(this.m_cColLong, "m_cColLong");
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(m_lblTitolo, "m_lblTitolo");
            m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            m_lblTitolo.Name = "m_lblTitolo";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.ForeColor = System.Drawing.Color.DimGray;
            label1.Name = "label1";
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // AnPFListDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(m_btnOk);
            this.Controls.Add(label1);
            this.Controls.Add(m_lblTitolo);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_cLVPuntiFiduciali);
            this.Name = "AnPFListDlg";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
