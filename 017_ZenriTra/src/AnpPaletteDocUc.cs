using static ZenriTra.AnpCommon;
using ZenriTra.Properties;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using ImageVectorizerTool;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using ZenriTra.Dialogs.Strutturale;

namespace ZenriTra
{
    public class AnpPaletteDocdUc : UserControl
    {
        private IContainer components;

        private ToolTip toolTip1;
        private GroupBox m_grpStrutturali;
        private Button m_btnBlocchiStrutturali;
        private Button m_btnVectorizeRaster;
        private TabControl tabCtrTools;
        private TabPage tabPage1;
        private Button btnFolder;
        private ComboBox comboFolder;
        private ListBox ListBlocks;
        private PictureBox BlkPreview;
        private Button btnAdd;
        private TableLayoutPanel tableLayoutPanel1;
        private string CurFolder = string.Empty;
        private string CurrentBlockFile = string.Empty;

        public AnpPaletteDocdUc()
        {
            this.InitializeComponent();
            this.DoLoadDefault();
            this.ListBlocks.DoubleClick += this.ListBlocks_DoubleClick;
        }

        private void ListBlocks_DoubleClick(object sender, EventArgs e)
        {
            if (this.ListBlocks.SelectedItem != null)
            {
                // Deferred with BeginInvoke so the double-click finishes in the list before focus
                // moves to the drawing window and the drag-insert starts.
                this.BeginInvoke(new Action(() =>
                {
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Window.Focus();
                    btnAdd_Click(sender, e);
                }));
            }
        }

        /// <summary>
        /// Fills the combo with one item per direct subfolder of the block root. If the root does
        /// not exist, the combo stays empty.
        /// </summary>
        private void DoLoadDefault()
        {
            this.comboFolder.Items.Clear();
            CurFolder = Settings.Default.PropBlockFolder;
            if (string.IsNullOrEmpty(CurFolder))
            {
                // Used only when no folder has been saved in the settings.
                CurFolder = @"C:\Melbelix Group\blocks\IT";
            }

            if (Directory.Exists(CurFolder))
            {
                string[] directories = Directory.GetDirectories(CurFolder);
                foreach (var curDir in directories)
                {
                    // The combo shows the folder name, and Tag keeps the full path used to list
                    // the drawings.
                    string dirName = Path.GetFileNameWithoutExtension(curDir);
                    ComboDirItem item = new ComboDirItem
                    {
                        Text = dirName,
                        Tag = curDir
                    };                        
                    comboFolder.Items.Add(item);
                }
            }
        }

        private void m_btnBlocchiStrutturali_Click(object sender, EventArgs e)
        {
            this.OpenToolsStrutturali();
        }

        private void OpenToolsStrutturali()
        {
            AnpStrutturaleToolsDlg dlgTools = new AnpStrutturaleToolsDlg();
            dlgTools.Show(this);
        }

        private void m_btnVectorizeRaster_Click(object sender, EventArgs e)
        {
            this.DoVectorizeImage();
        }

