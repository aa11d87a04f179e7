using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Autodesk.AutoCAD.Windows;
using AnJobs;

namespace Norrimex
{
    public static partial class AnMenuController
    {
        // La palette Real Time (la stazione totale sulla porta seriale): un PaletteSet suo, creato al primo uso.
        private static PaletteSet m_cRealTimePaletteSet;

        /// <summary>
        /// Apre la palette Real Time. Prima si prepara il programma come fa ogni comando (Commands.InitPaletteSet):
        /// le misure che arrivano dallo strumento passano al thread della palette principale.
        /// </summary>
        internal static void RealTimeExecute()
        {
            if (!Commands.InitPaletteSet())
                return;
            Program.m_cMainPalette = AnPalettes.m_cMainPalette;

            if (m_cRealTimePaletteSet == null)
            {
                ElementHost cPalette = new ElementHost();
                cPalette.AutoSize = true;
                cPalette.Dock = DockStyle.Fill;
                cPalette.Child = new AnPaletteRealTime();
                m_cRealTimePaletteSet = new PaletteSet("Real Time", new Guid("6BBC65CD-FAB4-43C8-B6C0-1E3F111F818A"));
                m_cRealTimePaletteSet.DockEnabled = DockSides.Left | DockSides.Right;
                m_cRealTimePaletteSet.Add("Real Time", cPalette);
            }
            m_cRealTimePaletteSet.Visible = true;
        }

        /// <summary>
        /// Aggiunge al libretto una stazione celerimetrica senza punti, col primo nome libero, all'origine; la aggiunge
        /// anche all'elenco delle stazioni (nella forma di AnEngineMng.GetStationsList). csName è il suo nome.
        /// </summary>
        internal static bool InsertStationCelEmpty(List<AnData> cStations, out string csName)
        {
            csName = Program.EngineMng.GetNextStationName();
            AnStationCel cStationCel;
            Program.EngineMng.InsertStation(new AnGlobalStation(csName, 0.0, 0.0), true, out cStationCel);
            if (cStationCel == null)
                return false;
            cStations.Add(new AnData(csName, "CEL", cStationCel));
            return true;
        }
    }
}
