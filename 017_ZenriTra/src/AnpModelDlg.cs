/*
 * Lets the user create or edit a model, which is a name plus a set of drawing layers. On load,
 * every layer from AnpLayerMng fills a checkable list, and layers already in the model start
 * checked. Each check change is mirrored into a second list, whose items hold the source list item
 * in their Tag, so KeyUp and DoubleClick can act on it. OK gathers the checked layers, validates
 * them inside a transaction, then creates or saves the model through AnpModelMng and closes with
 * DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;  
using ZenriTra.Properties;
using System.Runtime.Versioning;

namespace ZenriTra
{
    public partial class AnpModelDlg : AnpBaseDlg
    {
        /// <summary>
        /// Read on load for the name and initial checks, and for its ObjectId when an existing
        /// model is saved.
        /// </summary>
        AnpModel m_cModel;
        bool m_bIsNew;
        /// <summary>
        /// Stays null unless OK succeeds; it then holds the name that was saved.
        /// </summary>
        public string m_csModelName = null;

        public AnpModelDlg(AnpModel cModel, bool bIsNew)
        {
            InitializeComponent();

            if (bIsNew)
            {
                m_lblTitolo.Text = AnpCustomResource.msgCreaModel;
            }
            else
            {
                m_lblTitolo.Text = AnpCustomResource.msgModifyModel;
            }

            m_cModel = cModel;
            m_bIsNew = bIsNew;
        }

        private void AnpModelloDlg_Load(object sender, EventArgs e)
        {
            InitializeControls();
        }

        private void InitializeControls()
        {
            //lista layer presenti su disegno
            m_txtName.Text = m_cModel.Name;
       
            List<AnpLayer> aLayers;
            AnpLayerMng.GetAllLayers(out aLayers);
            
            foreach (var cLayer in aLayers)
            {
                ListViewItem item = m_cLVLayers.Items.Add(cLayer.Name);
                item.Tag = cLayer;
                // With a single layer, that layer is checked even if the model lacks it; checking
                // also fires ItemChecked, which adds it to the second list.
                if (aLayers.Count==1) item.Checked = true; //se è presente un solo layer lo includo di default nel modello
                // Layers are matched by name, not by reference, because the Tag holds the instance
                // from GetAllLayers.
                foreach (AnpLayer cLayerModel in m_cModel.Layers)
                {
                    if (cLayerModel.Name == cLayer.Name)
                    {
                        item.Checked = true;
                        break;
                    }
                }
            }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            //modifica il modello selezionato
            List<AnpLayer> cLayersSel = new List<AnpLayer>();
            foreach (ListViewItem item in m_cLVLayers.Items)
            {
                if (item.Checked)
                {
                    cLayersSel.Add(item.Tag as AnpLayer);
                }
            }
            // The transaction is opened before VerifyData, whose duplicate check reads models from
            // the database, and it is stopped on both the failure return and the success path.
            AnpTransactionMng.StartTransaction();
            if (!VerifyData(cLayersSel))
            {
                AnpTransactionMng.StopTransaction();
                return;
            }

            if (m_bIsNew)
            {
                AnpModelMng.CreateModelTransaction(m_txtName.Text, cLayersSel);
            }
            else
            {
                AnpModelMng.SaveModelTransaction(m_txtName.Text, cLayersSel, m_cModel.ObjectId, true);
            }
            AnpTransactionMng.StopTransaction();
            m_csModelName = m_txtName.Text;
            // The OK button's DialogResult is None, so on a validation failure the dialog stays
            // open; only this assignment closes it.
            DialogResult = DialogResult.OK;
        }

        private bool VerifyData(List<AnpLayer> cLayersSel)
        {
            string csModelName = m_txtName.Text;
            // Only the empty string is rejected, so a name of spaces passes.
            if (csModelName == "")
            {
                MessageBox.Show(AnpCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (m_bIsNew)
            {
                List<AnpModel> aModels;
                Program.AnpDocument.Database.LoadModelsFromDbTransaction(out aModels);
                foreach (AnpModel cModel in aModels)
                {
                    // The exact, case-sensitive comparison lets "Roads" and "roads" coexist;
                    // models being edited skip this check entirely.
                    if (csModelName == cModel.Name)
                    {
                        MessageBox.Show(AnpCustomResource.msgModelExist, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
            }
            if (cLayersSel.Count == 0)
            {
                MessageBox.Show(AnpCustomResource.msgNoLayers, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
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
            List<string> aLayers;
            // Asks the user to pick objects in the drawing and returns the names of their layers.
            AnpLayerMng.GetLayersByEntities("", AnpCustomResource.lblSelectObjects, out aLayers);
            foreach (ListViewItem item in m_cLVLayers.Items)
            {
                if (!item.Checked)
                {
                    AnpLayer cLayer = item.Tag as AnpLayer;
                    // An item without an AnpLayer tag ends the whole handler, leaving later items
                    // unchecked.
                    if (cLayer == null) return;
                    foreach (string layerName in aLayers)
                    {
                        if (cLayer.Name == layerName)
                        {
                            item.Checked = true;
                            item.Selected = true;
                            item.Focused = true;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// If an entry with the same text exists and is not itself checked, it is removed.
        /// Otherwise an entry is added only when the source item is now checked.
        /// </summary>
        private void m_cLVLayers_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            ListViewItem item= e.Item;
            foreach (ListViewItem itemSel in m_cLVLayersSel.Items)
            {
                if (itemSel.Text == item.Text)
                {
                    if (itemSel.Checked)
                        return;
                    //item già presente
                    else
                    {
                        itemSel.Remove();
                        return;
                    }
                }
            }
            //item non ancora presente
            if(item.Checked)
                 m_cLVLayersSel.Items.Add(item.Text).Tag = item;
        }

        private void m_cLVLayersSel_KeyUp(object sender, KeyEventArgs e)
        {
            if (m_cLVLayersSel.SelectedItems.Count == 0) return;
            // KeyValue 46 is the Delete key. The index is saved before unchecking the source item,
            // because that unchecking fires ItemChecked, which can remove the entry.
            if (e.KeyValue == 46)
            { //Supr rimuove elemento selezionato
                ListViewItem itemSel= m_cLVLayersSel.SelectedItems[0];
                ListViewItem itemLayer= itemSel.Tag as ListViewItem;
                if (itemLayer == null) return;
                int indexSel = itemSel.Index;
                itemLayer.Checked = false;
                itemSel.Remove();
                // After a removal from three entries: deleting index 2 selects the new last one,
                // index 1. Deleting index 1 selects the entry now at index 1. Deleting index 0
                // leaves nothing selected.
                if (m_cLVLayersSel.Items.Count == 0) return;
                //seleziona item precedente (nella lista dei model selezionati) a quello appaena eliminato
                if (indexSel >= m_cLVLayersSel.Items.Count)
                    m_cLVLayersSel.Items[indexSel - 1].Selected = true;
                else
                if (indexSel > 0)
                    m_cLVLayersSel.Items[indexSel].Selected = true; 
            }
        }

        private void m_ckSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            // Each assignment fires ItemChecked, so the second list fills or empties along with
            // the checks.
            bool bSel = m_ckSelectAll.Checked;
            foreach (ListViewItem item in m_cLVLayers.Items)
            { item.Checked = bSel; }
        }

        private void m_btnVideo_Click(object sender, EventArgs e)
        {
            AnpDownloadVideoMng.ShowVideo("MODEL");
        }

        private void m_cLVLayersSel_DoubleClick(object sender, EventArgs e)
        {
            if (m_cLVLayersSel.SelectedItems.Count == 0) return;
            ListViewItem item = m_cLVLayersSel.SelectedItems[0].Tag as ListViewItem;
            if (item == null) return;
            string layerName = item.Text;
            // Suggests as model name the text after the first underscore, e.g. "EL_Walls" gives
            // "Walls". With no underscore, IndexOf returns -1 and Substring(0) keeps the whole
            // name.
            int index=layerName.IndexOf("_");
            layerName = layerName.Substring(index + 1);
            m_txtName.Text = layerName;
        }
        
    }
}
