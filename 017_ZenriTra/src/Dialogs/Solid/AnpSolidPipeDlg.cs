/*
 * A WinForms tool window drives AutoCAD prompts to build pipe solids in stages. The user draws
 * working lines on a temporary layer and lifts them to an elevation, or adds a riser where a line
 * meets a neighbour. The lines are then joined into polylines, the corners filleted, and a circle
 * swept along the paths onto the pipe layer. The static CurZ carries the elevation between button
 * handlers, and lblZ shows it rounded to three decimals. Spin-box sizes are divided by 1000 before
 * use, and closing saves the raw pipe size to settings.
 */
#region Namespace Inclusions

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

#endregion

namespace ZenriTra.Dialogs.Solid;

public class AnpSolidPipeDlg : Form
{
    /// <summary>
    /// Static, so the elevation is shared by every instance and kept after the form is hidden or
    /// recreated; the constructor shows it in lblZ.
    /// </summary>
    private static double CurZ;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button m_buttonCancel;
    private System.Windows.Forms.Button m_btnSolid;
    private System.Windows.Forms.Label m_cPnlLblOpzRadius;
    private System.Windows.Forms.NumericUpDown m_numSweepCircle;
    private System.Windows.Forms.Button btnLine;
    private System.Windows.Forms.Button btnSetZ;
    private System.Windows.Forms.Button btnCreatePoly3d;
    private System.Windows.Forms.Button btnGetZ;
    private System.Windows.Forms.Label lblZ;
    private System.Windows.Forms.Button btnFillet;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.NumericUpDown mNumPrecision;
    private System.Windows.Forms.Button btnHelp;
    private System.Windows.Forms.Button btnTraslate;
    private System.Windows.Forms.NumericUpDown mFilletRadius;
    /// <summary>
    /// Holds the undivided spin-box value, which is what Cancel saves to settings; the initializer
    /// is overwritten from settings in the constructor.
    /// </summary>
    private double RadiusCircleSweep = 0.1;
    private string WorkingLayer = "ANP-PIP-TMP";
    private string PipeLayer = "ANP-PIPE";


    public AnpSolidPipeDlg()
    {
        InitializeComponent();
        RadiusCircleSweep = Settings.Default.g_PipeSize;
        // A saved size outside the spin box's 0–10000 range makes NumericUpDown throw
        // ArgumentOutOfRangeException here.
        m_numSweepCircle.Value = Convert.ToDecimal(RadiusCircleSweep);
        mNumPrecision.Value = 5;
        SetZ(CurZ);
    }

    /// <summary>Cancel form and exit</summary>
    private void m_buttonCancel_Click(object sender, EventArgs e)
    {
        Settings.Default.g_PipeSize = RadiusCircleSweep;
        Settings.Default.Save();
        DialogResult = DialogResult.Cancel;
        // Hide rather than Close keeps the instance and its fields alive for reuse.
        Hide();
    }

    private void SetZ(double Z)
    {
        // N3 rounds to three decimals, so reading the label back loses finer precision; this also
        // replaces the designer text "Z:" before GetZ can parse it.
        lblZ.Text = Z.ToString("N3");
    }

    private void GetZ()
    {
        CurZ = Convert.ToDouble(lblZ.Text);
    }

    private double GetPrecision()
    {
        double p = Convert.ToDouble(mNumPrecision.Value);
        // The designer allows -10000..10000, so zero or negative precision falls back to 3.
        if (p <= 0)
        {
            p = 3;
        }

        return p;
    }

    private double GetRadius()
    {
        // Side effect: caches the raw value so Cancel saves the latest size. Zero becomes 100, so
        // the result is 0.1; 250 gives 0.25.
        RadiusCircleSweep = Convert.ToDouble(m_numSweepCircle.Value);
        if (RadiusCircleSweep <= 0)
        {
            RadiusCircleSweep = 100;
        }

        return RadiusCircleSweep / 1000;
    }

    private double GetFilletRadius()
    {
        // A return of 0 signals the fallback to the pipe radius in btnFillet_Click.
        return Convert.ToDouble(mFilletRadius.Value) / 1000;
    }

