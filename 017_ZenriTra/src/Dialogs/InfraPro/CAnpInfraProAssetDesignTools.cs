using System;
using System.Windows.Forms;
using ZenriTra.Class.AnpManagement;
using ZenriTra.Class.InfraPro;

namespace ZenriTra.Dialogs.InfraPro
{
    // Strumenti di progettazione degli asset InfraPRO (dialogo non modale tenuto da Program)
    public partial class CAnpInfraProAssetDesignTools : Form
    {
        private IrRectArrayMngr CurRectArray;
        private string m_csCurZone = string.Empty;
        private string m_csZoneText = string.Empty;

        public CAnpInfraProAssetDesignTools()
        {
            InitializeComponent();

            // Le zone degli asset stanno sul loro layer, quello che leggono le elaborazioni di InfraProAssetMngr
            CurRectArray = new IrRectArrayMngr();
            CurRectArray.ZoneLayer = InfraProAssetMngr.LayerZone;
        }

        // Dimensione fissa della barra strumenti, come CAnpInfraProDesignTools.SetSize.
        public void SetSize()
        {
            this.Width = 150;
            this.Height = 330;
        }

        // La finestra chiusa dall'utente si nasconde, così Program la mostra di nuovo
        private void CAnpInfraProAssetDesignTools_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason != CloseReason.UserClosing)
                return;
            e.Cancel = true;
            this.Hide();
        }

        private void m_btnFolder_Click(object sender, EventArgs e)
        {
            FolderPicker cPicker = new FolderPicker { InputPath = m_txtFolder.Text, Title = "Thermal images folder" };
            if (cPicker.ShowDialog() == true)
                m_txtFolder.Text = cPicker.ResultPath;
        }

        // Importa le immagini termiche della cartella: un punto per ogni immagine georeferenziata
        private void m_btnImport_Click(object sender, EventArgs e)
        {
            if (!System.IO.Directory.Exists(m_txtFolder.Text))
            {
                AnpCommon.AnpMessageWarning("Select the folder of the thermal images");
                return;
            }
            this.Hide();
            try
            {
                if (!InfraProAssetMngr.ProcessFolder(m_txtFolder.Text))
                    AnpCommon.AnpMessageWarning("Error on import thermal images");
            }
            finally
            {
                this.Show();
            }
        }

        private void m_btnZone_Click(object sender, EventArgs e)
        {
            this.Hide();
            AnpPromptMng.SetFocusToActiveDocument();
            InfraProAssetMngr.GetZone(CurRectArray, ref m_csCurZone, ref m_csZoneText);
            this.Show();
        }

        private void m_btnProcessZone_Click(object sender, EventArgs e)
        {
            DoJob(InfraProAssetMngr.DoProcessZone);
        }

        private void m_btnProcessAll_Click(object sender, EventArgs e)
        {
            DoJob(InfraProAssetMngr.DoProcessAllZone);
        }

        private void m_btnProfile_Click(object sender, EventArgs e)
        {
            DoJob(InfraProAssetMngr.DoProfile);
        }

        private void m_btnPhotos_Click(object sender, EventArgs e)
        {
            DoJob(InfraProAssetMngr.DoPhotoBrowser);
        }

        private void m_btnZonePhotos_Click(object sender, EventArgs e)
        {
            DoJob(InfraProAssetMngr.DoZonePhotoBrowser);
        }

        private void m_btnAllPhotos_Click(object sender, EventArgs e)
        {
            DoJob(InfraProAssetMngr.DoAllPhotoBrowser);
        }

        private void m_buttonCancel_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        // Esegue un lavoro di InfraProAssetMngr con la barra nascosta; se fallisce ne mostra l'errore
        private void DoJob(Func<bool> fnJob)
        {
            InfraProAssetMngr.LastError = string.Empty;
            this.Hide();
            try
            {
                if (!fnJob() && !string.IsNullOrEmpty(InfraProAssetMngr.LastError))
                    AnpCommon.AnpMessageWarning(InfraProAssetMngr.LastError);
            }
            finally
            {
                this.Show();
            }
        }
    }
}
