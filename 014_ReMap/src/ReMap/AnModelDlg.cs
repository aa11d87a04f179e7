/*
 * Lets the user choose drawing layers. The left list holds every layer except the coordinates
 * layer, and each row's Tag holds its AnLayer. A second list mirrors the checked rows by name.
 * Ticking a box, the select-all box and picking objects in the drawing all pass through the
 * ItemChecked handler, which keeps that mirror in step. Pressing Delete in the mirror unchecks the
 * source row. OK copies the checked layers into LayersSel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ReMap
{
    public class AnModelDlg : AnBaseDlg
    {
        // ------------------------ data members -----------------------

        #region data members

        private List<AnLayer> m_cLayersSel;

        #endregion

        // -------------------------- properties ------------------------

        #region properties

        public List<AnLayer> LayersSel
        {
            get { return m_cLayersSel;}
            set { m_cLayersSel = value; }
        }
        #endregion

        private IContainer components = null;
        private Label m_lblTitolo;
        private Label label2;
        private ListView m_cLVLayers;
        private ColumnHeader m_cColNomeEntita;
        private LinkLabel m_linkSelLayers;
        private ListView m_cLVLayersSel;
        private Label label3;
        private ColumnHeader columnHeader1;
        private CheckBox m_ckSelectAll;

        // ------------------------ constructors -----------------------

        #region constructors

        public AnModelDlg()
        {
            InitializeComponent();
        }
        #endregion
        // -------------------------- event handler ------------------------

        #region event handler

        private void AnpModelloDlg_Load(object sender, EventArgs e)
        {
            InitializeControls();
        }
        private void InitializeControls()
        {
            // The coordinates layer is left out; AnPFListDlg draws its point markers there. The
            // Tag keeps the AnLayer so OK returns objects rather than names.
            SgLayerMng cLayerMng = new SgLayerMng();
            List<AnLayer> lstLayers;
            cLayerMng.GetLayers(out lstLayers);

            foreach (AnLayer cLayer in lstLayers)
            {
                if (cLayer.Name == SgCommon.SgLayerCoords) continue;
                var item = m_cLVLayers.Items.Add(cLayer.Name);
                item.Tag = cLayer;
            }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // A new list is built on each press, so pressing again after a refused check adds no
            // duplicates. It is stored before validation, so LayersSel holds an empty list while
            // the dialog stays open.
            m_cLayersSel = new List<AnLayer>();
            foreach (ListViewItem item in m_cLVLayers.Items)
            {
                if (!item.Checked) continue;
                m_cLayersSel.Add(item.Tag as AnLayer);
            }
            if (!VerifyData(m_cLayersSel)) return;

            DialogResult = DialogResult.OK;
            Close();
        }

        private bool VerifyData(List<AnLayer> cLayersSel)
        {
            if (cLayersSel.Count == 0)
            {
                MessageBox.Show(AnpCustomResource.msgNoLayers, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void m_linkSelLayers_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            List<string> lstLayerAutocad;
            // Asks the user to pick objects and gets back their layer names. Rows already checked
            // are skipped. Each matching row is checked, and through ItemChecked it is also added
            // to the mirror list.
            AnpLayerMng.GetLayersByEntities("", "Seleziona oggetti:", out lstLayerAutocad);
            foreach (ListViewItem item in m_cLVLayers.Items)
            {
                if (item.Checked) continue;
                AnLayer cLayer = item.Tag as AnLayer;
                if (cLayer == null) return;
                foreach (string s in lstLayerAutocad)
                {
                    if (cLayer.Name == s)
                    {
                        item.Checked = true;
                        item.Selected = true;
                        item.Focused = true;
                    }
                }
            }
        }

        private void m_cLVLayers_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            var item = e.Item;
            // Keeps the mirror list equal to the checked rows, matched by text. An existing
            // unchecked mirror row with this name is removed, which is the uncheck case. If no
            // mirror row exists and the row is now checked, one is added whose Tag is the source
            // ListViewItem, which the Delete handler relies on.
            foreach (ListViewItem cItemSel in m_cLVLayersSel.Items)
            {
                if (cItemSel.Text != item.Text) continue;
                if (cItemSel.Checked) return;//ritorno perchè sto checkando da m_cLVLayersSel invece che da m_cLVLayers
                cItemSel.Remove();
                return;
            }
            if (item.Checked)
            {
                ListViewItem cItemAdded = m_cLVLayersSel.Items.Add(item.Text);
                cItemAdded.Tag = item;
            }
        }

        private void m_cLVLayersSel_KeyUp(object sender, KeyEventArgs e)
        {
            if (m_cLVLayersSel.SelectedItems.Count == 0) return;
            if (e.KeyValue == 46)//Delete
            {
                var cItemSel = m_cLVLayersSel.SelectedItems[0];
                ListViewItem cItemSource = cItemSel.Tag as ListViewItem;//da rimuovere
                if (cItemSource == null) return;

                // The index is read before unchecking because unchecking fires ItemChecked, which
                // removes this mirror row.
                int index = cItemSel.Index;
                cItemSource.Checked = false;
                cItemSel.Remove();

                // With rows A, B, C: deleting C (index 2) selects B, and deleting B (index 1)
                // selects C. Deleting A (index 0) leaves nothing selected.
                if (m_cLVLayersSel.Items.Count == 0) return;
                if (index >= m_cLVLayersSel.Items.Count)
                    m_cLVLayersSel.Items[index - 1].Selected = true;
                else if (index > 0)
                    m_cLVLayersSel.Items[index].Selected = true;
            }
        }

        private void m_ckSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            bool bChecked = m_ckSelectAll.Checked;
            // Each assignment raises ItemChecked, so the mirror list follows row by row.
            foreach (ListViewItem item in m_cLVLayers.Items)
            {
                item.Checked = bChecked;
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione struttura

        /// <summary> 
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare 
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnModelDlg));
            System.Windows.Forms.Button m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.m_cLVLayers = new System.Windows.Forms.ListView();
            this.m_cColNomeEntita = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_linkSelLayers = new System.Windows.Forms.LinkLabel();
            this.m_cLVLayersSel = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.label3 = new System.Windows.Forms.Label();
            this.m_ckSelectAll = new System.Windows.Forms.CheckBox();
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
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_cLVLayers
            // 
            this.m_cLVLayers.BackColor = System.Drawing.Color.White;
            this.m_cLVLayers.CheckBoxes = true;
            this.m_cLVLayers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_cColNomeEntita});
            resources.ApplyResources(this.m_cLVLayers, "m_cLVLayers");
            this.m_cLVLayers.ForeColor = System.Drawing.Color.DimGray;
            this.m_cLVLayers.FullRowSelect = true;
            this.m_cLVLayers.GridLines = true;
            this.m_cLVLayers.HideSelection = false;
            this.m_cLVLayers.MultiSelect = false;
            this.m_cLVLayers.Name = "m_cLVLayers";
            this.m_cLVLayers.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_cLVLayers.UseCompatibleStateImageBehavior = false;
            this.m_cLVLayers.View = System.Windows.Forms.View.Details;
            this.m_cLVLayers.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.m_cLVLayers_ItemChecked);
            // 
            // m_cColNomeEntita
            // 
            resources.ApplyResources(this.m_cColNomeEntita, "m_cColNomeEntita");
            // 
            // m_linkSelLayers
            // 
            resources.ApplyResources(this.m_linkSelLayers, "m_linkSelLayers");
            this.m_linkSelLayers.Name = "m_linkSelLayers";
            this.m_linkSelLayers.TabStop = true;
            this.m_linkSelLayers.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkSelLayers_LinkClicked);
            // 
            // m_cLVLayersSel
            // 
            this.m_cLVLayersSel.BackColor = System.Drawing.Color.WhiteSmoke;
            this.m_cLVLayersSel.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.m_cLVLayersSel.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            resources.ApplyResources(this.m_cLVLayersSel, "m_cLVLayersSel");
            this.m_cLVLayersSel.MultiSelect = false;
            this.m_cLVLayersSel.Name = "m_cLVLayersSel";
            this.m_cLVLayersSel.UseCompatibleStateImageBehavior = false;
            this.m_cLVLayersSel.View = System.Windows.Forms.View.Details;
            this.m_cLVLayersSel.KeyUp += new System.Windows.Forms.KeyEventHandler(this.m_cLVLayersSel_KeyUp);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_ckSelectAll
            // 
            resources.ApplyResources(this.m_ckSelectAll, "m_ckSelectAll");
            this.m_ckSelectAll.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.m_ckSelectAll.Name = "m_ckSelectAll";
            this.m_ckSelectAll.UseVisualStyleBackColor = true;
            this.m_ckSelectAll.CheckedChanged += new System.EventHandler(this.m_ckSelectAll_CheckedChanged);
            // 
            // AnpModelloDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_ckSelectAll);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_cLVLayersSel);
            this.Controls.Add(this.m_linkSelLayers);
            this.Controls.Add(this.m_cLVLayers);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Name = "AnpModelDlg";
            this.Load += new System.EventHandler(this.AnpModelloDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