    /// <summary>Draw a solid along selected polylines 3d</summary>
    private void m_btnSolid_Click(object sender, EventArgs e)
    {
        // Hiding lets the user pick paths in the drawing; the form reappears afterwards.
        Hide();
        // The result is discarded; the call only refreshes RadiusCircleSweep before the sweep call
        // reads it again.
        GetRadius();
        AnpLayerMng.CreateLayer(PipeLayer, 3, out _, false);
        AnpUtil.SweepAlongPath(GetRadius(), false, true, ObjectId.Null, PipeLayer);
        Show();
        AnpUtil.AcSetFocus();
    }

    /// <summary>Create working Line</summary>
    private void btnLine_Click(object sender, EventArgs e)
    {
        AnpLayerMng.CreateLayer(WorkingLayer, 2, out _, false);
        AnpLayerMng.SetCurrentLayer(WorkingLayer);
        // Repeats until either point prompt returns nonzero, so Escape ends the loop.
        while (true)
        {
            if (AnpPromptMng.SelectPoint(out var ptBase,
                    Properties.AnpCustomResource.msgSelPuntoBase) != 0)
            {
                AnpPromptMng.WriteMessage("\nInterrupt!");
                break;
            }

            var pt = Point3d.Origin;
            if (AnpPromptMng.SelectPoint(out pt, ptBase,
                    Properties.AnpCustomResource.msgSelSecPunto) != 0)
            {
                AnpPromptMng.WriteMessage("\nInterrupt!");
                break;
            }

            // The second point takes the base Z, so every line is level at the base point's
            // elevation.
            pt = new Point3d(pt.X, pt.Y, ptBase.Z);

            // DrawLineTr is only called inside this Start/Stop pair.
            AnpTransactionMng.StartTransaction();
            AnpPromptMng.DrawLineTr(ptBase, pt, WorkingLayer);
            AnpTransactionMng.StopTransaction();
            AnpPromptMng.WriteMessage("\nNew line created...");
        }
    }

    private void btnSetZ_Click(object sender, EventArgs e)
    {
        SetZ(CurZ);
        // A result above zero counts as a cancelled pick; only lines or polylines on the working
        // layer qualify.
        if (AnpPromptMng.SelectEntity(out var entity, "LINE,POLYLINE",
                "\nSelect a line:", WorkingLayer) > 0)
        {
            AnpPromptMng.WriteMessage("\nInterrupt!");
            return;
        }

        if (AnpPromptMng.GetValue(CurZ, out var ValZ, "Current Z:") > 0)
        {
            AnpPromptMng.WriteMessage("\nInterrupt!");
            return;
        }

        CurZ = ValZ;
        // A non-Line entity is displaced by (0,0,CurZ), so it moves up by CurZ rather than to
        // CurZ.
        var selLine = entity as Autodesk.AutoCAD.DatabaseServices.Line;
        if (selLine == null)
        {
            var pt = Point3d.Origin;
            var n = new Point3d(0, 0, CurZ);
            AnpPromptMng.MoveByEntityId(entity!.ObjectId, pt, n);
            AnpPromptMng.WriteMessage("\nTraslated!");
            return;
        }

        AnpPromptMng.GetEntitiesIdByType("LINE", WorkingLayer, out var ids);
        if (ids.Count() == 0)
        {
            return;
        }

        // With one working line, a copy is drawn at CurZ and the old line deleted after the
        // transaction closes.
        if (ids.Count() == 1)
        {
            AnpTransactionMng.StartTransaction();
            var PointA1 = new Point3d(selLine.StartPoint.X,
                selLine.StartPoint.Y, CurZ);
            var PointA2 =
                new Point3d(selLine.EndPoint.X, selLine.EndPoint.Y, CurZ);
            AnpPromptMng.DrawLineTr(PointA1, PointA2, WorkingLayer);
            AnpTransactionMng.StopTransaction();
            AnpPromptMng.DeleteEntity(ids[0]);
            AnpPromptMng.WriteMessage("\nDone!");
            return;
        }

        // Collects every other working line, excluding the selected one, as candidate neighbours.
        var lines = new List<Autodesk.AutoCAD.DatabaseServices.Line>();
        foreach (var id in ids)
        {
            if (!id.Equals(entity.ObjectId))
            {
                lines.Add(AnpPromptMng.GetEntityById(id) as
                    Autodesk.AutoCAD.DatabaseServices.Line);
            }
        }

        AnpTransactionMng.StartTransaction();

        var moved = false;
        foreach (var line in lines)
        {
            // The first neighbour whose end matches the selected start gets a riser. Example:
            // neighbour ends at (5,0,0), selected runs to (9,0,0), CurZ 2: draws (5,0,0)-(5,0,2)
            // then (5,0,2)-(9,0,2).
            if (line.EndPoint.Equals(selLine.StartPoint))
            {
                var pt1 = new Point3d(line.EndPoint.X, line.EndPoint.Y, CurZ);
                AnpPromptMng.DrawLineTr(line.EndPoint, pt1, WorkingLayer);
                var pt2 = new Point3d(selLine.EndPoint.X, selLine.EndPoint.Y, CurZ);
                AnpPromptMng.DrawLineTr(pt1, pt2, WorkingLayer);
                AnpPromptMng.DeleteEntityTr(selLine.ObjectId);
                moved = true;
                break;
            }
        }

        // With no connected neighbour, the selected line is simply redrawn at CurZ.
        if (!moved)
        {
            var PointB1 = new Point3d(selLine.StartPoint.X, selLine.StartPoint.Y, CurZ);
            var PointB2 = new Point3d(selLine.EndPoint.X, selLine.EndPoint.Y, CurZ);
            AnpPromptMng.DrawLineTr(PointB1, PointB2, WorkingLayer);
            AnpPromptMng.DeleteEntityTr(selLine.ObjectId);
        }

        AnpTransactionMng.StopTransaction();
        AnpPromptMng.WriteMessage("\nDone!");
    }

