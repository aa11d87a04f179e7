/*
 * Runs cadastral mapping operations on the active drawing from one non-modal form. The user picks
 * a model and a function in the two combos, and btnProcess_Click sends control to the matching Do*
 * method. Fiducial points imported from CXF files live in the shared list AnCxfMng.mFiducials,
 * which TableFiducials binds to the grid; the list is saved beside the drawing as a ".geomap" file
 * and reloaded by the constructor. A two-click Gauss pick fills mPointFrom and mPointRoto in step
 * and then aligns the implied selection. DoCalib stores a georeference line's endpoints as JSON
 * XData under "CAT_GEOA"/"INFO"; the two CAT_CeckGeoref methods read it back for the Cassini
 * alignment and for the "Georef. active" label.
 */
using ZenriTra.Matterport;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using ZenriTra.Properties;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Autodesk.AutoCAD.Internal;

namespace ZenriTra.Class.Mapping
{
    public partial class AnMappingMngr : Form
    {
        /// <summary>
        /// Model taken from the combo by the last operation; FillComboModels matches its Name to
        /// reselect the same model when it refills the combo.
        /// </summary>
        private AnpModel m_cCurModel = null;

        /// <summary>
        /// WGS84 results of doConvert, one per picked point, paired by index with the picked
        /// drawing points in mPointFrom; both lists are cleared after the second pick or a
        /// cancelled pick.
        /// </summary>
        List<Point3d> mPointRoto = new List<Point3d>();
        List<Point3d> mPointFrom = new List<Point3d>();

        /// <summary>
        /// Points picked so far in the Gauss sequence: 0 before the first click, 1 between clicks,
        /// reset to 0 once the second point is handled or the prompt is cancelled.
        /// </summary>
        int mCurPointSel = 0;
        /// <summary>
        /// Last search text and the row index where the next Enter resumes, so repeated Enter
        /// presses step through successive matches.
        /// </summary>
        string mPrevSearc;
        int mPrevIndex;

        /// <summary>
        /// Binds the grid to AnCxfMng.mFiducials; it has to be reassigned whenever that list is
        /// replaced, because DoProcessFiducial swaps in a new sorted list.
        /// </summary>
        BindingSource TableFiducials = new BindingSource();

        public AnMappingMngr()
        {
            InitializeComponent();
            // Preselects the first zone ("EST") and the first function so that doConvert and
            // btnProcess_Click start with a selection.
            m_cmbFuso.SelectedIndex = 0;
            cmbFunctions.SelectedIndex = 0;
            AnGdalNet.AnGdalNet.SetVariablesEx();

            // The fiducial file sits beside the drawing with the extension swapped, e.g. plan.dwg
            // becomes plan.geomap; when Deserialize fails the grid stays unbound.
            var aCxfFile = Path.ChangeExtension(Program.AnpDocument.ActiveDocument.Database.Filename, "geomap");
            if (AnCxfMng.Deserialize(aCxfFile))
            {
                TableFiducials.DataSource = AnCxfMng.mFiducials;
                DataGridCtrl.DataSource = TableFiducials;
                // ResetBindings makes the grid generate its columns from the list; DoInitGrid
                // looks columns up by property name, so it must run after this.
                TableFiducials.ResetBindings(false);
                DoInitGrid();
                DataGridCtrl.Refresh();
            }
        }

        /// <summary>
        /// Reloads the model combo from the database; nothing changes when loading fails, and a
        /// current model whose name is not found leaves index 0 selected.
        /// </summary>
        private void FillComboModels()
        {
            List<AnpModel> aDbModelList;
            if (Program.AnpDocument.Database.LoadModelsFromDb(out aDbModelList))
            {
                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();
                int index = 0;
                int selIdx = 0;
                // Selects the entry whose name matches the current model, else the first. Every
                // model is added to the combo.
                foreach (AnpModel aCurrItem in aDbModelList)
                {
                    m_cmbModelli.Items.Add(aCurrItem);
                    if (m_cCurModel != null && aCurrItem.Name == m_cCurModel.Name)
                    {
                        selIdx = index;
                    }
                    index++;
                }
                // SelectedIndex is set only when there are items, since selecting index 0 in an
                // empty combo would throw.
                if (aDbModelList.Count > 0)
                {
                    m_cmbModelli.SelectedIndex = selIdx;
                }
            }
        }

