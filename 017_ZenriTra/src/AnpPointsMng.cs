/*
 * Reads gridded elevation files with a six-line text header, JSON point lists and GPX tracks, and
 * turns them into drawing geometry. For a grid, GetParamsFromAsc reads the header. Each grid
 * method then opens a fresh reader and maps every data cell to a drawing point with the same
 * formula. That formula places column i at `xCorner + i*cellSize + 1` and row r at `yCorner +
 * (nRows - r + 1)*cellSize - 1`, with row 1 at the top. The import methods create layers, then
 * write text labels inside one locked-document transaction, and stop early when the shared
 * progress bar reports a cancel. The GPX readers project latitude and longitude through the
 * transform held by AnGdalNet, so the call that picks the zone must run before the points that
 * reuse it.
 */
namespace ZenriTra
{
    internal partial class AnpPointsMng
    {
        /// <summary>
        /// Fills the six grid parameters from the header, one `KEY value` pair per line. Keys that
        /// never appear keep the zero or empty defaults set below. The reader is left past the
        /// header, so callers open a new reader before reading cell rows.
        /// </summary>
        private void GetParamsFromAsc(System.IO.StreamReader sr, out double nCols, out double nRows, out double xCorner, out double yCorner, out double nCellSize, out string csNoData)
        {
            // With a missing CELLSIZE, nCellSize stays 0 and every cell collapses onto the same X
            // of xCorner + 1.
            nCols = 0;
            nRows = 0;
            xCorner = 0;
            yCorner = 0;
            nCellSize = 0;
            csNoData = "";

            int nLine = 1;
            while (sr.Peek() >= 0)
            {
                string csLine = sr.ReadLine();
                csLine = csLine.Trim();

                if (nLine > 6)
                    break;

                // A line such as `ncols    120` splits on single spaces into empty tokens between
                // key and value, so the value is always taken from the last token, not from index
                // 1.
                string[] arr_s = csLine.Split(' ');
                string csFirst = arr_s[0].ToUpper();
                // Keys are matched after upper-casing, so case does not matter. XLLCENTER and
                // YLLCENTER go into the same corner fields with no half-cell shift, so a
                // center-referenced file is placed as if those values were corners. The nodata
                // value is kept as raw text for a textual match against cell tokens.
                if (csFirst == "NCOLS")
                    nCols = AnpCommon.ConvertToDouble(arr_s[arr_s.Length - 1]);
                else if (csFirst == "NROWS")
                    nRows = AnpCommon.ConvertToDouble(arr_s[arr_s.Length - 1]);
                else if (csFirst == "XLLCORNER")
                    xCorner = AnpCommon.ConvertToDouble(arr_s[arr_s.Length - 1]);
                else if (csFirst == "YLLCORNER")
                    yCorner = AnpCommon.ConvertToDouble(arr_s[arr_s.Length - 1]);
                else if (csFirst == "CELLSIZE")
                    nCellSize = AnpCommon.ConvertToDouble(arr_s[arr_s.Length - 1]);
                else if (csFirst == "NODATA_VALUE")
                    csNoData = arr_s[arr_s.Length - 1];
                else if (csFirst == "XLLCENTER")
                    xCorner = AnpCommon.ConvertToDouble(arr_s[arr_s.Length - 1]);
                else if (csFirst == "YLLCENTER")
                    yCorner = AnpCommon.ConvertToDouble(arr_s[arr_s.Length - 1]);

                // Counts every header line, recognised or not. Grid readers therefore treat
                // exactly the first six lines as header, whatever they contain.
                nLine++;
            }
        }

        /// <summary>
        /// Counts the cells that an import would keep. A cell is kept when it is not nodata and,
        /// when a border is given, its point lies inside the border polygon. No thinning by minimum
        /// distance is applied here, so with dDistMin above the cell size this count can exceed the
        /// number InportFileAsc inserts.
        /// </summary>
        public int GetFileAscNumPoints(string csFileName, System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d> cPointsBorder)
        {
            // A missing file returns 0, the same result as a grid with no valid cells.
            if (!System.IO.File.Exists(csFileName))
                return 0;

            int nPoints = 0;
            bool bWithBorder = false;
            // A border needs at least three vertices to form a polygon; null or shorter lists turn
            // the filter off.
            if (cPointsBorder != null && cPointsBorder.Count > 2)
                bWithBorder = true;

            System.IO.StreamReader sr = new System.IO.StreamReader(csFileName);
            double nCols = 0, nRows = 0, xCorner = 0, yCorner = 0, nCellSize = 0;
            string csNoData = "";
            GetParamsFromAsc(sr, out nCols, out nRows, out xCorner, out yCorner, out nCellSize, out csNoData);

            int nLine = 0;
            sr = new System.IO.StreamReader(csFileName);
            while (sr.Peek() >= 0)
            {
                string csLine = sr.ReadLine();
                csLine = csLine.Trim();

                nLine++;

                if (nLine > 6)
                {
                    // The first line after the header is row 1, the top row of the grid.
                    int nRow = nLine - 6;
                    string[] arr_s = csLine.Split(' ');
                    // The column index i counts the tokens returned by ClearValuesNull, so X
                    // positions follow that token order.
                    arr_s = AnpUtil.ClearValuesNull(arr_s);

                    for (int i = 0; i < arr_s.Length; i++)
                    {
                        string csQuota = arr_s[i];

                        // Nodata is matched as text. If the header says `-9999`, a cell written as
                        // `-9999.0` is not recognised as nodata and is counted.
                        if (string.IsNullOrEmpty(csQuota) || csQuota == csNoData)
                            continue;

                        if (bWithBorder)
                        {
                            // Example: xCorner 500, yCorner 100, cellsize 2, nRows 3. Cell i=4 on
                            // row 1 maps to x = 8+500+1 = 509 and y = 3*2+100-1 = 105. Row 3 gets
                            // y = 1*2+100-1 = 101.
                            double x = (i * nCellSize) + xCorner + 1;
                            double y = ((nRows - (nRow - 1)) * nCellSize) + yCorner - 1;
                            double z = AnpCommon.ConvertToDouble(csQuota);

                            Autodesk.AutoCAD.Geometry.Point3d point = new Autodesk.AutoCAD.Geometry.Point3d(x, y, z);
                            // Only the point-in-polygon test is used here, with no bounding-box
                            // check first as in the import methods; the count is the same.
                            if (AnpUtil.PointInPolygon(point, cPointsBorder) == false)
                                continue;
                        }

                        nPoints++;
                    }
                }
            }
            sr.Close();

            return nPoints;
        }

