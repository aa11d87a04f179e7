/*
 * Modal form where the user picks a target surface, the corridors to process and any additional
 * surfaces, then either builds surfaces from the Civil corridors or only tags the chosen surfaces
 * with VIRTUAL XData. On load, three list views are filled from the database surface list and from
 * the prompt manager's corridors. Changing the target selection rebuilds the additional-surface
 * list. The OK handler branches on the target's surface type; progress comes back through
 * LandDocument's export step event, subscribed in the constructor and removed in FormClosing.
 * After a successful run the form closes, the surfaces are reloaded and RensavikSurfaceTargetDlg
 * is shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;

using Autodesk.AECC.Interop.Land;
using Autodesk.AECC.Interop.Roadway;

using System.Xml.Serialization;
using System.Drawing;

namespace Virtual
{
    public class RensavikSurfacesCreateDlg : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_cBtnOk;
        private System.Windows.Forms.Button m_cBtnAnnulla;
        private System.Windows.Forms.ListView m_cLVModellatori;
        private System.Windows.Forms.ColumnHeader m_cColNomeEntita;
        private System.Windows.Forms.ProgressBar m_cProgrBar;
        private System.Windows.Forms.Label m_cLblDescription;
        private System.Windows.Forms.Label m_cLblSelTargetSurface;
        private System.Windows.Forms.CheckBox m_cCheckPolyLine;
        private System.Windows.Forms.Label m_lblModellatori;
        private System.Windows.Forms.PictureBox m_cPtcSurfaces;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ListView m_cLVOtherSurface;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox m_cCheckPasteSurfaces;
        public System.Windows.Forms.CheckBox m_ckNavigate3D;
        private System.Windows.Forms.ListView m_cLVSurfaces;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        public System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.CheckBox m_ckCreateCvl3dSurface;
        private LinkLabel m_linkSelLayer;
        private LinkLabel m_linkSelLayers;

        private bool m_bDialog;

        /// <summary>
        /// Target surface read in LoadParams; on OK its SURFACETARGET XData is blanked before the
        /// new target is written, whether or not the user picked a different one.
        /// </summary>
        private RensavikSurface m_cSurfaceTargetPrev;
        /// <summary>
        /// Surface list taken once from the database in the constructor; both LoadSurfaces and
        /// LoadOtherSurfaces iterate it, so reloading the database does not refresh it unless this
        /// field is reassigned.
        /// </summary>
        private List<RensavikSurface> m_cSurfaces;

          
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RensavikSurfacesCreateDlg));
            this.m_cBtnOk = new System.Windows.Forms.Button();
            this.m_cBtnAnnulla = new System.Windows.Forms.Button();
            this.m_cLVModellatori = new System.Windows.Forms.ListView();
            this.m_cColNomeEntita = new System.Windows.Forms.ColumnHeader();
            this.m_cProgrBar = new System.Windows.Forms.ProgressBar();
            this.m_cLblDescription = new System.Windows.Forms.Label();
            this.m_cLblSelTargetSurface = new System.Windows.Forms.Label();
            this.m_cCheckPolyLine = new System.Windows.Forms.CheckBox();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_lblModellatori = new System.Windows.Forms.Label();
            this.m_cPtcSurfaces = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_cLVOtherSurface = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.m_cCheckPasteSurfaces = new System.Windows.Forms.CheckBox();
            this.m_ckNavigate3D = new System.Windows.Forms.CheckBox();
            this.m_cLVSurfaces = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.m_ckCreateCvl3dSurface = new System.Windows.Forms.CheckBox();
            this.m_linkSelLayer = new System.Windows.Forms.LinkLabel();
            this.m_linkSelLayers = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.m_cPtcSurfaces)).BeginInit();
            this.SuspendLayout();
            // 
            // m_cBtnOk
            // 
            this.m_cBtnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            resources.ApplyResources(this.m_cBtnOk, "m_cBtnOk");
            this.m_cBtnOk.Name = "m_cBtnOk";
            this.m_cBtnOk.UseVisualStyleBackColor = true;
            this.m_cBtnOk.Click += new System.EventHandler(this.m_cBtnOk_Click);
            // 
            // m_cBtnAnnulla
            // 
            this.m_cBtnAnnulla.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cBtnAnnulla.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            resources.ApplyResources(this.m_cBtnAnnulla, "m_cBtnAnnulla");
            this.m_cBtnAnnulla.Name = "m_cBtnAnnulla";
            this.m_cBtnAnnulla.UseVisualStyleBackColor = true;
            this.m_cBtnAnnulla.Click += new System.EventHandler(this.m_cBtnAnnulla_Click);
            // 
            // m_cLVModellatori
            // 
            this.m_cLVModellatori.BackColor = System.Drawing.Color.White;
            this.m_cLVModellatori.CheckBoxes = true;
            this.m_cLVModellatori.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_cColNomeEntita});
            resources.ApplyResources(this.m_cLVModellatori, "m_cLVModellatori");
            this.m_cLVModellatori.ForeColor = System.Drawing.Color.DimGray;
            this.m_cLVModellatori.FullRowSelect = true;
            this.m_cLVModellatori.GridLines = true;
            this.m_cLVModellatori.HideSelection = false;
            this.m_cLVModellatori.MultiSelect = false;
            this.m_cLVModellatori.Name = "m_cLVModellatori";
            this.m_cLVModellatori.UseCompatibleStateImageBehavior = false;
            this.m_cLVModellatori.View = System.Windows.Forms.View.Details;
            // 
            // m_cColNomeEntita
            // 
            resources.ApplyResources(this.m_cColNomeEntita, "m_cColNomeEntita");
            // 
            // m_cProgrBar
            // 
            resources.ApplyResources(this.m_cProgrBar, "m_cProgrBar");
            this.m_cProgrBar.Name = "m_cProgrBar";
            // 
            // m_cLblDescription
            // 
            resources.ApplyResources(this.m_cLblDescription, "m_cLblDescription");
            this.m_cLblDescription.ForeColor = System.Drawing.Color.DimGray;
            this.m_cLblDescription.Name = "m_cLblDescription";
            // 
            // m_cLblSelTargetSurface
            // 
            resources.ApplyResources(this.m_cLblSelTargetSurface, "m_cLblSelTargetSurface");
            this.m_cLblSelTargetSurface.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.m_cLblSelTargetSurface.ForeColor = System.Drawing.Color.DimGray;
            this.m_cLblSelTargetSurface.Name = "m_cLblSelTargetSurface";
            // 
            // m_cCheckPolyLine
            // 
            resources.ApplyResources(this.m_cCheckPolyLine, "m_cCheckPolyLine");
            this.m_cCheckPolyLine.Checked = true;
            this.m_cCheckPolyLine.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_cCheckPolyLine.ForeColor = System.Drawing.Color.DimGray;
            this.m_cCheckPolyLine.Name = "m_cCheckPolyLine";
            this.m_cCheckPolyLine.UseVisualStyleBackColor = true;
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_lblModellatori
            // 
            resources.ApplyResources(this.m_lblModellatori, "m_lblModellatori");
            this.m_lblModellatori.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.m_lblModellatori.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblModellatori.Name = "m_lblModellatori";
            // 
            // m_cPtcSurfaces
            // 
            this.m_cPtcSurfaces.BackColor = System.Drawing.Color.Gray;
            this.m_cPtcSurfaces.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.m_cPtcSurfaces, "m_cPtcSurfaces");
            this.m_cPtcSurfaces.Name = "m_cPtcSurfaces";
            this.m_cPtcSurfaces.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // m_cLVOtherSurface
            // 
            this.m_cLVOtherSurface.BackColor = System.Drawing.Color.White;
            this.m_cLVOtherSurface.CheckBoxes = true;
            this.m_cLVOtherSurface.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader4});
            resources.ApplyResources(this.m_cLVOtherSurface, "m_cLVOtherSurface");
            this.m_cLVOtherSurface.ForeColor = System.Drawing.Color.DimGray;
            this.m_cLVOtherSurface.FullRowSelect = true;
            this.m_cLVOtherSurface.GridLines = true;
            this.m_cLVOtherSurface.HideSelection = false;
            this.m_cLVOtherSurface.MultiSelect = false;
            this.m_cLVOtherSurface.Name = "m_cLVOtherSurface";
            this.m_cLVOtherSurface.UseCompatibleStateImageBehavior = false;
            this.m_cLVOtherSurface.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // m_cCheckPasteSurfaces
            // 
            resources.ApplyResources(this.m_cCheckPasteSurfaces, "m_cCheckPasteSurfaces");
            this.m_cCheckPasteSurfaces.Checked = true;
            this.m_cCheckPasteSurfaces.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_cCheckPasteSurfaces.ForeColor = System.Drawing.Color.DimGray;
            this.m_cCheckPasteSurfaces.Name = "m_cCheckPasteSurfaces";
            this.m_cCheckPasteSurfaces.UseVisualStyleBackColor = true;
            // 
            // m_ckNavigate3D
            // 
            resources.ApplyResources(this.m_ckNavigate3D, "m_ckNavigate3D");
            this.m_ckNavigate3D.Checked = true;
            this.m_ckNavigate3D.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckNavigate3D.ForeColor = System.Drawing.Color.DimGray;
            this.m_ckNavigate3D.Name = "m_ckNavigate3D";
            this.m_ckNavigate3D.UseVisualStyleBackColor = true;
            // 
            // m_cLVSurfaces
            // 
            this.m_cLVSurfaces.BackColor = System.Drawing.Color.White;
            this.m_cLVSurfaces.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2,
            this.columnHeader3});
            resources.ApplyResources(this.m_cLVSurfaces, "m_cLVSurfaces");
            this.m_cLVSurfaces.ForeColor = System.Drawing.Color.DimGray;
            this.m_cLVSurfaces.FullRowSelect = true;
            this.m_cLVSurfaces.GridLines = true;
            this.m_cLVSurfaces.HideSelection = false;
            this.m_cLVSurfaces.MultiSelect = false;
            this.m_cLVSurfaces.Name = "m_cLVSurfaces";
            this.m_cLVSurfaces.UseCompatibleStateImageBehavior = false;
            this.m_cLVSurfaces.View = System.Windows.Forms.View.Details;
            this.m_cLVSurfaces.SelectedIndexChanged += new System.EventHandler(this.m_cLVSurfaces_SelectedIndexChanged);
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // m_ckCreateCvl3dSurface
            // 
            resources.ApplyResources(this.m_ckCreateCvl3dSurface, "m_ckCreateCvl3dSurface");
            this.m_ckCreateCvl3dSurface.ForeColor = System.Drawing.Color.DimGray;
            this.m_ckCreateCvl3dSurface.Name = "m_ckCreateCvl3dSurface";
            this.m_ckCreateCvl3dSurface.UseVisualStyleBackColor = true;
            // 
            // m_linkSelLayer
            // 
            resources.ApplyResources(this.m_linkSelLayer, "m_linkSelLayer");
            this.m_linkSelLayer.Name = "m_linkSelLayer";
            this.m_linkSelLayer.TabStop = true;
            this.m_linkSelLayer.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkSelLayer_LinkClicked);
            // 
            // m_linkSelLayers
            // 
            resources.ApplyResources(this.m_linkSelLayers, "m_linkSelLayers");
            this.m_linkSelLayers.Name = "m_linkSelLayers";
            this.m_linkSelLayers.TabStop = true;
            this.m_linkSelLayers.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkSelLayers_LinkClicked);
            // 
            // RensavikSurfacesCreateDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_linkSelLayers);
            this.Controls.Add(this.m_linkSelLayer);
            this.Controls.Add(this.m_ckCreateCvl3dSurface);
            this.Controls.Add(this.m_cLVSurfaces);
            this.Controls.Add(this.m_ckNavigate3D);
            this.Controls.Add(this.m_cCheckPasteSurfaces);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cLVOtherSurface);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.m_cPtcSurfaces);
            this.Controls.Add(this.m_lblModellatori);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(this.m_cCheckPolyLine);
            this.Controls.Add(this.m_cLblSelTargetSurface);
            this.Controls.Add(this.m_cLblDescription);
            this.Controls.Add(this.m_cProgrBar);
            this.Controls.Add(this.m_cLVModellatori);
            this.Controls.Add(this.m_cBtnAnnulla);
            this.Controls.Add(this.m_cBtnOk);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RensavikSurfacesCreateDlg";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.SelectParamDlg_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RensavikSelSurfCorrDlg_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.m_cPtcSurfaces)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Class Methods

        /// <summary>
        /// Both event subscriptions made here must be matched by the removals in
        /// RensavikSelSurfCorrDlg_FormClosing; otherwise LandDocument keeps calling into a closed
        /// form.
        /// </summary>
        public RensavikSurfacesCreateDlg(bool bDialog)
        {
            InitializeComponent();

            Program.LandDocument.exportStepEvent += new exportStepEventHandler(onExportStepAction);
            Program.LandDocument.documentDestroyedEvent += new documentDestroyedEventHandler(OnDocumentDestroyedAction);

            m_bDialog = bDialog;
            m_cSurfaces = Program.LandDocument.Database.Surfaces;
        }

        /// <summary>
        /// Loading is delegated to LoadParams so that OnDocumentDestroyedAction can rerun the same
        /// fill.
        /// </summary>
        private void SelectParamDlg_Load(object sender, System.EventArgs e)
        {
            LoadParams();
        }

        /// <summary>
        /// The designer starts all three option checkboxes checked; a stored flag clears one only
        /// when it equals 0, so any other value leaves it checked. LoadSurfaces must run before
        /// LoadOtherSurfaces, because the latter reads the selected item of m_cLVSurfaces to leave
        /// the target out.
        /// </summary>
        private void LoadParams()
        {
            RensavikSurface cSurfaceTarget = Program.LandDocument.Database.TargetSurface;
            m_cSurfaceTargetPrev = cSurfaceTarget;

            if (cSurfaceTarget.PasteSurfaces == 0)
            { m_cCheckPasteSurfaces.Checked = false; }
            if (cSurfaceTarget.Navigate3D == 0)
            { m_ckNavigate3D.Checked = false; }
            if (cSurfaceTarget.ExtractPolylines == 0)
            { m_cCheckPolyLine.Checked = false; }

            LoadSurfaces(cSurfaceTarget);
            LoadCorridors();
            LoadOtherSurfaces();
        }

        /// <summary>
        /// Clears and refills the target list and preselects the row whose name matches the stored
        /// target's Name or NameRef; the surface object is kept in Tag for the OK handler and the
        /// layer links.
        /// </summary>
        private void LoadSurfaces(RensavikSurface cSurfaceTarget)
        {
            m_cLVSurfaces.Items.Clear();

            foreach (RensavikSurface cSurface in m_cSurfaces)
            {
                string svalue;

                // AutoCAD surfaces are skipped by two fixed names and by any of six VIRTUAL XData
                // keys; surfaces of other types are skipped only when they carry
                // SURFACETARGETCOPY.
                if (cSurface.SurfaceType == RensavikSurfaceType.ACAD_SURFACE)
                {
                    if (cSurface.Name == "RENSAVIK-CMR-CAMERAS") { continue; }
                    if (Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "CORRIDORSURFACE", out svalue)) { continue; }
                    if (Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "STRIPES", out svalue)) { continue; }
                    if (Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "STRIPESPED", out svalue)) { continue; }
                    if (Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "BUILDINGSG", out svalue)) { continue; }
                    if (Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "BUILDINGS", out svalue)) { continue; }
                    if (Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "PLBUILDINGS", out svalue)) { continue; }
                    if (cSurface.Name == "RENSAVIK-PLC-POLYCORR") { continue; }
                    
                    // Layer filter: a layer not starting with ANP is kept; one starting with ANP
                    // is kept only for the four listed prefixes. For example "TERRAIN" and
                    // "ANP_STRADA_1" stay, "ANP_X1" is skipped.
                    if (!cSurface.LayerName.StartsWith("ANP") 
                        || cSurface.LayerName.StartsWith("ANP_STRADA")
                        || cSurface.LayerName.StartsWith("ANP_SUPERFICI")
                        || cSurface.LayerName.StartsWith("ANP_SPIANAMENTI")
                        || cSurface.LayerName.StartsWith("ANP_GOOGLE"))
                    {  }
                    else
                    { continue; }
                }
                else
                {
                    // escludo le surfaces target che sono state create con il navigatore
                    if (Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "SURFACETARGETCOPY", out svalue))
                    {
                        continue;
                    }
                }

                string csDescr = cSurface.GetDescription();

                ListViewItem cListItem = m_cLVSurfaces.Items.Add(cSurface.Name);
                cListItem.SubItems.Add(csDescr);
                cListItem.Tag = cSurface;

                // Setting Selected here can raise SelectedIndexChanged, which rebuilds the
                // additional-surface list before LoadParams calls it explicitly.
                if ((cSurface.Name == cSurfaceTarget.NameRef) ||
                    (cSurface.Name == cSurfaceTarget.Name))
                {
                    cListItem.Selected = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds the additional-surface list with the same filters as LoadSurfaces, minus the
        /// selected target. Because it runs on every target selection change, any ticks the user
        /// set by hand are replaced by the stored selection.
        /// </summary>
        private void LoadOtherSurfaces()
        {
            m_cLVOtherSurface.Items.Clear();

            // With nothing selected, a default-constructed surface is used for the name
            // comparison, so no real surface is excluded unless its name equals that default's
            // name.
            RensavikSurface cSurfaceTarget = new RensavikSurface();
            if (m_cLVSurfaces.SelectedItems.Count > 0)
            {
                cSurfaceTarget = (RensavikSurface)m_cLVSurfaces.SelectedItems[0].Tag;
            }

            var cDatabase = Program.LandDocument.Database;
            List<RensavikSurface> cOtherSurfacesSel = cDatabase.OtherSurfaces;

            foreach (RensavikSurface cSurface in m_cSurfaces)
            {
                if (cSurface.Name == cSurfaceTarget.Name) { continue; }

                string svalue;

                if (cSurface.SurfaceType == RensavikSurfaceType.ACAD_SURFACE)
                {
                    if (cSurface.Name == "RENSAVIK-CMR-CAMERAS") { continue; }
                    if (Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "CORRIDORSURFACE", out svalue)) { continue; }
                    if (Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "STRIPES", out svalue)) { continue; }
                    if (Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "STRIPESPED", out svalue)) { continue; }
                    if (Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "BUILDINGSG", out svalue)) { continue; }
                    if (Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "BUILDINGS", out svalue)) { continue; }
                    if (Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "PLBUILDINGS", out svalue)) { continue; }
                    if (cSurface.Name == "RENSAVIK-PLC-POLYCORR") { continue; }

                    if (!cSurface.LayerName.StartsWith("ANP")
                        || cSurface.LayerName.StartsWith("ANP_STRADA")
                        || cSurface.LayerName.StartsWith("ANP_SUPERFICI")
                        || cSurface.LayerName.StartsWith("ANP_SPIANAMENTI")
                        || cSurface.LayerName.StartsWith("ANP_GOOGLE"))
                    { }
                    else
                    { continue; }
                }
                else
                {
                    // escludo le surfaces target che sono state create con il navigatore
                    if (Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "SURFACETARGETCOPY", out svalue))
                    {
                        continue;
                    }
                }
                
                string csDescr = cSurface.GetDescription();

                ListViewItem cListItem = m_cLVOtherSurface.Items.Add(cSurface.Name);
                cListItem.SubItems.Add(csDescr);
                cListItem.Tag = cSurface;

                // Stored additional surfaces are matched by name, not by object, so a surface
                // whose name matches a stored one is ticked.
                foreach (RensavikSurface cSurfaceOther in cOtherSurfacesSel)
                {
                    if (cSurface.Name == cSurfaceOther.Name)
                    {
                        cListItem.Checked = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the corridor list, all checked by default, with each AeccCorridor in Tag; if the
        /// prompt manager reports failure the list stays empty.
        /// </summary>
        private void LoadCorridors()
        {
            m_cLVModellatori.Items.Clear();

            ObjectId[] oCorridors;
            bool bResult = RensavikPromptMng.GetCorridors(out oCorridors);
            if (!bResult) { return; }


            for (int i = 0; i < oCorridors.Length; i++)
            {
                AeccCorridor cAeccCorridor;
                RensavikPromptMng.GetAeccCorridorById(oCorridors[i], out cAeccCorridor);

                ListViewItem cListItem = m_cLVModellatori.Items.Add(cAeccCorridor.Name);
                cListItem.Checked = true;
                cListItem.Tag = cAeccCorridor;
            }
        }

        /// <summary>
        /// Validates the target, writes the reset XData, gathers checked corridors and additional
        /// surfaces, sizes the progress bar, then picks one of three paths by target type.
        /// </summary>
        private void m_cBtnOk_Click(object sender, System.EventArgs e)
        {
            if (m_cLVSurfaces.SelectedItems.Count == 0)
            {
                MessageBox.Show(RensavikCustomResource.msgNotSurfacesSelected);
                return;
            }

            //selezione superficie target
            RensavikSurface cSurfaceTarget = (RensavikSurface)m_cLVSurfaces.SelectedItems[0].Tag;

            // Rejects a target whose IsCorrect check fails before any XData is changed.
            if (!cSurfaceTarget.IsCorrect())
            {
                MessageBox.Show(RensavikCustomResource.msgSurfIncorrect);
                return;
            }
            // Before the selections are collected, the previous target's SURFACETARGET value is
            // blanked. This happens even if the later step fails, so a failed run leaves no
            // surface marked as target.
            Cursor = Cursors.WaitCursor;


            // di default la setto come ipotesi
            Program.LandDocument.Database.SetXData(m_cSurfaceTargetPrev.GetObjectId(), "VIRTUAL", "SURFACETARGET", "");

            //selezione corridoi
            List<AeccCorridor> cCorridorsSel = new List<AeccCorridor>();
            for (int i = 0; i < m_cLVModellatori.Items.Count; i++)
            {
                ListViewItem cItem = m_cLVModellatori.Items[i];
                if (cItem.Checked)
                {
                    AeccCorridor cCorridor = (AeccCorridor)cItem.Tag;
                    cCorridorsSel.Add(cCorridor);
                }
            }

            //selezione altre superfici
            List<RensavikSurface> cOtherSurfacesSel = new List<RensavikSurface>();
            for (int i = 0; i < m_cLVOtherSurface.Items.Count; i++)
            {
                ListViewItem cItem = m_cLVOtherSurface.Items[i];
                RensavikSurface cSurface = (RensavikSurface)cItem.Tag;

                // Unchecked rows have their OTHERSURFACE value cleared immediately, before the
                // chosen path runs, so these resets also persist when the path fails.
                if (cItem.Checked)
                {
                    cOtherSurfacesSel.Add(cSurface);
                }
                else
                { //reset precedente
                    Program.LandDocument.Database.SetXData(cSurface.GetObjectId(), "VIRTUAL", "OTHERSURFACE", "");
                }
            }

            //calcolo numero per lo step della progress bar
            int nStepProgr = 0;
            // One progress step per baseline region of each selected corridor. For example,
            // corridors with baselines of 3 and 2 regions and of 4 regions give 9; CreateSurfaces
            // then adds 3 for a maximum of 12.
            foreach (AeccCorridor cCorridor in cCorridorsSel)
            {
                foreach (AeccBaseline cBaseline in cCorridor.Baselines)
                {
                    int nCount = cBaseline.BaselineRegions.Count;
                    nStepProgr += nCount;
                }
            }

            //delega la generazione alla classe LandDocument
            bool bRes = false;
            // CVL3D targets go straight to extraction; AutoCAD targets are first converted to a
            // Civil TIN only when the checkbox is ticked; otherwise only XData is written and the
            // corridors are ignored.
            if (cSurfaceTarget.SurfaceType == RensavikSurfaceType.CVL3D_SURFACE)
            { bRes = CreateSurfaces(cSurfaceTarget, cCorridorsSel, cOtherSurfacesSel, nStepProgr); }
            else if ((cSurfaceTarget.SurfaceType == RensavikSurfaceType.ACAD_SURFACE) && (m_ckCreateCvl3dSurface.Checked))
            { bRes = CreateAcadSurfaces(cSurfaceTarget, cCorridorsSel, cOtherSurfacesSel, nStepProgr); }
            else { bRes = SaveSurfaces(cSurfaceTarget, cOtherSurfacesSel); }

            if (bRes)
            {
                this.Opacity = 0;
                DialogResult = DialogResult.OK;
                // Close raises FormClosing, which removes the event handlers; the rest of this
                // block still runs afterwards within the same click handler, on a form that is
                // hidden by the zero opacity.
                this.Close();


                //caricamento superfici per aggiornamento classe
                bool bFind = Program.LandDocument.Database.LoadSurfacesFromDb();
                // If reloading the database finds no surfaces, the panel is not reinitialised and
                // no further dialog is shown.
                if (!bFind) { return; }

                //inizializzazione control UCScenaPanel
                Program.UCScenaPanel.InizializeControl();

                //recupero la target surface
                cSurfaceTarget = Program.LandDocument.Database.TargetSurface;

                //navigatore
                RensavikSurfaceTargetDlg dlg = new RensavikSurfaceTargetDlg(ref cSurfaceTarget);
                    dlg.ShowDialog(Program.UCScenaPanel);
            }
           
           // Reached on both success and failure, so the wait cursor set above is always reset.
           Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// Runs the extraction synchronously through LandDocument, with progress driven by
        /// onExportStepAction. Returns false and restores the buttons and the bar on failure; on
        /// success the buttons stay disabled because the caller closes the form.
        /// </summary>
        private bool CreateSurfaces(RensavikSurface cSurfaceTarget, List<AeccCorridor> cCorridorsSel, List<RensavikSurface> cOtherSurfacesSel, int nProgrMax )
        {
            // The three extra steps cover the fixed message steps on top of the per-region count.
            m_cProgrBar.Maximum = nProgrMax + 3; // 3 passi fissi coi messaggi
            // The buttons are disabled because onExportStepAction calls DoEvents, which would
            // otherwise let a second OK or Cancel click start during extraction.
            m_cBtnOk.Enabled = false;
            m_cBtnAnnulla.Enabled = false;

            Cursor = Cursors.WaitCursor;
            m_cProgrBar.Value = 0;
            // salva le surfaces aggiuntive e target
            ObjectId cSurfaceTargetId = cSurfaceTarget.GetObjectId();
            bool bRes = false;
                bRes = Program.LandDocument.EstractSurfacesFromCivil(m_cCheckPolyLine.Checked, m_cCheckPasteSurfaces.Checked, m_ckNavigate3D.Checked, cSurfaceTargetId, cCorridorsSel, cOtherSurfacesSel);

            Cursor = Cursors.Arrow;
            RensavikUtil.AcSetFocus();

            if (!bRes)
            {
                m_cBtnOk.Enabled = true;
                m_cBtnAnnulla.Enabled = true;
                m_cProgrBar.Value = 0;
                return false;
            }
            return true;
        }
        private bool CreateAcadSurfaces(RensavikSurface cSurfaceTarget, List<AeccCorridor> cCorridorsSel,
                                  List<RensavikSurface> cOtherSurfacesSel, int nProgrMax)
        {
            // crea una superficie di tipo cvl3d
            AeccTinSurface cAeccTinSurface;

            // If the TIN surface cannot be created, returns false before any extraction, leaving
            // the form open.
            bool bRes = cSurfaceTarget.CreateAeccSurface(out cAeccTinSurface);
            if (!bRes) { return false; }

            // ricreo una copia della surface padre
            cSurfaceTarget = new RensavikSurface(cAeccTinSurface.Name, cAeccTinSurface.Layer,
                                          cAeccTinSurface.ObjectID, RensavikSurfaceType.CVL3D_SURFACE);

            // The result of CreateSurfaces is returned, so this method reports success only when
            // the extraction succeeds as well.
            bRes = CreateSurfaces(cSurfaceTarget, cCorridorsSel, cOtherSurfacesSel, nProgrMax);

            return bRes;
        }
      
        /// <summary>
        /// Path for AutoCAD targets without conversion. Resets every corridor surface's
        /// CORRIDORSURFACEOK to "0", writes the target's XData keys and tags each chosen additional
        /// surface; it always reports success.
        /// </summary>
        private bool SaveSurfaces(RensavikSurface cSurfaceTarget, List<RensavikSurface> cOtherSurfacesSel)
        {
            // reset valori 
            List<RensavikCorridorSurface> cCorridorSurfaces;
            Program.LandDocument.Database.LoadCorridorSurfacesFromDb(out cCorridorSurfaces);
            foreach (RensavikCorridorSurface cCorrSurface in cCorridorSurfaces)
            {
                Program.LandDocument.Database.SetXData(cCorrSurface.LayerId, "VIRTUAL", "CORRIDORSURFACEOK", "0");
            }

            ObjectId oCorridorSurface = cSurfaceTarget.GetObjectId();
            // OTHERSURFACE is cleared on the target itself, since it may have been ticked as an
            // additional surface under an earlier target.
            Program.LandDocument.Database.SetXData(oCorridorSurface, "VIRTUAL", "OTHERSURFACE", "");
            Program.LandDocument.Database.SetXData(oCorridorSurface, "VIRTUAL", "SURFACETARGETLAYER", "SURFACETARGET");
            Program.LandDocument.Database.SetXData(oCorridorSurface, "VIRTUAL", "SURFACETARGET", cSurfaceTarget.Name);
            Program.LandDocument.Database.SetXData(oCorridorSurface, "VIRTUAL", "SURFACETARGETTYPE", RensavikSurfaceType.ACAD_SURFACE.ToString());
            Program.LandDocument.Database.SetXData(oCorridorSurface, "VIRTUAL", "SURFACETARGETDETAIL", RensavikCommon.DetailPathName);
            // The checkbox is stored as "1" or "0" through Convert.ToInt32 of the bool.
            Program.LandDocument.Database.SetXData(oCorridorSurface, "VIRTUAL", "SURFACETARGETN3D", (Convert.ToInt32(m_ckNavigate3D.Checked)).ToString());

            foreach (RensavikSurface cOtherSurface in cOtherSurfacesSel)
            {
                Program.LandDocument.Database.SetXData(cOtherSurface.GetObjectId(), "VIRTUAL", "OTHERSURFACE", cOtherSurface.Name);
                Program.LandDocument.Database.SetXData(cOtherSurface.GetObjectId(), "VIRTUAL", "OTHERSURFACEDETAIL", RensavikCommon.DetailPathName);
            }

            return true;
        }
        /// <summary>
        /// Cancel disposes the current LandDocument before closing; FormClosing then runs with
        /// Program.LandDocument in that state.
        /// </summary>
        private void m_cBtnAnnulla_Click(object sender, System.EventArgs e)
        {
            RensavikUtil.AcSetFocus();
            DialogResult = DialogResult.Cancel;

            Program.LandDocument.Dispose(); // Abbiamo cliccato annulla quindi distruggo il documento corrente

            this.Close();
        }
         
        #region Asynchronous Progress Reporting
        /// <summary>
        /// Aggiorna la Progress Bar
        /// </summary>
        public void onExportStepAction(Object source, string csMessage, bool bStepEnd)
        {
            // DoEvents lets the form repaint and process messages while extraction blocks the UI
            // thread between these callbacks.
            System.Windows.Forms.Application.DoEvents();

            if (!string.IsNullOrEmpty(csMessage))
            {
                m_cLblDescription.Text = csMessage;
                m_cLblDescription.Refresh();
            }
            // Once the bar reaches Maximum, further steps are ignored, because a Value above
            // Maximum would make ProgressBar throw ArgumentOutOfRangeException. A message is still
            // shown even when no step is taken.
            if (m_cProgrBar.Value == m_cProgrBar.Maximum)
            { return; }

            if (bStepEnd)
            {
                m_cProgrBar.Value += 1;
            }
        }
        #endregion

        /// <summary>
        /// Runs for OK, Cancel and the close box alike: it re-enables the main panel, notifies
        /// LandDocument and unhooks both events.
        /// </summary>
        private void RensavikSelSurfCorrDlg_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            Program.EnableMainPanel();
            Program.LandDocument.FormSurfacesClosedEvent(this);

            // Removing a newly created delegate works because delegates compare equal by target
            // and method.
            Program.LandDocument.exportStepEvent -= new exportStepEventHandler(onExportStepAction);
            Program.LandDocument.documentDestroyedEvent -= new documentDestroyedEventHandler(OnDocumentDestroyedAction);

            RensavikUtil.AcSetFocus();
        }

        private void m_cLVSurfaces_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            LoadOtherSurfaces();
        }

        private void OnDocumentDestroyedAction(object cObj)
        {
            // Ricarico la form

            bool value = Program.ExistSurfaces();

            // Refills every list and the option checkboxes from the database, discarding the
            // user's current choices.
            LoadParams();
        }

        /// <summary>
        /// Asks the user to pick one POLYLINE or 3DFACE entity and selects the first target row
        /// whose surface layer equals that entity's layer; nothing changes when the pick is
        /// cancelled or no row matches.
        /// </summary>
        private void m_linkSelLayer_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();
            string svalue;
            bool run = cLayerMngr.GetLayerByEntity("POLYLINE,3DFACE", "Seleziona Face3D", out svalue);
            if (!run) { return; }

            for (int i = 0; i < m_cLVSurfaces.Items.Count; i++)
            {
                var item = m_cLVSurfaces.Items[i];
                RensavikSurface cSurface = item.Tag as RensavikSurface;
                if (cSurface.LayerName == svalue)
                {
                    item.Selected = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Lets the user pick several entities and ticks each additional-surface row whose layer is
        /// among the returned layers; rows already ticked are left as they are and no row is ever
        /// unticked.
        /// </summary>
        private void m_linkSelLayers_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();
            List<string> cValues;
            cLayerMngr.GetLayersByEntities("POLYLINE,3DFACE", "Seleziona Face3D", out cValues);

            // abilita checked altre surface
            foreach (ListViewItem cItem in m_cLVOtherSurface.Items)
            {
                if (!cItem.Checked)//ci sono ancora da settare
                {
                    RensavikSurface cSurface = cItem.Tag as RensavikSurface;
                    foreach (string layer in cValues)
                    {
                        if (cSurface.LayerName == layer) { cItem.Checked = true; }
                    }
                }
            }
        }
        #endregion
    }//fine classe
}//fine namespace
