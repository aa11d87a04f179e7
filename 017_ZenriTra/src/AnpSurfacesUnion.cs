/*
 * A modal dialog that lets the user check which surfaces to merge, name the result and pick a
 * color index. The constructor fills a checkbox list with one row per surface and keeps each
 * surface object in its row's Tag. OK validates the input and copies the name and the checked
 * surfaces into SurfaceName and SurfacesSel. The caller reads these and ColorIndex once the dialog
 * returns DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZenriTra.Properties;
using Autodesk.AutoCAD.Customization;
using Autodesk.AutoCAD.Runtime;

namespace ZenriTra
{
    public class AnpSurfacesUnion : AnpBaseDlg
    {
        #region Costruttore
        /// <summary>
        /// The name box starts with csSurfName, and the swatch shows the default index 3 converted
        /// by AnpUtil.GetColor.
        /// </summary>
        public AnpSurfacesUnion(string csSurfName, List<AnpSurface> cSurfacesList)
        {
            InitializeComponent();
            m_txtName.Text = csSurfName;
            m_btnColor.BackColor = AnpUtil.GetColor(m_nColorIndex);
            foreach (AnpSurface cSurf in cSurfacesList)
            {
                ListViewItem cItem = m_cLVSurfaces.Items.Add(cSurf.Name);
                // The surface travels in Tag, so OK recovers the right object even though the list
                // is sorted by name.
                cItem.Tag = cSurf;
            }
        }
        #endregion
        #region Proprietà
        /// <summary>
        /// Stays null until OK is pressed, and is rebuilt on every OK press.
        /// </summary>
        private List<AnpSurface> m_cSurfacesSel;
        public List<AnpSurface> SurfacesSel
        {
            get { return m_cSurfacesSel; }
            set { m_cSurfacesSel = value; }
        }

        private string m_csNameSurface;
        public string SurfaceName
        {
            get { return m_csNameSurface; }
            set { m_csNameSurface = value; }
        }

        short m_nColorIndex = 3;
        public short ColorIndex
        {
            get { return m_nColorIndex; }
            set { m_nColorIndex = value; }
        }
        #endregion
        #region Gestione eventi
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // Ricavo il nome della superficie
            m_csNameSurface = m_txtName.Text;
            // An empty name shows a warning and keeps the dialog open, although SurfaceName
            // already holds the empty text.
            if (String.IsNullOrEmpty(m_csNameSurface))
            {
                MessageBox.Show(AnpCustomResource.msgNameRequired,"",MessageBoxButtons.OK,MessageBoxIcon.Warning);
                return;
            }
            // Recupero le superfici da fondere
            m_cSurfacesSel = new List<AnpSurface>();
            foreach (ListViewItem cItem in m_cLVSurfaces.Items)
                if (cItem.Checked)
                    m_cSurfacesSel.Add(cItem.Tag as AnpSurface);
            // At least two surfaces must be checked. With one checked, a warning appears, the
            // dialog stays open, and SurfacesSel keeps that one-item list.
            if (m_cSurfacesSel.Count <= 1)
            {
                MessageBox.Show(AnpCustomResource.msgSelAlmostTwoSurface, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // chiudo la dialog
            DialogResult = DialogResult.OK;
            Close();
        }
        /// <summary>
        /// The Cancel button also has DialogResult set in the designer, so Cancel closes the dialog
        /// either way.
        /// </summary>
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        private void m_btnColor_Click(object sender, EventArgs e)
        {
            SelectColor();
        }
        /// <summary>
        /// The link and the swatch open the same picker.
        /// </summary>
        private void m_LinkColorProj_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectColor();
        }
        #endregion
        #region Metodi privati
        /// <summary>
        /// Visualizzo la dialog per la scelta del colore, e salvo in "m_nColorIndex" il colore scelto.
        /// </summary>
        private void SelectColor()
        {
            // If the AutoCAD color dialog is cancelled, neither the stored index nor the swatch
            // changes.
            Autodesk.AutoCAD.Windows.ColorDialog dlg = new Autodesk.AutoCAD.Windows.ColorDialog();
            if ((dlg.ShowDialog() == DialogResult.OK))
            {
                m_nColorIndex = dlg.Color.ColorIndex;
                m_btnColor.BackColor = AnpUtil.GetColor(m_nColorIndex);
            }
        }
        #endregion
        #region Codice generato da designer
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container when it exists, then lets the base form
            // release itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region progettazione modulo
        /// <summary> 
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare 
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
			System.Windows.Forms.Button m_btnOk;
			System.Windows.Forms.Button m_btnCancel;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSurfacesUnion));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.m_LblColorProj = new System.Windows.Forms.Label();
			this.m_btnColor = new System.Windows.Forms.PictureBox();
			this.m_LinkColorProj = new System.Windows.Forms.LinkLabel();
			this.label1 = new System.Windows.Forms.Label();
			this.m_txtName = new System.Windows.Forms.TextBox();
			this.m_lblTitolo = new System.Windows.Forms.Label();
			this.m_cLVSurfaces = new System.Windows.Forms.ListView();
			this.m_cColNomeEntita = new System.Windows.Forms.ColumnHeader();
			m_btnOk = new System.Windows.Forms.Button();
			m_btnCancel = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_btnColor)).BeginInit();
			this.SuspendLayout();
			// 
			// m_btnOk
			// 
			resources.ApplyResources(m_btnOk, "m_btnOk");
			m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			m_btnOk.Name = "m_btnOk";
			m_btnOk.UseVisualStyleBackColor = true;
			m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
			// 
			// m_btnCancel
			// 
			resources.ApplyResources(m_btnCancel, "m_btnCancel");
			m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			m_btnCancel.Name = "m_btnCancel";
			m_btnCancel.UseVisualStyleBackColor = true;
			m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.m_LblColorProj);
			this.groupBox1.Controls.Add(this.m_btnColor);
			this.groupBox1.Controls.Add(this.m_LinkColorProj);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// m_LblColorProj
			// 
			resources.ApplyResources(this.m_LblColorProj, "m_LblColorProj");
			this.m_LblColorProj.BackColor = System.Drawing.Color.Transparent;
			this.m_LblColorProj.ForeColor = System.Drawing.Color.Black;
			this.m_LblColorProj.Name = "m_LblColorProj";
			// 
			// m_btnColor
			// 
			resources.ApplyResources(this.m_btnColor, "m_btnColor");
			this.m_btnColor.BackColor = System.Drawing.Color.Green;
			this.m_btnColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_btnColor.Cursor = System.Windows.Forms.Cursors.Hand;
			this.m_btnColor.Name = "m_btnColor";
			this.m_btnColor.TabStop = false;
			this.m_btnColor.Click += new System.EventHandler(this.m_btnColor_Click);
			// 
			// m_LinkColorProj
			// 
			resources.ApplyResources(this.m_LinkColorProj, "m_LinkColorProj");
			this.m_LinkColorProj.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
			this.m_LinkColorProj.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
			this.m_LinkColorProj.Name = "m_LinkColorProj";
			this.m_LinkColorProj.TabStop = true;
			this.m_LinkColorProj.VisitedLinkColor = System.Drawing.Color.Gray;
			this.m_LinkColorProj.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkColorProj_LinkClicked);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// m_txtName
			// 
			resources.ApplyResources(this.m_txtName, "m_txtName");
			this.m_txtName.BackColor = System.Drawing.Color.White;
			this.m_txtName.Name = "m_txtName";
			// 
			// m_lblTitolo
			// 
			resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
			this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
			this.m_lblTitolo.Name = "m_lblTitolo";
			// 
			// m_cLVSurfaces
			// 
			resources.ApplyResources(this.m_cLVSurfaces, "m_cLVSurfaces");
			this.m_cLVSurfaces.BackColor = System.Drawing.Color.White;
			this.m_cLVSurfaces.CheckBoxes = true;
			this.m_cLVSurfaces.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_cColNomeEntita});
			this.m_cLVSurfaces.ForeColor = System.Drawing.Color.DimGray;
			this.m_cLVSurfaces.FullRowSelect = true;
			this.m_cLVSurfaces.GridLines = true;
			this.m_cLVSurfaces.HideSelection = false;
			this.m_cLVSurfaces.MultiSelect = false;
			this.m_cLVSurfaces.Name = "m_cLVSurfaces";
			this.m_cLVSurfaces.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.m_cLVSurfaces.UseCompatibleStateImageBehavior = false;
			this.m_cLVSurfaces.View = System.Windows.Forms.View.Details;
			// 
			// m_cColNomeEntita
			// 
			resources.ApplyResources(this.m_cColNomeEntita, "m_cColNomeEntita");
			// 
			// AnpSurfacesUnion
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_txtName);
			this.Controls.Add(this.m_lblTitolo);
			this.Controls.Add(m_btnOk);
			this.Controls.Add(m_btnCancel);
			this.Controls.Add(this.m_cLVSurfaces);
			this.Name = "AnpSurfacesUnion";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_btnColor)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }
        #endregion

        private System.ComponentModel.IContainer components = null;

        private GroupBox groupBox1;
        private Label m_LblColorProj;
        private PictureBox m_btnColor;
        private LinkLabel m_LinkColorProj;
        private Label label1;
        private TextBox m_txtName;
        private Label m_lblTitolo;
        private ListView m_cLVSurfaces;
        private ColumnHeader m_cColNomeEntita;
		#endregion
	}
}