        private void DoVectorizeImage()
        {
            AnpProgressBar progressBar = null;
            try
            {
                // request for raster image selection 
                RasterImage rasterImage = AnpPromptMng.DoSelectRaster();
                if (rasterImage == null) throw new Exception("No image selected.");

                // get src file image and her extension.
                string imageFile = rasterImage.Path;

                var ext = rasterImage.GeometricExtents;
                // The world width and height of the image are passed to the insert as scales, so
                // the vector drawing covers the same area as the raster. For example, an image
                // from (10,20) to (110,70) gives scaleX 100 and scaleY 50.
                double scaleX = ext.MaxPoint.X - ext.MinPoint.X;
                double scaleY = ext.MaxPoint.Y - ext.MinPoint.Y;

                string dxfFile = string.Empty;
                if (rasterImage.IsClipped)
                {                    
                    // get image cut
                    Point2dCollection clipPts = rasterImage.GetClipBoundary();
                    // Treats points 0 and 2 of the clip boundary as opposite corners of a
                    // rectangle, so this path expects a rectangular clip with at least three
                    // points.
                    Extents2d clipBounds = new Extents2d(clipPts[0], clipPts[2]);
                    using (Bitmap src = new Bitmap(rasterImage.Path))
                    {
                        // The clip boundary values are used directly as pixel offsets into the
                        // source bitmap and are truncated to whole pixels. The rectangle must lie
                        // inside the bitmap for Clone to succeed.
                        int x = (int)clipBounds.MinPoint.X;
                        int y = (int)clipBounds.MinPoint.Y;
                        int width = (int)(clipBounds.MaxPoint.X - clipBounds.MinPoint.X);
                        int height = (int)(clipBounds.MaxPoint.Y - clipBounds.MinPoint.Y);
                        Rectangle rect = new Rectangle(x, y, width, height);
                        Bitmap clippedBmp = src.Clone(rect, src.PixelFormat);
                        string nameImageWithExt = Path.GetFileNameWithoutExtension(imageFile);
                        // The cut image is written beside the source as "<name>_clipped.bmp" and
                        // becomes the vectorizer's input. This path is kept in dxfFile so the file
                        // is deleted once the import ends or is cancelled.
                        dxfFile = Path.Combine(Path.GetDirectoryName(imageFile), nameImageWithExt + "_clipped.bmp");
                        clippedBmp.Save(dxfFile, ImageFormat.Bmp);
                        imageFile = dxfFile;
                    }                    
                }

                // The vectorizer writes its output here. If the dialog is cancelled, this file is
                // deleted.
                string tmpFileDxf = Path.ChangeExtension(Path.GetTempFileName(), ".dxf");

                // dialog for pixel configuration.
                MainForm imageVectorized = new MainForm(imageFile, tmpFileDxf);
                if (imageVectorized.ShowDialog() == DialogResult.OK)
                {
                    
                    Program.AnpProgressBar = progressBar = new AnpProgressBar("Import draw", "process...", true, 2, 2);
                    Program.ProgressBarChanged("Import draw", false, 1);
                    Program.AnpProgressBar.Show();

                    // Start and end undo marks group the layer creation and the block insert, so a
                    // single undo removes the whole import.
                    Program.AnpDocument.ActiveAcadDocument.StartUndoMark();

                    // insert on current drawing.                     
                    string blkNameImport = Path.GetFileNameWithoutExtension(imageFile);
                    // The vectors are placed at the lower-left corner of the image extents so they
                    // lie over the raster.
                    Point3d insPt = ext.MinPoint;
                    // settings layer raster for vectorized draw
                    string vectLayer = "PRJ_VECT";
                    ObjectId idvectLayer;
                    // The layer is created only when it is missing. An existing PRJ_VECT layer is
                    // reused as it is.
                    if (!AnpLayerMng.Exist(vectLayer))
                    {
                        if (!AnpLayerMng.Create(vectLayer, out idvectLayer))
                        {
                            throw new Exception("Error on create draw layer.");
                        }
                    }
                    List<long> lstIds;  // not used
                    ObjectId idBlkDwg; // not used
                    Extents3d extBlock;
                    if (!AnpDatabase.DxfInsert2ScaleTo(blkNameImport, tmpFileDxf, null, vectLayer, insPt, 
                        out lstIds, out idBlkDwg, false, out extBlock, scaleX, scaleY))
                    {
                        throw new Exception("Error on import draw block.");
                    }
                    Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
                }
                else
                {
                    // delete temporary file.
                    if (File.Exists(tmpFileDxf))
                        File.Delete(tmpFileDxf);
                }

                // delete temporary file image.
                if (!string.IsNullOrEmpty(dxfFile))
                {
                    if (File.Exists(dxfFile))
                        File.Delete(dxfFile);
                }
            }
            catch (Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
            }
            finally
            {
                progressBar?.Close();
            }
        }

