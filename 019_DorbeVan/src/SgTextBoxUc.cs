using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorbeVan
{
    /// <summary>
    /// Una riga del modulo di inserimento: the label and value of one field of a record. Text fields take any
    /// text (multiline over nMINLENGTH_TO_MULTILINE characters), numbers only digits, a sign and a point,
    /// colours open a colour picker, blobs hold an image chosen from a file. A value list, when the field has
    /// one, is shown in m_cCmbValue instead of the text box.
    /// </summary>
    public class SgTextBoxUc : UserControl
    {
        public static int nHEIGHT_IF_IMAGE = 70;
        public static int nSTANDARD_HEIGHT = 35;
        public static int nHEIGHT_MULTILINE = 85;
        public static int nMINLENGTH_TO_MULTILINE = 50;
        public static int tab = 0;

        public Label m_cLblLabel = new Label();
        public TextBox m_cTxtValue = new TextBox();
        public ComboBox m_cCmbValue = new ComboBox();
        public PictureBox m_cPicture = new PictureBox();
        private Button m_cBtnPick = new Button();

        private string m_csFieldName;
        private string m_csTableFieldName = "";
        private bool m_bIsNumeric;
        private bool m_bIsColor;
        private bool m_bIsBlob;
        private bool m_bObbligatory;

        public string CsTableFieldName
        {
            get { return m_csTableFieldName; }
            set { m_csTableFieldName = value; }
        }

        public string CsFieldName
        {
            get { return m_csFieldName; }
        }

        public bool BIsBlob
        {
            get { return m_bIsBlob; }
        }

        public bool BObbligatory
        {
            get { return m_bObbligatory; }
        }

        /// <summary>The image of a blob field, as bytes (null when none was chosen).</summary>
        public byte[] CImageData { get; set; }

        public SgTextBoxUc(SgField cItem)
        {
            if (cItem == null)
            {
                throw new Exception("frmField not created");
            }
            InitializeComponent();

            m_csFieldName = cItem.CsField;
            m_csTableFieldName = cItem.CsCompleteFieldName;
            m_bObbligatory = cItem.BIsObb;
            m_cLblLabel.Text = SgUtil.LabelFormat(cItem.CsLabel) + (m_bObbligatory ? " *" : "");
            if (cItem.NMaxLength < 0)
                cItem.NMaxLength = Math.Abs(cItem.NMaxLength);
            if (!string.IsNullOrEmpty(cItem.CsValue))
                m_cTxtValue.Text = cItem.CsValue;

            switch (cItem.EType)
            {
                case SgField.eType.FLD_STRING:
                    m_cTxtValue.MaxLength = cItem.NMaxLength > 0 ? cItem.NMaxLength : 32767;
                    if (cItem.NMaxLength > nMINLENGTH_TO_MULTILINE)
                    {
                        m_cTxtValue.ScrollBars = ScrollBars.Vertical;
                        m_cTxtValue.Multiline = true;
                        m_cTxtValue.Height = nHEIGHT_MULTILINE - 10;
                        this.Height = nHEIGHT_MULTILINE + 10;
                    }
                    break;
                case SgField.eType.FLD_COLOR:
                    m_bIsColor = true;
                    m_cTxtValue.ReadOnly = true;
                    m_cBtnPick.Text = "...";
                    m_cBtnPick.Visible = true;
                    break;
                case SgField.eType.FLD_BLOB:
                    m_bIsBlob = true;
                    m_cTxtValue.Visible = false;
                    m_cPicture.Visible = true;
                    m_cBtnPick.Text = "...";
                    m_cBtnPick.Visible = true;
                    this.Height = nHEIGHT_IF_IMAGE;
                    break;
                default:
                    m_bIsNumeric = true;
                    m_cTxtValue.MaxLength = 20;
                    break;
            }

            m_cTxtValue.ReadOnly = m_cTxtValue.ReadOnly || !cItem.BWriteable;
            this.Visible = cItem.BVisible;
            if (cItem.m_bIsSpecial)
            {
                this.Height = 1;
                this.TabIndex = 1000;
            }
            else
            {
                this.TabIndex = tab = tab + 1;
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            m_cLblLabel.Location = new Point(3, 8);
            m_cLblLabel.Size = new Size(140, 18);
            m_cTxtValue.Location = new Point(146, 5);
            m_cTxtValue.Size = new Size(200, 20);
            m_cTxtValue.KeyPress += m_cTxtValue_KeyPress;
            m_cCmbValue.Location = new Point(146, 5);
            m_cCmbValue.Size = new Size(200, 21);
            m_cCmbValue.Visible = false;
            m_cCmbValue.TextChanged += (s, e) => m_cTxtValue.Text = m_cCmbValue.Text;
            m_cPicture.Location = new Point(146, 3);
            m_cPicture.Size = new Size(80, nHEIGHT_IF_IMAGE - 6);
            m_cPicture.SizeMode = PictureBoxSizeMode.Zoom;
            m_cPicture.Visible = false;
            m_cBtnPick.Location = new Point(350, 4);
            m_cBtnPick.Size = new Size(26, 22);
            m_cBtnPick.Visible = false;
            m_cBtnPick.Click += m_cBtnPick_Click;
            this.Controls.Add(m_cLblLabel);
            this.Controls.Add(m_cTxtValue);
            this.Controls.Add(m_cCmbValue);
            this.Controls.Add(m_cPicture);
            this.Controls.Add(m_cBtnPick);
            this.BackColor = Color.White;
            this.Size = new Size(380, nSTANDARD_HEIGHT);
            this.Load += SgTextBoxUc_Load;
            this.ResumeLayout(false);
        }

        private void SgTextBoxUc_Load(object sender, EventArgs e)
        {
            if (m_bIsColor && !string.IsNullOrEmpty(m_cTxtValue.Text))
            {
                try { m_cTxtValue.BackColor = Color.FromArgb(Convert.ToInt32(m_cTxtValue.Text)); }
                catch { }
            }
        }

        private void m_cBtnPick_Click(object sender, EventArgs e)
        {
            if (m_bIsColor)
            {
                var objDialog = new ColorDialog();
                if (objDialog.ShowDialog() != DialogResult.Cancel)
                {
                    m_cTxtValue.Text = objDialog.Color.ToArgb().ToString();
                    m_cTxtValue.BackColor = objDialog.Color;
                }
                return;
            }
            var ofd = new OpenFileDialog { Filter = "Immagini|*.png;*.jpg;*.jpeg;*.bmp;*.gif" };
            if (ofd.ShowDialog() != DialogResult.OK) return;
            using (Image img = Image.FromFile(ofd.FileName))
            {
                CImageData = SgImageMng.ImageToByteArray(img);
            }
            m_cPicture.Image = SgImageMng.ByteArrayToImage(CImageData);
        }

        private void m_cTxtValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)13 && !m_cTxtValue.Multiline)
                SendKeys.Send("{TAB}");
            if (!m_bIsNumeric || char.IsControl(e.KeyChar))
                return;
            string csText = ((TextBox)sender).Text;
            if (e.KeyChar == '-' && csText == string.Empty) return;
            if (e.KeyChar == '.' && !csText.Contains(".")) return;
            if (char.IsNumber(e.KeyChar)) return;
            e.Handled = true;
        }
    }
}
