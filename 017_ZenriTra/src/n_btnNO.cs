/*
 * Point-cloud tool window: a grid of buttons, each forwarding one action to the CAD session.
 * Import, ReCap and cloud scale and rotation go to static managers or the main palette, align
 * sends a command line, and nine view buttons pass a code to SetView. The form keeps no data
 * between clicks, so buttons work in any order.
 */
using System;
using System.Windows.Forms;

namespace ZenriTra
{
    public class n_btnNO : AnpBaseDlg
    {
        public n_btnNO()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Buttons are 64 by 64 in three columns at x 12, 89 and 166; upper rows hold cloud tools,
        /// and rows from y 222 form a 3 by 3 view pad with isometric corners, left and right on the
        /// sides, and top, front and bottom down the middle.
        /// </summary>
        private void InitializeComponent()
        {
            m_btnImportPoints = new System.Windows.Forms.Button();
            m_btnRecap = new System.Windows.Forms.Button();
            m_btnImportCloud = new System.Windows.Forms.Button();
            m_btnScaleCloud = new System.Windows.Forms.Button();
            m_btnRotate3DCloud = new System.Windows.Forms.Button();
            m_btnAlign = new System.Windows.Forms.Button();
            m_btnRotate = new System.Windows.Forms.Button();
            m_btnDex = new System.Windows.Forms.Button();
            m_btnFronte = new System.Windows.Forms.Button();
            m_btnSin = new System.Windows.Forms.Button();
            m_btnNE = new System.Windows.Forms.Button();
            m_btnAlto = new System.Windows.Forms.Button();
            m_btnNO = new System.Windows.Forms.Button();
            m_btnSE = new System.Windows.Forms.Button();
            m_btnBasso = new System.Windows.Forms.Button();
            m_btnSO = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // m_btnImportPoints
            // 
            m_btnImportPoints.Location = new System.Drawing.Point(12, 12);
            m_btnImportPoints.Name = "m_btnImportPoints";
            m_btnImportPoints.Size = new System.Drawing.Size(64, 64);
            m_btnImportPoints.TabIndex = 0;
            m_btnImportPoints.Text = "Importa Punti";
            m_btnImportPoints.UseVisualStyleBackColor = true;
            m_btnImportPoints.Click += new System.EventHandler(m_btnImportPoints_Click);
            // 
            // m_btnRecap
            // 
            m_btnRecap.Location = new System.Drawing.Point(89, 12);
            m_btnRecap.Name = "m_btnRecap";
            m_btnRecap.Size = new System.Drawing.Size(64, 64);
            m_btnRecap.TabIndex = 1;
            m_btnRecap.Text = "ReCap";
            m_btnRecap.UseVisualStyleBackColor = true;
            m_btnRecap.Click += new System.EventHandler(m_btnRecap_Click);
            // 
            // m_btnImportCloud
            // 
            m_btnImportCloud.Location = new System.Drawing.Point(166, 12);
            m_btnImportCloud.Name = "m_btnImportCloud";
            m_btnImportCloud.Size = new System.Drawing.Size(64, 64);
            m_btnImportCloud.TabIndex = 2;
            m_btnImportCloud.Text = "Importa Nuvola";
            m_btnImportCloud.UseVisualStyleBackColor = true;
            m_btnImportCloud.Click += new System.EventHandler(m_btnImportCloud_Click);
            // 
            // m_btnScaleCloud
            // 
            m_btnScaleCloud.Location = new System.Drawing.Point(12, 82);
            m_btnScaleCloud.Name = "m_btnScaleCloud";
            m_btnScaleCloud.Size = new System.Drawing.Size(64, 64);
            m_btnScaleCloud.TabIndex = 3;
            m_btnScaleCloud.Text = "Scala Nuvola";
            m_btnScaleCloud.UseVisualStyleBackColor = true;
            m_btnScaleCloud.Click += new System.EventHandler(m_btnScaleCloud_Click);
            // 
            // m_btnRotate3DCloud
            // 
            m_btnRotate3DCloud.Location = new System.Drawing.Point(12, 152);
            m_btnRotate3DCloud.Name = "m_btnRotate3DCloud";
            m_btnRotate3DCloud.Size = new System.Drawing.Size(64, 64);
            m_btnRotate3DCloud.TabIndex = 4;
            m_btnRotate3DCloud.Text = "Ruota 3D Nuvola";
            m_btnRotate3DCloud.UseVisualStyleBackColor = true;
            m_btnRotate3DCloud.Click += new System.EventHandler(m_btnScale3DCloud_Click);
            // 
            // m_btnAlign
            // 
            m_btnAlign.Location = new System.Drawing.Point(89, 82);
            m_btnAlign.Name = "m_btnAlign";
            m_btnAlign.Size = new System.Drawing.Size(64, 64);
            m_btnAlign.TabIndex = 5;
            m_btnAlign.Text = "Georef.";
            m_btnAlign.UseVisualStyleBackColor = true;
            m_btnAlign.Click += new System.EventHandler(m_btnAlign_Click);
            // 
            // m_btnRotate
            // 
            m_btnRotate.Location = new System.Drawing.Point(166, 82);
            m_btnRotate.Name = "m_btnRotate";
            m_btnRotate.Size = new System.Drawing.Size(64, 64);
            m_btnRotate.TabIndex = 190;
            m_btnRotate.Text = "Ruota Nuvola";
            m_btnRotate.UseVisualStyleBackColor = true;
            m_btnRotate.Click += new System.EventHandler(m_btnRotate_Click);
            // 
            // m_btnDex
            // 
            m_btnDex.Location = new System.Drawing.Point(166, 292);
            m_btnDex.Name = "m_btnDex";
            m_btnDex.Size = new System.Drawing.Size(64, 64);
            m_btnDex.TabIndex = 196;
            m_btnDex.Text = "DESTRA";
            m_btnDex.UseVisualStyleBackColor = true;
            m_btnDex.Click += new System.EventHandler(m_btnDex_Click);
            // 
            // m_btnFronte
            // 
            m_btnFronte.Location = new System.Drawing.Point(89, 292);
            m_btnFronte.Name = "m_btnFronte";
            m_btnFronte.Size = new System.Drawing.Size(64, 64);
            m_btnFronte.TabIndex = 195;
            m_btnFronte.Text = "FRONTE";
            m_btnFronte.UseVisualStyleBackColor = true;
            m_btnFronte.Click += new System.EventHandler(m_btnFronte_Click);
            // 
            // m_btnSin
            // 
            m_btnSin.Location = new System.Drawing.Point(12, 292);
            m_btnSin.Name = "m_btnSin";
            m_btnSin.Size = new System.Drawing.Size(64, 64);
            m_btnSin.TabIndex = 194;
            m_btnSin.Text = "SIN.";
            m_btnSin.UseVisualStyleBackColor = true;
            m_btnSin.Click += new System.EventHandler(m_btnSin_Click);
            // 
            // m_btnNE
            // 
            m_btnNE.Location = new System.Drawing.Point(166, 222);
            m_btnNE.Name = "m_btnNE";
            m_btnNE.Size = new System.Drawing.Size(64, 64);
            m_btnNE.TabIndex = 193;
            m_btnNE.Text = "NE";
            m_btnNE.UseVisualStyleBackColor = true;
            m_btnNE.Click += new System.EventHandler(m_btnNE_Click);
            // 
            // m_btnAlto
            // 
            m_btnAlto.Location = new System.Drawing.Point(89, 222);
            m_btnAlto.Name = "m_btnAlto";
            m_btnAlto.Size = new System.Drawing.Size(64, 64);
            m_btnAlto.TabIndex = 192;
            m_btnAlto.Text = "ALTO";
            m_btnAlto.UseVisualStyleBackColor = true;
            m_btnAlto.Click += new System.EventHandler(m_btnAlto_Click);
            // 
            // m_btnNO
            // 
            m_btnNO.Location = new System.Drawing.Point(12, 222);
            m_btnNO.Name = "m_btnNO";
            m_btnNO.Size = new System.Drawing.Size(64, 64);
            m_btnNO.TabIndex = 191;
            m_btnNO.Text = "NO";
            m_btnNO.UseVisualStyleBackColor = true;
            m_btnNO.Click += new System.EventHandler(m_btnNO_Click);
            // 
            // m_btnSE
            // 
            m_btnSE.Location = new System.Drawing.Point(166, 362);
            m_btnSE.Name = "m_btnSE";
            m_btnSE.Size = new System.Drawing.Size(64, 64);
            m_btnSE.TabIndex = 199;
            m_btnSE.Text = "SE";
            m_btnSE.UseVisualStyleBackColor = true;
            m_btnSE.Click += new System.EventHandler(m_btnSE_Click);
            // 
            // m_btnBasso
            // 
            m_btnBasso.Location = new System.Drawing.Point(89, 362);
            m_btnBasso.Name = "m_btnBasso";
            m_btnBasso.Size = new System.Drawing.Size(64, 64);
            m_btnBasso.TabIndex = 198;
            m_btnBasso.Text = "BASSO";
            m_btnBasso.UseVisualStyleBackColor = true;
            m_btnBasso.Click += new System.EventHandler(m_btnBasso_Click);
            // 
            // m_btnSO
            // 
            m_btnSO.Location = new System.Drawing.Point(12, 362);
            m_btnSO.Name = "m_btnSO";
            m_btnSO.Size = new System.Drawing.Size(64, 64);
            m_btnSO.TabIndex = 197;
            m_btnSO.Text = "SO";
            m_btnSO.UseVisualStyleBackColor = true;
            m_btnSO.Click += new System.EventHandler(m_btnSO_Click);
            // 
            // n_btnNO
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(244, 440);
            Controls.Add(m_btnSE);
            Controls.Add(m_btnBasso);
            Controls.Add(m_btnSO);
            Controls.Add(m_btnDex);
            Controls.Add(m_btnFronte);
            Controls.Add(m_btnSin);
            Controls.Add(m_btnNE);
            Controls.Add(m_btnAlto);
            Controls.Add(m_btnNO);
            Controls.Add(m_btnRotate);
            Controls.Add(m_btnAlign);
            Controls.Add(m_btnRotate3DCloud);
            Controls.Add(m_btnScaleCloud);
            Controls.Add(m_btnImportCloud);
            Controls.Add(m_btnRecap);
            Controls.Add(m_btnImportPoints);
            Name = "n_btnNO";
            Text = "ZenriTra - Nuvole di Punti";
            ResumeLayout(false);
        }