        /// <summary>
        /// Draws a closed outline around the valid cells of a grid. The outline follows the top row
        /// left to right, then the right end of each row downwards. It then follows the bottom row
        /// right to left and the left end of each row upwards. Returns false when the file is
        /// missing or the user cancels; in both cases nothing is drawn.
        /// </summary>
        public bool InportBorderFileAsc(string csLayer, string csFilePath, short nColorIndex)
        {
            if (!System.IO.File.Exists(csFilePath))
                return false;

            System.IO.StreamReader sr = new System.IO.StreamReader(csFilePath);
            double nCols = 0, nRows = 0, xCorner = 0, yCorner = 0, nCellSize = 0;
            string csNoData = "";
            GetParamsFromAsc(sr, out nCols, out nRows, out xCorner, out yCorner, out nCellSize, out csNoData);

            System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d> cPointsBorder = new System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d>();
            System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d> cPointsFirstLeftList = new System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d>();
            System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d> cPointsLastRigthList = new System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d>();
            System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d> cPointsLastRigth = new System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d>();

            string csFileName = System.IO.Path.GetFileName(csFilePath);

            // The progress maximum is ncols × nrows taken from the header, cast to int.
            int nTot = (int)(nCols * nRows);
            Program.ProgressBarChanged(Properties.AnpCustomResource.m_msgReadFile + " " + csFileName + " " + Properties.AnpCustomResource.m_msgInProgress, true, nTot);

            // nCounter is incremented before each check, so the first progress update fires after
            // 9,999 tokens, when it reaches 10,000.
            int nCounter = 1;
            int nLine = 0;
            sr = new System.IO.StreamReader(csFilePath);
            while (sr.Peek() >= 0)
            {
                string csLine = sr.ReadLine();
                csLine = csLine.Trim();

                nLine++;

                if (nLine > 6)
                {
                    int nRow = nLine - 6;
                    string[] arr_s = csLine.Split(' ');
                    arr_s = AnpUtil.ClearValuesNull(arr_s);

                    // Marks the first valid cell of the current row. The per-row list is reset
                    // only then, not at the start of every line.
                    bool bFirstNoNull = true;

                    for (int i = 0; i < arr_s.Length; i++)
                    {
                        string csQuota = arr_s[i];

                        nCounter++;
                        // Cancelling returns before anything is drawn, so no partial outline is
                        // left in the drawing.
                        if (Program.AnpProgressBar.CancelExecute == true)
                            return false;

                        if (nCounter % 10000 == 0)
                            Program.ProgressBarChanged2(Properties.AnpCustomResource.m_msgReadFile + " " + csFileName + " " + Properties.AnpCustomResource.m_msgInProgress, false, nCounter);

                        // Only an exact nodata match is skipped here; unlike the other readers
                        // there is no separate empty-token check.
                        if (csQuota == csNoData)
                            continue;

                        // A row with no valid cells never clears the list. After the loop,
                        // cPointsLastRigth therefore holds the last row that had any data, which
                        // becomes the bottom edge.
                        if (bFirstNoNull)
                            cPointsLastRigth.Clear();

                        double x = (i * nCellSize) + xCorner + 1;
                        double y = ((nRows - (nRow - 1)) * nCellSize) + yCorner - 1;
                        double z = AnpCommon.ConvertToDouble(csQuota);

                        // Every valid cell of the top row goes into the top edge, in left-to-right
                        // order.
                        if (nRow == 1)
                            cPointsBorder.Add(new Autodesk.AutoCAD.Geometry.Point3d(x, y, z));

                        cPointsLastRigth.Add(new Autodesk.AutoCAD.Geometry.Point3d(x, y, z));

                        bFirstNoNull = false;
                    }

                    // A row needs at least two valid cells to add a left and right end. A row with
                    // one cell adds no side points.
                    if (cPointsLastRigth.Count > 1)
                    {
                        cPointsFirstLeftList.Add(cPointsLastRigth[0]);
                        cPointsLastRigthList.Add(cPointsLastRigth[cPointsLastRigth.Count - 1]);
                    }
                }
            }
            sr.Close();

            //COMPONE PUNTI DEL BORDO
            System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d> cPointsTot = new System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d>();
            // Builds the ring in drawing order, starting from the top edge.
            cPointsTot.AddRange(cPointsBorder);

            // The last right-end entry is left out. It normally belongs to the same row that
            // cPointsLastRigth holds, and that row is added in full next.
            for (int i = 0; i < cPointsLastRigthList.Count - 1; i++)
                cPointsTot.Add(cPointsLastRigthList[i]);

            // The bottom row is walked right to left, so the ring continues from the right side
            // along the bottom.
            for (int i = cPointsLastRigth.Count - 1; i >= 0; i--)
                cPointsTot.Add(cPointsLastRigth[i]);

            // Left ends are added from the lowest row up to the top, which brings the ring back to
            // the top-left area.
            for (int i = cPointsFirstLeftList.Count - 1; i >= 0; i--)
                cPointsTot.Add(cPointsFirstLeftList[i]);

            // Repeating the first top point closes the ring. When the top row has no valid cells
            // this step is skipped, and the ring is built from side and bottom points alone.
            if (cPointsBorder.Count > 0)
                cPointsTot.Add(cPointsBorder[0]); // CHIUDE IL BORDO


            AnpPromptMng.DrawPolyline(cPointsTot, csLayer, nColorIndex, false);
            AnpPromptMng.ZoomExtents();

            return true;
        }

