using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Virtual
{
    /// <summary>
    /// Elenco delle telecamere della scena: crea, modifica ed elimina, aprendo RensavikCameraDlg.
    /// </summary>
    public class RensavikCamerasDlg : Form
    {
        private ListView m_cLVCameras;

        public RensavikCamerasDlg()
        {
            InitializeComponent();
            LoadCameras();
        }

        /// <summary>Chiamato dal dialog della singola telecamera quando si chiude.</summary>
        public void FormChildClosed()
        {
            this.Opacity = 100;
            LoadCameras();
        }

        private void LoadCameras()
        {
            m_cLVCameras.Items.Clear();
            List<RensavikCamera> cCamerasList;
            if (!Program.LandDocument.Database.LoadCamerasFromDb(out cCamerasList))
            {
                return;
            }
            foreach (RensavikCamera cCamera in cCamerasList)
            {
                ListViewItem cItem = m_cLVCameras.Items.Add(cCamera.Name);
                cItem.SubItems.Add(cCamera.Elevation.ToString());
                cItem.SubItems.Add(cCamera.Speed.ToString());
                cItem.Tag = cCamera;
            }
        }

        private void m_btnNew_Click(object sender, EventArgs e)
        {
            this.Opacity = 0;
            RensavikCameraDlg dlg = new RensavikCameraDlg();
            dlg.Show(this);
        }

        private void m_btnEdit_Click(object sender, EventArgs e)
        {
            if (m_cLVCameras.SelectedItems.Count == 0)
            {
                return;
            }
            this.Opacity = 0;
            RensavikCameraDlg dlg = new RensavikCameraDlg((RensavikCamera)m_cLVCameras.SelectedItems[0].Tag);
            dlg.Show(this);
        }

        private void m_btnDelete_Click(object sender, EventArgs e)
        {
            if (m_cLVCameras.SelectedItems.Count == 0)
            {
                return;
            }
            if (MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
            {
                return;
            }
            ((RensavikCamera)m_cLVCameras.SelectedItems[0].Tag).DeletePolyLine();
            LoadCameras();
        }

        private void RensavikCamerasDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            Program.EnableMainPanel();
            RensavikUtil.AcSetFocus();
        }

        private void InitializeComponent()
        {
            RensavikDlgLayout.SetupDialog(this, RensavikCustomResource.lblmnuCameras, 360, 260);
            m_cLVCameras = new ListView();
            m_cLVCameras.Dock = DockStyle.Fill;
            m_cLVCameras.View = View.Details;
            m_cLVCameras.FullRowSelect = true;
            m_cLVCameras.MultiSelect = false;
            m_cLVCameras.Columns.Add("Nome", 150);
            m_cLVCameras.Columns.Add("Quota", 80);
            m_cLVCameras.Columns.Add("Velocita'", 80);
            m_cLVCameras.DoubleClick += new EventHandler(m_btnEdit_Click);
            FlowLayoutPanel cPanel = new FlowLayoutPanel();
            cPanel.Dock = DockStyle.Bottom;
            cPanel.Height = 36;
            Button cBtnNew = new Button();
            cBtnNew.Text = "Nuova";
            cBtnNew.Click += new EventHandler(m_btnNew_Click);
            Button cBtnEdit = new Button();
            cBtnEdit.Text = "Modifica";
            cBtnEdit.Click += new EventHandler(m_btnEdit_Click);
            Button cBtnDelete = new Button();
            cBtnDelete.Text = "Elimina";
            cBtnDelete.Click += new EventHandler(m_btnDelete_Click);
            cPanel.Controls.Add(cBtnNew);
            cPanel.Controls.Add(cBtnEdit);
            cPanel.Controls.Add(cBtnDelete);
            this.Controls.Add(m_cLVCameras);
            this.Controls.Add(cPanel);
            this.FormClosing += new FormClosingEventHandler(RensavikCamerasDlg_FormClosing);
        }
    }
}