        private void m_btnImportPoints_Click(object sender, EventArgs e)
        {
            Program.MainPalette.CreateGroupPoints("LAS");
        }

        private void m_btnRecap_Click(object sender, EventArgs e)
        {
            AnpCloudPointsMng.ExecReCap();
        }

        private void m_btnImportCloud_Click(object sender, EventArgs e)
        {
            AnpCloudPointsMng.InsertPointCloud();
        }

        private void m_btnScaleCloud_Click(object sender, EventArgs e)
        {
            AnpCloudPointsMng.ScaleCloudPoints();
        }

        /// <summary>
        /// Wired to the Ruota 3D Nuvola button; it calls the 3D rotation.
        /// </summary>
        private void m_btnScale3DCloud_Click(object sender, EventArgs e)
        {
            AnpCloudPointsMng.Rotate3DCloudPoints();
        }

        private void m_btnAlign_Click(object sender, EventArgs e)
        {
            // Uses a different prompt method than SetView; the trailing space ends the command
            // name as Enter would.
            AnpPromptMng.SendToAcadCommand("_align ");
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void m_btnRotate_Click(object sender, EventArgs e)
        {
            AnpCloudPointsMng.RotateCloudPoints();
        }

        /// <summary>
        /// Button labels use local compass letters: this one passes NW, and SO passes SW.
        /// </summary>
        private void m_btnNO_Click(object sender, EventArgs e)
        {
            SetView("NW");
        }

        private void m_btnAlto_Click(object sender, EventArgs e)
        {
            SetView("TOP");
        }

        private void m_btnNE_Click(object sender, EventArgs e)
        {
            SetView("NE");
        }

        private void m_btnSin_Click(object sender, EventArgs e)
        {
            SetView("LEFT");
        }

        private void m_btnFronte_Click(object sender, EventArgs e)
        {
            SetView("FRONT");
        }

        private void m_btnDex_Click(object sender, EventArgs e)
        {
            SetView("RIGHT");
        }

        private void m_btnSO_Click(object sender, EventArgs e)
        {
            SetView("SW");
        }

        private void m_btnBasso_Click(object sender, EventArgs e)
        {
            SetView("BOTTOM");
        }

        private void m_btnSE_Click(object sender, EventArgs e)
        {
            SetView("SE");
        }

        /// <summary>
        /// Each known code sends _-view with one preset, the hyphen choosing the command-line form
        /// and the underscores making names language-independent; the trailing space confirms.
        /// Codes are distinct, so at most one line fires, and an unknown code sends nothing.
        /// </summary>
        private void SetView(string csValue)
        {
            if (csValue == "TOP") AnpPromptMng.SendCommand("_-view _top ");
            if (csValue == "BOTTOM") AnpPromptMng.SendCommand("_-view _bottom ");
            if (csValue == "LEFT") AnpPromptMng.SendCommand("_-view _left ");
            if (csValue == "RIGHT") AnpPromptMng.SendCommand("_-view _right ");
            if (csValue == "FRONT") AnpPromptMng.SendCommand("_-view _front ");
            if (csValue == "SW") AnpPromptMng.SendCommand("_-view _swiso ");
            if (csValue == "SE") AnpPromptMng.SendCommand("_-view _seiso ");
            if (csValue == "NE") AnpPromptMng.SendCommand("_-view _neiso ");
            if (csValue == "NW") AnpPromptMng.SendCommand("_-view _nwiso ");
        }

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button m_btnImportPoints;
        private System.Windows.Forms.Button m_btnRecap;
        private System.Windows.Forms.Button m_btnImportCloud;
        private System.Windows.Forms.Button m_btnScaleCloud;
        private System.Windows.Forms.Button m_btnRotate3DCloud;
        private System.Windows.Forms.Button m_btnAlign;
        private System.Windows.Forms.Button m_btnRotate;
        private System.Windows.Forms.Button m_btnDex;
        private System.Windows.Forms.Button m_btnFronte;
        private System.Windows.Forms.Button m_btnSin;
        private System.Windows.Forms.Button m_btnNE;
        private System.Windows.Forms.Button m_btnAlto;
        private System.Windows.Forms.Button m_btnNO;
        private System.Windows.Forms.Button m_btnSE;
        private System.Windows.Forms.Button m_btnBasso;
        private System.Windows.Forms.Button m_btnSO;

        /// <summary>
        /// Managed components are released only when disposing is true; the base form then disposes
        /// itself and its buttons.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }

}
