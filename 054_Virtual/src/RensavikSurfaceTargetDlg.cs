/*
 * A modal dialog for editing one surface target: its name is shown read-only, and the user picks
 * or deletes a fill color, a detail picture file and a raster image chosen from the drawing's
 * IMAGE entities. Every pick or delete is applied right away, both to the shared surface object
 * and to extended data under the "VIRTUAL" application name, with the keys SURFACETARGETCOLOR,
 * SURFACETARGETDETAIL and SURFACETARGETIMAGE. The Load handler rebuilds the controls from that
 * stored state. The OK button only closes the dialog, so there is nothing to commit or roll back
 * when it closes. Each link label's text doubles as a mode flag: while it reads lblSelect a click
 * opens the picker, otherwise it asks for confirmation and deletes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using Autodesk.AutoCAD.DatabaseServices;
using Virtual.Properties;

namespace Virtual
{
    public partial class RensavikSurfaceTargetDlg : Form
    {

        //========================================================================================
        // RensavikSurfaceTargetDlg
        //========================================================================================
         #region 
        protected override void Dispose( bool disposing )
        {
            // Disposes the designer container only on explicit disposal; components may be null if
            // no component registered itself.
            if( disposing && components != null )
                components.Dispose();
            base.Dispose( disposing );
        }
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Designer layout: texts and positions come from the form's resource file, and this method
        /// also wires every event handler. Both color picture boxes share m_btnColor_Click, so
        /// clicking the swatch or its frame opens the same color picker.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RensavikSurfaceTargetDlg));
            this.m_TxtName = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.m_cBtnOk = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.m_ptcDetail = new System.Windows.Forms.PictureBox();
            this.label5 = new System.Windows.Forms.Label();
            this.m_linkDetail = new System.Windows.Forms.LinkLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.m_cmbImages = new System.Windows.Forms.ComboBox();
            this.m_ptcImage = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_cPtcColor = new System.Windows.Forms.PictureBox();
            this.m_btnColor = new System.Windows.Forms.PictureBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_cLinkColor = new System.Windows.Forms.LinkLabel();
            this.m_ColorDlg = new System.Windows.Forms.ColorDialog();
            this.m_cOpenFIleDlg = new System.Windows.Forms.OpenFileDialog();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ptcDetail)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ptcImage)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cPtcColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColor)).BeginInit();
            this.SuspendLayout();
            // 
            // m_TxtName
            // 
            this.m_TxtName.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_TxtName, "m_TxtName");
            this.m_TxtName.Name = "m_TxtName";
            this.m_TxtName.ReadOnly = true;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.DimGray;
            this.label4.Name = "label4";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // m_cBtnOk
            // 
            this.m_cBtnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            resources.ApplyResources(this.m_cBtnOk, "m_cBtnOk");
            this.m_cBtnOk.Name = "m_cBtnOk";
            this.m_cBtnOk.UseVisualStyleBackColor = true;
            this.m_cBtnOk.Click += new System.EventHandler(this.m_cBtnOk_Click);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.panel3.Controls.Add(this.m_ptcDetail);
            this.panel3.Controls.Add(this.label5);
            this.panel3.Controls.Add(this.m_linkDetail);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // m_ptcDetail
            // 
            this.m_ptcDetail.BackColor = System.Drawing.Color.White;
            this.m_ptcDetail.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_ptcDetail, "m_ptcDetail");
            this.m_ptcDetail.Name = "m_ptcDetail";
            this.m_ptcDetail.TabStop = false;
            this.m_ptcDetail.Click += new System.EventHandler(this.m_ptcDetail_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // m_linkDetail
            // 
            this.m_linkDetail.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            resources.ApplyResources(this.m_linkDetail, "m_linkDetail");
            this.m_linkDetail.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkDetail.Name = "m_linkDetail";
            this.m_linkDetail.TabStop = true;
            this.m_linkDetail.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_linkDetail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkDetail_LinkClicked);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.panel2.Controls.Add(this.m_cmbImages);
            this.panel2.Controls.Add(this.m_ptcImage);
            this.panel2.Controls.Add(this.label2);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // m_cmbImages
            // 
            this.m_cmbImages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbImages.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbImages, "m_cmbImages");
            this.m_cmbImages.Name = "m_cmbImages";
            this.m_cmbImages.SelectedIndexChanged += new System.EventHandler(this.m_cmbImages_SelectedIndexChanged);
            // 
            // m_ptcImage
            // 
            this.m_ptcImage.Image = Resources.imgPictures;
            resources.ApplyResources(this.m_ptcImage, "m_ptcImage");
            this.m_ptcImage.Name = "m_ptcImage";
            this.m_ptcImage.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.panel1.Controls.Add(this.m_cPtcColor);
            this.panel1.Controls.Add(this.m_btnColor);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.m_cLinkColor);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // m_cPtcColor
            // 
            this.m_cPtcColor.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_cPtcColor, "m_cPtcColor");
            this.m_cPtcColor.Name = "m_cPtcColor";
            this.m_cPtcColor.TabStop = false;
            this.m_cPtcColor.Click += new System.EventHandler(this.m_btnColor_Click);
            // 
            // m_btnColor
            // 
            this.m_btnColor.BackColor = System.Drawing.Color.Transparent;
            this.m_btnColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_btnColor.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.m_btnColor, "m_btnColor");
            this.m_btnColor.Name = "m_btnColor";
            this.m_btnColor.TabStop = false;
            this.m_btnColor.Click += new System.EventHandler(this.m_btnColor_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // m_cLinkColor
            // 
            this.m_cLinkColor.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            resources.ApplyResources(this.m_cLinkColor, "m_cLinkColor");
            this.m_cLinkColor.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_cLinkColor.Name = "m_cLinkColor";
            this.m_cLinkColor.TabStop = true;
            this.m_cLinkColor.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_cLinkColor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLinkColor_LinkClicked);
            // 
            // m_cOpenFIleDlg
            // 
            resources.ApplyResources(this.m_cOpenFIleDlg, "m_cOpenFIleDlg");
            // 
            // RensavikSurfaceTargetDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_TxtName);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.m_cBtnOk);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RensavikSurfaceTargetDlg";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.RensavikSurfaceTargetDlg_Load);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ptcDetail)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ptcImage)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cPtcColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private System.Windows.Forms.TextBox m_TxtName;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button m_cBtnOk;
        #endregion
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.PictureBox m_ptcDetail;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.LinkLabel m_linkDetail;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ComboBox m_cmbImages;
        private System.Windows.Forms.PictureBox m_ptcImage;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox m_cPtcColor;
        private System.Windows.Forms.PictureBox m_btnColor;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.LinkLabel m_cLinkColor;
        private System.Windows.Forms.ColorDialog m_ColorDlg;
        private System.Windows.Forms.OpenFileDialog m_cOpenFIleDlg;

        /// <summary>
        /// The ref only serves the call; the dialog stores the reference, and every later handler
        /// changes that same surface object in place.
        /// </summary>
        public RensavikSurfaceTargetDlg(ref RensavikSurface cSurfaceDef)
        {
            InitializeComponent();
            m_cSurfaceTarget = cSurfaceDef;
        }

        //========================================================================================
        void RensavikSurfaceTargetDlg_Load(object sender, EventArgs e)
        {
            // name
            m_TxtName.Text = m_cSurfaceTarget.Name;

            // Color 
            Color cColor;
            // The surface's stored color string is parsed; when parsing reports failure, the
            // swatch falls back to transparent and the link offers selection.
            if (GetColor(m_cSurfaceTarget.Color, out cColor))
            {
                m_btnColor.BackColor = cColor;

                // transparent is the default color
                if (cColor == Color.Transparent)
                    m_cLinkColor.Text = RensavikCustomResource.lblSelect;
                else
                    m_cLinkColor.Text = RensavikCustomResource.lblDelColor;
            }
            else
            {
                m_btnColor.BackColor = Color.Transparent;
                m_cLinkColor.Text = RensavikCustomResource.lblSelect;
            }


            //Image
            if (string.IsNullOrEmpty(m_cSurfaceTarget.Detail))
            {
                m_ptcDetail.Image = null;
                m_linkDetail.Text = RensavikCustomResource.lblSelect;
            }
            else if (!File.Exists(m_cSurfaceTarget.Detail))
            {
                // A detail path whose file no longer exists is cleared from the entity's extended
                // data, though m_cSurfaceTarget.Detail itself keeps the old string for this
                // session.
                Program.LandDocument.Database.SetXData(m_cSurfaceTarget.GetObjectId(), "VIRTUAL", "SURFACETARGETDETAIL", "");
                m_linkDetail.Text = RensavikCustomResource.lblSelect;
            }
            else
            {
                try
                {

                    // Image.FromFile throws on unreadable or non-image files; the message box
                    // reports it and the link stays as it was.
                    m_ptcDetail.Image = Image.FromFile(m_cSurfaceTarget.Detail);
                    m_linkDetail.Text = RensavikCustomResource.lblDelImage;
                }
                catch
                {
                    MessageBox.Show(RensavikCustomResource.msgImageNotCorrect);
                }
            }


            // Raster Image

            FillComboImages();


            // Runs after FillComboImages, so the combo already holds the candidates and the event
            // handler is attached again.
            RensavikRasterImage cImage;
            bool result=Program.LandDocument.Database.LoadImageSurfaceTargetFromDb(out cImage);
            // The try runs only when the database lookup succeeded and the stored path exists on
            // disk; otherwise the combo stays on the placeholder item.
            if (result)
                if (File.Exists(cImage.Path))
                    try
                    {
                        m_ptcImage.Image = Image.FromFile(cImage.Path);
                        // m_cImage must be set before SelectedItem changes, because the handler
                        // that fires then first clears the marker on m_cImage and then writes it
                        // back for the selected item.
                        m_cImage = cImage;

                        for (int i = 0; i < m_cmbImages.Items.Count; i++)
                        {
                            RensavikRasterImage item = (RensavikRasterImage)m_cmbImages.Items[i];
                       
                            // Matching is by Name, because the combo holds separately built
                            // objects and not the instance loaded from the database.
                            if (item.Name == m_cImage.Name)
                            {
                               m_cmbImages.SelectedItem=item;
                               break;
                            }
                        }
                
                    }
                    catch
                    {
                        MessageBox.Show(RensavikCustomResource.msgImageNotCorrect);
                    }

            
        }
        //========================================================================================
        void FillComboImages()
        {
            // Detached while the list is rebuilt, so Clear and the forced SelectedIndex = 0 do not
            // run the handler, which would wipe the image marker in extended data.
            m_cmbImages.SelectedIndexChanged -= new System.EventHandler(this.m_cmbImages_SelectedIndexChanged);
            m_cmbImages.DisplayMember = "Name";

            m_cmbImages.Items.Clear();

            // item 0
            RensavikRasterImage cImg = new RensavikRasterImage();
            // Item 0 is a placeholder whose name is lblSelect in parentheses; the handler treats
            // index 0 as "no image".
            cImg.Name = "(" + RensavikCustomResource.lblSelect + ")";
            m_cmbImages.Items.Add(cImg);
            m_cmbImages.SelectedIndex = 0;

            ObjectId[] aIdItems;
            bool result; 
            // Every IMAGE entity that converts to a raster image is appended after the
            // placeholder; entities that fail conversion are skipped, and a failed lookup leaves
            // only item 0.
            result = RensavikPromptMng.GetEntitiesIdByType("IMAGE", out aIdItems);
            if (result)
            {
                foreach (ObjectId pObjId in aIdItems)
                {
                    result = RensavikPromptMng.GetRasteImageById(pObjId, out cImg);
                    if (result)
                    {
                        m_cmbImages.Items.Add(cImg);
                    }
                }
            }

            m_cmbImages.SelectedIndexChanged += new System.EventHandler(this.m_cmbImages_SelectedIndexChanged);

        }

        //========================================================================================
        bool GetColor(string csColor, out Color cColor)
        {
            // cColor must be assigned on every path because it is an out parameter; callers ignore
            // it when false is returned.
            cColor = Color.Green;

            // The parsed text is the surface's Color property in "R G B" form, as written by
            // m_btnColor_Click.
            if (string.IsNullOrEmpty(m_cSurfaceTarget.Color))
                return false;
            
            string csColors = m_cSurfaceTarget.Color;
            
            int nRed;
            int nGreen;
            int nBlue;
            
            string[] aValues = csColors.Split(' ');
            // Split uses single spaces, so "255 128 0" gives three parts, while a double space or
            // a fourth value gives a different count and returns false.
            if (aValues.Length != 3)
                return false;

            // Convert.ToInt32 throws on non-numeric parts, and Color.FromArgb throws outside
            // 0–255; neither is caught here.
            nRed = Convert.ToInt32(aValues[0]);
            nGreen = Convert.ToInt32(aValues[1]);
            nBlue = Convert.ToInt32(aValues[2]);

            cColor = Color.FromArgb(nRed, nGreen, nBlue);

            return true;
        }
        //========================================================================================
        void m_cBtnOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
            // Sends keyboard focus back to the host application window after the dialog closes.
            RensavikUtil.AcSetFocus();
        }

        //========================================================================================
        private void m_cmbImages_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clears the marker on the previously chosen image first, so that image no longer
            // carries the SURFACETARGETIMAGE name.
            if (m_cImage != null)
                Program.LandDocument.Database.SetXData(m_cImage.Image.ObjectId, "VIRTUAL", "SURFACETARGETIMAGE", "");

            // Index 0 is the placeholder and -1 is no selection; both restore the default picture
            // and write no new marker, and m_cImage keeps its old value.
            if (m_cmbImages.SelectedIndex == -1 || m_cmbImages.SelectedIndex == 0)
            {
                m_ptcImage.Image = Resources.imgPictures;
                return;
            }
            try
            {
                
                RensavikRasterImage cImg = (RensavikRasterImage)m_cmbImages.SelectedItem;
                
                m_cImage = cImg;

                // If loading the file throws, m_cImage is already the new item but its marker is
                // not written.
                m_ptcImage.Image = Image.FromFile (cImg.Path);

                Program.LandDocument.Database.SetXData(m_cImage.Image.ObjectId, "VIRTUAL", "SURFACETARGETIMAGE", cImg.Name);

            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        //========================================================================================
        private void m_cLinkColor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The link text decides the action: lblSelect opens the picker, and any other text
            // means a color is set and offers deletion.
            if (m_cLinkColor.Text == RensavikCustomResource.lblSelect)
            {
                m_btnColor_Click(null, null);
                return;
            }

            DialogResult res = MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel, RensavikCustomResource.msgAttention,
                                               MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (res == DialogResult.No)
                return;


            m_cLinkColor.Text = RensavikCustomResource.lblSelect;
            m_btnColor.BackColor = Color.Transparent;

            // delete color
            string csColor = "";
            // Like the detail link, this delete clears both m_cSurfaceTarget.Color and the xdata.
            if (m_cSurfaceTarget != null)
            {
                // An empty string is the "no color" state that GetColor reads back as failure,
                // which shows a transparent swatch.
                m_cSurfaceTarget.Color = csColor;
                Program.LandDocument.Database.SetXData(m_cSurfaceTarget.GetObjectId(), "VIRTUAL", "SURFACETARGETCOLOR", csColor);
            }

        }
        //========================================================================================
        private void m_btnColor_Click(object sender, EventArgs e)
        {
            // Guards against a dialog built with a null surface; every later step writes to that
            // surface.
            if (m_cSurfaceTarget == null)
            {
                MessageBox.Show(RensavikCustomResource.msgSurfaceNotDefine, "", MessageBoxButtons.OK,
                                            MessageBoxIcon.Warning);
                return;
            }

            if (m_ColorDlg.ShowDialog() == DialogResult.Cancel)
                return;

            Color cColor = m_ColorDlg.Color;

            // Stored as space-separated decimal components, e.g. R=200, G=30, B=10 gives "200 30
            // 10", the format GetColor splits.
            string csRGB = cColor.R.ToString() + " " + cColor.G.ToString() + " " + cColor.B.ToString();

            m_cSurfaceTarget.Color = csRGB;
            m_cLinkColor.Text = RensavikCustomResource.lblDelColor;

            m_btnColor.BackColor = m_ColorDlg.Color;
            // Save in XData
            Program.LandDocument.Database.SetXData(m_cSurfaceTarget.GetObjectId(), "VIRTUAL", "SURFACETARGETCOLOR", csRGB);

            // Only native surface entities get a layer named after the surface, created in the
            // chosen color.
            if (m_cSurfaceTarget.SurfaceType == RensavikSurfaceType.ACAD_SURFACE)
            {
                RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();
                Autodesk.AutoCAD.Colors.Color acColor = Autodesk.AutoCAD.Colors.Color.FromRgb(cColor.R, cColor.G, cColor.B);
                ObjectId pLayerId;

                cLayerMngr.Create(m_cSurfaceTarget.Name, true, acColor, out pLayerId);

            }
        }
        //========================================================================================
        private void m_linkDetail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Same mode switch as the color link, keyed on m_linkDetail.Text.
            if (m_linkDetail.Text == RensavikCustomResource.lblSelect)
            {
                m_ptcDetail_Click(null, null);
                return;
            }

            DialogResult res = MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel, RensavikCustomResource.msgAttention,
                                              MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation );
            if (res == DialogResult.No)
                return;


            m_linkDetail.Text = RensavikCustomResource.lblSelect;

            // delete image
            string csImage="";
            // Clears the property, the preview and the extended data together, so reopening the
            // dialog shows no detail.
            m_cSurfaceTarget.Detail = csImage;
            m_ptcDetail.Image = null;
            Program.LandDocument.Database.SetXData(m_cSurfaceTarget.GetObjectId(), "VIRTUAL", "SURFACETARGETDETAIL", csImage);
        }
        //========================================================================================
        private void m_ptcDetail_Click(object sender, EventArgs e)
        {
            // Same null-surface guard as the color picker.
            if (m_cSurfaceTarget == null)
            {
                MessageBox.Show(RensavikCustomResource.msgSurfaceNotDefine, "", MessageBoxButtons.OK,
                                            MessageBoxIcon.Warning);
                return;
            }

            
            // FileDialog
            m_cOpenFIleDlg.InitialDirectory = RensavikCommon.DetailsFolderPathName;


            // Cancel leaves the picture, the link text and the stored detail unchanged.
            if (m_cOpenFIleDlg.ShowDialog() == DialogResult.Cancel)
                return;

            try
            {
                string file = m_cOpenFIleDlg.FileName;
                // The image is loaded before anything is saved, so an unreadable file never
                // reaches Detail or the extended data; Image.FromFile keeps the file locked while
                // the image is in use.
                m_ptcDetail.Image = Image.FromFile(file);
                m_linkDetail.Text = RensavikCustomResource.lblDelImage;

                // save
                m_cSurfaceTarget.Detail = file;

                // The full file path is stored, and the Load handler later checks it with
                // File.Exists.
                Program.LandDocument.Database.SetXData(m_cSurfaceTarget.GetObjectId(), "VIRTUAL", "SURFACETARGETDETAIL", file);
            }
            catch  
            {
                MessageBox.Show(RensavikCustomResource.msgImageNotCorrect);
            }
            

        }

        //========================================================================================

        private RensavikSurface m_cSurfaceTarget;
        /// <summary>
        /// The raster image whose extended data currently holds the SURFACETARGETIMAGE marker; it
        /// stays null until one is loaded or selected.
        /// </summary>
        private RensavikRasterImage m_cImage;

    }
}
