/*
 * Lets the user show or hide the three parts of a surface drawing (triangles, contour curves and
 * colours) and delete any of them. The constructor enables each checkbox and delete link only when
 * its group id is valid and not erased, then loads the current visibility. OK applies visibility
 * to the triangle layer and to the two groups. It then records each setting as a "1" or "0" XData
 * flag on the surface object, closes the dialog and refreshes the main palette.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZenriTra.Properties;

using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    public class AnpSurfaceStyleDlg : AnpBaseDlg
    {
        /// <summary>
        /// The dialog reads and changes this surface's layer, groups and XData.
        /// </summary>
        AnpSurface m_cSurface;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label m_lblTitolo;
        private GroupBox groupBox1;
        private Label label1;
        private CheckBox m_ckTriangles;
        private Label label3;
        private CheckBox m_ckColors;
        private Label label2;
        private CheckBox m_ckCurveLiv;
        private LinkLabel m_linkDelColors;
        private LinkLabel m_linkDelCurve;
        private LinkLabel m_linkDelTriangles;

        public AnpSurfaceStyleDlg(AnpSurface cSurface)
        {
            InitializeComponent();
            m_cSurface = cSurface;

            // A disabled checkbox keeps the designer's Checked default, so OK still records its
            // flag as 1.
            if (!m_cSurface.ColoriGroupId.IsValid || m_cSurface.ColoriGroupId.IsErased)
            {
                m_ckColors.Enabled = false;
                m_linkDelColors.Enabled = false;
            }
            else
            {
                m_ckColors.Checked = m_cSurface.IsColorsVisible;
            }

            if (!m_cSurface.CurveLivGroupId.IsValid || m_cSurface.CurveLivGroupId.IsErased)
            {
                m_ckCurveLiv.Enabled = false;
                m_linkDelCurve.Enabled = false;
            }
            else
            {
                m_ckCurveLiv.Checked = m_cSurface.IsCurveVisible;
            }

            if (!m_cSurface.GroupId.IsValid || m_cSurface.GroupId.IsErased)
            {
                m_ckTriangles.Enabled = false;
                m_linkDelTriangles.Enabled = false;
            }
            else
            {
                m_ckTriangles.Checked = m_cSurface.IsTrianglesVisible;
            }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // Triangles are hidden by turning the surface layer off and freezing it, and shown by
            // turning it on and thawing it.
            AnpLayerMng.SetVisibility(m_cSurface.LayerName, m_ckTriangles.Checked, false);
            AnpLayerMng.Frozen(m_cSurface.LayerName, !m_ckTriangles.Checked);

            // Curve and colour visibility is applied to their groups by id rather than to a layer.
            AnpGroupMng.SetVisibility(m_cSurface.CurveLivGroupId, m_ckCurveLiv.Checked);
            AnpGroupMng.SetVisibility(m_cSurface.ColoriGroupId, m_ckColors.Checked);

            // Each flag is stored under its own XData key on the surface object, "1" when checked
            // and "0" otherwise.
            if (m_ckTriangles.Checked)
                Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ISVISTRIANGLES", "1");
            else
                Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ISVISTRIANGLES", "0");

            if (m_ckCurveLiv.Checked)
                Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ISVISCURVE", "1");
            else
                Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ISVISCURVE", "0");

            if (m_ckColors.Checked)
                Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ISVISCOLORS", "1");
            else
                Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ISVISCOLORS", "0");

            Close();
            // The palette is refreshed after all three flags are written.
            Program.MainPalette.InitializeControl();
        }

        private void m_linkDelTriangles_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Only a Yes answer continues. The group's members are cleared first, then the group
            // itself is deleted, and then the link is disabled.
            DialogResult dRes = MessageBox.Show(AnpCustomResource.msgSureDelObjectSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (dRes == DialogResult.No)
                return;

            AnpGroupMng.ClearGroup(m_cSurface.GroupId);
            AnpGroupMng.Delete(m_cSurface.GroupId);

            m_linkDelTriangles.Enabled = false;
        }

        private void m_linkDelCurve_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DialogResult dRes = MessageBox.Show(AnpCustomResource.msgSureDelObjectSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (dRes == DialogResult.No)
                return;

            // This follows the same confirm, clear and delete sequence as for the triangles, on
            // the contour curve group.
            AnpGroupMng.ClearGroup(m_cSurface.CurveLivGroupId);
            AnpGroupMng.Delete(m_cSurface.CurveLivGroupId);

            m_linkDelCurve.Enabled = false;
        }

        private void m_linkDelColors_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DialogResult dRes = MessageBox.Show(AnpCustomResource.msgSureDelObjectSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (dRes == DialogResult.No)
                return;

            // This applies the same sequence to the colour group.
            AnpGroupMng.ClearGroup(m_cSurface.ColoriGroupId);
            AnpGroupMng.Delete(m_cSurface.ColoriGroupId);

            m_linkDelColors.Enabled = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every checkbox starts checked here, and the constructor overrides only those whose group
        /// exists.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpSurfaceStyleDlg));
            m_lblTitolo = new Label();
            groupBox1 = new GroupBox();
            m_linkDelColors = new LinkLabel();
            m_linkDelCurve = new LinkLabel();
            m_linkDelTriangles = new LinkLabel();
            label3 = new Label();
            m_ckColors = new CheckBox();
            label2 = new Label();
            m_ckCurveLiv = new CheckBox();
            label1 = new Label();
            m_ckTriangles = new CheckBox();
            Button m_btnOk = new Button();
            Button m_btnCancel = new Button();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new EventHandler(m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnCancel.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(m_lblTitolo, "m_lblTitolo");
            m_lblTitolo.ForeColor = Color.DimGray;
            m_lblTitolo.Name = "m_lblTitolo";
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(m_linkDelColors);
            groupBox1.Controls.Add(m_linkDelCurve);
            groupBox1.Controls.Add(m_linkDelTriangles);
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(m_ckColors);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(m_ckCurveLiv);
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(m_ckTriangles);
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // m_linkDelColors
            // 
            resources.ApplyResources(m_linkDelColors, "m_linkDelColors");
            m_linkDelColors.DisabledLinkColor = Color.FromArgb(39, 91, 177);
            m_linkDelColors.LinkColor = Color.FromArgb(39, 91, 177);
            m_linkDelColors.Name = "m_linkDelColors";
            m_linkDelColors.TabStop = true;
            m_linkDelColors.LinkClicked += new LinkLabelLinkClickedEventHandler(m_linkDelColors_LinkClicked);
            // 
            // m_linkDelCurve
            // 
            resources.ApplyResources(m_linkDelCurve, "m_linkDelCurve");
            m_linkDelCurve.DisabledLinkColor = Color.FromArgb(39, 91, 177);
            m_linkDelCurve.LinkColor = Color.FromArgb(39, 91, 177);
            m_linkDelCurve.Name = "m_linkDelCurve";
            m_linkDelCurve.TabStop = true;
            m_linkDelCurve.LinkClicked += new LinkLabelLinkClickedEventHandler(m_linkDelCurve_LinkClicked);
            // 
            // m_linkDelTriangles
            // 
            resources.ApplyResources(m_linkDelTriangles, "m_linkDelTriangles");
            m_linkDelTriangles.DisabledLinkColor = Color.FromArgb(39, 91, 177);
            m_linkDelTriangles.LinkColor = Color.FromArgb(39, 91, 177);
            m_linkDelTriangles.Name = "m_linkDelTriangles";
            m_linkDelTriangles.TabStop = true;
            m_linkDelTriangles.LinkClicked += new LinkLabelLinkClickedEventHandler(m_linkDelTriangles_LinkClicked);
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // m_ckColors
            // 
            resources.ApplyResources(m_ckColors, "m_ckColors");
            m_ckColors.Checked = true;
            m_ckColors.CheckState = CheckState.Checked;
            m_ckColors.Name = "m_ckColors";
            m_ckColors.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // m_ckCurveLiv
            // 
            resources.ApplyResources(m_ckCurveLiv, "m_ckCurveLiv");
            m_ckCurveLiv.Checked = true;
            m_ckCurveLiv.CheckState = CheckState.Checked;
            m_ckCurveLiv.Name = "m_ckCurveLiv";
            m_ckCurveLiv.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // m_ckTriangles
            // 
            resources.ApplyResources(m_ckTriangles, "m_ckTriangles");
            m_ckTriangles.Checked = true;
            m_ckTriangles.CheckState = CheckState.Checked;
            m_ckTriangles.Name = "m_ckTriangles";
            m_ckTriangles.UseVisualStyleBackColor = true;
            // 
            // AnpSurfaceStyleDlg
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_btnCancel;
            Controls.Add(m_btnOk);
            Controls.Add(m_btnCancel);
            Controls.Add(groupBox1);
            Controls.Add(m_lblTitolo);
            Name = "AnpSurfaceStyleDlg";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
