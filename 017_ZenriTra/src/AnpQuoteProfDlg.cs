/*
 * A dialog for editing the quota and progressiva of each vertex of a profile's projected polyline,
 * then redrawing that polyline. The constructor converts drawing coordinates into these values,
 * using the profile's reference quota, reference point, ScaleYDraw and the first X of the profile
 * polyline. The Load handler binds the vertex list to a grid. OK reverses the conversion, replaces
 * the polyline, rebuilds the profile and records the new polyline in the profile's extended data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using ZenriTra.Properties;

namespace ZenriTra;

public class AnpQuoteProfDlg : AnpBaseDlg
{
    private AnpProfile m_cProfile;

    #region|***** Membri Privati *****|
    private IContainer components;
    private Label m_lblTitolo;
    private DataGridView m_dgVertex;
    private List<AnpVertex> m_cVertexList = new List<AnpVertex>();
    private double m_dQuotaRif;
    private Point3d m_cPointRif = Point3d.Origin;
    private double m_dProgrRif;

    #endregion

    /// <summary>
    /// Costruttore
    /// </summary>
    public AnpQuoteProfDlg(AnpProfile cProfile)
    {
        this.InitializeComponent();
        this.m_cProfile = cProfile;
        m_dQuotaRif = cProfile.QuotaRif;
        m_cPointRif = cProfile.PointQuotaRif;

        List<Point3d> pts = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylineProjId);
        // If either polyline yields no points, the constructor stops early and m_cVertexList stays
        // empty, so the grid shows no rows.
        if (pts.Count == 0) return;
        //Progressiva di riferimento
        List<Point3d> ptsProg = AnpPolylineMng.GetPoints3DFromPolyline(m_cProfile.PolylineProfileId);
        if (ptsProg.Count == 0) return;
        // The first point's X of the profile polyline is the zero of progressiva.
        m_dProgrRif = ptsProg[0].X;

        for (int i = 0; i < pts.Count; i++)
        {
            string name = "v" + (i + 1);
            // For example, QuotaRif 100, reference Y 50, ScaleYDraw 10 and progressiva origin 1000
            // turn a vertex at (1030, 52) into quota 100 + (52 - 50) * 10 = 120 and progressiva
            // 30. Both values are rounded to two decimals.
            double quota = m_dQuotaRif + (pts[i].Y - m_cPointRif.Y) * cProfile.ScaleYDraw;
            double progr = pts[i].X - m_dProgrRif;
            AnpVertex v = new AnpVertex(name, Math.Round(quota, 2), Math.Round(progr, 2));
            m_cVertexList.Add(v);
        }
    }


    #region|***** Eventi *****|

    private void AnpQuoteProfDlg_Load(object sender, EventArgs e)
    {
        // Turning off auto-generation keeps the grid to these three columns. Only the name column
        // is read-only.
        m_dgVertex.AutoGenerateColumns = false;

        DataGridViewTextBoxColumn cColNome = new DataGridViewTextBoxColumn();
        cColNome.DataPropertyName = "Name";
        cColNome.Width = 70;
        cColNome.ReadOnly = true;
        cColNome.HeaderText = AnpCustomResource.msgVertName;

        DataGridViewTextBoxColumn cColQuota = new DataGridViewTextBoxColumn();
        cColQuota.DataPropertyName = "QuotaText";
        cColQuota.Width = 80;
        cColQuota.ReadOnly = false;
        cColQuota.HeaderText = AnpCustomResource.msgQuota3;

        DataGridViewTextBoxColumn cColProgr = new DataGridViewTextBoxColumn();
        cColProgr.DataPropertyName = "ProgressivaText";
        cColProgr.Width = 80;
        cColProgr.ReadOnly = false;
        cColProgr.HeaderText = AnpCustomResource.msgProg;

        this.m_dgVertex.Columns.Add(cColNome);
        this.m_dgVertex.Columns.Add(cColQuota);
        this.m_dgVertex.Columns.Add(cColProgr);
        this.m_dgVertex.DataSource = m_cVertexList;
    }

    private void m_btnOk_Click(object sender, EventArgs e)
    {
        List<Point3d> ptOrigList = new List<Point3d>();
        List<Point3d> ptList = AnpPolylineMng.GetPoints3DFromPolyline(this.m_cProfile.PolylineProjId);

        // m_cVertexList is indexed by the same i, so this expects the polyline to still have as
        // many points as when the dialog was built.
        for (int i = 0; i < ptList.Count; i++)
        {
            Point3d cPoint = ptList[i];
            double quota = m_cVertexList[i].Quota;
            double progr = m_cVertexList[i].Progressiva;
            // This reverses the constructor: quota 120 gives 50 + (120 - 100) / 10 = 52. The X
            // line reduces to m_dProgrRif + progr, so progressiva 30 gives 1030, and Z is set to
            // 0.
            double Y = m_cPointRif.Y + (quota - m_dQuotaRif) / m_cProfile.ScaleYDraw;
            double X = cPoint.X + (progr - (cPoint.X - m_dProgrRif));
            ptOrigList.Add(new Point3d(X, Y, 0));
        }

        // The old polyline is deleted and a new one is drawn from the edited points.
        // PolylineProjId is then pointed at the new entity, which is rebuilt from the returned
        // object's ObjectID.
        AnpPromptMng.DeleteEntity(m_cProfile.PolylineProjId);

        var pline = AnpPromptMng.DrawPolyline(ptOrigList, "", false, 0);
        ObjectId objId = new ObjectId((IntPtr)pline.ObjectID);
        this.m_cProfile.PolylineProjId = objId;

        //comunico l'avvenuta quotatura del profilo
        Close();
        this.m_cProfile.Rebuild(false, true);

        //Aggiorna i dati estesi del profilo
        Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_STREB", "0");
        // The new polyline's handle is written to the profile's extended data, next to
        // ANP_PROFILE_STREB set to "0".
        AnpPromptMng.GetHandleByObjectId(m_cProfile.PolylineProjId, out long handle);
        Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PLPROJID", handle.ToString());

        Program.MainPalette.InitializeControl();
    }

    #endregion

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Codice generato da Progettazione Windows Form

    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpQuoteProfDlg));
        m_lblTitolo = new Label();
        m_dgVertex = new DataGridView();
        Button m_btnOk = new Button();
        Button m_btnCancel = new Button();
        ((System.ComponentModel.ISupportInitialize)(m_dgVertex)).BeginInit();
        SuspendLayout();
        // 
        // m_btnOk
        // 
        resources.ApplyResources(m_btnOk, "m_btnOk");
        m_btnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
        m_btnOk.Name = "m_btnOk";
        m_btnOk.UseVisualStyleBackColor = true;
        m_btnOk.Click += m_btnOk_Click;
        // 
        // m_btnCancel
        // 
        resources.ApplyResources(m_btnCancel, "m_btnCancel");
        m_btnCancel.DialogResult = DialogResult.Cancel;
        m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
        m_btnCancel.Name = "m_btnCancel";
        m_btnCancel.UseVisualStyleBackColor = true;
        // 
        // m_lblTitolo
        // 
        resources.ApplyResources(m_lblTitolo, "m_lblTitolo");
        m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
        m_lblTitolo.Name = "m_lblTitolo";
        // 
        // m_dgVertex
        // 
        m_dgVertex.BackgroundColor = System.Drawing.Color.White;
        m_dgVertex.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        m_dgVertex.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
        m_dgVertex.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        resources.ApplyResources(m_dgVertex, "m_dgVertex");
        m_dgVertex.Name = "m_dgVertex";
        m_dgVertex.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
        m_dgVertex.RowHeadersVisible = false;
        // 
        // AnpQuoteProfDlg
        // 
        resources.ApplyResources(this, "$this");
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(m_btnOk);
        Controls.Add(m_btnCancel);
        Controls.Add(m_dgVertex);
        Controls.Add(m_lblTitolo);
        Name = "AnpQuoteProfDlg";
        Load += AnpQuoteProfDlg_Load;
        ((System.ComponentModel.ISupportInitialize)(m_dgVertex)).EndInit();
        ResumeLayout(false);
        PerformLayout();

    }

    #endregion
}