        /// <summary>
        /// Cleans one layer of the drawing: deletes open lightweight polylines, every line,
        /// token-free text whose colour differs from ColorFilter or that sits on a closed
        /// polyline's boundary, and each token text together with the smallest closed polyline that
        /// contains it. Any exception is shown in a message box and the method returns false.
        /// </summary>
        private bool DoProcessLayer(AnMappingCtx cCtx)
        {
            try
            {
                if (string.IsNullOrEmpty(cCtx.LayerName))
                {
                    throw new System.Exception("Invalid layer name");
                }
                AnpLayerMng.GetEntitiesArrayFromLayer(cCtx.LayerName, "TEXT", out List<DBObject> aTextArray); // Get all text
                AnpLayerMng.GetEntitiesArrayFromLayer(cCtx.LayerName, "LWPOLYLINE", out List<DBObject> aPolyArray); // Get all lightweight polylines, the only ones processed below
                AnpLayerMng.GetEntitiesArrayFromLayer(cCtx.LayerName, "LINE", out List<DBObject> aLineArray); // Get all line

                List<Entity> aUnclosedPoly = new List<Entity>();
                List<Entity> aDeadText = new List<Entity>();
                // The foreach casts every element to Polyline, so any other object type raises an
                // exception that the catch block reports.
                foreach (Polyline aCurPoly in aPolyArray)
                {
                    if (!aCurPoly.Closed)
                    {
                        aUnclosedPoly.Add(aCurPoly);// Get all polyline not closed
                    }
                }
                // Open polylines are removed in a second pass because a list cannot be changed
                // while it is being enumerated.
                foreach (Entity aCurPoly in aUnclosedPoly)
                {
                    aPolyArray.Remove(aCurPoly);
                }

                // Text without the token is marked dead when its colour differs from the filter,
                // or when it has the filter colour and lies on a closed polyline; in the second
                // case it is added once for each polyline it touches.
                foreach (DBText aCurText in aTextArray)
                {
                    Point3d aTextPos = aCurText.Position;
                    if (!aCurText.TextString.Contains(cCtx.TokenFab))
                    {
                        if (aCurText.ColorIndex != cCtx.ColorFilter)
                        {
                            aDeadText.Add(aCurText);
                        }
                        else
                        {
                            foreach (Polyline aCurPoly in aPolyArray)
                            {
                                if (AnpUtil.PointOnPolygon(aTextPos, aCurPoly))
                                {
                                    aDeadText.Add(aCurText);
                                }
                            }
                        }
                    }
                }
                foreach (DBText aCurText in aDeadText)
                {
                    aTextArray.Remove(aCurText);
                }

                // Select remain the "+" objects
                foreach (DBText aCurText in aTextArray)
                {
                    // For each token text, the closed polylines that contain its position are
                    // collected and the one with the smallest area wins, e.g. nested areas of 500
                    // and 120 give the 120 one; both the text and that polyline are then deleted,
                    // and a token with no enclosing polyline is kept.
                    if (aCurText.TextString.Contains(cCtx.TokenFab))
                    {
                        Point3d aTextPos = aCurText.Position;
                        List<Polyline> aCurPolySel = new List<Polyline>();
                        foreach (Polyline aCurPoly in aPolyArray)
                        {
                            if (AnpUtil.PointInPolygon(aTextPos, aCurPoly))
                            {
                                aCurPolySel.Add(aCurPoly);
                            }
                        }
                        Polyline aFinalPoly = aCurPolySel.OrderBy(a => a.Area).FirstOrDefault();
                        if (aFinalPoly != null)
                        {
                            aUnclosedPoly.Add(aFinalPoly);//Add to polyline to delete
                            aDeadText.Add(aCurText);// add to text to delete
                        }
                    }
                }

                // Every line on the layer joins the delete list whatever its position; deletion
                // waits until all lists are built, so the geometric tests above still see intact
                // entities.
                foreach (Line aCurLine in aLineArray)
                {
                    aUnclosedPoly.Add(aCurLine);
                }

                // Do Operations
                AnpPromptMng.DeleteEntities(aUnclosedPoly);
                AnpPromptMng.DeleteEntities(aDeadText);

                return true;
            }
            catch (System.Exception Ex)
            {
                MessageBox.Show(Ex.Message);
                return false;
            }
        }

        private void DoProcessCarto()
        {
        }

        /// <summary>
        /// Gives each layer of the selected model a "CRT_" prefix, renaming it both in the drawing
        /// and on the model object, e.g. "ROADS" becomes "CRT_ROADS"; a name containing "CRT_"
        /// anywhere is left as it is.
        /// </summary>
        private void DoPrepareCarto()
        {
            using (new WaitCursor())
            {
                m_cCurModel = m_cmbModelli.Items[m_cmbModelli.SelectedIndex] as AnpModel;
                int aTotalCnt = m_cCurModel.Layers.Count();
                foreach (AnpLayer aCurrLayer in m_cCurModel.Layers)
                {
                    string aCurrName = aCurrLayer.Name;

                    if (!aCurrName.Contains("CRT_"))
                    {
                        aCurrName = "CRT_" + aCurrName;
                        AnpLayerMng.Rename(aCurrLayer.Name, aCurrName);
                        aCurrLayer.Name = aCurrName;
                    }

                }
            }
        }

