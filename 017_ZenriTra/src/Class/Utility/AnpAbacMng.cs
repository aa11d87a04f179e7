/*
 * Builds and edits AutoCAD tables that list measured shapes: each data row gets a scaled copy of a
 * polygon drawn over its first column, plus its count, area, length and a custom "ext" value
 * holding the shape's width and height. AbacAdd and AbacAddFramer create a whole table in model
 * space, AbacDrawDetail fills one existing row from a picked entity, and SetCellText, SetCellTag
 * and AddRow make single edits. Every writing method locks the active document, opens the table
 * for write inside its own transaction and commits only at the end. Failures caught by a method
 * are reported through the shared LastError text and a false result.
 */
using System;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using System.Collections.Generic;

namespace ZenriTra.Class.Utility
{
    /// <summary>
    /// Stateless apart from LastError; each public method opens and commits its own transaction, so
    /// calls can be made in any order once the target table exists.
    /// </summary>
    public class AnpAbacMng
    {
        /// <summary>
        /// Holds the message of the most recent exception caught by any method here and is never
        /// cleared, so read it only right after a call returns false.
        /// </summary>
        public static String LastError { get; set; }

        /// <summary>
        /// Works out a cell's centre assuming every row is as tall as row 0 and every column as
        /// wide as column 0. nRow and nCol count from 1. For example, with a column width of 20, a
        /// row height of 15, nRow 2 and nCol 1: x = 0 + 10 = 10 and y = 15 + 7.5 = 22.5, so the
        /// centre is 10 right of and 22.5 below the reference point.
        /// </summary>
        private static Point3d TableCellCenter(Table cT, int nRow, int nCol)
        {
            double rH = cT.RowHeight(0);
            double cW = cT.ColumnWidth(0);
            
            Cell cCell = cT.Cells[1, 0];
            cCell.GetExtents();
            // The reference point sits one row height below the attachment point of cell [1,0],
            // and all offsets are measured from it.
            Point3d cUL = new Point3d(cCell.AttachmentPoint.X, cCell.AttachmentPoint.Y - rH, 0);

            double x = (nCol - 1) * cW + cW / 2;
            double y = (nRow - 1) * rH + rH / 2;
            
            return new Point3d(cUL.X + x, cUL.Y - y, 0);
        }

        /// <summary>
        /// Gives the three points that AbacPolygon.Fit takes for one cell, using the same uniform
        /// sizes and reference point as TableCellCenter. nCol = 1 gives an x offset of 0, which is
        /// the table's leftmost column (API column 0). This is why callers draw the shape in column
        /// 0 and write their text from column 1.
        /// </summary>
        private static void TableCellBound(Table cT, int nRow, int nCol, out Point3d cUL, out Point3d cBR, out Point3d cCenter)
        {
            cUL = new Point3d();
            cBR = new Point3d();
            cCenter = new Point3d();

            double rH = cT.RowHeight(0);
            double cW = cT.ColumnWidth(0);

            Cell cCell = cT.Cells[1, 0];
            cCell.GetExtents();
            Point3d cStart = new Point3d(cCell.AttachmentPoint.X, cCell.AttachmentPoint.Y - rH, 0);

           
            // Worked case with a column width of 20, a row height of 15, nRow 3 and nCol 1,
            // starting from (sx, sy): x = 0 and y = 30.
            double x = (nCol - 1) * cW;
            double y = (nRow - 1) * rH;
            // cUL adds the row offset to Y, giving (sx, sy + 30) in the example.
            cUL = new Point3d(cStart.X + x, cStart.Y  +  y, 0);

            // cCenter subtracts the row offset and half a row, giving (sx + 10, sy - 37.5) in the
            // example.
            cCenter = new Point3d(cStart.X + x + cW/2, cStart.Y - y - rH/2, 0);


            double xx = (nCol - 1) * cW + cW;
            double yy = (nRow - 1) * rH + rH;
            // cBR is one full cell beyond cUL on both axes, adding to Y like cUL does: (sx + 20,
            // sy + 45) in the example.
            cBR = new Point3d(cStart.X + xx, cStart.Y + yy, 0);


        }

        /// <summary>
        /// Restituisce una tabella dato il suo objectid
        /// </summary>
        /// <param name="cTableId"></param>
        /// <param name="cTable"></param>
        /// <returns></returns>
        public static bool GetTable( ObjectId cTableId, out Table cTable)
        {
            // The out value must be set before any return, so it starts as null and stays null on
            // every failure path.
            cTable = null;

            try
            {
                DBObject cEnt;
                // Returns false when AnpPromptMng cannot resolve the id.
                if (!AnpPromptMng.GetEntityById(cTableId, out cEnt)) return false;

                // If the object exists but is not a Table, the method still returns true with
                // cTable null, so callers must test cTable as well as the result.
                cTable = cEnt as Table;
                return true;
            }
            catch (System.Exception ex)
            {
                // Unlike the methods that write, this path does not record the message in
                // LastError.
                return false;
            }

        }

