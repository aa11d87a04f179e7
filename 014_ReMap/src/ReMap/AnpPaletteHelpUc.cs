using System.Drawing;
using System.Windows.Forms;

namespace ReMap
{
    /// <summary>
    /// Scheda Informazioni della palette ReMap: testo fisso con i comandi del plug-in.
    /// </summary>
    public class AnpPaletteHelpUc : UserControl
    {
        private Label m_lblHelp;

        public AnpPaletteHelpUc()
        {
            m_lblHelp = new Label();
            m_lblHelp.Dock = DockStyle.Fill;
            m_lblHelp.BackColor = Color.White;
            m_lblHelp.Text = "ReMap\n\n" +
                "REMAP: palette ReMap\n" +
                "REMAP_SELPOINTS: punti di calibrazione\n" +
                "REMAP_ESPORTA / REMAP_PUBBLICA: esportazione Google Earth (KMZ)\n" +
                "IMPORTA_FILEGPX / ESPORTA_FILEGPX: file GPX\n" +
                "TRACKER, TRACKER_START, TRACKER_STOP, TRACKER_POSITION, TRACKER_COORD, TRACKER_IMPORT: GPS";
            Controls.Add(m_lblHelp);
        }
    }
}
