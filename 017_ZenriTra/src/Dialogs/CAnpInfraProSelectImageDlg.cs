/*
 * Shows a modal dialog inside AutoCAD that lets the user pick one thermal photo near a hot spot in
 * the drawing, preview it with the Iron palette, and on OK classify that spot in the drawing. On
 * load it checks that the photo files listed in the drawing dictionary can be found, settling the
 * shared folder prefix CInfraPro.ForceImgPath that every later path is built from. It then runs
 * the hot-spot search and fills the thumbnail list from m_cListImage. As the selection or the
 * search radius changes, it keeps m_nCurSel, the preview picture and the info labels in step.
 * Closing with OK runs Classify, which labels the spot with text and a circle that carries the
 * chosen image record as extended data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Flir.Atlas.Image.Measurements;
using Flir.Atlas.Image.Rendering;
using ZenriTra.Class.InfraPro;
using Registry = Microsoft.Win32.Registry;
using RegistryKey = Microsoft.Win32.RegistryKey;
using AnpPromptMng = ZenriTra.AnpPromptMng;
using AnpLayerMng = ZenriTra.AnpLayerMng;
using ZenriTra.Class;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Exception = System.Exception;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.ApplicationServices;
using AcadDocument = Autodesk.AutoCAD.Interop.AcadDocument;

namespace ZenriTra.Dialogs
{
    public class CAnpInfraProSelectImageDlg : Form
    {
        /// <summary>
        /// Index of the chosen record in m_cListImage, or -1 when nothing is chosen. While it is
        /// -1, UpdateInfoFile, ShowCurImage and Classify return early and FormClosing refuses OK.
        /// </summary>
        public int m_nCurSel;

        #region "PRIVATE VARIABLES"

        /// <summary>
        /// Full paths (folder prefix plus file name) of the thumbnails that loaded, in list order.
        /// The same strings serve as the keys for cached thumbnails in m_cImgList.
        /// </summary>
        List<string> m_cImages = new List<string>();
        /// <summary>
        /// Distinct item indices drawn so far; once there are more than 1000, DrawItem empties the
        /// thumbnail cache.
        /// </summary>
        List<int> m_cVisibleItems = new List<int>();
        /// <summary>
        /// Image records from the hot-spot search, each a semicolon-separated string whose third
        /// field (index 2) is the file name relative to CInfraPro.ForceImgPath; IdentifyHotSpot
        /// replaces the list by reference.
        /// </summary>
        public List<string> m_cListImage = new List<string>();
        /// <summary>
        /// Circle that marks the current hot spot, or ObjectId.Null when there is none; its
        /// INFRAPRO/IMAGE extended data holds a record in the same format as m_cListImage.
        /// </summary>
        ObjectId m_cCircleId = ObjectId.Null;
        /// <summary>
        /// Set only by the OK button, so FormClosing can tell OK apart from Cancel or the close
        /// box.
        /// </summary>
        private Boolean m_bOk;
        /// <summary>
        /// True while the constructor runs, so the spin box's ValueChanged handler does not start a
        /// search before the form has loaded.
        /// </summary>
        private Boolean m_bInit;
        /// <summary>
        /// Hot spot location in the drawing; the displayed distances are measured from it, and
        /// Classify places its label 0.8 units up and to the right of it.
        /// </summary>
        private Point3d m_cPointPlot;
        #endregion
        #region "PUBLIC METHODS"

        /// <summary>
        /// Select Image Form Constructor
        /// </summary>
        public CAnpInfraProSelectImageDlg(List<string> cListImage, Point3d cPointPlot, ObjectId cCircleId)
        {
            InitializeComponent();
            // Assigning the spin box value below raises ValueChanged, so this flag makes that
            // handler return early until construction is done.
            m_bInit = true;
            m_ListThumb.OwnerDraw = true;
            m_cListImage = cListImage;
            m_nCurSel = -1;
            m_cPointPlot = cPointPlot;
            m_cCircleId = cCircleId;
            // Restores the last radius saved by m_cDistance_ValueChanged, or 10 when none is
            // saved; the stored value must lie in the spin box range 1..1000, because
            // NumericUpDown throws on out-of-range values.
            RegistryKey cKey = Registry.CurrentUser.CreateSubKey("Software\\Melbelix Group\\Norrimex018");
            if (cKey != null)
            {
                m_cDistance.Value = Convert.ToInt32(cKey.GetValue("Distance", 10));
            }

            m_bInit = false;
        }
        #endregion

        #region "PRIVATE METHODS"

        /// <summary>
        /// The folder check runs first, and if no photo can be located the dialog closes before it
        /// is shown. Otherwise it fills the list, preview and labels, then runs the hot-spot search
        /// as if the hidden Select HotSpot button had been pressed.
        /// </summary>
        private void CAnpInfraProSelectImageDlg_Load(object sender, EventArgs e)
        {
            if (CheckForImage())
            {
                ProcessFolder();
                ShowCurImage();
                UpdateInfoFile();
                m_btnSelHotSpot_Click(null, null);
            }
            else
                Close();

        }

        /// <summary>
        /// Walks dictionary entries IRPHOTO1..IRPHOTOn, with n taken from IRPHOTOCOUNT, and checks
        /// that each listed file exists under CInfraPro.ForceImgPath; missing or empty entries are
        /// skipped. For example, a count of "3" checks IRPHOTO1, IRPHOTO2 and IRPHOTO3. It returns
        /// false, clearing the prefix, when the count entry is missing, the user cancels the folder
        /// prompt, or the file is still not found after the prompt.
        /// </summary>
        Boolean CheckForImage()
        {
            String csImageCount = String.Empty;
            if (!AnpPromptMng.ReadFromDbDictionary("IRPHOTOCOUNT", ref csImageCount))
                return false;
            // A count that is not numeric throws here, and this method does not catch it.
            Int32 nImageCount = Convert.ToInt32(csImageCount);
            for (int i = 1; i <= nImageCount; i++)
            {
                String csFieldList = String.Empty;
                if (!AnpPromptMng.ReadFromDbDictionary("IRPHOTO" + i.ToString(), ref csFieldList) || String.IsNullOrEmpty(csFieldList))
                    continue;
                String[] cListInfo = csFieldList.Split(';');
                // Field index 2 is the file name; a record with fewer than three fields throws
                // IndexOutOfRangeException.
                String csImagePath = cListInfo[2];
                csImagePath = CInfraPro.ForceImgPath + csImagePath;
                if (!System.IO.File.Exists(csImagePath))
                {
                    // Falls back to the drawing's own folder; if the file is found there, that
                    // folder becomes the prefix for every later record and for the rest of the
                    // dialog.
                    csImagePath = AnpPromptMng.GetDwgPath() + cListInfo[2];
                    if (System.IO.File.Exists(csImagePath))
                        CInfraPro.ForceImgPath = AnpPromptMng.GetDwgPath();
                    else
                    {
                        String csFolder = String.Empty;
                        MessageBox.Show("Select the images project folder.");
                        // After the prompt, the path is rebuilt from CInfraPro.ForceImgPath, not
                        // from csFolder.
                        if (!CInfraPro.GetImagesPath(ref csFolder, true))
                        {
                            CInfraPro.ForceImgPath = String.Empty;
                            MessageBox.Show("Invalid selection, unable to continue.");
                            return false;
                        }
                        csImagePath = cListInfo[2];
                        csImagePath = CInfraPro.ForceImgPath + csImagePath;
                        if (!System.IO.File.Exists(csImagePath))
                        {
                            CInfraPro.ForceImgPath = String.Empty;
                            MessageBox.Show("Image " + csImagePath + " not found, unable to continue.");
                            return false;
                        }
                        // Brings the dialog back to the front after the folder prompt and the
                        // message boxes.
                        Focus();
                        csImagePath = CInfraPro.ForceImgPath + cListInfo[2];
                        if (!ExistImagePath(csImagePath)) continue;
                    }
                }
            }
            return true;
        }

        Boolean ExistImagePath(String csImage)
        {
            if (System.IO.File.Exists(csImage))
                return true;
            return false;
        }

        /// <summary>
        /// Rebuilds the thumbnails from m_cListImage. Each record's file is opened with the thermal
        /// image library, rendered with the Iron palette at 96x96, and added in order; the item's
        /// Tag keeps the raw record so a selection can be mapped back into m_cListImage. Records
        /// whose file fails to open or render are skipped without a message, so thumbnail indices
        /// count only the files that loaded. If the file stored on the circle is in the list, that
        /// item ends up selected.
        /// </summary>
        private void ProcessFolder()
        {

            Cursor.Current = Cursors.WaitCursor;
            m_ListThumb.Items.Clear();
            m_cImages.Clear();
            // The old image list is replaced by a new one with larger thumbnails than the 64x64
            // set at design time, and LargeImageList is pointed at the new list.
            m_cImgList.Dispose();
            m_cVisibleItems.Clear();
            m_cImgList.Images.Clear();
            m_ListThumb.Invalidate();
            m_cImgList = new ImageList();
            m_cImgList.ImageSize = new Size(96, 96);
            m_cImgList.ColorDepth = ColorDepth.Depth24Bit;
            m_ListThumb.LargeImageList = m_cImgList;

            Int32 nIndex = 0;

            String csImageSelected = String.Empty;

            if (m_cCircleId != ObjectId.Null)
            {
                // The circle's extended data uses the same record format, so its third field is
                // the file name chosen before. Further down only file names are compared, so a
                // different folder prefix does not prevent a match.
                Program.AnpDocument.Database.GetXData(m_cCircleId, "INFRAPRO", "IMAGE", out csImageSelected);
                csImageSelected = csImageSelected.Split(';')[2];
            }

            foreach (String csImage in m_cListImage)
            {
                try
                {
                    String[] cImageInfo = csImage.Split(';');
                    String temp = cImageInfo[0];
                    temp = cImageInfo[1];
                    String csImageFile = cImageInfo[2];

                    csImageFile = CInfraPro.ForceImgPath + csImageFile;

                    Flir.Atlas.Image.ThermalImageFile cFLIRIR = new Flir.Atlas.Image.ThermalImageFile(csImageFile);
                    cFLIRIR.Palette = Flir.Atlas.Image.Palettes.PaletteManager.Palettes.Find(
                                          foo => foo.Name == "Iron");

                    // Each successful Add appends at position nIndex, because nIndex is
                    // incremented only after the whole record has succeeded.
                    m_cImgList.Images.Add(CInfraPro.Image(cFLIRIR));
                    cFLIRIR.Close();
                    cFLIRIR.Dispose();

                    ListViewItem cItem = new ListViewItem(Path.GetFileNameWithoutExtension(csImageFile));
                    cItem.ImageIndex = nIndex;
                    cItem.Tag = csImage;
                    m_ListThumb.Items.Add(cItem);

                    m_cImages.Add(csImageFile);

                    // Example: a stored field "IR_0012.jpg" matches the record "x;y;IR_0012.jpg"
                    // whatever the current folder prefix is.
                    if (Path.GetFileName(csImageFile) == Path.GetFileName(csImageSelected))
                        m_nCurSel = nIndex;
                    nIndex++;
                    
                }
                catch (Exception)
                {
                }
            }

            // Selecting the item raises ItemSelectionChanged, which recomputes m_nCurSel from the
            // item's Tag and refreshes the preview and labels.
            if (m_nCurSel != -1)
                m_ListThumb.Items[m_nCurSel].Selected = true;


            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// OK only records the intent; FormClosing checks that an image is chosen and can cancel
        /// the close.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            m_bOk = true;
            Close();
        }

        /// <summary>
        /// m_bOk stays false, so FormClosing neither classifies nor opens another dialog.
        /// </summary>
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }


        /// <summary>
        /// Renders the thumbnail for m_cImages[index] and adds it to the image list keyed by its
        /// full path, so DrawItem finds it again with ContainsKey. On error it shows the stack
        /// trace and leaves the list unchanged.
        /// </summary>
        private void loadImage(Int32 index)
        {
            try
            {
                Flir.Atlas.Image.ThermalImageFile cFLIRIR = new Flir.Atlas.Image.ThermalImageFile(m_cImages[index]);
                cFLIRIR.Palette = Flir.Atlas.Image.Palettes.PaletteManager.Palettes.Find(
                									foo => foo.Name == "Iron");
                m_cImgList.Images.Add(m_cImages[index], CInfraPro.Image(cFLIRIR));
                cFLIRIR.Close();
                cFLIRIR.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace);
            }
        }


        /// <summary>
        /// Reads an EXIF GPS value made of three unsigned rationals (degrees, minutes, seconds),
        /// each a 32-bit numerator followed by a denominator in machine byte order, and folds them
        /// into decimal degrees. Example: 45/1, 30/1, 36/1 gives 45 + 30/60 + 36/3600 = 45.51.
        /// Value needs at least 24 bytes, and a zero denominator yields infinity or NaN instead of
        /// throwing.
        /// </summary>
        private static double ExifGpsToDouble(PropertyItem propItem)
        {
            UInt32 degreesNumerator = BitConverter.ToUInt32(propItem.Value, 0);
            UInt32 degreesDenominator = BitConverter.ToUInt32(propItem.Value, 4);
            double degrees = degreesNumerator / (double)degreesDenominator;

            UInt32 minutesNumerator = BitConverter.ToUInt32(propItem.Value, 8);
            UInt32 minutesDenominator = BitConverter.ToUInt32(propItem.Value, 12);
            double minutes = minutesNumerator / (double)minutesDenominator;

            UInt32 secondsNumerator = BitConverter.ToUInt32(propItem.Value, 16);
            UInt32 secondsDenominator = BitConverter.ToUInt32(propItem.Value, 20);
            double seconds = secondsNumerator / (double)secondsDenominator;

            double result = degrees + minutes / 60.0 + seconds / 3600.0;
            return result;
        }

        /// <summary>
        /// Asks CIPReportMngr.GetInfoFile to fill the name, radius, X/Y and latitude/longitude for
        /// the chosen record relative to m_cPointPlot, then writes them to the four labels. X, Y
        /// and the radius get two decimals (radius 3.456 shows "3.46 m"), and latitude and
        /// longitude get six. With nothing selected, the old label text stays.
        /// </summary>
        void UpdateInfoFile()
        {
            if (m_nCurSel == -1)
                return;
            Double X = 0.0;
            Double Y = 0.0;
            Double Long = 0.0;
            Double Lat = 0.0;
            Double dRadius = 0.0;
            String csImage = String.Empty;
            CIPReportMngr.GetInfoFile(CInfraPro.ForceImgPath, m_cListImage[m_nCurSel], m_cPointPlot, ref csImage, ref dRadius, ref X, ref Y, ref Lat, ref Long);
            m_lblImageName.Text = "Image name: " + csImage;
            m_lblDistance.Text = "Distance from Hot Spot: " + dRadius.ToString("F02") + " m";
            m_lblCoordinate.Text = "Coordinate: X " + X.ToString("F02") + " Y " + Y.ToString("F02");
            m_lblCoordWgs.Text = "Coordinate WGS Lat.: " + Lat.ToString("F06") + " Long.: " + Long.ToString("F06");
        }

        /// <summary>
        /// Owner-draw hook that loads a thumbnail only when its path key is missing from the image
        /// list, then lets the list view paint the item itself. Indices beyond m_cImages are
        /// ignored. After more than 1000 distinct indices have been drawn, it empties the cache and
        /// repaints, so thumbnails reload as they come into view.
        /// </summary>
        private void m_ListThumb_DrawItem(object sender, DrawListViewItemEventArgs e)
        {

            try
            {
                if (m_cImages.Count == 0)
                    return;
                if (e.ItemIndex > m_cImages.Count - 1)
                    return;

                if (!m_cImgList.Images.ContainsKey(m_cImages[e.ItemIndex]))
                {
                    loadImage(e.ItemIndex);
                    // The image just added under its key sits at the last index of the list.
                    e.Item.ImageIndex = m_cImgList.Images.Count - 1;
                }
                // DrawDefault hands the painting back to the control, so owner draw serves only
                // for the lazy loading.
                e.DrawDefault = true;

                if (!m_cVisibleItems.Contains(e.ItemIndex))
                    m_cVisibleItems.Add(e.ItemIndex);

                if (m_cVisibleItems.Count > 1000)
                {
                    m_cVisibleItems.Clear();
                    m_cImgList.Images.Clear();
                    m_ListThumb.Invalidate();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace);
            }
        }

        private void m_ListThumb_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Encodes the image as JPEG in memory and returns the encoded bytes.
        /// </summary>
        public byte[] ImageToByteArray(System.Drawing.Image imageIn)
        {
            MemoryStream ms = new MemoryStream();
            imageIn.Save(ms, ImageFormat.Jpeg);
            return ms.ToArray();
        }

        /// <summary>
        /// Renders the chosen record's file with the Iron palette into the large preview box. The
        /// finally block closes the file whether rendering succeeds or fails, and any error shows a
        /// generic message; with nothing selected the preview stays as it was.
        /// </summary>
        public void ShowCurImage()
        {
            Flir.Atlas.Image.ThermalImageFile cFLIRIR = null;
            try
            {
                if (m_nCurSel == -1)
                    return;
                String csImage = m_cListImage[m_nCurSel].Split(';')[2];
                csImage = CInfraPro.ForceImgPath + csImage;
                cFLIRIR = new Flir.Atlas.Image.ThermalImageFile(csImage);
                cFLIRIR.Palette = Flir.Atlas.Image.Palettes.PaletteManager.Palettes.Find(
                                    foo => foo.Name == "Iron");
                m_pctImage.Image = CInfraPro.Image(cFLIRIR);
            }
            catch (Exception ex)
            {
                MessageBox.Show("InfraPro: error on show current image.");
            }
            finally
            {
                if (cFLIRIR != null)
                {
                    cFLIRIR.Close();
                    cFLIRIR.Dispose();
                }
            }
        }

        /// <summary>
        /// Maps the selected item back to its record through the Tag, so m_nCurSel indexes
        /// m_cListImage even when some thumbnails failed to load. Deselection events, which leave
        /// no selected index, keep the current choice.
        /// </summary>
        private void m_ListThumb_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (m_ListThumb.SelectedIndices.Count > 0)
            {
                m_nCurSel = m_cListImage.IndexOf((String)m_ListThumb.SelectedItems[0].Tag);
                ShowCurImage();
                UpdateInfoFile();
            }
        }

        /// <summary>
        /// On OK with no image chosen, the close is cancelled and m_bOk is reset, so a later Cancel
        /// closes normally. Otherwise Classify runs, this dialog is hidden, and a new instance with
        /// an empty list, the origin point and no circle is shown modally through AutoCAD. That
        /// call blocks until the new dialog closes, so this one finishes closing only afterwards.
        /// </summary>
        private void CAnpInfraProSelectImageDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_bOk)
            {
                if (m_nCurSel == -1)
                {
                    MessageBox.Show("Select one image to continue");
                    e.Cancel = true;
                    m_bOk = false;
                    return;
                }

                Classify();
                Visible = false;
                Application.ShowModalDialog(new CAnpInfraProSelectImageDlg(new List<string>(), new Point3d(0,0,0), ObjectId.Null));
            }
        }

        /// <summary>
        /// Reruns the hot-spot search with the new radius, passing the radius plus 20 as the last
        /// argument (a radius of 10 passes 30) and true where the button handler passes false. The
        /// search may replace the circle, the record list and the point by reference. On success
        /// the list, preview and labels are rebuilt and the radius is saved for the next dialog; on
        /// failure nothing is refreshed or saved.
        /// </summary>
        private void m_cDistance_ValueChanged(object sender, EventArgs e)
        {
            if (m_bInit)
                return;
            String csError = String.Empty;
            if (AnpPromptMng.IdentifyHotSpot(Convert.ToDouble(m_cDistance.Value), ref csError, ref m_cCircleId, ref m_cListImage, ref m_cPointPlot,
                true, CInfraPro.ForceImgPath, Convert.ToDouble(m_cDistance.Value)+20))
            {
                // ProcessFolder overrides this 0 when the circle's stored file is among the new
                // records.
                m_nCurSel = 0;
                ProcessFolder();
                ShowCurImage();
                UpdateInfoFile();
                RegistryKey cKey = Registry.CurrentUser.CreateSubKey("Software\\Melbelix Group\\Norrimex018");
                if (cKey == null)
                    return;
                cKey.SetValue("Distance", m_cDistance.Value);
            }
        }


        void Classify()
        {
            if (m_nCurSel == -1) return;
            String[] cImageInfo = m_cListImage[m_nCurSel].Split(';');
            String csImage = CInfraPro.ForceImgPath + cImageInfo[2];
            if (String.IsNullOrEmpty(csImage))
            {
                MessageBox.Show("First, select a point");
                return;
            }
            CAnpInfraProClassifyHotSpotDlg cDlg = new CAnpInfraProClassifyHotSpotDlg(csImage);
            if (cDlg.ShowDialog() != DialogResult.OK)
                return;
            // The file is opened so the saved points can be added as spot measurements.
            Flir.Atlas.Image.ThermalImageFile cThermalImg = new Flir.Atlas.Image.ThermalImageFile();
            cThermalImg.Open(csImage);
            cThermalImg.Palette = Flir.Atlas.Image.Palettes.PaletteManager.Palettes.Find(
                                        foo => foo.Name == "Iron");

            // Load Last Measur
            List<Point> cMeasurePoint = null;
            List<Rectangle> cMeasureRect = null;
            if (CIPReportMngr.LoadMeasure(csImage, ref cMeasurePoint, ref cMeasureRect))
            {
                foreach (Point cPoint in cMeasurePoint)
                    cThermalImg.Measurements.Add(cPoint);

                if (cThermalImg.Measurements.MeasurementSpots.Count()>0)
                {
                    Double dHotSpot = cThermalImg.Measurements.MeasurementSpots[0].Value.Value;

                    // Crate Anomaly Layer
                    String csLayer = "INFRAPRO_ANOMALY";
                    ObjectId cPolyId = new ObjectId();
                    AnpLayerMng.Create(csLayer, out cPolyId);
                    List<Entity> CEntities = new List<Entity>();
                    List<AcadEntity> cList = new List<AcadEntity>();

                    // Example: a hot spot at (100, 50) puts the label at (100.8, 50.8, 0). The
                    // same position serves as the test for an existing label, so classifying the
                    // same spot again updates the label in place instead of adding a second one.
                    Point3d cPositionTemp = new Point3d(m_cPointPlot.X + 0.8, m_cPointPlot.Y + 0.8, 0);
                    DBObject cEntTemp = null;

                    if (!AnpPromptMng.ExistEntityAtPosition("TEXT,MTEXT", cPositionTemp))
                    {
                        RegistryKey cKey = Registry.CurrentUser.CreateSubKey("Software\\Melbelix Group\\Norrimex018");
                        Double dHeight = 0.3;
                        if (cKey != null)
                            dHeight = Convert.ToDouble(cKey.GetValue("TextHeight", dHeight));
                        string csClassification = String.Empty;
                        if (AnpPromptMng.ReadFromDbDictionary(Path.GetFileName(csImage) + "_CLASS", ref csClassification))
                        {
                            AnpPromptMng.AddText(csClassification, cPositionTemp, dHeight, csLayer, ref CEntities);
                            AnpPromptMng.AddEntitiesToDatabase(CEntities, ref cList);
                        }

                        // Draw Circle
                        AcadCircle cCircle = AnpPromptMng.DrawCircle(m_cPointPlot, 0.3);
                        // The COM circle's ObjectID is converted to a managed ObjectId so its
                        // extended data can be written through the database API.
                        m_cCircleId = new ObjectId(new IntPtr(cCircle.ObjectID));
                        Program.AnpDocument.Database.SetXData(m_cCircleId, "INFRAPRO", "IMAGE", m_cListImage[m_nCurSel]);
                    }
                    else
                    {
                        // Changing the database from a form needs the document locked, and the
                        // edit persists only if the transaction is committed.
                        if (AnpPromptMng.GetEntityAtPoint("TEXT,MTEXT", cPositionTemp, ref cEntTemp))
                        {
                            string csClassification = String.Empty;
                            AnpPromptMng.ReadFromDbDictionary(Path.GetFileName(csImage) + "_CLASS", ref csClassification);
                            using (Program.AnpDocument.ActiveDocument.LockDocument())
                            {
                                using (Transaction cTransaction = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                                {
                                    try
                                    {
                                        DBText cDBText = cEntTemp as DBText;
                                        cDBText = cTransaction.GetObject(cDBText.ObjectId, OpenMode.ForWrite) as DBText;
                                        if (cDBText == null)
                                            return;
                                        cDBText.TextString = csClassification;
                                        cTransaction.Commit();
                                        // After the text update, the circle found at the label
                                        // position becomes the current circle; these returns skip
                                        // the Regen below.
                                        AnpPromptMng.GetEntityAtPoint("CIRCLE", cPositionTemp, ref cEntTemp);
                                        if (cEntTemp != null)
                                            m_cCircleId = cEntTemp.ObjectId;
                                        return;
                                    }
                                    catch (Exception ex)
                                    {
                                        Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                                        return;
                                    }
                                }
                            }

                        }
                    }
                    // Regenerates the display so the new text and circle appear.
                    AnpPromptMng.Regen();
                }
            }
            if (cThermalImg != null)
            {
                cThermalImg.Close();
                cThermalImg.Dispose();
            }

        }

        /// <summary>
        /// Runs the hot-spot search with the current radius and closes the dialog if it fails. If a
        /// circle already sits on the returned point, it becomes the current circle. Otherwise the
        /// user is prompted on the command line for Zone, Row, Col and Pos, each saved to the
        /// drawing dictionary as CUR_ZONE, CUR_ROW, CUR_COL or CUR_POS. Cancelling a prompt deletes
        /// the keys written before it in this sequence and closes the dialog.
        /// </summary>
        private void m_btnSelHotSpot_Click(object sender, EventArgs e)
        {
            String csError = String.Empty;
            if (AnpPromptMng.IdentifyHotSpot(Convert.ToDouble(m_cDistance.Value), ref csError, ref m_cCircleId, ref m_cListImage, ref m_cPointPlot,
                false, CInfraPro.ForceImgPath, Convert.ToDouble(m_cDistance.Value)+20))
            {
                DBObject cEntTemp = null;
                if (AnpPromptMng.GetEntityAtPoint("CIRCLE", m_cPointPlot, ref cEntTemp) && cEntTemp != null)
                {
                    m_cCircleId = cEntTemp.ObjectId;
                }
                else
                {
                    // Solicita Informacao de Zona, Linha e Coluna, caso seja necessario criar o objeto
                    Document cDoc = Application.DocumentManager.MdiActiveDocument;
                    PromptStringOptions cStrOpts = new PromptStringOptions("\nEnter the Zone: ");
                    cStrOpts.AllowSpaces = true;
                    PromptResult cPrmRes = cDoc.Editor.GetString(cStrOpts);
                    if (cPrmRes.Status == PromptStatus.OK)
                        AnpPromptMng.WriteToDbDictionary("CUR_ZONE", cPrmRes.StringResult);
                    else
                    {
                        Close();
                        return;
                    }

                    cStrOpts = new PromptStringOptions("\nEnter the Row: ");
                    cStrOpts.AllowSpaces = true;
                    cPrmRes = cDoc.Editor.GetString(cStrOpts);
                    if (cPrmRes.Status == PromptStatus.OK)
                        AnpPromptMng.WriteToDbDictionary("CUR_ROW", cPrmRes.StringResult);
                    else
                    {
                        AnpPromptMng.DeleteFromDbDictionary("CUR_ZONE");
                        Close();
                        return;
                    }

                    cStrOpts = new PromptStringOptions("\nEnter the Col: ");
                    cStrOpts.AllowSpaces = true;
                    cPrmRes = cDoc.Editor.GetString(cStrOpts);
                    if (cPrmRes.Status == PromptStatus.OK)
                        AnpPromptMng.WriteToDbDictionary("CUR_COL", cPrmRes.StringResult);
                    else
                    {
                        AnpPromptMng.DeleteFromDbDictionary("CUR_ROW");
                        AnpPromptMng.DeleteFromDbDictionary("CUR_ZONE");
                        Close();
                        return;
                    }

                    cStrOpts = new PromptStringOptions("\nEnter the Pos: ");
                    cStrOpts.AllowSpaces = true;
                    cPrmRes = cDoc.Editor.GetString(cStrOpts);
                    if (cPrmRes.Status == PromptStatus.OK)
                        AnpPromptMng.WriteToDbDictionary("CUR_POS", cPrmRes.StringResult);
                    else
                    {
                        AnpPromptMng.DeleteFromDbDictionary("CUR_COL");
                        AnpPromptMng.DeleteFromDbDictionary("CUR_ROW");
                        AnpPromptMng.DeleteFromDbDictionary("CUR_ZONE");
                        Close();
                        return;
                    }

                    m_nCurSel = 0;
                }
                // When m_nCurSel is 0, ProcessFolder selects the first thumbnail unless a stored
                // match overrides it, and that selection refreshes the preview and labels.
                ProcessFolder();
            }
            else
                Close();

        }
    #endregion

        #region "DESIGNER"

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label m_lblOutFolder;
        private System.Windows.Forms.PictureBox m_pctImage;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.ListView m_ListThumb;
        private System.Windows.Forms.ColumnHeader ColImage;
        private System.Windows.Forms.ImageList m_cImgList;
        private System.Windows.Forms.Label labelMin;
        private System.Windows.Forms.Label labelMax;
        private System.Windows.Forms.PictureBox m_pctBoxScale;
        private System.Windows.Forms.Label m_lblDistance;
        private System.Windows.Forms.Label m_lblCoordinate;
        private System.Windows.Forms.Label m_lblCoordWgs;
        private System.Windows.Forms.Label m_lblImageName;
        private System.Windows.Forms.Label m_lblTemp;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown m_cDistance;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button m_btnSelHotSpot;

        /// <summary>
        /// Disposes the components held in the container when disposing, then the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a fixed-size dark dialog: the thumbnail list across the top, the preview at
        /// bottom left, and the info labels and radius spin box (1..1000, default 10) beside it. OK
        /// and Cancel sit at bottom right, while the Select HotSpot button, temperature label and
        /// scale box are hidden. It also wires the click, draw, selection, value-changed, Load and
        /// FormClosing handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_lblOutFolder = new System.Windows.Forms.Label();
            this.m_pctImage = new System.Windows.Forms.PictureBox();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_ListThumb = new System.Windows.Forms.ListView();
            this.ColImage = new System.Windows.Forms.ColumnHeader();
            this.m_cImgList = new System.Windows.Forms.ImageList(this.components);
            this.labelMin = new System.Windows.Forms.Label();
            this.labelMax = new System.Windows.Forms.Label();
            this.m_pctBoxScale = new System.Windows.Forms.PictureBox();
            this.m_lblDistance = new System.Windows.Forms.Label();
            this.m_lblCoordinate = new System.Windows.Forms.Label();
            this.m_lblCoordWgs = new System.Windows.Forms.Label();
            this.m_lblImageName = new System.Windows.Forms.Label();
            this.m_lblTemp = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.m_cDistance = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.m_btnSelHotSpot = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_pctImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pctBoxScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cDistance)).BeginInit();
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
            // m_pctImage
            // 
            this.m_pctImage.Location = new System.Drawing.Point(12, 365);
            this.m_pctImage.Name = "m_pctImage";
            this.m_pctImage.Size = new System.Drawing.Size(426, 320);
            this.m_pctImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_pctImage.TabIndex = 55;
            this.m_pctImage.TabStop = false;
            // 
            // m_btnOk
            // 
            this.m_btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnOk.Location = new System.Drawing.Point(840, 694);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.TabIndex = 56;
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnCancel.Location = new System.Drawing.Point(921, 694);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.TabIndex = 57;
            this.m_btnCancel.Text = "Cancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_ListThumb
            // 
            this.m_ListThumb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ListThumb.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ColImage});
            this.m_ListThumb.Location = new System.Drawing.Point(0, 0);
            this.m_ListThumb.MultiSelect = false;
            this.m_ListThumb.Name = "m_ListThumb";
            this.m_ListThumb.OwnerDraw = true;
            this.m_ListThumb.Size = new System.Drawing.Size(1008, 359);
            this.m_ListThumb.TabIndex = 58;
            this.m_ListThumb.UseCompatibleStateImageBehavior = false;
            this.m_ListThumb.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.m_ListThumb_DrawItem);
            this.m_ListThumb.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.m_ListThumb_ItemSelectionChanged);
            this.m_ListThumb.SelectedIndexChanged += new System.EventHandler(this.m_ListThumb_SelectedIndexChanged);
            // 
            // ColImage
            // 
            this.ColImage.Width = 800;
            // 
            // m_cImgList
            // 
            this.m_cImgList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.m_cImgList.ImageSize = new System.Drawing.Size(64, 64);
            this.m_cImgList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // labelMin
            // 
            this.labelMin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelMin.AutoSize = true;
            this.labelMin.ForeColor = System.Drawing.Color.White;
            this.labelMin.Location = new System.Drawing.Point(893, 478);
            this.labelMin.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelMin.Name = "labelMin";
            this.labelMin.Size = new System.Drawing.Size(43, 13);
            this.labelMin.TabIndex = 72;
            this.labelMin.Text = "777777";
            this.labelMin.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.labelMin.Visible = false;
            // 
            // labelMax
            // 
            this.labelMax.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.labelMax.AutoSize = true;
            this.labelMax.ForeColor = System.Drawing.Color.White;
            this.labelMax.Location = new System.Drawing.Point(893, 418);
            this.labelMax.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelMax.Name = "labelMax";
            this.labelMax.Size = new System.Drawing.Size(43, 13);
            this.labelMax.TabIndex = 71;
            this.labelMax.Text = "777777";
            this.labelMax.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.labelMax.Visible = false;
            // 
            // m_pctBoxScale
            // 
            this.m_pctBoxScale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_pctBoxScale.BackColor = System.Drawing.Color.White;
            this.m_pctBoxScale.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_pctBoxScale.Location = new System.Drawing.Point(896, 431);
            this.m_pctBoxScale.Margin = new System.Windows.Forms.Padding(0);
            this.m_pctBoxScale.Name = "m_pctBoxScale";
            this.m_pctBoxScale.Size = new System.Drawing.Size(30, 47);
            this.m_pctBoxScale.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_pctBoxScale.TabIndex = 70;
            this.m_pctBoxScale.TabStop = false;
            this.m_pctBoxScale.Visible = false;
            // 
            // m_lblDistance
            // 
            this.m_lblDistance.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_lblDistance.AutoSize = true;
            this.m_lblDistance.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblDistance.ForeColor = System.Drawing.Color.White;
            this.m_lblDistance.Location = new System.Drawing.Point(453, 438);
            this.m_lblDistance.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.m_lblDistance.Name = "m_lblDistance";
            this.m_lblDistance.Size = new System.Drawing.Size(170, 20);
            this.m_lblDistance.TabIndex = 73;
            this.m_lblDistance.Text = "Distance from hot spot";
            this.m_lblDistance.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_lblCoordinate
            // 
            this.m_lblCoordinate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_lblCoordinate.AutoSize = true;
            this.m_lblCoordinate.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblCoordinate.ForeColor = System.Drawing.Color.White;
            this.m_lblCoordinate.Location = new System.Drawing.Point(453, 458);
            this.m_lblCoordinate.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.m_lblCoordinate.Name = "m_lblCoordinate";
            this.m_lblCoordinate.Size = new System.Drawing.Size(91, 20);
            this.m_lblCoordinate.TabIndex = 74;
            this.m_lblCoordinate.Text = "Coordinate:";
            this.m_lblCoordinate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_lblCoordWgs
            // 
            this.m_lblCoordWgs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_lblCoordWgs.AutoSize = true;
            this.m_lblCoordWgs.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblCoordWgs.ForeColor = System.Drawing.Color.White;
            this.m_lblCoordWgs.Location = new System.Drawing.Point(451, 478);
            this.m_lblCoordWgs.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.m_lblCoordWgs.Name = "m_lblCoordWgs";
            this.m_lblCoordWgs.Size = new System.Drawing.Size(91, 20);
            this.m_lblCoordWgs.TabIndex = 75;
            this.m_lblCoordWgs.Text = "Coordinate:";
            this.m_lblCoordWgs.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_lblImageName
            // 
            this.m_lblImageName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_lblImageName.AutoSize = true;
            this.m_lblImageName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblImageName.ForeColor = System.Drawing.Color.White;
            this.m_lblImageName.Location = new System.Drawing.Point(452, 418);
            this.m_lblImageName.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.m_lblImageName.Name = "m_lblImageName";
            this.m_lblImageName.Size = new System.Drawing.Size(102, 20);
            this.m_lblImageName.TabIndex = 76;
            this.m_lblImageName.Text = "Image name:";
            this.m_lblImageName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_lblTemp
            // 
            this.m_lblTemp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_lblTemp.AutoSize = true;
            this.m_lblTemp.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblTemp.ForeColor = System.Drawing.Color.White;
            this.m_lblTemp.Location = new System.Drawing.Point(892, 491);
            this.m_lblTemp.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.m_lblTemp.Name = "m_lblTemp";
            this.m_lblTemp.Size = new System.Drawing.Size(104, 20);
            this.m_lblTemp.TabIndex = 77;
            this.m_lblTemp.Text = "Temperature:";
            this.m_lblTemp.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_lblTemp.Visible = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.label5.Location = new System.Drawing.Point(666, 368);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(22, 20);
            this.label5.TabIndex = 80;
            this.label5.Text = "m";
            // 
            // m_cDistance
            // 
            this.m_cDistance.Location = new System.Drawing.Point(617, 368);
            this.m_cDistance.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_cDistance.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_cDistance.Name = "m_cDistance";
            this.m_cDistance.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_cDistance.Size = new System.Drawing.Size(43, 20);
            this.m_cDistance.TabIndex = 79;
            this.m_cDistance.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_cDistance.ValueChanged += new System.EventHandler(this.m_cDistance_ValueChanged);
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.label3.Location = new System.Drawing.Point(453, 365);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(158, 24);
            this.label3.TabIndex = 78;
            this.label3.Text = "Radius:";
            // 
            // m_btnSelHotSpot
            // 
            this.m_btnSelHotSpot.Location = new System.Drawing.Point(856, 365);
            this.m_btnSelHotSpot.Name = "m_btnSelHotSpot";
            this.m_btnSelHotSpot.Size = new System.Drawing.Size(115, 23);
            this.m_btnSelHotSpot.TabIndex = 81;
            this.m_btnSelHotSpot.Text = "Select HotSpot";
            this.m_btnSelHotSpot.UseVisualStyleBackColor = true;
            this.m_btnSelHotSpot.Visible = false;
            this.m_btnSelHotSpot.Click += new System.EventHandler(this.m_btnSelHotSpot_Click);
            // 
            // CAnpInfraProSelectImageDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.ClientSize = new System.Drawing.Size(1008, 729);
            this.Controls.Add(this.m_btnSelHotSpot);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.m_cDistance);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_lblTemp);
            this.Controls.Add(this.m_lblImageName);
            this.Controls.Add(this.m_lblCoordWgs);
            this.Controls.Add(this.m_lblCoordinate);
            this.Controls.Add(this.m_lblDistance);
            this.Controls.Add(this.labelMin);
            this.Controls.Add(this.labelMax);
            this.Controls.Add(this.m_pctBoxScale);
            this.Controls.Add(this.m_ListThumb);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_pctImage);
            this.Controls.Add(this.m_lblOutFolder);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CAnpInfraProSelectImageDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "InfraPro Select Image";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CAnpInfraProSelectImageDlg_FormClosing);
            this.Load += new System.EventHandler(this.CAnpInfraProSelectImageDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_pctImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pctBoxScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cDistance)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
