/*
 * A small toolbox of coloured buttons. The place button hides the toolbox, opens a new build
 * dialog modally and shows the toolbox again when it closes. Most other buttons send command
 * strings to the active document or call helper methods. A close made by the user is cancelled and
 * the form is hidden instead, so the same instance can be shown again.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ZenriTra.Dialogs.InfraPro
{
    /// <summary>
    /// Implementatin of Forms Dialog
    /// </summary>
    public class CAnpInfraProDesignTools : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button m_btnPlace;
        private System.Windows.Forms.Button m_buttonCancel;
        private System.Windows.Forms.Button m_btnIsothermal;
        private System.Windows.Forms.Button m_buttonView;
        private System.Windows.Forms.Button btnWorldView;
        private System.Windows.Forms.Button m_btnImportImage;
        /// <summary>
        /// Initializes a new instance of the <see cref="CAnpInfraProDesignTools"/> class.
        /// </summary>
        public CAnpInfraProDesignTools()
        {
            InitializeComponent();
            this.FormClosing -= new FormClosingEventHandler(this.DoClose);
        }

        /// <summary>
        /// Hides the toolbox instead of letting it close, so the same instance can be shown again.
        /// Note the close is cancelled here only when the user closes it.
        /// </summary>
        private void CAnpInfraProDesignTools_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close made by the user is cancelled; other close reasons go ahead, and the
            // form is hidden in both cases.
            if (e.CloseReason == CloseReason.UserClosing)
                e.Cancel = true;
            this.Hide();
        }


        /// <summary>
        /// Do the close.
        /// </summary>
        private void DoClose(object sender, FormClosingEventArgs e)
        {
            //Hide the dialog
            this.Hide();
        }

        private void m_btnPlace_Click(object sender, EventArgs e)
        {
            this.Hide();
            // A fresh dialog is created on each click, so its picks start empty and its model list
            // is loaded again.
            CAnpInfraProDesignBuildDlg PntDlg = new CAnpInfraProDesignBuildDlg();
            // ShowDialog blocks until the build dialog closes, so the toolbox stays hidden for the
            // whole design session.
            PntDlg.ShowDialog();
            this.Show();
        }

        private void m_buttonCancel_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        public void SetSize()
        {
            // Fixed client-independent size in pixels: 150 wide, 330 high.
            this.Width = 150;
            this.Height = 330;
        }

        private void m_buttonMaterials_Click(object sender, EventArgs e)
        {
            // In the command string the leading period calls the built-in command, the underscore
            // the English command name, and the trailing space acts as Enter.
            AnpPromptMng.SendStringToExecute("._materials ");
        }

        private void m_btnIsothermal_Click(object sender, EventArgs e)
        {
            Program.ShowRenderTools();
            this.Hide();
        }

        private void m_buttonView_Click(object sender, EventArgs e)
        {
            this.Hide();
            // Focus moves to the drawing before the UCS helper runs, and the toolbox is shown
            // again once it returns.
            AnpPromptMng.SetFocusToActiveDocument();
            AnpPromptMng.SetUcsBack();
            this.Show();
        }

        private void m_buttonClassifyRep_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendStringToExecute("._light ");
        }

        private void btnWorldView_Click(object sender, EventArgs e)
        {
            // Sends the UCS command with its World option, then Enter.
            AnpPromptMng.SendStringToExecute("._ucs _w ");
        }

        private void m_btnImportImage_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendStringToExecute("._attach ");
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Qui il codice generato dall editor grafico della form.
        /// Don't modify this code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CAnpInfraProDesignTools));
            this.m_btnPlace = new System.Windows.Forms.Button();
            this.m_buttonCancel = new System.Windows.Forms.Button();
            this.m_btnIsothermal = new System.Windows.Forms.Button();
            this.m_buttonView = new System.Windows.Forms.Button();
            this.btnWorldView = new System.Windows.Forms.Button();
            this.m_btnImportImage = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_btnPlace
            // 
            resources.ApplyResources(this.m_btnPlace, "m_btnPlace");
            this.m_btnPlace.BackColor = System.Drawing.Color.Purple;
            this.m_btnPlace.ForeColor = System.Drawing.Color.White;
            this.m_btnPlace.Name = "m_btnPlace";
            this.m_btnPlace.UseVisualStyleBackColor = false;
            this.m_btnPlace.Click += new System.EventHandler(this.m_btnPlace_Click);
            // 
            // m_buttonCancel
            // 
            resources.ApplyResources(this.m_buttonCancel, "m_buttonCancel");
            this.m_buttonCancel.BackColor = System.Drawing.Color.DimGray;
            this.m_buttonCancel.ForeColor = System.Drawing.Color.White;
            this.m_buttonCancel.Name = "m_buttonCancel";
            this.m_buttonCancel.UseVisualStyleBackColor = false;
            this.m_buttonCancel.Click += new System.EventHandler(this.m_buttonCancel_Click);
            // 
            // m_btnIsothermal
            // 
            resources.ApplyResources(this.m_btnIsothermal, "m_btnIsothermal");
            this.m_btnIsothermal.BackColor = System.Drawing.Color.Red;
            this.m_btnIsothermal.ForeColor = System.Drawing.Color.White;
            this.m_btnIsothermal.Name = "m_btnIsothermal";
            this.m_btnIsothermal.UseVisualStyleBackColor = false;
            this.m_btnIsothermal.Click += new System.EventHandler(this.m_btnIsothermal_Click);
            // 
            // m_buttonView
            // 
            resources.ApplyResources(this.m_buttonView, "m_buttonView");
            this.m_buttonView.BackColor = System.Drawing.Color.Gold;
            this.m_buttonView.ForeColor = System.Drawing.Color.White;
            this.m_buttonView.Name = "m_buttonView";
            this.m_buttonView.UseVisualStyleBackColor = false;
            this.m_buttonView.Click += new System.EventHandler(this.m_buttonView_Click);
            // 
            // btnWorldView
            // 
            resources.ApplyResources(this.btnWorldView, "btnWorldView");
            this.btnWorldView.BackColor = System.Drawing.Color.Gold;
            this.btnWorldView.ForeColor = System.Drawing.Color.White;
            this.btnWorldView.Name = "btnWorldView";
            this.btnWorldView.UseVisualStyleBackColor = false;
            this.btnWorldView.Click += new System.EventHandler(this.btnWorldView_Click);
            // 
            // m_btnImportImage
            // 
            resources.ApplyResources(this.m_btnImportImage, "m_btnImportImage");
            this.m_btnImportImage.BackColor = System.Drawing.Color.DarkGreen;
            this.m_btnImportImage.ForeColor = System.Drawing.Color.White;
            this.m_btnImportImage.Name = "m_btnImportImage";
            this.m_btnImportImage.UseCompatibleTextRendering = true;
            this.m_btnImportImage.UseVisualStyleBackColor = false;
            this.m_btnImportImage.Click += new System.EventHandler(this.m_btnImportImage_Click);
            // 
            // CAnpInfraProDesignTools
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.m_btnImportImage);
            this.Controls.Add(this.btnWorldView);
            this.Controls.Add(this.m_buttonView);
            this.Controls.Add(this.m_btnIsothermal);
            this.Controls.Add(this.m_buttonCancel);
            this.Controls.Add(this.m_btnPlace);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CAnpInfraProDesignTools";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CAnpInfraProDesignTools_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
