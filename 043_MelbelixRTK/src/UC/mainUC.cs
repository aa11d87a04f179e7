/*
 * Collects rover and base GNSS input files into two observable collections bound to grids, lets
 * the user pick a processing mode from a drop-down, and runs a GnssProcessing job asynchronously.
 * Progress messages build up in one shared StringBuilder, which is copied into the console box on
 * the UI thread. On success, the solution points go as text to the data tab and onto the map's
 * vector layer: per-epoch coloured dots joined by a polyline, or, in base and static modes, an
 * averaged point inside a circle. Changing the mode clears both file lists, the console and the
 * map, so files must be added after the mode is chosen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Enumeration;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using ReaLTaiizor.Colors;
using ReaLTaiizor.Controls;
using ReaLTaiizor.Util;
using System.Reflection;
using System.Security.Principal;
using DevExpress.Map;
using DevExpress.XtraMap;
using ICSharpCode.SharpZipLib.Core;
using Melbelix.RTK.Processing;
using Melbelix.RTK.Dialog;
using Melbelix.RTK.Models;

namespace Melbelix.RTK.UC
{
    public partial class MainUc : UserControl
    {
        /// <summary>
        /// Bound to the rover grid in MainUc_Load. The remove handler indexes this collection by
        /// grid row handle, so grid order and collection order must stay the same.
        /// </summary>
        public ObservableCollection<GnssInputFile> RoverInputFiles { get; set; } = new ObservableCollection<GnssInputFile>();

        /// <summary>
        /// Bound to the base grid. ShowPpkProcessButton requires it to be non-empty only in
        /// Kinematic mode.
        /// </summary>
        public ObservableCollection<GnssInputFile> BaseInputFiles { get; set; } = new ObservableCollection<GnssInputFile>();

        /// <summary>
        /// Replaced by the job's list after a successful run. showResultBtn opens the folder of its
        /// first entry.
        /// </summary>
        public List<SolutionFile> SolutionFiles { get; set; } = new List<SolutionFile>();

        /// <summary>
        /// Replaced by a fresh instance at the start of each run and handed to the job, which fills
        /// it. Completed passes it to subscribers.
        /// </summary>
        public GnssResult Result { get; set; }

        /// <summary>
        /// Raised only from melbelixButton_Click, carrying the current Result.
        /// </summary>
        public event EventHandler<GnssResult> Completed;

        /// <summary>
        /// Overwritten by the constructor argument. ShowButtonsResult switches on its context type
        /// to choose which result button appears.
        /// </summary>
        ContextModel _cContextModel = new ContextModel(ContextModel.eContextType.None);

        /// <summary>
        /// Pipe-separated pairs of description and patterns. The add-file handlers put a caption in
        /// front, so the first entry reads as caption plus pattern list, and FilterIndex 1 selects
        /// it.
        /// </summary>
        private const string InputFilesFilter = " (*.anlz, *.anlr, *.anlr, *.ubx, *.rtcm3, *.obs, *.nav, *.*O, *.*N, *.*G, *.*L, *.*C, *.*P)|*.anlz;*.anls;*.anlr;*.ubx;*.rtcm3;*.obs;*.nav;*.*O;*.*N;*.*G;*.*L;*.*C;*.*P|Melbelix Mobile (*.anlz, *.anlr, *.anlr)|*.anlz;*.anls;*.anlr|Melbelix Mobile Rinex (*.anlr)|*.anlr|Melbelix Mobile Project (*.anlz)|*.anlz|UBX (*.ubx)|*.ubx|RTCM3 (*.rtcm3)|*.rtcm3|OBS (*.obs)|*.obs|NAV (*.nav)|*.nav|RINEX (*.*O)|*.*O|RINEX (*.*N)|*.*N|RINEX (*.*G)|*.*G|RINEX (*.*L)|*.*L|RINEX (*.*C)|*.*C|RINEX (*.*P)|*.*P|All files (*.*)|*.*";

        /// <summary>
        /// InitializeComponent must run first, because setTexts and the skin assignment both touch
        /// designer-created controls.
        /// </summary>
        public MainUc(ContextModel cContextType)
        {
            InitializeComponent();
            setTexts();

            // The colour scheme is applied through the tab selector's skin manager, before the
            // control is shown.
            ppkTabsControl.SkinManager.ColorScheme = new MaterialColorScheme(
                MaterialPrimary.Grey800,      // Colore principale
                MaterialPrimary.Grey900,      // Variante scura
                MaterialPrimary.Grey200,     // Variante chiara
                MaterialAccent.Pink200,   // Accenti
                MaterialTextShade.WHITE);    // Testo

            Program.CreateDirectories();

            // The buffer must exist before any mode change or progress message arrives, since
            // ComboBoxPPKMode_SelectedItemChanged and OnProgressChange both write to it.
            OutputBuffer = new StringBuilder();
            OutputBuffer.Clear();
            _cContextModel = cContextType;

        }

        #region .: Private Function :.

        /// <summary>
        /// Replaces the designer captions with localized resource strings. label2 is set again on
        /// each mode change.
        /// </summary>
        private void setTexts()
        {
            this.label1.Text = Resource.lblModalita;
            this.btnPpkProcess.Text = Resource.lblElabora;
            this.btnRoverAddFile.Text = Resource.lblAggiungi;
            this.foreverButton1.Text = Resource.lblAggiungi;
            this.melbelixButton.Text = Resource.lblOpenMelbelix;
            this.tabPage1.Text = Resource.lblMappa;
            this.tabPage2.Text = Resource.lblDati;
            this.label2.Text = Resource.lblDatiRover;
            this.label3.Text = Resource.lblDatiBase;
        }

        /// <summary>
        /// The mode list is filled and the collections are bound here, on load rather than in the
        /// constructor, so the grids show the collections' live contents.
        /// </summary>
        private void MainUc_Load(object sender, EventArgs e)
        {
            RenderPPKModeList();
            roverDataFiles.DataSource = RoverInputFiles;
            baseDataFiles.DataSource = BaseInputFiles;
        }

        /// <summary>
        /// Runs for each tile request made by the OpenStreetMap provider and sets identifying
        /// headers on it.
        /// </summary>
        private void OpenStreetMapDataProvider_WebRequest(object sender, MapWebRequestEventArgs e)
        {
            e.UserAgent = "Melbelix.RTK";
            e.Referer = "https://www.vendor.example/";
        }

        /// <summary>
        /// Adds four items, and their order is the drop-down order. Static is not among them,
        /// though the result drawing and ShowPpkProcessButton handle it. Nothing is selected here,
        /// so SelectedItem stays null until the user picks a mode.
        /// </summary>
        private void RenderPPKModeList()
        {
            comboBoxPPKMode.Items.Clear();
            comboBoxPPKMode.Items.Add(new PPKModeDropDownItem
            {
                Text = Resource.ItemPPKProTrack,
                Mode = PPKModeDropDownItem.PPKMode.Kinematic
            });

            comboBoxPPKMode.Items.Add(new PPKModeDropDownItem
            {
                Text = Resource.ItemBaseSlam,
                Mode = PPKModeDropDownItem.PPKMode.SlamBase
            });

            comboBoxPPKMode.Items.Add(new PPKModeDropDownItem
            {
                Text = "PPP - Kinematic",
                Mode = PPKModeDropDownItem.PPKMode.PPPKinematic
            });

            comboBoxPPKMode.Items.Add(new PPKModeDropDownItem
            {
                Text = Resource.ItemConvertToRinex,
                Mode = PPKModeDropDownItem.PPKMode.Convert
            });
        }

        /// <summary>
        /// For each solution file it writes the file name, the full path, a fixed column header,
        /// then each point's raw SolutionLine in dictionary enumeration order. Three blank lines
        /// separate one file from the next. The header is a constant and is not read from the file.
        /// </summary>
        private void FillSolutionOutput(List<SolutionFile> solutionFiles)
        {
            ppkResultText.Text = "";
            StringBuilder sb = new StringBuilder();
            foreach (SolutionFile solutionFile in solutionFiles)
            {
                sb.AppendLine(Path.GetFileName(solutionFile.Path));
                sb.AppendLine();
                sb.AppendLine(solutionFile.Path);
                sb.AppendLine();
                sb.AppendLine("%  UTC                  latitude(deg) longitude(deg)  height(m)   Q  ns   sdn(m)   sde(m)   sdu(m)  sdne(m)  sdeu(m)  sdun(m) age(s)  ratio");
                foreach (KeyValuePair<long, SolutionPoint> l in solutionFile.Points)
                {
                    sb.AppendLine(l.Value.SolutionLine);
                }
                sb.AppendLine();
                sb.AppendLine();
                sb.AppendLine();
            }
            ppkResultText.Text = sb.ToString();

        }
        /// <summary>
        /// The button is disabled and the map items cleared before the await, so the map and
        /// buttons show no stale results while the job runs. The job receives ToList snapshots, so
        /// edits to the grids during the run do not reach it. The mode is read by a direct cast,
        /// which relies on the button being visible only once a mode is selected.
        /// </summary>
        private async void btnPpkProcess_Click(object sender, EventArgs e)
        {
            this.btnPpkProcess.Enabled = false;
            showResultBtn.Visible = false;
            melbelixButton.Visible = false;
            ItemStorage.Items.Clear();
            Result = new GnssResult();
            Stopwatch st = new Stopwatch();
            st.Start();
            GnssProcessing oGnss = new GnssProcessing
            {
                RoverFiles = RoverInputFiles.ToList(),
                BaseFiles = BaseInputFiles.ToList(),
                ProcessingMode = ((PPKModeDropDownItem)comboBoxPPKMode.SelectedItem).Mode,
                Result = this.Result
            };
            oGnss.ReportProgress += OnProgressChange;
            // The await keeps the UI thread free. Progress arrives meanwhile through
            // OnProgressChange.
            bool ret = await oGnss.ProcessAsync();
            st.Stop();
            if (ret == true)
            {
                this.btnPpkProcess.Visible = false;
                // Stored so that showResultBtn can later open the output folder.
                SolutionFiles = oGnss.SolutionFiles;

                Result = Result;
                ShowButtonsResult();


                FillSolutionOutput(oGnss.SolutionFiles);

                // Filled only in the per-epoch branch. In SlamBase or Static mode it stays empty,
                // so the polyline added below has no vertices.
                CoordPointCollection mapCenterCollection = new CoordPointCollection();
                foreach (SolutionFile solutionFile in oGnss.SolutionFiles)
                {
                    // Base and static solutions are drawn as one summary mark per file, while
                    // every other mode draws one dot per epoch.
                    if (oGnss.ProcessingMode == PPKModeDropDownItem.PPKMode.SlamBase
                        || oGnss.ProcessingMode == PPKModeDropDownItem.PPKMode.Static)
                    {
                        if (solutionFile.Points.Any())
                        {

                            // A plain arithmetic mean of the degrees. For example, points (45.0,
                            // 9.0) and (45.2, 9.4) give an average of (45.1, 9.2).
                            double avgLatitude = 0, avgLongitude = 0;
                            int nPoints = solutionFile.Points.Count;
                            foreach (KeyValuePair<long, SolutionPoint> l in solutionFile.Points)
                            {
                                avgLatitude += l.Value.Latitude;
                                avgLongitude += l.Value.Longitude;
                            }

                            avgLatitude = avgLatitude / nPoints;
                            avgLongitude = avgLongitude / nPoints;
                            GeoPoint avgPoint = new GeoPoint(avgLatitude, avgLongitude);

                            // The largest distance from the mean to any point, so the circle
                            // covers every point of the file.
                            Double maxDistance = 0; 
                            foreach (KeyValuePair<long, SolutionPoint> l in solutionFile.Points)
                            {
                                Double distance = GeoUtils.CalculateDistance(avgPoint, new GeoPoint(l.Value.Latitude, l.Value.Longitude));
                                if (distance > maxDistance)
                                {
                                    maxDistance = distance;
                                }
                            }
                            // The distance is divided by 1000 before it sizes the ellipse. A 2500
                            // from CalculateDistance becomes 2.5, which is used for both axes and
                            // so draws a circle.
                            maxDistance = maxDistance / 1000; 

                            // SEGNAPOSTO (Ellisse minima che contiene tutti i punti)
                            MapEllipse myEllipse = MapEllipse.CreateByCenter(
                            mapControl.CoordinateSystem,
                            avgPoint,
                            maxDistance, // raggio orizzontale
                            maxDistance  // raggio verticale
                            );

                            // Same colour in both, but the fill has alpha 30 against the stroke's
                            // 100, so the points underneath stay visible.
                            myEllipse.Stroke = Color.FromArgb(100, 100, 100, 255);
                            myEllipse.Fill = Color.FromArgb(30, 100, 100, 255);

                            // Punto medio
                            ItemStorage.Items.Add(new MapDot
                            {
                                Location = avgPoint,
                                Size = 10,
                                Stroke = Color.Green,
                                Fill = Color.Green
                            });

                            ItemStorage.Items.Add(myEllipse);
                        }
                    }
                    else
                    {
                        // Fix points are green and Float points yellow. Any other quality falls to
                        // red.
                        foreach (KeyValuePair<long, SolutionPoint> l in solutionFile.Points)
                        {
                            var solutionPoint = l.Value;
                            Color pointColor = Color.Red;
                            if (solutionPoint.FixQuality == FixQuality.Fix)
                            {
                                pointColor = Color.Green;
                            }
                            else if (solutionPoint.FixQuality == FixQuality.Float)
                            {
                                pointColor = Color.Yellow;
                            }
                            else
                            {
                                pointColor = Color.Red;
                            }

                            GeoPoint point = new GeoPoint(solutionPoint.Latitude, solutionPoint.Longitude);
                            mapCenterCollection.Add(point);
                            ItemStorage.Items.Add(new MapDot
                            {
                                Location = point,
                                Size = 10,
                                Stroke = pointColor,
                                Fill = pointColor
                            });
                        }
                    }
                }

                // Joins the epoch dots in the order they were collected. It is added even when
                // empty, as in base and static modes.
                MapPolyline polyline = new MapPolyline();
                polyline.Points = mapCenterCollection;
                polyline.StrokeWidth = 2;
                ItemStorage.Items.Add(polyline);
                // Fits the view to every item just added, including the dots, the ellipse and the
                // polyline.
                mapControl.ZoomToFitLayerItems();

                PPKModeDropDownItem modo = (PPKModeDropDownItem)comboBoxPPKMode.SelectedItem;

                // The dialog receives the folder of the first SLAM output. If there is no SLAM
                // output, FirstOrDefault yields null, the ?. passes null on, and
                // Path.GetDirectoryName(null) returns null.
                if (modo.Mode == PPKModeDropDownItem.PPKMode.SlamBase || modo.Mode == PPKModeDropDownItem.PPKMode.Convert)
                {
                    var outputFolderPath = Path.GetDirectoryName(Result.OutputFiles.FirstOrDefault(p => p.DataType == GnssOutputFile.eDataType.SLAM)?.Path);
                    (new ProcessingEndDlg(outputFolderPath)).ShowDialog();
                }

                this.btnPpkProcess.Visible = false;
            }
            else
            {
                // The process button is shown again so the user can retry with the same files.
                Program.ShowErrorBox("Processing Failed!");
                this.btnPpkProcess.Visible = true;
            }
            // Re-enabled in both branches. Visibility alone decides whether the user can start
            // again.
            this.btnPpkProcess.Enabled = true;
        }

        private void ShowButtonsResult()
        {
            // Which result button appears depends on the hosting context. Inside Melbelix,
            // Kinematic results can be handed back, SlamBase and Convert show neither button, and
            // other modes show the results folder.
            switch (_cContextModel._eContextType)
            {
                // Standalone use and any unlisted context type behave the same way: only the
                // results-folder button.
                case ContextModel.eContextType.None:
                    showResultBtn.Visible = true;
                    melbelixButton.Visible = false;
                    break;
                case ContextModel.eContextType.Melbelix:
                    showResultBtn.Visible = false;

                    PPKModeDropDownItem modo = (PPKModeDropDownItem)comboBoxPPKMode.SelectedItem;

                    if (modo.Mode == PPKModeDropDownItem.PPKMode.Kinematic)
                    {                        
                        melbelixButton.Visible = true;
                        showResultBtn.Visible = false;
                    }
                    else if (modo.Mode == PPKModeDropDownItem.PPKMode.SlamBase || modo.Mode == PPKModeDropDownItem.PPKMode.Convert)
                    {
                        melbelixButton.Visible = false;
                        showResultBtn.Visible = false;
                    }
                    else
                    {
                        melbelixButton.Visible = false;
                        showResultBtn.Visible = true;
                    }
                    
                    break;
                default:
                    showResultBtn.Visible = true;
                    melbelixButton.Visible = false;
                    break;
            }

        }

        /// <summary>
        /// Holds every progress line since the last mode change. A new run does not clear it, so
        /// consecutive runs append to the same console text.
        /// </summary>
        private StringBuilder OutputBuffer;
        /// <summary>
        /// Null or empty messages are dropped. It may be called from whatever thread the job
        /// reports on.
        /// </summary>
        private void OnProgressChange(object sender, String message)
        {
            if (!String.IsNullOrEmpty(message))
            {
                OutputBuffer.AppendLine(message);
                UpdateOutput();
            }
        }

        /// <summary>
        /// When called off the UI thread, it re-invokes itself synchronously through Invoke and
        /// returns. The whole buffer is copied each time, and moving the caret to the end then
        /// scrolling keeps the latest line in view.
        /// </summary>
        void UpdateOutput()
        {
            if (InvokeRequired)
            {
                Invoke(new System.Windows.Forms.MethodInvoker(UpdateOutput));
                return;
            }

            ppkConsole.Text = OutputBuffer.ToString();
            ppkConsole.SelectionStart = ppkConsole.Text.Length;
            ppkConsole.ScrollToCaret();
        }

        /// <summary>
        /// Found by the layer name "VectorLayer" given in InitializeComponent. Renaming the layer
        /// there breaks this lookup and every map update that goes through ItemStorage.
        /// </summary>
        private DevExpress.XtraMap.VectorItemsLayer VectorLayer
        {
            get { return (VectorItemsLayer)mapControl.Layers["VectorLayer"]; }
        }

        /// <summary>
        /// The storage the designer assigned to the vector layer. All drawing and clearing of
        /// results goes through it.
        /// </summary>
        private DevExpress.XtraMap.MapItemStorage ItemStorage
        {
            get { return (MapItemStorage)VectorLayer.Data; }
        }

        #endregion


        private void foreverButton1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Removes the selected rows from the collection from the highest index down, so each
        /// removal leaves the lower indexes still valid. For example, with rows 1 and 3 selected,
        /// index 3 is removed first, then 1. The binding then refreshes the grid.
        /// </summary>
        private void roverFileButtonEdit_Click(object sender, EventArgs e)
        {
            if (roverGridView == null) return;

            try
            {
                int[] rowHandle = roverGridView.GetSelectedRows();
                foreach (int handle in rowHandle.OrderByDescending(h => h))
                {
                    RoverInputFiles.RemoveAt(handle);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same descending removal as the rover handler, applied to the base collection.
        /// </summary>
        private void baseFileButtonEdit_Click(object sender, EventArgs e)
        {
            if (baseGridView == null) return;

            try
            {
                int[] rowHandle = baseGridView.GetSelectedRows();
                foreach (int handle in rowHandle.OrderByDescending(h => h))
                {
                    BaseInputFiles.RemoveAt(handle);
                }
            }
            catch { }
        }

        private void nightPanel2_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// The loop breaks after the first entry, so only the first solution file's folder is
        /// opened, and nothing happens when the list is empty. UseShellExecute lets the shell open
        /// a directory path.
        /// </summary>
        private void showResultBtn_Click(object sender, EventArgs e)
        {
            foreach (var item in SolutionFiles)
            {
                Process.Start(new ProcessStartInfo()
                {
                    FileName = Path.GetDirectoryName(item.Path),
                    UseShellExecute = true,
                    Verb = "open"
                });
                break;
            }
        }

        /// <summary>
        /// Hands the last run's result to whatever host subscribed to Completed.
        /// </summary>
        private void melbelixButton_Click(object sender, EventArgs e)
        {
            Completed?.Invoke(this, Result);
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            Utilities.GoToUrl("https://blog.vendor.example/protrack-ppk/");
        }

        /// <summary>
        /// In SlamBase mode the rover grid holds base data, so the filter caption switches to the
        /// base label.
        /// </summary>
        private void BtnRoverAddFile_Click(object sender, EventArgs e)
        {
            string title = Resource.lblDatiRover;
            if (((PPKModeDropDownItem)comboBoxPPKMode.SelectedItem).Mode == PPKModeDropDownItem.PPKMode.SlamBase)
            {
                title = Resource.lblDatiBase;
            }

            OpenFileDialog dialog = new OpenFileDialog
            {
                Title = "PPK File",
                CheckFileExists = true,
                CheckPathExists = true,
                Filter = title + InputFilesFilter,
                FilterIndex = 1,
                RestoreDirectory = true,
                ReadOnlyChecked = true,
                Multiselect = true
            };
            // The dialog result is not checked. After a cancel, FileNames is empty and the loop
            // adds nothing.
            dialog.ShowDialog();

            foreach (string fileName in dialog.FileNames)
            {
                // Files with an unrecognised extension get an empty type and are skipped without a
                // message.
                string fileType = GetInputFileType(fileName);
                if (fileType == "")
                {
                    continue;
                }

                GnssInputFile inputFile = new GnssInputFile
                {
                    Name = Path.GetFileName(fileName),
                    FileType = fileType,
                    FullPath = fileName
                };

                // A path already in either list is rejected with a message naming the list that
                // holds it, so a file can never be both rover and base.
                if (RoverInputFiles.Any(f => f.FullPath == fileName))
                {
                    Program.ShowInfoBox(string.Format(Resource.msgFileInDatiRover, fileName));
                }
                else if (BaseInputFiles.Any(f => f.FullPath == fileName))
                {
                    Program.ShowInfoBox(string.Format(Resource.msgFileInDatiBase, fileName));
                }
                else
                {
                    RoverInputFiles.Add(inputFile);
                }
            }

            // Re-assigns the same collection. ShowPpkProcessButton reads the grids' DataSource, so
            // it must be set before that call.
            roverDataFiles.DataSource = RoverInputFiles;
            ShowPpkProcessButton();
        }

        /// <summary>
        /// Mirrors the rover handler, but checks the base list first and always uses the base
        /// caption.
        /// </summary>
        private void BtnBaseAddFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog
            {
                Title = "Base Station Data",
                CheckFileExists = true,
                CheckPathExists = true,
                Filter = Resource.lblDatiBase + InputFilesFilter,
                FilterIndex = 1,
                RestoreDirectory = true,
                ReadOnlyChecked = true,
                Multiselect = true
            };
            dialog.ShowDialog();

            foreach (string fileName in dialog.FileNames)
            {
                string fileType = GetInputFileType(fileName);
                if (fileType == "")
                {
                    continue;
                }

                GnssInputFile inputFile = new GnssInputFile
                {
                    Name = Path.GetFileName(fileName),
                    FileType = fileType,
                    FullPath = fileName
                };

                if (BaseInputFiles.Any(f => f.FullPath == fileName))
                {
                    Program.ShowInfoBox(string.Format(Resource.msgFileInDatiBase, fileName));
                }
                else if (RoverInputFiles.Any(f => f.FullPath == fileName))
                {
                    Program.ShowInfoBox(string.Format(Resource.msgFileInDatiRover, fileName));
                }
                else
                {
                    BaseInputFiles.Add(inputFile);
                }
            }

            baseDataFiles.DataSource = BaseInputFiles;
            ShowPpkProcessButton();
        }

        /// <summary>
        /// Upper-cases the extension, maps the exact extensions first, then lets wildcard RINEX
        /// patterns override. "site.25O" gives ".25O", which matches ".*O" and yields RINEX OBS.
        /// "x.rtcm3" gives RTCM3. A file with no extension, or one such as ".anls", falls through
        /// to an empty string.
        /// </summary>
        private static string GetInputFileType(string fileName)
        {
            string extension = Path.GetExtension(fileName).ToUpper();
            string fileType = "";
            switch (extension)
            {
                case ".ANLR":
                    fileType = "ANLR";
                    break;
                case ".UBX":
                    fileType = "UBX";
                    break;
                case ".SBF":
                    fileType = "SBF";
                    break;
                case ".RTCM3":
                    fileType = "RTCM3";
                    break;
                case ".OBS":
                    fileType = "RINEX OBS";
                    break;
                case ".NAV":
                    fileType = "RINEX NAV";
                    break;
                case ".ANLZ":
                    fileType = "ANLZ";
                    break;
            }

            // The '*' also matches zero characters, so a bare ".O" counts too. ".OBS" and ".NAV"
            // end in other letters and keep their switch result.
            if (FileSystemName.MatchesSimpleExpression(".*O", extension))
            {
                fileType = "RINEX OBS";
            }
            else if (FileSystemName.MatchesSimpleExpression(".*N", extension)
                || FileSystemName.MatchesSimpleExpression(".*G", extension)
                || FileSystemName.MatchesSimpleExpression(".*L", extension)
                || FileSystemName.MatchesSimpleExpression(".*C", extension)
                || FileSystemName.MatchesSimpleExpression(".*P", extension))
            {
                fileType = "RINEX NAV";
            }

            return fileType;
        }

        /// <summary>
        /// Kinematic needs both lists non-empty. PPPKinematic, Convert and SlamBase need only the
        /// rover list. Any other mode leaves the button hidden. With no mode selected it returns
        /// early and leaves visibility as it was.
        /// </summary>
        private void ShowPpkProcessButton()
        {
            bool canProcess = false;
            var baseFiles = baseDataFiles.DataSource as ObservableCollection<GnssInputFile>;
            var roverFiles = roverDataFiles.DataSource as ObservableCollection<GnssInputFile>;
            PPKModeDropDownItem modo = comboBoxPPKMode.SelectedItem as PPKModeDropDownItem;
            if (modo == null) return;

            switch (modo.Mode)
            {
                case PPKModeDropDownItem.PPKMode.Kinematic:
                    canProcess = baseFiles != null && baseFiles.Count > 0 && roverFiles != null && roverFiles.Count > 0;
                    break;
                case PPKModeDropDownItem.PPKMode.PPPKinematic:
                case PPKModeDropDownItem.PPKMode.Convert:
                case PPKModeDropDownItem.PPKMode.SlamBase:
                    canProcess = roverFiles != null && roverFiles.Count > 0;
                    break;
            }

            btnPpkProcess.Visible = canProcess;
        }

        /// <summary>
        /// Everything is reset before the new mode is read, even when that item is null. Clearing
        /// the bound collections empties the grids, and the map goes back to centre (42, 13) at
        /// zoom 5 before fitting an empty layer.
        /// </summary>
        private void ComboBoxPPKMode_SelectedItemChanged(object sender, EventArgs e)
        {
            RoverInputFiles.Clear();
            BaseInputFiles.Clear();
            melbelixButton.Visible = false;
            showResultBtn.Visible = false;
            btnPpkProcess.Visible = false;
            OutputBuffer.Clear();
            UpdateOutput();
            ItemStorage.Items.Clear();
            mapControl.CenterPoint = new GeoPoint(42, 13);
            mapControl.ZoomLevel = 5;
            mapControl.ZoomToFitLayerItems();

            PPKModeDropDownItem modo = ((CrownDropDownList)sender).SelectedItem as PPKModeDropDownItem;
            if (modo == null) return;

            // Only Kinematic shows the base panel. SlamBase reuses the rover panel under the base
            // label, matching the caption swap in BtnRoverAddFile_Click.
            switch (modo.Mode)
            {
                case PPKModeDropDownItem.PPKMode.Kinematic:
                    ppkBaseInputPanel.Visible = true;
                    label2.Text = Resource.lblDatiRover;
                    break;
                case PPKModeDropDownItem.PPKMode.PPPKinematic:
                case PPKModeDropDownItem.PPKMode.Convert:
                    ppkBaseInputPanel.Visible = false;
                    label2.Text = Resource.lblDatiRover;
                    break;
                case PPKModeDropDownItem.PPKMode.SlamBase:
                    ppkBaseInputPanel.Visible = false;
                    label2.Text = Resource.lblDatiBase;
                    break;
            }
        }
    }
}
