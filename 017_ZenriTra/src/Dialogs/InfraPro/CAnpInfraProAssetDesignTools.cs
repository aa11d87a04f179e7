using System.Windows.Forms;

namespace ZenriTra.Dialogs.InfraPro
{
    // Strumenti di progettazione degli asset InfraPRO (dialogo non modale tenuto da Program)
    public partial class CAnpInfraProAssetDesignTools : Form
    {
        public CAnpInfraProAssetDesignTools()
        {
        }
    }
}
