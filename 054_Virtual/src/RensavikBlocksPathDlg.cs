using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Virtual
{
    /// <summary>
    /// Percorso di oggetti 3D: un blocco della libreria ripetuto lungo una polilinea, a passo
    /// Distance, ruotato secondo la direzione del percorso piu' Rotation (XData BLOCKPATH* sul
    /// layer, BLOCKPATHPID sulla polilinea, BLOCKGENERAL* sui blocchi).
    /// </summary>
    public class RensavikBlocksPathDlg : Form
    {
        private RensavikBlocksGroup m_cPath;
        private TextBox m_cTxtName;
        private TextBox m_cTxtBlock;
        private NumericUpDown m_cNumDistance;
        private NumericUpDown m_cNumRotation;
        private NumericUpDown m_cNumScale;
        private NumericUpDown m_cNumOffset;

        public RensavikBlocksPathDlg(ref RensavikBlocksGroup cPath)
        {
            m_cPath = cPath;
            InitializeComponent();
            m_cTxtName.Text = m_cPath.Name;
            m_cTxtBlock.Text = m_cPath.BlockName;
            m_cNumDistance.Value = (decimal)m_cPath.Distance;
            m_cNumRotation.Value = (decimal)(m_cPath.Rotation * 180.0 / Math.PI);
            m_cNumScale.Value = (decimal)m_cPath.Scale;
            m_cNumOffset.Value = m_cPath.Offset == -9999 ? 0 : (decimal)m_cPath.Offset;
        }

        /// <summary>
        /// Ricrea i blocchi lungo la polilinea del percorso: svuota il layer e inserisce un blocco
        /// ogni Distance, a partire dall'inizio. Restituisce il numero di blocchi inseriti.
        /// </summary>
        internal static int CreatePathBlocks(RensavikBlocksGroup cPath)
        {
            DBObject cObj;
            RensavikPromptMng.GetEntityById(cPath.PolyId, out cObj);
            Curve cCurve = cObj as Curve;
            if (cCurve == null || cPath.Distance <= 0)
            {
                return 0;
            }
            RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();
            cLayerMngr.Clear(cPath.LayerName, cPath.PolyId);

            int nCount = 0;
            double dLength = cCurve.GetDistanceAtParameter(cCurve.EndParam);
            for (double dDist = 0; dDist <= dLength + 1e-9; dDist += cPath.Distance)
            {
                double dParam = cCurve.GetParameterAtDistance(Math.Min(dDist, dLength));
                Point3d cPoint = cCurve.GetPointAtParameter(dParam);
                Vector3d cDir = cCurve.GetFirstDerivative(dParam);
                double dAngle = Math.Atan2(cDir.Y, cDir.X) + cPath.Rotation;
                if (RensavikBlocksGroupDlg.InsertGroupBlock(cPath, cPoint, dAngle) != ObjectId.Null)
                {
                    nCount++;
                }
            }
            return nCount;
        }

        private void m_btnBlock_Click(object sender, EventArgs e)
        {
            RensavikBlockDlg dlg = new RensavikBlockDlg();
            dlg.BlockName = m_cPath.BlockName;
            dlg.BlockPath = m_cPath.BlockPath;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                m_cPath.BlockName = dlg.BlockName;
                m_cPath.BlockPath = dlg.BlockPath;
                m_cTxtBlock.Text = m_cPath.BlockName;
            }
        }

        // selezione della polilinea del percorso
        private void m_btnSelPath_Click(object sender, EventArgs e)
        {
            this.Opacity = 0;
            Entity cEntity;
            if (RensavikPromptMng.SelectEntity(out cEntity, "POLYLINE,LWPOLYLINE", "\n" + RensavikCustomResource.msgPolylineNotSel) == 0)
            {
                m_cPath.PolyId = cEntity.ObjectId;
            }
            this.Opacity = 100;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_cTxtName.Text == "" || string.IsNullOrEmpty(m_cPath.BlockName))
            {
                MessageBox.Show(RensavikCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            if (!m_cPath.PolyId.IsValid || m_cPath.PolyId.IsErased)
            {
                MessageBox.Show(RensavikCustomResource.msgPolylineNotSel, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            m_cPath.Name = m_cTxtName.Text;
            m_cPath.Distance = (double)m_cNumDistance.Value;
            m_cPath.Rotation = (double)m_cNumRotation.Value * Math.PI / 180.0;
            m_cPath.Scale = (double)m_cNumScale.Value;
            m_cPath.Offset = (double)m_cNumOffset.Value;
            if (!RensavikBlocksGroupDlg.CreateGroupLayer(m_cPath, "RENSAVIK-BLP-"))
            {
                return;
            }
            this.Opacity = 0;
            CreatePathBlocks(m_cPath);
            SaveXData();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void SaveXData()
        {
            ObjectId cLayerId = m_cPath.LayerId;
            Program.LandDocument.Database.SetXData(cLayerId, "VIRTUAL", "BLOCKPATH", m_cPath.LayerName);
            Program.LandDocument.Database.SetXData(cLayerId, "VIRTUAL", "BLOCKPATHDIST", m_cPath.Distance.ToString(RensavikCommon.CultureInfoEN));
            Program.LandDocument.Database.SetXData(cLayerId, "VIRTUAL", "BLOCKPATHP", m_cPath.BlockName);
            Program.LandDocument.Database.SetXData(cLayerId, "VIRTUAL", "BLOCKPATHF", m_cPath.BlockPath);
            Program.LandDocument.Database.SetXData(cLayerId, "VIRTUAL", "BLOCKPATHN", m_cPath.Name);
            Program.LandDocument.Database.SetXData(cLayerId, "VIRTUAL", "BLOCKPATHROT", m_cPath.Rotation.ToString(RensavikCommon.CultureInfoEN));
            Program.LandDocument.Database.SetXData(cLayerId, "VIRTUAL", "BLOCKPATHSC", m_cPath.Scale.ToString(RensavikCommon.CultureInfoEN));
            Program.LandDocument.Database.SetXData(cLayerId, "VIRTUAL", "BLOCKPATHO", m_cPath.Offset.ToString(RensavikCommon.CultureInfoEN));
            Program.LandDocument.Database.SetXData(m_cPath.PolyId, "VIRTUAL", "BLOCKPATHPID", m_cPath.LayerName);
        }

        private void RensavikBlocksPathDlg_FormClosing(object sender, FormClosingEventArgs e)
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
            RensavikDlgLayout.SetupDialog(this, RensavikCustomResource.lblBlocksPath, 380, 260);
            TableLayoutPanel cGrid = RensavikDlgLayout.CreateGrid(this);
            m_cTxtName = RensavikDlgLayout.AddRow(cGrid, "Nome", new TextBox());
            m_cTxtBlock = RensavikDlgLayout.AddRow(cGrid, "Blocco", new TextBox());
            m_cTxtBlock.ReadOnly = true;
            Button cBtnBlock = RensavikDlgLayout.AddRow(cGrid, "", new Button());
            cBtnBlock.Text = "Scegli blocco...";
            cBtnBlock.Click += new EventHandler(m_btnBlock_Click);
            Button cBtnPath = RensavikDlgLayout.AddRow(cGrid, "", new Button());
            cBtnPath.Text = "Seleziona percorso";
            cBtnPath.Click += new EventHandler(m_btnSelPath_Click);
            m_cNumDistance = RensavikDlgLayout.AddRow(cGrid, "Distanza", RensavikDlgLayout.CreateNumber(0.1m, 10000, 2, 2.5m));
            m_cNumRotation = RensavikDlgLayout.AddRow(cGrid, "Rotazione", RensavikDlgLayout.CreateNumber(-360, 360, 1, 0));
            m_cNumScale = RensavikDlgLayout.AddRow(cGrid, "Scala", RensavikDlgLayout.CreateNumber(0.01m, 1000, 2, 1));
            m_cNumOffset = RensavikDlgLayout.AddRow(cGrid, "Offset", RensavikDlgLayout.CreateNumber(-1000, 1000, 2, 0));
            RensavikDlgLayout.AddButtons(this, new EventHandler(m_btnOk_Click));
            this.FormClosing += new FormClosingEventHandler(RensavikBlocksPathDlg_FormClosing);
        }
    }
}