        /// <summary>
        /// Restituisce il valore di una di cella
        /// di una tabella. La prima cella è [0,0], mentre
        /// il layout è [Row,Col]
        /// </summary>
        /// <param name="cTable"></param>
        /// <param name="nRow"></param>
        /// <param name="nCol"></param>
        /// <returns></returns>
        public static String GetCellText(Table cTable, int nRow, int nCol)
        {
            // Reads the stored cell text with no format option. Indexes are zero-based and
            // out-of-range indexes are not caught here.
            return cTable.GetTextString(nRow, nCol, FormatOption.FormatOptionNone);
        }

        /// <summary>
        /// Definisce il valore di una cella dentro una tabella
        /// </summary>
        /// <param name="cTable"></param>
        /// <param name="nRow"></param>
        /// <param name="nCol"></param>
        /// <param name="csData"></param>
        /// <returns></returns>
        public static bool SetCellText(Table cTable, int nRow, int nCol, String csData)
        {
            try
            {
                // The lock is taken on Program.AnpDocument.ActiveDocument, but the database used
                // below comes from MdiActiveDocument, so the two must refer to the same drawing.
                using (Program.AnpDocument.ActiveDocument.LockDocument())
                {
                    Document cDocument = Application.DocumentManager.MdiActiveDocument;
                    Database cDb = cDocument.Database;


                    using (Transaction cTran = cDb.TransactionManager.StartTransaction())
                    {
                        BlockTable cBT = (BlockTable)cTran.GetObject(cDb.BlockTableId, OpenMode.ForRead);
                        BlockTableRecord cBTR = (BlockTableRecord)cTran.GetObject(cBT[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                        try
                        {
                            // Opens the table for write inside this transaction before its text is
                            // changed through the caller's Table instance, so the change is part
                            // of what Commit stores.
                            DBObject cEnt1 = (DBObject)cTran.GetObject(cTable.ObjectId, OpenMode.ForWrite);

                            int nRows = cTable.Rows.Count;
                            cTable.SetTextString(nRow, nCol, csData);

                            // Without Commit, disposing the transaction throws the text change
                            // away.
                            cTran.Commit();

                            return true;
                        }
                        catch (System.Exception ex)
                        {
                            // Errors while editing (for example an invalid row or column) are
                            // caught here, and the uncommitted transaction is rolled back when it
                            // is disposed.
                            LastError = ex.Message;
                            return false;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // This outer catch covers failures in locking the document or starting the
                // transaction.
                LastError = ex.Message ;
                return false;
            }
        }

        /// <summary>
        /// Definisce un dato tag associato ad uno riga di una tabella
        /// </summary>
        /// <param name="cTable"></param>
        /// <param name="nRow"></param>
        /// <param name="csKey"></param>
        /// <param name="csData"></param>
        /// <returns></returns>
        public static bool SetCellTag(Table cTable, int nRow, String csKey, String csData)
        {
            try
            {
                // Follows the same lock, transaction, open-for-write and commit sequence as
                // SetCellText, so the tag is saved only if Commit is reached.
                using (Program.AnpDocument.ActiveDocument.LockDocument())
                {
                    Document cDocument = Application.DocumentManager.MdiActiveDocument;
                    Database cDb = cDocument.Database;


                    using (Transaction cTran = cDb.TransactionManager.StartTransaction())
                    {
                        BlockTable cBT = (BlockTable)cTran.GetObject(cDb.BlockTableId, OpenMode.ForRead);
                        BlockTableRecord cBTR = (BlockTableRecord)cTran.GetObject(cBT[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                        try
                        {
                            DBObject cEnt1 = (DBObject)cTran.GetObject(cTable.ObjectId, OpenMode.ForWrite);

                            // Stores a string under csKey in the row's custom data. This is the
                            // same store that AbacDrawDetail and AbacAdd use for the "ext" key,
                            // and that GetCellTag reads.
                            cTable.Rows[nRow].SetCustomData(csKey, csData);

                            cTran.Commit();

                            return true;
                        }
                        catch (System.Exception ex)
                        {
                            LastError = ex.Message;
                            return false;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Resituisce un Tag associato ad uno riga di una tabella
        /// </summary>
        /// <param name="cTable"></param>
        /// <param name="nRow"></param>
        /// <param name="csTag"></param>
        /// <returns></returns>
        public static string GetCellTag(Table cTable, int nRow, string csTag)
        {
            try
            {
                // Returns null when the value stored under the key is not a string, and possibly
                // when the key is absent, depending on GetCustomData.
                string csValue = cTable.Rows[nRow].GetCustomData(csTag) as String;
                return csValue;
            }
            catch (System.Exception ex)
            {
                // Any exception, such as a row index out of range, gives an empty string rather
                // than null and leaves LastError unchanged.
                return "";

            }
        }


        /// <summary>
        /// Counts the polylines on the entity's layer whose bounding box matches the entity's own
        /// box within 0.01 on both width and height. If the entity is itself such a polyline, it
        /// counts itself. Any exception, including a non-entity id from the lookup, makes the whole
        /// result 0.
        /// </summary>
        private static int AbacCountEnts(Entity cEnt)
        {
            int nRetVal = 0;

            try
            {
                // GeometricExtents can throw for entities without extents, and that lands in the
                // catch with a count of 0.
                Extents3d cExt = cEnt.GeometricExtents;
                double sX = cExt.MaxPoint.X - cExt.MinPoint.X;
                double sY = cExt.MaxPoint.Y - cExt.MinPoint.Y;

                string csLayer = cEnt.Layer;
                ObjectId[] cIds;
                // Asks for both lightweight and old-style polylines, filtered to the same layer as
                // the given entity.
                AnpPromptMng.GetEntitiesIdByType("LWPOLYLINE,POLYLINE", csLayer, out cIds);
                foreach (ObjectId cId in cIds)
                {
                    DBObject cDBObj;
                    AnpPromptMng.GetEntityById(cId, out cDBObj);
                    Entity cCurEnt = cDBObj as Entity;
                    Extents3d cCurExt = cCurEnt.GeometricExtents;
                    double sCurX = cCurExt.MaxPoint.X - cCurExt.MinPoint.X;
                    double sCurY = cCurExt.MaxPoint.Y - cCurExt.MinPoint.Y;
                    // The comparison is on size only, not position. For example, a 10 × 5
                    // reference matches a 10.005 × 5 polyline anywhere on the layer but not a
                    // 10.02 × 5 one.
                    if (Math.Abs(sX - sCurX) < 0.01 && (Math.Abs(sY - sCurY) < 0.01))
                        nRetVal++;
                }



            }
            catch(System.Exception ex)
            {
                // A failure part-way through throws away the matches already counted, and the
                // method returns 0.
                LastError = ex.Message;
                nRetVal = 0;
            }

            return nRetVal;
        }


        /// <summary>
        /// Inserisce un parametro di volume in una data cella della tabella
        /// </summary>
        /// <returns></returns>
        public static bool AbacDrawDetail(Table cT,
                          Entity cEnt,
                          String csLayerCounturs,
                         int nCurRow)
        {
            AbacPolygon cCurP = null;
            List<Point3d>cPol2d = new List<Point3d>();
            // Stays "0|0" when the entity is a Line, because only the polyline branch measures
            // extents.
            String csDetailOsto = "0|0";

            // Exactly one of three branches runs: polyline, old-style 2D polyline, or Line. Any
            // other entity type returns false before the drawing is touched.
            Polyline cPoly = cEnt as Polyline;
            Polyline2d cPoly2d = cEnt as Polyline2d;

            double sPerimetro = 0;
            if (cPoly == null && cPoly2d == null)
            {
                Line cLine = cEnt as Line;
                if (cLine == null)
                    return false;

                cPol2d.Add(cLine.StartPoint);
                cPol2d.Add(cLine.EndPoint);
                string csLayer = cLine.Layer;
                ObjectId[] cIdEnt;
                // For a Line the row describes every LINE on that layer together: the shape has
                // only the picked line's two points, but the length is the sum of all the lines'
                // lengths.
                AnpPromptMng.GetEntitiesIdByType("LINE", csLayer, out cIdEnt);
                foreach (ObjectId cId in cIdEnt)
                {
                    DBObject cEl;
                    AnpPromptMng.GetEntityById(cId, out cEl);
                    Line cCurLine = cEl as Line;
                    // A Line with length 0 adds nothing. If every line has length 0, sPerimetro
                    // stays 0 and the override below is skipped.
                    sPerimetro += cCurLine.Length;
                }

               cCurP = new AbacPolygon(cPol2d, AbacPolygon.AbacPolyType.eCountur);
               // The number of parts is the count of LINE entities found on the layer, including
               // the picked one.
               cCurP.Parts = cIdEnt.Length;
            }
            else
            {
                // The polyline branch takes its vertices from AnpPolylineMng and measures the
                // extent of the resulting AbacPolygon, not of the entity.
                cPol2d = AnpPolylineMng.GetPoints3DFromPolyline(cEnt.ObjectId);

                cCurP = new AbacPolygon(cPol2d, AbacPolygon.AbacPolyType.eCountur);

                 Extents3d cCurExt = cCurP.GetExtent();

                // The value is written as "width|height" with three decimals in the current
                // culture's number format. For example, a 12.3456 × 4 shape gives "12.346|4.000"
                // under an English culture, and group separators appear for values of 1000 or
                // more.
                csDetailOsto = String.Format("{0:N3}|{1:N3}",
                    cCurExt.MaxPoint.X - cCurExt.MinPoint.X,
                    cCurExt.MaxPoint.Y - cCurExt.MinPoint.Y);


                // The part count is the number of same-sized polylines on the layer, from
                // AbacCountEnts, which is 0 if that call failed.
                int nEnts = AbacCountEnts(cEnt);
                cCurP.Parts = nEnts;

                // Either polyline type marks the shape closed. A Line shape is never marked
                // closed, so its area cell is left blank below.
                if (cPoly != null && cPoly.Closed)
                    cCurP.Closed = true;
                if (cPoly2d != null && cPoly2d.Closed)
                    cCurP.Closed = true;
            }
            // Only the Line branch can set sPerimetro, so polylines keep whatever length
            // AbacPolygon computed.
            if (sPerimetro > 0)
                cCurP.Length = sPerimetro;

            
            
            
            ObjectId cTableId = ObjectId.Null;
            // Nothing here is inside an outer try, so a failure to lock or start the transaction
            // propagates to the caller instead of setting LastError.
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                Document cDocument = Application.DocumentManager.MdiActiveDocument;
                Database cDb = cDocument.Database;


                using (Transaction cTran = cDb.TransactionManager.StartTransaction())
                {
                    BlockTable cBT = (BlockTable)cTran.GetObject(cDb.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord cBTR = (BlockTableRecord)cTran.GetObject(cBT[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                    try
                    {
                        ObjectId cLay = ObjectId.Null;
                        // The volume layer is created or ensured as part of this transaction.
                        AnpLayerMng.Create(AnpCommon.LayerVolumi, true, null, false, out cLay);
                        Autodesk.AutoCAD.Colors.Color cColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByLayer, 1);
                        cTableId = cT.ObjectId;
                        DBObject cEnt1 = (DBObject)cTran.GetObject(cTableId, OpenMode.ForWrite);

                       
                        Cell cCell1 = cT.Cells[1, 0];
                        double cMargin = cT.GetMargin(0, 0, CellMargins.Left);
                        double cRowH = cT.RowHeight(0);
                        cCell1.GetExtents();
                        Point3d cStart = new Point3d(cCell1.AttachmentPoint.X, cCell1.AttachmentPoint.Y - cRowH, 0);

                        Point3d cUL, cBR, cCenter;
                        // Takes the bounds of column 0 (nCol = 1) of row nCurRow, where the scaled
                        // shape is drawn. Text starts in column 1.
                        TableCellBound(cT, nCurRow, 1, out cUL, out cBR, out cCenter);

                        int nCurC = 0;
                        // The fitted outline goes on the caller's contour layer, not on the
                        // table's layer.
                        AnpPromptMng.DrawPolyline(cCurP.Fit(cUL, cBR, cCenter), csLayerCounturs);

                        nCurC = 1;
                        cT.SetTextHeight(nCurRow, nCurC, 3);
                        cT.SetTextString(nCurRow, nCurC, nCurRow.ToString());
                        cT.SetAlignment(nCurRow, nCurC, CellAlignment.MiddleCenter);

                        nCurC = 2;
                        cT.SetTextHeight(nCurRow, nCurC, 3);
                        cT.SetTextString(nCurRow, nCurC, cCurP.Parts.ToString());
                        cT.SetAlignment(nCurRow, nCurC, CellAlignment.MiddleCenter);

                        nCurC = 3;
                        // The area text is formatted with two decimals and then blanked for open
                        // shapes, where an area would have no meaning.
                        string csValue = cCurP.Area.ToString("N2");
                        if (!cCurP.Closed)
                            csValue = "";
                        cT.SetTextHeight(nCurRow, nCurC, 3);
                        cT.SetTextString(nCurRow, nCurC,  csValue);
                        cT.SetAlignment(nCurRow, nCurC, CellAlignment.MiddleCenter);

                        nCurC = 4;
                        cT.SetTextHeight(nCurRow, nCurC, 3);
                        // Column 4 shows the length: the summed line lengths for Line input, or
                        // the polygon's own length otherwise.
                        cT.SetTextString(nCurRow, nCurC, cCurP.Length.ToString("N2"));
                        cT.SetAlignment(nCurRow, nCurC, CellAlignment.MiddleCenter);

                        // Column 5 gets no text, only left alignment and a bottom margin, so it is
                        // ready for text typed in later.
                        nCurC = 5;
                        cT.SetTextHeight(nCurRow, nCurC, 3);
                        cT.SetAlignment(nCurRow, nCurC, CellAlignment.MiddleLeft);
                        cT.SetMargin(nCurRow, nCurC, CellMargins.Bottom, 2);

                        // Saves the width|height text on the row so it can be read back later with
                        // GetCellTag(table, row, "ext").
                        cT.Rows[nCurRow].SetCustomData("ext", csDetailOsto);

                        cTran.Commit();

                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        // Reaching this point means Commit was not called, so the outline, cell
                        // edits and custom data are all rolled back together.
                        LastError = ex.Message;
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Aggiunge una tabella computo volumi direttamente sul disegno attivo.
        /// La tabella è estesa in altezza e conterrà tutte le righe necessarie
        /// responsabili a visualizzare tutte le entità selezionate dall'utente
        /// </summary>
        /// <param name="csTableName"></param>
        /// <param name="cPointPlot"></param>
        /// <param name="AbacusFramer"></param>
        /// <param name="cTableId"></param>
        /// <returns></returns>
        public static bool AbacAddFramer( String csTableName, 
                                          Point3d cPointPlot,
                                          AbacusFramer AbacusFramer,
                                          out ObjectId cTableId)
        {
            cTableId = ObjectId.Null;
            // An empty or null name falls back to "ABACOS" for the title cell.
            if (csTableName == null || csTableName == "") csTableName = "ABACOS";

            // Gives one data row for each framer item.
            int nRows = AbacusFramer.Items.Count;

            using (Program.AnpDocument.ActiveDocument.LockDocument())
                {
                    Document cDocument = Application.DocumentManager.MdiActiveDocument;
                    Database cDb = cDocument.Database;


                    using (Transaction cTran = cDb.TransactionManager.StartTransaction())
                    {
                        BlockTable cBT = (BlockTable)cTran.GetObject(cDb.BlockTableId, OpenMode.ForRead);
                        BlockTableRecord cBTR = (BlockTableRecord)cTran.GetObject(cBT[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                        try
                        {
                        ObjectId cLay = ObjectId.Null;
                        // This table has its own fixed layer, separate from the volume layer used
                        // by AbacAdd.
                        AnpLayerMng.Create("ANP_ABAC_TABLE", true, null, false, out cLay);
                        Autodesk.AutoCAD.Colors.Color cColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByLayer, 1);

                        //insert the table
                        Table cT = null;
                        int nRowFinali = nRows - 1 + 2; // righe più due di intestazione
                        int nColFinali = 4;
                        // The table is requested with nRows + 1 rows and 4 columns, so with 3
                        // items it is asked for 4 rows.
                        cT = AnpPromptMng.InsertTable( cPointPlot, "ANP_ABAC_TABLE", nRowFinali, nColFinali, 5, 10, cBTR, cDb);
                        cTableId = cT.ObjectId;

                        // Applies MiddleRight alignment to the row type reported for row 1. The
                        // per-cell alignments set below then override it where needed.
                        RowType cRowType = cT.RowType(1);
                        cT.SetAlignment(CellAlignment.MiddleRight, (int)cRowType);
                        // Sets uniform sizes, with a row height of 15 and a column width of 24.
                        // TableCellBound depends on these, since it reads only row 0 and column 0.
                        cT.SetRowHeight(15);
                        cT.SetColumnWidth(24);

                        // Row 0 is the title cell and gets the colour built above, a text height
                        // of 3 and margins of 2.
                        cT.SetAlignment(0, 0, CellAlignment.MiddleCenter);
                        cT.SetContentColor(0, 0, cColor);
                        cT.SetTextHeight(0, 0, 3);

                        cT.SetMargin(0, 0, CellMargins.Top, 2);
                        cT.SetMargin(0, 0, CellMargins.Left, 2);
                        cT.SetTextString(0, 0, csTableName);

                        Cell cCell1 = cT.Cells[1, 0];
                        cT.GetMargin( 0, 0,CellMargins.Left);
                        double cRowH = cT.RowHeight(0);

                   // riga di intestazione
   
                        int nCurC = 0;
                        // Header labels go in row 1, from column 0 onward, so that data rows start
                        // at row 2.
                        cT.SetTextHeight(1, nCurC, 3);
                        cT.SetTextString(1, nCurC, "N");
                        cT.SetAlignment(1, nCurC, CellAlignment.MiddleCenter);
                        nCurC++;

                        cT.SetTextHeight(1, nCurC, 3);
                        cT.SetTextString(1, nCurC, "L");
                        cT.SetAlignment(1, nCurC, CellAlignment.MiddleCenter);
                        nCurC++;

                        cT.SetTextHeight(1, nCurC, 3);
                        cT.SetTextString(1, nCurC, "NOME");
                        cT.SetAlignment(1, nCurC, CellAlignment.MiddleCenter);
                        nCurC++;

                        cT.SetTextHeight(1, nCurC, 3);
                        cT.SetTextString(1, nCurC, "DET-L");
                        cT.SetAlignment(1, nCurC, CellAlignment.MiddleCenter);
                        nCurC++;

                        cT.SetTextHeight(1, nCurC, 3);
                        cT.SetTextString(1, nCurC, "DET-A");
                        cT.SetAlignment(1, nCurC, CellAlignment.MiddleCenter);

                        int nCurRow = 1;
                        cCell1.GetExtents();
                        Point3d cUpperLeft = new Point3d(cCell1.AttachmentPoint.X, cCell1.AttachmentPoint.Y - cRowH, 0);

                    Point3d cUL, cBR, cCenter;
                    TableCellBound(cT, nCurRow, 1, out cUL, out cBR, out cCenter);
                    nCurC = 0;
                        // righe della tabella
                        foreach (AbacusFramerCell cCell in AbacusFramer.Items)
                        {
                            // nCurRow was 1 before the loop, so the first item lands in row 2 and
                            // item k lands in row k + 1.
                            nCurRow++;
                            nCurC = 0;

                        // col 1
                            if (cCell.Col1 != null && cCell.Col1 != "")
                            {
                                cT.SetTextHeight(nCurRow, nCurC, 3);
                                cT.SetTextString(nCurRow, nCurC, cCell.Col1);
                                cT.SetAlignment(nCurRow, nCurC, CellAlignment.MiddleCenter);

                            }

                        // col 2
                        nCurC = 1;
                            if (cCell.Col2 != null && cCell.Col2 != "")
                            {
                                cT.SetTextHeight(nCurRow, nCurC, 3);
                                cT.SetTextString(nCurRow, nCurC, cCell.Col2);
                                cT.SetAlignment(nCurRow, nCurC, CellAlignment.MiddleCenter);
                            }

                        // col 3
                        nCurC = 2;
                        if (cCell.Col3 != null && cCell.Col3 != "")
                            {
                                cT.SetTextHeight(nCurRow, nCurC, 3);
                                cT.SetTextString(nCurRow, nCurC, cCell.Col3);
                                cT.SetAlignment(nCurRow, nCurC, CellAlignment.MiddleCenter);
                            }

                        // col 4
                        nCurC = 3;
                        if (cCell.Col4 != null && cCell.Col4 != "")
                            {
                                cT.SetTextHeight(nCurRow, nCurC, 3);
                                cT.SetTextString(nCurRow, nCurC, cCell.Col4);
                                cT.SetAlignment(nCurRow, nCurC, CellAlignment.MiddleCenter);
                            }

                        // col 5
                        nCurC = 4;
                        // Only the fifth value is left-aligned; the other four are centred.
                        if (cCell.Col5 != null && cCell.Col5 != "")
                            {
                                cT.SetTextHeight(nCurRow, nCurC, 3);
                                cT.SetAlignment(nCurRow, nCurC, CellAlignment.MiddleLeft);
                                cT.SetTextString(nCurRow, nCurC, cCell.Col5);
                            }
                        }

                        // Commit is inside the try, so an exception in any row rolls back the
                        // whole table, including its insertion into model space.
                        cTran.Commit();

                    }
                    catch (System.Exception ex)
                        {
                            // cTableId may already hold the new table's id at this point, even
                            // though that table was rolled back, so check the result before using
                            // it.
                            LastError = ex.Message;
                            return false;
                        }
                    }
                }
            
            // Reached only after a successful commit, because the catch above returns false.
            return true;
        }
        /// <summary>
        /// Aggiunge una tabella computo volumi direttamente sul disegno attivo.
        /// La tabella è estesa in altezza e conterrà tutte le righe necessarie
        /// responsabili a visualizzare tutte le entità selezionate dall'utente
        /// </summary>
        /// <param name="csTableName"></param>
        /// <param name="cPointPlot"></param>
        /// <param name="AbacusProc"></param>
        /// <param name="cTableId"></param>
        /// <returns></returns>
        public static bool AbacAdd( String csTableName, 
                                    Point3d cPointPlot,
                                    Abacus AbacusProc,
                                    out ObjectId cTableId)
        {
            cTableId = ObjectId.Null;
            // Uses the same "ABACOS" fallback as AbacAddFramer.
            if (csTableName == null || csTableName == "") csTableName = "ABACOS";

            int nRows = AbacusProc.DetailPolygons.Count;

             using (Program.AnpDocument.ActiveDocument.LockDocument())
                {
                    Document cDocument = Application.DocumentManager.MdiActiveDocument;
                    Database cDb = cDocument.Database;


                    using (Transaction cTran = cDb.TransactionManager.StartTransaction())
                    {
                        BlockTable cBT = (BlockTable)cTran.GetObject(cDb.BlockTableId, OpenMode.ForRead);
                        BlockTableRecord cBTR = (BlockTableRecord)cTran.GetObject(cBT[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                        try
                        {
                        ObjectId cLay = ObjectId.Null;
                        AnpLayerMng.Create(AnpCommon.LayerVolumi, true, null, false, out cLay);
                        Autodesk.AutoCAD.Colors.Color cColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByLayer, 1);

                        //insert the table
                        Table cT = null;
                        // The table is requested with one row more than the number of detail
                        // polygons and 5 columns. Column 0 is left free for the drawn shapes.
                        int nRowFinali = nRows + 1;
                        int nColFinali = 5;

                        // The table is placed on the volume layer, which is created first in the
                        // same transaction.
                        cT = AnpPromptMng.InsertTable( cPointPlot, AnpCommon.LayerVolumi, nRowFinali, nColFinali, 5, 10, cBTR, cDb);
                        cTableId = cT.ObjectId;

                        RowType cRowType = cT.RowType(1);
                        cT.SetAlignment(CellAlignment.MiddleRight, (int)cRowType);
                        cT.SetRowHeight(15);
                        // All columns start at 20 wide, which TableCellBound uses for the shape
                        // cell. Only the description column is widened later.
                        cT.SetColumnWidth(20);

                        cT.SetAlignment(0, 0, CellAlignment.MiddleCenter);
                        cT.SetContentColor(0, 0, cColor);
                        cT.SetTextHeight(0, 0, 3);

                        cT.SetMargin(0, 0, CellMargins.Top, 2);
                        cT.SetMargin(0, 0, CellMargins.Left, 2);
                        cT.SetTextString(0, 0, csTableName);

                        Cell cCell1 = cT.Cells[1, 0];
                        cT.GetMargin( 0, 0,CellMargins.Left);
                        double cRowH = cT.RowHeight(0);

                       // riga di intestazione

                        int nCurC = 1;
                        // The header starts at column 1 because column 0 holds no text, only the
                        // shape drawn over it.
                        cT.SetTextHeight(1, nCurC, 3);
                        cT.SetTextString(1, nCurC, "COD");
                        cT.SetAlignment(1, nCurC, CellAlignment.MiddleCenter);
                        nCurC++;

                        cT.SetTextHeight(1, nCurC, 3);
                        cT.SetTextString(1, nCurC, "N");
                        cT.SetAlignment(1, nCurC, CellAlignment.MiddleCenter);
                        nCurC++;

                        cT.SetTextHeight(1, nCurC, 3);
                        cT.SetTextString(1, nCurC, "A");
                        cT.SetAlignment(1, nCurC, CellAlignment.MiddleCenter);
                        nCurC++;

                        cT.SetTextHeight(1, nCurC, 3);
                        cT.SetTextString(1, nCurC, "L");
                        cT.SetAlignment(1, nCurC, CellAlignment.MiddleCenter);
                        nCurC++;

                        cT.SetTextHeight(1, nCurC, 3);
                        cT.SetTextString(1, nCurC, "Descr");
                        cT.SetAlignment(1, nCurC, CellAlignment.MiddleCenter);

                        // Widening column 5 to 50 does not affect the shape placement, which uses
                        // only column 0's width.
                        cT.Columns[nCurC].Width = 50;

                        int nCurRow = 1;
                        cCell1.GetExtents();
                        Point3d cUpperLeft = new Point3d(cCell1.AttachmentPoint.X, cCell1.AttachmentPoint.Y - cRowH, 0);

                        // nCurVal counts from 1 and gives the sequence number shown in column 1,
                        // while polygon index nCurVal - 1 is zero-based.
                        for (int nCurVal = 1; nCurVal <= nRows; nCurVal++)
                        {
                            nCurRow++;
                            Point3d cUL, cBR, cCenter;
                            // With the row height of 15 and column width of 20 set above, nCurRow
                            // = 2 gives cUL (sx, sy + 15), cCenter (sx + 10, sy - 22.5) and cBR
                            // (sx + 20, sy + 30).
                            TableCellBound(cT, nCurRow, 1, out cUL, out cBR, out cCenter);

                            nCurC = 0;
                            AbacPolygon p1 = AbacusProc.DetailPolygons[nCurVal - 1];
                            Extents3d cCurExt = p1.GetExtent();

                            // The polygon's extent is formatted as "width|height" with three
                            // decimals, as in AbacDrawDetail, and saved as the row's "ext" data
                            // below.
                            String csDetailOsto = String.Format("{0:N3}|{1:N3}",
                                    cCurExt.MaxPoint.X - cCurExt.MinPoint.X,
                                    cCurExt.MaxPoint.Y - cCurExt.MinPoint.Y);


                            // Each polygon is drawn fitted into its row's column-0 bounds on the
                            // abacus's contour layer, inside the same transaction as the table.
                            AnpPromptMng.DrawPolyline(p1.Fit(cUL, cBR, cCenter), AbacusProc.LayerCounturs);

                            nCurC = 1;
                            cT.SetTextHeight(nCurRow, nCurC, 3);
                            cT.SetTextString(nCurRow, nCurC, nCurVal.ToString());
                            cT.SetAlignment(nCurRow, nCurC, CellAlignment.MiddleCenter);

                            nCurC = 2;
                            cT.SetTextHeight(nCurRow, nCurC, 3);
                            cT.SetTextString(nCurRow, nCurC, p1.Parts.ToString());
                            cT.SetAlignment(nCurRow, nCurC, CellAlignment.MiddleCenter);

                            nCurC = 3;
                            cT.SetTextHeight(nCurRow, nCurC, 3);
                            // Unlike AbacDrawDetail, the area is written whether or not the
                            // polygon is closed.
                            cT.SetTextString(nCurRow, nCurC, p1.Area.ToString("N2"));
                            cT.SetAlignment(nCurRow, nCurC, CellAlignment.MiddleCenter);

                            nCurC = 4;
                            cT.SetTextHeight(nCurRow, nCurC, 3);
                            cT.SetTextString(nCurRow, nCurC, p1.Length.ToString("N2"));
                            cT.SetAlignment(nCurRow, nCurC, CellAlignment.MiddleCenter);

                            nCurC = 5;
                            cT.SetTextHeight(nCurRow, nCurC, 3);
                            cT.SetAlignment(nCurRow, nCurC, CellAlignment.MiddleLeft);
                            cT.SetMargin(nCurRow, nCurC, CellMargins.Bottom, 2);

                            cT.Rows[nCurRow].SetCustomData("ext", csDetailOsto);
                        }

                        // A single commit covers the table and all drawn outlines, so either
                        // everything appears or, after an exception, nothing does.
                        cTran.Commit();
                    }
                    catch (System.Exception ex)
                        {
                            LastError = ex.Message;
                            return false;
                        }
                    }
                }
            
            // Returns true only when the loop and the commit both finished; with no detail
            // polygons the table still gets its title and header.
            return true;
        }


        /// <summary>
        /// Aggiunge una riga alla tabella specificata
        /// </summary>
        /// <param name="cCurTable"></param>
        /// <param name="nAtRow"></param>
        /// <returns></returns>
        public static bool AddRow(Table cCurTable, int nAtRow =-1)
        {
            // There is no outer try, so failures in locking or starting the transaction reach the
            // caller; only errors during the insert set LastError.
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                Document cDocument = Application.DocumentManager.MdiActiveDocument;
                Database cDb = cDocument.Database;


                using (Transaction cTran = cDb.TransactionManager.StartTransaction())
                {
                    BlockTable cBT = (BlockTable)cTran.GetObject(cDb.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord cBTR = (BlockTableRecord)cTran.GetObject(cBT[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                    try
                    {
                        DBObject db1 = (DBObject)cTran.GetObject(cCurTable.ObjectId, OpenMode.ForWrite);

                        // The default position is Rows.Count, which appends after the last row.
                        int nRow = cCurTable.Rows.Count;
                        // The new row copies row 0's height, which keeps the uniform-height
                        // assumption used by TableCellBound.
                        double rowH = cCurTable.Rows[0].Height;

                        // Any negative nAtRow, including the default -1, keeps the append
                        // position. A value of 0 or more inserts before that row index.
                        if (nAtRow >= 0)
                            nRow = nAtRow;

                        // Inserts exactly one row. An index beyond Rows.Count throws and is caught
                        // below.
                        cCurTable.InsertRows(nRow, rowH, 1);



                        cTran.Commit();

                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        // The transaction is not committed, so the table keeps its previous row
                        // count.
                        LastError = ex.Message;
                        return false;
                    }
                }
            }
        }

    }
}