        /// <summary>
        /// Writes a thinned copy of a grid as comma-separated x,y,z lines in a `_new.xyz` file next
        /// to the source. Rows and columns are kept at a spacing of at least dDistMin, measured in
        /// cell sizes. The return value is true whenever the method runs to the end.
        /// </summary>
        public bool DecimatorFileAsc(string csFilePath, double dDistMin)
        {
            // The output name is the source name without its extension plus `_new.xyz`, in the
            // same folder. Any earlier output is deleted, so results never accumulate across runs.
            string csFilePath1 = System.IO.Path.GetDirectoryName(csFilePath) + "\\" + System.IO.Path.GetFileNameWithoutExtension(csFilePath) + "_new.xyz";
            if (System.IO.File.Exists(csFilePath1))
                System.IO.File.Delete(csFilePath1);

            System.IO.StreamReader sr = new System.IO.StreamReader(csFilePath);
            System.IO.StreamWriter sw = new System.IO.StreamWriter(csFilePath1);

            double dSumX = 0;
            double dSumY = 0;
            int nLine = 0;
            double nCols = 0, nRows = 0, xCorner = 0, yCorner = 0, nCellSize = 0;
            string csNoData = "";
            GetParamsFromAsc(sr, out nCols, out nRows, out xCorner, out yCorner, out nCellSize, out csNoData);

            // The header pass leaves the reader partway through the file, so it is closed and
            // reopened to count lines from 1 again.
            sr.Close();
            sr = new System.IO.StreamReader(csFilePath);
            while (sr.Peek() >= 0)
            {
                string csLine = sr.ReadLine();
                csLine = csLine.Trim();

                nLine++;

                if (nLine > 6)
                {
                    // Row thinning: each data line adds one cell size and is skipped until the sum
                    // reaches dDistMin. Then the sum resets and the row is used. Example: cellsize
                    // 1 and dDistMin 3 skip rows 1 and 2, keep row 3, then keep every third row
                    // after it. A dDistMin at or below the cell size keeps every row.
                    dSumY += nCellSize;
                    if (dSumY < dDistMin)
                        continue;
                    else
                        dSumY = 0;

                    int nRow = nLine - 6;
                    string[] arr_s = csLine.Split(' ');
                    arr_s = AnpUtil.ClearValuesNull(arr_s);

                    int nLen = arr_s.Length;
                    for (int i = 0; i < nLen; i++)
                    {
                        string csQuota = arr_s[i];

                        if (string.IsNullOrEmpty(csQuota) || csQuota == csNoData)
                            continue;

                        // The column sum resets only when token 0 is valid. If the first token is
                        // nodata, the sum carries over from the previous kept row.
                        if (i == 0)
                            dSumX = 0;

                        // Column thinning works like row thinning but counts only valid cells,
                        // since nodata tokens skip this step. Example: cellsize 2 and dDistMin 5
                        // keep the third, sixth and ninth valid cells of a row.
                        dSumX += nCellSize;
                        if (dSumX < dDistMin)
                            continue;
                        else
                            dSumX = 0;

                        double x = (i * nCellSize) + xCorner + 1;
                        double y = ((nRows - (nRow - 1)) * nCellSize) + yCorner - 1;
                        double z = AnpCommon.ConvertToDouble(csQuota);

                        // Values are written with the invariant culture, so the decimal
                        // separator never collides with the field separator.
                        string csLine1 = x.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + y.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + z.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        // Each kept cell becomes one line in the form `x,y,z`, using the shared
                        // coordinate formula.
                        sw.WriteLine(csLine1);
                    }
                }
            }
            sr.Close();

            sw.Flush();
            sw.Close();

            return true;
        }

