/*
 * A dialog where the user names a surface, ticks at least two profiles in a checked list and picks
 * a polyline as the outer border. The constructor adds one row per profile and stores the profile
 * in the row's Tag. The OK handler reads the ticked rows back into ProfilesSel. Both the link and
 * the button run the same polyline pick, which replaces BorderSurface each time it succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using ZenriTra.Properties;

namespace ZenriTra;

public class AnpProfileSurfaceUnionDlg : AnpBaseDlg
{
    #region|***** Membri Privati *****|
    private IContainer components;
    private Label m_lblTitolo;
    private Label label1;
    private TextBox m_txtName;
    private Label label2;
    private ListView m_cLVProfiles;
    private ColumnHeader m_cColNomeEntita;

    #endregion

    //Nome della superficie
    public string SurfaceName = "";
    //Border esterno usato per il ritaglio e punto di inserimento di partenza
    public AnpBorder BorderSurface;
    //Selezione filari, per l'unione in unica sezione
    public List<AnpProfile> ProfilesSel = new List<AnpProfile>();
    private GroupBox groupBox3;
    private Label label3;
    private LinkLabel m_linkNewBorder;
    private Button m_cBtnSelPoint;

    /// <summary>
    /// Costruttore
    /// </summary>
    public AnpProfileSurfaceUnionDlg(List<AnpProfile> cProfileList)
    {
        this.InitializeComponent();
        InizializeGriglia(cProfileList);
    }


    #region|***** Metodi Privati *****|

    /// <summary>
    /// Inizializzazione della griglia con i filari
    /// </summary>
    private void InizializeGriglia(List<AnpProfile> cProfileList)
    {
        // Clearing first means only the given profiles are listed. An empty list gives an empty
        // grid, which OK then rejects.
        this.m_cLVProfiles.Items.Clear();

        foreach (AnpProfile item in cProfileList)
        {
            var lvitem = this.m_cLVProfiles.Items.Add(item.Name);
            lvitem.Tag = item;
        }
    }


    private void m_btnCancel_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    #endregion

    #region|***** Eventi *****|

    private void m_btnOk_Click(object sender, System.EventArgs e)
    {
        // SurfaceName is stored before the count check, so it is updated even when the dialog
        // stays open.
        SurfaceName = this.m_txtName.Text;

        ProfilesSel = new List<AnpProfile>();

        // The list view sorts ascending, so rows come back in name order and ProfilesSel follows
        // that order rather than the order of cProfileList.
        foreach (ListViewItem check in this.m_cLVProfiles.Items)
        {
            if (check.Checked)
            {
                ProfilesSel.Add(check.Tag as AnpProfile);
            }
        }

        // With zero or one ticked row, a message is shown and DialogResult is not set, so the
        // dialog stays open for another try.
        if (ProfilesSel.Count <= 1)
        {
            MessageBox.Show(AnpCustomResource.msgSelTwoProfiles);
            return;
        }

        DialogResult = DialogResult.OK;
        Close();
    }


    private void m_cBtnSelPoint_Click(object sender, EventArgs e)
    {
        SelectPolyline();
    }

    private void m_linkNewBorder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        SelectPolyline();
    }

    /// <summary>
    /// Seleziona polylinea di inviluppo per la definizione del contorno
    /// </summary>
    private void SelectPolyline()
    {
        // A result of 1 or more is handled as a failed pick: a warning is shown and BorderSurface
        // keeps its previous value.
        if (AnpPromptMng.SelectEntity(out Entity ent, "LWPOLYLINE,POLYLINE", AnpCustomResource.msgSelPolyline, "") >= 1)
        {
            AnpCommon.AnpMessageWarning(AnpCustomResource.msgobjError);
            return;
        }

        List<Point3d> pts = AnpPolylineMng.GetPoints3DFromPolyline(ent.ObjectId);

        bool isClosed = true;

        // Only a 3D polyline is marked open; any other selected polyline is passed as closed.
        if (ent is Polyline3d)
        {
            isClosed = false;
        }

        BorderSurface = new AnpBorder(AnpCustomResource.msgContEsterno, ent.ObjectId, AnpBorderType.OUT, isClosed, "");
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
        ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpProfileSurfaceUnionDlg));
        Button m_btnOk = new Button();
        Button m_btnCancel = new Button();
        m_lblTitolo = new Label();
        label1 = new Label();
        m_txtName = new TextBox();
        label2 = new Label();
        m_cLVProfiles = new ListView();
        m_cColNomeEntita = new ColumnHeader();
        groupBox3 = new GroupBox();
        label3 = new Label();
        m_linkNewBorder = new LinkLabel();
        m_cBtnSelPoint = new Button();
        groupBox3.SuspendLayout();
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
        m_btnCancel.Click += m_btnCancel_Click;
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
        label1.ForeColor = System.Drawing.Color.FromArgb(77, 77, 7);
        label1.Name = "label1";
        // 
        // m_txtName
        // 
        m_txtName.BackColor = System.Drawing.Color.White;
        resources.ApplyResources(m_txtName, "m_txtName");
        m_txtName.Name = "m_txtName";
        // 
        // label2
        // 
        resources.ApplyResources(label2, "label2");
        label2.ForeColor = System.Drawing.Color.FromArgb(77, 77, 7);
        label2.Name = "label2";
        // 
        // m_cLVProfiles
        // 
        m_cLVProfiles.BackColor = System.Drawing.Color.White;
        m_cLVProfiles.CheckBoxes = true;
        m_cLVProfiles.Columns.AddRange(new ColumnHeader[] { m_cColNomeEntita });
        resources.ApplyResources(m_cLVProfiles, "m_cLVProfiles");
        m_cLVProfiles.ForeColor = System.Drawing.Color.DimGray;
        m_cLVProfiles.FullRowSelect = true;
        m_cLVProfiles.GridLines = true;
        m_cLVProfiles.HideSelection = false;
        m_cLVProfiles.MultiSelect = false;
        m_cLVProfiles.Name = "m_cLVProfiles";
        m_cLVProfiles.Sorting = SortOrder.Ascending;
        m_cLVProfiles.UseCompatibleStateImageBehavior = false;
        m_cLVProfiles.View = System.Windows.Forms.View.Details;
        // 
        // m_cColNomeEntita
        // 
        resources.ApplyResources(m_cColNomeEntita, "m_cColNomeEntita");
        // 
        // groupBox3
        // 
        groupBox3.Controls.Add(label3);
        groupBox3.Controls.Add(m_linkNewBorder);
        groupBox3.Controls.Add(m_cBtnSelPoint);
        resources.ApplyResources(groupBox3, "groupBox3");
        groupBox3.Name = "groupBox3";
        groupBox3.TabStop = false;
        // 
        // label3
        // 
        resources.ApplyResources(label3, "label3");
        label3.BackColor = System.Drawing.Color.Transparent;
        label3.ForeColor = System.Drawing.Color.FromArgb(77, 77, 7);
        label3.Name = "label3";
        // 
        // m_linkNewBorder
        // 
        resources.ApplyResources(m_linkNewBorder, "m_linkNewBorder");
        m_linkNewBorder.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
        m_linkNewBorder.Name = "m_linkNewBorder";
        m_linkNewBorder.TabStop = true;
        m_linkNewBorder.LinkClicked += m_linkNewBorder_LinkClicked;
        // 
        // m_cBtnSelPoint
        // 
        resources.ApplyResources(m_cBtnSelPoint, "m_cBtnSelPoint");
        m_cBtnSelPoint.Name = "m_cBtnSelPoint";
        m_cBtnSelPoint.UseVisualStyleBackColor = true;
        m_cBtnSelPoint.Click += m_cBtnSelPoint_Click;
        // 
        // AnpProfileSurfaceUnionDlg
        // 
        resources.ApplyResources(this, "$this");
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(groupBox3);
        Controls.Add(label2);
        Controls.Add(m_cLVProfiles);
        Controls.Add(label1);
        Controls.Add(m_txtName);
        Controls.Add(m_btnOk);
        Controls.Add(m_btnCancel);
        Controls.Add(m_lblTitolo);
        Name = "AnpProfileSurfaceUnionDlg";
        groupBox3.ResumeLayout(false);
        groupBox3.PerformLayout();
        ResumeLayout(false);
        PerformLayout();

    }

    #endregion
}
