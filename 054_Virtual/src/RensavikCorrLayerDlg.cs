/*
 * Edits the look of a corridor surface layer: a colour, a detail image and a texture image, each
 * kept as a field of the surface object passed in. The constructor copies those fields into the
 * controls. From then on, each link label's text acts as the state of its setting. The click
 * handlers update the controls and the surface fields together. The OK button saves: SaveXData
 * creates the layer with the swatch colour and stores both image paths as extended data, then the
 * scene panel is reinitialised and the form closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;

namespace Virtual
{
    public class RensavikCorrLayerDlg : Form
    {
        /// <summary>
        /// The surface being edited. The handlers write the chosen colour string and image paths
        /// into it, and SaveXData reads its layer name, layer id and paths from it.
        /// </summary>
        private RensavikCorridorSurface m_cCorrSurface;
        private IContainer components;
        private Panel panel4;
        private Label m_lblTitle;
        private Panel panel3;
        private PictureBox m_ptcDetail;
        private Label label5;
        private LinkLabel m_linkDetail;
        private Panel panel2;
        private PictureBox m_ptcImage;
        private Label label2;
        private LinkLabel m_cLinkElImage;
        private Panel panel1;
        private PictureBox m_cPtcColor;
        private PictureBox m_btnColor;
        private Label label3;
        private LinkLabel m_cLinkColor;
        private Panel panel5;
        private Label label4;
        private Label label6;
        private Button m_cBtnOk;
        private ColorDialog m_ColorDlg;
        private OpenFileDialog m_cOpenFIleDlg;
        private Label label7;
        private TextBox m_TxtNameLayer;

        /// <summary>
        /// Fills the controls from the surface. Each setting shows one of two states in its link
        /// text: lblSelect when unset, or a delete label when set. The later link clicks read that
        /// text to decide whether to pick a value or remove it.
        /// </summary>
        public RensavikCorrLayerDlg(ref RensavikCorridorSurface cCorrSurface)
        {
            this.InitializeComponent();

            this.m_cCorrSurface = cCorrSurface;

            this.m_TxtNameLayer.Text = this.m_cCorrSurface.LayerName;

            // The surface colour is held as text. Transparent is passed as the fallback, and a
            // Transparent result is treated as no colour chosen.
            Color cColor = RensavikCommon.GetColorFromString(this.m_cCorrSurface.Color, Color.Transparent);

            this.m_btnColor.BackColor = cColor;

            if (cColor == Color.Transparent)
                this.m_cLinkColor.Text = RensavikCustomResource.lblSelect;
            else
                this.m_cLinkColor.Text = RensavikCustomResource.lblDelColor;


            if (String.IsNullOrEmpty(this.m_cCorrSurface.Detail))
            {
                this.m_ptcDetail.Image = null;
                this.m_linkDetail.Text = RensavikCustomResource.lblSelect;
            }
            else
            {
                // A stored detail path whose file is gone is blanked in the layer's extended data.
                if (!File.Exists(this.m_cCorrSurface.Detail))
                {
                    Program.LandDocument.Database.SetXData(m_cCorrSurface.LayerId, "VIRTUAL", "CORRSURFACEDETAIL", "");
                    this.m_ptcDetail.Image = null;
                    this.m_linkDetail.Text = RensavikCustomResource.lblSelect;
                }
                else
                {
                    // If the file exists but cannot be loaded as an image, only a message is
                    // shown, and the picture box and link keep their designer state.
                    try
                    {
                        this.m_ptcDetail.Image = Image.FromFile(this.m_cCorrSurface.Detail);
                        this.m_linkDetail.Text = RensavikCustomResource.lblDelImage;
                    }
                    catch
                    {
                        MessageBox.Show(RensavikCustomResource.msgImageNotCorrect);
                    }
                }
            }      

            if (String.IsNullOrEmpty(this.m_cCorrSurface.Image))
            {
                this.m_ptcImage.Image = null;
                this.m_cLinkElImage.Text = RensavikCustomResource.lblSelect;
            }
            else
            {
                // As for the detail, the stored path is blanked; the rest of the constructor is
                // skipped.
                if (!File.Exists(this.m_cCorrSurface.Image))
                {
                    Program.LandDocument.Database.SetXData(m_cCorrSurface.LayerId, "VIRTUAL", "CORRSURFACEIMAGE", "");
                    this.m_cLinkElImage.Text = RensavikCustomResource.lblSelect;
                    return;
                }
                try
                {
                    this.m_ptcImage.Image = Image.FromFile(this.m_cCorrSurface.Image);
                    this.m_cLinkElImage.Text = RensavikCustomResource.lblDelImage;
                }
                catch
                {
                    MessageBox.Show(RensavikCustomResource.msgImageNotCorrect);
                }
            }
        }

        private void m_cPtcColor_Click(object sender, EventArgs e)
        {
            this.SelectColor();
        }

        private void m_btnColor_Click(object sender, EventArgs e)
        {
            this.SelectColor();
        }

        /// <summary>
        /// Shared by both colour pictures and the colour link. The colour is stored as decimal R, G
        /// and B separated by spaces, so (255, 128, 0) becomes "255 128 0" and alpha is dropped.
        /// Cancel leaves the swatch, link and surface unchanged.
        /// </summary>
        private void SelectColor()
        {
            if (this.m_ColorDlg.ShowDialog() == DialogResult.Cancel)
                return;

            Color cColor = this.m_ColorDlg.Color;
            this.m_cLinkColor.Text = RensavikCustomResource.lblDelColor;
            this.m_btnColor.BackColor = cColor;
            this.m_cCorrSurface.Color = cColor.R.ToString() + " " + cColor.G.ToString() + " " + cColor.B.ToString();
        }

        private void m_cLinkColor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // lblSelect means no colour is set yet, so the click opens the picker. Any other text
            // means a colour is set, and the click asks before removing it.
            if (this.m_cLinkColor.Text == RensavikCustomResource.lblSelect)
            {
                this.SelectColor();
                return;
            }

            DialogResult eDialogResult = MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel, RensavikCustomResource.msgAttention, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

            if (eDialogResult == DialogResult.No)
                return;

            // The swatch is reset and the surface's colour string is cleared. SaveXData
            // reads the swatch, so it is the swatch colour that reaches the layer.
            this.m_cLinkColor.Text = RensavikCustomResource.lblSelect;
            this.m_btnColor.BackColor = Color.Transparent;
            this.m_cCorrSurface.Color = "";
        }

        /// <summary>
        /// The extended data is written before the scene panel is reinitialised, and Close then
        /// runs the FormClosing handler.
        /// </summary>
        private void m_cBtnOk_Click(object sender, EventArgs e)
        {
            SaveXData();
            Program.UCScenaPanel.InizializeControl();
            Close();
        }

        private void SaveXData()
        {
            Color cColor = m_btnColor.BackColor;
            Autodesk.AutoCAD.Colors.Color cColorat = Autodesk.AutoCAD.Colors.Color.FromColor(cColor);

            RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();

            ObjectId cCorrSurfaceLayerId;
            // The layer name comes from the surface object, and its colour is the swatch colour
            // converted to an AutoCAD colour.
            cLayerMngr.Create(m_cCorrSurface.LayerName, true, cColorat, true, out cCorrSurfaceLayerId);

            // Both paths go under the VIRTUAL application name, each with its own key. A path
            // removed through its link is written as an empty value.
            Program.LandDocument.Database.SetXData(m_cCorrSurface.LayerId, "VIRTUAL", "CORRSURFACEDETAIL", m_cCorrSurface.Detail);
            Program.LandDocument.Database.SetXData(m_cCorrSurface.LayerId, "VIRTUAL", "CORRSURFACEIMAGE", m_cCorrSurface.Image);
        }

        private void RensavikSurfaceDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            // When an owner is set it is cast to RensavikSceneMngDlg, so any other owner type
            // makes the cast throw. WinForms caps Opacity at 1, so 100 makes the owner fully
            // opaque.
            if (this.Owner != null)
            {
                ((RensavikSceneMngDlg)this.Owner).FormCorrSurfacesClosed();
                this.Owner.Opacity = 100;
            }

            // Focus goes back to AutoCAD whether or not there is an owner.
            RensavikUtil.AcSetFocus();
        }

        /// <summary>
        /// A two-state link like the colour link: it selects when empty, otherwise it confirms and
        /// then clears. Clearing empties the path only in the surface object, and the drawing is
        /// written on OK.
        /// </summary>
        private void m_linkDetail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (this.m_linkDetail.Text == RensavikCustomResource.lblSelect)
            {
                this.SelectImageDetail();
                return;
            }

            DialogResult eDialogResult = MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel, RensavikCustomResource.msgAttention, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

            if (eDialogResult == DialogResult.No)
                return;

            this.m_linkDetail.Text = RensavikCustomResource.lblSelect;
            this.m_cCorrSurface.Detail = "";
            this.m_ptcDetail.Image = null;
        }

        private void m_ptcDetail_Click(object sender, EventArgs e)
        {
            this.SelectImageDetail();
        }

        /// <summary>
        /// The dialog opens in the details folder. The path is stored only after Image.FromFile
        /// succeeds, so an unreadable file leaves the previous picture, link and path in place.
        /// </summary>
        private void SelectImageDetail()
        {
            this.m_cOpenFIleDlg.InitialDirectory = RensavikCommon.DetailsFolderPathName;

            if (this.m_cOpenFIleDlg.ShowDialog() == DialogResult.Cancel)
                return;

            try
            {
                String csImagePathFile = this.m_cOpenFIleDlg.FileName;
                this.m_ptcDetail.Image = Image.FromFile(csImagePathFile);
                this.m_linkDetail.Text = RensavikCustomResource.lblDelImage;
                this.m_cCorrSurface.Detail = csImagePathFile;
            }
            catch
            {
                MessageBox.Show(RensavikCustomResource.msgImageNotCorrect);
            }
        }

        private void m_cBtnSelImage_Click(object sender, EventArgs e)
        {
            this.SelectImage();
        }

        private void m_ptcImage_Click(object sender, EventArgs e)
        {
            this.SelectImage();
        }

        /// <summary>
        /// Works the same way as the detail link, but for the texture image.
        /// </summary>
        private void m_cLinkElImage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (this.m_cLinkElImage.Text == RensavikCustomResource.lblSelect)
            {
                this.SelectImage();
                return;
            }

            DialogResult eDialogResult = MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel, RensavikCustomResource.msgAttention, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

            if (eDialogResult == DialogResult.No)
                return;

            this.m_cLinkElImage.Text = RensavikCustomResource.lblSelect;
            this.m_cCorrSurface.Image = "";
            this.m_ptcImage.Image = null;
        }

        /// <summary>
        /// Follows the same flow as SelectImageDetail, but starts in the textures folder and
        /// updates the texture picture, link and path.
        /// </summary>
        private void SelectImage()
        {
            this.m_cOpenFIleDlg.InitialDirectory = RensavikCommon.TexturesFolderPathName;

            if (this.m_cOpenFIleDlg.ShowDialog() == DialogResult.Cancel)
                return;

            try
            {
                String csImagePathFile = this.m_cOpenFIleDlg.FileName;
                this.m_ptcImage.Image = Image.FromFile(csImagePathFile);
                this.m_cLinkElImage.Text = RensavikCustomResource.lblDelImage;
                this.m_cCorrSurface.Image = csImagePathFile;
            }
            catch
            {
                MessageBox.Show(RensavikCustomResource.msgImageNotCorrect);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls from the form's resources and hooks each picture and link to its
        /// handler. The swatch starts Transparent, which the constructor reads as no colour. The
        /// texture picture starts with a placeholder image, which the constructor replaces or
        /// clears.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RensavikCorrLayerDlg));
            this.panel4 = new Panel();
            this.m_lblTitle = new Label();
            this.panel3 = new Panel();
            this.m_ptcDetail = new PictureBox();
            this.label5 = new Label();
            this.m_linkDetail = new LinkLabel();
            this.panel2 = new Panel();
            this.m_ptcImage = new PictureBox();
            this.label2 = new Label();
            this.m_cLinkElImage = new LinkLabel();
            this.panel1 = new Panel();
            this.m_cPtcColor = new PictureBox();
            this.m_btnColor = new PictureBox();
            this.label3 = new Label();
            this.m_cLinkColor = new LinkLabel();
            this.panel5 = new Panel();
            this.label4 = new Label();
            this.label6 = new Label();
            this.m_cBtnOk = new Button();
            this.m_ColorDlg = new ColorDialog();
            this.m_cOpenFIleDlg = new OpenFileDialog();
            this.label7 = new Label();
            this.m_TxtNameLayer = new TextBox();
            this.panel3.SuspendLayout();
            ((ISupportInitialize)(this.m_ptcDetail)).BeginInit();
            this.panel2.SuspendLayout();
            ((ISupportInitialize)(this.m_ptcImage)).BeginInit();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)(this.m_cPtcColor)).BeginInit();
            ((ISupportInitialize)(this.m_btnColor)).BeginInit();
            this.SuspendLayout();

            resources.ApplyResources(panel4, "panel4");
            this.panel4.BackColor = System.Drawing.Color.Gainsboro;
            this.panel4.Name = "panel4";

            resources.ApplyResources(this.m_lblTitle, "m_lblTitle");
            this.m_lblTitle.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitle.Name = "m_lblTitle";

            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.panel3.Controls.Add(this.m_ptcDetail);
            this.panel3.Controls.Add(this.label5);
            this.panel3.Controls.Add(this.m_linkDetail);
            this.panel3.Name = "panel3";

            resources.ApplyResources(this.m_ptcDetail, "m_ptcDetail");
            this.m_ptcDetail.BackColor = System.Drawing.Color.White;
            this.m_ptcDetail.Cursor = Cursors.Hand;
            this.m_ptcDetail.Name = "m_ptcDetail";
            this.m_ptcDetail.TabStop = false;
            this.m_ptcDetail.Click += m_ptcDetail_Click;

            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";

            resources.ApplyResources(this.m_linkDetail, "m_linkDetail");
            this.m_linkDetail.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkDetail.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkDetail.Name = "m_linkDetail";
            this.m_linkDetail.TabStop = true;
            this.m_linkDetail.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_linkDetail.LinkClicked += m_linkDetail_LinkClicked;

            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.panel2.Controls.Add(this.m_ptcImage);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.m_cLinkElImage);
            this.panel2.Name = "panel2";

            resources.ApplyResources(this.m_ptcImage, "m_ptcImage");
            this.m_ptcImage.BackColor = System.Drawing.Color.White;
            this.m_ptcImage.Cursor = Cursors.Hand;
            this.m_ptcImage.Image = global::Virtual.Properties.Resources.imgPictures;
            this.m_ptcImage.Name = "m_ptcImage";
            this.m_ptcImage.TabStop = false;
            this.m_ptcImage.Click += m_ptcImage_Click;

            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";

            resources.ApplyResources(this.m_cLinkElImage, "m_cLinkElImage");
            this.m_cLinkElImage.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_cLinkElImage.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_cLinkElImage.Name = "m_cLinkElImage";
            this.m_cLinkElImage.TabStop = true;
            this.m_cLinkElImage.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_cLinkElImage.LinkClicked += m_cLinkElImage_LinkClicked;

            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.panel1.Controls.Add(this.m_cPtcColor);
            this.panel1.Controls.Add(this.m_btnColor);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.m_cLinkColor);
            this.panel1.Name = "panel1";

            resources.ApplyResources(this.m_cPtcColor, "m_cPtcColor");
            this.m_cPtcColor.Cursor = Cursors.Hand;
            this.m_cPtcColor.Name = "m_cPtcColor";
            this.m_cPtcColor.TabStop = false;
            this.m_cPtcColor.Click += m_cPtcColor_Click;

            resources.ApplyResources(m_btnColor, "m_btnColor");
            this.m_btnColor.BackColor = System.Drawing.Color.Transparent;
            this.m_btnColor.BorderStyle = BorderStyle.FixedSingle;
            this.m_btnColor.Cursor = Cursors.Arrow;
            this.m_btnColor.Name = "m_btnColor";
            this.m_btnColor.TabStop = false;
            this.m_btnColor.Click += m_btnColor_Click;

            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";

            resources.ApplyResources(this.m_cLinkColor, "m_cLinkColor");
            this.m_cLinkColor.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_cLinkColor.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_cLinkColor.Name = "m_cLinkColor";
            this.m_cLinkColor.TabStop = true;
            this.m_cLinkColor.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_cLinkColor.LinkClicked += m_cLinkColor_LinkClicked;

            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.BackColor = System.Drawing.Color.Gainsboro;
            this.panel5.Name = "panel5";

            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.DimGray;
            this.label4.Name = "label4";

            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";

            resources.ApplyResources(this.m_cBtnOk, "m_cBtnOk");
            this.m_cBtnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.m_cBtnOk.Name = "m_cBtnOk";
            this.m_cBtnOk.UseVisualStyleBackColor = true;
            this.m_cBtnOk.Click += new EventHandler(this.m_cBtnOk_Click);

            this.m_cOpenFIleDlg.DereferenceLinks = false;
            this.m_cOpenFIleDlg.FileName = "openFileDialog1";
            resources.ApplyResources(this.m_cOpenFIleDlg, "m_cOpenFIleDlg");

            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";

            this.m_TxtNameLayer.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_TxtNameLayer, "m_TxtNameLayer");
            this.m_TxtNameLayer.Name = "m_TxtNameLayer";

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_TxtNameLayer);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.m_cBtnOk);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.m_lblTitle);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RensavikCorrLayerDlg";
            this.ShowInTaskbar = false;
            this.FormClosing += new FormClosingEventHandler(this.RensavikSurfaceDlg_FormClosing);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((ISupportInitialize)(this.m_ptcDetail)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((ISupportInitialize)(this.m_ptcImage)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((ISupportInitialize)(this.m_cPtcColor)).EndInit();
            ((ISupportInitialize)(this.m_btnColor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
