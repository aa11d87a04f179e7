using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Virtual
{
    /// <summary>
    /// Gruppo di oggetti 3D: un blocco della libreria inserito nei punti indicati sul layer del
    /// gruppo, con scala, offset e rotazioni 3D (XData BLOCKGROUP* sul layer, BLOCKGENERAL* sui
    /// blocchi inseriti).
    /// </summary>
    public class RensavikBlocksGroupDlg : Form
    {
        private RensavikBlocksGroup m_cGroup;
        private TextBox m_cTxtName;
        private TextBox m_cTxtBlock;
        private NumericUpDown m_cNumScale;
        private NumericUpDown m_cNumOffset;
        private NumericUpDown m_cNumRot3DX;
        private NumericUpDown m_cNumRot3DY;

        public RensavikBlocksGroupDlg(ref RensavikBlocksGroup cGroup)
        {
            m_cGroup = cGroup;
            InitializeComponent();
            m_cTxtName.Text = m_cGroup.Name;
            m_cTxtBlock.Text = m_cGroup.BlockName;
            m_cNumScale.Value = (decimal)m_cGroup.Scale;
            m_cNumOffset.Value = m_cGroup.Offset == -9999 ? 0 : (decimal)m_cGroup.Offset;
            m_cNumRot3DX.Value = (decimal)m_cGroup.Rotation3DX;
            m_cNumRot3DY.Value = (decimal)m_cGroup.Rotation3DY;
        }

        /// <summary>
        /// Inserisce il blocco del gruppo nel punto, sul layer del gruppo, con rotazione (radianti)
        /// e scala, e lo marca BLOCKGENERAL* per l'esportazione. Null se il blocco non e' inserito.
        /// </summary>
        internal static ObjectId InsertGroupBlock(RensavikBlocksGroup cGroup, Point3d cPoint, double dRotation)
        {
            string csBlockFile, csLevel;
            RensavikCommon.GetBlockPath(cGroup.BlockName, cGroup.BlockPath, out csBlockFile, out csLevel);
            ObjectId blockId;
            RensavikBlocksMng cBlkMng = new RensavikBlocksMng();
            cBlkMng.InsertBlk(cPoint, cGroup.BlockName, csBlockFile, cGroup.LayerName, out blockId);
            if (blockId == ObjectId.Null)
            {
                return blockId;
            }
            if (dRotation != 0)
            {
                RensavikPromptMng.RotateByEntityId(blockId, cPoint, dRotation);
            }
            if (cGroup.Scale != 1)
            {
                RensavikPromptMng.ScaleByEntityId(blockId, cPoint, cGroup.Scale);
            }
            Program.LandDocument.Database.SetXData(blockId, "VIRTUAL", "BLOCKGENERAL", cGroup.BlockName);
            Program.LandDocument.Database.SetXData(blockId, "VIRTUAL", "BLOCKGENERALF", cGroup.BlockPath);
            Program.LandDocument.Database.SetXData(blockId, "VIRTUAL", "BLOCKGENERALL", csLevel);
            Program.LandDocument.Database.SetXData(blockId, "VIRTUAL", "BLOCKGENERALO", cGroup.Offset.ToString(RensavikCommon.CultureInfoEN));
            Program.LandDocument.Database.SetXData(blockId, "VIRTUAL", "BLOCKGENERALA3DX", cGroup.Rotation3DX.ToString(RensavikCommon.CultureInfoEN));
            Program.LandDocument.Database.SetXData(blockId, "VIRTUAL", "BLOCKGENERALA3DY", cGroup.Rotation3DY.ToString(RensavikCommon.CultureInfoEN));
            return blockId;
        }

        /// <summary>Crea (se manca) il layer del gruppo; prefisso del nome layer dato.</summary>
        internal static bool CreateGroupLayer(RensavikBlocksGroup cGroup, string csPrefix)
        {
            RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();
            if (string.IsNullOrEmpty(cGroup.LayerName))
            {
                cGroup.LayerName = cLayerMngr.GetNewLayerName(csPrefix, cGroup.Name.ToUpper());
            }
            ObjectId cLayerId;
            if (!cLayerMngr.Create(cGroup.LayerName, true, Autodesk.AutoCAD.Colors.Color.FromRgb(128, 128, 128), out cLayerId))
            {
                MessageBox.Show(RensavikCustomResource.msgLayerNotCreate + cGroup.LayerName);
                return false;
            }
            cGroup.LayerId = cLayerId;
            return true;
        }

        private void m_btnBlock_Click(object sender, EventArgs e)
        {
            RensavikBlockDlg dlg = new RensavikBlockDlg();
            dlg.BlockName = m_cGroup.BlockName;
            dlg.BlockPath = m_cGroup.BlockPath;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                m_cGroup.BlockName = dlg.BlockName;
                m_cGroup.BlockPath = dlg.BlockPath;
                m_cTxtBlock.Text = m_cGroup.BlockName;
            }
        }

        // inserimento del blocco nei punti indicati, finche' l'utente non preme Invio
        private void m_btnInsert_Click(object sender, EventArgs e)
        {
            if (!ReadInput() || !CreateGroupLayer(m_cGroup, "RENSAVIK-BLG-"))
            {
                return;
            }
            this.Opacity = 0;
            Point3d cPoint;
            while (RensavikPromptMng.SelectPoint(out cPoint, null) == 0)
            {
                InsertGroupBlock(m_cGroup, cPoint, m_cGroup.Rotation);
            }
            SaveXData();
            this.Opacity = 100;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (!ReadInput() || !CreateGroupLayer(m_cGroup, "RENSAVIK-BLG-"))
            {
                return;
            }
            SaveXData();
            DialogResult = DialogResult.OK;
            Close();
        }

        private bool ReadInput()
        {
            if (m_cTxtName.Text == "")
            {
                MessageBox.Show(RensavikCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            if (string.IsNullOrEmpty(m_cGroup.BlockName))
            {
                MessageBox.Show(RensavikCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            m_cGroup.Name = m_cTxtName.Text;
            m_cGroup.Scale = (double)m_cNumScale.Value;
            m_cGroup.Offset = (double)m_cNumOffset.Value;
            m_cGroup.Rotation3DX = (double)m_cNumRot3DX.Value;
            m_cGroup.Rotation3DY = (double)m_cNumRot3DY.Value;
            return true;
        }

        private void SaveXData()
        {
            ObjectId cLayerId = m_cGroup.LayerId;
            Program.LandDocument.Database.SetXData(cLayerId, "VIRTUAL", "BLOCKGROUP", m_cGroup.Name);
            Program.LandDocument.Database.SetXData(cLayerId, "VIRTUAL", "BLOCKGROUPLN", m_cGroup.LayerName);
            Program.LandDocument.Database.SetXData(cLayerId, "VIRTUAL", "BLOCKGROUPFN", m_cGroup.BlockName);
            Program.LandDocument.Database.SetXData(cLayerId, "VIRTUAL", "BLOCKGROUPPN", m_cGroup.BlockPath);
            Program.LandDocument.Database.SetXData(cLayerId, "VIRTUAL", "BLOCKGROUPS", m_cGroup.Scale.ToString(RensavikCommon.CultureInfoEN));
            Program.LandDocument.Database.SetXData(cLayerId, "VIRTUAL", "BLOCKGROUPO", m_cGroup.Offset.ToString(RensavikCommon.CultureInfoEN));
            Program.LandDocument.Database.SetXData(cLayerId, "VIRTUAL", "BLOCKGROUPR3DY", m_cGroup.Rotation3DY.ToString(RensavikCommon.CultureInfoEN));
            Program.LandDocument.Database.SetXData(cLayerId, "VIRTUAL", "BLOCKGROUPR3DX", m_cGroup.Rotation3DX.ToString(RensavikCommon.CultureInfoEN));
        }

        private void RensavikBlocksGroupDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.Owner is RensavikSceneMngDlg)
            {
                ((RensavikSceneMngDlg)this.Owner).FormBlocksClosed();
            }
            Program.UCScenaPanel.InizializeControl();
            RensavikUtil.AcSetFocus();
        }

        private void InitializeComponent()
        {
            RensavikDlgLayout.SetupDialog(this, RensavikCustomResource.lblBlocksGroup, 380, 250);
            TableLayoutPanel cGrid = RensavikDlgLayout.CreateGrid(this);
            m_cTxtName = RensavikDlgLayout.AddRow(cGrid, "Nome", new TextBox());
            m_cTxtBlock = RensavikDlgLayout.AddRow(cGrid, "Blocco", new TextBox());
            m_cTxtBlock.ReadOnly = true;
            Button cBtnBlock = RensavikDlgLayout.AddRow(cGrid, "", new Button());
            cBtnBlock.Text = "Scegli blocco...";
            cBtnBlock.Click += new EventHandler(m_btnBlock_Click);
            m_cNumScale = RensavikDlgLayout.AddRow(cGrid, "Scala", RensavikDlgLayout.CreateNumber(0.01m, 1000, 2, 1));
            m_cNumOffset = RensavikDlgLayout.AddRow(cGrid, "Offset", RensavikDlgLayout.CreateNumber(-1000, 1000, 2, 0));
            m_cNumRot3DX = RensavikDlgLayout.AddRow(cGrid, "Rotazione 3D X", RensavikDlgLayout.CreateNumber(-360, 360, 1, 0));
            m_cNumRot3DY = RensavikDlgLayout.AddRow(cGrid, "Rotazione 3D Y", RensavikDlgLayout.CreateNumber(-360, 360, 1, 0));
            Button cBtnInsert = RensavikDlgLayout.AddRow(cGrid, "", new Button());
            cBtnInsert.Text = "Inserisci oggetti";
            cBtnInsert.Click += new EventHandler(m_btnInsert_Click);
            RensavikDlgLayout.AddButtons(this, new EventHandler(m_btnOk_Click));
            this.FormClosing += new FormClosingEventHandler(RensavikBlocksGroupDlg_FormClosing);
        }
    }
}
