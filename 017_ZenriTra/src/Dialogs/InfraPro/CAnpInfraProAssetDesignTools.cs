using System.Windows.Forms;

namespace ZenriTra.Dialogs.InfraPro
{
    // Strumenti di progettazione degli asset InfraPRO (dialogo non modale tenuto da Program)
    public partial class CAnpInfraProAssetDesignTools : Form
    {
        public CAnpInfraProAssetDesignTools()
        {
        }

        // Dimensione fissa della barra strumenti, come CAnpInfraProDesignTools.SetSize.
        public void SetSize()
        {
            this.Width = 150;
            this.Height = 330;
        }
    }
}