    /// <summary>Create 3d polyline</summary>
    private void btnCreatePoly3d_Click(object sender, EventArgs e)
    {
        // Every LINE on the working layer is joined, and the source lines are deleted afterwards.
        AnpUtil.AcSetFocus();
        AnpPromptMng.GetEntitiesIdByType("LINE", WorkingLayer, out var ids);
        if (ids.Count() == 0)
        {
            return;
        }

        AnpPolylineMng.JoinLines(ids, WorkingLayer);
        AnpPromptMng.DeleteEntities(ids);
        AnpPromptMng.WriteMessage("\nJoined!");
    }

    private void btnGetZ_Click(object sender, EventArgs e)
    {
        AnpUtil.AcSetFocus();
        if (AnpPromptMng.SelectPoint(out var pt, "Select point for Z:") != 0)
        {
            AnpPromptMng.WriteMessage("\nCancel!");
            return;
        }

        // Lowers the picked Z by half the sized radius. Example: Z 3.0 and size 100 give 3.0 -
        // 0.1/2 = 2.950.
        CurZ = pt.Z - GetRadius() / 2;
        SetZ(CurZ);
        AnpPromptMng.WriteMessage("\nCurZ:" + CurZ.ToString("N3"));
    }

    /// <summary>Fillet 3d polyline</summary>
    private void btnFillet_Click(object sender, EventArgs e)
    {
        AnpUtil.AcSetFocus();
        var FilR = GetFilletRadius();
        // A zero fillet radius falls back to the pipe radius.
        if (FilR == 0)
        {
            FilR = GetRadius();
        }

        AnpLayerMng.CreateLayer(PipeLayer, 3, out _, false);
        // A false result skips the regen.
        if (!AnpPolylineMng.Fillet3DPolyline(FilR, WorkingLayer, out _,
                GetPrecision(), true))
        {
            return;
        }

        AnpPromptMng.Regen();
    }

    private void btnHelp_Click(object sender, EventArgs e)
    {
        AnpCommon.GoToUrl("https://help.example/pipe-tools/");
    }