        /// <summary>
        /// Imports a grid into the drawing. Rows and columns are thinned by dDistMin, and cells can
        /// be limited to a border polygon. Each kept point can get a number label and an elevation
        /// label. Labels are inserted inside the transaction, while the collected points are
        /// inserted as one set after the commit. nPointsIns returns how many cells passed every
        /// filter.
        /// </summary>
        public bool InportFileAsc(string csLayer, string csFilePath, System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d> cPointsBorder,
            bool bDrawNomi, bool bDrawQuote, double dHeightText, short nColorIndex, out long nPointsIns, ref System.Collections.Generic.List<Autodesk.AutoCAD.Interop.Common.AcadEntity> cEntitiesList, double dDistMin)
        {
            nPointsIns = 0;

            if (!System.IO.File.Exists(csFilePath))
                return false;

            Autodesk.AutoCAD.Colors.Color cLayerColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, nColorIndex);
            Autodesk.AutoCAD.DatabaseServices.ObjectId objId;
            // Creates the point layer and the layers for elevation and number labels. The
            // elevation layer gets no colour from nColorIndex.
            AnpLayerMng.Create(csLayer, true, cLayerColor, false, out objId);
            AnpLayerMng.Create(csLayer + "_QUOTE", true, null, false, out objId);
            AnpLayerMng.Create(csLayer + "_NOMI", true, cLayerColor, false, out objId);
                        
            System.IO.StreamReader sr = new System.IO.StreamReader(csFilePath);

            bool bWithBorder = false;
            if (cPointsBorder != null && cPointsBorder.Count > 2)
                bWithBorder = true;
                        
            double nCols = 0, nRows = 0, xCorner = 0, yCorner = 0, nCellSize = 0;
            string csNoData = "";
            GetParamsFromAsc(sr, out nCols, out nRows, out xCorner, out yCorner, out nCellSize, out csNoData);

            string csFileName = System.IO.Path.GetFileName(csFilePath);

            // The progress maximum is the full cell count from the header, even though thinning
            // and filters visit or keep fewer cells.
            int nTot = (int)(nCols * nRows);
            Program.ProgressBarChanged(Properties.AnpCustomResource.m_msgReadFile + " " + csFileName + " ...", true, nTot);

            Autodesk.AutoCAD.ApplicationServices.Document curDoc = Program.AnpDocument.ActiveDocument;

            // The document lock and the transaction are released by the using blocks on every
            // exit. An early return on cancel leaves the transaction uncommitted, and disposing it
            // aborts the changes made through it.
            using (curDoc.LockDocument())
            {
                using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = curDoc.Database.TransactionManager.StartTransaction())
                {
                    Autodesk.AutoCAD.DatabaseServices.BlockTable bt;
                    bt = (Autodesk.AutoCAD.DatabaseServices.BlockTable)tr.GetObject(curDoc.Database.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);

                    Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btr;
                    // Model space is opened for write, because label text is inserted into it
                    // below.
                    btr = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)tr.GetObject(bt[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);

                    // The border's bounding box is computed once, so most points outside the
                    // border are rejected by cheap comparisons before the polygon test.
                    double dMaxX = AnpUtil.GetMaxPointX(cPointsBorder).X;
                    double dMinX = AnpUtil.GetMinPointX(cPointsBorder).X;
                    double dMaxY = AnpUtil.GetMaxPointY(cPointsBorder).Y;
                    double dMinY = AnpUtil.GetMinPointY(cPointsBorder).Y;

                    int nCounter = 1;
                    int nLine = 0;
                    sr = new System.IO.StreamReader(csFilePath);
                    double dSumX = 0, dSumY = 0;

                    Autodesk.AutoCAD.Geometry.Point3dCollection cPoints3dColl = new Autodesk.AutoCAD.Geometry.Point3dCollection();

                    while (sr.Peek() >= 0)
                    {
                        string csLine = sr.ReadLine();
                        csLine = csLine.Trim();

                        nLine++;

                        if (nLine > 6)
                        {
                            // Same row thinning as DecimatorFileAsc. Skipped rows return before
                            // nCounter is touched, so they do not advance the label numbers or the
                            // progress count.
                            dSumY += nCellSize;
                            if (dSumY < dDistMin)
                                continue;
                            else
                                dSumY = 0;

                            int nRow = nLine - 6;
                            string[] arr_s = csLine.Split(' ');
                            arr_s = AnpUtil.ClearValuesNull(arr_s);

                            int nLen = arr_s.Length;
                            for (int i = 0; i < nLen; i++)
                            {
                                // Counts every token of each kept row before the nodata and column
                                // filters, starting from 2 for the first token. Kept points
                                // therefore get labels with gaps, not consecutive numbers.
                                nCounter++;

                                // The cancel flag is checked once per token, so a cancel takes
                                // effect inside a long row.
                                if (Program.AnpProgressBar.CancelExecute == true)
                                    return false;

                                if (nCounter % 10000 == 0)
                                    Program.ProgressBarChanged2(Properties.AnpCustomResource.m_msgReadFile + " " + csFileName + " ... (" + nCounter.ToString() + " " + Properties.AnpCustomResource.m_msgOf + " " + nTot.ToString() + ")", false, nCounter);

                                string csQuota = arr_s[i];

                                if (string.IsNullOrEmpty(csQuota) || csQuota == csNoData)
                                    continue;

                                if (i == 0)
                                    dSumX = 0;

                                dSumX += nCellSize;
                                if (dSumX < dDistMin)
                                    continue;
                                else
                                    dSumX = 0;

                                // This X uses the same +1 offset as the other grid readers, so
                                // imported points line up with the outline drawn by
                                // InportBorderFileAsc for the same file.
                                double x = (i * nCellSize) + xCorner + 1;
                                double y = ((nRows - (nRow - 1)) * nCellSize) + yCorner - 1;
                                double z = AnpCommon.ConvertToDouble(csQuota);

                                AnpPoint3d cPt = new AnpPoint3d(x, y, z);

                                if (bWithBorder)
                                {
                                    // Points outside the border's bounding box are rejected here,
                                    // before the more costly polygon test.
                                    if (cPt.X < dMinX || cPt.X > dMaxX)
                                        continue;
                                    if (cPt.Y < dMinY || cPt.Y > dMaxY)
                                        continue;

                                    if (AnpUtil.PointInPolygon(cPt, cPointsBorder) == false)
                                        continue;
                                }

                                // Points are only collected here. They are inserted as one set
                                // after the commit, while labels are inserted straight away.
                                cPoints3dColl.Add(new Autodesk.AutoCAD.Geometry.Point3d(x, y, z));
                                nPointsIns++;

                                if (bDrawNomi)
                                {
                                    Autodesk.AutoCAD.DatabaseServices.DBText acText = new Autodesk.AutoCAD.DatabaseServices.DBText();
                                    // The label shows nCounter, the token count. Example: with
                                    // dDistMin 0 and no nodata, the first cell of a 100-column
                                    // grid gets label 2 and the first cell of row 2 gets 102.
                                    acText.TextString = nCounter.ToString();
                                    // The number label sits up and to the right of the point by
                                    // 0.3 text heights. Example: with height 1, a point at (10,20)
                                    // gets its label at (10.3, 20.3).
                                    acText.Position = new Autodesk.AutoCAD.Geometry.Point3d(cPt.X + (0.3 * dHeightText), cPt.Y + (0.3 * dHeightText), cPt.Z);
                                    acText.Height = dHeightText;

                                    acText.Layer = csLayer + "_NOMI";
                                    AnpPromptMng.InsertText(curDoc.Database, btr, ref acText);
                                    cEntitiesList.Add(acText.AcadObject as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                                }

                                if (bDrawQuote)
                                {
                                    Autodesk.AutoCAD.DatabaseServices.DBText acText = new Autodesk.AutoCAD.DatabaseServices.DBText();
                                    // Z is rounded to three decimals, then formatted with the "n"
                                    // format and g_nNumCifre decimals in the current culture,
                                    // which adds group separators. Example: 1234.56789 with two
                                    // digits in an English culture gives "1,234.57".
                                    acText.TextString = System.Math.Round(cPt.Z, 3).ToString("n" + Settings.Default.g_nNumCifre.ToString());
                                    // The elevation label goes below the point: with height 1, a
                                    // point at (10,20) gets its label at (10.3, 18.7), so it does
                                    // not overlap the number label.
                                    acText.Position = new Autodesk.AutoCAD.Geometry.Point3d(cPt.X + (0.3 * dHeightText), cPt.Y - dHeightText - (0.3 * dHeightText), cPt.Z);
                                    acText.Height = dHeightText;

                                    acText.Layer = csLayer + "_QUOTE";
                                    AnpPromptMng.InsertText(curDoc.Database, btr, ref acText);
                                    cEntitiesList.Add(acText.AcadObject as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                                }
                            }
                        }
                    }

                    Program.ProgressBarChanged(Properties.AnpCustomResource.msgDrawPointsProgr, true, 2);
                    Program.ProgressBarChanged("", false, 1);

                    sr.Close();
                    // The commit comes before InsertPoints, so the labels are stored even if the
                    // point insertion fails.
                    tr.Commit();

                    if (cPoints3dColl.Count > 0)
                        AnpPromptMng.InsertPoints(System.IO.Path.GetFileName(csFilePath), cPoints3dColl[0], csLayer, cPoints3dColl, null, ref cEntitiesList);

                    AnpPromptMng.EditorWriteMessage("\n" + Properties.AnpCustomResource.msgNumPointsInsert + " " + nPointsIns.ToString() + "\n");

                    Program.ProgressBarChanged("", false, 2);
                }
            }

            AnpPromptMng.ZoomExtents();
            return true;
        }

