using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Virtual
{
    /// <summary>
    /// Gruppo di piante libere: nome, albero della libreria e alberi inseriti uno a uno nei punti
    /// indicati, sul layer del gruppo (XData REGIONFREE* sul layer, BLOCKTREE* sui blocchi).
    /// </summary>
    public class RensavikPlantsGroupDlg : Form
    {
        private RensavikTreeItem m_cTreeItem;
        private TextBox m_cTxtName;
        private TextBox m_cTxtTree;

        public RensavikPlantsGroupDlg(ref RensavikTreeItem cTreeItem)
        {
            m_cTreeItem = cTreeItem;
            InitializeComponent();
            m_cTxtName.Text = m_cTreeItem.Name;
            m_cTxtTree.Text = m_cTreeItem.m_csPathName;
        }

        // scelta dell'albero dalla libreria
        private void m_btnTree_Click(object sender, EventArgs e)
        {
            RensavikTreeDlg dlg = new RensavikTreeDlg(m_cTreeItem, false);
            dlg.ShowDialog(this);
            m_cTxtTree.Text = m_cTreeItem.m_csPathName;
        }

        // inserimento degli alberi nei punti indicati, finche' l'utente non preme Invio
        private void m_btnInsert_Click(object sender, EventArgs e)
        {
            if (!CheckInput() || !CreateLayer())
            {
                return;
            }
            this.Opacity = 0;
            RensavikBlocksMng cBlkMng = new RensavikBlocksMng();
            Point3d cPoint;
            while (RensavikPromptMng.SelectPoint(out cPoint, null) == 0)
            {
                ObjectId blockId;
                cBlkMng.InsertBlk(cPoint, RensavikCommon.TreesBlockName, RensavikCommon.TreePathName, m_cTreeItem.LayerName, out blockId);
                if (blockId != ObjectId.Null)
                {
                    Program.LandDocument.Database.SetXData(blockId, "VIRTUAL", "BLOCKTREE", m_cTreeItem.m_csPathName);
                    Program.LandDocument.Database.SetXData(blockId, "VIRTUAL", "BLOCKTREEF", m_cTreeItem.FolderName);
                    Program.LandDocument.Database.SetXData(blockId, "VIRTUAL", "BLOCKTREEFN", m_cTreeItem.FileName);
                }
            }
            SaveXData();
            this.Opacity = 100;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (!CheckInput() || !CreateLayer())
            {
                return;
            }
            SaveXData();
            DialogResult = DialogResult.OK;
            Close();
        }

        private bool CheckInput()
        {
            if (m_cTxtName.Text == "")
            {
                MessageBox.Show(RensavikCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            if (string.IsNullOrEmpty(m_cTreeItem.FileName))
            {
                MessageBox.Show(RensavikCustomResource.msgNameTreeRequered, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            m_cTreeItem.Name = m_cTxtName.Text;
            return true;
        }

        private bool CreateLayer()
        {
            RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();
            if (string.IsNullOrEmpty(m_cTreeItem.LayerName))
            {
                m_cTreeItem.LayerName = cLayerMngr.GetNewLayerName("RENSAVIK-PLG-", m_cTreeItem.Name.ToUpper());
            }
            ObjectId cLayerId;
            if (!cLayerMngr.Create(m_cTreeItem.LayerName, true, Autodesk.AutoCAD.Colors.Color.FromRgb(0, 128, 0), out cLayerId))
            {
                MessageBox.Show(RensavikCustomResource.msgLayerNotCreate + m_cTreeItem.LayerName);
                return false;
            }
            m_cTreeItem.LayerId = cLayerId;
            return true;
        }

        private void SaveXData()
        {
            ObjectId cLayerId = m_cTreeItem.LayerId;
            Program.LandDocument.Database.SetXData(cLayerId, "VIRTUAL", "REGIONFREE", m_cTreeItem.LayerName);
            Program.LandDocument.Database.SetXData(cLayerId, "VIRTUAL", "REGIONFREEN", m_cTreeItem.Name);
            Program.LandDocument.Database.SetXData(cLayerId, "VIRTUAL", "REGIONFREEFN", m_cTreeItem.FileName);
            Program.LandDocument.Database.SetXData(cLayerId, "VIRTUAL", "REGIONFREEFON", m_cTreeItem.FolderName);
            Program.LandDocument.Database.SetXData(cLayerId, "VIRTUAL", "REGIONFREEPN", m_cTreeItem.m_csPathName);
        }

        private void RensavikPlantsGroupDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.Owner is RensavikSceneMngDlg)
            {
                ((RensavikSceneMngDlg)this.Owner).FormForestClosed("REGIONFREE");
                this.Owner.Opacity = 100;
            }
            Program.UCScenaPanel.InizializeControl();
            RensavikUtil.AcSetFocus();
        }

        private void InitializeComponent()
        {
            RensavikDlgLayout.SetupDialog(this, RensavikCustomResource.lblPlantsGroup, 380, 150);
            TableLayoutPanel cGrid = RensavikDlgLayout.CreateGrid(this);
            m_cTxtName = RensavikDlgLayout.AddRow(cGrid, "Nome", new TextBox());
            m_cTxtTree = RensavikDlgLayout.AddRow(cGrid, "Albero", new TextBox());
            m_cTxtTree.ReadOnly = true;
            Button cBtnTree = RensavikDlgLayout.AddRow(cGrid, "", new Button());
            cBtnTree.Text = "Scegli albero...";
            cBtnTree.Click += new EventHandler(m_btnTree_Click);
            Button cBtnInsert = RensavikDlgLayout.AddRow(cGrid, "", new Button());
            cBtnInsert.Text = "Inserisci alberi";
            cBtnInsert.Click += new EventHandler(m_btnInsert_Click);
            RensavikDlgLayout.AddButtons(this, new EventHandler(m_btnOk_Click));
            this.FormClosing += new FormClosingEventHandler(RensavikPlantsGroupDlg_FormClosing);
        }
    }
}
