/*
 * Asks for a URL, filled in from the constructor argument or pasted from the clipboard, and
 * exposes it through MatterSalesUrl when OK is accepted.
 */
using System.Drawing;
using System.Windows.Forms;
namespace ZenriTra.Dialogs.DigitalTwin
{
    public partial class AnpMatterSalesDlg : Form
    {
        #region Class Properties
        public string MatterSalesUrl { get; internal set; }
        #endregion Class Properties

        #region Constructor Methods
        public AnpMatterSalesDlg(string csUrl)
        {
            InitializeComponent();

            if (!string.IsNullOrEmpty(csUrl))
                TextUrl.Text = csUrl;
        }
        #endregion Constructor Methods

        #region Private Methods
        private void btnPaste_Click(object sender, EventArgs e)
        {
            if (Clipboard.ContainsText())
                TextUrl.Text = Clipboard.GetText();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(TextUrl.Text))
            {
                // btnOk has DialogResult.OK set in the designer, so resetting it to None keeps the
                // dialog open when the URL is empty.
                DialogResult = DialogResult.None;
                return;
            }

            MatterSalesUrl = TextUrl.Text;
            DialogResult = DialogResult.OK;
            Close();
        }
        #endregion Private Methods
    }
}
