/*
 * Imports point files into the AutoCAD drawing as a named group of points, or, when the contour
 * option is chosen, draws border or bounding-box geometry from the files instead. A constructor or
 * the add-files link fills the list view, one row per file, holding name, format, separator, point
 * count and later the import result, while the format combo resets the separator, filter and text
 * controls to suit each format. The OK handler walks the checked rows and sends each file to the
 * AnpPointsMng reader for its format, collecting the created entities and points. From those it
 * then builds a block, an AutoCAD group, the XData and a model. The border polyline id, the colour
 * index and the block and group-points fields are shared by all handlers, and the block fields
 * persist between OK clicks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using ZenriTra.Class.AnpManagement;
using ZenriTra.Dialogs.Punti;

namespace ZenriTra 
{
    public partial class AnpPointsImportDlg : AnpBaseDlg
    {
        /// <summary>
        /// Border polyline that limits which points are imported or counted. It is set by the third
        /// constructor or by SelectPolyline and is read again on every add-files and OK click.
        /// </summary>
        ObjectId m_cPolyId;
        /// <summary>
        /// AutoCAD colour index passed to every import call. The Load handler overwrites this
        /// initial value with 1, and SelectColor replaces it with the user's choice.
        /// </summary>
        short m_nColorIndex = 7;
        /// <summary>
        /// Group of points built on the first successful point import. Later OK clicks only replace
        /// its Points list.
        /// </summary>
        AnpGroupPoints m_cGrPoints;
        /// <summary>
        /// Stays empty until the first point import creates the block. After that it is non-empty,
        /// which stops a second OK click from creating another block.
        /// </summary>
        string m_csBlockName = "";
        /// <summary>
        /// Id of the block created with m_csBlockName. All the ANP_GROUPPOINTS_* XData values are
        /// written to it.
        /// </summary>
        ObjectId m_cBlockId;

        /// <summary>
        /// A null group name returns before any format is selected, so the format combo keeps no
        /// selection and its change handler does not run.
        /// </summary>
        public AnpPointsImportDlg(string csGroupName)
        {
            InitializeComponent();

            if (csGroupName == null)
                return;

            m_txtGroupName.Text = csGroupName;
            // Setting the index raises SelectedIndexChanged, because the combo starts at -1. This
            // applies the separator, filter and text defaults for the item at that position.
            m_cmbFormatFile.SelectedIndex = 6;
        }

        /// <summary>
        /// Selects the format whose text equals csType. If csType is non-empty but matches no item,
        /// nothing is selected. An empty or null csType falls back to the same index the other
        /// constructors use.
        /// </summary>
        public AnpPointsImportDlg(string csGroupName, string csType)
        {
            InitializeComponent();
            m_txtGroupName.Text = csGroupName;
            if (!string.IsNullOrEmpty(csType))
            {
                foreach (var item in m_cmbFormatFile.Items)
                {
                    if (item.ToString() == csType)
                    {
                        m_cmbFormatFile.SelectedItem = item;
                        // Stops at the first match, so of several identical item texts only the
                        // first is selected.
                        return;
                    }
                }
            }
            else
                m_cmbFormatFile.SelectedIndex = 6;
        }

        /// <summary>
        /// Builds the file list from paths supplied by the caller, without any counting. Each row
        /// gets a format guessed from the extension, a space as separator and an empty count.
        /// Program.AnpProgressBar must already exist, because each file advances it.
        /// </summary>
        public AnpPointsImportDlg(string csGroupName, List<string> csFiles, ObjectId cPolyBorderId)
        {
            InitializeComponent();

            m_txtGroupName.Text = csGroupName;
            m_cPolyId = cPolyBorderId;

            AnpPointsMng cMng = new AnpPointsMng();
            AnpPolylineMng.GetPoints3DFromPolyline(m_cPolyId);

            string csSeparetor = " ";

            int nCont = 1;
            foreach (string csFile in csFiles)
            {
                ListViewItem cItem = m_lvFiles.Items.Add(System.IO.Path.GetFileName(csFile));
                cItem.Checked = true;
                cItem.Tag = csFile;

                string csPoints = "";

                // The upper-cased extension is tested with Contains, so ".asc" and ".ASC" both map
                // to ASC. Any extension other than ASC, LAS or PLY is listed as ENZ.
                if (System.IO.Path.GetExtension(csFile).ToUpper().Contains(".ASC"))
                {
                    cItem.SubItems.Add("ASC");
                }
                else if (System.IO.Path.GetExtension(csFile).ToUpper().Contains(".LAS"))
                {
                    cItem.SubItems.Add("LAS");
                }
                else if (System.IO.Path.GetExtension(csFile).ToUpper().Contains(".PLY"))
                {
                    cItem.SubItems.Add("PLY");
                }
                else
                {
                    cItem.SubItems.Add("ENZ");
                }

                // The rows must end up with four columns in the order format, separator, count, as
                // the OK handler reads them by index: 1 = format, 2 = separator, 3 = count/border.
                cItem.SubItems.Add(csSeparetor);
                cItem.SubItems.Add(csPoints);

                // The counter starts at 1, so after the last of three files the bar has been set
                // to 1, 2 and 3.
                Program.AnpProgressBar.SetProgressBarPrincValue(nCont++);
            }

            Cursor = Cursors.Arrow;

            if (m_lvFiles.Items.Count > 0)
            {
                m_lvFiles.Focus();
                // The list sorts ascending by file name, so item 0 is the first name in
                // alphabetical order, not the first path passed in.
                m_lvFiles.Items[0].Selected = true;
            }
            m_cmbFormatFile.SelectedIndex = 6;
        }

        /// <summary>
        /// Fornisco la possibilità all'utente di creare un nuovo gruppo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                //Controllo se è stato fornito almeno un file da elaborare
                List<string> lstFilePath = new List<string>();
                // First pass only checks that some work exists. A row counts if it is checked, its
                // path exists on disk, and the path has not been seen earlier in the list.
                foreach (ListViewItem cItem in m_lvFiles.Items)
                {
                    string f = cItem.Tag as string;
                    if (!lstFilePath.Contains(f) && cItem.Checked && System.IO.File.Exists(f))
                        lstFilePath.Add(f);
                }

                if (lstFilePath.Count == 0)
                {
                    AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgNoFileSel);
                    return;
                }

                // Se il nome del gruppo è vuoto visualizzo un messaggio
                if (string.IsNullOrEmpty(m_txtGroupName.Text))
                {
                    AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgNameRequired);
                    return;
                }

                // Recupero il nome del layer da utiizzare per proiettare i punti
                string csPointLayer = AnpCommon.LayerPunti + "_" + m_txtGroupName.Text.ToUpper();
                // The quote flag is read here once and passed to every reader, so both it and the
                // text height stay fixed for the whole run.
                bool bQuote = m_ckTestiQuote.Checked;

                // Recupero se devo inserirei testi dei nomi dei punti
                bool bTestiNomi = m_ckTestiNomi.Checked;

                // Recupero la dimensione del testo (Altezza) da utilizzare
                double sTextSize = (double)m_numFontSize.Value;

                // Recupero la scala di rappresentazione 
                double sScaleText = ((double)m_NumScale.Value) / 1000;

                //il fattore di scala del testo moltiplicato per l'altezza del testo
                sTextSize = sTextSize * sScaleText;

                // The filter spinner is read as a double here. The PLY, LAS and text-file branches
                // truncate it to int, while the JSON and ASC readers take the double unchanged.
                double nFilterValue = (double)m_numFiltro.Value;

                // bRes is declared outside the file loop. A file whose format and mode match no
                // branch leaves it unchanged, so it keeps the previous file's result, or false for
                // the first file, which ends the handler at the check below.
                bool bRes = false;

                Cursor = Cursors.WaitCursor;

                List<AnpPoint> allPoints = new List<AnpPoint>();

                int nTotFile = 0;
                // Clears the result column left by an earlier OK click and counts the checked rows
                // for the progress bar. The count includes rows whose file is missing or
                // duplicated, so the bar can stop short of its maximum.
                foreach (ListViewItem cItem in m_lvFiles.Items)
                {
                    // verifico se esiste la colonna delle info di importazione
                    if (cItem.SubItems.Count == 5)
                        cItem.SubItems[4].Text = "";
                    if (cItem.Checked)
                        nTotFile++;
                }

                // Recupero il poligono da utilizzare come area di bordo per i punti da importare
                List<Point3d> cPointsBorder = AnpPolylineMng.GetPoints3DFromPolyline(m_cPolyId);

                //inizializzo la barra di aanvanzamento
                Program.AnpProgressBar = new AnpProgressBar(Properties.AnpCustomResource.msgFileImport, Properties.AnpCustomResource.msgReadPointsInProgr, true, nTotFile, 1);
                // The bar is replaced here with a new one whose maximum is nTotFile. The finally
                // block closes whichever bar Program.AnpProgressBar holds when the handler leaves.
                Program.AnpProgressBar.Show(Program.MainPalette);

                // Every reader appends the entities it draws to cAddedEntList, which later becomes
                // the members of the AutoCAD group.
                List<AcadEntity> cAddedEntList = new List<AcadEntity>();
                List<AnpPoint> allAddedPoints = new List<AnpPoint>();

                // Se l'utente vuole importare i punti, elimino eventuali enti presenti nel gruppo
                if (m_rbImportPoint.Checked)
                    AnpGroupMng.ClearGroup(m_txtGroupName.Text);

                // ora visualizzo i punti
                lstFilePath = new List<string>();
                // Counts files finished without error and drives the bar. It starts at 1 so that
                // the first finished file fills step 1.
                int nFinito = 1;
                foreach (ListViewItem cItem in m_lvFiles.Items)
                {
                    if (cItem.SubItems.Count >= 5)
                        cItem.SubItems[4].Text = "";
                    string f = cItem.Tag as string;
                    if (!lstFilePath.Contains(f) && cItem.Checked && System.IO.File.Exists(f))
                    {
                        // Marks the path as done, so a second row with the same path is skipped
                        // and its result column stays blank.
                        lstFilePath.Add(f);
                        // Recupero il formato del file
                        string csFormat = cItem.SubItems[1].Text;
                        // Recupero il separatore
                        char caSep = cItem.SubItems[2].Text[0];
                        // Recupero gli eventuali bordi ( solo per i formati ENZ e PNEZ)
                        int nBorder = (int)AnpCommon.ConvertToDouble(cItem.SubItems[3].Text);

                        // Becomes the point count for point imports. Contour-mode branches leave
                        // it as "Ok" for the result column.
                        string csResult = "Ok";
                        long nPointsNr = 0;
                        // PLY is handled before the LAS/JSON/ASC chain. The last branch of that
                        // chain excludes PLY, so a PLY file never falls into the generic text
                        // reader.
                        if (csFormat == "PLY" && m_rbImportPoint.Checked)
                        {
                            try
                            {
                                int liFiltro = (int)nFilterValue;
                                var pointReadMng = new AnpPointsMng();
                                string message = string.Empty;
                                bRes = pointReadMng.ImportFilePLY(csPointLayer, f, cPointsBorder, bTestiNomi, bQuote,
                                                   sTextSize, m_nColorIndex, out nPointsNr, ref cAddedEntList, liFiltro, ref allAddedPoints, false, out message);
                                if (!bRes)
                                {
                                    // Thrown only to reach the catch just below. The reader's
                                    // message is shown and bRes stays false, so the loop ends at
                                    // the bRes check.
                                    throw new Exception(message);
                                }
                                csResult = nPointsNr.ToString();
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                            }
                        }
                        // In contour mode a LAS file calls no reader, so bRes keeps its earlier
                        // value.
                        if (csFormat == "LAS")
                        {
                            if (m_rbImportPoint.Checked)
                            {
                                try
                                {
                                    int liFiltro = (int)nFilterValue;
                                    var pointReadMng = new AnpPointsMng();
                                    AnpPointsCtx ParentPointsCtx = new AnpPointsCtx();
                                    ParentPointsCtx.Return = -1;
                                    ParentPointsCtx.Layer = csPointLayer;
                                    string message = string.Empty;
                                    bRes = pointReadMng.InportFileLAS(csPointLayer, f, cPointsBorder, bTestiNomi, bQuote,
                                                       sTextSize, m_nColorIndex, out nPointsNr, ref cAddedEntList, liFiltro, ref allAddedPoints, false, out message);
                                    if (!bRes)
                                    {
                                        throw new Exception(message);
                                    }
                                    csResult = nPointsNr.ToString();
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message);
                                }
                            }
                        }
                        else if (csFormat == "JSON")
                        {
                            if (m_rbImportPoint.Checked)
                            {
                                var pointReadMng = new AnpPointsMng();
                                // JSON points go into allPoints, not allAddedPoints. The filter
                                // value is passed without truncation.
                                bRes = pointReadMng.InportFileJson(csPointLayer, f, cPointsBorder, bTestiNomi, bQuote,
                                                                sTextSize, m_nColorIndex, out nPointsNr, ref cAddedEntList, nFilterValue, ref allPoints);
                                csResult = nPointsNr.ToString();
                            }
                        }
                        else if (csFormat == "JSON-ANALIST")
                        {
                            if (m_rbImportPoint.Checked)
                            {
                                List<object> fullData = new List<object>();
                                // A static reader, unlike the other formats. Its fullData list is
                                // filled by reference but not read afterwards in this handler.
                                bRes = AnpPointsMng.ImportFileJsonMelbelixRtk(csPointLayer, f, cPointsBorder, bTestiNomi, bQuote,
                                                                sTextSize, m_nColorIndex, out nPointsNr, ref cAddedEntList, nFilterValue, ref allPoints, ref fullData, true);
                                csResult = nPointsNr.ToString();
                            }
                        }
                        else if (csFormat == "ASC")
                        {
                            if (m_rbImportPoint.Checked)
                            {
                                var pointReadMng = new AnpPointsMng();
                                // The ASC point reader receives neither points list, so ASC files
                                // add entities to the group but no entries to the group's Points.
                                bRes = pointReadMng.InportFileAsc(csPointLayer, f, cPointsBorder, bTestiNomi, bQuote,
                                                    sTextSize, m_nColorIndex, out nPointsNr, ref cAddedEntList, nFilterValue);
                                csResult = nPointsNr.ToString();
                            }
                            else
                            {
                                var pointReadMng = new AnpPointsMng();
                                // Contour mode for ASC draws a border from the file, under the
                                // group name, with no text settings and no border polygon.
                                bRes = pointReadMng.InportBorderFileAsc(m_txtGroupName.Text, f, m_nColorIndex);
                            }
                        }
                        else if (csFormat != "PLY")
                        {
                            // Reached by every format not caught above, except PLY, for example
                            // ENZ, PNEZ, PTS or USER. caSep comes from column 2, which both row
                            // builders fill with at least one character.
                            if (m_rbImportPoint.Checked)
                            {
                                int liFiltro = (int)nFilterValue;
                                // This file's own list is appended to allPoints, so with several
                                // text files it holds the points of all of them.
                                List<AnpPoint> filePoints;
                                // InportFile fills allAddedPoints by reference and also returns
                                // this file's points separately.
                                bRes = InportFile(csPointLayer, f, csFormat, caSep, cPointsBorder, out nPointsNr, ref cAddedEntList, ref allAddedPoints, out filePoints, liFiltro);
                                if (filePoints != null)
                                    allPoints.AddRange(filePoints);
                                csResult = nPointsNr.ToString();
                            }
                            else
                            {
                                var pointReadMng = new AnpPointsMng();
                                // Contour mode for text formats builds a bounding box, with
                                // nBorder taken from column 3 of the row.
                                bRes = pointReadMng.InportBoundingBoxFile(m_txtGroupName.Text, f, csFormat, caSep, m_nColorIndex, nBorder);
                            }
                        }

                        // A failed file stops the whole run. Later rows stay unprocessed, no group
                        // or model is created, and the finally block still closes the bar.
                        if (!bRes)
                        {
                            Cursor = Cursors.Arrow;
                            return;
                        }

                        Program.AnpProgressBar.SetProgressBarPrincValue(nFinito++);

                        // Without this the row's single style would override the green colour
                        // given to the result cell.
                        cItem.UseItemStyleForSubItems = false;

                        // The result cell is added on the first run and coloured green. Later runs
                        // only overwrite its text, so the colour set the first time is kept.
                        if (cItem.SubItems.Count < 5)
                            cItem.SubItems.Add(csResult).ForeColor = Color.Green;
                        else
                            cItem.SubItems[4].Text = csResult;
                    }
                }
                // Runs only once per dialog. After it the group name box is disabled, so later OK
                // clicks cannot change the name the block and XData refer to.
                if (m_rbImportPoint.Checked && string.IsNullOrEmpty(m_csBlockName))
                {
                    var name = m_txtGroupName.Text;
                    m_txtGroupName.Enabled = false;
                    // A fresh Random gives a suffix from 0 to 999. Group "quota" could become
                    // "ANP_GROUPPOINTS_QUOTA_417".
                    var x = new System.Random().Next(1000);
                    m_csBlockName = "ANP_GROUPPOINTS_" + name.ToUpper() + "_" + x.ToString();
                    // m_cGrPoints is only created and registered in the document's group-points
                    // list when the block is created.
                    if (AnpBlockMng.CreateBlock(m_csBlockName, out m_cBlockId))
                    {
                        m_cGrPoints = new AnpGroupPoints(m_cBlockId, name);
                        // If import from .pts file, all points already in pointsList (allPoints)
                        // and allAddedPoints are empty, otherwise, when import in cloud mode
                        // we have all points into allAddedPoints and allPoints is empty
                        if (allPoints != null && allPoints.Count > 0)
                        {
                            m_cGrPoints.Points = allPoints;
                        }
                        else
                        {
                            m_cGrPoints.Points = allAddedPoints;
                        }
                        Program.AnpDocument.Database.GroupPointsList.Add(m_cGrPoints);
                    }
                }

                // Repeats the Points choice from above so that an OK click after the first one,
                // where no new block is made, still stores the points read in that run.
                if (m_rbImportPoint.Checked)
                {
                    // Wraps all entities drawn in this run into an AutoCAD group named after the
                    // text box.
                    AcadGroup cGroup = AnpGroupMng.CreateGroup(m_txtGroupName.Text, cAddedEntList);
                    if (allPoints != null && allPoints.Count > 0)
                    {
                        m_cGrPoints.Points = allPoints;
                    }
                    else
                    {
                        m_cGrPoints.Points = allAddedPoints;
                    }
                    // Aggiungo l'XData al blocco
                    Program.AnpDocument.Database.SetXData(m_cBlockId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_NAME", m_txtGroupName.Text);
                    // The COM group's ObjectID is turned back into a managed ObjectId so that its
                    // handle can be stored as a decimal string in the block's XData.
                    ObjectId cAcadGroupId = new ObjectId(new System.IntPtr(cGroup.ObjectID));
                    string csAcadGroupId = cAcadGroupId.Handle.Value.ToString();
                    Program.AnpDocument.Database.SetXData(m_cBlockId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_GPID", csAcadGroupId);
                    // Stores the height already multiplied by the scale. For example, font 2.0 at
                    // scale 500 is stored as 1, and the scale is stored separately as 0.5.
                    Program.AnpDocument.Database.SetXData(m_cBlockId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_HTEXT", sTextSize.ToString());
                    Program.AnpDocument.Database.SetXData(m_cBlockId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_STEXT", sScaleText.ToString());
                    Program.AnpDocument.Database.SetXData(m_cBlockId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_COLORINDEX", m_nColorIndex.ToString());
                    // The flags are stored as "1" or "0" strings, one XData entry per key, all
                    // under AnpCommon.AppXDataName.
                    if (bTestiNomi)
                        Program.AnpDocument.Database.SetXData(m_cBlockId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_DRAWNOMI", "1");
                    else
                        Program.AnpDocument.Database.SetXData(m_cBlockId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_DRAWNOMI", "0");
                    if (bQuote)
                        Program.AnpDocument.Database.SetXData(m_cBlockId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_DRAWQUOTE", "1");
                    else
                        Program.AnpDocument.Database.SetXData(m_cBlockId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_DRAWQUOTE", "0");

                }


                // Registers a model with the group name only if none exists yet. Its single layer
                // is the point layer, which is created first when missing.
                if (m_rbImportPoint.Checked)
                {
                    // Aggiungo anche il gruppo al modello se non esiste
                    string csModel = m_txtGroupName.Text;
                    string csNewModel = m_txtGroupName.Text;
                    if (!AnpModelMng.ExistModel(csModel))
                    {
                        // recupero il layer dei punti
                        if (!AnpLayerMng.GetLayerFromName(csPointLayer, out AnpLayer cPointLayer))
                        {
                            // Creo il layer altrimenti il modello non viene caricato correttamente
                            // Creo il layer con quel nome
                            if (!AnpLayerMng.CreateLayer(csPointLayer, 1, out ObjectId cAnpLayer, false))
                            {
                                // These exceptions are caught by the outer catch, which shows the
                                // message; the bar is then closed in finally.
                                throw new Exception("Failed creating layer " + csPointLayer);
                            }
                            if (!AnpLayerMng.GetLayerFromName(csPointLayer, out cPointLayer))
                            {
                                throw new Exception("Failed getting layer " + csPointLayer);
                            }
                        }
                        var lsLayer = new List<AnpLayer>();
                        lsLayer.Add(cPointLayer);

                        // creo il modello
                        AnpModelMng.CreateModel(csNewModel, lsLayer);
                    }
                }

                // The wait cursor is restored only on success or on the failed-file return. If the
                // outer catch runs, the cursor is left as it was.
                Cursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                // elimino la barra di avanzamento
                Program.AnpProgressBar.Close();
            }

        }

        /// <summary>
        /// Reads the text options straight from the controls and forwards them to
        /// AnpPointsMng.ImportFile. It returns false, with zero points and an empty list, when the
        /// file does not exist.
        /// </summary>
        private bool InportFile(string csLayer, string csFilePath, string csFormat, char caSep,
                                List<Point3d> cPointsBorder,
                                out long nPoints,
                                ref List<AcadEntity> cEntitiesList,
                                ref List<AnpPoint> cPointsList,
                                out List<AnpPoint> _points, int nFiltro, bool bMesh = false)
        {
            _points = new List<AnpPoint>();
            nPoints = 0;
            if (!System.IO.File.Exists(csFilePath))
                return false;

            bool bQuote = m_ckTestiQuote.Checked;

            // Recupero se devo inserirei testi dei nomi dei punti
            bool bTestiNomi = m_ckTestiNomi.Checked;

            // Recupero la dimensione del testo (Altezza) da utilizzare
            double sTextSize = (double)m_numFontSize.Value;

            // Recupero la scala di rappresentazione 
            double sScaleText = (double)m_NumScale.Value;

            // Recupero il nome del gruppo
            string csGroupName = m_txtGroupName.Text;

            AnpPointsMng cMng = new AnpPointsMng();

            return cMng.ImportFile(csLayer, csFilePath, csFormat, caSep, csGroupName, sTextSize, sScaleText,
                                   bTestiNomi, bQuote, cPointsBorder, m_nColorIndex, out nPoints, ref cEntitiesList, ref cPointsList, out _points, nFiltro, bMesh);
        }

        private void AnpPointsInportDlg_Load(object sender, EventArgs e)
        {
            // Replaces the field's initial value every time the form loads, and shows the colour
            // on the swatch.
            m_nColorIndex = 1;
            m_btnColor.BackColor = AnpUtil.GetColor(m_nColorIndex);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            AnpPointsMng cMng = new AnpPointsMng();
            // Default filter for text formats. The formats tested below replace it, and any other
            // format text keeps this one.
            string csFilter = "Text files|*.txt|XYZ files|*.xyz|All files|*.*";
            openFileDialog1.Filter = csFilter;
            if (m_cmbFormatFile.Text == "ASC")
                openFileDialog1.Filter = "asc files|*.asc|All files|*.*";
            else if (m_cmbFormatFile.Text == "LAS")
                openFileDialog1.Filter = "las files|*.las|All files|*.*";
            else if (m_cmbFormatFile.Text == "JSON")
                openFileDialog1.Filter = "Json files|*.json|All files|*.*";
            else if (m_cmbFormatFile.Text == "JSON-ANALIST")
                openFileDialog1.Filter = "Analist RTK Anls, Json files|*.anls;*.json|All files|*.*";
            else if (m_cmbFormatFile.Text == "PTS")
                openFileDialog1.Filter = "PTS files|*.pts|Text files|*.txt|XYZ files|*.xyz|All files|*.*";

            // The file dialog allows multiple selection, so a single click can add several rows.
            if (openFileDialog1.ShowDialog() == DialogResult.Cancel)
                return;

            // estraggo dal file il numero dei punti
            string csFormat = m_cmbFormatFile.Text;

            string csSeparetor = m_cmbSeparetor.Text;
            // An empty separator becomes a space, so column 2 always holds at least one character
            // for the OK handler.
            if (string.IsNullOrEmpty(csSeparetor))
                csSeparetor = " ";

            Cursor = Cursors.WaitCursor;

            // Recupero il bordo per fare le verifiche di conteggio
            List<Point3d> border = AnpPolylineMng.GetPoints3DFromPolyline(m_cPolyId);

            // Each selected file gets a row and is counted against the current border. Choosing
            // the same file twice adds two rows, but the OK handler imports that path only once.
            foreach (var file in openFileDialog1.FileNames)
            {
                ListViewItem cItem = m_lvFiles.Items.Add(System.IO.Path.GetFileName(file));
                cItem.Checked = true;
                cItem.Tag = file;
                cItem.SubItems.Add(m_cmbFormatFile.Text);
                cItem.SubItems.Add(csSeparetor);

                //estraggo dal file il numero dei punti
                string csPoints = "";

                // ASC and LAS have their own counters. Every other format is counted with the
                // first separator character and the combo's format text.
                if (m_cmbFormatFile.Text == "ASC")
                    csPoints = cMng.GetFileAscNumPoints(file, border).ToString();
                else if (m_cmbFormatFile.Text == "LAS")
                    csPoints = cMng.GetFileLASNumPoints(file, border).ToString();
                else
                    csPoints = cMng.GetNumberPointsFromFile(file, csFormat, csSeparetor[0], border).ToString();

                cItem.SubItems.Add(csPoints);
            }

            Cursor = Cursors.Arrow;

            if (m_lvFiles.Items.Count > 0)
            {
                m_lvFiles.Focus();
                m_lvFiles.Items[0].Selected = true;
            }
        }

        /// <summary>
        /// Gestione del click sulla checkbox che governa la visualizzazione dei testi
        /// imposto i parametri dei testi a seconda se sono stati abilitati o disabilitai
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_ckTesti_CheckedChanged(object sender, EventArgs e)
        {
            // Only the quote checkbox is wired to this handler, so the names checkbox does not
            // change whether the size and scale spinners are enabled.
            if (m_ckTestiQuote.Checked)
            {
                m_numFontSize.Enabled = true;
                m_NumScale.Enabled = true;
            }
            else
            {
                m_numFontSize.Enabled = false;
                m_NumScale.Enabled = false;
            }
        }

        /// <summary>
        /// Chiudo la finestra di dialogo se l'utente abbondona la procedura
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            // After closing, the palette is reset and the AutoCAD document is activated again, so
            // focus goes back to the drawing.
            Close();
            Program.MainPalette.InitializeControl();

            Program.AnpDocument.ActiveAcadDocument.Activate();
        }

        /// <summary>
        /// Cambio le opzioni di importazione punti a seconda del formato selezionato
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_cmbFormatFile_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Setting the text checkboxes here also fires the quote handler, which enables or
            // disables the size and scale spinners to match. Every branch hides the mesh checkbox.
            if (m_cmbFormatFile.Text == "ASC")
            {
                m_cmbSeparetor.Enabled = false;
                m_numFiltro.Enabled = true;
                // ASC keeps the current filter value and only switches to one decimal place with a
                // 0.1 step.
                m_numFiltro.DecimalPlaces = 1;
                m_numFiltro.Increment = 0.10M;
                m_ckTestiNomi.Checked = false;
                m_ckTestiQuote.Checked = false;
                m_cCreateMesh.Visible = false;
            }
            else if (m_cmbFormatFile.Text == "LAS")
            {
                m_cmbSeparetor.Enabled = false;
                m_numFiltro.Enabled = true;
                // Value is set before DecimalPlaces, so a previous one-decimal ASC value is
                // replaced by the whole number 5000.
                m_numFiltro.Value = 5000;
                m_numFiltro.DecimalPlaces = 0;
                m_numFiltro.Increment = 100;
                m_ckTestiNomi.Checked = false;
                m_ckTestiQuote.Checked = false;
                m_cCreateMesh.Visible = false;
            }
            else if (m_cmbFormatFile.Text == "PLY")
            {
                m_cmbSeparetor.Enabled = false;
                m_numFiltro.Enabled = true;
                m_numFiltro.Value = 5000;
                m_numFiltro.DecimalPlaces = 0;
                m_numFiltro.Increment = 100;
                m_ckTestiNomi.Checked = false;
                m_ckTestiQuote.Checked = false;
                m_cCreateMesh.Visible = false;
            }
            else if (m_cmbFormatFile.Text == "PTS")
            {
                m_cmbSeparetor.Enabled = true;
                // PTS enables the separator and forces a space, with a filter default of 10.
                m_cmbSeparetor.Text = " ";
                m_numFiltro.Enabled = true;
                m_numFiltro.Value = 10;
                m_numFiltro.DecimalPlaces = 0;
                m_numFiltro.Increment = 1;
                m_ckTestiNomi.Checked = false;
                m_ckTestiQuote.Checked = false;
                m_cCreateMesh.Visible = false;
            }
            else if (m_cmbFormatFile.Text == "USER")
            {
                m_cmbSeparetor.Enabled = false;
                m_numFiltro.Enabled = true;
                m_numFiltro.Value = 0;
                m_numFiltro.DecimalPlaces = 0;
                m_numFiltro.Increment = 1;
                m_ckTestiNomi.Checked = true;
                m_ckTestiQuote.Checked = true;
                m_cCreateMesh.Visible = false;

                // USER opens the user-format dialog. On OK the separator combo takes the separator
                // stored in the settings; on cancel it keeps its current text.
                AnpPointsUserFormatDlg dlg = new AnpPointsUserFormatDlg();
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    m_cmbSeparetor.Text = Settings.Default.g_csFormatoInputSep;
                }
            }
            else
            {
                // Any other format, for example ENZ or PNEZ, enables the separator, sets the
                // filter to 0 and turns both text options on.
                m_cmbSeparetor.Enabled = true;
                m_numFiltro.Enabled = true;
                m_numFiltro.Value = 0;
                m_numFiltro.DecimalPlaces = 0;
                m_numFiltro.Increment = 1;
                m_ckTestiNomi.Checked = true;
                m_ckTestiQuote.Checked = true;
                m_cCreateMesh.Visible = false;
            }
        }

        private void m_linkNewBorder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectPolyline();
        }

        private void m_cBtnSelPoint_Click(object sender, EventArgs e)
        {
            SelectPolyline();
        }

        private void SelectPolyline()
        {
            // The dialog is hidden so the user can pick the polyline in the drawing. Form.Opacity
            // runs from 0 to 1 and larger values are clamped, so the later 100 restores full
            // opacity.
            this.Opacity = 0;
            this.Visible = false;
            Entity cEnt;
            // Only LWPOLYLINE or POLYLINE entities can be picked. A return of 1 or more is treated
            // as failure: the dialog reappears and m_cPolyId keeps its previous value.
            if (AnpPromptMng.SelectEntity(out cEnt, "LWPOLYLINE,POLYLINE", Properties.AnpCustomResource.msgSelPolyline) >= 1)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgobjError);
                this.Visible = true;
                this.Opacity = 100;
                return;
            }
            this.Opacity = 100;
            this.Visible = true;
            // The new border affects later OK clicks and counts. Counts already shown in the list
            // are not recomputed.
            m_cPolyId = cEnt.ObjectId;
            Cursor = Cursors.Arrow;
        }

        private void m_rbImportPoint_CheckedChanged(object sender, EventArgs e)
        {
            // With contour mode chosen, the text options, group name and border selection are all
            // disabled.
            m_pnlDetails.Enabled = m_rbImportPoint.Checked;
            m_pnlModel.Enabled = m_rbImportPoint.Checked;
            m_linkSelPoly.Enabled = m_rbImportPoint.Checked;
            m_cBtnSelPoly.Enabled = m_rbImportPoint.Checked;
        }

        private void m_lvFiles_KeyDown(object sender, KeyEventArgs e)
        {
            // controllo se ci sono items selezionati
            if (m_lvFiles.SelectedItems.Count == 0)
                return;

            // se viene premuto il tasto CANC
            if (e.KeyValue == 46)
            {
                // With MultiSelect off there is at most one selected item, so index 0 is the one
                // to remove.
                ListViewItem it = m_lvFiles.SelectedItems[0];
                int nIndex = it.Index;
                // rimuovo l'elemento selezionato
                it.Remove();

                // controllo se ci sono altri elementi
                if (m_lvFiles.Items.Count == 0)
                    return;

                // se l'indice dell'elemento rimare più uno, prendo l'elemnto precedente
                if (nIndex >= m_lvFiles.Items.Count)
                {
                    // Removing the last row moves the selection back one. With 3 rows, removing
                    // index 2 leaves 2 rows, so index 1 is selected.
                    m_lvFiles.Items[nIndex - 1].Selected = true;
                    return;
                }

                // se l'indice dell'elemento restitusce qualcosa allora è OK
                if (nIndex >= 0)
                {
                    // Otherwise the row that moved into the removed slot is selected. Removing
                    // index 0 of 3 selects the former second row.
                    m_lvFiles.Items[nIndex].Selected = true;
                    return;
                }
            }
        }

        private void m_LinkColorProj_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectColor();
        }

        private void m_btnColor_Click(object sender, EventArgs e)
        {
            SelectColor();
        }

        private void SelectColor()
        {
            // Uses the AutoCAD colour dialog, so the choice is an AutoCAD colour index rather than
            // an RGB value.
            Autodesk.AutoCAD.Windows.ColorDialog cDlg = new Autodesk.AutoCAD.Windows.ColorDialog();
            if (cDlg.ShowDialog() == DialogResult.OK)
            {
                m_nColorIndex = cDlg.Color.ColorIndex;
                // The swatch is repainted from the index, so it shows the colour the imported
                // entities will get.
                m_btnColor.BackColor = AnpUtil.GetColor(m_nColorIndex);
            }
        }

        private void m_btnVideo_Click(object sender, EventArgs e)
        {
            // Only passes the key "IMPORTPOINTS"; the matching video is resolved by
            // AnpDownloadVideoMng.
            AnpDownloadVideoMng.ShowVideo("IMPORTPOINTS");
        }

        private void m_cCreateMesh_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cCheck = sender as CheckBox;
            // The presets dialog opens only when the box becomes checked. Unchecking it does
            // nothing, and the dialog's result is not read here.
            if (cCheck.Checked)
            {
                AnpMeshPresetsDlg wnd = new AnpMeshPresetsDlg();
                wnd.ShowDialog(this);
            }
        }
        
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when it was created and the call comes from
            // Dispose(true), before the base form releases its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
