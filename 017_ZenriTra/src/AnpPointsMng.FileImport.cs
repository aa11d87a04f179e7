/*
 * Reads survey points from delimited text files, keeps only those inside an optional border
 * polygon, and draws them into the model space of the active drawing. GetNumberPointsFromFile only
 * counts matching lines. ImportFile parses the file through GetPointsFromUserFormat or
 * GetPointsFromFile, then draws the parsed points inside a single document lock and transaction,
 * and can also export a PLY mesh file. FileDecimator writes a thinned copy of a file.
 * ImportFileFromBlocks builds points from the attributes of block references and registers them as
 * a named point group. The two short DrawPoint wrappers either open their own lock and transaction
 * or reuse the document and block table record held in AnpTransactionMng.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.Interop.Common;
using ZenriTra.Properties;
using System.Diagnostics;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Internal.Reactors;

namespace ZenriTra
{
    internal partial class AnpPointsMng
    {
        /// <summary>
        /// Counts the points a file would give. With a border, a line counts only if its east/north
        /// pair falls inside the polygon. Without a border, every non-empty line counts. A missing
        /// file returns 0. The format string only chooses which token holds east and which holds
        /// north; elevation and other columns are ignored here.
        /// </summary>
        public int GetNumberPointsFromFile(string csFilePath, string csFormat, char csSep, List<Point3d> cPointsBorder)
        {
            int idxEst = -1;
            int idxNord = -1;

            // For example, "PNEZ" with the line "P1 5.0 10.0 2.0" and separator ' ' gives the
            // tokens [P1, 5.0, 10.0, 2.0], so north = 5.0 (index 1) and east = 10.0 (index 2).
            switch (csFormat)
            {
                case "ENZ":
                    idxEst = 0;
                    idxNord = 1;
                    break;
                case "NEZ":
                    idxNord = 0;
                    idxEst = 1;
                    break;
                case "PEN":
                    idxEst = 1;
                    idxNord = 2;
                    break;
                case "PNE":
                    idxNord = 1;
                    idxEst = 2;
                    break;
                case "PENZ":
                    idxEst = 1;
                    idxNord = 2;
                    break;
                case "PNEZ":
                    idxNord = 1;
                    idxEst = 2;
                    break;
                case "PENZD":
                    idxEst = 1;
                    idxNord = 2;
                    break;
                case "PNEZD":
                    idxNord = 1;
                    idxEst = 2;
                    break;
                default:
                    idxNord = 1;
                    idxEst = 2;
                    // For an unrecognised format, the csSep argument is replaced by the first
                    // character of the configured input separator, but only when that setting is
                    // not empty.
                    if (Settings.Default.g_csFormatoInputSep.Length > 0)
                        csSep = Settings.Default.g_csFormatoInputSep[0];
                    break;
            }

            int nPointsCount = 0;

            if (!File.Exists(csFilePath))
                return 0;
            
            // A polygon needs at least three vertices, so a border list with fewer points is
            // treated the same as no border.
            bool bIsBorder = false;
            if (cPointsBorder != null && cPointsBorder.Count > 2)
                bIsBorder = true;

            string[] lines;
            // The whole file is read here only to get the line count for the progress bar maximum.
            // The lines are then read a second time through the StreamReader below.
            lines = File.ReadAllLines(csFilePath);
            int nLines = lines.Length;

            // Show progress bar point button controlle
            Program.ProgressBarChanged(AnpCustomResource.m_msgReadFile + " " + Path.GetFileName(csFilePath) + " " + AnpCustomResource.m_msgInProgress, true, nLines);

            int i = 0;
            StreamReader oSr = new StreamReader(csFilePath);
            while (oSr.Peek() >= 0)
            {
                // Show progress bar point button controlle
                if (i++ % 10000 == 0)
                    Program.ProgressBarChanged2(AnpCustomResource.m_msgReadFile + " " + Path.GetFileName(csFilePath) + " " + AnpCustomResource.m_msgInProgress, false, i);

                string csLine = oSr.ReadLine().Trim();
                // Tabs become spaces after trimming. Tab-separated columns therefore split
                // correctly only when csSep is a space.
                csLine = csLine.Replace("\t", " ");

                if (bIsBorder)
                {
                    // Empty tokens are dropped, so repeated separators such as several spaces do
                    // not shift the column indices.
                    string[] items = csLine.Split(csSep);
                    List<string> listValue = new List<string>();
                    for (int nItem = 0; nItem < items.Length; nItem++)
                    {
                        if (items[nItem] == "")
                            continue;

                        listValue.Add(items[nItem]);
                    }
                    double dEst = 0.0;
                    double dNord = 0.0;
                    // A column missing from a short line leaves that coordinate at 0.0.
                    if (idxEst != -1 && listValue.Count > idxEst)
                        dEst = AnpCommon.ConvertToDouble(listValue[idxEst]);
                    if (idxNord != -1 && listValue.Count > idxNord)
                        dNord = AnpCommon.ConvertToDouble(listValue[idxNord]);

                    Point3d anpPt = new Point3d(dEst, dNord, 0.0);

                    // The polygon test uses Z = 0, so only the plan position decides whether a
                    // point is inside.
                    if (!AnpUtil.PointInPolygon(anpPt, cPointsBorder))
                        continue;
                }
                else if (String.IsNullOrEmpty(csLine))
                    continue;

                // Under a border, empty lines are not skipped. They parse to (0,0) and count if
                // that point lies inside the polygon.
                nPointsCount++;
            }
            oSr.Close();

            return nPointsCount;
        }
        /// <summary>
        /// Imports a point file into the drawing. cPointsList receives every parsed point, while
        /// _points and nPointsOut cover only the points actually drawn, which is every nFiltro-th
        /// one. Returns false if the file is missing, the PLY export fails, or any exception occurs
        /// inside the transaction. ReplaceCodes, the zoom command and the palette refresh run only
        /// when the import succeeds.
        /// </summary>
        public bool ImportFile(string csLayer, string csFilePath, string csFormat, char csSep, string csGroupName, double nFontSize, double nNumScale, bool bDrawNomi, bool bDrawQuote, List<Point3d> cPointsBorder, short nColorIndex, out long nPointsOut, ref List<AcadEntity> cEntitiesList, ref List<AnpPoint> cPointsList, out List<AnpPoint> _points, int nFiltro = 0, bool bCreateMesh = false)
        {
            _points = new List<AnpPoint >();
            Point3dCollection po_3ds = new Point3dCollection();
            nPointsOut = 0;
            long nPointsCount = 0;

            if (!File.Exists(csFilePath))
                return false;

            // A filter of zero or less means no decimation: every point is drawn.
            if (nFiltro <= 0)
                nFiltro = 1;

            // The main layer's colour is built from nColorIndex; the same colour object is reused
            // for the "_NOMI" layer.
            Autodesk.AutoCAD.Colors.Color color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByLayer, nColorIndex);

            // Init new layer
            ObjectId objLayerId;
            // Label layers are created only when their labels are drawn: "_QUOTE" for elevations and
            // "_NOMI" for names, the layers DrawPoint puts the labels on.
            AnpLayerMng.Create(csLayer, true, color, false, out objLayerId);
            if (bDrawQuote)
                AnpLayerMng.Create(csLayer + "_QUOTE", true, null, false, out objLayerId);
            if (bDrawNomi)
                AnpLayerMng.Create(csLayer + "_NOMI", true, color, false, out objLayerId);

            // Get border
            bool bIsBorder = false;
            if (cPointsBorder != null && cPointsBorder.Count > 2)
                bIsBorder = true;

            // Text height is the font size times the scale divided by 1000. For example, nFontSize
            // 2.5 and nNumScale 500 give dScal 0.5 and dHeight 1.25.
            double dHeight = nFontSize;
            double dScal = nNumScale / 1000;
            dHeight = dHeight * dScal;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (DocumentLock acLckDoc = doc.LockDocument())
            {
                List<AnpPoint> cPointsListImport;
                // "FORMATO UTENTE" selects the column layout configured in settings. Every other
                // format string goes to the fixed layouts in GetPointsFromFile.
                if (csFormat == "FORMATO UTENTE")
                    GetPointsFromUserFormat(csFilePath, csGroupName, bIsBorder, cPointsBorder, out cPointsListImport);
                else 
                    GetPointsFromFile(csFilePath, csGroupName, csSep, csFormat, bIsBorder, cPointsBorder, out cPointsListImport);

                // The count is taken before decimation, so it also sets the loop bound and the
                // progress bar maximum.
                nPointsCount = cPointsListImport.Count;
                cPointsList.AddRange(cPointsListImport);

                using (Transaction acTr = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        BlockTable acBlkTbl = (BlockTable)acTr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
                        // Model space is opened for read only. The record is handed to DrawPoint,
                        // which receives it together with the document.
                        BlockTableRecord acBlkTblRec = (BlockTableRecord)acTr.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForRead);

                        // Show progress bar point button controlle
                        Program.ProgressBarChanged(AnpCustomResource.m_msgDrawPointsFile + " " + Path.GetFileName(csFilePath) + " " + AnpCustomResource.m_msgInProgress, true, (Int32)nPointsCount);

                        string csNameFile = Path.GetFileName(csFilePath);
                        // bIsDrawQuote is passed in the same argument slot where the wrappers
                        // below pass bCreateBlock.
                        bool bIsDrawQuote = false;
                        bool bIsWriteNow = true;
                        // Above 100000 points, the last DrawPoint argument becomes false instead
                        // of true.
                        if (nPointsCount > 100000)
                            bIsWriteNow = false;

                        Extents3d extendPoints = new Extents3d();
                        Point3d pointPrev = Point3d.Origin;

                        // Progress bar
                        for (long i = 0; i < nPointsCount; i ++)
                        {
                            // The message shows progress in decimated units. With i = 20000 and
                            // nFiltro = 4, it reads "5000 of" nPointsCount / 4.
                            if (i > 0 && (i % 10000) == 0)
                                Program.ProgressBarChanged2(AnpCustomResource.m_msgReadFile + " " + csNameFile + " ... (" + (i / nFiltro).ToString() + " " + AnpCustomResource.m_msgOf + " " + (nPointsCount / nFiltro).ToString() + ")", false, (Int32)i);

                            // Keeps indices 0, nFiltro, 2·nFiltro and so on. With nFiltro = 3, the
                            // points at indices 0, 3, 6 and onward are drawn.
                            if (nFiltro > 1)
                                if (i % nFiltro != 0)
                                    continue;

                            nPointsOut++;

                            AnpPoint anpPoint = cPointsListImport[(Int32)i];

                            DrawPoint(anpPoint, csLayer, ref cEntitiesList, bIsDrawQuote, dHeight, bDrawQuote, bDrawNomi, false, false, doc, acBlkTblRec, bIsWriteNow);

                            // Get 3Dpoint
                            pointPrev = new Point3d(anpPoint.X * dScal, anpPoint.Y * dScal, anpPoint.Z * dScal);
                            extendPoints.AddPoint(pointPrev);

                            _points.Add(anpPoint);
                            po_3ds.Add(pointPrev);

                            anpPoint.Dispose();
                        }

                        // Create mesh
                        if (bCreateMesh)
                        {
                            // Each mesh vertex is shifted so the extents minimum becomes the
                            // origin, then multiplied by 1,000,000. For example, (100.5, 200.25,
                            // 10) with a minimum of (100, 200, 10) becomes (500000, 250000, 0).
                            Point3dCollection pvs = new Point3dCollection();
                            double coord = 1000000;
                            foreach (Point3d p3d in po_3ds)
                            {
                                pvs.Add(new Point3d(
                                     coord * (p3d.X - extendPoints.MinPoint.X),
                                     coord * (p3d.Y - extendPoints.MinPoint.Y),
                                     coord * (p3d.Z - extendPoints.MinPoint.Z)));
                            }
                            // The PLY file is written next to the source, with ".ply" appended to
                            // the full name; for example, rilievo.txt becomes rilievo.txt.ply.
                            string csFileOut = csFilePath + ".ply";

                            // Returning here leaves the using block without calling Commit. The
                            // transaction is then aborted, but cPointsList has already been
                            // extended.
                            if (AnpUtil.ExportPLY(pvs, csFileOut) != AnpCommon.Status.Ok)
                                return false;
                        }

                        acTr.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        // The error message shows only the stack trace; the import then reports
                        // failure.
                        AnpCommon.AnpMessageError(ex.StackTrace);
                        return false;
                    }
                }
            }

            // Runs over the whole cPointsList passed in by the caller, not just the points added
            // by this call.
            ReplaceCodes(ref cPointsList);

            AnpPromptMng.SendToAcadCommand("_zoom _e ");
            Program.MainPalette.InitializeControl();

            return true;
        }

        /// <summary>
        /// Writes "&lt;name&gt;_new&lt;ext&gt;" in the same folder, keeping a line only when its
        /// point lies more than dDistMin from the last kept point. For example, with dDistMin =
        /// 1.0, the points (10,10), (10.5,10) and (11.2,10) give: kept, skipped (distance 0.5),
        /// kept (distance 1.2). When the "ASC" format is configured, the whole job goes to
        /// DecimatorFileAsc.
        /// </summary>
        public void FileDecimator(string csFilePath, double dDistMin)
        {
            if (Settings.Default.g_csFormatoFile == "ASC")
            {
                DecimatorFileAsc(csFilePath, dDistMin);
                return;
            }

            // For example, C:\data\rilievo.txt becomes C:\data\rilievo_new.txt. Any existing
            // output is deleted before the settings are checked, so an early return below still
            // leaves no old output behind.
            string csNewFile = (Path.GetDirectoryName(csFilePath) + "\\") + Path.GetFileNameWithoutExtension(csFilePath) + "_new" + Path.GetExtension(csFilePath);
            if (File.Exists(csNewFile))
                File.Delete(csNewFile);

            string csSep = Settings.Default.g_csFormatoInputSep;
            if (String.IsNullOrEmpty(csSep))
                return;
            char cSepSplit = ' ';
            if (csSep.Length > 0)
                cSepSplit = csSep[0];

            // The configured column names are matched by position. Only "Est" and "Nord" are read
            // here; any other name is ignored.
            string[] csV = Settings.Default.g_csFormatoInputColonne.Split(',');
            if (csV.Length == 0)
                return;

            string[] lines;
            lines = File.ReadAllLines(csFilePath);
            int nLines = lines.Length;

            // The progress bar must exist before the loop, because the loop reads its
            // CancelExecute flag on every non-empty line.
            Program.AnpProgressBar = new AnpProgressBar(AnpCustomResource.m_msgDecPoints, AnpCustomResource.m_msgDecPointsInProgr, true, 2, nLines);
            Program.AnpProgressBar.Show(Program.MainPalette);

            Program.ProgressBarChanged(AnpCustomResource.m_msgDecPointsInProgr, true, nLines);

            StreamReader sr = new StreamReader(csFilePath);
            StreamWriter sw = new StreamWriter(csNewFile);
            string line;

            Point3d pPrev = Point3d.Origin;
            int nCount = 0;
            while ((line = sr.ReadLine()) != null)
            {
                // nCount includes empty lines, so the progress value follows the line count used
                // as the bar maximum.
                nCount++;
                if (String.IsNullOrEmpty(line))
                    continue;

                // On cancel, the method returns at once: no further lines are written and no
                // success message is shown.
                if (Program.AnpProgressBar.CancelExecute)
                    return;

                // Show progress bar point button controlle
                if ((nCount % 10000) == 0)
                    Program.ProgressBarChanged2("", false, nCount);

                // Control point in
                double nEst = 0;
                double nNord = 0;

                // Unlike the import parsers, empty tokens are kept here, so repeated separators
                // shift which token a column name maps to.
                string[] items = line.Split(cSepSplit);

                for (Int32 i = 0; i < csV.Length; i++)
                {
                    if (items.Length <= i)
                        break;

                    string csD = csV[i];
                    if (csD == "Est")
                    {
                        nEst = AnpCommon.ConvertToDouble(items[i]);
                    }
                    else if (csD == "Nord")
                    {
                        nNord = AnpCommon.ConvertToDouble(items[i]);
                    }
                }
                Point3d pCur = new Point3d(nEst, nNord, 0);
                // pPrev starts at the origin, so the first point is always kept. Any later kept
                // point that lies exactly at the origin also makes the next point kept, whatever
                // the distance.
                if (pPrev == Point3d.Origin || pPrev.DistanceTo(pCur) > dDistMin)
                {
                    pPrev = pCur;
                    sw.WriteLine(line);
                }
            }

            sr.Close();

            sw.Flush();
            sw.Close();

            Program.AnpProgressBar.Close();

            MessageBox.Show("File " + csNewFile + AnpCustomResource.msgFileCreateSuccess);
        }
        /// <summary>
        /// Parses a file with the separator and column layout from settings, creating one AnpPoint
        /// per non-empty line even when no coordinate column is present (X, Y and Z then stay
        /// unset). The border filter runs only after the whole file has been read.
        /// </summary>
        private void GetPointsFromUserFormat(string csFilePath, string csGroupName, bool bIsBorder, List<Point3d> cPointsBorder, out List<AnpPoint> cPointsOut)
        {
            cPointsOut = new List<AnpPoint>();

            string csSep = Settings.Default.g_csFormatoInputSep;
            if (String.IsNullOrEmpty(csSep))
                return;
            // A separator longer than one character is replaced by a single space.
            if (csSep.Length > 1)
                csSep = " ";

            string[] cFormatCol = Settings.Default.g_csFormatoInputColonne.Split(',');
            if (cFormatCol.Length == 0)
                return;

            StreamReader oSr = new StreamReader(csFilePath);
            string csLine;
            while ((csLine = oSr.ReadLine()) != null)
            {
                if (String.IsNullOrEmpty(csLine))
                    continue;

                Boolean inQuotes = false;
                char[] lineChars = csLine.ToCharArray();
                for (int i = 0;  i < lineChars.Length; i++)
                {
                    char c = lineChars[i];
                    // Separators inside double quotes become spaces, then the quotes are removed
                    // and runs of spaces are collapsed. For example, P1,"via, 3",10,20,5 with ','
                    // becomes P1,via 3,10,20,5. With a space separator, the collapsing also keeps
                    // repeated spaces from shifting columns.
                    if (c == '"')
                        inQuotes = !inQuotes;
                    if (inQuotes && c == csSep[0])
                        lineChars[i] = ' ';
                }
                csLine = new string(lineChars);
                csLine = csLine.Replace("\"", "");
                while (csLine.Contains("  "))
                    csLine = csLine.Replace("  ", " ");

                // The point is added to the list before its fields are set; the assignments below
                // fill in that same object.
                AnpPoint anpPoint = new AnpPoint();
                anpPoint.GroupName = csGroupName;
                cPointsOut.Add(anpPoint);

                string[] items = csLine.Split(csSep[0]);

                for (Int32 nCol = 0; nCol < items.Length; nCol++)
                {
                    // Tokens beyond the configured column count are ignored. Columns missing from
                    // a short line leave those fields unset.
                    if (cFormatCol.Length <= nCol)
                        break;

                    string csD = cFormatCol[nCol];
                    if (csD == "Nome")
                        anpPoint.Name = items[nCol];
                    else if (csD == "Commento")
                    {
                        // A "Commento" column sets both Codice and Commento to the same text.
                        anpPoint.Codice = items[nCol];
                        anpPoint.Commento = items[nCol];
                    }
                    else if (csD == "Est")
                        anpPoint.X = AnpCommon.ConvertToDouble(items[nCol]);
                    else if (csD == "Nord")
                        anpPoint.Y = AnpCommon.ConvertToDouble(items[nCol]);
                    else if (csD == "Quota")
                        anpPoint.Z = AnpCommon.ConvertToDouble(items[nCol]);
                }
            }

            if (bIsBorder)
            {
                List<AnpPoint> result = new List<AnpPoint>();
                foreach (AnpPoint p in cPointsOut)
                {
                    // Each point's Point value is tested against the polygon, and the list is
                    // replaced by the points that fall inside.
                    if (AnpUtil.PointInPolygon(p.Point, cPointsBorder))
                        result.Add(p);
                }
                cPointsOut = result;
            }

            oSr.Close();
        }
        /// <summary>
        /// Reads a fixed-layout file in two passes. The first pass counts lines with 3 to 7 tokens
        /// to size the progress bar; the second parses them into points. Returns false for an
        /// unknown format or when the user cancels, and true otherwise.
        /// </summary>
        private bool GetPointsFromFile(string csFilePath, string csGroupName, char csSep, string csFormat, bool bIsBorder, List<Point3d> cPointsBorder, out List<AnpPoint> cPointsList)
        {
            cPointsList = new List<AnpPoint>();

            int idxEst = -1;
            int idxNord = -1;
            int idxQuo = -1;
            int idxCod = -1;
            int idxDesc = -1;
            int idxRed = -1;
            int idxGreen = -1;
            int idxBlue = -1;

            switch (csFormat)
            {
                case "ENZ":
                    idxEst = 0;
                    idxNord = 1;
                    idxQuo = 2;
                    break;
                case "NEZ":
                    idxNord = 0;
                    idxEst = 1;
                    idxQuo = 2;
                    break;
                case "PEN":
                    idxCod = 0;
                    idxEst = 1;
                    idxNord = 2;
                    break;
                case "PNE":
                    idxCod = 0;
                    idxNord = 1;
                    idxEst = 2;
                    break;
                case "PENZ":
                    idxCod = 0;
                    idxEst = 1;
                    idxNord = 2;
                    idxQuo = 3;
                    break;
                case "PNEZ":
                    idxCod = 0;
                    idxNord = 1;
                    idxEst = 2;
                    idxQuo = 3;
                    break;
                case "PENZD":
                    idxCod = 0;
                    idxEst = 1;
                    idxNord = 2;
                    idxQuo = 3;
                    idxDesc = 4;
                    break;
                case "PNEZD":
                    idxCod = 0;
                    idxNord = 1;
                    idxEst = 2;
                    idxQuo = 3;
                    idxDesc = 4;
                    break;
                case "ENZRGB":
                    idxEst = 0;
                    idxNord = 1;
                    idxQuo = 2;
                    idxRed = 3;
                    idxGreen = 4;
                    idxBlue = 5;
                    break;

                // "PTS" reads colours from tokens 4, 5 and 6, so token 3 is skipped when a line
                // has 7 tokens; a 6-token line is handled further down.
                case "PTS":
                    idxEst = 0;
                    idxNord = 1;
                    idxQuo = 2;
                    idxRed = 4;
                    idxGreen = 5;
                    idxBlue = 6;
                    break;

                default:
                    return false;
            }

            int i = 0;
            StreamReader oSr = new StreamReader(csFilePath);
            while (oSr.Peek() >= 0)
            {
                string csLine = oSr.ReadLine().Trim();
                if (String.IsNullOrEmpty(csLine))
                    continue;

                string[] items = csLine.Split(csSep);
                List<string> listValue = new List<string>();
                for (int nItem = 0; nItem < items.Length; nItem++)
                {
                    if (items[nItem] == "")
                        continue;

                    listValue.Add(items[nItem]);
                }

                // Only lines with 3 to 7 non-empty tokens count. A one-token line, such as a bare
                // count line, is skipped in both passes.
                if (listValue.Count < 3 || listValue.Count > 7)
                    continue;

                i++;
            }

            bool bIsProgressiveProgressBar = false;
            // Above 1,000,000 lines, the bar maximum is divided by 100 and updated every 100th
            // line with j / 100. For example, 2,500,000 lines give a maximum of 25,000.
            if (i > 1000000)
            {
                bIsProgressiveProgressBar = true;
                i = (Int32)(i / 100);
            }

            // Show progress bar point button controlle
            Program.ProgressBarChanged(AnpCustomResource.m_msgReadFile + " " + Path.GetFileName(csFilePath) + " " + AnpCustomResource.m_msgInProgress, true, i);

            int j = 1;
            oSr.Close();
            oSr = new StreamReader(csFilePath);
            string csCodPre = "";
            string csComm = "";
            while (oSr.Peek() >= 0)
            {
                j++;

                // The shared progress bar must already exist, because its cancel flag is read once
                // per line.
                if (Program.AnpProgressBar.CancelExecute)
                    return false;

                // Show progress bar point button controlle
                if (!bIsProgressiveProgressBar || j % 100 == 0)
                {
                    if (!bIsProgressiveProgressBar)
                        Program.ProgressBarChanged(AnpCustomResource.m_msgReadFile + " " + Path.GetFileName(csFilePath) + " " + AnpCustomResource.m_msgInProgress, false, j);
                    else
                        Program.ProgressBarChanged(AnpCustomResource.m_msgReadFile + " " + Path.GetFileName(csFilePath) + " " + AnpCustomResource.m_msgInProgress + j.ToString(), false, j  / 100);
                }

                // Code and description are reset for each line so that values from a previous line
                // never carry over.
                csCodPre = "";
                csComm = "";

                string csLine = oSr.ReadLine().Trim();
                if (String.IsNullOrEmpty(csLine))
                    continue;

                // Tabs become spaces only after trimming. A tab-separated line therefore splits
                // correctly only when csSep is a space.
                csLine = csLine.Replace("\t", " ");

                string[] items = csLine.Split(csSep);
                List<string> listValue = new List<string>();
                for (int nItem = 0; nItem < items.Length; nItem++)
                {
                    if (items[nItem] == "")
                        continue;

                    listValue.Add(items[nItem]);
                }

                if (listValue.Count < 3 || listValue.Count > 7) // tolgo PTS
                    continue;

                if (idxCod != -1 && listValue.Count > idxCod)
                {
                    csCodPre = listValue[idxCod].TrimEnd().TrimStart();
                }
                if (idxDesc != -1 && listValue.Count > idxDesc)
                {
                    csComm = listValue[idxDesc].TrimEnd().TrimStart();
                }

                int nRed = 0;
                int nGreen = 0;
                int nBlue = 0;

                double dEst = 0.0;
                double dNord = 0.0;
                double dQuota = 0.0;
                if (idxEst != -1 && listValue.Count > idxEst)
                    dEst = AnpCommon.ConvertToDouble(listValue[idxEst]);
                if (idxNord != -1 && listValue.Count > idxNord)
                    dNord = AnpCommon.ConvertToDouble(listValue[idxNord]);
                if (idxQuo != -1 && listValue.Count > idxQuo)
                    dQuota = AnpCommon.ConvertToDouble(listValue[idxQuo]);

                // Lines whose coordinates are all zero and that have no code are skipped; for
                // example, "0 0 0" in ENZ format.
                if (dEst == 0.0 && dNord == 0.0 && dQuota == 0.0 && csCodPre == "")
                    continue;

                // PTS
                if (csFormat == "PTS" && listValue.Count == 6)
                {
                    idxRed = 3;
                    idxGreen = 4;
                    idxBlue = 5;
                }

                if (idxRed != -1 && listValue.Count > idxRed)
                    nRed = (Int32)AnpCommon.ConvertToDouble(listValue[idxRed]);
                if (idxGreen != -1 && listValue.Count > idxGreen)
                    nGreen = (Int32)AnpCommon.ConvertToDouble(listValue[idxGreen]);
                if (idxBlue != -1 && listValue.Count > idxBlue)
                    nBlue = (Int32)AnpCommon.ConvertToDouble(listValue[idxBlue]);

                Point3d anpPoint3d = new Point3d(dEst, dNord, dQuota);
                if (bIsBorder && !AnpUtil.PointInPolygon(anpPoint3d, cPointsBorder))
                    continue;

                // The code column becomes the point's name, while the description column fills
                // both Codice and Commento.
                AnpPoint anpPoint = new AnpPoint(csCodPre, anpPoint3d, AnpPointType.MODELPOINT);
                anpPoint.GroupName = csGroupName;
                anpPoint.Codice = csComm;
                anpPoint.Commento = csComm;
                // A colour of all zeros, which is also what formats without colour columns
                // produce, gives ColorIndex 0. Any other RGB value is mapped by GetColorIndex.
                if (nRed != 0 || nGreen != 0 || nBlue != 0)
                    anpPoint.ColorIndex = AnpUtil.GetColorIndex(System.Drawing.Color.FromArgb(nRed, nGreen, nBlue));
                else
                    anpPoint.ColorIndex = 0;

                cPointsList.Add(anpPoint);
            }
            oSr.Close();

            return true;
        }
        /// <summary>
        /// Turns the block references of a model into points. X and Y come from each block's
        /// insertion point; name, description and elevation come from the attributes with the given
        /// tags. Each point is drawn with its elevation and name labels inside one transaction.
        /// Afterwards the method can create a model, then creates a group block carrying XData and
        /// adds the points to the drawing's group list. An exception inside the transaction returns
        /// false, and no model or group is created.
        /// </summary>
        public bool ImportFileFromBlocks(AnpModel cModel, string csLayer, string csGroupName, double nFontSize, double nNumScale, bool bCreateModel, string csAttrNome, string csAttrQuota, string csAttrDesr, bool bIsEscludePointZero)
        {
            double dHeight = nFontSize;
            double dScal = nNumScale / 1000;
            dHeight = dHeight * dScal;

            List<AcadEntity> AcadEntities = new List<AcadEntity>();
            List<AnpPoint> cPointsList = new List<AnpPoint>();

            List<BlockReference> cBlockList;
            AnpModelMng.GetBlocksFromModel(cModel, out cBlockList);

            // Init new layer
            ObjectId objLayerId;
            AnpLayerMng.Create(csLayer, true, null, false, out objLayerId);
            ObjectId objLayerTextId;
            // Both label layers are always created here, because each point below is drawn with
            // elevation and name labels. The label layers write their ids to objLayerTextId, so
            // objLayerId keeps the main layer's id for the model.
            AnpLayerMng.Create(csLayer + "_QUOTE", true, null, false, out objLayerTextId);
            AnpLayerMng.Create(csLayer + "_NOMI", true, null, false, out objLayerTextId);

            Document doc = Program.AnpDocument.ActiveDocument;
            using (DocumentLock acLckDoc = doc.LockDocument())
            {
                using (Transaction acTr = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        BlockTable acBlkTbl = (BlockTable)acTr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
                        BlockTableRecord acBlkTblRec = (BlockTableRecord)acTr.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForRead);

                        foreach (BlockReference bref in cBlockList)
                        {
                            string csNome = "";
                            string csDesc = "";
                            Point3d pt = bref.Position;
                            foreach (ObjectId aro in bref.AttributeCollection)
                            {
                                DBObject dbObject;
                                AnpPromptMng.GetEntityById(aro, out dbObject);
                                AttributeReference aref = dbObject as AttributeReference;
                                // Tags are checked in order: name, then description, then
                                // elevation. If one tag matches more than one parameter, the
                                // earlier one wins.
                                if (aref.Tag == csAttrNome)
                                    csNome = aref.TextString;
                                else if (aref.Tag == csAttrDesr)
                                    csDesc = aref.TextString;
                                else if (aref.Tag == csAttrQuota)
                                {
                                    // The elevation attribute replaces the insertion point's Z. If
                                    // there are several matches, the last one read wins.
                                    double dZ = AnpCommon.ConvertToDouble(aref.TextString);
                                    pt = new Point3d(pt.X, pt.Y, dZ);
                                }
                            }

                            // The zero test runs after the attributes are read, so it applies to
                            // the Z taken from the elevation attribute when one exists.
                            if (bIsEscludePointZero && pt.Z == 0.0)
                                continue;

                            AnpPoint anpPoint = new AnpPoint(csNome, pt, AnpPointType.MODELPOINT);
                            anpPoint.Codice = csDesc;
                            anpPoint.Commento = csDesc;
                            cPointsList.Add(anpPoint);

                            // Disegna punto
                            bool bIsDrawQuote = false;
                            DrawPoint(anpPoint, csLayer, ref AcadEntities, bIsDrawQuote, dHeight, true, true, false, false, doc, acBlkTblRec, true);
                        }

                        acTr.Commit();
                    }
                    catch
                    {
                        return false;
                    }
                }
            }

            // Create new model
            if (bCreateModel)
            {
                string csModelName = csGroupName;
                // The model is created only if no model with the group's name already exists, and
                // it holds just the main layer.
                if (!AnpModelMng.ExistModel(csModelName))
                {
                    AnpLayer cLayer = new AnpLayer(csLayer, objLayerId);
                    List<AnpLayer> cLayerList = new List<AnpLayer>();
                    cLayerList.Add(cLayer);
                    AnpModelMng.CreateModel(csModelName, cLayerList);
                }
            }

            // Create Block group
            int nRnd = new Random().Next(1000);
            ObjectId objBlockId;
            if (AnpBlockMng.CreateBlock("ANP_GROUPPOINTS_" + csGroupName.ToUpper() + "_" + nRnd.ToString(), out objBlockId))
            {
                Program.AnpDocument.Database.SetXData(objBlockId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_NAME", csGroupName);

                AcadGroup acadGroup = AnpGroupMng.CreateGroup(csGroupName, AcadEntities);
                // The group's ObjectID is turned back into an ObjectId, and its handle is stored
                // in XData as a decimal string.
                ObjectId objRes = new ObjectId(new IntPtr(acadGroup.ObjectID));
                string csHandle = objRes.Handle.Value.ToString();
                Program.AnpDocument.Database.SetXData(objBlockId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_GPID", csHandle);
                // The unscaled font size and scale are stored, so the text height can be
                // recomputed later as size × scale / 1000.
                Program.AnpDocument.Database.SetXData(objBlockId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_HTEXT", nFontSize.ToString());
                Program.AnpDocument.Database.SetXData(objBlockId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_STEXT", nNumScale.ToString());

                AnpGroupPoints cAnpPointsGroup = new AnpGroupPoints(objBlockId, csGroupName);
                cAnpPointsGroup.Points = cPointsList;

                // Aggiungo il gruppo alla lista
                Program.AnpDocument.Database.GroupPointsList.Add(cAnpPointsGroup);
            }

            AnpPromptMng.SendToAcadCommand("_zoom _e ");
            Program.MainPalette.InitializeControl();

            return true;
        }

        /// <summary>
        /// Draws a single point with its own document lock and transaction, always passing true as
        /// the last argument of the full DrawPoint. Any exception is swallowed, and in that case
        /// Commit is not reached.
        /// </summary>
        public static void DrawPoint(AnpPoint cAnpPoint, string csLayer, ref List<AcadEntity> cEntitiesList, bool bCreateBlock, double dHeightText, bool bDrawQuote, bool bDrawNomi, bool bDrawComm, bool bDrawCoord)
        {
            Document doc = Program.AnpDocument.ActiveDocument;

            using (DocumentLock acLckDoc = doc.LockDocument())
            {
                using (Transaction acTr = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        BlockTable acBlkTbl = (BlockTable)acTr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
                        BlockTableRecord acBlkTblRec = (BlockTableRecord)acTr.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForRead);

                        DrawPoint(cAnpPoint, csLayer, ref cEntitiesList, bCreateBlock, dHeightText, bDrawQuote, bDrawNomi, bDrawComm, bDrawCoord, doc, acBlkTblRec, true);

                        acTr.Commit();
                    }
                    catch
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Opens no lock or transaction of its own, unlike DrawPoint above. It draws with the
        /// document and block table record already held in AnpTransactionMng, so those must be set
        /// before the call. Exceptions are swallowed.
        /// </summary>
        public static void DrawPointTransaction(AnpPoint cAnpPoint, string csLayer, ref List<AcadEntity> cEntitiesList, bool bCreateBlock, double dHeightText, bool bDrawQuote, bool bDrawNomi, bool bDrawComm, bool bDrawCoord)
        {
            try
            {
                DrawPoint(cAnpPoint, csLayer, ref cEntitiesList, bCreateBlock, dHeightText, bDrawQuote, bDrawNomi, bDrawComm, bDrawCoord, AnpTransactionMng.m_cDoc, AnpTransactionMng.m_btr, true);
            }
            catch
            {
            }
        }
    }
}