        /// <summary>
        /// Maps the image clip boundary from pixels to world coordinates. Each pixel is scaled to
        /// its size along the image axes and offset from the image origin. It returns false when
        /// there is no boundary or when any step throws.
        /// </summary>
        public static bool GetClipBoundaryWCS(RasterImage image, out List<Point3d> clipWcs)
        {
            clipWcs = new List<Point3d>();
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;
            try
            {                
                Point2dCollection clip = image.GetClipBoundary();
                if (clip == null || clip.Count == 0)
                {
                    return false;
                }                
                var ocs2wcs = image.Orientation;

                // 常见近似：局部坐标 = (x * dx, y * dy, 0)
                using (doc.LockDocument())
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    
                    var def = (RasterImageDef)tr.GetObject(image.ImageDefId, OpenMode.ForRead);

                    int imgWidth = (int)def.Size.X;   // 图像像素宽
                    int imgHeight = (int)def.Size.Y;  // 图像像素高

                    // 局部坐标
                    double sizeX = ocs2wcs.Xaxis.Length;
                    double sizeY = ocs2wcs.Yaxis.Length;

                    // Gives the size of one pixel in drawing units. An X axis 200 units long over
                    // 1000 pixels gives dx 0.2, so pixel 500 lands 100 units along the axis.
                    double dx = sizeX / imgWidth;  // 每像素对应的局部 X 大小
                    double dy = sizeY / imgHeight;  // 每像素对应的局部 Y 大小

                    // 转换成 WCS
                    Vector3d ocsX = ocs2wcs.Xaxis.GetNormal();
                    Vector3d ocsY = ocs2wcs.Yaxis.GetNormal();                    

                    foreach (Point2d p in clip)
                    {
                        double localX = p.X * dx;
                        double localY = p.Y * dy;

                        // 转到 WCS
                        Point3d wcs = ocs2wcs.Origin + (ocsX * localX) + (ocsY * localY);
                        clipWcs.Add(wcs);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
                return false;
            }
        }

        public static bool AddDXFBlock(string csDxfFile, string csBlockName, Point3d cPosition, string csBlockLayer, double dScaleFactor = 1.0)
        {
            try
            {
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        internal AnpCommon.Status GetPixelCoord(RasterImage cImage, Point2d cCurPos, out int nX, out int nY)
        {
            nX = 0;
            nY = 0;
            // Converts a position in image units to a pixel index. With Width 10, ImageWidth 1000
            // and X 2.5, the index is 250. Y is negated, so only positions at or below the image
            // origin give a non-negative row.
            double xp = (cCurPos.X / (double)cImage.Width) * (double)cImage.ImageWidth; // pixel relative to image
            double yp = -((cCurPos.Y / (double)cImage.Height) * (double)cImage.ImageHeight); // pixel relative to image
            nX = (int)xp; // convert to pixel index;
            nY = (int)yp; // convert to pixel index;
            // Returns Error when an index falls outside the range 0 to the image size. Both
            // outputs have already been set by this point.
            if ((nX > cImage.ImageWidth) || nX < 0)  // boundary exceeding
                return Status.Error;
            if ((nY > cImage.ImageHeight) || (nY < 0))  // boundary exceeding
                return Status.Error;

            return Status.Ok;
        }
        #region EVENTI PER LE COMBO DEI DISEGNI DA INSERIRE

        private void btnFolder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.Description = "Melbelix " + AnpCustomResource.msgSelectFolder;
#if NETCOREAPP // UseDescriptionForTitle esiste da .NET Core 3.0; in net48 la descrizione resta nel corpo della dialog
                dlg.UseDescriptionForTitle = true;
#endif
                dlg.ShowNewFolderButton = true;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // An empty selection leaves the stored folder unchanged.
                    if (string.IsNullOrEmpty(dlg.SelectedPath)) return;
                    // store new dir to settings.
                    Settings.Default.PropBlockFolder = dlg.SelectedPath;
                    Settings.Default.Save();
                    // Reloads the combo so it lists the subfolders of the newly chosen root.
                    DoLoadDefault();
                }
            }
        }

