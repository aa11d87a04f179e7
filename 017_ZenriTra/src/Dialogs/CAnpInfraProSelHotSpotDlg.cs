/*
 * Lets the user pick thermal hot spots in the AutoCAD drawing, shows the matching image,
 * classifies it and labels it in the drawing. Loading the form starts the pick at once. Each
 * successful pick stores the picked point, the circle found there, the candidate image list and
 * the image path in the fields. It then opens classification, which adds a text label near the
 * point, and starts the next pick. Choose image writes the chosen image onto the circle as XData,
 * and Create Report reads that XData back. The radius is kept in the current user's registry
 * between sessions.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using ZenriTra.Class;
using Autodesk.AutoCAD.DatabaseServices;
using System.IO;

using Flir.Atlas.Image;
using Flir.Atlas.Image.Palettes;
using ZenriTra.Class.InfraPro;
using System.Linq;


namespace ZenriTra.Dialogs
{

    public class CAnpInfraProSelHotSpotDlg : AnpBaseDlg
    {
        /// <summary>
        /// Full path of the shown image; it stays empty until a pick succeeds, and Classify and
        /// Create Report refuse to run while it is empty.
        /// </summary>
        private string m_csSelectedImage;
        /// <summary>
        /// Filled by IdentifyHotSpot, then replaced by the list the choose dialog hands back.
        /// </summary>
        List<string> m_cListImage = new List<string>();
        /// <summary>
        /// Point of the last pick; the class label is placed at an offset from it.
        /// </summary>
        private Autodesk.AutoCAD.Geometry.Point3d m_cPointPlot;
        /// <summary>
        /// Circle whose XData carries the chosen image; it is ObjectId.Null when no circle lies at
        /// the picked point.
        /// </summary>
        ObjectId m_cCircleId = ObjectId.Null;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label m_lblOutFolder;
        private System.Windows.Forms.ImageList m_cImgList;
        private System.Windows.Forms.Button m_btnClose;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown m_cDistance;
        private System.Windows.Forms.Button m_btnSelHotSpot;
        private System.Windows.Forms.PictureBox m_pctSelImage;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button m_btnClassify;
        private System.Windows.Forms.Button m_btnChooseImage;
        private System.Windows.Forms.Button m_btnReport;

        public CAnpInfraProSelHotSpotDlg()
        {
            InitializeComponent();
            m_csSelectedImage = string.Empty;
            // Hidden until a pick succeeds, because it needs m_cListImage and m_cCircleId.
            m_btnChooseImage.Visible = false;

            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Melbelix Group\\Norrimex018");
            if (key == null)
                return;

            Object o = key.GetValue("Distance");
            if (o != null)
            {
                // The saved string goes through the current culture both ways; a stored value
                // outside the control's 1..1000 range makes this assignment throw.
                m_cDistance.Value = Convert.ToDecimal(o.ToString());
            }

        }

        // Caricamento della Dialog
        private void CAnpInfraProSelectImageDlg_Load(object sender, EventArgs e)
        {
            m_btnSelHotSpot_Click(null, null);
        }

        private void m_btnClose_Click(object sender, EventArgs e)
        {
            // Only this button saves the radius; closing the form any other way keeps the old
            // stored value.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Melbelix Group\\Norrimex018");
            if (key != null)
                key.SetValue("Distance", m_cDistance.Value.ToString());

            Close();
        }



        private void m_btnSelHotSpot_Click(object sender, EventArgs e)
        {
            string vcOut = string.Empty;
            // On failure no pick starts, and the loop ends here too.
            if (!CInfraPro.GetImagesPath(ref vcOut, false))
            {
                MessageBox.Show("Please, select the project folder");
                return;
            }
            string vcOutInfo="";
            // The radius is passed twice, the second time widened by 20; for example, a radius of
            // 10 gives 10 and 30.
            if (AnpPromptMng.IdentifyHotSpot(Convert.ToDouble(m_cDistance.Value), ref vcOutInfo, ref m_cCircleId, ref m_cListImage, ref m_cPointPlot, false, vcOut, Convert.ToDouble(m_cDistance.Value) + 20))
            {

                AnpPromptMng.Regen();

                // The pick gives no circle id: the circle drawn at the hot spot, if any, is taken.
                DBObject cCircle = null;
                m_cCircleId = AnpPromptMng.GetEntityAtPoint("CIRCLE", m_cPointPlot, ref cCircle) ? cCircle.ObjectId : ObjectId.Null;

                // The info is semicolon-separated and its third field is the image file name; an
                // info string with fewer than three fields throws here.
                string[] aInfo = vcOutInfo.Split(';');
                String vcImage = aInfo[2];

                // Plain concatenation with no separator added: "folder\" + "a.jpg" only works if
                // vcOut already ends with one.
                vcImage = vcOut + vcImage;

                // Visualizza l'immagine selezionata
                System.Drawing.Image fullSizeImg = System.Drawing.Image.FromFile(vcImage);
                // Copying through a JPEG memory stream lets the file be released at once, since
                // Image.FromFile holds it open; the stream must outlive the new image, so it is
                // not disposed.
                MemoryStream myStream = new MemoryStream();
                fullSizeImg.Save(myStream, ImageFormat.Jpeg);
                fullSizeImg.Dispose();
                myStream.Seek(0, SeekOrigin.Begin);
                fullSizeImg= System.Drawing.Image.FromStream(myStream);
                m_pctSelImage.Image = fullSizeImg;

                m_csSelectedImage = vcImage;

                m_btnChooseImage.Visible = true;
                // Every successful pick goes straight into classification.
                m_btnClassify_Click(null, null);

                // Picking repeats until IdentifyHotSpot returns false. Each pick adds one call
                // level; a pick that ends the loop leaves the circle of the last hot spot.
                m_btnSelHotSpot_Click(null, null);
            }
        }

        private void m_btnClassify_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(m_csSelectedImage))
            {
                MessageBox.Show("First, select an Hot Spot");
                return;
            }

            CAnpInfraProClassifyHotSpotDlg dlg = new CAnpInfraProClassifyHotSpotDlg(m_csSelectedImage);
            if (dlg.ShowDialog() != DialogResult.OK)
                return;

            ThermalImageFile vcTm = new ThermalImageFile();
            vcTm.Open(m_csSelectedImage);
            // The palette is looked up by the name "Iron".
            vcTm.Palette = PaletteManager.Palettes.Find(foo => foo.Name == "Iron");

            List<Point> cListPoint = null;
            List<Rectangle> cListRect = null;


            // Only the points are used as spot measurements; the rectangles are ignored.
            if (CIPReportMngr.LoadMeasure(m_csSelectedImage, ref cListPoint, ref cListRect))
            {
                foreach (Point vcPoi in cListPoint)
                {
                    vcTm.Measurements.Add(vcPoi);
                }

                if (vcTm.Measurements.MeasurementSpots.Count() > 0)
                {
                    double vcTemp = vcTm.Measurements.MeasurementSpots[0].Value.Value;
                    string vcLayer = "INFRAPRO_ANOMALY";

                    // Genera il layer
                    ObjectId vcLayerId;
                    AnpLayerMng.Create(vcLayer, out vcLayerId);

                    List<Autodesk.AutoCAD.DatabaseServices.Entity> vcAddEnts = new List<Autodesk.AutoCAD.DatabaseServices.Entity>();
                    List<Autodesk.AutoCAD.Interop.Common.AcadEntity> vcObjects = new List<Autodesk.AutoCAD.Interop.Common.AcadEntity>();

                    // Offset from the pick, flattened to z 0: a pick at (10, 5, 2) puts the label
                    // at (10.8, 5.8, 0).
                    Autodesk.AutoCAD.Geometry.Point3d vcPointPos = new Autodesk.AutoCAD.Geometry.Point3d(m_cPointPlot.X + 0.8, m_cPointPlot.Y + 0.8, 0);

                    // Any existing TEXT or MTEXT at that spot blocks a second label, so
                    // classifying the same hot spot again does not stack labels.
                    if (!AnpPromptMng.ExistEntityAtPosition("TEXT,MTEXT", vcPointPos))
                    {
                        string vcText = string.Empty;
                        // The class is keyed by file name only: image "a.jpg" reads the key
                        // "a.jpg_CLASS".
                        if (AnpPromptMng.ReadFromDbDictionary(Path.GetFileName(m_csSelectedImage) + "_CLASS", ref vcText))
                        {
                            AnpPromptMng.AddText(vcText, vcPointPos, 0.3, vcLayer, ref vcAddEnts);
                            AnpPromptMng.AddEntitiesToDatabase(vcAddEnts, ref vcObjects);
                        }
                    }
                }
            }

            if (vcTm != null)
            {
                vcTm.Close();
                vcTm.Dispose();
            }
        }

        private void m_btnChooseImage_Click(object sender, EventArgs e)
        {
            if (m_cListImage.Count == 0)
            {
                MessageBox.Show("First, select an Hot Spot");
                return;
            }


            CAnpInfraProSelectImageDlg vcDlg = new CAnpInfraProSelectImageDlg(m_cListImage, m_cPointPlot,m_cCircleId);
            if (vcDlg.ShowDialog() != DialogResult.OK)
                return;

            int vcNumSel = vcDlg.m_nCurSel;
            m_cListImage = vcDlg.m_cListImage;

            // The choice is stored on the circle as XData (app "INFRAPRO", key "IMAGE"), and this
            // is where Create Report looks for it.
            Program.AnpDocument.Database.SetXData(m_cCircleId, "INFRAPRO", "IMAGE", m_cListImage[vcNumSel]);
        }

        private void m_btnReport_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(m_csSelectedImage))
            {
                MessageBox.Show("First, select an Hot Spot");
                return;
            }

            string vcOut = string.Empty;
            // The report is built from the circle's stored image, not from m_csSelectedImage;
            // without that XData nothing is produced.
            if (Program.AnpDocument.Database.GetXData(m_cCircleId, "INFRAPRO", "IMAGE", out vcOut))
            {
                List<string> vcList = new List<string>(){ vcOut};
                CIPReportMngr.CreateReport(vcList);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The radius control is limited to 1..1000 and starts at 10 until the registry value
        /// overrides it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_lblOutFolder = new System.Windows.Forms.Label();
            this.m_cImgList = new System.Windows.Forms.ImageList(this.components);
            this.m_btnClose = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.m_cDistance = new System.Windows.Forms.NumericUpDown();
            this.m_btnSelHotSpot = new System.Windows.Forms.Button();
            this.m_pctSelImage = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_btnClassify = new System.Windows.Forms.Button();
            this.m_btnChooseImage = new System.Windows.Forms.Button();
            this.m_btnReport = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_cDistance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pctSelImage)).BeginInit();
            this.SuspendLayout();
            // 
            // m_lblOutFolder
            // 
            this.m_lblOutFolder.AutoSize = true;
            this.m_lblOutFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblOutFolder.ForeColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.m_lblOutFolder.Location = new System.Drawing.Point(362, 328);
            this.m_lblOutFolder.Name = "m_lblOutFolder";
            this.m_lblOutFolder.Size = new System.Drawing.Size(0, 20);
            this.m_lblOutFolder.TabIndex = 17;
            // 
            // m_cImgList
            // 
            this.m_cImgList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.m_cImgList.ImageSize = new System.Drawing.Size(64, 64);
            this.m_cImgList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_btnClose
            // 
            this.m_btnClose.Location = new System.Drawing.Point(548, 406);
            this.m_btnClose.Name = "m_btnClose";
            this.m_btnClose.Text = "Close";
            this.m_btnClose.Size = new System.Drawing.Size(75, 23);
            this.m_btnClose.TabIndex = 58;
            this.m_btnClose.UseVisualStyleBackColor = true;
            this.m_btnClose.Click += new System.EventHandler(this.m_btnClose_Click);
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.label3.Location = new System.Drawing.Point(12, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(158, 24);
            this.label3.TabIndex = 59;
            this.label3.Text = "Radius:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.label5.Location = new System.Drawing.Point(225, 12);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(22, 20);
            this.label5.TabIndex = 61;
            this.label5.Text = "m";
            // 
            // m_cDistance
            // 
            this.m_cDistance.Location = new System.Drawing.Point(176, 12);
            this.m_cDistance.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.m_cDistance.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_cDistance.Name = "m_cDistance";
            this.m_cDistance.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_cDistance.Size = new System.Drawing.Size(43, 20);
            this.m_cDistance.TabIndex = 60;
            this.m_cDistance.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // m_btnSelHotSpot
            // 
            this.m_btnSelHotSpot.Location = new System.Drawing.Point(12, 36);
            this.m_btnSelHotSpot.Name = "m_btnSelHotSpot";
            this.m_btnSelHotSpot.Size = new System.Drawing.Size(107, 23);
            this.m_btnSelHotSpot.TabIndex = 62;
            this.m_btnSelHotSpot.Text = "Select Hot Spot";
            this.m_btnSelHotSpot.UseVisualStyleBackColor = true;
            this.m_btnSelHotSpot.Click += new System.EventHandler(this.m_btnSelHotSpot_Click);
            // 
            // m_pctSelImage
            // 
            this.m_pctSelImage.Location = new System.Drawing.Point(12, 109);
            this.m_pctSelImage.Name = "m_pctSelImage";
            this.m_pctSelImage.Size = new System.Drawing.Size(426, 320);
            this.m_pctSelImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_pctSelImage.TabIndex = 63;
            this.m_pctSelImage.TabStop = false;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.label1.Location = new System.Drawing.Point(12, 82);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(158, 24);
            this.label1.TabIndex = 64;
            this.label1.Text = "Selected image:";
            // 
            // m_btnClassify
            // 
            this.m_btnClassify.Location = new System.Drawing.Point(444, 109);
            this.m_btnClassify.Name = "m_btnClassify";
            this.m_btnClassify.Size = new System.Drawing.Size(107, 23);
            this.m_btnClassify.TabIndex = 65;
            this.m_btnClassify.Text = "Classify";
            this.m_btnClassify.UseVisualStyleBackColor = true;
            this.m_btnClassify.Click += new System.EventHandler(this.m_btnClassify_Click);
            // 
            // m_btnChooseImage
            // 
            this.m_btnChooseImage.Location = new System.Drawing.Point(444, 138);
            this.m_btnChooseImage.Name = "m_btnChooseImage";
            this.m_btnChooseImage.Size = new System.Drawing.Size(107, 23);
            this.m_btnChooseImage.TabIndex = 66;
            this.m_btnChooseImage.Text = "Choose image";
            this.m_btnChooseImage.UseVisualStyleBackColor = true;
            this.m_btnChooseImage.Click += new System.EventHandler(this.m_btnChooseImage_Click);
            // 
            // m_btnReport
            // 
            this.m_btnReport.Location = new System.Drawing.Point(444, 167);
            this.m_btnReport.Name = "m_btnReport";
            this.m_btnReport.Size = new System.Drawing.Size(107, 23);
            this.m_btnReport.TabIndex = 67;
            this.m_btnReport.Text = "Create Report";
            this.m_btnReport.UseVisualStyleBackColor = true;
            this.m_btnReport.Click += new System.EventHandler(this.m_btnReport_Click);
            // 
            // CAnpInfraProSelHotSpotDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.ClientSize = new System.Drawing.Size(624, 441);
            this.Controls.Add(this.m_btnReport);
            this.Controls.Add(this.m_btnChooseImage);
            this.Controls.Add(this.m_btnClassify);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_pctSelImage);
            this.Controls.Add(this.m_btnSelHotSpot);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.m_cDistance);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_btnClose);
            this.Controls.Add(this.m_lblOutFolder);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "CAnpInfraProSelHotSpotDlg";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "InfraPro Select Hot Spot";
            this.Load += new System.EventHandler(this.CAnpInfraProSelectImageDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_cDistance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pctSelImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