        /// <summary>
        /// Exports every layer of the selected model to its own GeoJSON file in a folder the user
        /// picks. The layer colour is passed as the line colour for border layers and as the fill
        /// colour for all others. Cancelling the picker returns without exporting, and the folder
        /// is opened in the shell once the export ends.
        /// </summary>
        private void DoProcessCadastral()
        {
            using (new WaitCursor())
            {
                if (m_cmbModelli.Items.Count == 0)
                {
                    MessageBox.Show(AnpCustomResource.msgNoModelSelect);
                    return;
                }
                lblStatus.Visible = true;
                m_cCurModel = m_cmbModelli.Items[m_cmbModelli.SelectedIndex] as AnpModel;
                var aFolderPicker = new FolderPicker();
                if (!(aFolderPicker.ShowDialog() ?? false))
                    return;
                var aMainFolder = aFolderPicker.ResultPath;
                if (!Directory.Exists(aMainFolder))
                {
                    Directory.CreateDirectory(aMainFolder);
                }

                int aTotalCnt = m_cCurModel.Layers.Count();
                int aCurrIdx = 0;
                foreach (AnpLayer aCurrLayer in m_cCurModel.Layers)
                {
                    var aCtx = new AnMappingCtx();
                    aCtx.ColorFilter = 7;
                    aCtx.TokenFab = "+";
                    aCtx.LayerName = aCurrLayer.Name;
                    bool aBorderFg = false;
                    string aCurrName = aCurrLayer.Name;
                    // Prefixes and the border suffix are stripped to build the file name, e.g.
                    // "CC_CRT_PARCEL_BORDO" gives "PARCEL.json" with the border flag set.
                    if (aCurrName.Contains("CC_"))
                    {
                        aCurrName = aCurrName.Replace("CC_", "");
                    }
                    if (aCurrName.Contains("CRT_"))
                    {
                        aCurrName = aCurrName.Replace("CRT_", "");
                    }
                    if (aCurrName.Contains("_BORDO"))
                    {
                        aCurrName = aCurrName.Replace("_BORDO", "");
                        aBorderFg = true;
                    }
                    // output 
                    var aOutputPath = Path.Combine(aMainFolder, aCurrName + ".json");
                    // The pre-increment makes the counter 1-based, so the first layer shows "1/N";
                    // Refresh repaints the label at once because the loop keeps the UI thread
                    // busy.
                    lblStatus.Text = string.Format("Processing {0}/{1}...{2}",
                        ++aCurrIdx, aTotalCnt, aOutputPath);
                    lblStatus.Refresh();
                    string aStrColor = AnpLayerMng.GetColorAsString(aCurrLayer.Name);
                    string aStrColorFill = string.Empty;
                    string aStrColorLine = string.Empty;
                    if (aBorderFg)
                        aStrColorLine = aStrColor;
                    else
                        aStrColorFill = aStrColor;
                    m_cCurModel.ExportLayerGeoJson(aCurrLayer.Name, aOutputPath, aStrColorFill, aStrColorLine, true);
                }

                lblStatus.Visible = false;
                // Show Folder in Explorer
                ProcessStartInfo si = new ProcessStartInfo
                {
                    FileName = aMainFolder,
                    UseShellExecute = true
                };
                // With UseShellExecute set, the folder path opens in the system file browser.
                Process.Start(si);

            }
        }

        /// <summary>
        /// Deletes the entities and then the layer itself for every layer whose name contains "CC_"
        /// or "UNIONE". The function selection is cleared first, so Process asks for a new choice
        /// afterwards.
        /// </summary>
        private void DoClearLayer()
        {
            cmbFunctions.SelectedItem = null;
            AnpLayerMng.GetAllLayer(out List<AnpLayer> aLayerList);
            foreach (AnpLayer aCurLayer in aLayerList)
            {
                if (aCurLayer.Name.Contains("CC_") || aCurLayer.Name.Contains("CC_") || aCurLayer.Name.Contains("UNIONE"))
                {
                    AnpLayerMng.DeleteEntities(aCurLayer.Name);
                    AnpLayerMng.DeleteLayer(aCurLayer.Name);
                }
            }
        }

        private void DoHelp()
        {
            AnpCommon.GoToUrl(@"https://help.example/cadastral/");
        }

        /// <summary>
        /// Empties the shared fiducial list and rebinds it, leaving the grid with no rows.
        /// </summary>
        private void DoReset()
        {
            AnCxfMng.mFiducials.Clear();
            TableFiducials.DataSource = AnCxfMng.mFiducials;
            DataGridCtrl.DataSource = TableFiducials;
            TableFiducials.ResetBindings(false);
            DataGridCtrl.Refresh();
        }
        /// <summary>
        /// Uses the Microsoft.Win32 dialog, which returns a nullable bool; the chosen file is
        /// handed to AnCxfMng.LoadEmp, and the grid is not rebound here.
        /// </summary>
        private void DoLoadEmp()
        {
            var aFileGet = new Microsoft.Win32.OpenFileDialog();
            aFileGet.Filter = @"Emp files|*.emp|All files|*.*";
            var bRes = aFileGet.ShowDialog();
            if (!bRes.Value)
                return;
            var aCxfFile = aFileGet.FileName;
            AnCxfMng.LoadEmp(aCxfFile);
        }
        /// <summary>
        /// Compares the selected item's text with each function name in turn, and each comparison
        /// runs independently; a null selection, as left by DoClearLayer, shows a message instead.
        /// </summary>
        private void btnProcess_Click(object sender, EventArgs e)
        {
            if (cmbFunctions.SelectedItem == null)
            {
                MessageBox.Show(AnpCustomResource.msgNoModelSelect);
                return;
            }
            var aSelFunc = cmbFunctions.SelectedItem;
            if (aSelFunc?.ToString() == "CADASTRAL")
            {
                DoProcessCadastral();
            }
            if (aSelFunc?.ToString() == "HATCH")
            {
                DoProcessHatch();
            }
            if (aSelFunc?.ToString() == "CALIB")
            {
                DoCalib();
            }
            if (aSelFunc?.ToString() == "CASSINI")
            {
                DoConvertCassini();
            }
            if (aSelFunc?.ToString() == "MERGE BORDO_TESTO")
            {
                DoMergeBordo();
            }
            if (aSelFunc?.ToString() == "CLEAR LAYER CC")
            {
                DoClearLayer();
            }
            if (aSelFunc?.ToString() == "HELP")
            {
                DoHelp();
            }
            if (aSelFunc?.ToString() == "RESET")
            {
                DoReset();
            }
            if (aSelFunc?.ToString() == "LOAD EMP")
            {
                DoLoadEmp();
            }
        }

