using System.Collections.Generic;
using System.Windows;
using AnJobs;

namespace Norrimex
{
    /// <summary>
    /// classe di AnGestErroriDlg: gli errori del libretto segnalati dal motore, per stazioni o
    /// per punti (il menu AnGestErroriMnuUc sceglie la vista).
    /// </summary>
    public partial class AnGestErroriDlg : Window
    {
        readonly List<AnError> m_cErrori = new List<AnError>();
        readonly HashSet<string> m_cStazioni = new HashSet<string>();

        public AnGestErroriDlg()
        {
            InitializeComponent();
            m_ucMenu.m_cParent = this;

            int nCount = Analist.LibErrGetCount(Program.EngineMng.m_hEngine);
            for (int i = 0; i < nCount; i++)
            {
                AnError cErr;
                Analist.LibErrGet(Program.EngineMng.m_hEngine, i, out cErr);
                m_cErrori.Add(cErr);
            }
            List<AnData> cStations;
            Program.EngineMng.GetStationsList(out cStations);
            foreach (AnData cStation in cStations)
                m_cStazioni.Add(cStation.Name);

            SetStationVisibility(true);
        }

        /// <summary>
        /// Con true mostra gli errori delle stazioni, con false quelli dei punti.
        /// </summary>
        public void SetStationVisibility(bool bStations)
        {
            m_dgErrori.ItemsSource = m_cErrori.FindAll(e => m_cStazioni.Contains(e.S1) == bStations);
        }
    }
}
