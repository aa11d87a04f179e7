using System.Windows.Forms;

namespace ZenriTra
{
    // Voci del nodo Melbelix Mobile e controllo della licenza Melbelix Plus delle voci che la richiedono.
    public partial class AnpPaletteMainUc : UserControl
    {
        /// <summary>
        /// Licenza del modulo Melbelix Plus (prodotto 4870): la verifica di SupportLibrary.LicenseMngr.
        /// </summary>
        private bool VerifyMelbelixPlusNodeLicense()
        {
            return SupportLibrary.LicenseMngr.VerifyMelbelixPlusNodeLicense();
        }

        /// <summary>
        /// Importa un rilievo di Melbelix Mobile (.anls, .anlz, .json) come nuovo gruppo di punti.
        /// </summary>
        private void DoImportMelbelixMobile()
        {
            string csFile;
            using (OpenFileDialog cDlg = new OpenFileDialog())
            {
                cDlg.Filter = "Melbelix Mobile (*.anls;*.anlz;*.json)|*.anls;*.anlz;*.json|All files|*.*";
                if (cDlg.ShowDialog() != DialogResult.OK)
                    return;
                csFile = cDlg.FileName;
            }

            ImportAnalistMobile(csFile);
        }

        /// <summary>
        /// Georeferenzia la nuvola caricata: allineamento (comando ALIGN) dei suoi punti su quelli rilevati.
        /// </summary>
        private void DoMobileGeoref()
        {
            AnpPromptMng.SendToAcadCommand("_align ");
        }
    }
}