        /// <summary>
        /// For each layer of the selected model, collects the layer's hatches and passes them, with
        /// the layer colour, to ProcessHatchArray; the status label shows a 1-based count.
        /// </summary>
        private void DoProcessHatch()
        {
            if (m_cmbModelli.Items.Count == 0)
            {
                MessageBox.Show(AnpCustomResource.msgNoModelSelect);
                return;
            }
            m_cCurModel = m_cmbModelli.Items[m_cmbModelli.SelectedIndex] as AnpModel;
            lblStatus.Visible = true;

            int aTotalCnt = m_cCurModel.Layers.Count();
            int aCurrIdx = 0;
            foreach (AnpLayer aCurrLayer in m_cCurModel.Layers)
            {
                var aHatchList = new List<Entity>();

                AnpPromptMng.GetEntitiesIdByType("HATCH", aCurrLayer.Name, out ObjectId[] aHatchArr);
                foreach (ObjectId aCurId in aHatchArr)
                {
                    AnpPromptMng.GetEntityById(aCurId, out DBObject aCurEntity);
                    Hatch aCurHatch = aCurEntity as Hatch;

                    aHatchList.Add(aCurHatch);
                }
                var aColor = AnpLayerMng.GetColor(aCurrLayer.Name);
                AnpPromptMng.ProcessHatchArray(aHatchList, aColor);
                lblStatus.Text = string.Format("Processing Hatch {0}/{1}...",
                        ++aCurrIdx, m_cCurModel.Layers.Count);
            }
            lblStatus.Visible = false;
        }

        /// <summary>
        /// Runs the two-click Gauss conversion: the first click converts and stores one point and
        /// shows the form again, and the second converts another point, hides the form and aligns
        /// the selection. Trace: with mCurPointSel 0 the prompt asks for the first point, then the
        /// count becomes 1; the next click raises it to 2, doRotoTraslate runs, and the state is
        /// reset.
        /// </summary>
        private void btnConvertFromGauss_Click(object sender, EventArgs e)
        {
            string aSelText = "Sel First Point:";
            if (mCurPointSel > 0)
                aSelText = "Sel Second Point:";
            // A nonzero result from SelectPoint is treated as a cancelled pick, which throws away
            // any half-finished pair.
            if (AnpPromptMng.SelectPoint(out Point3d aPtSel, aSelText) > 0)
            {
                mCurPointSel = 0;
                mPointRoto.Clear();
                mPointFrom.Clear();
                return;
            }
            mCurPointSel++;
            doConvert(aPtSel.X, aPtSel.Y);

            if (mCurPointSel == 2)
            {
                Hide();
                doRotoTraslate();
                mCurPointSel = 0;
                mPointRoto.Clear();
                mPointFrom.Clear();
            }
            else
                Show();
        }

