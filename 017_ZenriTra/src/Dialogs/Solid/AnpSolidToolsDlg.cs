/*
 * A floating tool palette for AutoCAD solid work. Some buttons only queue a built-in command and
 * return focus to the drawing. Others hide the palette, run an interactive helper in AnpUtil or
 * AnpPromptMng, then show it again. RadiusCircleSweep is the one shared setting: the option panel
 * edits it, and the sweep and fillet handlers read it. The line, Z and 3D-polyline handlers work
 * together through WorkingLayer: lines drawn there are later moved to a chosen Z and joined.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using ZenriTra.Properties;
namespace ZenriTra.Dialogs.Solid
{
    /// <summary>
    /// The designer code binds each button's Click to a handler here; m_btnSolid is bound to
    /// m_btnFindDiff_Click.
    /// </summary>
    public class AnpSolidToolsDlg : Form
    {
        /// <summary>
        /// Starts at 0.075 and changes only when the panel's OK button is pressed. It is the first
        /// argument to both SweepAlongPath calls and the radius given to FilletEnts.
        /// </summary>
        private double RadiusCircleSweep = 0.075;
        /// <summary>
        /// Static, so the last Z typed in stays for every instance of the dialog and is offered as
        /// the default in btnSetZ_Click.
        /// </summary>
        static double CurZ;
        /// <summary>
        /// The line, Z and join handlers draw on, search and filter by this one layer name.
        /// </summary>
        string WorkingLayer = "ANP-PIP-TMP";

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox m_grpMainMenu;
        private System.Windows.Forms.Button m_btnIsothermal;
        private System.Windows.Forms.Button m_btnSolid;
        private System.Windows.Forms.Button m_btnSectionPlane;
        private System.Windows.Forms.Button m_buttonCancel;
        private System.Windows.Forms.Button m_btnCreateSection2D;
        private System.Windows.Forms.Button m_btnSweepParam;
        private System.Windows.Forms.FlowLayoutPanel m_cPnlExtrudeOpz;
        private System.Windows.Forms.Label m_cPnlLblOpzRadius;
        private System.Windows.Forms.NumericUpDown m_numSweepCircle;
        private System.Windows.Forms.Button m_cPnlBtnOK;
        private System.Windows.Forms.Button m_btnSolidCurve;
        private System.Windows.Forms.Button m_btnInvertCurve;
        private System.Windows.Forms.Button m_btnCreaSuperficie;
        private System.Windows.Forms.Button m_btnTassellate;
        private System.Windows.Forms.Button m_btnSolMesh;
        private System.Windows.Forms.Button m_btnExplode;
        private System.Windows.Forms.Button m_btnObj;
        private System.Windows.Forms.Button btnExtrp2p;
        private System.Windows.Forms.Button btnFillet;

        public AnpSolidToolsDlg()
        {
            InitializeComponent();
            // Replaces the designer's starting value of 1, so the spinner and the field match when
            // the dialog opens.
            m_numSweepCircle.Value = Convert.ToDecimal(RadiusCircleSweep);
        }
        private void m_buttonCancel_Click(object sender, EventArgs e)
        {
            // Hide keeps this instance alive, so RadiusCircleSweep keeps its value if the dialog
            // is shown again.
            this.DialogResult = DialogResult.Cancel;
            this.Hide();
        }
        private void m_btnSectionPlane_Click(object sender, EventArgs e)
        {
            // The trailing space acts as Enter for the queued command. AcSetFocus gives the
            // drawing window the keyboard, so the command can take its prompts.
            AnpPromptMng.SendStringToExecute("_.SECTIONPLANE _D ");
            AnpUtil.AcSetFocus();
        }
        private void m_btnCreateSection2D_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendStringToExecute("_.SECTIONPLANETOBLOCK ");
            AnpUtil.AcSetFocus();
        }

        private void m_btnSweepParam_Click(object sender, EventArgs e)
        {
            // This toggles the panel and places it (7,9) from m_btnSolid. With m_btnSolid at
            // (7,13), the panel lands at (14,22).
            if(!m_cPnlExtrudeOpz.Visible)
            {
                Point p = new Point(7, 9);
                p.X += m_btnSolid.Location.X;
                p.Y += m_btnSolid.Location.Y;
                m_cPnlExtrudeOpz.Location = p;
                m_cPnlExtrudeOpz.Visible = true;
            }
            else
            {
                m_cPnlExtrudeOpz.Visible = false;
            }
        }

        private void m_cPnlBtnOK_Click(object sender, EventArgs e)
        {
            m_cPnlExtrudeOpz.Visible = false;
            m_cPnlLblOpzRadius.Visible = false;
            // Only OK stores the value; hiding the panel with the "..." button keeps the previous
            // radius.
            RadiusCircleSweep = Convert.ToDouble(m_numSweepCircle.Value);
        }

        private void m_btnSolidCurve_Click(object sender, EventArgs e)
        {
            // The dialog is hidden so the user can pick objects in the drawing while the helper
            // runs. It is shown again after the helper returns.
            this.Hide();
            AnpUtil.SweepCurveAlongPath2();
            this.Show();
            AnpUtil.AcSetFocus();
        }

        private void m_btnInvertCurve_Click(object sender, EventArgs e)
        {
            this.Hide();
            AnpUtil.RevertCurve();
            this.Show();
            AnpUtil.AcSetFocus();
        }

        private void m_btnCreaSuperficie_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendStringToExecute("_.LOFT ");
            AnpUtil.AcSetFocus();
        }

        private void m_btnTassellate_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendStringToExecute("_.MESHOPTION ");
            AnpUtil.AcSetFocus();
        }

        private void m_btnSolMesh_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendStringToExecute("_.SOLMESH ");
            AnpUtil.AcSetFocus();
        }

        private void m_btnExplode_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendStringToExecute("_.EXPLODE ");
            AnpUtil.AcSetFocus();
        }

        private void m_btnObj_Click(object sender, EventArgs e)
        {
            AnpOnreRenderExportMng.ExportObjFile();
            AnpUtil.AcSetFocus();
        }

        private void m_btnFindDiff_Click(object sender, EventArgs e)
        {
            this.Hide();
            // This differs from btnExtrp2p_Click only in the second argument, false here.
            AnpUtil.SweepAlongPath(RadiusCircleSweep, false, true, ObjectId.Null, "");
            this.Show();
            AnpUtil.AcSetFocus();
        }

        private void btnExtrp2p_Click(object sender, EventArgs e)
        {
            this.Hide();
            AnpUtil.SweepAlongPath(RadiusCircleSweep, true, true, ObjectId.Null, "");
            this.Show();
            AnpUtil.AcSetFocus();
        }

        private void btnFillet_Click(object sender, EventArgs e)
        {
            this.Hide();
            List<ObjectId> lstLinesId = new List<ObjectId>();
            // A nonzero result, or fewer than two lines, reshows the dialog without refocusing the
            // drawing.
            if ((AnpPromptMng.SelectEntities(ref lstLinesId, "LINE", "Select entities:") != 0) || lstLinesId.Count < 2)
            {
                this.Show();
                return;
            }
            // On failure the error text is printed, and the dialog is still shown again.
            if (!AnpPromptMng.FilletEnts(lstLinesId, RadiusCircleSweep))
            {
                AnpPromptMng.WriteMessage($"\n{AnpPromptMng.LastError}");
            }
            this.Show();
            AnpUtil.AcSetFocus();
        }

        private void btnLine_Click(object sender, EventArgs e)
        {
            ObjectId WorkLayId;
            // Making the layer current means the line drawn below lands on WorkingLayer, where the
            // Z and join handlers look for it.
            AnpLayerMng.CreateLayer(WorkingLayer, 2, out WorkLayId, false);
            AnpLayerMng.SetCurrentLayer(WorkingLayer);
            Point3d PtEstr;
            int res = AnpPromptMng.SelectPoint(out PtEstr, AnpCustomResource.msgSelPuntoBase);
            // A nonzero result ends the handler with a message and draws nothing.
            if(res != 0)
            {
                AnpPromptMng.WriteMessage("\nInterrupt!");
                return;
            }
            Point3d Pt2;
            res = AnpPromptMng.SelectPoint(out Pt2, PtEstr, AnpCustomResource.msgSelSecPunto);
            if (res != 0)
            {
                AnpPromptMng.WriteMessage("\nInterrupt!");
                return;
            }
            // The second point is flattened to the base point's Z. For example, (0,0,5) and
            // (3,4,0) give a line from (0,0,5) to (3,4,5).
            Pt2 = new Point3d(Pt2.X, Pt2.Y, PtEstr.Z);
            // DrawLineTr runs inside the transaction opened here and committed by StopTransaction.
            AnpTransactionMng.StartTransaction();
            AnpPromptMng.DrawLineTr(PtEstr, Pt2, WorkingLayer);
            AnpTransactionMng.StopTransaction();
            AnpPromptMng.WriteMessage("\nNew line created...");
        }
        private void btnSetZ_Click(object sender, EventArgs e)
        {
            double z;
            // Only a positive result counts as an interrupt.
            int Res = AnpPromptMng.GetValue(CurZ, out z, "Current Z:");
            if(Res > 0)
            {
                AnpPromptMng.WriteMessage("\nInterrupt!");
                return;
            }
            // CurZ is stored before the line is picked, so it is kept even if the next prompt is
            // cancelled.
            CurZ = z;
            Entity baseEnt;
            Res = AnpPromptMng.SelectEntity(out baseEnt, "LINE", "\nSelect a line:", WorkingLayer);
            if(Res > 0)
            {
                AnpPromptMng.WriteMessage("\nInterrupt!");
                return;
            }
            // Only the first line whose end point equals the picked line's start point is joined;
            // baseLine is deleted there, so the loop stops at that match.
            Line baseLine = baseEnt as Line;
            ObjectId[] LinesId;
            AnpPromptMng.GetEntitiesIdByType("LINE", WorkingLayer, out LinesId);
            // With no lines on the layer, the handler returns before opening a transaction.
            if (LinesId.Count() == 0) return;
            // Every other line on the layer is a candidate for the join test below.
            List<Line> OtherLines = new List<Line>();
            foreach(ObjectId id in LinesId)
            {
                if(!id.Equals(baseEnt.ObjectId))
                    OtherLines.Add(AnpPromptMng.GetEntityById(id) as Line);
            }
            AnpTransactionMng.StartTransaction();
            bool bMoved = false;
            foreach(Line otl in OtherLines)
            {
                // The join case, traced: a line ends at (2,0,0), the picked line runs
                // (2,0,0)-(5,0,0), and CurZ is 3. The code draws (2,0,0)-(2,0,3), then
                // (2,0,3)-(5,0,3), and deletes the picked line. The matching line itself is left
                // unchanged.
                if(otl.EndPoint.Equals(baseLine.StartPoint))
                {
                    Point3d p1 = otl.EndPoint;
                    Point3d p2 = new Point3d(otl.EndPoint.X, otl.EndPoint.Y, CurZ);
                    AnpPromptMng.DrawLineTr(p1, p2, WorkingLayer);
                    Point3d prevp2 = p2;
                    p2 = new Point3d(baseLine.EndPoint.X, baseLine.EndPoint.Y, CurZ);
                    AnpPromptMng.DrawLineTr(prevp2, p2, WorkingLayer);
                    AnpPromptMng.DeleteEntityTr(baseLine.ObjectId);
                    bMoved = true;
                    break;
                }
            }
            // With no line ending at its start, the picked line is redrawn at CurZ on its own.
            if(!bMoved)
            {
                AnpPromptMng.DrawLineTr(new Point3d(baseLine.StartPoint.X, baseLine.StartPoint.Y, CurZ),
                    new Point3d(baseLine.EndPoint.X, baseLine.EndPoint.Y, CurZ), WorkingLayer);
                AnpPromptMng.DeleteEntityTr(baseLine.ObjectId);
            }
            // One commit covers every line drawn and the delete, in both branches.
            AnpTransactionMng.StopTransaction();
            AnpPromptMng.WriteMessage("\nDone!");
        }

        private void btnCreatePoly3d_Click(object sender, EventArgs e)
        {
            ObjectId[] LinesId;
            AnpPromptMng.GetEntitiesIdByType("LINE", WorkingLayer, out LinesId);
            if (LinesId.Count() == 0) return;
            // Every line on WorkingLayer is passed to JoinLines at once.
            AnpPolylineMng.JoinLines(LinesId, "0");
        }

        protected override void Dispose(bool disposing)
        {
            // Only managed components are released, and only when disposing is true.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the spinner range to -10000..10000 with three decimals and a step of 0.1.
        /// m_btnIsothermal is created hidden and has no Click handler. m_cPnlExtrudeOpz starts
        /// hidden and belongs to the form, not the group box.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSolidToolsDlg));
            this.m_grpMainMenu = new System.Windows.Forms.GroupBox();
            this.btnFillet = new System.Windows.Forms.Button();
            this.btnExtrp2p = new System.Windows.Forms.Button();
            this.m_btnObj = new System.Windows.Forms.Button();
            this.m_btnExplode = new System.Windows.Forms.Button();
            this.m_btnSolMesh = new System.Windows.Forms.Button();
            this.m_btnTassellate = new System.Windows.Forms.Button();
            this.m_btnCreaSuperficie = new System.Windows.Forms.Button();
            this.m_btnInvertCurve = new System.Windows.Forms.Button();
            this.m_btnSolidCurve = new System.Windows.Forms.Button();
            this.m_btnSweepParam = new System.Windows.Forms.Button();
            this.m_btnCreateSection2D = new System.Windows.Forms.Button();
            this.m_btnSolid = new System.Windows.Forms.Button();
            this.m_btnSectionPlane = new System.Windows.Forms.Button();
            this.m_buttonCancel = new System.Windows.Forms.Button();
            this.m_btnIsothermal = new System.Windows.Forms.Button();
            this.m_cPnlExtrudeOpz = new System.Windows.Forms.FlowLayoutPanel();
            this.m_cPnlLblOpzRadius = new System.Windows.Forms.Label();
            this.m_numSweepCircle = new System.Windows.Forms.NumericUpDown();
            this.m_cPnlBtnOK = new System.Windows.Forms.Button();
            this.m_grpMainMenu.SuspendLayout();
            this.m_cPnlExtrudeOpz.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numSweepCircle)).BeginInit();
            this.SuspendLayout();
            // 
            // m_grpMainMenu
            // 
            this.m_grpMainMenu.Controls.Add(this.btnFillet);
            this.m_grpMainMenu.Controls.Add(this.btnExtrp2p);
            this.m_grpMainMenu.Controls.Add(this.m_btnObj);
            this.m_grpMainMenu.Controls.Add(this.m_btnExplode);
            this.m_grpMainMenu.Controls.Add(this.m_btnSolMesh);
            this.m_grpMainMenu.Controls.Add(this.m_btnTassellate);
            this.m_grpMainMenu.Controls.Add(this.m_btnCreaSuperficie);
            this.m_grpMainMenu.Controls.Add(this.m_btnInvertCurve);
            this.m_grpMainMenu.Controls.Add(this.m_btnSolidCurve);
            this.m_grpMainMenu.Controls.Add(this.m_btnSweepParam);
            this.m_grpMainMenu.Controls.Add(this.m_btnCreateSection2D);
            this.m_grpMainMenu.Controls.Add(this.m_btnSolid);
            this.m_grpMainMenu.Controls.Add(this.m_btnSectionPlane);
            this.m_grpMainMenu.Controls.Add(this.m_buttonCancel);
            this.m_grpMainMenu.Location = new System.Drawing.Point(7, 1);
            this.m_grpMainMenu.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_grpMainMenu.Name = "m_grpMainMenu";
            this.m_grpMainMenu.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_grpMainMenu.Size = new System.Drawing.Size(221, 523);
            this.m_grpMainMenu.TabIndex = 12;
            this.m_grpMainMenu.TabStop = false;
            // 
            // btnFillet
            // 
            this.btnFillet.BackColor = System.Drawing.Color.Purple;
            this.btnFillet.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFillet.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnFillet.ForeColor = System.Drawing.Color.White;
            this.btnFillet.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnFillet.Location = new System.Drawing.Point(139, 46);
            this.btnFillet.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnFillet.Name = "btnFillet";
            this.btnFillet.Size = new System.Drawing.Size(28, 24);
            this.btnFillet.TabIndex = 17;
            this.btnFillet.Text = "F";
            this.btnFillet.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnFillet.UseVisualStyleBackColor = false;
            this.btnFillet.Click += new System.EventHandler(this.btnFillet_Click);
            // 
            // btnExtrp2p
            // 
            this.btnExtrp2p.BackColor = System.Drawing.Color.Purple;
            this.btnExtrp2p.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExtrp2p.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExtrp2p.ForeColor = System.Drawing.Color.White;
            this.btnExtrp2p.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExtrp2p.Location = new System.Drawing.Point(175, 13);
            this.btnExtrp2p.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnExtrp2p.Name = "btnExtrp2p";
            this.btnExtrp2p.Size = new System.Drawing.Size(28, 24);
            this.btnExtrp2p.TabIndex = 16;
            this.btnExtrp2p.Text = ">";
            this.btnExtrp2p.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnExtrp2p.UseVisualStyleBackColor = false;
            this.btnExtrp2p.Click += new System.EventHandler(this.btnExtrp2p_Click);
            // 
            // m_btnObj
            // 
            this.m_btnObj.BackColor = System.Drawing.Color.Purple;
            this.m_btnObj.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnObj.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnObj.ForeColor = System.Drawing.Color.White;
            this.m_btnObj.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnObj.Location = new System.Drawing.Point(54, 490);
            this.m_btnObj.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_btnObj.Name = "m_btnObj";
            this.m_btnObj.Size = new System.Drawing.Size(40, 32);
            this.m_btnObj.TabIndex = 15;
            this.m_btnObj.Text = "OBJ";
            this.m_btnObj.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_btnObj.UseVisualStyleBackColor = false;
            this.m_btnObj.Click += new System.EventHandler(this.m_btnObj_Click);
            // 
            // m_btnExplode
            // 
            this.m_btnExplode.BackColor = System.Drawing.Color.Purple;
            this.m_btnExplode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnExplode.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnExplode.ForeColor = System.Drawing.Color.White;
            this.m_btnExplode.Image = ((System.Drawing.Image)(resources.GetObject("m_btnExplode.Image")));
            this.m_btnExplode.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnExplode.Location = new System.Drawing.Point(54, 458);
            this.m_btnExplode.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_btnExplode.Name = "m_btnExplode";
            this.m_btnExplode.Size = new System.Drawing.Size(40, 32);
            this.m_btnExplode.TabIndex = 14;
            this.m_btnExplode.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_btnExplode.UseVisualStyleBackColor = false;
            this.m_btnExplode.Click += new System.EventHandler(this.m_btnExplode_Click);
            // 
            // m_btnSolMesh
            // 
            this.m_btnSolMesh.BackColor = System.Drawing.Color.Purple;
            this.m_btnSolMesh.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnSolMesh.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnSolMesh.ForeColor = System.Drawing.Color.White;
            this.m_btnSolMesh.Image = ((System.Drawing.Image)(resources.GetObject("m_btnSolMesh.Image")));
            this.m_btnSolMesh.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnSolMesh.Location = new System.Drawing.Point(7, 458);
            this.m_btnSolMesh.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_btnSolMesh.Name = "m_btnSolMesh";
            this.m_btnSolMesh.Size = new System.Drawing.Size(40, 32);
            this.m_btnSolMesh.TabIndex = 13;
            this.m_btnSolMesh.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_btnSolMesh.UseVisualStyleBackColor = false;
            this.m_btnSolMesh.Click += new System.EventHandler(this.m_btnSolMesh_Click);
            // 
            // m_btnTassellate
            // 
            this.m_btnTassellate.BackColor = System.Drawing.Color.Purple;
            this.m_btnTassellate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnTassellate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnTassellate.ForeColor = System.Drawing.Color.White;
            this.m_btnTassellate.Image = ((System.Drawing.Image)(resources.GetObject("m_btnTassellate.Image")));
            this.m_btnTassellate.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnTassellate.Location = new System.Drawing.Point(8, 267);
            this.m_btnTassellate.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_btnTassellate.Name = "m_btnTassellate";
            this.m_btnTassellate.Size = new System.Drawing.Size(196, 58);
            this.m_btnTassellate.TabIndex = 12;
            this.m_btnTassellate.Text = "Triangola Sup.";
            this.m_btnTassellate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_btnTassellate.UseVisualStyleBackColor = false;
            this.m_btnTassellate.Click += new System.EventHandler(this.m_btnTassellate_Click);
            // 
            // m_btnCreaSuperficie
            // 
            this.m_btnCreaSuperficie.BackColor = System.Drawing.Color.Purple;
            this.m_btnCreaSuperficie.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnCreaSuperficie.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnCreaSuperficie.ForeColor = System.Drawing.Color.White;
            this.m_btnCreaSuperficie.Image = ((System.Drawing.Image)(resources.GetObject("m_btnCreaSuperficie.Image")));
            this.m_btnCreaSuperficie.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnCreaSuperficie.Location = new System.Drawing.Point(8, 203);
            this.m_btnCreaSuperficie.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_btnCreaSuperficie.Name = "m_btnCreaSuperficie";
            this.m_btnCreaSuperficie.Size = new System.Drawing.Size(196, 58);
            this.m_btnCreaSuperficie.TabIndex = 11;
            this.m_btnCreaSuperficie.Text = "Crea Superficie";
            this.m_btnCreaSuperficie.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_btnCreaSuperficie.UseVisualStyleBackColor = false;
            this.m_btnCreaSuperficie.Click += new System.EventHandler(this.m_btnCreaSuperficie_Click);
            // 
            // m_btnInvertCurve
            // 
            this.m_btnInvertCurve.BackColor = System.Drawing.Color.Purple;
            this.m_btnInvertCurve.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnInvertCurve.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnInvertCurve.ForeColor = System.Drawing.Color.White;
            this.m_btnInvertCurve.Image = ((System.Drawing.Image)(resources.GetObject("m_btnInvertCurve.Image")));
            this.m_btnInvertCurve.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnInvertCurve.Location = new System.Drawing.Point(7, 140);
            this.m_btnInvertCurve.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_btnInvertCurve.Name = "m_btnInvertCurve";
            this.m_btnInvertCurve.Size = new System.Drawing.Size(196, 58);
            this.m_btnInvertCurve.TabIndex = 10;
            this.m_btnInvertCurve.Text = "Inverti Curva";
            this.m_btnInvertCurve.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_btnInvertCurve.UseVisualStyleBackColor = false;
            this.m_btnInvertCurve.Click += new System.EventHandler(this.m_btnInvertCurve_Click);
            // 
            // m_btnSolidCurve
            // 
            this.m_btnSolidCurve.BackColor = System.Drawing.Color.Purple;
            this.m_btnSolidCurve.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnSolidCurve.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnSolidCurve.ForeColor = System.Drawing.Color.White;
            this.m_btnSolidCurve.Image = ((System.Drawing.Image)(resources.GetObject("m_btnSolidCurve.Image")));
            this.m_btnSolidCurve.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnSolidCurve.Location = new System.Drawing.Point(7, 76);
            this.m_btnSolidCurve.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_btnSolidCurve.Name = "m_btnSolidCurve";
            this.m_btnSolidCurve.Size = new System.Drawing.Size(196, 58);
            this.m_btnSolidCurve.TabIndex = 9;
            this.m_btnSolidCurve.Text = "Estrusione  Curva";
            this.m_btnSolidCurve.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_btnSolidCurve.UseVisualStyleBackColor = false;
            this.m_btnSolidCurve.Click += new System.EventHandler(this.m_btnSolidCurve_Click);
            // 
            // m_btnSweepParam
            // 
            this.m_btnSweepParam.BackColor = System.Drawing.Color.Purple;
            this.m_btnSweepParam.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnSweepParam.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnSweepParam.ForeColor = System.Drawing.Color.White;
            this.m_btnSweepParam.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnSweepParam.Location = new System.Drawing.Point(175, 46);
            this.m_btnSweepParam.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_btnSweepParam.Name = "m_btnSweepParam";
            this.m_btnSweepParam.Size = new System.Drawing.Size(28, 24);
            this.m_btnSweepParam.TabIndex = 8;
            this.m_btnSweepParam.Text = "...";
            this.m_btnSweepParam.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_btnSweepParam.UseVisualStyleBackColor = false;
            this.m_btnSweepParam.Click += new System.EventHandler(this.m_btnSweepParam_Click);
            // 
            // m_btnCreateSection2D
            // 
            this.m_btnCreateSection2D.BackColor = System.Drawing.Color.Green;
            this.m_btnCreateSection2D.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnCreateSection2D.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnCreateSection2D.ForeColor = System.Drawing.Color.White;
            this.m_btnCreateSection2D.Image = ((System.Drawing.Image)(resources.GetObject("m_btnCreateSection2D.Image")));
            this.m_btnCreateSection2D.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnCreateSection2D.Location = new System.Drawing.Point(7, 393);
            this.m_btnCreateSection2D.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_btnCreateSection2D.Name = "m_btnCreateSection2D";
            this.m_btnCreateSection2D.Size = new System.Drawing.Size(196, 58);
            this.m_btnCreateSection2D.TabIndex = 7;
            this.m_btnCreateSection2D.Text = "Esegui Sezione";
            this.m_btnCreateSection2D.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_btnCreateSection2D.UseVisualStyleBackColor = false;
            this.m_btnCreateSection2D.Click += new System.EventHandler(this.m_btnCreateSection2D_Click);
            // 
            // m_btnSolid
            // 
            this.m_btnSolid.BackColor = System.Drawing.Color.Purple;
            this.m_btnSolid.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnSolid.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnSolid.ForeColor = System.Drawing.Color.White;
            this.m_btnSolid.Image = ((System.Drawing.Image)(resources.GetObject("m_btnSolid.Image")));
            this.m_btnSolid.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnSolid.Location = new System.Drawing.Point(7, 13);
            this.m_btnSolid.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_btnSolid.Name = "m_btnSolid";
            this.m_btnSolid.Size = new System.Drawing.Size(126, 58);
            this.m_btnSolid.TabIndex = 4;
            this.m_btnSolid.Text = "Estrusione  Cerchio";
            this.m_btnSolid.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_btnSolid.UseVisualStyleBackColor = false;
            this.m_btnSolid.Click += new System.EventHandler(this.m_btnFindDiff_Click);
            // 
            // m_btnSectionPlane
            // 
            this.m_btnSectionPlane.BackColor = System.Drawing.Color.Green;
            this.m_btnSectionPlane.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnSectionPlane.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnSectionPlane.ForeColor = System.Drawing.Color.White;
            this.m_btnSectionPlane.Image = ((System.Drawing.Image)(resources.GetObject("m_btnSectionPlane.Image")));
            this.m_btnSectionPlane.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnSectionPlane.Location = new System.Drawing.Point(7, 330);
            this.m_btnSectionPlane.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_btnSectionPlane.Name = "m_btnSectionPlane";
            this.m_btnSectionPlane.Size = new System.Drawing.Size(196, 58);
            this.m_btnSectionPlane.TabIndex = 1;
            this.m_btnSectionPlane.Text = "Piano di Sezione";
            this.m_btnSectionPlane.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_btnSectionPlane.UseVisualStyleBackColor = false;
            this.m_btnSectionPlane.Click += new System.EventHandler(this.m_btnSectionPlane_Click);
            // 
            // m_buttonCancel
            // 
            this.m_buttonCancel.BackColor = System.Drawing.Color.DimGray;
            this.m_buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_buttonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_buttonCancel.ForeColor = System.Drawing.Color.White;
            this.m_buttonCancel.Image = ((System.Drawing.Image)(resources.GetObject("m_buttonCancel.Image")));
            this.m_buttonCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_buttonCancel.Location = new System.Drawing.Point(99, 458);
            this.m_buttonCancel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_buttonCancel.Name = "m_buttonCancel";
            this.m_buttonCancel.Size = new System.Drawing.Size(104, 58);
            this.m_buttonCancel.TabIndex = 2;
            this.m_buttonCancel.Text = "Close";
            this.m_buttonCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_buttonCancel.UseVisualStyleBackColor = false;
            this.m_buttonCancel.Click += new System.EventHandler(this.m_buttonCancel_Click);
            // 
            // m_btnIsothermal
            // 
            this.m_btnIsothermal.BackColor = System.Drawing.Color.Red;
            this.m_btnIsothermal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnIsothermal.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnIsothermal.ForeColor = System.Drawing.Color.White;
            this.m_btnIsothermal.Image = ((System.Drawing.Image)(resources.GetObject("m_btnIsothermal.Image")));
            this.m_btnIsothermal.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnIsothermal.Location = new System.Drawing.Point(7, 523);
            this.m_btnIsothermal.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_btnIsothermal.Name = "m_btnIsothermal";
            this.m_btnIsothermal.Size = new System.Drawing.Size(200, 58);
            this.m_btnIsothermal.TabIndex = 6;
            this.m_btnIsothermal.Text = "Iso Thermal";
            this.m_btnIsothermal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_btnIsothermal.UseVisualStyleBackColor = false;
            this.m_btnIsothermal.Visible = false;
            // 
            // m_cPnlExtrudeOpz
            // 
            this.m_cPnlExtrudeOpz.Controls.Add(this.m_cPnlLblOpzRadius);
            this.m_cPnlExtrudeOpz.Controls.Add(this.m_numSweepCircle);
            this.m_cPnlExtrudeOpz.Controls.Add(this.m_cPnlBtnOK);
            this.m_cPnlExtrudeOpz.Location = new System.Drawing.Point(14, 537);
            this.m_cPnlExtrudeOpz.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_cPnlExtrudeOpz.Name = "m_cPnlExtrudeOpz";
            this.m_cPnlExtrudeOpz.Padding = new System.Windows.Forms.Padding(4, 3, 0, 0);
            this.m_cPnlExtrudeOpz.Size = new System.Drawing.Size(214, 66);
            this.m_cPnlExtrudeOpz.TabIndex = 13;
            this.m_cPnlExtrudeOpz.Visible = false;
            // 
            // m_cPnlLblOpzRadius
            // 
            this.m_cPnlLblOpzRadius.AutoSize = true;
            this.m_cPnlLblOpzRadius.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cPnlLblOpzRadius.Location = new System.Drawing.Point(8, 3);
            this.m_cPnlLblOpzRadius.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.m_cPnlLblOpzRadius.Name = "m_cPnlLblOpzRadius";
            this.m_cPnlLblOpzRadius.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.m_cPnlLblOpzRadius.Size = new System.Drawing.Size(62, 21);
            this.m_cPnlLblOpzRadius.TabIndex = 2;
            this.m_cPnlLblOpzRadius.Text = "Diameter";
            this.m_cPnlLblOpzRadius.Visible = false;
            // 
            // m_numSweepCircle
            // 
            this.m_numSweepCircle.DecimalPlaces = 3;
            this.m_numSweepCircle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_numSweepCircle.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.m_numSweepCircle.Location = new System.Drawing.Point(78, 6);
            this.m_numSweepCircle.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_numSweepCircle.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.m_numSweepCircle.Minimum = new decimal(new int[] {
            10000,
            0,
            0,
            -2147483648});
            this.m_numSweepCircle.Name = "m_numSweepCircle";
            this.m_numSweepCircle.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_numSweepCircle.Size = new System.Drawing.Size(79, 22);
            this.m_numSweepCircle.TabIndex = 200;
            this.m_numSweepCircle.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // m_cPnlBtnOK
            // 
            this.m_cPnlBtnOK.Location = new System.Drawing.Point(165, 6);
            this.m_cPnlBtnOK.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.m_cPnlBtnOK.Name = "m_cPnlBtnOK";
            this.m_cPnlBtnOK.Size = new System.Drawing.Size(43, 27);
            this.m_cPnlBtnOK.TabIndex = 201;
            this.m_cPnlBtnOK.Text = "OK";
            this.m_cPnlBtnOK.UseVisualStyleBackColor = true;
            this.m_cPnlBtnOK.Click += new System.EventHandler(this.m_cPnlBtnOK_Click);
            // 
            // AnpSolidToolsDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(234, 624);
            this.ControlBox = false;
            this.Controls.Add(this.m_cPnlExtrudeOpz);
            this.Controls.Add(this.m_btnIsothermal);
            this.Controls.Add(this.m_grpMainMenu);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpSolidToolsDlg";
            this.Text = "Solid-Tools";
            this.m_grpMainMenu.ResumeLayout(false);
            this.m_cPnlExtrudeOpz.ResumeLayout(false);
            this.m_cPnlExtrudeOpz.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numSweepCircle)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