        /// <summary>
        /// Imports a JSON array of labelled points into the drawing. It applies the same border
        /// filter as the grid import and can add label and elevation text for each kept point.
        /// Every kept point is also added to _points. Any exception is reported as a message and
        /// returns false.
        /// </summary>
        public bool InportFileJson(string csLayer, string csFilePath, System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d> cPointsBorder,
            bool bDrawNomi, bool bDrawQuote, double dHeightText, short nColorIndex, out long nPointsIns, ref System.Collections.Generic.List<Autodesk.AutoCAD.Interop.Common.AcadEntity> cEntitiesList, double dDistMin, ref System.Collections.Generic.List<AnpPoint> _points)
        {
            nPointsIns = 0;
            try
            {
                if (!System.IO.File.Exists(csFilePath))
                    return false;

                System.Collections.Generic.List<Class.AnpManagement.AnpPointsBag> lpp = new System.Collections.Generic.List<Class.AnpManagement.AnpPointsBag>();
                // The whole file is read into memory and deserialised in one step.
                lpp = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<Class.AnpManagement.AnpPointsBag>>(System.IO.File.ReadAllText(csFilePath));
                
                Autodesk.AutoCAD.Colors.Color cLayerColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, nColorIndex);
                Autodesk.AutoCAD.DatabaseServices.ObjectId objId;
                AnpLayerMng.Create(csLayer, true, cLayerColor, false, out objId);
                // The JSON import uses `_ELEV` and `_LBL` layer suffixes, not the `_QUOTE` and
                // `_NOMI` used by the grid import.
                AnpLayerMng.Create(csLayer + "_ELEV", true, null, false, out objId);
                AnpLayerMng.Create(csLayer + "_LBL", true, cLayerColor, false, out objId);

                bool bWithBorder = false;
                if (cPointsBorder != null && cPointsBorder.Count > 2)
                    bWithBorder = true;

                double nCellSize = 0;
                string csFileName = System.IO.Path.GetFileName(csFilePath);

                // The progress maximum is the number of items in the JSON array.
                int nTot = lpp.Count;
                Program.ProgressBarChanged(Properties.AnpCustomResource.m_msgReadFile + " " + csFileName + " ...", true, nTot);

                Autodesk.AutoCAD.ApplicationServices.Document curDoc = Program.AnpDocument.ActiveDocument;

                using (curDoc.LockDocument())
                {
                    using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = curDoc.Database.TransactionManager.StartTransaction())
                    {
                        Autodesk.AutoCAD.DatabaseServices.BlockTable bt;
                        bt = (Autodesk.AutoCAD.DatabaseServices.BlockTable)tr.GetObject(curDoc.Database.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);

                        Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btr;
                        btr = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)tr.GetObject(bt[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);

                        double dMaxX = AnpUtil.GetMaxPointX(cPointsBorder).X;
                        double dMinX = AnpUtil.GetMinPointX(cPointsBorder).X;
                        double dMaxY = AnpUtil.GetMaxPointY(cPointsBorder).Y;
                        double dMinY = AnpUtil.GetMinPointY(cPointsBorder).Y;

                        int nCounter = 1;
                        int nLine = 0;
                        nPointsIns = 0;
                        double dSumY = 0;

                        foreach (Class.AnpManagement.AnpPointsBag item in lpp)
                        {
                            nLine++;
                            // nCellSize stays 0 for JSON input, so dSumY never grows. The
                            // distance test is then bypassed and no item is skipped. No
                            // thinning by distance happens here.
                            dSumY += nCellSize;

                            if (nCellSize > 0 && dSumY < dDistMin)
                                continue;
                            else
                                dSumY = 0;


                            // nCounter is used only for progress and has no effect on label text,
                            // which comes from item.Label.
                            nCounter++;

                            if (Program.AnpProgressBar.CancelExecute == true)
                                return false;

                            if (nCounter % 10000 == 0)
                                Program.ProgressBarChanged2(Properties.AnpCustomResource.m_msgReadFile + " " + csFileName + " ... (" + nCounter.ToString() + " " + Properties.AnpCustomResource.m_msgOf + " " + nTot.ToString() + ")", false, nCounter);

                            // The JSON axes are remapped: X stays X, the negated Z becomes the
                            // drawing Y, and Y becomes the elevation. Example: item (10, 5, 3)
                            // becomes the point (10, -3, 5).
                            double y = -item.Z;

                            AnpPoint3d cPt = new AnpPoint3d(item.X, y, item.Y);

                            if (bWithBorder)
                            {
                                if (cPt.X < dMinX || cPt.X > dMaxX)
                                    continue;
                                if (cPt.Y < dMinY || cPt.Y > dMaxY)
                                    continue;

                                if (AnpUtil.PointInPolygon(cPt, cPointsBorder) == false)
                                    continue;
                            }
                            // Kept points are added to _points. No point entities are inserted in
                            // this method; the drawing gets only the label text.
                            _points.Add(new AnpPoint(item.Label, cPt.Point(), AnpPointType.MODELPOINT));
                            nPointsIns++;

                            if (bDrawNomi)
                            {
                                Autodesk.AutoCAD.DatabaseServices.DBText acText = new Autodesk.AutoCAD.DatabaseServices.DBText();
                                acText.TextString = item.Label;
                                acText.Position = new Autodesk.AutoCAD.Geometry.Point3d(cPt.X + (0.3 * dHeightText), cPt.Y + (0.3 * dHeightText), cPt.Z);
                                acText.Height = dHeightText;

                                acText.Layer = csLayer + "_LBL";
                                AnpPromptMng.InsertText(curDoc.Database, btr, ref acText);
                                cEntitiesList.Add(acText.AcadObject as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                            }

                            if (bDrawQuote)
                            {
                                Autodesk.AutoCAD.DatabaseServices.DBText acText = new Autodesk.AutoCAD.DatabaseServices.DBText();
                                acText.TextString = System.Math.Round(cPt.Z, 3).ToString("n" + Settings.Default.g_nNumCifre.ToString());
                                acText.Position = new Autodesk.AutoCAD.Geometry.Point3d(cPt.X + (0.3 * dHeightText), cPt.Y - dHeightText - (0.3 * dHeightText), cPt.Z);
                                acText.Height = dHeightText;

                                acText.Layer = csLayer + "_ELEV";
                                AnpPromptMng.InsertText(curDoc.Database, btr, ref acText);
                                cEntitiesList.Add(acText.AcadObject as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                            }
                        }

                        Program.ProgressBarChanged(Properties.AnpCustomResource.msgDrawPointsProgr, true, 2);
                        Program.ProgressBarChanged("", false, 1);

                        // Commits the label text before the summary message is written.
                        tr.Commit();
                        AnpPromptMng.EditorWriteMessage("\n" + Properties.AnpCustomResource.msgNumPointsInsert + " " + nPointsIns.ToString() + "\n");


                        Program.ProgressBarChanged("", false, 2);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure, including a file that cannot be parsed, ends up here. Text already
                // inserted through the uncommitted transaction is discarded when it is disposed.
                AnpPromptMng.WriteMessage(ex.Message);
                return false;
            }
            AnpPromptMng.ZoomExtents();

            return true;
        }

        /// <summary>
        /// Sets up a transform from nZone to the geographic reference in AnpPromptMng.WGS84_EPSG,
        /// then projects one point. Easting and northing go in; longitude and latitude come out.
        /// </summary>
        public static void ConvertUTMToWGS84(double dEst, double dNord, out double dLong, out double dLat, int nZone)
        {
            AnGdalNet.AnGdalNet.OgrCreateTrasformEx(nZone, AnpPromptMng.WGS84_EPSG);
            AnGdalNet.AnGdalNet.ApplyTrasform(dEst, dNord, out dLong, out dLat);
        }

        /// <summary>
        /// With bFirst true, picks the zone from the longitude and sets up the transform. It also
        /// stores the zone through ZoneSave. With bFirst false, it reuses the transform set by the
        /// last setup call, so a sequence must start with a true call.
        /// </summary>
        public static void ConvertWGS84ToUTM(double dLat, double dLong, out double dX, out double dY, bool bFirst=false)
        {
            if (bFirst)
            {
                int nUtmZone;
                AnpPromptMng.UtmZoneGetbyLongitude(dLong, out nUtmZone);
                AnGdalNet.AnGdalNet.OgrCreateTrasformEx(AnpPromptMng.WGS84_EPSG, nUtmZone);
                AnpPromptMng.ZoneSave(nUtmZone);
            }
               
            // The transform takes longitude before latitude, in x-then-y order, which is the
            // reverse of this method's parameter order.
            AnGdalNet.AnGdalNet.ApplyTrasform(dLong, dLat, out dX, out dY);
        }

        /// <summary>
        /// Uses a zone given by the caller instead of deriving it, and rebuilds the transform on
        /// every call.
        /// </summary>
        public static void ConvertWGS84ToUTM(double dLat, double dLong, out double dX, out double dY, int nUtmZone)
        {
            AnGdalNet.AnGdalNet.OgrCreateTrasformEx(AnpPromptMng.WGS84_EPSG, nUtmZone);
            AnpPromptMng.ZoneSave(nUtmZone);

            AnGdalNet.AnGdalNet.ApplyTrasform(dLong, dLat, out dX, out dY);    
        }

        /// <summary>
        /// Draws one 3D polyline per trkseg. Elements are matched on local names, so files declaring
        /// a default GPX namespace match too.
        /// </summary>
        public static bool ImportGpx(string csFilePath)
        {
            // All GPX track segments are drawn on this one fixed layer.
            string csLayer = "PNT_GPX";

            Autodesk.AutoCAD.DatabaseServices.ObjectId layerId;
            // The layer is created before the file check, so it exists even when the import fails
            // for a missing file.
            AnpLayerMng.CreateLayer(csLayer, 2, out layerId, false);

            if (System.IO.File.Exists(csFilePath) == false)
            {
                AnpPromptMng.WriteMessage("File not found " + csFilePath);
                return false;
            }

            // AnGdalNet is prepared before any transform is set up below.
            AnGdalNet.AnGdalNet.SetVariablesEx();

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(csFilePath);

            foreach (System.Xml.XmlNode node in doc.DocumentElement.SelectNodes("//*[local-name()='trkseg']"))
            {
                // Resetting this per segment picks the UTM zone again from each segment's first
                // point. All later points in that segment reuse that zone.
                bool bFirst = true;

                System.Xml.XmlNodeList coordList = node.SelectNodes("*[local-name()='trkpt']");
                System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d> cPoints = new System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d>();

                foreach (System.Xml.XmlNode coordInfo in coordList)
                {
                    string csLat = coordInfo.Attributes["lat"].InnerText;
                    string csLong = coordInfo.Attributes["lon"].InnerText;

                    string csZ = "0.0";
                    for (System.Xml.XmlNode xn = coordInfo.FirstChild; xn != null; xn = xn.NextSibling)
                    {
                        // The element name is compared as written. An elevation element with a
                        // namespace prefix does not match, and the point keeps elevation 0.
                        if (xn.Name == "ele")
                        {
                            csZ = xn.InnerText;
                            break;
                        }
                    }

                    double dLat;
                    // Only the parsed value is used; the boolean result of IsNumeric is not
                    // checked.
                    AnpCommon.IsNumeric(csLat, out dLat);        // Latitude

                    double dLong;
                    AnpCommon.IsNumeric(csLong, out dLong);     // Longitude

                    double dZ;
                    AnpCommon.IsNumeric(csZ, out dZ);           // Elevation

                    double x, y;
                    ConvertWGS84ToUTM(dLat, dLong, out x, out y, bFirst);

                    bFirst = false;

                    cPoints.Add(new Autodesk.AutoCAD.Geometry.Point3d(x, y, dZ));

                }

                // Each segment becomes one 3D polyline, whatever number of points it has.
                AnpPromptMng.Add3DPoly(cPoints, csLayer);
                cPoints.Clear();
            }

            // Regen and zoom run once, after all segments are drawn.
            AnpPromptMng.Regen();
            AnpPromptMng.ZoomExtents();

            return true;
        }
        /// <summary>
        /// Imports tracks, routes and waypoints from a GPX file, each onto its own layer. Returns
        /// true when at least one of them produced geometry. Otherwise it writes a message and
        /// returns false, and exceptions are reported the same way.
        /// </summary>
        public static bool ImportGpx11(string csFilePath)
        {
            // Layer destinazione
            string csLayerWPT = "PNT_GPX";
            // Tracks and routes go on separate layers, so the two kinds stay apart in the drawing.
            string csLayerRTE = "RTE_GPX";
            string csLayerTRK = "TRK_GPX";

            Autodesk.AutoCAD.DatabaseServices.ObjectId lidWPT, lidRTE, lidTRK;
            // Layer colours are index 2 for waypoints, 3 for routes and 4 for tracks.
            AnpLayerMng.CreateLayer(csLayerWPT, 2, out lidWPT, false);
            AnpLayerMng.CreateLayer(csLayerRTE, 3, out lidRTE, false);
            AnpLayerMng.CreateLayer(csLayerTRK, 4, out lidTRK, false);

            if (System.IO.File.Exists(csFilePath) == false)
            {
                AnpPromptMng.WriteMessage("File not found " + csFilePath);
                return false;
            }

            try
            {
                // Only the wait cursor is set; the previous cursor is not kept or restored. The
                // shared system cursor is not disposed, so later uses still work.
                System.Windows.Forms.Cursor oldCursor = System.Windows.Forms.Cursors.WaitCursor;
                System.Windows.Forms.Cursor.Current = oldCursor; //WAIT CURSOR
                {
                    // AnGdalNet is prepared before any transform is set up, as in ImportGpx.
                    AnGdalNet.AnGdalNet.SetVariablesEx();

                    // Carica XML
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    doc.Load(csFilePath);

                    System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(doc.NameTable);
                    // The namespace manager is passed only to the waypoint import; tracks and
                    // routes are matched by local name and do not need it.
                    nsmgr.AddNamespace("gpx", "http://www.topografix.com/GPX/1/1");

                    bool bImported = false;

                    // -------- 1) TRACK (trk -> trkseg[] -> trkpt) --------
                    System.Xml.XmlNodeList trkSegs = doc.SelectNodes("//*[local-name()='trkseg']");
                    if (trkSegs != null && trkSegs.Count > 0)
                    {
                        foreach (System.Xml.XmlNode trkSeg in trkSegs)
                        {
                            // `.//` searches all descendants of the segment, so points nested
                            // below it are found as well as direct children.
                            var trkPts = trkSeg.SelectNodes(".//*[local-name()='trkpt']");
                            // One successful segment is enough to mark the import as done, even if
                            // other segments draw nothing.
                            if (ExtractAndDrawPolyline(trkPts, csLayerTRK)) bImported = true;
                        }
                    }

                    // -------- 2) ROUTE (rte -> rtept[]) --------
                    System.Xml.XmlNodeList rtes = doc.SelectNodes("//*[local-name()='rte']");
                    if (rtes != null && rtes.Count > 0)
                    {
                        foreach (System.Xml.XmlNode rte in rtes)
                        {
                            var rtePts = rte.SelectNodes(".//*[local-name()='rtept']");
                            if (ExtractAndDrawPolyline(rtePts, csLayerRTE)) bImported = true;
                        }
                    }

                    // -------- 3) WAYPOINT (wpt) --------
                    System.Xml.XmlNodeList wpts = doc.SelectNodes("//*[local-name()='wpt']");
                    if (wpts != null && wpts.Count > 0)
                    {
                        // Waypoints are handled as one batch, not one call per element.
                        if (ImportWaypointsAsPoints(wpts, csLayerWPT, nsmgr))
                            bImported = true;
                    }

                    // Regen and zoom run only when something was drawn.
                    if (bImported)
                    {
                        AnpPromptMng.Regen();
                        AnpPromptMng.ZoomExtents();
                        return true;
                    }

                    AnpPromptMng.WriteMessage("Nessuna entità geometrica valida trovata nel file GPX.");
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage("Error import GPX: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Estrae lat/lon/ele da una lista di trkpt/rtept e, se valide, disegna una polyline 3D nel layer indicato.
        /// </summary>
        private static bool ExtractAndDrawPolyline(System.Xml.XmlNodeList pts, string csLayer)
        {
            // Builds one 3D polyline from a list of track or route points, projected to UTM. Lists
            // with fewer than two points draw nothing and return false. The zone is chosen from
            // the first point of each list, and the following points reuse that transform.
            if (pts == null || pts.Count < 2) return false;

            bool first = true;
            var poly = new System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d>();

            foreach (System.Xml.XmlNode pt in pts)
            {
                // A missing lat or lon attribute falls back to "0.0", and so does a missing
                // elevation child, so these points project as zero.
                var latAttr = pt.Attributes?["lat"]?.InnerText ?? "0.0";
                var lonAttr = pt.Attributes?["lon"]?.InnerText ?? "0.0";

                // elevazione figlia locale
                var ele = pt.SelectSingleNode("./*[local-name()='ele']")?.InnerText ?? "0.0";

                // Only the parsed values are used; the boolean results of IsNumeric are not
                // checked.
                double lat; AnpCommon.IsNumeric(latAttr, out lat);
                double lon; AnpCommon.IsNumeric(lonAttr, out lon);
                double z; AnpCommon.IsNumeric(ele, out z);

                double X, Y;
                // True only on the first point, so the zone is taken from this list's first point
                // and every other point is projected with it.
                ConvertWGS84ToUTM(lat, lon, out X, out Y, first);
                first = false;

                poly.Add(new Autodesk.AutoCAD.Geometry.Point3d(X, Y, z));
            }

            // The polyline is drawn only when at least two points were collected.
            if (poly.Count >= 2)
            {
                AnpPromptMng.Add3DPoly(poly, csLayer);
                return true;
            }
            return false;
        }
    }
}
