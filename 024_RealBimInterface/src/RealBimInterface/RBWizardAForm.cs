/*
 * Credential form whose three accessors return the current text of its boxes; RBConnect.DoWizard
 * reads them after an OK close and passes them to Connect. The constructor puts the given string
 * into the URL box.
 */
using System.Windows.Forms;
using RBInterface;

namespace RealBimInterface
{
    public partial class RBWizardAForm : Form
    {
        public RBWizardAForm(string csSerial)
        {
            InitializeComponent();
            string strUrl = csSerial;
            
            this.csUrl.Text = strUrl; 

            this.csLogin.Text = "admin"; 
            this.csPwd.Text = "admin";

        }

        public string Url()
        {
            return this.csUrl.Text; 
        }

        public string Login()
        {
            return this.csLogin.Text;
        }
        public string Pwd()
        {
            return this.csPwd.Text;
        }
    }
}
