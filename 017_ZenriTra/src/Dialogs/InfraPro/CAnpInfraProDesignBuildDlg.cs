/*
 * Lets the user pick a border polyline, an origin polyline and a block reference from the drawing,
 * choose a model from a list loaded from the database, and set offset, step and gap values, then
 * builds a design from them. Each pick handler hides the form while the user picks in the drawing,
 * then shows it again and colours the matching label green on success or red on failure. The
 * border and origin fields are shared by both pick handlers, which reject choosing the same entity
 * for both. The process handler packs every value into one context, runs the build inside an undo
 * mark, and then closes the form.
 */
using System;
using System.Collections.Generic;

namespace ZenriTra.Dialogs.InfraPro
{
    /// <summary>
    /// Implementation of a Forms Dialog, to build a design along a border and an origin polyline, with a block, picking information from a AnpModel.
    /// </summary>
    public class CAnpInfraProDesignBuildDlg : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label lblBorder;
        private System.Windows.Forms.LinkLabel m_Border;
        private System.Windows.Forms.Button m_btnHides;
        private System.Windows.Forms.Label lblOrigin;
        private System.Windows.Forms.LinkLabel m_Origin;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button btnProcess;
        private System.Windows.Forms.Label lblOffset;
        private System.Windows.Forms.NumericUpDown m_NumOffset;
        private System.Windows.Forms.NumericUpDown m_NumStep;
        private System.Windows.Forms.Label lblStep;
        private System.Windows.Forms.NumericUpDown m_NumGap;
        private System.Windows.Forms.Label lblGap;
        private System.Windows.Forms.Button btnInvertPoly;
        private System.Windows.Forms.Button m_btnModelNew;
        private System.Windows.Forms.ComboBox m_cmbModelli;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblBlockName;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Button button2;
        /// <summary>
        /// Set by the block pick handler; the process handler casts it with as, so anything that is
        /// not a BlockReference reaches the build context as null.
        /// </summary>
        public Autodesk.AutoCAD.DatabaseServices.Entity InsBlock = null; //any kind of block can be used as the insertion point
        /// <summary>
        /// Filled through the out argument of LoadModelsFromDb; every entry becomes an item of the
        /// model combo box.
        /// </summary>
        List<AnpModel> m_cModelsList; //this is the list of models to use for typical measurements
        /// <summary>
        /// This field and CurOrigin are written only by the two pick handlers, which reset them to
        /// null when a pick fails; the process handler passes both on as they stand, null included.
        /// </summary>
        Autodesk.AutoCAD.DatabaseServices.Entity CurBorder = null; //border polyline
        Autodesk.AutoCAD.DatabaseServices.Entity CurOrigin = null; //origin polyline
    
        /// <summary>
        /// Initializes a new instance of the <see cref="CAnpInfraProDesignBuildDlg"/> class.
        /// </summary>
        public CAnpInfraProDesignBuildDlg()
        {
            // Must run before LoadModels, because LoadModels fills m_cmbModelli, which is created
            // here.
            InitializeComponent();

            //load Model List active in system (to use as typicals)
            LoadModels("");
        }



