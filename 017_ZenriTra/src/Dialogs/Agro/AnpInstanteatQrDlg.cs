/*
 * Shows a QR code received as Base64 text: on load it decodes the text, writes the bytes to a
 * temporary .svg file and loads that file into the picture box.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.Agro
{
    public partial class AnpInstanteatQrDlg : Form
    {
        public string QrBase64 { get; set; }

        public AnpInstanteatQrDlg()
        {
            InitializeComponent();
        }

        public AnpInstanteatQrDlg(string csQrCode)
        {
            InitializeComponent();

            QrBase64 = csQrCode;
        }

        private void AnpInstanteatQrDlg_Load(object sender, EventArgs e)
        {
            // A failure is reported with a message box, after which the dialog opens with an empty
            // picture.
            var status = ShowQrCode();
            if (status != AnpCommon.Status.Ok)
            {
                MessageBox.Show("Error on show QR code.");
            }
        }

        private AnpCommon.Status ShowQrCode()
        {
            // Any exception, such as a null or non-Base64 QrBase64 or a file error, becomes
            // Status.Error.
            try
            {
                byte[] raw = Convert.FromBase64String(QrBase64);

                // ".svg" is appended to a fresh temporary file name, so the bytes are written to a
                // new path next to that file.
                string path = Path.GetTempFileName() + ".svg";
                using (FileStream stream = new FileStream(path, FileMode.Create))
                {
                    stream.Write(raw, 0, raw.Length);
                    stream.Flush();
                }

                m_ptcQrCode.Load(path);

                return AnpCommon.Status.Ok;
            }
            catch (Exception)
            {
                return AnpCommon.Status.Error;
            }
        }
    }
}
