namespace EvroTec.UI.Panels
{
    using System.Windows.Forms;

    partial class PBFloorPanel
    {
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE0079:Rimuovi eliminazione non necessaria", Justification = "<in attesa>")]
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Panel pnlLevels;
        private System.Windows.Forms.Panel pnlActions;
        private System.Windows.Forms.Button btnAddFloor;
        private System.Windows.Forms.Button PBBtnModifyFloor;
        private System.Windows.Forms.Button PBBtnFloorRest;
        private System.Windows.Forms.Button btnAddCeiling;
        private System.Windows.Forms.Button btnModifyCel;
        private System.Windows.Forms.Button PBBtnCeilLast;
        private System.Windows.Forms.Button PBButRampAdd;
        private System.Windows.Forms.Button PBButRampEdit;
        private System.Windows.Forms.Button PBButRampRest;
        private System.Windows.Forms.Button PBButSideAdd;
        private System.Windows.Forms.LinkLabel LnkLblTip;
        private System.Windows.Forms.Panel panelOuter;
        private System.Windows.Forms.Panel panelCanvas;
        private System.Windows.Forms.GroupBox grp_floor;
        private System.Windows.Forms.GroupBox grp_ceil;
        private System.Windows.Forms.GroupBox grp_ramp;
        private System.Windows.Forms.Button btn3D;
        private System.Windows.Forms.ToolTip toolTipFloor;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Stili di denominazione", Justification = "<in attesa>")]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PBFloorPanel));
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlLevels = new System.Windows.Forms.Panel();
            this.panelOuter = new System.Windows.Forms.Panel();
            this.panelCanvas = new System.Windows.Forms.Panel();
            this.btn3D = new System.Windows.Forms.Button();
            this.grp_ramp = new System.Windows.Forms.GroupBox();
            this.PBButSideAdd = new System.Windows.Forms.Button();
            this.PBButRampAdd = new System.Windows.Forms.Button();
            this.PBButRampEdit = new System.Windows.Forms.Button();
            this.PBButRampRest = new System.Windows.Forms.Button();
            this.grp_ceil = new System.Windows.Forms.GroupBox();
            this.PBBtnCeilLast = new System.Windows.Forms.Button();
            this.btnModifyCel = new System.Windows.Forms.Button();
            this.btnAddCeiling = new System.Windows.Forms.Button();
            this.grp_floor = new System.Windows.Forms.GroupBox();
            this.PBBtnModifyFloor = new System.Windows.Forms.Button();
            this.btnAddFloor = new System.Windows.Forms.Button();
            this.PBBtnFloorRest = new System.Windows.Forms.Button();
            this.LnkLblTip = new System.Windows.Forms.LinkLabel();
            this.pnlActions = new System.Windows.Forms.Panel();
            this.toolTipFloor = new System.Windows.Forms.ToolTip(this.components);
            this.panelOuter.SuspendLayout();
            this.panelCanvas.SuspendLayout();
            this.grp_ramp.SuspendLayout();
            this.grp_ceil.SuspendLayout();
            this.grp_floor.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(32, 80, 150);
            this.lblTitle.Name = "lblTitle";
            // 
            // pnlLevels
            // 
            resources.ApplyResources(this.pnlLevels, "pnlLevels");
            this.pnlLevels.Name = "pnlLevels";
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
            this.panelCanvas.Controls.Add(this.btn3D);
            this.panelCanvas.Controls.Add(this.grp_ramp);
            this.panelCanvas.Controls.Add(this.grp_ceil);
            this.panelCanvas.Controls.Add(this.grp_floor);
            this.panelCanvas.Controls.Add(this.pnlLevels);
            this.panelCanvas.Controls.Add(this.lblTitle);
            this.panelCanvas.Controls.Add(this.LnkLblTip);
            this.panelCanvas.Controls.Add(this.pnlActions);
            resources.ApplyResources(this.panelCanvas, "panelCanvas");
            this.panelCanvas.Name = "panelCanvas";
            // 
            // btn3D
            // 
            this.btn3D.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btn3D, "btn3D");
            this.btn3D.ForeColor = System.Drawing.Color.White;
            this.btn3D.Image = global::EvroTec.Properties.Resource._2D_3D;
            this.btn3D.Name = "btn3D";
            this.btn3D.UseVisualStyleBackColor = false;
            this.btn3D.Click += new System.EventHandler(this.btn3D_Click);
            // 
            // grp_ramp
            // 
            this.grp_ramp.Controls.Add(this.PBButSideAdd);
            this.grp_ramp.Controls.Add(this.PBButRampAdd);
            this.grp_ramp.Controls.Add(this.PBButRampEdit);
            this.grp_ramp.Controls.Add(this.PBButRampRest);
            resources.ApplyResources(this.grp_ramp, "grp_ramp");
            this.grp_ramp.Name = "grp_ramp";
            this.grp_ramp.TabStop = false;
            // 
            // PBButSideAdd
            // 
            this.PBButSideAdd.AutoEllipsis = true;
            this.PBButSideAdd.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.PBButSideAdd, "PBButSideAdd");
            this.PBButSideAdd.ForeColor = System.Drawing.Color.White;
            this.PBButSideAdd.Image = global::EvroTec.Properties.Resource.Border;
            this.PBButSideAdd.Name = "PBButSideAdd";
            this.PBButSideAdd.UseVisualStyleBackColor = false;
            this.PBButSideAdd.Click += new System.EventHandler(this.PBButSideAdd_Click);
            // 
            // PBButRampAdd
            // 
            this.PBButRampAdd.AutoEllipsis = true;
            this.PBButRampAdd.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.PBButRampAdd, "PBButRampAdd");
            this.PBButRampAdd.ForeColor = System.Drawing.Color.White;
            this.PBButRampAdd.Image = global::EvroTec.Properties.Resource.Ramp;
            this.PBButRampAdd.Name = "PBButRampAdd";
            this.PBButRampAdd.UseVisualStyleBackColor = false;
            this.PBButRampAdd.Click += new System.EventHandler(this.PBButRampAdd_Click);
            // 
            // PBButRampEdit
            // 
            this.PBButRampEdit.AutoEllipsis = true;
            this.PBButRampEdit.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.PBButRampEdit, "PBButRampEdit");
            this.PBButRampEdit.ForeColor = System.Drawing.Color.White;
            this.PBButRampEdit.Image = global::EvroTec.Properties.Resource.Ramp_Edit3;
            this.PBButRampEdit.Name = "PBButRampEdit";
            this.PBButRampEdit.UseVisualStyleBackColor = false;
            this.PBButRampEdit.Click += new System.EventHandler(this.PBButRampEdit_Click);
            // 
            // PBButRampRest
            // 
            this.PBButRampRest.AutoEllipsis = true;
            this.PBButRampRest.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.PBButRampRest, "PBButRampRest");
            this.PBButRampRest.ForeColor = System.Drawing.Color.White;
            this.PBButRampRest.Image = global::EvroTec.Properties.Resource.Ramp_Resto3;
            this.PBButRampRest.Name = "PBButRampRest";
            this.PBButRampRest.UseVisualStyleBackColor = false;
            this.PBButRampRest.Click += new System.EventHandler(this.PBButRampRest_Click);
            // 
            // grp_ceil
            // 
            this.grp_ceil.Controls.Add(this.PBBtnCeilLast);
            this.grp_ceil.Controls.Add(this.btnModifyCel);
            this.grp_ceil.Controls.Add(this.btnAddCeiling);
            resources.ApplyResources(this.grp_ceil, "grp_ceil");
            this.grp_ceil.Name = "grp_ceil";
            this.grp_ceil.TabStop = false;
            // 
            // PBBtnCeilLast
            // 
            this.PBBtnCeilLast.AutoEllipsis = true;
            this.PBBtnCeilLast.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.PBBtnCeilLast, "PBBtnCeilLast");
            this.PBBtnCeilLast.ForeColor = System.Drawing.Color.White;
            this.PBBtnCeilLast.Image = global::EvroTec.Properties.Resource.Ceil_Resto;
            this.PBBtnCeilLast.Name = "PBBtnCeilLast";
            this.PBBtnCeilLast.UseVisualStyleBackColor = false;
            this.PBBtnCeilLast.Click += new System.EventHandler(this.PBBtnCeilLast_Click);
            // 
            // btnModifyCel
            // 
            this.btnModifyCel.AutoEllipsis = true;
            this.btnModifyCel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnModifyCel, "btnModifyCel");
            this.btnModifyCel.ForeColor = System.Drawing.Color.White;
            this.btnModifyCel.Image = global::EvroTec.Properties.Resource.Ceil_Edit;
            this.btnModifyCel.Name = "btnModifyCel";
            this.btnModifyCel.UseVisualStyleBackColor = false;
            this.btnModifyCel.Click += new System.EventHandler(this.btnModifyCel_Click);
            // 
            // btnAddCeiling
            // 
            this.btnAddCeiling.AutoEllipsis = true;
            this.btnAddCeiling.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnAddCeiling, "btnAddCeiling");
            this.btnAddCeiling.ForeColor = System.Drawing.Color.White;
            this.btnAddCeiling.Image = global::EvroTec.Properties.Resource.Ceil;
            this.btnAddCeiling.Name = "btnAddCeiling";
            this.btnAddCeiling.UseVisualStyleBackColor = false;
            this.btnAddCeiling.Click += new System.EventHandler(this.btnAddCeiling_Click);
            // 
            // grp_floor
            // 
            this.grp_floor.Controls.Add(this.PBBtnModifyFloor);
            this.grp_floor.Controls.Add(this.btnAddFloor);
            this.grp_floor.Controls.Add(this.PBBtnFloorRest);
            resources.ApplyResources(this.grp_floor, "grp_floor");
            this.grp_floor.Name = "grp_floor";
            this.grp_floor.TabStop = false;
            // 
            // PBBtnModifyFloor
            // 
            this.PBBtnModifyFloor.AutoEllipsis = true;
            this.PBBtnModifyFloor.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.PBBtnModifyFloor, "PBBtnModifyFloor");
            this.PBBtnModifyFloor.ForeColor = System.Drawing.Color.Transparent;
            this.PBBtnModifyFloor.Image = global::EvroTec.Properties.Resource.Floor_Edit;
            this.PBBtnModifyFloor.Name = "PBBtnModifyFloor";
            this.PBBtnModifyFloor.UseVisualStyleBackColor = false;
            this.PBBtnModifyFloor.Click += new System.EventHandler(this.PBBtnModifyFloor_Click);
            // 
            // btnAddFloor
            // 
            this.btnAddFloor.AutoEllipsis = true;
            this.btnAddFloor.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnAddFloor, "btnAddFloor");
            this.btnAddFloor.ForeColor = System.Drawing.Color.Transparent;
            this.btnAddFloor.Image = global::EvroTec.Properties.Resource.Floor;
            this.btnAddFloor.Name = "btnAddFloor";
            this.btnAddFloor.UseVisualStyleBackColor = false;
            this.btnAddFloor.Click += new System.EventHandler(this.btnAddFloor_Click);
            // 
            // PBBtnFloorRest
            // 
            this.PBBtnFloorRest.AutoEllipsis = true;
            this.PBBtnFloorRest.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.PBBtnFloorRest, "PBBtnFloorRest");
            this.PBBtnFloorRest.ForeColor = System.Drawing.Color.White;
            this.PBBtnFloorRest.Image = global::EvroTec.Properties.Resource.Floor_Resto;
            this.PBBtnFloorRest.Name = "PBBtnFloorRest";
            this.PBBtnFloorRest.UseVisualStyleBackColor = false;
            this.PBBtnFloorRest.Click += new System.EventHandler(this.PBBtnLastOperation_Click);
            // 
            // LnkLblTip
            // 
            this.LnkLblTip.ActiveLinkColor = System.Drawing.Color.SteelBlue;
            resources.ApplyResources(this.LnkLblTip, "LnkLblTip");
            this.LnkLblTip.LinkColor = System.Drawing.Color.SteelBlue;
            this.LnkLblTip.Name = "LnkLblTip";
            this.LnkLblTip.TabStop = true;
            this.LnkLblTip.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.PBlinkLabelTipValue_LinkClicked);
            // 
            // pnlActions
            // 
            resources.ApplyResources(this.pnlActions, "pnlActions");
            this.pnlActions.Name = "pnlActions";
            // 
            // PBFloorPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelOuter);
            this.Name = "PBFloorPanel";
            this.panelOuter.ResumeLayout(false);
            this.panelCanvas.ResumeLayout(false);
            this.grp_ramp.ResumeLayout(false);
            this.grp_ceil.ResumeLayout(false);
            this.grp_floor.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
