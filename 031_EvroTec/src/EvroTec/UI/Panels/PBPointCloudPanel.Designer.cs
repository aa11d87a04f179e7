namespace EvroTec.UI.Panels
{
    partial class PBPointCloudPanel
    {
        /// <summary> 
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Panel PBPnlNavigation;
        private System.Windows.Forms.Button m_btnNO;
        private System.Windows.Forms.Button m_btnAlto;
        private System.Windows.Forms.Button m_btnNE;
        private System.Windows.Forms.Button m_btnSin;
        private System.Windows.Forms.Button m_btnFronte;
        private System.Windows.Forms.Button m_btnDex;
        private System.Windows.Forms.Button m_btnSO;
        private System.Windows.Forms.Button m_btnBasso;
        private System.Windows.Forms.Button m_btnSE;
        private System.Windows.Forms.GroupBox PBGroupNavigation;
        private System.Windows.Forms.Button PBBtnAssingElevation;
        private System.Windows.Forms.Button PBBtnResetElevation;
        private System.Windows.Forms.Button PDMeasureButton;
        private System.Windows.Forms.GroupBox PBGrpBxElevation;
        private System.Windows.Forms.Panel pnlLevels;
        private System.Windows.Forms.Panel pnlActions;
        private System.Windows.Forms.Button btn3D;
        private System.Windows.Forms.Panel panelOuter;
        private System.Windows.Forms.Panel panelCanvas;
        private System.Windows.Forms.ToolTip toolTipCloudPanel;

        /// <summary> 
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false 
        /// altrimenti.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione componenti

        /// <summary> 
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare 
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EvroTec.UI.Panels.PBPointCloudPanel));
            this.lblTitle = new System.Windows.Forms.Label();
            this.PDMeasureButton = new System.Windows.Forms.Button();
            this.PBBtnAssingElevation = new System.Windows.Forms.Button();
            this.PBBtnResetElevation = new System.Windows.Forms.Button();
            this.PBPnlNavigation = new System.Windows.Forms.Panel();
            this.m_btnNO = new System.Windows.Forms.Button();
            this.m_btnAlto = new System.Windows.Forms.Button();
            this.m_btnNE = new System.Windows.Forms.Button();
            this.m_btnSin = new System.Windows.Forms.Button();
            this.m_btnFronte = new System.Windows.Forms.Button();
            this.m_btnDex = new System.Windows.Forms.Button();
            this.m_btnSO = new System.Windows.Forms.Button();
            this.m_btnBasso = new System.Windows.Forms.Button();
            this.m_btnSE = new System.Windows.Forms.Button();
            this.btn3D = new System.Windows.Forms.Button();
            this.pnlLevels = new System.Windows.Forms.Panel();
            this.pnlActions = new System.Windows.Forms.Panel();
            this.PBGrpBxElevation = new System.Windows.Forms.GroupBox();
            this.PBGroupNavigation = new System.Windows.Forms.GroupBox();
            this.panelOuter = new System.Windows.Forms.Panel();
            this.panelCanvas = new System.Windows.Forms.Panel();
            this.toolTipCloudPanel = new System.Windows.Forms.ToolTip(this.components);
            this.PBPnlNavigation.SuspendLayout();
            this.PBGrpBxElevation.SuspendLayout();
            this.PBGroupNavigation.SuspendLayout();
            this.panelOuter.SuspendLayout();
            this.panelCanvas.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(80)))), ((int)(((byte)(150)))));
            this.lblTitle.Name = "lblTitle";
            // 
            // PDMeasureButton
            // 
            this.PDMeasureButton.Image = EvroTec.Properties.Resource.MISURAGEOM;
            resources.ApplyResources(this.PDMeasureButton, "PDMeasureButton");
            this.PDMeasureButton.Name = "PDMeasureButton";
            this.PDMeasureButton.UseVisualStyleBackColor = true;
            this.PDMeasureButton.Click += new System.EventHandler(this.PDMeasureButton_Click);
            // 
            // PBBtnAssingElevation
            // 
            this.PBBtnAssingElevation.AutoEllipsis = true;
            this.PBBtnAssingElevation.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.PBBtnAssingElevation, "PBBtnAssingElevation");
            this.PBBtnAssingElevation.ForeColor = System.Drawing.Color.White;
            this.PBBtnAssingElevation.Image = EvroTec.Properties.Resource.Height_from_point;
            this.PBBtnAssingElevation.Name = "PBBtnAssingElevation";
            this.PBBtnAssingElevation.UseVisualStyleBackColor = false;
            this.PBBtnAssingElevation.Click += new System.EventHandler(this.PBBtnAssingElevation_Click);
            // 
            // PBBtnResetElevation
            // 
            this.PBBtnResetElevation.AutoEllipsis = true;
            this.PBBtnResetElevation.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.PBBtnResetElevation, "PBBtnResetElevation");
            this.PBBtnResetElevation.ForeColor = System.Drawing.Color.White;
            this.PBBtnResetElevation.Image = EvroTec.Properties.Resource.Set_cloud_height1;
            this.PBBtnResetElevation.Name = "PBBtnResetElevation";
            this.PBBtnResetElevation.UseVisualStyleBackColor = false;
            this.PBBtnResetElevation.Click += new System.EventHandler(this.PBBtnResetElevation_Click);
            // 
            // PBPnlNavigation
            // 
            resources.ApplyResources(this.PBPnlNavigation, "PBPnlNavigation");
            this.PBPnlNavigation.Controls.Add(this.m_btnNO);
            this.PBPnlNavigation.Controls.Add(this.m_btnAlto);
            this.PBPnlNavigation.Controls.Add(this.m_btnNE);
            this.PBPnlNavigation.Controls.Add(this.m_btnSin);
            this.PBPnlNavigation.Controls.Add(this.m_btnFronte);
            this.PBPnlNavigation.Controls.Add(this.m_btnDex);
            this.PBPnlNavigation.Controls.Add(this.m_btnSO);
            this.PBPnlNavigation.Controls.Add(this.m_btnBasso);
            this.PBPnlNavigation.Controls.Add(this.m_btnSE);
            this.PBPnlNavigation.Name = "PBPnlNavigation";
            // 
            // m_btnNO
            // 
            resources.ApplyResources(this.m_btnNO, "m_btnNO");
            this.m_btnNO.BackColor = System.Drawing.Color.White;
            this.m_btnNO.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnNO.Image = EvroTec.Properties.Resource.arrow_top_left;
            this.m_btnNO.Name = "m_btnNO";
            this.m_btnNO.UseVisualStyleBackColor = false;
            this.m_btnNO.Click += new System.EventHandler(this.m_btnNO_Click);
            // 
            // m_btnAlto
            // 
            resources.ApplyResources(this.m_btnAlto, "m_btnAlto");
            this.m_btnAlto.BackColor = System.Drawing.Color.White;
            this.m_btnAlto.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnAlto.Image = EvroTec.Properties.Resource.arrow_top;
            this.m_btnAlto.Name = "m_btnAlto";
            this.m_btnAlto.UseVisualStyleBackColor = false;
            this.m_btnAlto.Click += new System.EventHandler(this.m_btnAlto_Click);
            // 
            // m_btnNE
            // 
            resources.ApplyResources(this.m_btnNE, "m_btnNE");
            this.m_btnNE.BackColor = System.Drawing.Color.White;
            this.m_btnNE.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnNE.Image = EvroTec.Properties.Resource.arrow_top_right;
            this.m_btnNE.Name = "m_btnNE";
            this.m_btnNE.UseVisualStyleBackColor = false;
            this.m_btnNE.Click += new System.EventHandler(this.m_btnNE_Click);
            // 
            // m_btnSin
            // 
            resources.ApplyResources(this.m_btnSin, "m_btnSin");
            this.m_btnSin.BackColor = System.Drawing.Color.White;
            this.m_btnSin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnSin.Image = EvroTec.Properties.Resource.arrow_left;
            this.m_btnSin.Name = "m_btnSin";
            this.m_btnSin.UseVisualStyleBackColor = false;
            this.m_btnSin.Click += new System.EventHandler(this.m_btnSin_Click);
            // 
            // m_btnFronte
            // 
            resources.ApplyResources(this.m_btnFronte, "m_btnFronte");
            this.m_btnFronte.BackColor = System.Drawing.Color.Silver;
            this.m_btnFronte.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnFronte.ForeColor = System.Drawing.Color.White;
            this.m_btnFronte.Image = EvroTec.Properties.Resource.fronte;
            this.m_btnFronte.Name = "m_btnFronte";
            this.m_btnFronte.UseVisualStyleBackColor = false;
            this.m_btnFronte.Click += new System.EventHandler(this.m_btnFronte_Click);
            // 
            // m_btnDex
            // 
            resources.ApplyResources(this.m_btnDex, "m_btnDex");
            this.m_btnDex.BackColor = System.Drawing.Color.White;
            this.m_btnDex.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnDex.Image = EvroTec.Properties.Resource.arrow_right;
            this.m_btnDex.Name = "m_btnDex";
            this.m_btnDex.UseVisualStyleBackColor = false;
            this.m_btnDex.Click += new System.EventHandler(this.m_btnDex_Click);
            // 
            // m_btnSO
            // 
            resources.ApplyResources(this.m_btnSO, "m_btnSO");
            this.m_btnSO.BackColor = System.Drawing.Color.White;
            this.m_btnSO.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnSO.Image = EvroTec.Properties.Resource.arrow_bottom_left;
            this.m_btnSO.Name = "m_btnSO";
            this.m_btnSO.UseVisualStyleBackColor = false;
            this.m_btnSO.Click += new System.EventHandler(this.m_btnSO_Click);
            // 
            // m_btnBasso
            // 
            resources.ApplyResources(this.m_btnBasso, "m_btnBasso");
            this.m_btnBasso.BackColor = System.Drawing.Color.White;
            this.m_btnBasso.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnBasso.Image = EvroTec.Properties.Resource.arrow_bottom;
            this.m_btnBasso.Name = "m_btnBasso";
            this.m_btnBasso.UseVisualStyleBackColor = false;
            this.m_btnBasso.Click += new System.EventHandler(this.m_btnBasso_Click);
            // 
            // m_btnSE
            // 
            resources.ApplyResources(this.m_btnSE, "m_btnSE");
            this.m_btnSE.BackColor = System.Drawing.Color.White;
            this.m_btnSE.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnSE.Image = EvroTec.Properties.Resource.arrow_bottom_right;
            this.m_btnSE.Name = "m_btnSE";
            this.m_btnSE.UseVisualStyleBackColor = false;
            this.m_btnSE.Click += new System.EventHandler(this.m_btnSE_Click);
            // 
            // btn3D
            // 
            this.btn3D.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btn3D, "btn3D");
            this.btn3D.ForeColor = System.Drawing.Color.White;
            this.btn3D.Image = EvroTec.Properties.Resource._2D_3D;
            this.btn3D.Name = "btn3D";
            this.btn3D.UseVisualStyleBackColor = false;
            this.btn3D.Click += new System.EventHandler(this.btn3D_Click);
            // 
            // pnlLevels
            // 
            resources.ApplyResources(this.pnlLevels, "pnlLevels");
            this.pnlLevels.Name = "pnlLevels";
            // 
            // pnlActions
            // 
            resources.ApplyResources(this.pnlActions, "pnlActions");
            this.pnlActions.Name = "pnlActions";
            // 
            // PBGrpBxElevation
            // 
            this.PBGrpBxElevation.Controls.Add(this.PDMeasureButton);
            this.PBGrpBxElevation.Controls.Add(this.PBBtnResetElevation);
            this.PBGrpBxElevation.Controls.Add(this.PBBtnAssingElevation);
            resources.ApplyResources(this.PBGrpBxElevation, "PBGrpBxElevation");
            this.PBGrpBxElevation.Name = "PBGrpBxElevation";
            this.PBGrpBxElevation.TabStop = false;
            // 
            // PBGroupNavigation
            // 
            resources.ApplyResources(this.PBGroupNavigation, "PBGroupNavigation");
            this.PBGroupNavigation.Controls.Add(this.PBPnlNavigation);
            this.PBGroupNavigation.Name = "PBGroupNavigation";
            this.PBGroupNavigation.TabStop = false;
            // 
            // panelOuter
            // 
            resources.ApplyResources(this.panelOuter, "panelOuter");
            this.panelOuter.Controls.Add(this.panelCanvas);
            this.panelOuter.Name = "panelOuter";
            this.panelOuter.Resize += new System.EventHandler(this.panelOuter_Resize);
            // 
            // panelCanvas
            // 
            this.panelCanvas.Controls.Add(this.btn3D);
            this.panelCanvas.Controls.Add(this.PBGrpBxElevation);
            this.panelCanvas.Controls.Add(this.PBGroupNavigation);
            this.panelCanvas.Controls.Add(this.lblTitle);
            this.panelCanvas.Controls.Add(this.pnlLevels);
            this.panelCanvas.Controls.Add(this.pnlActions);
            resources.ApplyResources(this.panelCanvas, "panelCanvas");
            this.panelCanvas.Name = "panelCanvas";
            // 
            // PBPointCloudPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelOuter);
            this.Name = "PBPointCloudPanel";
            this.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.PBPointCloudPanel_ControlAdded);
            this.PBPnlNavigation.ResumeLayout(false);
            this.PBGrpBxElevation.ResumeLayout(false);
            this.PBGroupNavigation.ResumeLayout(false);
            this.panelOuter.ResumeLayout(false);
            this.panelCanvas.ResumeLayout(false);
            this.panelCanvas.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
