namespace EvroTec.UI.Panels;

public partial class PBStairsPanel
{
    /// <summary>
    ///  Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    ///  Required method for Designer support - do not modify
    ///  the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PBStairsPanel));
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlLevels = new System.Windows.Forms.Panel();
            this.pnlActions = new System.Windows.Forms.Panel();
            this.grp_stairs = new System.Windows.Forms.GroupBox();
            this.PBBtnEditStair = new System.Windows.Forms.Button();
            this.PBBtnLastOperation = new System.Windows.Forms.Button();
            this.PBBtnInsertStairs = new System.Windows.Forms.Button();
            this.PBBtnEditLanding = new System.Windows.Forms.Button();
            this.PBBtnLanding = new System.Windows.Forms.Button();
            this.PBBtn3D = new System.Windows.Forms.Button();
            this.LnkLblTip = new System.Windows.Forms.LinkLabel();
            this.btn3D = new System.Windows.Forms.Button();
            this.panelOuter = new System.Windows.Forms.Panel();
            this.panelCanvas = new System.Windows.Forms.Panel();
            this.grp_landing = new System.Windows.Forms.GroupBox();
            this.toolTipStairPanel = new System.Windows.Forms.ToolTip(this.components);
            this.grp_stairs.SuspendLayout();
            this.panelOuter.SuspendLayout();
            this.panelCanvas.SuspendLayout();
            this.grp_landing.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(80)))), ((int)(((byte)(150)))));
            this.lblTitle.Name = "lblTitle";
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
            // grp_stairs
            // 
            this.grp_stairs.Controls.Add(this.PBBtnEditStair);
            this.grp_stairs.Controls.Add(this.PBBtnLastOperation);
            this.grp_stairs.Controls.Add(this.PBBtnInsertStairs);
            resources.ApplyResources(this.grp_stairs, "grp_stairs");
            this.grp_stairs.Name = "grp_stairs";
            this.grp_stairs.TabStop = false;
            // 
            // PBBtnEditStair
            // 
            this.PBBtnEditStair.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.PBBtnEditStair, "PBBtnEditStair");
            this.PBBtnEditStair.ForeColor = System.Drawing.Color.White;
            this.PBBtnEditStair.Image = global::EvroTec.Properties.Resource.Stair_Edit;
            this.PBBtnEditStair.Name = "PBBtnEditStair";
            this.PBBtnEditStair.UseVisualStyleBackColor = false;
            this.PBBtnEditStair.Click += new System.EventHandler(this.PBBtnEditStair_Click);
            // 
            // PBBtnLastOperation
            // 
            this.PBBtnLastOperation.AutoEllipsis = true;
            this.PBBtnLastOperation.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.PBBtnLastOperation, "PBBtnLastOperation");
            this.PBBtnLastOperation.ForeColor = System.Drawing.Color.White;
            this.PBBtnLastOperation.Image = global::EvroTec.Properties.Resource.Stair_Resto;
            this.PBBtnLastOperation.Name = "PBBtnLastOperation";
            this.PBBtnLastOperation.UseVisualStyleBackColor = false;
            this.PBBtnLastOperation.Click += new System.EventHandler(this.PBBtnLastOperation_Click);
            // 
            // PBBtnInsertStairs
            // 
            this.PBBtnInsertStairs.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.PBBtnInsertStairs, "PBBtnInsertStairs");
            this.PBBtnInsertStairs.ForeColor = System.Drawing.Color.White;
            this.PBBtnInsertStairs.Image = global::EvroTec.Properties.Resource.Stair1;
            this.PBBtnInsertStairs.Name = "PBBtnInsertStairs";
            this.PBBtnInsertStairs.UseVisualStyleBackColor = false;
            this.PBBtnInsertStairs.Click += new System.EventHandler(this.PBBtnInsertStairs_Click);
            // 
            // PBBtnEditLanding
            // 
            this.PBBtnEditLanding.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.PBBtnEditLanding, "PBBtnEditLanding");
            this.PBBtnEditLanding.ForeColor = System.Drawing.Color.White;
            this.PBBtnEditLanding.Image = global::EvroTec.Properties.Resource.Landing_Edit;
            this.PBBtnEditLanding.Name = "PBBtnEditLanding";
            this.PBBtnEditLanding.UseVisualStyleBackColor = false;
            this.PBBtnEditLanding.Click += new System.EventHandler(this.PBBtnEditLanding_Click);
            // 
            // PBBtnLanding
            // 
            this.PBBtnLanding.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.PBBtnLanding, "PBBtnLanding");
            this.PBBtnLanding.ForeColor = System.Drawing.Color.White;
            this.PBBtnLanding.Image = global::EvroTec.Properties.Resource.Landing;
            this.PBBtnLanding.Name = "PBBtnLanding";
            this.PBBtnLanding.UseVisualStyleBackColor = false;
            this.PBBtnLanding.Click += new System.EventHandler(this.PBBtnLanding_Click);
            // 
            // PBBtn3D
            // 
            this.PBBtn3D.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.PBBtn3D, "PBBtn3D");
            this.PBBtn3D.ForeColor = System.Drawing.Color.White;
            this.PBBtn3D.Image = global::EvroTec.Properties.Resource._2D_3D;
            this.PBBtn3D.Name = "PBBtn3D";
            this.PBBtn3D.UseVisualStyleBackColor = false;
            this.PBBtn3D.Click += new System.EventHandler(this.PBBtn3D_Click);
            // 
            // LnkLblTip
            // 
            this.LnkLblTip.ActiveLinkColor = System.Drawing.Color.SteelBlue;
            resources.ApplyResources(this.LnkLblTip, "LnkLblTip");
            this.LnkLblTip.LinkColor = System.Drawing.Color.SteelBlue;
            this.LnkLblTip.Name = "LnkLblTip";
            this.LnkLblTip.TabStop = true;
            this.LnkLblTip.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkLblTip_LinkClicked_1);
            // 
            // btn3D
            // 
            this.btn3D.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.btn3D.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this.btn3D, "btn3D");
            this.btn3D.Name = "btn3D";
            this.btn3D.UseVisualStyleBackColor = false;
            // 
            // panelOuter
            // 
            resources.ApplyResources(this.panelOuter, "panelOuter");
            this.panelOuter.BackColor = System.Drawing.Color.Transparent;
            this.panelOuter.Controls.Add(this.panelCanvas);
            this.panelOuter.Name = "panelOuter";
            this.panelOuter.Resize += new System.EventHandler(this.panelOuter_Resize);
            // 
            // panelCanvas
            // 
            this.panelCanvas.Controls.Add(this.grp_landing);
            this.panelCanvas.Controls.Add(this.PBBtn3D);
            this.panelCanvas.Controls.Add(this.pnlActions);
            this.panelCanvas.Controls.Add(this.grp_stairs);
            this.panelCanvas.Controls.Add(this.LnkLblTip);
            this.panelCanvas.Controls.Add(this.pnlLevels);
            this.panelCanvas.Controls.Add(this.lblTitle);
            resources.ApplyResources(this.panelCanvas, "panelCanvas");
            this.panelCanvas.Name = "panelCanvas";
            // 
            // grp_landing
            // 
            this.grp_landing.Controls.Add(this.PBBtnEditLanding);
            this.grp_landing.Controls.Add(this.PBBtnLanding);
            resources.ApplyResources(this.grp_landing, "grp_landing");
            this.grp_landing.Name = "grp_landing";
            this.grp_landing.TabStop = false;
            // 
            // PBStairsPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelOuter);
            this.MinimizeBox = false;
            this.Name = "PBStairsPanel";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.grp_stairs.ResumeLayout(false);
            this.panelOuter.ResumeLayout(false);
            this.panelCanvas.ResumeLayout(false);
            this.grp_landing.ResumeLayout(false);
            this.ResumeLayout(false);
    }
    private EvroTec.UI.UserControlsUI.PBUCLevels pbUserControlLevels1;
    private EvroTec.UI.UserControlsUI.PBUCActions pbUserControlActions1;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label lblTitle;
    private System.Windows.Forms.Panel pnlLevels;
    private System.Windows.Forms.Panel pnlActions;
    private System.Windows.Forms.Button btn3D;
    private System.Windows.Forms.Button PBBtn3D;
    private System.Windows.Forms.Button PBBtnInsertStairs;
    private System.Windows.Forms.LinkLabel LnkLblTip;
    private System.Windows.Forms.GroupBox grp_stairs;
    private System.Windows.Forms.Button PBBtnLastOperation;
    private System.Windows.Forms.Button PBBtnLanding;
    private System.Windows.Forms.Button PBBtnEditLanding;
    private System.Windows.Forms.Button PBBtnEditStair;
    private System.Windows.Forms.Panel panelOuter;
    private System.Windows.Forms.Panel panelCanvas;
    private System.Windows.Forms.GroupBox grp_landing;
    private System.Windows.Forms.ToolTip toolTipStairPanel;
    #endregion
}
