using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Application = System.Windows.Forms.Application;
using Color = System.Drawing.Color;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace Virtual
{
public class RensavikStripDlg : Form
{
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Panel panel9;
    private System.Windows.Forms.LinkLabel m_cLblSelPoly;
    private System.Windows.Forms.Button m_cBtnSelPolyLine;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.PictureBox pictureBox4;
    private System.Windows.Forms.PictureBox m_btnStripColor;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.LinkLabel m_cLinkColor;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.RadioButton m_rbTypeCont;
    private System.Windows.Forms.RadioButton m_rbTypeTratt;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.NumericUpDown m_NumTrattLeng;
    private System.Windows.Forms.NumericUpDown m_NumLineWidth;
    private System.Windows.Forms.Panel panel2;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.Button m_cBtnOk;
    private System.Windows.Forms.Panel panel3;
    private System.Windows.Forms.Label m_lblTitolo;
    private System.Windows.Forms.Button m_BtnCreateStrip;
    private System.Windows.Forms.Label label9;
    private System.Windows.Forms.TextBox m_cTxtName;
    private System.Windows.Forms.ColorDialog m_ColorDlg;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.RadioButton m_rbDouble;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.Label m_lblNumbPoly;
    private System.Windows.Forms.CheckBox m_ckCrea3D;
    private System.Windows.Forms.NumericUpDown m_NumStrip3DHeight;
    private System.Windows.Forms.Label label11;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.Label label10;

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


    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RensavikStripDlg));
        this.panel9 = new System.Windows.Forms.Panel();
        this.m_lblNumbPoly = new System.Windows.Forms.Label();
        this.label5 = new System.Windows.Forms.Label();
        this.m_cLblSelPoly = new System.Windows.Forms.LinkLabel();
        this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
        this.label1 = new System.Windows.Forms.Label();
        this.panel1 = new System.Windows.Forms.Panel();
        this.pictureBox4 = new System.Windows.Forms.PictureBox();
        this.m_btnStripColor = new System.Windows.Forms.PictureBox();
        this.label3 = new System.Windows.Forms.Label();
        this.m_cLinkColor = new System.Windows.Forms.LinkLabel();
        this.label2 = new System.Windows.Forms.Label();
        this.m_rbTypeCont = new System.Windows.Forms.RadioButton();
        this.m_rbTypeTratt = new System.Windows.Forms.RadioButton();
        this.label4 = new System.Windows.Forms.Label();
        this.label6 = new System.Windows.Forms.Label();
        this.m_NumTrattLeng = new System.Windows.Forms.NumericUpDown();
        this.m_NumLineWidth = new System.Windows.Forms.NumericUpDown();
        this.panel2 = new System.Windows.Forms.Panel();
        this.label7 = new System.Windows.Forms.Label();
        this.label8 = new System.Windows.Forms.Label();
        this.m_cBtnOk = new System.Windows.Forms.Button();
        this.panel3 = new System.Windows.Forms.Panel();
        this.m_lblTitolo = new System.Windows.Forms.Label();
        this.m_BtnCreateStrip = new System.Windows.Forms.Button();
        this.label9 = new System.Windows.Forms.Label();
        this.m_cTxtName = new System.Windows.Forms.TextBox();
        this.m_ColorDlg = new System.Windows.Forms.ColorDialog();
        this.groupBox1 = new System.Windows.Forms.GroupBox();
        this.m_rbDouble = new System.Windows.Forms.RadioButton();
        this.m_ckCrea3D = new System.Windows.Forms.CheckBox();
        this.m_NumStrip3DHeight = new System.Windows.Forms.NumericUpDown();
        this.label11 = new System.Windows.Forms.Label();
        this.groupBox2 = new System.Windows.Forms.GroupBox();
        this.label10 = new System.Windows.Forms.Label();
        this.panel9.SuspendLayout();
        this.panel1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.m_btnStripColor)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.m_NumTrattLeng)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.m_NumLineWidth)).BeginInit();
        this.groupBox1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.m_NumStrip3DHeight)).BeginInit();
        this.groupBox2.SuspendLayout();
        this.SuspendLayout();
        // 
        // panel9
        // 
        this.panel9.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
        this.panel9.Controls.Add(this.m_lblNumbPoly);
        this.panel9.Controls.Add(this.label5);
        this.panel9.Controls.Add(this.m_cLblSelPoly);
        this.panel9.Controls.Add(this.m_cBtnSelPolyLine);
        this.panel9.Controls.Add(this.label1);
        resources.ApplyResources(this.panel9, "panel9");
        this.panel9.Name = "panel9";
        // 
        // m_lblNumbPoly
        // 
        resources.ApplyResources(this.m_lblNumbPoly, "m_lblNumbPoly");
        this.m_lblNumbPoly.Name = "m_lblNumbPoly";
        // 
        // label5
        // 
        resources.ApplyResources(this.label5, "label5");
        this.label5.Name = "label5";
        // 
        // m_cLblSelPoly
        // 
        resources.ApplyResources(this.m_cLblSelPoly, "m_cLblSelPoly");
        this.m_cLblSelPoly.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
        this.m_cLblSelPoly.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
        this.m_cLblSelPoly.Name = "m_cLblSelPoly";
        this.m_cLblSelPoly.TabStop = true;
        this.m_cLblSelPoly.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLblSelPoly_LinkClicked);
        // 
        // m_cBtnSelPolyLine
        // 
        resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
        this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
        this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
        this.m_cBtnSelPolyLine.Click += new System.EventHandler(this.m_cBtnSelPolyLine_Click);
        // 
        // label1
        // 
        resources.ApplyResources(this.label1, "label1");
        this.label1.Name = "label1";
        // 
        // panel1
        // 
        this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
        this.panel1.Controls.Add(this.pictureBox4);
        this.panel1.Controls.Add(this.m_btnStripColor);
        this.panel1.Controls.Add(this.label3);
        this.panel1.Controls.Add(this.m_cLinkColor);
        resources.ApplyResources(this.panel1, "panel1");
        this.panel1.Name = "panel1";
        // 
        // pictureBox4
        // 
        this.pictureBox4.Cursor = System.Windows.Forms.Cursors.Hand;
        resources.ApplyResources(this.pictureBox4, "pictureBox4");
        this.pictureBox4.Name = "pictureBox4";
        this.pictureBox4.TabStop = false;
        this.pictureBox4.Click += new System.EventHandler(this.m_btnStripColor_Click);
        // 
        // m_btnStripColor
        // 
        this.m_btnStripColor.BackColor = System.Drawing.Color.White;
        this.m_btnStripColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.m_btnStripColor.Cursor = System.Windows.Forms.Cursors.Arrow;
        resources.ApplyResources(this.m_btnStripColor, "m_btnStripColor");
        this.m_btnStripColor.Name = "m_btnStripColor";
        this.m_btnStripColor.TabStop = false;
        this.m_btnStripColor.Click += new System.EventHandler(this.m_btnStripColor_Click);
        // 
        // label3
        // 
        resources.ApplyResources(this.label3, "label3");
        this.label3.ForeColor = System.Drawing.Color.Black;
        this.label3.Name = "label3";
        // 
        // m_cLinkColor
        // 
        this.m_cLinkColor.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
        resources.ApplyResources(this.m_cLinkColor, "m_cLinkColor");
        this.m_cLinkColor.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
        this.m_cLinkColor.Name = "m_cLinkColor";
        this.m_cLinkColor.TabStop = true;
        this.m_cLinkColor.VisitedLinkColor = System.Drawing.Color.Gray;
        this.m_cLinkColor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLinkColor_LinkClicked);
        // 
        // label2
        // 
        resources.ApplyResources(this.label2, "label2");
        this.label2.Name = "label2";
        // 
        // m_rbTypeCont
        // 
        resources.ApplyResources(this.m_rbTypeCont, "m_rbTypeCont");
        this.m_rbTypeCont.Checked = true;
        this.m_rbTypeCont.Name = "m_rbTypeCont";
        this.m_rbTypeCont.TabStop = true;
        this.m_rbTypeCont.UseVisualStyleBackColor = true;
        // 
        // m_rbTypeTratt
        // 
        resources.ApplyResources(this.m_rbTypeTratt, "m_rbTypeTratt");
        this.m_rbTypeTratt.Name = "m_rbTypeTratt";
        this.m_rbTypeTratt.UseVisualStyleBackColor = true;
        this.m_rbTypeTratt.CheckedChanged += new System.EventHandler(this.m_rbTypeTratt_CheckedChanged);
        // 
        // label4
        // 
        resources.ApplyResources(this.label4, "label4");
        this.label4.Name = "label4";
        // 
        // label6
        // 
        resources.ApplyResources(this.label6, "label6");
        this.label6.Name = "label6";
        // 
        // m_NumTrattLeng
        // 
        this.m_NumTrattLeng.BackColor = System.Drawing.Color.White;
        this.m_NumTrattLeng.DecimalPlaces = 2;
        resources.ApplyResources(this.m_NumTrattLeng, "m_NumTrattLeng");
        this.m_NumTrattLeng.ForeColor = System.Drawing.Color.DimGray;
        this.m_NumTrattLeng.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
        this.m_NumTrattLeng.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
        this.m_NumTrattLeng.Name = "m_NumTrattLeng";
        this.m_NumTrattLeng.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
        // 
        // m_NumLineWidth
        // 
        this.m_NumLineWidth.DecimalPlaces = 2;
        this.m_NumLineWidth.ForeColor = System.Drawing.Color.DimGray;
        resources.ApplyResources(this.m_NumLineWidth, "m_NumLineWidth");
        this.m_NumLineWidth.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
        this.m_NumLineWidth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
        this.m_NumLineWidth.Name = "m_NumLineWidth";
        this.m_NumLineWidth.Value = new decimal(new int[] {
            12,
            0,
            0,
            131072});
        // 
        // panel2
        // 
        this.panel2.BackColor = System.Drawing.Color.Gainsboro;
        resources.ApplyResources(this.panel2, "panel2");
        this.panel2.Name = "panel2";
        // 
        // label7
        // 
        resources.ApplyResources(this.label7, "label7");
        this.label7.ForeColor = System.Drawing.Color.DimGray;
        this.label7.Name = "label7";
        // 
        // label8
        // 
        resources.ApplyResources(this.label8, "label8");
        this.label8.ForeColor = System.Drawing.Color.Black;
        this.label8.Name = "label8";
        // 
        // m_cBtnOk
        // 
        this.m_cBtnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
        resources.ApplyResources(this.m_cBtnOk, "m_cBtnOk");
        this.m_cBtnOk.Name = "m_cBtnOk";
        this.m_cBtnOk.UseVisualStyleBackColor = true;
        this.m_cBtnOk.Click += new System.EventHandler(this.m_cBtnOk_Click);
        // 
        // panel3
        // 
        this.panel3.BackColor = System.Drawing.Color.Gainsboro;
        resources.ApplyResources(this.panel3, "panel3");
        this.panel3.Name = "panel3";
        // 
        // m_lblTitolo
        // 
        resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
        this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
        this.m_lblTitolo.Name = "m_lblTitolo";
        // 
        // m_BtnCreateStrip
        // 
        this.m_BtnCreateStrip.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
        resources.ApplyResources(this.m_BtnCreateStrip, "m_BtnCreateStrip");
        this.m_BtnCreateStrip.Name = "m_BtnCreateStrip";
        this.m_BtnCreateStrip.UseVisualStyleBackColor = true;
        this.m_BtnCreateStrip.Click += new System.EventHandler(this.m_BtnCreateStrip_Click);
        // 
        // label9
        // 
        resources.ApplyResources(this.label9, "label9");
        this.label9.ForeColor = System.Drawing.Color.Black;
        this.label9.Name = "label9";
        // 
        // m_cTxtName
        // 
        this.m_cTxtName.ForeColor = System.Drawing.Color.DimGray;
        resources.ApplyResources(this.m_cTxtName, "m_cTxtName");
        this.m_cTxtName.Name = "m_cTxtName";
        // 
        // groupBox1
        // 
        this.groupBox1.Controls.Add(this.m_rbDouble);
        this.groupBox1.Controls.Add(this.label2);
        this.groupBox1.Controls.Add(this.m_rbTypeCont);
        this.groupBox1.Controls.Add(this.m_rbTypeTratt);
        this.groupBox1.Controls.Add(this.label4);
        this.groupBox1.Controls.Add(this.m_NumTrattLeng);
        resources.ApplyResources(this.groupBox1, "groupBox1");
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.TabStop = false;
        // 
        // m_rbDouble
        // 
        resources.ApplyResources(this.m_rbDouble, "m_rbDouble");
        this.m_rbDouble.Name = "m_rbDouble";
        this.m_rbDouble.UseVisualStyleBackColor = true;
        // 
        // m_ckCrea3D
        // 
        resources.ApplyResources(this.m_ckCrea3D, "m_ckCrea3D");
        this.m_ckCrea3D.Name = "m_ckCrea3D";
        this.m_ckCrea3D.UseVisualStyleBackColor = true;
        // 
        // m_NumStrip3DHeight
        // 
        this.m_NumStrip3DHeight.DecimalPlaces = 2;
        this.m_NumStrip3DHeight.ForeColor = System.Drawing.Color.DimGray;
        this.m_NumStrip3DHeight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
        resources.ApplyResources(this.m_NumStrip3DHeight, "m_NumStrip3DHeight");
        this.m_NumStrip3DHeight.Name = "m_NumStrip3DHeight";
        // 
        // label11
        // 
        resources.ApplyResources(this.label11, "label11");
        this.label11.Name = "label11";
        // 
        // groupBox2
        // 
        this.groupBox2.Controls.Add(this.label10);
        this.groupBox2.Controls.Add(this.m_ckCrea3D);
        this.groupBox2.Controls.Add(this.m_NumStrip3DHeight);
        this.groupBox2.Controls.Add(this.label11);
        resources.ApplyResources(this.groupBox2, "groupBox2");
        this.groupBox2.Name = "groupBox2";
        this.groupBox2.TabStop = false;
        // 
        // label10
        // 
        resources.ApplyResources(this.label10, "label10");
        this.label10.Name = "label10";
        // 
        // $this
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.White;
        this.Controls.Add(this.groupBox2);
        this.Controls.Add(this.groupBox1);
        this.Controls.Add(this.label9);
        this.Controls.Add(this.m_cTxtName);
        this.Controls.Add(this.m_BtnCreateStrip);
        this.Controls.Add(this.panel3);
        this.Controls.Add(this.m_lblTitolo);
        this.Controls.Add(this.panel2);
        this.Controls.Add(this.label7);
        this.Controls.Add(this.label8);
        this.Controls.Add(this.m_cBtnOk);
        this.Controls.Add(this.m_NumLineWidth);
        this.Controls.Add(this.label6);
        this.Controls.Add(this.panel1);
        this.Controls.Add(this.panel9);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "RensavikStripDlg";
        this.ShowInTaskbar = false;
        this.Load += new System.EventHandler(this.RensavikStripesDlg_Load);
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RensavikStripesDlg_FormClosing);
        this.panel9.ResumeLayout(false);
        this.panel9.PerformLayout();
        this.panel1.ResumeLayout(false);
        this.panel1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.m_btnStripColor)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.m_NumTrattLeng)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.m_NumLineWidth)).EndInit();
        this.groupBox1.ResumeLayout(false);
        this.groupBox1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.m_NumStrip3DHeight)).EndInit();
        this.groupBox2.ResumeLayout(false);
        this.groupBox2.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    RensavikStrip m_cStrip;

    public RensavikStripDlg(ref RensavikStrip cStrip)
    {
        InitializeComponent();

        Program.InitializeLanguage();

        m_cStrip = cStrip;

        if (m_cStrip.Type == 1)
        {
            m_rbTypeTratt.Checked = true;
            m_NumTrattLeng.Value = m_cStrip.LenghtDash;
        }
        else if (m_cStrip.Type == 2)
        {
            m_rbDouble.Checked = true;
        }

        if (m_cStrip.Width <= m_NumLineWidth.Maximum && m_cStrip.Width >= m_NumLineWidth.Minimum)
        {
            m_NumLineWidth.Value = m_cStrip.Width;
        }

        if (string.IsNullOrEmpty(m_cStrip.Name))
        {
            m_cTxtName.Text = m_cStrip.Name;
        }

        m_btnStripColor.BackColor = RensavikCommon.GetColorFromString(m_cStrip.Color, Color.White);

        if (cStrip.CreateStripes3D == 1)
        {
            m_ckCrea3D.Checked = true;
            m_NumStrip3DHeight.Value = cStrip.Heigth;
        }

        m_lblNumbPoly.Text = m_cStrip.GetPolylinesId("STRIPESPID").Count.ToString();
    }

    private void RensavikStripesDlg_FormClosing(object sender, FormClosingEventArgs e)
    {
        if (Owner != null)
        {
            ((RensavikSceneMngDlg)Owner).FormStripesClosed();
            Owner.Opacity = 100;
        }
        RensavikUtil.AcSetFocus();
    }

    private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
    {
        SelectPolyAndCreateStrip();
    }

    private void m_cLblSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        SelectPolyAndCreateStrip();
    }

    private void SelectPolyAndCreateStrip()
    {
        this.Opacity = 0;

        ObjectId[] selIds;

        int ret = RensavikPromptMng.SelectEntities(out selIds, "POLYLINE", "\n" + RensavikCustomResource.msgSel3dPoly);

        if (ret == 1) //Cancel)
        {
            this.Opacity = 100;
            return;
        }
        else if (ret == 2) //Empty
        {
            this.Opacity = 100;
            return;
        }

        foreach (ObjectId eaId in selIds)
        {
            if (eaId.IsValid && !eaId.IsErased && !RensavikPromptMng.ObjectIsUsed(eaId))
            {
                m_cStrip.AddObjectId(eaId, "STRIPESPID");
            }
        }

        m_lblNumbPoly.Text = m_cStrip.GetPolylinesId("STRIPESPID").Count.ToString();

        if (m_cTxtName.Text == "")
        {
            this.Opacity = 100;
            return;
        }

        ArrayList cIdsPoly = new ArrayList();
        cIdsPoly.AddRange(m_cStrip.GetPolylinesId("STRIPESPID"));

        CreateStripes(cIdsPoly);

        this.Opacity = 100; ;
    }

    private void CreateStripes(ArrayList cPolylinesList)
    {
        if (Program.LandDocument.DocumentDestroyed)
        {
            return;
        }

        RensavikLayerMngr layMng = new RensavikLayerMngr();
        Document cApcDoc = Program.LandDocument.ActiveDocument;

        using (DocumentLock docLock = cApcDoc.LockDocument())
        {

            string strLayerName;
            if (string.IsNullOrEmpty(m_cStrip.LayerName))
            {
                strLayerName = layMng.GetNewLayerName("RENSAVIK-STP-", m_cTxtName.Text.ToUpper());
            }
            else
            {
                strLayerName = m_cStrip.LayerName;
            }

            Color cNewColor = m_btnStripColor.BackColor;
            Autodesk.AutoCAD.Colors.Color cAcadColor = RensavikCommon.GetAcadColor(cNewColor);

            ObjectId acLayerId;
            if (!layMng.Create(strLayerName, true, cAcadColor, false, out acLayerId))
            {
                System.Windows.Forms.MessageBox.Show(RensavikCustomResource.msgLayerNotCreate + " " + strLayerName);
                return;
            }

            m_cStrip.LayerName = strLayerName;
            m_cStrip.LayerId = acLayerId;

            //+++ Pulisco il layer delle strisce
            if (!layMng.Clear(strLayerName, m_cStrip.GetPolylinesId("STRIPESPID")))
            {
                System.Windows.Forms.MessageBox.Show(RensavikCustomResource.msgLayerEntNotRemove + " " + strLayerName);
            }

            /// Ciclo le polylines
            foreach (ObjectId cPolyId in cPolylinesList)
            {
                ///Verifico se la polyline e' valida
                if (cPolyId.IsValid && !cPolyId.IsErased)
                {
                    CreateStrip(cPolyId);

                    layMng.Clear(m_cStrip.LayerName, "POLYLINE,LWPOLYLINE", m_cStrip.GetPolylinesId("STRIPESPID"));
                }
            }
        }

        m_cBtnOk_Click(null, null);
    }

    private bool CreateStrip(ObjectId cPolyId)
    {
        DBObject acObject;
        bool ret = RensavikPromptMng.GetEntityById(cPolyId, out acObject);

        if (ret == false)
        {
            return false;
        }

        Polyline3d acPoly3d = acObject as Polyline3d;

        if (acPoly3d == null)
        {
            System.Windows.Forms.MessageBox.Show(RensavikCustomResource.msgPoly3DSelNotCorrect);
            m_cBtnSelPolyLine.Enabled = true;
            m_cLblSelPoly.Enabled = true;
            return false;
        }

        RensavikStripesMng ocsMng = new RensavikStripesMng();

        if (m_ckCrea3D.Checked == true)
        {
            ocsMng.CreateStrip3D = true;
            ocsMng.Height3D = (double)m_NumStrip3DHeight.Value;
        }

        ocsMng.CreateStrip(acPoly3d, m_rbTypeTratt.Checked, m_rbDouble.Checked, m_cStrip.LayerName, m_NumTrattLeng.Value, m_NumLineWidth.Value);

        SaveXData();

        return true;
    }

    private void m_cBtnOk_Click(object sender, EventArgs e)
    {
        ObjectId acLayerId = m_cStrip.LayerId;

        if (!acLayerId.IsValid || acLayerId.IsErased)
        {
            this.Close();
            return;
        }

        if (m_cTxtName.Text == "")
        {
            System.Windows.Forms.MessageBox.Show(RensavikCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        SaveXData();

        ////Aggiorno i dati al UcPanel
        Program.UCScenaPanel.InizializeControl();

        this.Close();
    }

    private void SaveXData()
    {
        if (m_cStrip.LayerId.IsValid)
        {
            string strColor = m_btnStripColor.BackColor.R.ToString() + " " + m_btnStripColor.BackColor.G.ToString() + " " + m_btnStripColor.BackColor.B.ToString();

            Program.LandDocument.Database.SetXData(m_cStrip.LayerId, "VIRTUAL", "STRIPES", m_cStrip.LayerName);

            ArrayList cPolyIds = m_cStrip.GetPolylinesId("STRIPESPID");
            int conta = 1;
            foreach (ObjectId cPolyId in cPolyIds)
            {
                if (cPolyId.IsValid && !cPolyId.IsErased)
                {
                    Program.LandDocument.Database.SetXData(cPolyId, "VIRTUAL", "STRIPESPID", m_cStrip.LayerName);
                }

                string strPolyCorrId;
                if (Program.LandDocument.Database.GetXData(cPolyId, "VIRTUAL", "POLYCORR", out strPolyCorrId))
                {
                    Program.LandDocument.Database.SetXData(m_cStrip.LayerId, "VIRTUAL", "STRIPESPN" + conta.ToString(), strPolyCorrId);
                    conta++;
                }
            }

            Program.LandDocument.Database.SetXData(m_cStrip.LayerId, "VIRTUAL", "STRIPESN", m_cTxtName.Text);
            Program.LandDocument.Database.SetXData(m_cStrip.LayerId, "VIRTUAL", "STRIPESW", ((double)m_NumLineWidth.Value).ToString());
            Program.LandDocument.Database.SetXData(m_cStrip.LayerId, "VIRTUAL", "STRIPESDL", ((double)m_NumTrattLeng.Value).ToString());

            int iTipo = 0;
            if (m_rbTypeTratt.Checked == true)
            {
                iTipo = 1;
            }
            else if (m_rbDouble.Checked == true)
            {
                iTipo = 2;
            }

            Program.LandDocument.Database.SetXData(m_cStrip.LayerId, "VIRTUAL", "STRIPESD", iTipo.ToString());
            Program.LandDocument.Database.SetXData(m_cStrip.LayerId, "VIRTUAL", "STRIPESC", strColor);

            int iCreateStrip3D = 0;
            if (m_ckCrea3D.Checked == true)
            {
                iCreateStrip3D = 1;
                
            }

            Program.LandDocument.Database.SetXData(m_cStrip.LayerId, "VIRTUAL", "STRIPES3D", iCreateStrip3D.ToString());
            Program.LandDocument.Database.SetXData(m_cStrip.LayerId, "VIRTUAL", "STRIPES3DH", (m_NumStrip3DHeight.Value).ToString());

        }

    }

    private void m_rbTypeTratt_CheckedChanged(object sender, EventArgs e)
    {
        if (m_rbTypeTratt.Checked == true)
        {
            m_NumTrattLeng.Enabled = true;
        }
        else
        {
            m_NumTrattLeng.Enabled = false;
        }
    }

    private void RensavikStripesDlg_Load(object sender, EventArgs e)
    {
        m_cTxtName.Text = m_cStrip.Name;

        if (m_cStrip.Type == 0)
        {
            m_rbTypeCont.Checked = true;
        }
        else if (m_cStrip.Type == 1)
        {
            m_rbTypeTratt.Checked = true;
        }

        else if (m_cStrip.Type == 2)
        {
            m_rbDouble.Checked = true;
        }

        if (m_cStrip.Width <= m_NumLineWidth.Maximum && m_cStrip.Width >= m_NumLineWidth.Minimum)
        {
            m_NumLineWidth.Value = m_cStrip.Width;
        }
        m_NumTrattLeng.Value = m_cStrip.LenghtDash;
    }

    private void m_BtnCreateStrip_Click(object sender, EventArgs e)
    {
        if (m_cTxtName.Text == "")
        {
            System.Windows.Forms.MessageBox.Show(RensavikCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        if (m_cStrip.GetPolylinesId("STRIPESPID").Count == 0)
        {
            System.Windows.Forms.MessageBox.Show(RensavikCustomResource.msgPolylineNotSel, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        this.Cursor = Cursors.WaitCursor;

        ArrayList cIdsPoly = m_cStrip.GetPolylinesId("STRIPESPID");

        CreateStripes(cIdsPoly);

        this.Cursor = Cursors.Arrow;
    }

    private void m_btnStripColor_Click(object sender, EventArgs e)
    {
        SelectColor();
    }

    private void m_cLinkColor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        SelectColor();
    }

    private void SelectColor()
    {
        if (m_ColorDlg.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
        {
            return;
        }

        m_btnStripColor.BackColor = m_ColorDlg.Color;
    }
}

}
