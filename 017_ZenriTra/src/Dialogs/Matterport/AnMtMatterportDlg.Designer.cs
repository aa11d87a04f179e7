using System.Drawing;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.Matterport
{
    partial class AnMtMatterportDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
    
        /// <summary>
        /// Releases the unmanaged resources used and optionally disposes of the managed resources.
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
        #region Windows Form Designer generated code
    
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnMtMatterportDlg));
            panel1 = new System.Windows.Forms.Panel();
            WebMngr = new Microsoft.Web.WebView2.WinForms.WebView2();
            m_txtUrl = new System.Windows.Forms.TextBox();
            m_btnPaste = new System.Windows.Forms.Button();
            m_btnHelp = new System.Windows.Forms.Button();
            m_pickBlock = new System.Windows.Forms.Button();
            m_btnUploadAll = new System.Windows.Forms.Button();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            toolTip2 = new System.Windows.Forms.ToolTip(components);
            toolTip3 = new System.Windows.Forms.ToolTip(components);
            toolTip4 = new System.Windows.Forms.ToolTip(components);
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)WebMngr).BeginInit();
            SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(panel1, "panel1");
            panel1.Controls.Add(WebMngr);
            panel1.Name = "panel1";
            toolTip3.SetToolTip(panel1, resources.GetString("panel1.ToolTip"));
            toolTip2.SetToolTip(panel1, resources.GetString("panel1.ToolTip1"));
            toolTip1.SetToolTip(panel1, resources.GetString("panel1.ToolTip2"));
            toolTip4.SetToolTip(panel1, resources.GetString("panel1.ToolTip3"));
            // 
            // WebMngr
            // 
            resources.ApplyResources(WebMngr, "WebMngr");
            WebMngr.AllowExternalDrop = true;
            WebMngr.CreationProperties = null;
            WebMngr.DefaultBackgroundColor = Color.White;
            WebMngr.Name = "WebMngr";
            toolTip4.SetToolTip(WebMngr, resources.GetString("WebMngr.ToolTip"));
            toolTip2.SetToolTip(WebMngr, resources.GetString("WebMngr.ToolTip1"));
            toolTip1.SetToolTip(WebMngr, resources.GetString("WebMngr.ToolTip2"));
            toolTip3.SetToolTip(WebMngr, resources.GetString("WebMngr.ToolTip3"));
            WebMngr.ZoomFactor = 1D;
            // 
            // m_txtUrl
            // 
            resources.ApplyResources(m_txtUrl, "m_txtUrl");
            m_txtUrl.Name = "m_txtUrl";
            m_txtUrl.ReadOnly = true;
            toolTip1.SetToolTip(m_txtUrl, resources.GetString("m_txtUrl.ToolTip"));
            toolTip2.SetToolTip(m_txtUrl, resources.GetString("m_txtUrl.ToolTip1"));
            toolTip3.SetToolTip(m_txtUrl, resources.GetString("m_txtUrl.ToolTip2"));
            toolTip4.SetToolTip(m_txtUrl, resources.GetString("m_txtUrl.ToolTip3"));
            m_txtUrl.KeyUp += m_txtUrl_KeyUp;
            // 
            // m_btnPaste
            // 
            resources.ApplyResources(m_btnPaste, "m_btnPaste");
            m_btnPaste.Image = Properties.AnpCustomResource.incolla_30;
            m_btnPaste.Name = "m_btnPaste";
            toolTip2.SetToolTip(m_btnPaste, resources.GetString("m_btnPaste.ToolTip"));
            toolTip1.SetToolTip(m_btnPaste, resources.GetString("m_btnPaste.ToolTip1"));
            toolTip4.SetToolTip(m_btnPaste, resources.GetString("m_btnPaste.ToolTip2"));
            toolTip3.SetToolTip(m_btnPaste, resources.GetString("m_btnPaste.ToolTip3"));
            m_btnPaste.UseVisualStyleBackColor = true;
            m_btnPaste.Click += m_btnPaste_Click;
            // 
            // m_btnHelp
            // 
            resources.ApplyResources(m_btnHelp, "m_btnHelp");
            m_btnHelp.Image = Properties.AnpCustomResource.aiuto_30;
            m_btnHelp.Name = "m_btnHelp";
            toolTip2.SetToolTip(m_btnHelp, resources.GetString("m_btnHelp.ToolTip"));
            toolTip1.SetToolTip(m_btnHelp, resources.GetString("m_btnHelp.ToolTip1"));
            toolTip4.SetToolTip(m_btnHelp, resources.GetString("m_btnHelp.ToolTip2"));
            toolTip3.SetToolTip(m_btnHelp, resources.GetString("m_btnHelp.ToolTip3"));
            m_btnHelp.UseVisualStyleBackColor = true;
            m_btnHelp.Click += m_btnHelp_Click;
            // 
            // m_pickBlock
            // 
            resources.ApplyResources(m_pickBlock, "m_pickBlock");
            m_pickBlock.Image = Properties.AnpCustomResource._3d_30;
            m_pickBlock.Name = "m_pickBlock";
            toolTip2.SetToolTip(m_pickBlock, resources.GetString("m_pickBlock.ToolTip"));
            toolTip1.SetToolTip(m_pickBlock, resources.GetString("m_pickBlock.ToolTip1"));
            toolTip4.SetToolTip(m_pickBlock, resources.GetString("m_pickBlock.ToolTip2"));
            toolTip3.SetToolTip(m_pickBlock, resources.GetString("m_pickBlock.ToolTip3"));
            m_pickBlock.UseVisualStyleBackColor = true;
            m_pickBlock.Click += m_pickBlock_Click;
            // 
            // m_btnUploadAll
            // 
            resources.ApplyResources(m_btnUploadAll, "m_btnUploadAll");
            m_btnUploadAll.Image = Properties.AnpCustomResource.sync_30;
            m_btnUploadAll.Name = "m_btnUploadAll";
            toolTip2.SetToolTip(m_btnUploadAll, resources.GetString("m_btnUploadAll.ToolTip"));
            toolTip1.SetToolTip(m_btnUploadAll, resources.GetString("m_btnUploadAll.ToolTip1"));
            toolTip4.SetToolTip(m_btnUploadAll, resources.GetString("m_btnUploadAll.ToolTip2"));
            toolTip3.SetToolTip(m_btnUploadAll, resources.GetString("m_btnUploadAll.ToolTip3"));
            m_btnUploadAll.UseVisualStyleBackColor = true;
            m_btnUploadAll.Click += m_btnUploadAll_Click;
            // 
            // AnMtMatterportDlg
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(m_btnUploadAll);
            Controls.Add(m_pickBlock);
            Controls.Add(m_btnHelp);
            Controls.Add(m_btnPaste);
            Controls.Add(m_txtUrl);
            Controls.Add(panel1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AnMtMatterportDlg";
            toolTip4.SetToolTip(this, resources.GetString("$this.ToolTip"));
            toolTip3.SetToolTip(this, resources.GetString("$this.ToolTip1"));
            toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip2"));
            toolTip2.SetToolTip(this, resources.GetString("$this.ToolTip3"));
            FormClosing += AnMtMatterportDlg_FormClosing;
            Load += AnMtMatterportDlg_Load;
            Leave += AnMtMatterportDlg_Leave;
            MouseLeave += AnMtMatterportDlg_MouseLeave;
            panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)WebMngr).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        #region Interface elements
        ///---------------------------------------------------------------------------
        private Microsoft.Web.WebView2.WinForms.WebView2 WebMngr;
        private System.Windows.Forms.TextBox m_txtUrl;

        private System.Windows.Forms.Button m_btnPaste;
        private System.Windows.Forms.Button m_btnHelp;
        private System.Windows.Forms.Button m_pickBlock;
        private System.Windows.Forms.Button m_btnUploadAll;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ToolTip toolTip4;
        private System.Windows.Forms.ToolTip toolTip2;
        private System.Windows.Forms.ToolTip toolTip3;
        ///---------------------------------------------------------------------------
        #endregion Elementi dell'interfaccia
    }
}