        //********************************************************************
        // Gestione comandi della dialog
        //********************************************************************
        private void m_linkHides_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // Hiding the modal form lets the user work in the drawing during the pick; every path
            // below shows it again.
            this.Hide();
            AnpPromptMng.SetFocusToActiveDocument();
            // Rejects a failed pick, and also a pick equal to the current origin, so border and
            // origin never end up as the same entity.
            if (!(AnpPromptMng.SelectPolyline(out CurBorder, Properties.AnpCustomResource.msgSelectPolyline)) || (CurBorder != null && CurOrigin != null && CurBorder == CurOrigin))
            {
                // Clears whatever the out parameter wrote, so a rejected pick leaves no border and
                // the red label marks it as missing.
                CurBorder = null;
                this.Show();
                lblBorder.ForeColor = System.Drawing.Color.Red;
                return;
            }
            this.Show();
            lblBorder.ForeColor = System.Drawing.Color.Green;
        }

        private void m_Origin_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            this.Hide();
            AnpPromptMng.SetFocusToActiveDocument();
            // Same rule as the border pick, with the roles swapped: the origin may not equal the
            // current border.
            if (!(AnpPromptMng.SelectPolyline(out CurOrigin, Properties.AnpCustomResource.msgSelectPolyline)) || (CurBorder != null && CurOrigin != null && CurBorder == CurOrigin))
            {
                CurOrigin = null;
                this.Show();
                lblOrigin.ForeColor = System.Drawing.Color.Red;
                return;
            }
            this.Show();
            lblOrigin.ForeColor = System.Drawing.Color.Green;
        }

        private void btnProcess_Click(object sender, EventArgs e)
        {
            //raccogli valori
            AnpInfraProMng.AnpInfraProDesignContext aInfraContext = new AnpInfraProMng.AnpInfraProDesignContext();
            // NumericUpDown values are decimal; offset and step are capped at 1000 in
            // InitializeComponent and start at 5, while gap is capped at 100000.
            aInfraContext.Offset = Convert.ToDouble(m_NumOffset.Value);
            aInfraContext.Step = Convert.ToDouble(m_NumStep.Value);
            aInfraContext.Gap = Convert.ToDouble(m_NumGap.Value);
            if (m_cmbModelli.SelectedItem != null)
            {
                // The as cast gives null if the selected item is not an AnpModel.
                aInfraContext.Model = m_cmbModelli.SelectedItem as AnpModel;
            }
            else
            {
                aInfraContext.Model = null; // in case of error...
            }
            if (this.InsBlock != null) 
            {
                aInfraContext.Block = this.InsBlock as Autodesk.AutoCAD.DatabaseServices.BlockReference;
            }
            else
            {
                aInfraContext.Block = null; // in case of error...
            }

            // Groups everything Build draws into one undo step; EndUndoMark follows the if, so it
            // runs whether Build returns true or false.
            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            //build the design...
            if (AnpInfraProMng.Build(CurBorder, CurOrigin, aInfraContext))
            {
                // The drawing is regenerated only when Build reports success.
                AnpPromptMng.Regen();
            }
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
            // The form closes after every build attempt, successful or not.
            this.Close();
        }

        private void btnInvertPoly_Click(object sender, EventArgs e)
        {
            this.Hide();
            Autodesk.AutoCAD.DatabaseServices.Entity aEnt;
            AnpPromptMng.SelectPolyline(out aEnt, "\n Invert Polyline direction:");
            this.Show();
        }

        private void m_btnModelNew_Click(object sender, EventArgs e)
        {
            string csModelName = null;
            // CreateModel returns the new model's name through ref; only on true is the list
            // reloaded.
            if(Program.MainPalette.CreateModel(ref csModelName))
            {
                //re-Load Models
                LoadModels(csModelName);
            }
        }

        /// <summary>
        /// Clears and refills the combo only when the load succeeds; on failure the combo keeps its
        /// previous items.
        /// </summary>
        private void LoadModels(string csModelName)
        {
            //load Model List active in system (to use as typicals)
            if (Program.AnpDocument.Database.LoadModelsFromDb(out m_cModelsList))
            {
                // Makes the combo show each model's Name property instead of its ToString text.
                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();
                foreach (AnpModel aModello in m_cModelsList)
                {
                    m_cmbModelli.Items.Add(aModello);
                }
            }
        }

        private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            this.Hide();
            AnpPromptMng.SetFocusToActiveDocument();
            Autodesk.AutoCAD.DatabaseServices.Entity aPicked;
            // The filter limits the pick to block references; on a failed pick InsBlock keeps its
            // previous value.
            if (!(AnpPromptMng.SelectEntityM(out aPicked, "BLOCKREFERENCE,INSERT", Properties.AnpCustomResource.msgSelBlock)))
            {
                this.Show();
                return;
            }
            this.InsBlock = aPicked;
            lblBlockName.ForeColor = System.Drawing.Color.Red;
            Autodesk.AutoCAD.DatabaseServices.BlockReference aBlock = this.InsBlock as Autodesk.AutoCAD.DatabaseServices.BlockReference;
            lblBlockName.Text = aBlock.Name;
            // Keeps the picked block reference on the label as well as in InsBlock.
            lblBlockName.Tag = aBlock;
            lblBlockName.ForeColor = System.Drawing.Color.Green;
            this.Show();
        }

        /// <summary>
        /// Metodo utilizzato dal designer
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

        #region Codice generato da Progettazione schermata :-D

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Qui il codice generato dall editor grafico della form.
        /// Non modificate questo codice, ma l'editor di codice non potrete rigenerare il form.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Button m_btnCancel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CAnpInfraProDesignBuildDlg));
            this.lblBorder = new System.Windows.Forms.Label();
            this.m_Border = new System.Windows.Forms.LinkLabel();
            this.m_btnHides = new System.Windows.Forms.Button();
            this.lblOrigin = new System.Windows.Forms.Label();
            this.m_Origin = new System.Windows.Forms.LinkLabel();
            this.button1 = new System.Windows.Forms.Button();
            this.btnProcess = new System.Windows.Forms.Button();
            this.lblOffset = new System.Windows.Forms.Label();
            this.m_NumOffset = new System.Windows.Forms.NumericUpDown();
            this.m_NumStep = new System.Windows.Forms.NumericUpDown();
            this.lblStep = new System.Windows.Forms.Label();
            this.m_NumGap = new System.Windows.Forms.NumericUpDown();
            this.lblGap = new System.Windows.Forms.Label();
            this.btnInvertPoly = new System.Windows.Forms.Button();
            this.m_btnModelNew = new System.Windows.Forms.Button();
            this.m_cmbModelli = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblBlockName = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.button2 = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumOffset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumStep)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumGap)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // lblBorder
            // 
            resources.ApplyResources(this.lblBorder, "lblBorder");
            this.lblBorder.BackColor = System.Drawing.Color.Transparent;
            this.lblBorder.ForeColor = System.Drawing.Color.Red;
            this.lblBorder.Name = "lblBorder";
            // 
            // m_Border
            // 
            resources.ApplyResources(this.m_Border, "m_Border");
            this.m_Border.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_Border.Name = "m_Border";
            this.m_Border.TabStop = true;
            this.m_Border.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkHides_LinkClicked);
            // 
            // m_btnHides
            // 
            resources.ApplyResources(this.m_btnHides, "m_btnHides");
            this.m_btnHides.Name = "m_btnHides";
            this.m_btnHides.UseVisualStyleBackColor = true;
            // 
            // lblOrigin
            // 
            resources.ApplyResources(this.lblOrigin, "lblOrigin");
            this.lblOrigin.BackColor = System.Drawing.Color.Transparent;
            this.lblOrigin.ForeColor = System.Drawing.Color.Red;
            this.lblOrigin.Name = "lblOrigin";
            // 
            // m_Origin
            // 
            resources.ApplyResources(this.m_Origin, "m_Origin");
            this.m_Origin.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_Origin.Name = "m_Origin";
            this.m_Origin.TabStop = true;
            this.m_Origin.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_Origin_LinkClicked);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // btnProcess
            // 
            resources.ApplyResources(this.btnProcess, "btnProcess");
            this.btnProcess.Name = "btnProcess";
            this.btnProcess.UseVisualStyleBackColor = true;
            this.btnProcess.Click += new System.EventHandler(this.btnProcess_Click);
            // 
            // lblOffset
            // 
            resources.ApplyResources(this.lblOffset, "lblOffset");
            this.lblOffset.Name = "lblOffset";
            // 
            // m_NumOffset
            // 
            this.m_NumOffset.DecimalPlaces = 2;
            resources.ApplyResources(this.m_NumOffset, "m_NumOffset");
            this.m_NumOffset.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_NumOffset.Name = "m_NumOffset";
            this.m_NumOffset.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // m_NumStep
            // 
            this.m_NumStep.DecimalPlaces = 2;
            resources.ApplyResources(this.m_NumStep, "m_NumStep");
            this.m_NumStep.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_NumStep.Name = "m_NumStep";
            this.m_NumStep.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // lblStep
            // 
            resources.ApplyResources(this.lblStep, "lblStep");
            this.lblStep.Name = "lblStep";
            // 
            // m_NumGap
            // 
            this.m_NumGap.DecimalPlaces = 2;
            resources.ApplyResources(this.m_NumGap, "m_NumGap");
            this.m_NumGap.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_NumGap.Name = "m_NumGap";
            // 
            // lblGap
            // 
            resources.ApplyResources(this.lblGap, "lblGap");
            this.lblGap.Name = "lblGap";
            // 
            // btnInvertPoly
            // 
            resources.ApplyResources(this.btnInvertPoly, "btnInvertPoly");
            this.btnInvertPoly.Name = "btnInvertPoly";
            this.btnInvertPoly.UseVisualStyleBackColor = true;
            this.btnInvertPoly.Click += new System.EventHandler(this.btnInvertPoly_Click);
            // 
            // m_btnModelNew
            // 
            resources.ApplyResources(this.m_btnModelNew, "m_btnModelNew");
            this.m_btnModelNew.Name = "m_btnModelNew";
            this.m_btnModelNew.Tag = "";
            this.m_btnModelNew.UseVisualStyleBackColor = true;
            this.m_btnModelNew.Click += new System.EventHandler(this.m_btnModelNew_Click);
            // 
            // m_cmbModelli
            // 
            this.m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModelli.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbModelli, "m_cmbModelli");
            this.m_cmbModelli.Name = "m_cmbModelli";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lblBlockName
            // 
            resources.ApplyResources(this.lblBlockName, "lblBlockName");
            this.lblBlockName.BackColor = System.Drawing.Color.Transparent;
            this.lblBlockName.ForeColor = System.Drawing.Color.Red;
            this.lblBlockName.Name = "lblBlockName";
            // 
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // CAnpInfraProDesignBuildDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblBlockName);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.m_btnModelNew);
            this.Controls.Add(this.m_cmbModelli);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnInvertPoly);
            this.Controls.Add(this.m_NumGap);
            this.Controls.Add(this.lblGap);
            this.Controls.Add(this.m_NumStep);
            this.Controls.Add(this.lblStep);
            this.Controls.Add(this.m_NumOffset);
            this.Controls.Add(this.lblOffset);
            this.Controls.Add(this.btnProcess);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.lblOrigin);
            this.Controls.Add(this.m_Origin);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.lblBorder);
            this.Controls.Add(this.m_Border);
            this.Controls.Add(this.m_btnHides);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CAnpInfraProDesignBuildDlg";
            ((System.ComponentModel.ISupportInitialize)(this.m_NumOffset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumStep)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumGap)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
