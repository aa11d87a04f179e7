using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;

namespace Virtual
{
    /// <summary>
    /// Pannello Edifici del dialog di gestione scena: gruppi di edifici e layer di edifici, con
    /// creazione, modifica ed eliminazione.
    /// </summary>
    public class RensavikBuildingsUC : UserControl
    {
        private Form m_cFormParent;
        private ListView m_cLVBuildings;

        public RensavikBuildingsUC()
        {
            InitializeComponent();
        }

        public void LoadFrame(Form cFormParent)
        {
            m_cFormParent = cFormParent;
            LoadParameter();
        }

        /// <summary>Chiamato quando il dialog di un gruppo o di un layer si chiude.</summary>
        public void FormChildClosed()
        {
            if (m_cFormParent != null)
            {
                m_cFormParent.Opacity = 100;
            }
            LoadParameter();
        }

        private void LoadParameter()
        {
            m_cLVBuildings.Items.Clear();
            List<RensavikBuildsGroup> cGroupList;
            if (Program.LandDocument.Database.LoadBuildingsGroupsFromDb(out cGroupList))
            {
                foreach (RensavikBuildsGroup cGroup in cGroupList)
                {
                    ListViewItem cItem = m_cLVBuildings.Items.Add(cGroup.Name);
                    cItem.SubItems.Add(RensavikCustomResource.lblBuildingsGroup);
                    cItem.Tag = cGroup;
                }
            }
            List<RensavikBuildsGroup> cLayerList;
            if (Program.LandDocument.Database.LoadBuildingsLayersFromDb(out cLayerList))
            {
                foreach (RensavikBuildsGroup cGroup in cLayerList)
                {
                    ListViewItem cItem = m_cLVBuildings.Items.Add(cGroup.Name);
                    cItem.SubItems.Add("Layer");
                    cItem.Tag = cGroup;
                }
            }
        }

        private void m_btnNewGroup_Click(object sender, EventArgs e)
        {
            RensavikBuildsGroup cGroup = new RensavikBuildsGroup();
            cGroup.Name = RensavikCustomResource.lblBuildingsGroup + (m_cLVBuildings.Items.Count + 1).ToString();
            ShowChild(new RensavikBuildGroupDlg(cGroup));
        }

        private void m_btnNewLayer_Click(object sender, EventArgs e)
        {
            RensavikBuildsGroup cGroup = new RensavikBuildsGroup();
            cGroup.Name = "Buildings Layer" + (m_cLVBuildings.Items.Count + 1).ToString();
            ShowChild(new RensavikBuildLayerDlg(cGroup));
        }

        private void m_btnEdit_Click(object sender, EventArgs e)
        {
            if (m_cLVBuildings.SelectedItems.Count == 0)
            {
                return;
            }
            ListViewItem cItem = m_cLVBuildings.SelectedItems[0];
            RensavikBuildsGroup cGroup = (RensavikBuildsGroup)cItem.Tag;
            if (cItem.SubItems[1].Text == "Layer")
            {
                ShowChild(new RensavikBuildLayerDlg(cGroup));
            }
            else
            {
                ShowChild(new RensavikBuildGroupDlg(cGroup));
            }
        }

        private void m_btnDelete_Click(object sender, EventArgs e)
        {
            if (m_cLVBuildings.SelectedItems.Count == 0)
            {
                return;
            }
            if (MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
            {
                return;
            }
            ListViewItem cItem = m_cLVBuildings.SelectedItems[0];
            RensavikBuildsGroup cGroup = (RensavikBuildsGroup)cItem.Tag;
            string csKey = cItem.SubItems[1].Text == "Layer" ? "BUILDINGS" : "BUILDINGSG";
            RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();
            if (cGroup.ObjectId.IsValid && !cGroup.ObjectId.IsErased)
            {
                cLayerMngr.Clear(cGroup.LayerName);
                Program.LandDocument.Database.SetXData(cGroup.ObjectId, "VIRTUAL", csKey, "");
            }
            ObjectId[] lineIds;
            cLayerMngr.GetEntIdArrayFromLayer(cGroup.LayerRef, "POLYLINE,LWPOLYLINE", out lineIds);
            foreach (ObjectId lineId in lineIds)
            {
                Program.LandDocument.Database.SetXData(lineId, "VIRTUAL", "PLBUILDINGS", "");
            }
            LoadParameter();
        }

        // i dialog degli edifici chiamano FormBuildingsClosed del dialog padre alla chiusura
        private void ShowChild(Form cDlg)
        {
            if (m_cFormParent != null)
            {
                m_cFormParent.Opacity = 0;
                cDlg.Show(m_cFormParent);
            }
            else
            {
                cDlg.ShowDialog(this);
            }
        }

        private void InitializeComponent()
        {
            m_cLVBuildings = new ListView();
            m_cLVBuildings.Dock = DockStyle.Fill;
            m_cLVBuildings.View = View.Details;
            m_cLVBuildings.FullRowSelect = true;
            m_cLVBuildings.MultiSelect = false;
            m_cLVBuildings.Columns.Add("Nome", 160);
            m_cLVBuildings.Columns.Add("Tipo", 120);
            m_cLVBuildings.DoubleClick += new EventHandler(m_btnEdit_Click);
            FlowLayoutPanel cPanel = new FlowLayoutPanel();
            cPanel.Dock = DockStyle.Bottom;
            cPanel.Height = 36;
            AddButton(cPanel, RensavikCustomResource.lblBuildingsGroup, m_btnNewGroup_Click);
            AddButton(cPanel, "Layer", m_btnNewLayer_Click);
            AddButton(cPanel, "Modifica", m_btnEdit_Click);
            AddButton(cPanel, "Elimina", m_btnDelete_Click);
            this.Controls.Add(m_cLVBuildings);
            this.Controls.Add(cPanel);
            this.Name = "RensavikBuildingsUC";
            this.Size = new System.Drawing.Size(420, 320);
        }

        private static void AddButton(FlowLayoutPanel cPanel, string csText, EventHandler cHandler)
        {
            Button cBtn = new Button();
            cBtn.Text = csText;
            cBtn.AutoSize = true;
            cBtn.Click += cHandler;
            cPanel.Controls.Add(cBtn);
        }
    }
}
