/*
 * Tool-window form whose operation buttons hide the form, create a fresh project helper, run one
 * operation on the drawing (projection in one of two modes, point alignment or classification),
 * then show the form again and, except after alignment, return focus to the active document. Other
 * buttons open a settings dialog through AutoCAD, open a nested dialog, or load and process mesh
 * data through static modeler methods.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using ZenriTra;
using Autodesk.AutoCAD.ApplicationServices;

using ProJect = ZenriTra.Class.Utility.AnpProject;

namespace ZenriTra.Dialogs.Project;

public class CSoldaDorToolsDlg: Form
{
    private IContainer components;
    private Button m_btnSvg;
    private Button BtnAlign;
    private Button m_buttonCancel;
    private Button BtnClassify;
    private Button m_buttonHelp;
    private Button BtnSettings;
    private Button BtnProject;
    private Button BtnAbacos;
    private Button btnLoad;
    private Button btnSave;

    public CSoldaDorToolsDlg()
    {
        InitializeComponent();
    }

    void m_btnSvg_Click(object sender, EventArgs e)
    {
        // Hiding first keeps the form out of the way while the operation works in the drawing;
        // Show brings it back when the call returns.
        Hide();
        ProJect moProject = new ProJect();

        // Passing eAbacus here, versus eProject in BtnProject_Click, is the only difference
        // between the Plot and Project Points handlers.
        moProject.DoProjectOntoPlane(ProJect.Mode.eAbacus);
        Show();
        AnpPromptMng.SetFocusToActiveDocument();
    }


    void m_buttonClassify_Click(object sender, EventArgs e)
    {
        Hide();
        ProJect moProject = new ProJect();

        // Unlike the other operation handlers, this one does not return focus to the active
        // document afterwards.
        moProject.DoAlignPoints();
        Show();
    }


    void m_buttonCancel_Click(object sender, EventArgs e)
    {
        // Close only hides the form with a Cancel result, so the same instance can be shown again.
        DialogResult = DialogResult.Cancel;
        Hide();
    }


    void CAnMtToolsDlg_FormClosing(object sender, FormClosingEventArgs e)
    {

        DialogResult = DialogResult.Cancel;
        Hide();
        Program.g_cMtToolsDlg = null;
    }


    void m_btnClear_Click(object sender, EventArgs e)
    {
        Hide();
        ProJect moProject = new ProJect();
        moProject.DoClassify();
        Show();
        AnpPromptMng.SetFocusToActiveDocument();
    }


    void m_buttonHelp_Click(object sender, EventArgs e)
    {
        // UseShellExecute lets the system open the page in its default handler; on .NET Core and
        // later Process.Start cannot open a URL without it.
        Process.Start(new ProcessStartInfo("https://help.example/abacos/") { UseShellExecute = true });
    }


    void m_btnSettings_Click(object sender, EventArgs e)
    {
        AnpConfigDlg oConfig = new AnpConfigDlg(1);
        // AutoCAD's ShowModalDialog parents the settings dialog to the AutoCAD window rather than
        // to this form.
        Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(oConfig);
    }


    void m_btnLayerRestore_Click(object sender, EventArgs e)
    {
        AnpLayerMng.ActivateOnly("");
        AnpUtil.AcSetFocus();
    }


    void CAnMtToolsDlg_MouseLeave(object sender, EventArgs e)
    {
        // Moving the mouse off the form hands keyboard focus back to AutoCAD.
        AnpUtil.AcSetFocus();
    }


    private void BtnProject_Click(object sender, EventArgs e)
    {
        Hide();
        ProJect moProject = new ProJect();

        moProject.DoProjectOntoPlane(ProJect.Mode.eProject);
        Show();
        AnpPromptMng.SetFocusToActiveDocument();
    }


    private void BtnAbacos_Click(object sender, EventArgs e)
    {
        Hide();
        Dialogs.Abacos.CAnAbacosDlg moAbacosDlg = new Dialogs.Abacos.CAnAbacosDlg();
        moAbacosDlg.ShowDialog(this);
        Show();
        AnpPromptMng.SetFocusToActiveDocument();
    }

    private void btnLoad_Click(object sender, EventArgs e)
    {
        OpenFileDialog oda = new OpenFileDialog();
        oda.Filter = "Mesh (*.msh)|*.msh";

        // Any result other than Cancel goes on to load the chosen .msh file.
        if (oda.ShowDialog() == DialogResult.Cancel)
        {
            return;
        }

        Class.FreeFem.AnFreeFemModeler.LoadMsh(oda.FileName);
    }

    private void btnSave_Click(object sender, EventArgs e)
    {
        Class.FreeFem.AnFreeFemModeler.ProcessLines();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(CSoldaDorToolsDlg));
        m_btnSvg = new Button();
        BtnAlign = new Button();
        m_buttonCancel = new Button();
        BtnClassify = new Button();
        m_buttonHelp = new Button();
        BtnSettings = new Button();
        BtnProject = new Button();
        BtnAbacos = new Button();
        btnLoad = new Button();
        btnSave = new Button();
        SuspendLayout();
        //
        // m_btnSvg
        //
        m_btnSvg.AutoSize = true;
        m_btnSvg.BackColor = System.Drawing.Color.Purple;
        m_btnSvg.FlatStyle = FlatStyle.Flat;
        m_btnSvg.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        m_btnSvg.ForeColor = System.Drawing.Color.White;
        m_btnSvg.Image = (System.Drawing.Image)resources.GetObject("m_btnSvg.Image");
        m_btnSvg.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        m_btnSvg.Location = new System.Drawing.Point(3, 12);
        m_btnSvg.Name = "m_btnSvg";
        m_btnSvg.Size = new System.Drawing.Size(175, 44);
        m_btnSvg.TabIndex = 5;
        m_btnSvg.Text = "Plot";
        m_btnSvg.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        m_btnSvg.UseVisualStyleBackColor = false;
        m_btnSvg.Click += new EventHandler(m_btnSvg_Click);
        //
        // BtnAlign
        //
        BtnAlign.AutoSize = true;
        BtnAlign.BackColor = System.Drawing.Color.Green;
        BtnAlign.FlatStyle = FlatStyle.Flat;
        BtnAlign.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        BtnAlign.ForeColor = System.Drawing.Color.White;
        BtnAlign.Image = (System.Drawing.Image)resources.GetObject("BtnAlign.Image");
        BtnAlign.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        BtnAlign.Location = new System.Drawing.Point(3, 112);
        BtnAlign.Name = "BtnAlign";
        BtnAlign.Size = new System.Drawing.Size(175, 44);
        BtnAlign.TabIndex = 8;
        BtnAlign.Text = "Align Points";
        BtnAlign.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        BtnAlign.UseVisualStyleBackColor = false;
        BtnAlign.Click += new EventHandler(m_buttonClassify_Click);
        //
        // m_buttonCancel
        //
        m_buttonCancel.AutoSize = true;
        m_buttonCancel.BackColor = System.Drawing.Color.DimGray;
        m_buttonCancel.FlatStyle = FlatStyle.Flat;
        m_buttonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        m_buttonCancel.ForeColor = System.Drawing.Color.White;
        m_buttonCancel.Image = (System.Drawing.Image)resources.GetObject("m_buttonCancel.Image");
        m_buttonCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        m_buttonCancel.Location = new System.Drawing.Point(86, 360);
        m_buttonCancel.Name = "m_buttonCancel";
        m_buttonCancel.Size = new System.Drawing.Size(92, 44);
        m_buttonCancel.TabIndex = 9;
        m_buttonCancel.Text = "Close";
        m_buttonCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        m_buttonCancel.UseVisualStyleBackColor = false;
        m_buttonCancel.Click += new EventHandler(m_buttonCancel_Click);
        //
        // BtnClassify
        //
        BtnClassify.AutoSize = true;
        BtnClassify.BackColor = System.Drawing.Color.Orange;
        BtnClassify.FlatStyle = FlatStyle.Flat;
        BtnClassify.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        BtnClassify.ForeColor = System.Drawing.Color.White;
        BtnClassify.Image = (System.Drawing.Image)resources.GetObject("BtnClassify.Image");
        BtnClassify.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        BtnClassify.Location = new System.Drawing.Point(4, 162);
        BtnClassify.Name = "BtnClassify";
        BtnClassify.Size = new System.Drawing.Size(174, 44);
        BtnClassify.TabIndex = 10;
        BtnClassify.Text = "Classify";
        BtnClassify.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        BtnClassify.UseVisualStyleBackColor = false;
        BtnClassify.Click += new EventHandler(m_btnClear_Click);
        //
        // m_buttonHelp
        //
        m_buttonHelp.AutoSize = true;
        m_buttonHelp.BackColor = System.Drawing.SystemColors.MenuHighlight;
        m_buttonHelp.FlatStyle = FlatStyle.Flat;
        m_buttonHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        m_buttonHelp.ForeColor = System.Drawing.Color.White;
        m_buttonHelp.Image = (System.Drawing.Image)resources.GetObject("m_buttonHelp.Image");
        m_buttonHelp.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        m_buttonHelp.Location = new System.Drawing.Point(3, 310);
        m_buttonHelp.Name = "m_buttonHelp";
        m_buttonHelp.Size = new System.Drawing.Size(88, 44);
        m_buttonHelp.TabIndex = 11;
        m_buttonHelp.Text = "Help";
        m_buttonHelp.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        m_buttonHelp.UseVisualStyleBackColor = false;
        m_buttonHelp.Click += new EventHandler(m_buttonHelp_Click);
        //
        // BtnSettings
        //
        BtnSettings.BackColor = System.Drawing.Color.DimGray;
        BtnSettings.FlatStyle = FlatStyle.Flat;
        BtnSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        BtnSettings.ForeColor = System.Drawing.Color.White;
        BtnSettings.Image = (System.Drawing.Image)resources.GetObject("BtnSettings.Image");
        BtnSettings.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        BtnSettings.Location = new System.Drawing.Point(3, 360);
        BtnSettings.Name = "BtnSettings";
        BtnSettings.Size = new System.Drawing.Size(45, 44);
        BtnSettings.TabIndex = 12;
        BtnSettings.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        BtnSettings.UseVisualStyleBackColor = false;
        BtnSettings.Click += new EventHandler(m_btnSettings_Click);
        //
        // BtnProject
        //
        BtnProject.AutoSize = true;
        BtnProject.BackColor = System.Drawing.Color.Purple;
        BtnProject.FlatStyle = FlatStyle.Flat;
        BtnProject.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        BtnProject.ForeColor = System.Drawing.Color.White;
        BtnProject.Image = ZenriTra.Properties.AnpCustomResource.project321;
        BtnProject.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        BtnProject.Location = new System.Drawing.Point(3, 62);
        BtnProject.Name = "BtnProject";
        BtnProject.Size = new System.Drawing.Size(175, 44);
        BtnProject.TabIndex = 15;
        BtnProject.Text = "Project Points";
        BtnProject.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        BtnProject.UseVisualStyleBackColor = false;
        BtnProject.Click += new EventHandler(BtnProject_Click);
        //
        // BtnAbacos
        //
        BtnAbacos.AutoSize = true;
        BtnAbacos.BackColor = System.Drawing.Color.Purple;
        BtnAbacos.FlatStyle = FlatStyle.Flat;
        BtnAbacos.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        BtnAbacos.ForeColor = System.Drawing.Color.White;
        BtnAbacos.Image = (System.Drawing.Image)resources.GetObject("BtnAbacos.Image");
        BtnAbacos.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        BtnAbacos.Location = new System.Drawing.Point(3, 211);
        BtnAbacos.Name = "BtnAbacos";
        BtnAbacos.Size = new System.Drawing.Size(175, 44);
        BtnAbacos.TabIndex = 16;
        BtnAbacos.Text = "Abacos";
        BtnAbacos.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        BtnAbacos.UseVisualStyleBackColor = false;
        BtnAbacos.Visible = false;
        BtnAbacos.Click += new EventHandler(BtnAbacos_Click);
        //
        // btnLoad
        //
        btnLoad.Location = new System.Drawing.Point(97, 310);
        btnLoad.Name = "btnLoad";
        btnLoad.Size = new System.Drawing.Size(75, 23);
        btnLoad.TabIndex = 17;
        btnLoad.Text = "Load";
        btnLoad.UseVisualStyleBackColor = true;
        btnLoad.Click += new EventHandler(btnLoad_Click);
        //
        // btnSave
        //
        btnSave.Location = new System.Drawing.Point(97, 335);
        btnSave.Name = "btnSave";
        btnSave.Size = new System.Drawing.Size(75, 23);
        btnSave.TabIndex = 18;
        btnSave.Text = "Save";
        btnSave.UseVisualStyleBackColor = true;
        btnSave.Click += new EventHandler(btnSave_Click);
        //
        // CSoldaDorToolsDlg
        //
        AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(180, 405);
        ControlBox = false;
        Controls.Add(btnSave);
        Controls.Add(btnLoad);
        Controls.Add(BtnAbacos);
        Controls.Add(BtnProject);
        Controls.Add(BtnSettings);
        Controls.Add(m_buttonHelp);
        Controls.Add(BtnClassify);
        Controls.Add(m_buttonCancel);
        Controls.Add(BtnAlign);
        Controls.Add(m_btnSvg);
        FormBorderStyle = FormBorderStyle.SizableToolWindow;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "CSoldaDorToolsDlg";
        StartPosition = FormStartPosition.CenterParent;
        Text = "Melbelix - Abacos";
        MouseLeave += new EventHandler(CAnMtToolsDlg_MouseLeave);
        ResumeLayout(false);
        PerformLayout();
    }
}
