using System.Windows.Forms;

namespace EvroTec.UI.UserControlsUI
{
    partial class PBUCDoor
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PBUCDoor));
            this.PBLblDoorStyles = new System.Windows.Forms.Label();
            this.cmbBlockStyles = new System.Windows.Forms.ComboBox();
            this.lblStyleInfo = new System.Windows.Forms.Label();
            this.grp_door = new System.Windows.Forms.GroupBox();
            this.btnAddBlock = new System.Windows.Forms.Button();
            this.PBAFlip = new System.Windows.Forms.Button();
            this.PBAMove = new System.Windows.Forms.Button();
            this.PBBtnInsDoor = new System.Windows.Forms.Button();
            this.PBBtnLoadFamily = new System.Windows.Forms.Button();
            this.PBAToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.grp_door.SuspendLayout();
            this.SuspendLayout();
            // 
            // PBLblDoorStyles
            // 
            resources.ApplyResources(this.PBLblDoorStyles, "PBLblDoorStyles");
            this.PBLblDoorStyles.Name = "PBLblDoorStyles";
            // 
            // cmbBlockStyles
            // 
            this.cmbBlockStyles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbBlockStyles, "cmbBlockStyles");
            this.cmbBlockStyles.FormattingEnabled = true;
            this.cmbBlockStyles.Name = "cmbBlockStyles";
            this.cmbBlockStyles.SelectionChangeCommitted += new System.EventHandler(this.PBCmbDoorStyles_SelectionChangeCommitted);
            // 
            // lblStyleInfo
            // 
            resources.ApplyResources(this.lblStyleInfo, "lblStyleInfo");
            this.lblStyleInfo.Name = "lblStyleInfo";
            // 
            // grp_door
            // 
            this.grp_door.Controls.Add(this.btnAddBlock);
            this.grp_door.Controls.Add(this.PBAFlip);
            this.grp_door.Controls.Add(this.PBAMove);
            this.grp_door.Controls.Add(this.PBBtnInsDoor);
            this.grp_door.Controls.Add(this.PBBtnLoadFamily);
            this.grp_door.Controls.Add(this.cmbBlockStyles);
            this.grp_door.Controls.Add(this.PBLblDoorStyles);
            this.grp_door.Controls.Add(this.lblStyleInfo);
            resources.ApplyResources(this.grp_door, "grp_door");
            this.grp_door.Name = "grp_door";
            this.grp_door.TabStop = false;
            // 
            // btnAddBlock
            // 
            this.btnAddBlock.Image = global::EvroTec.Properties.Resource._2D_3D_Block2;
            resources.ApplyResources(this.btnAddBlock, "btnAddBlock");
            this.btnAddBlock.Name = "btnAddBlock";
            this.btnAddBlock.UseVisualStyleBackColor = true;
            this.btnAddBlock.Click += new System.EventHandler(this.btnAddBlock_Click);
            // 
            // PBAFlip
            // 
            this.PBAFlip.Image = global::EvroTec.Properties.Resource.Window_Flip;
            resources.ApplyResources(this.PBAFlip, "PBAFlip");
            this.PBAFlip.Name = "PBAFlip";
            this.PBAFlip.UseVisualStyleBackColor = true;
            this.PBAFlip.Click += new System.EventHandler(this.PBAFlip_Click);
            // 
            // PBAMove
            // 
            this.PBAMove.Image = global::EvroTec.Properties.Resource.Window_Move;
            resources.ApplyResources(this.PBAMove, "PBAMove");
            this.PBAMove.Name = "PBAMove";
            this.PBAMove.UseVisualStyleBackColor = true;
            this.PBAMove.Click += new System.EventHandler(this.PBAMove_Click);
            // 
            // PBBtnInsDoor
            // 
            this.PBBtnInsDoor.Image = global::EvroTec.Properties.Resource.Window_Add;
            resources.ApplyResources(this.PBBtnInsDoor, "PBBtnInsDoor");
            this.PBBtnInsDoor.Name = "PBBtnInsDoor";
            this.PBBtnInsDoor.UseVisualStyleBackColor = true;
            this.PBBtnInsDoor.Click += new System.EventHandler(this.PBBtnInsDoor_Click);
            // 
            // PBBtnLoadFamily
            // 
            this.PBBtnLoadFamily.Image = global::EvroTec.Properties.Resource.Window2;
            resources.ApplyResources(this.PBBtnLoadFamily, "PBBtnLoadFamily");
            this.PBBtnLoadFamily.Name = "PBBtnLoadFamily";
            this.PBBtnLoadFamily.UseVisualStyleBackColor = true;
            this.PBBtnLoadFamily.Click += new System.EventHandler(this.PBBtnLoadFamily_Click);
            // 
            // PBUCDoor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grp_door);
            this.Name = "PBUCDoor";
            this.Load += new System.EventHandler(this.PBUserControlDoor_Load);
            this.grp_door.ResumeLayout(false);
            this.grp_door.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label PBLblDoorStyles;
        private System.Windows.Forms.ComboBox cmbBlockStyles;
        private System.Windows.Forms.Label lblStyleInfo;
        private System.Windows.Forms.GroupBox grp_door;
        private System.Windows.Forms.Button PBBtnLoadFamily;
        private Button PBBtnInsDoor;
        private ToolTip PBAToolTip;
        private Button PBAMove;
        private Button PBAFlip;
        private Button btnAddBlock;
    }
}
