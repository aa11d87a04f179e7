using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace InterTAF
{
    /// <summary>
    /// Finestra principale: mostra una vista alla volta (ricerca punti fiduciali, mutue distanze,
    /// dettagli di un punto, punti noti).
    /// </summary>
    public class ItfMainFrm : Form
    {
        private Panel m_pnlView;
        private ItfTAFFindUc m_cFindUc;

        public ItfMainFrm()
        {
            Text = "InterTAF";
            ClientSize = new Size(900, 600);
            StartPosition = FormStartPosition.CenterScreen;
            m_pnlView = new Panel { Name = "m_pnlView", Dock = DockStyle.Fill };
            Controls.Add(m_pnlView);
            ViewFind(false);
        }

        /// <summary>Vista attuale.</summary>
        public Control CurrentView
        {
            get { return m_pnlView.Controls.Count > 0 ? m_pnlView.Controls[0] : null; }
        }

        private void ShowView(Control cView)
        {
            m_pnlView.Controls.Clear();
            cView.Dock = DockStyle.Fill;
            m_pnlView.Controls.Add(cView);
        }

        private ItfTAFFindUc ViewFind(bool bIsLoadMelbelix)
        {
            m_cFindUc = new ItfTAFFindUc(this);
            m_cFindUc.IsLoadMelbelix = bIsLoadMelbelix;
            ShowView(m_cFindUc);
            return m_cFindUc;
        }

        private void ViewGrid(string csTitle, object cData)
        {
            DataGridView cGrid = new DataGridView
            {
                Name = "m_dgView",
                ReadOnly = true,
                AllowUserToAddRows = false,
                AutoGenerateColumns = true,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells,
                DataSource = cData
            };
            Text = "InterTAF - " + csTitle;
            ShowView(cGrid);
        }

        /// <summary>Punti fiduciali caricati da file: tutti quelli delle province lette, con i punti dell'elenco selezionati.</summary>
        public void ViewTAF(List<ItfTAF> cListPF_F, List<ItfTAF> cListPF_D, List<string> cListPF_Comm, List<string> cListPF_Prov)
        {
            Text = "InterTAF - Punti Fiduciali";
            ViewFind(true).LoadTAF(cListPF_F, cListPF_D, cListPF_Comm, cListPF_Prov);
        }

        /// <summary>Mutue distanze lette da file.</summary>
        public void ViewMisurate(List<string> cListComm, List<ItfDist> cListDist)
        {
            ViewGrid("Mutue Distanze (" + string.Join(", ", cListComm) + ")", cListDist);
        }

        /// <summary>Distanze tra i punti fiduciali selezionati della provincia.</summary>
        public void ViewMisurate(string csSigla, string csProvincia, List<ItfTAF> cTAFList)
        {
            ViewGrid("Misurate " + csProvincia + " (" + csSigla + ")", new ItfTAFManagement().CalcDistances(cTAFList));
        }

        /// <summary>Ricerca dei punti fiduciali per consultarne le monografie.</summary>
        public void ViewMonograf()
        {
            Text = "InterTAF - Monografie";
            ViewFind(false);
        }

        public void ViewDetailsPF(ItfTAF cTAF)
        {
            ViewGrid("Dettagli " + cTAF.Name, new List<ItfTAF> { cTAF });
        }

        public void ViewPuntiNoti(List<CPointsNote> cFiducialList)
        {
            ViewGrid("Punti Noti", cFiducialList);
        }
    }
}
