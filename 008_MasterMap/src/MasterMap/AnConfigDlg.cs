/*
 * Lets the user edit the values kept in Properties.Settings.Default: a circle radius, three color
 * indices, a points-from-draw flag, a rotation angle and the UI culture. The constructor copies
 * each setting into its control, turning color indices into swatch colors with AnpUtil.GetColor
 * and the stored angle into the control's form with AnpUtil.GetGradi. Each color swatch and its
 * link open the AutoCAD color dialog, and the picked color is kept only as the swatch's BackColor.
 * The OK handler converts everything back and saves the settings. It then rebuilds the layers,
 * reloads and redraws the points from the document database, and calls Regen before closing.
 * Closing the form any other way saves nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace MasterMap
{
    public class AnConfigDlg : AnBaseDlg
    {
        private System.Windows.Forms.PictureBox m_cPtcCamere;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Picture boxes serve as clickable color swatches, here and for the other two colors;
        /// their BackColor is the only place a picked color lives until OK turns it back into an
        /// index.
        /// </summary>
        private System.Windows.Forms.PictureBox m_btnColorPntRil;
        private System.Windows.Forms.LinkLabel m_LinkColorPntRil;
        private System.Windows.Forms.Label m_LblColorProj;
        private System.Windows.Forms.PictureBox m_btnColorPnt;
        private System.Windows.Forms.LinkLabel m_LinkColorPnt;
        private System.Windows.Forms.NumericUpDown m_numRadiusCircle;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button m_cBtnOk;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox m_ckPointsFromDraw;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.PictureBox m_btnColorLines;
        private System.Windows.Forms.LinkLabel m_LinkColorLinee;
        private System.Windows.Forms.ComboBox m_cmbLanguage;
        private System.Windows.Forms.GroupBox groupBox3;
        /// <summary>
        /// Holds the angle as the user sees it, limited to -180..180 by InitializeComponent, while
        /// the setting holds the AnpUtil.GetRadianti form of that value.
        /// </summary>
        private System.Windows.Forms.NumericUpDown m_numAngleRotation;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public AnConfigDlg()
        {
            // Must run first because every control used below is created there; the values
            // assigned afterwards replace the designer defaults.
            InitializeComponent();

            //inizializzo impostazioni
            m_numRadiusCircle.Value = (decimal) Properties.Settings.Default.m_dCircleRadius;

            //colora punti
            m_btnColorPnt.BackColor = AnpUtil.GetColor(Properties.Settings.Default.m_nColorIndexPoint);
            //colora punti rilievo
            m_btnColorPntRil.BackColor = AnpUtil.GetColor(Properties.Settings.Default.m_nColorIndexPointRil);
            //colora linee
            m_btnColorLines.BackColor = AnpUtil.GetColor(Properties.Settings.Default.m_nColorIndexLines);

            //punti da disegnare
            m_ckPointsFromDraw.Checked = Properties.Settings.Default.m_bPointsFromDraw;

            // Assigning a NumericUpDown Value outside its Minimum..Maximum throws
            // ArgumentOutOfRangeException, so a stored angle whose GetGradi result falls outside
            // -180..180, or a stored radius outside 0.01..200, stops the constructor.
            double dAngle = AnpUtil.GetGradi(Properties.Settings.Default.m_dAngleRotation);
            m_numAngleRotation.Value = (decimal)dAngle;

            //lingue
            if (Properties.Settings.Default.g_csCurrentCulture == "it-IT" || string.IsNullOrEmpty(Properties.Settings.Default.g_csCurrentCulture))
                m_cmbLanguage.SelectedIndex = 0;
            else if (Properties.Settings.Default.g_csCurrentCulture == "en-US")
                m_cmbLanguage.SelectedIndex = 1;
        }

        private void m_cBtnOk_Click(object sender, EventArgs e)
        {
            //salvo i parametri nelle properties

            //radius
            double dRadius = (double)m_numRadiusCircle.Value;
            Properties.Settings.Default.m_dCircleRadius = dRadius;
            //punti
            Properties.Settings.Default.m_nColorIndexPoint = AnpUtil.GetColorIndex(m_btnColorPnt.BackColor); 
            //punti rilievo
            Properties.Settings.Default.m_nColorIndexPointRil = AnpUtil.GetColorIndex(m_btnColorPntRil.BackColor);
            //linee
            Properties.Settings.Default.m_nColorIndexLines = AnpUtil.GetColorIndex(m_btnColorLines.BackColor); 

            //punti da disegnare
            Properties.Settings.Default.m_bPointsFromDraw = m_ckPointsFromDraw.Checked;

            double dAngle = (double)m_numAngleRotation.Value;
            Properties.Settings.Default.m_dAngleRotation = AnpUtil.GetRadianti(dAngle);

            var cultureInfo = "it-IT";
            // A stored culture other than "it-IT", "en-US" or empty leaves SelectedIndex at -1 in
            // the constructor; since only index 1 maps to "en-US", such a setting is written back
            // as "it-IT" here.
            if (m_cmbLanguage.SelectedIndex == 1)
                cultureInfo = "en-US";

            Properties.Settings.Default.g_csCurrentCulture = cultureInfo;

            // The settings are saved before the redraw steps below, so any of them that read
            // Properties.Settings.Default get the new values.
            Properties.Settings.Default.Save();

            //ricostruisco layers (mi servono per i colori)
            AnGeorefImageMng.CreateLayers();

            //redisegno i punti
            List<AnpPairPoints> oPointsList;
            double dx, dy;
            // Reloads the point pairs from the document database; only the list goes on to
            // RedrawPoints, not the two offsets also returned.
            Program.AnpDocument.Database.LoadEstrattoDataFromDb(out oPointsList, out dx, out dy);
            AnGeorefImageMng.RedrawPoints(oPointsList);

            AnpPromptMng.Regen();

            //chiudo finestra
            Close();
        }

        /// <summary>
        /// The link and the swatch of each color share one Select method, so both ways of clicking
        /// behave alike.
        /// </summary>
        private void m_LinkColorPnt_Click(object sender, EventArgs e)
        {
            //cambio colore
            SelectColor();
        }

        private void m_btnColorPnt_Click(object sender, EventArgs e)
        {
            //cambio colore
            SelectColor();
        }

        private void m_btnColorPntRil_Click(object sender, EventArgs e)
        {
            //cambio colore
            SelectColorRil();
        }

        private void m_LinkColorPntRil_Click(object sender, EventArgs e)
        {
            //cambio colore
            SelectColorRil();
        }

        private void m_btnColorLines_Click(object sender, EventArgs e)
        {
            //cambio colore
            SelectColorLinee();
        }

        private void m_LinkColorLinee_Click(object sender, EventArgs e)
        {
            //cambio colore
            SelectColorLinee();
        }

        /// <summary>
        /// Opens the AutoCAD color dialog and, only on OK, turns its ColorIndex into a
        /// System.Drawing color for the swatch; on cancel the swatch, and so the value saved later,
        /// stays as it was. SelectColorRil and SelectColorLinee do the same for the other two
        /// swatches.
        /// </summary>
        private void SelectColor()
        {
            Autodesk.AutoCAD.Windows.ColorDialog dlg = new Autodesk.AutoCAD.Windows.ColorDialog();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                //aggiorno colore
                short sIdx = dlg.Color.ColorIndex;
                // The index passes through GetColor here and through GetColorIndex on OK, so the
                // value saved is whatever index GetColorIndex finds for this color.
                m_btnColorPnt.BackColor = AnpUtil.GetColor(sIdx);
            }
        }

        private void SelectColorRil()
        {
            Autodesk.AutoCAD.Windows.ColorDialog dlg = new Autodesk.AutoCAD.Windows.ColorDialog();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                //aggiorno colore
                short sIdx = dlg.Color.ColorIndex;
                m_btnColorPntRil.BackColor = AnpUtil.GetColor(sIdx);
            }
        }

        private void SelectColorLinee()
        {
            Autodesk.AutoCAD.Windows.ColorDialog dlg = new Autodesk.AutoCAD.Windows.ColorDialog();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                //aggiorno colore
                short sIdx = dlg.Color.ColorIndex;
                m_btnColorLines.BackColor = AnpUtil.GetColor(sIdx);
            }
        }

        #region "RESOURCE CODE"
        /// <summary> 
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null; the child controls
            // are released by base.Dispose through the form's Controls collection.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Label m_lblTitolo;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnConfigDlg));
            this.m_cPtcCamere = new System.Windows.Forms.PictureBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_btnColorLines = new System.Windows.Forms.PictureBox();
            this.m_LinkColorLinee = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.m_btnColorPntRil = new System.Windows.Forms.PictureBox();
            this.m_LinkColorPntRil = new System.Windows.Forms.LinkLabel();
            this.m_LblColorProj = new System.Windows.Forms.Label();
            this.m_btnColorPnt = new System.Windows.Forms.PictureBox();
            this.m_LinkColorPnt = new System.Windows.Forms.LinkLabel();
            this.m_numRadiusCircle = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.m_cBtnOk = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_ckPointsFromDraw = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_cmbLanguage = new System.Windows.Forms.ComboBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_numAngleRotation = new System.Windows.Forms.NumericUpDown();
            m_lblTitolo = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_cPtcCamere)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorLines)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorPntRil)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorPnt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numRadiusCircle)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleRotation)).BeginInit();
            this.SuspendLayout();
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(m_lblTitolo, "m_lblTitolo");
            m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_cPtcCamere
            // 
            this.m_cPtcCamere.BackColor = System.Drawing.Color.Transparent;
            this.m_cPtcCamere.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.m_cPtcCamere, "m_cPtcCamere");
            this.m_cPtcCamere.Name = "m_cPtcCamere";
            this.m_cPtcCamere.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.White;
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.m_btnColorLines);
            this.groupBox2.Controls.Add(this.m_LinkColorLinee);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.m_btnColorPntRil);
            this.groupBox2.Controls.Add(this.m_LinkColorPntRil);
            this.groupBox2.Controls.Add(this.m_LblColorProj);
            this.groupBox2.Controls.Add(this.m_btnColorPnt);
            this.groupBox2.Controls.Add(this.m_LinkColorPnt);
            this.groupBox2.Controls.Add(this.m_numRadiusCircle);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // m_btnColorLines
            // 
            this.m_btnColorLines.BackColor = System.Drawing.Color.Fuchsia;
            this.m_btnColorLines.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_btnColorLines.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnColorLines, "m_btnColorLines");
            this.m_btnColorLines.Name = "m_btnColorLines";
            this.m_btnColorLines.TabStop = false;
            this.m_btnColorLines.Click += new System.EventHandler(this.m_btnColorLines_Click);
            // 
            // m_LinkColorLinee
            // 
            this.m_LinkColorLinee.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            resources.ApplyResources(this.m_LinkColorLinee, "m_LinkColorLinee");
            this.m_LinkColorLinee.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_LinkColorLinee.Name = "m_LinkColorLinee";
            this.m_LinkColorLinee.TabStop = true;
            this.m_LinkColorLinee.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_LinkColorLinee.Click += new System.EventHandler(this.m_LinkColorLinee_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // m_btnColorPntRil
            // 
            this.m_btnColorPntRil.BackColor = System.Drawing.Color.Red;
            this.m_btnColorPntRil.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_btnColorPntRil.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnColorPntRil, "m_btnColorPntRil");
            this.m_btnColorPntRil.Name = "m_btnColorPntRil";
            this.m_btnColorPntRil.TabStop = false;
            this.m_btnColorPntRil.Click += new System.EventHandler(this.m_btnColorPntRil_Click);
            // 
            // m_LinkColorPntRil
            // 
            this.m_LinkColorPntRil.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            resources.ApplyResources(this.m_LinkColorPntRil, "m_LinkColorPntRil");
            this.m_LinkColorPntRil.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_LinkColorPntRil.Name = "m_LinkColorPntRil";
            this.m_LinkColorPntRil.TabStop = true;
            this.m_LinkColorPntRil.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_LinkColorPntRil.Click += new System.EventHandler(this.m_LinkColorPntRil_Click);
            // 
            // m_LblColorProj
            // 
            resources.ApplyResources(this.m_LblColorProj, "m_LblColorProj");
            this.m_LblColorProj.BackColor = System.Drawing.Color.Transparent;
            this.m_LblColorProj.ForeColor = System.Drawing.Color.Black;
            this.m_LblColorProj.Name = "m_LblColorProj";
            // 
            // m_btnColorPnt
            // 
            this.m_btnColorPnt.BackColor = System.Drawing.Color.Blue;
            this.m_btnColorPnt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_btnColorPnt.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnColorPnt, "m_btnColorPnt");
            this.m_btnColorPnt.Name = "m_btnColorPnt";
            this.m_btnColorPnt.TabStop = false;
            this.m_btnColorPnt.Click += new System.EventHandler(this.m_btnColorPnt_Click);
            // 
            // m_LinkColorPnt
            // 
            this.m_LinkColorPnt.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            resources.ApplyResources(this.m_LinkColorPnt, "m_LinkColorPnt");
            this.m_LinkColorPnt.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_LinkColorPnt.Name = "m_LinkColorPnt";
            this.m_LinkColorPnt.TabStop = true;
            this.m_LinkColorPnt.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_LinkColorPnt.Click += new System.EventHandler(this.m_LinkColorPnt_Click);
            // 
            // m_numRadiusCircle
            // 
            this.m_numRadiusCircle.DecimalPlaces = 2;
            resources.ApplyResources(this.m_numRadiusCircle, "m_numRadiusCircle");
            this.m_numRadiusCircle.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.m_numRadiusCircle.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.m_numRadiusCircle.Name = "m_numRadiusCircle";
            this.m_numRadiusCircle.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // m_cBtnOk
            // 
            resources.ApplyResources(this.m_cBtnOk, "m_cBtnOk");
            this.m_cBtnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.m_cBtnOk.Name = "m_cBtnOk";
            this.m_cBtnOk.UseVisualStyleBackColor = true;
            this.m_cBtnOk.Click += new System.EventHandler(this.m_cBtnOk_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_ckPointsFromDraw);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_ckPointsFromDraw
            // 
            resources.ApplyResources(this.m_ckPointsFromDraw, "m_ckPointsFromDraw");
            this.m_ckPointsFromDraw.Checked = true;
            this.m_ckPointsFromDraw.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckPointsFromDraw.Name = "m_ckPointsFromDraw";
            this.m_ckPointsFromDraw.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // m_cmbLanguage
            // 
            this.m_cmbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbLanguage.FormattingEnabled = true;
            this.m_cmbLanguage.Items.AddRange(new object[] {
            resources.GetString("m_cmbLanguage.Items"),
            resources.GetString("m_cmbLanguage.Items1")});
            resources.ApplyResources(this.m_cmbLanguage, "m_cmbLanguage");
            this.m_cmbLanguage.Name = "m_cmbLanguage";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.m_numAngleRotation);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // m_numAngleRotation
            // 
            this.m_numAngleRotation.DecimalPlaces = 2;
            resources.ApplyResources(this.m_numAngleRotation, "m_numAngleRotation");
            this.m_numAngleRotation.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.m_numAngleRotation.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.m_numAngleRotation.Name = "m_numAngleRotation";
            // 
            // AnConfigDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.m_cmbLanguage);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_cBtnOk);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.m_cPtcCamere);
            this.Controls.Add(m_lblTitolo);
            this.Name = "AnConfigDlg";
            ((System.ComponentModel.ISupportInitialize)(this.m_cPtcCamere)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorLines)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorPntRil)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorPnt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numRadiusCircle)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleRotation)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion "RESOURCE CODE"
    }
}