        /// <summary>
        /// Converts one Gauss-Boaga point to WGS84 with a zone code of 2 when the first zone item
        /// is selected and 1 otherwise, and stores the input and output at the same index. On an
        /// exception the message is shown and no point is added, so the count stays short and
        /// doRotoTraslate later throws "Invalid points count".
        /// </summary>
        private void doConvert(double aXIn, double aYIn)
        {
            try
            {
                int aCmbt = 1;
                if (m_cmbFuso.SelectedIndex == 0)
                    aCmbt = 2;
                double aXOut = 0, aYOut = 0;
                AnpWgsTrasf.ConvertGaussBoagaToWGS84(aXIn, aYIn, aCmbt, out aXOut, out aYOut);
                mPointRoto.Add(new Point3d(aXOut, aYOut, 0));
                mPointFrom.Add(new Point3d(aXIn, aYIn, 0));
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Projects the two WGS84 points to UTM and aligns the implied selection so that
        /// mPointFrom[i] lands on the i-th UTM point. Errors, including a wrong point count, are
        /// shown in a message box.
        /// </summary>
        private void doRotoTraslate()
        {
            try
            {
                int aCmbt = 1;
                if (m_cmbFuso.SelectedIndex == 0)
                    aCmbt = 2;
                if (mPointRoto.Count != 2)
                {
                    throw new System.Exception("Invalid points count");
                }

                // The UTM zone is worked out from the first point's longitude as ceil((lon + 180)
                // / 6), e.g. 12.5 gives 192.5 / 6 = 32.08, rounded up to 33; both points use that
                // zone so they share one grid.
                List<Point3d> aCurrPoint = new List<Point3d>();
                // calc strip UTM
                aCmbt = (int)Math.Ceiling((mPointRoto[0].X + 180.0) / 6d);
                AnpWgsTrasf.ConvertWGS84ToUTM(mPointRoto[0].X, mPointRoto[0].Y, aCmbt, out double aXOut, out double aYOut);
                aCurrPoint.Add(new Point3d(aXOut, aYOut, 0));
                AnpWgsTrasf.ConvertWGS84ToUTM(mPointRoto[1].X, mPointRoto[1].Y, aCmbt, out aXOut, out aYOut);
                aCurrPoint.Add(new Point3d(aXOut, aYOut, 0));


                // With nothing preselected in the drawing the method returns without changes; the
                // caller still clears the point lists.
                AnpPromptMng.GetImpliedSelection(out ObjectId[] aSelAll);
                if (aSelAll.Length == 0)
                    return;

                Hide();
                AnpUtil.AcSetFocus();

                AnpPromptMng.AlignEntityIds(mPointFrom, aCurrPoint, aSelAll);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// For each fiducial that GetFiducialInfo knows, builds a new AnFidPoint with the looked-up
        /// longitude, latitude and corrections, keeps the row's Est/Nord, and computes its error;
        /// unknown names stay as they are. The list is then replaced by a copy sorted by ascending
        /// Err, so callers must rebind TableFiducials afterwards.
        /// </summary>
        private void DoProcessFiducial()
        {
            using (new WaitCursor())
            {
                for (int i = 0; i < AnCxfMng.mFiducials.Count; i++)
                {
                    var aPp = AnCxfMng.mFiducials[i];
                    if (AnCxfMng.GetFiducialInfo(aPp.Name, out double aX, out double aY, out double aEstAgg, out double aNordAgg))
                    {
                        var aCurPos = new AnFidPoint();

                        aCurPos.Name = aPp.Name;
                        aCurPos.Longitude = aX;
                        aCurPos.Latitude = aY;
                        aCurPos.EstAgg = aEstAgg;
                        aCurPos.NordAgg = aNordAgg;
                        aCurPos.Est = aPp.Est;
                        aCurPos.Nord = aPp.Nord;
                        aCurPos.CalcErr();
                        AnCxfMng.mFiducials[i] = aCurPos;
                    }
                }
                AnCxfMng.mFiducials = AnCxfMng.mFiducials.OrderBy(a => a.Err).ToList();
            }
        }

        /// <summary>
        /// On a double-click, columns 1-2 open a map at the row's coordinates; columns 3-4 go to
        /// UTM, add the row's Est/Nord offsets and convert back before opening the map; columns 5-6
        /// do the same round trip without offsets. Every valid row then zooms the drawing to
        /// Est/Nord, and header clicks (row -1) are ignored. The column indexes rely on the order
        /// that binding generates.
        /// </summary>
        private void DataGridCtrl_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            int aCurIndex = e.RowIndex;
            if (aCurIndex < 0)
                return;
            using (new WaitCursor())
            {
                var aCurPos = AnCxfMng.mFiducials[aCurIndex];
                if (e.ColumnIndex == 1 || e.ColumnIndex == 2)
                {
                    AnpPromptMng.GoMaps(aCurPos.Latitude, aCurPos.Longitude);
                }
                if (e.ColumnIndex == 3 || e.ColumnIndex == 4)
                {
                    // A strip of zero from the first ZoneLoad call means none was found, so a
                    // second call with true supplies the strip used to convert back.
                    AnpPromptMng.ZoneLoad(out int aStrip, false);
                    AnpPointsMng.ConvertWGS84ToUTM(aCurPos.Latitude, aCurPos.Longitude, out double aXOut, out double aYOut, true);
                    if (aStrip == 0)
                    {
                        AnpPromptMng.ZoneLoad(out aStrip, true);
                    }
                    AnpPointsMng.ConvertUTMToWGS84(aXOut + aCurPos.Est, aYOut + aCurPos.Nord, out double aLat, out double aLong, aStrip);
                    AnpPromptMng.GoMaps(aLong, aLat);
                }
                if (e.ColumnIndex == 5 || e.ColumnIndex == 6)
                {
                    AnpPromptMng.ZoneLoad(out int aStrip, false);
                    AnpPointsMng.ConvertWGS84ToUTM(aCurPos.Latitude, aCurPos.Longitude, out double aXOut, out double aYOut, true);
                    if (aStrip == 0)
                    {
                        AnpPromptMng.ZoneLoad(out aStrip, true);
                    }
                    AnpPointsMng.ConvertUTMToWGS84(aXOut, aYOut, out double aLat, out double aLong, aStrip);
                    AnpPromptMng.GoMaps(aLong, aLat);

                }
                AnpPromptMng.ZoomToPoint(new Point3d(aCurPos.Est, aCurPos.Nord, 0), 50);
            }
        }

        /// <summary>
        /// The combo is refilled each time the form is activated, so models added or renamed while
        /// it was hidden appear.
        /// </summary>
        private void AnMappingMngr_Activated(object sender, EventArgs e)
        {
            FillComboModels();
        }
        /// <summary>
        /// Moves every text entity on the BORDO_TESTO layer onto the BORDO layer.
        /// </summary>
        private void DoMergeBordo()
        {
            using (new WaitCursor())
            {
                AnpLayerMng.GetEntitiesArrayFromLayer("BORDO_TESTO", "TEXT", out List<DBObject> aTextArray); // Get all text
                AnpLayerMng.GetLayerObjectId("BORDO", out ObjectId aLayerId);
                AnpLayerMng.SetLayerToEntities(aTextArray, aLayerId);
            }
        }

        /// <summary>
        /// Resets the fiducials, imports one CXF file into them, regenerates the drawing, then
        /// enriches and sorts the list. Rebinding has to follow DoProcessFiducial because that call
        /// replaces the list instance. The result is saved to the drawing's ".geomap" file.
        /// </summary>
        internal void btnImportCXF_Click(object sender, EventArgs e)
        {
            var aFileGet = new System.Windows.Forms.OpenFileDialog();
            aFileGet.Filter = @"Cxf files|*.cxf|All files|*.*";
            if (aFileGet.ShowDialog() != DialogResult.OK)
                return;
            var aCxfFile = aFileGet.FileName;
            AnCxfMng.InitFiducials();
            AnCxfMng.ImportCxfFile(aCxfFile, false, AnCxfMng.mFiducials);
            AnpPromptMng.Regen();
            DoProcessFiducial();
            TableFiducials.DataSource = AnCxfMng.mFiducials;
            DataGridCtrl.DataSource = TableFiducials;
            TableFiducials.ResetBindings(false);
            DoInitGrid();
            DataGridCtrl.Refresh();
            var aCxfOutFile = Path.ChangeExtension(Program.AnpDocument.ActiveDocument.Database.Filename, "geomap");
            AnCxfMng.Serialize(aCxfOutFile);
        }

        /// <summary>
        /// Works like the single-file import, but the path of the file the user picks is passed to
        /// ImportCxfFolder, and the dialog is the Microsoft.Win32 one, which returns a nullable
        /// bool.
        /// </summary>
        private void btnImportCXFFolder_Click(object sender, EventArgs e)
        {
            var aFileGet = new Microsoft.Win32.OpenFileDialog();
            aFileGet.Filter = @"Cxf files|*.cxf|All files|*.*";
            var bRes = aFileGet.ShowDialog();
            if (!bRes.Value)
                return;
            var aCxfFile = aFileGet.FileName;
            AnCxfMng.InitFiducials();
            AnCxfMng.ImportCxfFolder(aCxfFile, AnCxfMng.mFiducials);
            AnpPromptMng.Regen();
            DoProcessFiducial();
            TableFiducials.DataSource = AnCxfMng.mFiducials;
            DataGridCtrl.DataSource = TableFiducials;
            TableFiducials.ResetBindings(false);
            DoInitGrid();
            DataGridCtrl.Refresh();
            var aCxfOutFile = Path.ChangeExtension(Program.AnpDocument.ActiveDocument.Database.Filename, "geomap");
            AnCxfMng.Serialize(aCxfOutFile);
        }
        private void DoInitGrid()
        {
            DataGridCtrl.Columns["Latitude"]
             .DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            DataGridCtrl.Columns["Latitude"].ReadOnly = true;
            DataGridCtrl.Columns["Latitude"].DefaultCellStyle.Format = "N6";

            DataGridCtrl.Columns["Longitude"]
            .DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            DataGridCtrl.Columns["Longitude"].ReadOnly = true;
            DataGridCtrl.Columns["Longitude"].DefaultCellStyle.Format = "N6";

            DataGridCtrl.Columns["Est"]
             .DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            DataGridCtrl.Columns["Est"].ReadOnly = true;
            DataGridCtrl.Columns["Est"].DefaultCellStyle.Format = "N3";

            DataGridCtrl.Columns["Nord"]
            .DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            DataGridCtrl.Columns["Nord"].ReadOnly = true;
            DataGridCtrl.Columns["Nord"].DefaultCellStyle.Format = "N3";

            DataGridCtrl.Columns["Name"].Width = 130;
            DataGridCtrl.Columns["Name"]
             .DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            DataGridCtrl.Columns["Name"].ReadOnly = true;
            DataGridCtrl.Columns["Name"].HeaderText = "Descrizione";
        }

        /// <summary>
        /// Needs imported fiducials. When a calibrated GEOREF line exists, the stored endpoints are
        /// the source and the line's current endpoints are the destination. When the first stored
        /// point is now more than 1000 units from the line's start, the layer's stored pair is
        /// added, GEOREF is locked and the selection is aligned. Otherwise the method falls through
        /// to a translation from the first fiducial that has nonzero latitude and longitude.
        /// </summary>
        private void DoConvertCassini()
        {


            if (AnCxfMng.mFiducials.Count == 0)
            {
                MessageBox.Show("Importa un file o cartella di tipo CFX");
                return;
            }

            if (CAT_CeckGeoref(out ObjectId aLineId, out Point3d minPoint, out Point3d maxPoint))
            {
                Line aLn = AnpPromptMng.GetEntityById(aLineId) as Line;
                AnpPromptMng.GetImpliedSelection(out ObjectId[] aSelAll);
                if (aSelAll.Length == 0)
                    return;
                // The georeference line is taken out of the selection so that the alignment does
                // not move its own reference.
                aSelAll = aSelAll.Where(val => val != aLineId).ToArray();
                List<Point3d> aSrc = new List<Point3d>
                {
                    minPoint,
                    maxPoint
                };

                List<Point3d> aDst = new List<Point3d>
                {
                   aLn.StartPoint,
                   aLn.EndPoint
                };

                // Example: a stored start of (0,0) with the line now starting at (800,700) gives a
                // distance of about 1063, so the alignment branch runs; at 1000 or less the code
                // falls through to the fiducial translation.
                if (aSrc[0].DistanceTo(aDst[0]) > 1000)
                {

                    bool bItemFg = CAT_CeckGeoref2(out ObjectId aLayerId, out Point3d minPoint2, out Point3d maxPoint2);
                    if (!bItemFg)
                    {
                        MessageBox.Show("Error on align 2. Please remove GEOREF elements and repeat process");
                        return;
                    }
                    aDst.Add(minPoint2);
                    aDst.Add(maxPoint2);

                    if (!AnpLayerMng.Exist("GEOREF"))
                    {
                        MessageBox.Show("Please check GEOREF layer. Unable to frize");
                        return;
                    }
                    // Locking GEOREF keeps its entities from being transformed with the rest of
                    // the selection.
                    AnpLayerMng.Lock("GEOREF", true);
                    if (!AnpPromptMng.AlignEntityIds(aSrc, aDst, aSelAll))
                    {
                        MessageBox.Show("Error on align. Please remove GEOREF elements and repeat process");
                        return;
                    }

                    AnpPromptMng.Regen();
                    return;
                }
            }



            bool bFg = true;
            for (int i = 0; i < AnCxfMng.mFiducials.Count; i++)
            {
                var aPp = AnCxfMng.mFiducials[i];
                // A zero latitude or longitude is treated as a missing position; only the first
                // fiducial with both set is used, because the loop returns after one move.
                if (aPp.Latitude != 0 && aPp.Longitude != 0)
                {
                    AnpPointsMng.ConvertWGS84ToUTM(aPp.Latitude, aPp.Longitude, out double aEstOut, out double aNordOut, bFg);
                    bFg = false;
                    AnpPromptMng.GetImpliedSelection(out ObjectId[] aSelAll);
                    if (aSelAll.Length == 0) return;
                    // Moves the selection so that the fiducial's drawing position (Est, Nord)
                    // lands on its UTM-converted position.
                    AnpPromptMng.MoveEntityIds(new Point3d(aPp.Est, aPp.Nord, 0), new Point3d(aEstOut, aNordOut, 0), aSelAll);
                    AnpPromptMng.Regen();
                    return;
                }
            }
        }

        /// <summary>
        /// On Enter, looks for the next fiducial whose name contains the typed text (upper-cased by
        /// the text box), starting just after the previous match; new text restarts at row 0. With
        /// matches at rows 2 and 7, successive presses select 2, then 7, then nothing (scroll to
        /// top, index reset), then 2 again.
        /// </summary>
        private void TextSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
            {
                // SuppressKeyPress stops the Enter key from also reaching the text box.
                e.Handled = e.SuppressKeyPress = true;
                var aCurStr = (sender as TextBox).Text;
                if( aCurStr != mPrevSearc)
                {
                    mPrevSearc = aCurStr;
                    mPrevIndex = 0;
                }

                bool bOut = false;
                for (int i = mPrevIndex; i < AnCxfMng.mFiducials.Count; i++)
                {
                    if (AnCxfMng.mFiducials[i].Name.Contains(aCurStr))
                    {
                        DataGridCtrl.ClearSelection();
                        DataGridCtrl.FirstDisplayedScrollingRowIndex = i;
                        DataGridCtrl.Rows[i].Selected = true;
                        mPrevIndex = i + 1;
                        bOut = true;
                        break;

                    }
                }
                if (!bOut)
                {
                    DataGridCtrl.ClearSelection();
                    DataGridCtrl.FirstDisplayedScrollingRowIndex = 0;
                    mPrevIndex = 0;
                }

            }
        }

        /// <summary>
        /// Hiding rather than closing keeps the instance, the fiducials and any pending point pick
        /// for the next time the form is shown.
        /// </summary>
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            Hide();
        }

        /// <summary>
        /// Moves a user-picked line to GEOREF and stores its endpoints as JSON with P1A/P1B. When
        /// CAT_CeckGeoref already finds a line on GEOREF that carries XData, the JSON goes onto the
        /// GEOREF layer record, the layer is locked and the label appears. Otherwise it goes onto
        /// the picked line itself. A failed XData write throws.
        /// </summary>
        private void DoCalib()
        {
            if (AnpPromptMng.SelectEntity(out Entity aCurEnt, "LINE", AnpCustomResource.msgSelLine) != 0)
                return;
            AnpLayerMng.CreateLayer("GEOREF", 2, out ObjectId aLayerId, false);
            AnpLayerMng.SetLayerToEntity(aLayerId, aCurEnt);
            var aCurLn = (aCurEnt as Line);
            var aStart = aCurLn.StartPoint;
            var aEnd = aCurLn.EndPoint;
            AnMapGeorefClass aBind = new AnMapGeorefClass();
            aBind.P1A = aStart;
            aBind.P1B = aEnd;
            bool bFg = CAT_CeckGeoref(out ObjectId cCurId1, out Point3d pt1, out Point3d pt2);
            if (bFg)
            {
                string aRes2 = JsonConvert.SerializeObject(aBind, Formatting.None);
                if (!Program.AnpDocument.Database.SetXData(aLayerId, "CAT_GEOA", "INFO", aRes2))
                {
                    throw new System.Exception("Fail save to XDATA");
                }
                if (!AnpLayerMng.Exist("GEOREF"))
                {
                    MessageBox.Show("Please check GEOREF layer. Unable to lock");
                    return;
                }
                AnpLayerMng.Lock("GEOREF", true);
                lblCalib.Visible = true;
            }
            else
            {
                string aRes = JsonConvert.SerializeObject(aBind, Formatting.None);
                if (!Program.AnpDocument.Database.SetXData(aCurEnt.ObjectId, "CAT_GEOA", "INFO", aRes))
                {
                    throw new System.Exception("Fail save to XDATA");
                }
            }
        }

        /// <summary>
        /// Takes the first line on GEOREF and returns its id together with the P1A/P1B points
        /// stored in its XData, with Z set to 0. It returns false, with origin points, when there
        /// is no line or no XData; in the second case cLine is already set.
        /// </summary>
        private bool CAT_CeckGeoref(out ObjectId cLine, out Point3d p1, out Point3d p2)
        {
            cLine = ObjectId.Null;
            p1 = Point3d.Origin;
            p2 = Point3d.Origin;

            bool bGetItem = AnpPromptMng.GetEntitiesIdByType("LINE", "GEOREF", out ObjectId[] aLineList);
            if (!bGetItem)
            {
                return false;
            }
            if (aLineList.Length == 0)
            {
                return false;
            }

            cLine = aLineList[0];

            bGetItem = Program.AnpDocument.Database.GetXData(cLine, "CAT_GEOA", "INFO", out string aResString);
            if (!bGetItem)
            {
                return false;
            }
            // JObject.Parse and the casts throw on malformed or incomplete JSON, and nothing here
            // catches them.
            var arpObj = JObject.Parse(aResString);
            double aX1 = (double)arpObj["P1A"]["X"];
            double aY1 = (double)arpObj["P1A"]["Y"];
            p1 = new Point3d(aX1, aY1, 0);
            double aX2 = (double)arpObj["P1B"]["X"];
            double aY2 = (double)arpObj["P1B"]["Y"];
            p2 = new Point3d(aX2, aY2, 0);
            return true;
        }

        /// <summary>
        /// Same as CAT_CeckGeoref, but reads the calibration JSON from the GEOREF layer record,
        /// which DoCalib writes on a second calibration.
        /// </summary>
        private bool CAT_CeckGeoref2(out ObjectId cLayerId, out Point3d p1, out Point3d p2)
        {
            cLayerId = ObjectId.Null;
            p1 = Point3d.Origin;
            p2 = Point3d.Origin;

            bool bGetItem = AnpLayerMng.GetLayerObjectId("GEOREF",out cLayerId);
            if (!bGetItem)
            {
                return false;
            }

            bGetItem = Program.AnpDocument.Database.GetXData(cLayerId, "CAT_GEOA", "INFO", out string aResString);
            if (!bGetItem)
            {
                return false;
            }
            var bind = JsonConvert.DeserializeObject<AnMapGeorefClass>(aResString);
            var arpObj = JObject.Parse(aResString);
            double aX1 = (double)arpObj["P1A"]["X"];
            double aY1 = (double)arpObj["P1A"]["Y"];
            p1 = new Point3d(aX1, aY1, 0);
            double aX2 = (double)arpObj["P1B"]["X"];
            double aY2 = (double)arpObj["P1B"]["Y"];
            p2 = new Point3d(aX2, aY2, 0);
            return true;
        }

        /// <summary>
        /// Shows the "Georef. active" label only when the GEOREF layer holds calibration XData.
        /// </summary>
        private void AnMappingMngr_Shown(object sender, EventArgs e)
        {
            bool bFg  = CAT_CeckGeoref2(out ObjectId cCurId, out Point3d minPoint2, out Point3d maxPoint2);
            if (bFg)
            {
                lblCalib.Visible = true;
            }
            else
            {
                lblCalib.Visible = false;
            }
        }
    }
}