        private void comboFolder_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboFolder.SelectedItem is ComboDirItem dir)
            {
                ListBlocks.Items.Clear();
                // Only .dwg files directly inside the folder are listed, shown without their
                // extension.
                string[] filesCad = Directory.GetFiles(dir.Tag.ToString(), "*.dwg");
                foreach (string f in filesCad)
                    ListBlocks.Items.Add(Path.GetFileNameWithoutExtension(f));
            }
        }

        private void ListBlocks_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ListBlocks.SelectedItem == null) return;
            if (comboFolder.SelectedItem is not ComboDirItem dir)
            {
                System.Windows.Forms.MessageBox.Show("Select a block folder first.");
                return;
            }
            // The layer named after the folder is created as soon as a block is previewed, before
            // any insert happens.
            AnpLayerMng.CreateEx(dir.Text, false, false);
            // The path is rebuilt as root\folder\block.dwg. It relies on CurFolder still being the
            // root the combo was filled from.
            string dwgFile = Path.Combine(CurFolder, dir.Text + @"\" + ListBlocks.SelectedItem?.ToString() + ".dwg");

            if (AnpBlockMng.GetOuterDWGModelBitmap(dwgFile, out Image img))
            {
                ShowPreview(img, dwgFile);
            }
            else
            {
                MessageBox.Show(AnpBlockMng.LastError);
            }
        }

        public void ShowPreview(Image cImage, string csFile)
        {
            // CurrentBlockFile is set even when no image arrives, and btnAdd_Click inserts from
            // this path.
            CurrentBlockFile = csFile;
            // The old image is detached before it is disposed, so the PictureBox never paints a
            // disposed image. The control owns each image passed in from then on.
            Image oldImg = this.BlkPreview.Image;
            this.BlkPreview.Image = null;
            oldImg?.Dispose();

            if (cImage != null)
            {
                // The add button is shown only when a preview exists, which keeps the insert tied
                // to a block whose drawing could be read.
                this.btnAdd.Visible = true;
                this.BlkPreview.Image = cImage;
            }
            else
            {
                this.btnAdd.Visible = false;
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            AnpUtil.AcSetFocus();
            BlockDragInsert objDragInsert = new BlockDragInsert();

            objDragInsert.LoadBlock(Path.GetFileNameWithoutExtension(CurrentBlockFile),CurrentBlockFile);

            if (comboFolder.SelectedItem is not ComboDirItem combodir)
            {
                System.Windows.Forms.MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgNessunacartSelezionata);
                return;
            }
            string blkFolder = combodir.Text;

            // CreateEx returns the layer name, and an empty result stops the insert.
            string layerName = AnpLayerMng.CreateEx(blkFolder, false, false);
            if (string.IsNullOrEmpty(layerName))
            {
                System.Windows.Forms.MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgErrLayerCreate);
                return;
            }

            Dictionary<string, object> propertyValues = new Dictionary<string, object>();
            Dictionary<string, string> attribValues = new Dictionary<string, string>();
            // The block is inserted at scale 1 with rotation 0, with no property or attribute
            // overrides.
            objDragInsert.DragInsert(propertyValues, attribValues, 1.0, 0.0, layerName);            
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpPaletteDocdUc));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.m_grpStrutturali = new System.Windows.Forms.GroupBox();
            this.tabCtrTools = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.ListBlocks = new System.Windows.Forms.ListBox();
            this.BlkPreview = new System.Windows.Forms.PictureBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnFolder = new System.Windows.Forms.Button();
            this.comboFolder = new System.Windows.Forms.ComboBox();
            this.m_btnVectorizeRaster = new System.Windows.Forms.Button();
            this.m_btnBlocchiStrutturali = new System.Windows.Forms.Button();
            this.m_grpStrutturali.SuspendLayout();
            this.tabCtrTools.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BlkPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // m_grpStrutturali
            // 
            this.m_grpStrutturali.Controls.Add(this.tabCtrTools);
            this.m_grpStrutturali.Controls.Add(this.m_btnVectorizeRaster);
            this.m_grpStrutturali.Controls.Add(this.m_btnBlocchiStrutturali);
            resources.ApplyResources(this.m_grpStrutturali, "m_grpStrutturali");
            this.m_grpStrutturali.Name = "m_grpStrutturali";
            this.m_grpStrutturali.TabStop = false;
            // 
            // tabCtrTools
            // 
            resources.ApplyResources(this.tabCtrTools, "tabCtrTools");
            this.tabCtrTools.Controls.Add(this.tabPage1);
            this.tabCtrTools.Name = "tabCtrTools";
            this.tabCtrTools.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.tableLayoutPanel1);
            this.tabPage1.Controls.Add(this.btnFolder);
            this.tabPage1.Controls.Add(this.comboFolder);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.ListBlocks, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.BlkPreview, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.btnAdd, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // ListBlocks
            // 
            resources.ApplyResources(this.ListBlocks, "ListBlocks");
            this.ListBlocks.FormattingEnabled = true;
            this.ListBlocks.Name = "ListBlocks";
            this.ListBlocks.SelectedIndexChanged += new System.EventHandler(this.ListBlocks_SelectedIndexChanged);
            // 
            // BlkPreview
            // 
            resources.ApplyResources(this.BlkPreview, "BlkPreview");
            this.BlkPreview.Name = "BlkPreview";
            this.BlkPreview.TabStop = false;
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnFolder
            // 
            resources.ApplyResources(this.btnFolder, "btnFolder");
            this.btnFolder.Name = "btnFolder";
            this.btnFolder.UseVisualStyleBackColor = true;
            this.btnFolder.Click += new System.EventHandler(this.btnFolder_Click);
            // 
            // comboFolder
            // 
            resources.ApplyResources(this.comboFolder, "comboFolder");
            this.comboFolder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboFolder.FormattingEnabled = true;
            this.comboFolder.Name = "comboFolder";
            this.comboFolder.SelectedIndexChanged += new System.EventHandler(this.comboFolder_SelectedIndexChanged);
            // 
            // m_btnVectorizeRaster
            // 
            resources.ApplyResources(this.m_btnVectorizeRaster, "m_btnVectorizeRaster");
            this.m_btnVectorizeRaster.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.m_btnVectorizeRaster.ForeColor = System.Drawing.Color.White;
            this.m_btnVectorizeRaster.Name = "m_btnVectorizeRaster";
            this.m_btnVectorizeRaster.UseVisualStyleBackColor = false;
            this.m_btnVectorizeRaster.Click += new System.EventHandler(this.m_btnVectorizeRaster_Click);
            // 
            // m_btnBlocchiStrutturali
            // 
            resources.ApplyResources(this.m_btnBlocchiStrutturali, "m_btnBlocchiStrutturali");
            this.m_btnBlocchiStrutturali.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.m_btnBlocchiStrutturali.ForeColor = System.Drawing.Color.White;
            this.m_btnBlocchiStrutturali.Name = "m_btnBlocchiStrutturali";
            this.m_btnBlocchiStrutturali.UseVisualStyleBackColor = false;
            this.m_btnBlocchiStrutturali.Click += new System.EventHandler(this.m_btnBlocchiStrutturali_Click);
            // 
            // AnpPaletteDocdUc
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_grpStrutturali);
            this.Name = "AnpPaletteDocdUc";
            this.m_grpStrutturali.ResumeLayout(false);
            this.tabCtrTools.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BlkPreview)).EndInit();
            this.ResumeLayout(false);

        }
    }

    /// <summary>
    /// ToString returns Text so the combo shows only the folder name, while Tag holds the full
    /// path.
    /// </summary>
    public class ComboDirItem
    {
        public string Text { get; set; }
        public object Tag { get; set; }

        public override string ToString()
        {
            return this.Text;
        }
    }
}
