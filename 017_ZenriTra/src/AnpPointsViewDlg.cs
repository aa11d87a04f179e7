using System.Windows.Forms;

namespace ZenriTra
{
    // Vista dei punti di un gruppo (dialogo non modale tenuto da Program)
    public partial class AnpPointsViewDlg : AnpBaseDlg
    {
        private AnpGroupPoints m_cGroupPoints;

        public AnpPointsViewDlg(AnpGroupPoints cGroupPoints)
        {
            m_cGroupPoints = cGroupPoints;
        }
    }
}