    private void btnTraslate_Click(object sender, EventArgs e)
    {
        // Reloads CurZ from the label so the prompt defaults to the value shown.
        GetZ();
        if (AnpPromptMng.SelectEntity(out var entity, "", "\nSelect an Entity to " +
                                                          "traslate:", "") > 0)
        {
            AnpPromptMng.WriteMessage("\nCancel!");
            return;
        }


        if (AnpPromptMng.GetValue(CurZ, out var ValZ, "Current Z:") > 0)
        {
            AnpPromptMng.WriteMessage("\nCancel!");
            return;
        }

        // Only the label changes; CurZ keeps its value until GetZ reads the label on the next
        // Up/Dw. The entity moves by a displacement of ValZ.
        SetZ(ValZ);
        var pt = Point3d.Origin;
        var n = new Point3d(0, 0, ValZ);
        AnpPromptMng.MoveByEntityId(entity!.ObjectId, pt, n);
        AnpPromptMng.WriteMessage("\nTraslated!");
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
    /// In the Minimum for mNumPrecision, the int.MinValue flags word sets the decimal's sign bit,
    /// giving -10000; mFilletRadius keeps the default range of 0 to 100.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSolidPipeDlg));
        this.m_buttonCancel = new System.Windows.Forms.Button();
        this.m_btnSolid = new System.Windows.Forms.Button();
        this.m_cPnlLblOpzRadius = new System.Windows.Forms.Label();
        this.m_numSweepCircle = new System.Windows.Forms.NumericUpDown();
        this.btnLine = new System.Windows.Forms.Button();
        this.btnSetZ = new System.Windows.Forms.Button();
        this.btnCreatePoly3d = new System.Windows.Forms.Button();
        this.btnGetZ = new System.Windows.Forms.Button();
        this.lblZ = new System.Windows.Forms.Label();
        this.btnFillet = new System.Windows.Forms.Button();
        this.label1 = new System.Windows.Forms.Label();
        this.mNumPrecision = new System.Windows.Forms.NumericUpDown();
        this.btnHelp = new System.Windows.Forms.Button();
        this.btnTraslate = new System.Windows.Forms.Button();
        this.mFilletRadius = new System.Windows.Forms.NumericUpDown();
        ((System.ComponentModel.ISupportInitialize)(this.m_numSweepCircle)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.mNumPrecision)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.mFilletRadius)).BeginInit();
        this.SuspendLayout();
        // 
        // m_buttonCancel
        // 
        this.m_buttonCancel.BackColor = System.Drawing.Color.DimGray;
        this.m_buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.m_buttonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.m_buttonCancel.ForeColor = System.Drawing.Color.White;
        this.m_buttonCancel.Image = ((System.Drawing.Image)(resources.GetObject("m_buttonCancel.Image")));
        this.m_buttonCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.m_buttonCancel.Location = new System.Drawing.Point(203, 232);
        this.m_buttonCancel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.m_buttonCancel.Name = "m_buttonCancel";
        this.m_buttonCancel.Size = new System.Drawing.Size(92, 38);
        this.m_buttonCancel.TabIndex = 3;
        this.m_buttonCancel.Text = "Close";
        this.m_buttonCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.m_buttonCancel.UseVisualStyleBackColor = false;
        this.m_buttonCancel.Click += new System.EventHandler(this.m_buttonCancel_Click);
        // 
        // m_btnSolid
        // 
        this.m_btnSolid.BackColor = System.Drawing.Color.Purple;
        this.m_btnSolid.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.m_btnSolid.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.m_btnSolid.ForeColor = System.Drawing.Color.White;
        this.m_btnSolid.Image = ((System.Drawing.Image)(resources.GetObject("m_btnSolid.Image")));
        this.m_btnSolid.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.m_btnSolid.Location = new System.Drawing.Point(13, 12);
        this.m_btnSolid.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.m_btnSolid.Name = "m_btnSolid";
        this.m_btnSolid.Size = new System.Drawing.Size(90, 38);
        this.m_btnSolid.TabIndex = 5;
        this.m_btnSolid.Text = "Pipe";
        this.m_btnSolid.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.m_btnSolid.UseVisualStyleBackColor = false;
        this.m_btnSolid.Click += new System.EventHandler(this.m_btnSolid_Click);
        // 
        // m_cPnlLblOpzRadius
        // 
        this.m_cPnlLblOpzRadius.AutoSize = true;
        this.m_cPnlLblOpzRadius.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.m_cPnlLblOpzRadius.Location = new System.Drawing.Point(104, 18);
        this.m_cPnlLblOpzRadius.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        this.m_cPnlLblOpzRadius.Name = "m_cPnlLblOpzRadius";
        this.m_cPnlLblOpzRadius.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
        this.m_cPnlLblOpzRadius.Size = new System.Drawing.Size(17, 21);
        this.m_cPnlLblOpzRadius.TabIndex = 201;
        this.m_cPnlLblOpzRadius.Text = "D";
        this.m_cPnlLblOpzRadius.Visible = false;
        // 
        // m_numSweepCircle
        // 
        this.m_numSweepCircle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.m_numSweepCircle.Increment = new decimal(new int[] { 10, 0, 0, 0 });
        this.m_numSweepCircle.Location = new System.Drawing.Point(122, 21);
        this.m_numSweepCircle.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.m_numSweepCircle.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
        this.m_numSweepCircle.Name = "m_numSweepCircle";
        this.m_numSweepCircle.RightToLeft = System.Windows.Forms.RightToLeft.No;
        this.m_numSweepCircle.Size = new System.Drawing.Size(60, 22);
        this.m_numSweepCircle.TabIndex = 202;
        this.m_numSweepCircle.Value = new decimal(new int[] { 100, 0, 0, 0 });
        // 
        // btnLine
        // 
        this.btnLine.BackColor = System.Drawing.Color.Purple;
        this.btnLine.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btnLine.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btnLine.ForeColor = System.Drawing.Color.White;
        this.btnLine.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.btnLine.Location = new System.Drawing.Point(13, 106);
        this.btnLine.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.btnLine.Name = "btnLine";
        this.btnLine.Size = new System.Drawing.Size(63, 30);
        this.btnLine.TabIndex = 203;
        this.btnLine.Text = "Line";
        this.btnLine.UseVisualStyleBackColor = false;
        this.btnLine.Click += new System.EventHandler(this.btnLine_Click);
        // 
        // btnSetZ
        // 
        this.btnSetZ.BackColor = System.Drawing.Color.Purple;
        this.btnSetZ.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btnSetZ.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btnSetZ.ForeColor = System.Drawing.Color.White;
        this.btnSetZ.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.btnSetZ.Location = new System.Drawing.Point(93, 106);
        this.btnSetZ.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.btnSetZ.Name = "btnSetZ";
        this.btnSetZ.Size = new System.Drawing.Size(71, 30);
        this.btnSetZ.TabIndex = 204;
        this.btnSetZ.Text = "Set Z";
        this.btnSetZ.UseVisualStyleBackColor = false;
        this.btnSetZ.Click += new System.EventHandler(this.btnSetZ_Click);
        // 
        // btnCreatePoly3d
        // 
        this.btnCreatePoly3d.BackColor = System.Drawing.Color.Purple;
        this.btnCreatePoly3d.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btnCreatePoly3d.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btnCreatePoly3d.ForeColor = System.Drawing.Color.White;
        this.btnCreatePoly3d.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.btnCreatePoly3d.Location = new System.Drawing.Point(205, 106);
        this.btnCreatePoly3d.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.btnCreatePoly3d.Name = "btnCreatePoly3d";
        this.btnCreatePoly3d.Size = new System.Drawing.Size(90, 30);
        this.btnCreatePoly3d.TabIndex = 205;
        this.btnCreatePoly3d.Text = "Join Lines";
        this.btnCreatePoly3d.UseVisualStyleBackColor = false;
        this.btnCreatePoly3d.Click += new System.EventHandler(this.btnCreatePoly3d_Click);
        // 
        // btnGetZ
        // 
        this.btnGetZ.BackColor = System.Drawing.Color.Purple;
        this.btnGetZ.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btnGetZ.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btnGetZ.ForeColor = System.Drawing.Color.White;
        this.btnGetZ.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.btnGetZ.Location = new System.Drawing.Point(164, 106);
        this.btnGetZ.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.btnGetZ.Name = "btnGetZ";
        this.btnGetZ.Size = new System.Drawing.Size(33, 30);
        this.btnGetZ.TabIndex = 206;
        this.btnGetZ.Text = "...";
        this.btnGetZ.UseVisualStyleBackColor = false;
        this.btnGetZ.Click += new System.EventHandler(this.btnGetZ_Click);
        // 
        // lblZ
        // 
        this.lblZ.AutoSize = true;
        this.lblZ.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblZ.Location = new System.Drawing.Point(232, 18);
        this.lblZ.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        this.lblZ.Name = "lblZ";
        this.lblZ.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
        this.lblZ.Size = new System.Drawing.Size(18, 21);
        this.lblZ.TabIndex = 207;
        this.lblZ.Text = "Z:";
        // 
        // btnFillet
        // 
        this.btnFillet.BackColor = System.Drawing.Color.Purple;
        this.btnFillet.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btnFillet.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btnFillet.ForeColor = System.Drawing.Color.White;
        this.btnFillet.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.btnFillet.Location = new System.Drawing.Point(205, 136);
        this.btnFillet.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.btnFillet.Name = "btnFillet";
        this.btnFillet.Size = new System.Drawing.Size(90, 32);
        this.btnFillet.TabIndex = 208;
        this.btnFillet.Text = "Fillet";
        this.btnFillet.UseVisualStyleBackColor = false;
        this.btnFillet.Click += new System.EventHandler(this.btnFillet_Click);
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.label1.Location = new System.Drawing.Point(104, 55);
        this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        this.label1.Name = "label1";
        this.label1.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
        this.label1.Size = new System.Drawing.Size(17, 21);
        this.label1.TabIndex = 209;
        this.label1.Text = "R";
        this.label1.Visible = false;
        // 
        // mNumPrecision
        // 
        this.mNumPrecision.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.mNumPrecision.Location = new System.Drawing.Point(122, 58);
        this.mNumPrecision.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.mNumPrecision.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
        this.mNumPrecision.Minimum = new decimal(new int[] { 10000, 0, 0, int.MinValue });
        this.mNumPrecision.Name = "mNumPrecision";
        this.mNumPrecision.RightToLeft = System.Windows.Forms.RightToLeft.No;
        this.mNumPrecision.Size = new System.Drawing.Size(60, 22);
        this.mNumPrecision.TabIndex = 210;
        this.mNumPrecision.Value = new decimal(new int[] { 5, 0, 0, 0 });
        // 
        // btnHelp
        // 
        this.btnHelp.BackColor = System.Drawing.Color.Purple;
        this.btnHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btnHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btnHelp.ForeColor = System.Drawing.Color.White;
        this.btnHelp.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.btnHelp.Location = new System.Drawing.Point(13, 236);
        this.btnHelp.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.btnHelp.Name = "btnHelp";
        this.btnHelp.Size = new System.Drawing.Size(63, 31);
        this.btnHelp.TabIndex = 211;
        this.btnHelp.Text = "Help";
        this.btnHelp.UseVisualStyleBackColor = false;
        this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
        // 
        // btnTraslate
        // 
        this.btnTraslate.BackColor = System.Drawing.Color.Purple;
        this.btnTraslate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btnTraslate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btnTraslate.ForeColor = System.Drawing.Color.White;
        this.btnTraslate.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.btnTraslate.Location = new System.Drawing.Point(93, 136);
        this.btnTraslate.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.btnTraslate.Name = "btnTraslate";
        this.btnTraslate.Size = new System.Drawing.Size(71, 32);
        this.btnTraslate.TabIndex = 212;
        this.btnTraslate.Text = "Up/Dw";
        this.btnTraslate.UseVisualStyleBackColor = false;
        this.btnTraslate.Click += new System.EventHandler(this.btnTraslate_Click);
        // 
        // mFilletRadius
        // 
        this.mFilletRadius.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.mFilletRadius.Increment = new decimal(new int[] { 10, 0, 0, 0 });
        this.mFilletRadius.Location = new System.Drawing.Point(205, 174);
        this.mFilletRadius.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.mFilletRadius.Name = "mFilletRadius";
        this.mFilletRadius.RightToLeft = System.Windows.Forms.RightToLeft.No;
        this.mFilletRadius.Size = new System.Drawing.Size(90, 22);
        this.mFilletRadius.TabIndex = 213;
        // 
        // AnpSolidPipeDlg
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(308, 282);
        this.ControlBox = false;
        this.Controls.Add(this.mFilletRadius);
        this.Controls.Add(this.btnTraslate);
        this.Controls.Add(this.btnHelp);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.mNumPrecision);
        this.Controls.Add(this.btnFillet);
        this.Controls.Add(this.lblZ);
        this.Controls.Add(this.btnGetZ);
        this.Controls.Add(this.btnCreatePoly3d);
        this.Controls.Add(this.btnSetZ);
        this.Controls.Add(this.btnLine);
        this.Controls.Add(this.m_cPnlLblOpzRadius);
        this.Controls.Add(this.m_numSweepCircle);
        this.Controls.Add(this.m_btnSolid);
        this.Controls.Add(this.m_buttonCancel);
        this.Name = "AnpSolidPipeDlg";
        this.Text = "Melbelix - Pipe Tools";
        ((System.ComponentModel.ISupportInitialize)(this.m_numSweepCircle)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.mNumPrecision)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.mFilletRadius)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
